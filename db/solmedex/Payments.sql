-- Payments towards a registration (RegisterCode), in cash or through a bank gateway (FromWeb, ReferenceBank;
-- ConfirmPayment once the bank confirms).
create table Payments (
  PaymentCode int not null, SchoolID uuid not null, SchlCode text, PeymentTypeCode int, PaymentAmount int,
  DocNumber text, PaymentDate timestamp, Description text, IsLone boolean, GroupID int, StdCode text, TermCode int,
  RegisterCode int, ReferenceBank text, ConfirmPayment boolean, FromWeb boolean, Account_Ref int, Sent int, WebID uuid,
  primary key (PaymentCode, SchoolID));
