-- A school's ways of payment; EPayment marks the one an online payment is booked under.
create table PaymentTypes (
  PeymentTypeCode int not null, SchoolID uuid not null, PaymentTypeName text, EPayment boolean not null default false,
  primary key (PeymentTypeCode, SchoolID));
