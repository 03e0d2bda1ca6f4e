-- An online payment order with the student it is for: by the row it pays (Registration or WaitList by TableKey1
-- and the student's code, PExamStudents by its StdCode), RegisterCode being that row's key.
create view EPaymentsView as
  select e.*, e.TableKey1 as RegisterCode, e.Confirmed as ConfirmPayment, e.Amount as PaymentAmount,
    coalesce(s.NCode, p.NCode) as NCode, coalesce(s.FName, p.FName) as FName, coalesce(s.LName, p.LName) as LName
  from EPayments e
  left join lateral (select r.StdCode, r.GroupID from Registration r
    where e.TableName = 'Registration' and r.RegisterCode::text = e.TableKey1 and r.SchoolID = e.SchoolID
    union all select w.StdCode, w.GroupID from WaitList w
    where e.TableName = 'WaitList' and w.WaitID::text = e.TableKey1 and w.SchoolID = e.SchoolID limit 1) k on true
  left join lateral (select s.NCode, s.FName, s.LName from Students s
    where s.StdCode = k.StdCode and s.SchoolID = e.SchoolID and (k.GroupID is null or s.GroupID = k.GroupID) limit 1) s on true
  left join lateral (select x.NCode, x.FName, x.LName from PExamStudents x
    where e.TableName = 'PExamStudents' and x.StdCode = e.TableKey1 and x.SchoolID = e.SchoolID limit 1) p on true;

-- A student's online payments (Students_StudentEPayments), newest first.
create function GetAllEPayments(NCode text, SchoolID uuid)
returns setof EPaymentsView language sql as $$
  select * from EPaymentsView e where e.NCode = $1 and e.SchoolID = $2 order by e.OrderID desc
$$;

-- The school's online payments, confirmed or not, paid between the dates (Admin_OnlinePaymentsReport), one page
-- (PageNo from 1); the Count and Sum functions count and add them up.
create function SelectAllOnlinePayments(PageNo int, RowCount int, SchoolID uuid, ConfirmPayment boolean,
  FromDate timestamp, ToDate timestamp)
returns setof EPaymentsView language sql as $$
  select * from EPaymentsView e where e.SchoolID = $3 and e.Confirmed = $4 and e.PayDate between $5 and $6
  order by e.OrderID desc offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function SelectAllOnlinePaymentsCount(SchoolID uuid, ConfirmPayment boolean, FromDate timestamp, ToDate timestamp)
returns int language sql as $$
  select count(*)::int from EPayments e where e.SchoolID = $1 and e.Confirmed = $2 and e.PayDate between $3 and $4
$$;

create function SelectAllOnlinePaymentsSum(SchoolID uuid, ConfirmPayment boolean, FromDate timestamp, ToDate timestamp)
returns table (PaymentAmount int) language sql as $$
  select coalesce(sum(e.Amount), 0)::int from EPayments e
  where e.SchoolID = $1 and e.Confirmed = $2 and e.PayDate between $3 and $4
$$;
