-- Registrations for a placement exam (PlacementExamCode, in an exam session), with its fee (Cost).
create table PExamStudents (
  StdCode text not null, PlacementExamCode int not null, SchoolID uuid not null, SchlCode text, FName text,
  LName text, NCode text, RegisterDate timestamp, Phone text, Tel text, Cost int, GroupID int, PaymentTypeCode int,
  DocNumber text, Account_Ref int, Customer_Ref int, ExamSession_Ref int, isOK boolean not null default false,
  Sent int, WebID uuid,
  primary key (StdCode, PlacementExamCode, SchoolID));
