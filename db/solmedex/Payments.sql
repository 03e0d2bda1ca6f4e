-- Payments towards a registration (RegisterCode), in cash or through a bank gateway (FromWeb, ReferenceBank;
-- ConfirmPayment once the bank confirms).
create table Payments (
  PaymentCode int not null, SchoolID uuid not null, SchlCode text, PeymentTypeCode int, PaymentAmount int,
  DocNumber text, PaymentDate timestamp, Description text, IsLone boolean, GroupID int, StdCode text, TermCode int,
  RegisterCode int, ReferenceBank text, ConfirmPayment boolean, FromWeb boolean, Account_Ref int, Sent int, WebID uuid,
  primary key (PaymentCode, SchoolID));

create function insert_Payments(PaymentCode int, SchoolID uuid, SchlCode text, PeymentTypeCode int, PaymentAmount int,
  DocNumber text, PaymentDate timestamp, Description text, Sent int, IsLone boolean, GroupID int, stdCode text,
  TermCode int, RegisterCode int, ReferenceBank text = null, ConfirmPayment boolean = false, FromWeb boolean = true,
  Account_Ref int = null, WebID uuid = null)
returns void language sql as $$
  insert into Payments (PaymentCode, SchoolID, SchlCode, PeymentTypeCode, PaymentAmount, DocNumber, PaymentDate,
    Description, Sent, IsLone, GroupID, StdCode, TermCode, RegisterCode, ReferenceBank, ConfirmPayment, FromWeb,
    Account_Ref, WebID)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19)
$$;

create function DeletePayment(PaymentCode int, SchoolID uuid)
returns void language sql as $$ delete from Payments p where p.PaymentCode = $1 and p.SchoolID = $2 $$;

-- Every payment of the student (confirmed or not), newest first.
create function GetAllPaymentsInfo(NCode text, SchoolID uuid)
returns table (PaymentCode int, RegisterCode int, PaymentAmount int, PaymentDate timestamp, DocNumber text,
  ReferenceBank text, PaymentTypeName text, ConfirmPayment boolean, Description text) language sql as $$
  select p.PaymentCode, p.RegisterCode, p.PaymentAmount, p.PaymentDate, p.DocNumber, p.ReferenceBank,
    pt.PaymentTypeName, p.ConfirmPayment, p.Description
  from Payments p
  join Students s on s.StdCode = p.StdCode and s.GroupID = p.GroupID and s.SchoolID = p.SchoolID
  left join PaymentTypes pt on pt.PeymentTypeCode = p.PeymentTypeCode and pt.SchoolID = p.SchoolID
  where s.NCode = $1 and p.SchoolID = $2 order by p.PaymentDate desc, p.PaymentCode desc
$$;
