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

create function insert_WaitList(WaitID int, SchoolID uuid, SchlCode text, TermCode int, StdCode text, LevelCode int,
  RegisterDate timestamp, Sent int, GroupID int, Description text = null, PaymentTypeCode int = null,
  PaymentAmount int = 0, DocNumber text = null, FromWeb boolean = true, ReferenceBank text = null,
  ConfirmPayment boolean = false, WebID uuid = null)
returns void language sql as $$
  insert into WaitList (WaitID, SchoolID, SchlCode, TermCode, StdCode, LevelCode, RegisterDate, Sent, GroupID,
    Description, PaymentTypeCode, PaymentAmount, DocNumber, FromWeb, ReferenceBank, ConfirmPayment, WebID)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, coalesce($16, false), $17)
$$;

-- A student's waiting-list rows (WebID given: that row only), with the level's fee (Salary).
create function GetStudentWaitList(NCode text, SchoolID uuid, WebID uuid = null)
returns table (WaitID int, WebID uuid, TermName text, LevelName text, LevelGrpName text, RegisterDate timestamp,
  Salary int, PaymentAmount int, ReferenceBank text, ConfirmPayment boolean, Registered boolean) language sql as $$
  select w.WaitID, w.WebID, w.TermName, w.LevelName, w.LevelGrpName, w.RegisterDate, l.Salary, w.PaymentAmount,
    w.ReferenceBank, w.ConfirmPayment, w.Registered
  from WaitListView w left join Levels l on l.LevelID = w.LevelCode and l.SchoolID = w.SchoolID
  where w.NCode = $1 and w.SchoolID = $2 and ($3 is null or w.WebID = $3) order by w.WaitID desc
$$;

-- The bank's reference for the row's payment, before the bank confirms it.
create function SetWaitRefBank(WebID uuid, ReferenceBank text, ConfirmPayment boolean = null)
returns void language sql as $$
  update WaitList w set ReferenceBank = $2, ConfirmPayment = coalesce($3, w.ConfirmPayment) where w.WebID = $1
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

-- The waiting list report (Admin_WaitListReport2): the school's (or the administrator's schools') waiting students
-- who joined between the dates, of the filters (0 or -1: any), confirmed or not (isOK), one page (PageNo from 1); the
-- Count function counts them.
create function WaitListReport(PageNo int, RowCount int, username text, SchoolID uuid, HighGroupID int = 0,
  GroupID int = 0, TermCode int = 0, LevelGrpID int = 0, LevelCode int = 0, isOK boolean = null,
  FromDate timestamp = null, ToDate timestamp = null)
returns table (WaitID int, SchoolID uuid, RegisterDate timestamp, PaymentAmount int, ReferenceBank text,
  ConfirmPayment boolean, Registered boolean, isOK boolean, NCode text, FName text, LName text, LevelName text,
  TermName text) language sql as $$
  select w.WaitID, w.SchoolID, w.RegisterDate, w.PaymentAmount, w.ReferenceBank, w.ConfirmPayment, w.Registered,
    w.isOK, s.NCode, s.FName, s.LName, l.LevelName, t.TermName
  from WaitList w
  left join Students s on s.StdCode = w.StdCode and s.GroupID = w.GroupID and s.SchoolID = w.SchoolID
  left join Levels l on l.LevelID = w.LevelCode and l.SchoolID = w.SchoolID
  left join Terms t on t.TermCode = w.TermCode and t.SchoolID = w.SchoolID
  left join Groups g on g.GroupID = w.GroupID and g.SchoolID = w.SchoolID
  where UserSchool($3, $4, w.SchoolID) and (coalesce($5, 0) <= 0 or g.HighGroupID = $5)
    and (coalesce($6, 0) <= 0 or w.GroupID = $6) and (coalesce($7, 0) <= 0 or w.TermCode = $7)
    and (coalesce($8, 0) <= 0 or l.LevelGrpID = $8) and (coalesce($9, 0) <= 0 or w.LevelCode = $9)
    and ($10 is null or w.isOK = $10) and w.RegisterDate between $11 and $12
  order by w.RegisterDate desc, w.WaitID offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function WaitListReportCount(username text, SchoolID uuid, HighGroupID int = 0, GroupID int = 0,
  TermCode int = 0, LevelGrpID int = 0, LevelCode int = 0, isOK boolean = null, FromDate timestamp = null,
  ToDate timestamp = null)
returns int language sql as $$
  select count(*)::int from WaitListReport(1, 2147483647, $1, $2, $3, $4, $5, $6, $7, $8, $9, $10)
$$;
