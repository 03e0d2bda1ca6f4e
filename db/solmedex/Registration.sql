-- A student's registration in a class. RegisterCode is the school's own (a registration made on the web gets a
-- negative one, GetLastTableID('WRegistration')); confirmed (isOK) once paid. Sent and WebID as in Students.
create table Registration (
  RegisterCode int not null, SchoolID uuid not null, StdCode text, GroupID int, SchlCode text, ClassCode int,
  TermCode int, RegisterDate timestamp, FinalSalary int, MinSalary int, Discount int, StuffPrice int, CertificateCount int,
  TotalScore numeric, Description text, isOK boolean not null default false, Sent int, WebID uuid,
  primary key (RegisterCode, SchoolID));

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
