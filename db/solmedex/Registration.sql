-- A student's registration in a class. RegisterCode is the school's own (a registration made on the web gets a
-- negative one, GetLastTableID('WRegistration')); confirmed (isOK) once paid. Sent and WebID as in Students.
create table Registration (
  RegisterCode int not null, SchoolID uuid not null, StdCode text, GroupID int, SchlCode text, ClassCode int,
  TermCode int, RegisterDate timestamp, FinalSalary int, MinSalary int, Discount int, StuffPrice int, CertificateCount int,
  TotalScore numeric, Description text, isOK boolean not null default false, Sent int, WebID uuid,
  primary key (RegisterCode, SchoolID));

-- RegSteps: a registration made on the web, not confirmed until paid.
create function insert_Registration(RegisterCode int, SchoolID uuid, SchlCode text, StdCode text, GroupID int,
  ClassCode int, TermCode int, RegisterDate timestamp, FinalSalary int, MinSalary int, Sent int, WebID uuid)
returns void language sql as $$
  insert into Registration (RegisterCode, SchoolID, SchlCode, StdCode, GroupID, ClassCode, TermCode, RegisterDate,
    FinalSalary, MinSalary, Discount, Sent, WebID)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, 0, $11, $12)
$$;

create function DeleteRegistration(RegisterCode int, SchoolID uuid)
returns void language sql as $$ delete from Registration r where r.RegisterCode = $1 and r.SchoolID = $2 $$;

-- The registration is paid: confirmed.
create function OK_Registration(RegisterCode int, SchoolID uuid)
returns void language sql as $$ update Registration r set isOK = true where r.RegisterCode = $1 and r.SchoolID = $2 $$;

-- Whether the student (by national code) has a registration in the term: HasReg.
create function HasRegInTerm(TermCode int, NCode text, SchoolID uuid)
returns table (HasReg boolean) language sql as $$
  select exists (select 1 from RegisterReportView r where r.TermCode = $1 and r.NCode = $2 and r.SchoolID = $3)
$$;

-- The registrations the statistics page counts: of the school (the empty id: any), the filters (0, -1 or empty: any) and
-- registration dates (a date after today, as the page sends for an empty box: none).
create function RegisterStatisticRows(SchoolID uuid, HighGroupID int, GroupID int, TermCode int, TeacherCode text,
  ClassTypeID int, FromDate timestamp, ToDate timestamp)
returns table (SchoolID uuid, HighGroupID int, GroupID int, RegisterCode int) language sql as $$
  select r.SchoolID, c.HighGroupID, r.GroupID, r.RegisterCode from RegisterReportView r
  join Classes c on c.ClassCode = r.ClassCode and c.SchoolID = r.SchoolID
  where ($1 is null or $1 = '00000000-0000-0000-0000-000000000000' or r.SchoolID = $1)
    and (coalesce($2, 0) in (-1, 0) or c.HighGroupID = $2) and (coalesce($3, 0) in (-1, 0) or r.GroupID = $3)
    and (coalesce($4, 0) in (-1, 0) or r.TermCode = $4) and (coalesce($5, '') in ('', '0', '-1') or r.TeacherCode = $5)
    and (coalesce($6, 0) in (-1, 0) or c.ClassTypeID = $6)
    and ($7 is null or $7 > current_date or r.RegisterDate >= $7)
    and ($8 is null or $8 > current_date or r.RegisterDate < $8 + interval '1 day')
$$;

-- Registrations by school (the administrator's schools).
create function SchoolRegisterCount(username text, SchoolID uuid, HighGroupID int = 0, GroupID int = 0, TermCode int = 0,
  TeacherCode text = null, ClassTypeID int = 0, FromDate timestamp = null, ToDate timestamp = null)
returns table (SchoolID uuid, SchoolName text, RegCount int) language sql as $$
  select s.SchoolID, s.SchoolName, (select count(*)::int from RegisterStatisticRows(s.SchoolID, $3, $4, $5, $6, $7, $8, $9))
  from Branches b join Schools s on s.SchoolID = b.SchoolID
  where b.username = $1 and ($2 is null or $2 = '00000000-0000-0000-0000-000000000000' or s.SchoolID = $2)
  order by s.SchoolName
$$;

-- Registrations of the school by high group (ID).
create function HighGroupRegisterCount(SchoolID uuid, HighGroupID int = 0, GroupID int = 0, TermCode int = 0,
  TeacherCode text = null, ClassTypeID int = 0, FromDate timestamp = null, ToDate timestamp = null)
returns table (ID int, SchoolID uuid, HighGroupName text, RegCount int) language sql as $$
  select h.HighGroupID, h.SchoolID, h.HighGroupName, count(x.RegisterCode)::int from HighGroups h
  left join RegisterStatisticRows($1, $2, $3, $4, $5, $6, $7, $8) x on x.HighGroupID = h.HighGroupID
  where h.SchoolID = $1 and (coalesce($2, 0) in (-1, 0) or h.HighGroupID = $2)
  group by h.HighGroupID, h.SchoolID, h.HighGroupName order by h.HighGroupID
$$;

-- Registrations of the school's high group by group (ID).
create function GroupRegisterCount(SchoolID uuid, HighGroupID int = 0, GroupID int = 0, TermCode int = 0,
  TeacherCode text = null, ClassTypeID int = 0, FromDate timestamp = null, ToDate timestamp = null)
returns table (ID int, GroupName text, RegCount int) language sql as $$
  select g.GroupID, g.GroupName, count(x.RegisterCode)::int from Groups g
  left join RegisterStatisticRows($1, $2, $3, $4, $5, $6, $7, $8) x on x.GroupID = g.GroupID
  where g.SchoolID = $1 and (coalesce($2, 0) in (-1, 0) or g.HighGroupID = $2) and (coalesce($3, 0) in (-1, 0) or g.GroupID = $3)
  group by g.GroupID, g.GroupName order by g.GroupID
$$;
