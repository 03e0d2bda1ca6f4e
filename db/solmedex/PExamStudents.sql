-- Registrations for a placement exam (PlacementExamCode, in an exam session), with its fee (Cost).
create table PExamStudents (
  StdCode text not null, PlacementExamCode int not null, SchoolID uuid not null, SchlCode text, FName text,
  LName text, NCode text, RegisterDate timestamp, Phone text, Tel text, Cost int, GroupID int, PaymentTypeCode int,
  DocNumber text, Account_Ref int, Customer_Ref int, ExamSession_Ref int, isOK boolean not null default false,
  Sent int, WebID uuid,
  primary key (StdCode, PlacementExamCode, SchoolID));

-- The bank confirmed an exam fee: the registration (by WebID) is paid.
create function SetExamPayment(WebID uuid, Cost int, PaymentTypeCode int, DocNumber text, ReferenceBank text,
  ConfirmPayment boolean, Description text = null)
returns void language sql as $$
  update PExamStudents p set Cost = $2, PaymentTypeCode = $3, DocNumber = $4, isOK = coalesce($6, false)
  where p.WebID = $1
$$;

-- The student's placement-exam registrations, with the exam.
create function SelectAllPExamStudents(NCode text, SchoolID uuid)
returns table (PlacementExamCode int, ExamName text, ExamDate timestamp, RegisterDate timestamp, Cost int,
  DocNumber text, isOK boolean) language sql as $$
  select p.PlacementExamCode, e.ExamName, e.ExamDate, p.RegisterDate, p.Cost, p.DocNumber, p.isOK
  from PExamStudents p left join PlacementExams e on e.PlacementExamCode = p.PlacementExamCode and e.SchoolID = p.SchoolID
  where p.NCode = $1 and p.SchoolID = $2 order by p.RegisterDate desc
$$;
