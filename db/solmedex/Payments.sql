-- Payments towards a registration (RegisterCode), in cash or through a bank gateway (FromWeb, ReferenceBank;
-- ConfirmPayment once the bank confirms).
create table Payments (
  PaymentCode int not null, SchoolID uuid not null, SchlCode text, PeymentTypeCode int, PaymentAmount int,
  DocNumber text, PaymentDate timestamp, Description text, IsLone boolean, GroupID int, StdCode text, TermCode int,
  RegisterCode int, ReferenceBank text, ConfirmPayment boolean, FromWeb boolean, Account_Ref int, Sent int, WebID uuid,
  primary key (PaymentCode, SchoolID));

-- A payment made through a gateway (the bank callbacks of a registration).
create function insert_Payments(PaymentCode int, SchoolID uuid, SchlCode text, PeymentTypeCode int, PaymentAmount int,
  DocNumber text, PaymentDate timestamp, Description text, Sent int, IsLone boolean, GroupID int, stdCode text,
  TermCode int, RegisterCode int, ReferenceBank text = null, ConfirmPayment boolean = false, FromWeb boolean = false,
  Account_Ref int = null, WebID uuid = null)
returns void language sql as $$
  insert into Payments (PaymentCode, SchoolID, SchlCode, PeymentTypeCode, PaymentAmount, DocNumber, PaymentDate,
    Description, Sent, IsLone, GroupID, StdCode, TermCode, RegisterCode, ReferenceBank, ConfirmPayment, FromWeb,
    Account_Ref, WebID)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19)
$$;

-- The payments report (Admin_PaymentsReport): the payments of the school (or of the administrator's schools) made
-- between the dates, of the registrations the filters pick (0 or -1: any), one page (PageNo from 1); the Count and
-- Sum functions count and add them up.
create function PaymentReport(PageNo int, RowCount int, username text, SchoolID uuid, HighGroupID int = 0,
  GroupID int = 0, TermCode int = 0, PaymentTypeCode int = 0, LevelGrpID int = 0, LevelCode int = 0,
  FromDate timestamp = null, ToDate timestamp = null)
returns table (PaymentCode int, SchoolID uuid, RegisterCode int, PaymentAmount int, PaymentDate timestamp,
  DocNumber text, ReferenceBank text, Description text, PaymentTypeName text, NCode text, FName text, LName text,
  ClassTitle text, LevelName text, TermName text) language sql as $$
  select p.PaymentCode, p.SchoolID, p.RegisterCode, p.PaymentAmount, p.PaymentDate, p.DocNumber, p.ReferenceBank,
    p.Description, pt.PaymentTypeName, r.NCode, r.FName, r.LName, r.ClassTitle, r.LevelName, r.TermName
  from Payments p
  left join RegisterReportView r on r.RegisterCode = p.RegisterCode and r.SchoolID = p.SchoolID
  left join Groups g on g.GroupID = p.GroupID and g.SchoolID = p.SchoolID
  left join PaymentTypes pt on pt.PeymentTypeCode = p.PeymentTypeCode and pt.SchoolID = p.SchoolID
  where UserSchool($3, $4, p.SchoolID) and (coalesce($5, 0) <= 0 or g.HighGroupID = $5)
    and (coalesce($6, 0) <= 0 or p.GroupID = $6) and (coalesce($7, 0) <= 0 or p.TermCode = $7)
    and (coalesce($8, 0) <= 0 or p.PeymentTypeCode = $8) and (coalesce($9, 0) <= 0 or r.LevelGrpID = $9)
    and (coalesce($10, 0) <= 0 or r.LevelCode = $10) and p.PaymentDate between $11 and $12
  order by p.PaymentDate desc, p.PaymentCode offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function PaymentReportCount(username text, SchoolID uuid, HighGroupID int = 0, GroupID int = 0, TermCode int = 0,
  PaymentTypeCode int = 0, LevelGrpID int = 0, LevelCode int = 0, FromDate timestamp = null, ToDate timestamp = null)
returns int language sql as $$
  select count(*)::int from PaymentReport(1, 2147483647, $1, $2, $3, $4, $5, $6, $7, $8, $9, $10)
$$;

create function PaymentReportSum(username text, SchoolID uuid, HighGroupID int = 0, GroupID int = 0, TermCode int = 0,
  PaymentTypeCode int = 0, LevelGrpID int = 0, LevelCode int = 0, FromDate timestamp = null, ToDate timestamp = null)
returns table (PaymentAmount int) language sql as $$
  select coalesce(sum(r.PaymentAmount), 0)::int from PaymentReport(1, 2147483647, $1, $2, $3, $4, $5, $6, $7, $8, $9, $10) r
$$;
