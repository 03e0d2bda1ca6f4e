-- The waiting list: a student waiting for a level (LevelCode) in a term, with a prepayment; Registered once placed.
create table WaitList (
  WaitID int not null, SchoolID uuid not null, SchlCode text, TermCode int, StdCode text, LevelCode int,
  RegisterDate timestamp, GroupID int, Description text, PaymentTypeCode int, PaymentAmount int, DocNumber text,
  FromWeb boolean, ReferenceBank text, ConfirmPayment boolean not null default false,
  Registered boolean not null default false, isOK boolean not null default false, Sent int, WebID uuid,
  primary key (WaitID, SchoolID));

create function DeleteWait(WaitID int, SchoolID uuid)
returns void language sql as $$ delete from WaitList w where w.WaitID = $1 and w.SchoolID = $2 $$;

-- The prepayment is paid: the row is confirmed.
create function OK_WaitList(WaitID int, SchoolID uuid)
returns void language sql as $$
  update WaitList w set isOK = true, ConfirmPayment = true where w.WaitID = $1 and w.SchoolID = $2
$$;

-- A waiting-list prepayment paid online: the row takes the payment and the bank's reference and is confirmed.
create function SetConfirmPaymentWait(WaitID int, SchoolID uuid, ReferenceBank text, ConfirmPayment boolean = true,
  PaymentTypeCode int = null, DocNumber text = null, Description text = null, PaymentAmount int = null,
  Account_Ref int = null)
returns void language sql as $$
  update WaitList w set ReferenceBank = $3, ConfirmPayment = coalesce($4, true), PaymentTypeCode = $5, DocNumber = $6,
    Description = coalesce($7, w.Description), PaymentAmount = $8, FromWeb = true, Sent = 3
  where w.WaitID = $1 and w.SchoolID = $2
$$;
