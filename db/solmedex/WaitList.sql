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

-- The bank confirmed the prepayment (the Wait callbacks): the payment is written on the row (by WaitID, or by the
-- bank reference SetWaitRefBank kept).
create function SetConfirmPaymentWait(ReferenceBank text, ConfirmPayment boolean, PaymentTypeCode int, DocNumber text,
  Description text, PaymentAmount int, Account_Ref int = null, WaitID int = null, SchoolID uuid = null)
returns void language sql as $$
  update WaitList w set ReferenceBank = $1, ConfirmPayment = $2, PaymentTypeCode = $3, DocNumber = $4,
    Description = $5, PaymentAmount = $6, FromWeb = true
  where case when $8 is null then w.ReferenceBank = $1 else w.WaitID = $8 and w.SchoolID = $9 end
$$;
