-- A registration's instalments: amount due on dueDate, paid (PayAmount) on payoffDate; Dirkard the days late.
create table PaymentDueDates (
  paymentDueDatesID int not null, SchoolID uuid not null, SchlCode text, RegisterCode int, StdCode text, GroupID int,
  amount int, dueDate timestamp, PayAmount int, payoffDate timestamp, Dirkard int, PenaltyAmount int, Sent int,
  WebID uuid,
  primary key (paymentDueDatesID, SchoolID));
