-- Attendance: a registered student in a class session (PresentAbsent: 1 present, 2 absent, 3 excused).
create table PresentAbsent (
  PACode int not null, SchoolID uuid not null, ClassCode int, SessionID int, SchlCode text, RegisterCode int,
  SessionNo int, PresentAbsent int, GroupID int, StdCode text, Description text, Deferment int, Sent int, WebID uuid,
  primary key (PACode, SchoolID));

-- The class's students with their attendance in the session (PACode 0: none recorded yet).
create function GetStudentsInClassForAttend(SchoolID uuid, ClassCode int, SessionID int)
returns table (RegisterCode int, StdCode text, GroupID int, NCode text, FName text, LName text, PACode int,
  PresentAbsent int, Description text, Deferment int) language sql as $$
  select r.RegisterCode, r.StdCode, r.GroupID, r.NCode, r.FName, r.LName, coalesce(pa.PACode, 0), pa.PresentAbsent,
    pa.Description, pa.Deferment
  from RegisterReportView r
  left join PresentAbsent pa on pa.RegisterCode = r.RegisterCode and pa.SchoolID = r.SchoolID and pa.SessionID = $3
  where r.SchoolID = $1 and r.ClassCode = $2 order by r.LName, r.FName
$$;

create function Insert_PresentAbsent(SchoolID uuid, ClassCode int, SessionID int, SchlCode text, RegisterCode int,
  SessionNo int, PresentAbsent int, GroupID int, Sent int, StdCode text, WebID uuid, PACode int, Description text = null,
  Deferment int = 0)
returns void language sql as $$
  insert into PresentAbsent (PACode, SchoolID, ClassCode, SessionID, SchlCode, RegisterCode, SessionNo, PresentAbsent,
    GroupID, Sent, StdCode, WebID, Description, Deferment)
  values ($12, $1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $13, $14)
$$;

create function Update_PresentAbsent(SchoolID uuid, PACode int, PresentAbsent int, Sent int, Description text = null,
  Deferment int = 0)
returns void language sql as $$
  update PresentAbsent p set PresentAbsent = $3, Sent = $4, Description = $5, Deferment = $6
  where p.SchoolID = $1 and p.PACode = $2
$$;
