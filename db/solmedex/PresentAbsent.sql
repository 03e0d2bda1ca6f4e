-- Attendance: a registered student in a class session (PresentAbsent: 1 present, 2 absent, 3 excused).
create table PresentAbsent (
  PACode int not null, SchoolID uuid not null, ClassCode int, SessionID int, SchlCode text, RegisterCode int,
  SessionNo int, PresentAbsent int, GroupID int, StdCode text, Description text, Deferment int, Sent int, WebID uuid,
  primary key (PACode, SchoolID));

-- The attendance report (Admin_AttendanceReport): the school's attendance rows of the sessions held between the
-- dates, of the classes the filters pick (0: any; IsAbsent 1: the absences only), one page (PageNo from 1); the
-- Count function counts them.
create function SelectAllPresentAbsent(PageNo int, RowCount int, SchoolID uuid, HighGroupID int = 0, GroupID int = 0,
  TermCode int = 0, LevelGrpID int = 0, LevelCode int = 0, ClassCode int = 0, IsAbsent int = 0,
  FromDate timestamp = null, ToDate timestamp = null)
returns table (PACode int, ClassCode int, ClassTitle text, LevelName text, TeacherName text, SessionNumber int,
  SessionDate timestamp, PresentAbsent int, Desciption text, NCode text, FName text, LName text) language sql as $$
  select a.PACode, a.ClassCode, c.ClassTitle, c.LevelName, c.TeacherName, a.SessionNumber, a.SessionDate,
    a.PresentAbsent, a.Desciption, a.NCode, s.FName, s.LName
  from AttendView a join ClassesView c on c.ClassCode = a.ClassCode and c.SchoolID = a.SchoolID
  left join lateral (select FName, LName from Students where NCode = a.NCode and SchoolID = a.SchoolID limit 1) s on true
  where a.SchoolID = $3 and (coalesce($4, 0) = 0 or c.HighGroupID = $4) and (coalesce($5, 0) = 0 or c.GroupID = $5)
    and (coalesce($6, 0) = 0 or c.TermCode = $6) and (coalesce($7, 0) = 0 or c.LevelGrpID = $7)
    and (coalesce($8, 0) = 0 or c.LevelCode = $8) and (coalesce($9, 0) = 0 or a.ClassCode = $9)
    and (coalesce($10, 0) = 0 or a.PresentAbsent = 2) and a.SessionDate between $11 and $12
  order by a.SessionDate desc, a.PACode offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function SelectAllPresentAbsentCount(SchoolID uuid, HighGroupID int = 0, GroupID int = 0, TermCode int = 0,
  LevelGrpID int = 0, LevelCode int = 0, ClassCode int = 0, IsAbsent int = 0, FromDate timestamp = null,
  ToDate timestamp = null)
returns int language sql as $$
  select count(*)::int from SelectAllPresentAbsent(1, 2147483647, $1, $2, $3, $4, $5, $6, $7, $8, $9, $10)
$$;
