-- Registrations for a placement exam (PlacementExamCode, in an exam session), with its fee (Cost).
create table PExamStudents (
  StdCode text not null, PlacementExamCode int not null, SchoolID uuid not null, SchlCode text, FName text,
  LName text, NCode text, RegisterDate timestamp, Phone text, Tel text, Cost int, GroupID int, PaymentTypeCode int,
  DocNumber text, Account_Ref int, Customer_Ref int, ExamSession_Ref int, isOK boolean not null default false,
  Sent int, WebID uuid,
  primary key (StdCode, PlacementExamCode, SchoolID));

create function Insert_PExamStudents(StdCode text, SchoolID uuid, SchlCode text, PlacementExamCode int, FName text,
  LName text, NCode text, RegisterDate timestamp, Sent int, Phone text, Tel text, Cost int, GroupID int,
  PaymentTypeCode int, DocNumber text, WebID uuid, Account_Ref int = null, Customer_Ref int = null,
  ExamSession_Ref int = null, isOK boolean = false)
returns void language sql as $$
  insert into PExamStudents (StdCode, SchoolID, SchlCode, PlacementExamCode, FName, LName, NCode, RegisterDate, Sent,
    Phone, Tel, Cost, GroupID, PaymentTypeCode, DocNumber, WebID, Account_Ref, Customer_Ref, ExamSession_Ref, isOK)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, coalesce($20, false))
$$;

-- A row when the national code has registered for the exam in that session (the guest's and the student's pages).
create function IsExistsPExamStudents(PlacementExamCode int, NCode text, SchoolID uuid, ExamSession_Ref int)
returns table (StdCode text) language sql as $$
  select p.StdCode from PExamStudents p
  where p.PlacementExamCode = $1 and p.NCode = $2 and p.SchoolID = $3 and p.ExamSession_Ref = $4
$$;

create function IsExistsPExamStudents2(PlacementExamCode int, NCode text, SchoolID uuid, ExamSession_Ref int)
returns table (StdCode text) language sql as $$ select * from IsExistsPExamStudents($1, $2, $3, $4) $$;

-- A bank confirmed the exam fee (the Exam callbacks): the payment is written on the registration (StdCode).
create function SetExamPayment(StdCode text, SchoolID uuid, Cost int, PaymentTypeCode int, DocNumber text,
  ReferenceBank text, ConfirmPayment boolean, Description text, PaymentDate timestamp, Account_Ref int = null)
returns void language sql as $$
  update PExamStudents p set Cost = $3, PaymentTypeCode = $4, DocNumber = $5, isOK = $7, Account_Ref = $10
  where p.StdCode = $1 and p.SchoolID = $2
$$;

-- The exam registrations report (Admin_ExamRegistrationReport2): the school's (or the administrator's schools')
-- registrations made between the dates, of the term's exam sessions (TermCode 0: any), confirmed or not (isOK), one
-- page (PageNo from 1); the Count function counts them.
create function ExamRegistrationReport(PageNo int, RowCount int, username text, SchoolID uuid, TermCode int = 0,
  isOK boolean = null, FromDate timestamp = null, ToDate timestamp = null)
returns table (StdCode text, SchoolID uuid, PlacementExamCode int, NCode text, FName text, LName text,
  RegisterDate timestamp, Phone text, Tel text, Cost int, isOK boolean, ExamSession_Ref int, ExamSession_Date timestamp)
language sql as $$
  select p.StdCode, p.SchoolID, p.PlacementExamCode, p.NCode, p.FName, p.LName, p.RegisterDate, p.Phone, p.Tel,
    p.Cost, p.isOK, p.ExamSession_Ref, x.ExamSession_Date
  from PExamStudents p left join ExamSession x on x.ExamSession_ID = p.ExamSession_Ref and x.SchoolID = p.SchoolID
  where UserSchool($3, $4, p.SchoolID) and (coalesce($5, 0) <= 0 or x.TermCode = $5)
    and ($6 is null or p.isOK = $6) and p.RegisterDate between $7 and $8
  order by p.RegisterDate desc, p.StdCode offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function ExamRegistrationReportCount(username text, SchoolID uuid, TermCode int = 0, isOK boolean = null,
  FromDate timestamp = null, ToDate timestamp = null)
returns int language sql as $$ select count(*)::int from ExamRegistrationReport(1, 2147483647, $1, $2, $3, $4, $5, $6) $$;
