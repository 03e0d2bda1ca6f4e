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

-- A bank confirmed the waiting list's prepayment (the Wait callbacks): the payment is written on the row.
create function SetConfirmPaymentWait(WaitID int, SchoolID uuid, ReferenceBank text, ConfirmPayment boolean,
  PaymentTypeCode int, DocNumber text, Description text, PaymentAmount int, Account_Ref int = null)
returns void language sql as $$
  update WaitList w set ReferenceBank = $3, ConfirmPayment = $4, PaymentTypeCode = $5, DocNumber = $6,
    Description = $7, PaymentAmount = $8, FromWeb = true
  where w.WaitID = $1 and w.SchoolID = $2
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
