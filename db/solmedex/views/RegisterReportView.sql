-- A registration with its student, class, term, level, teacher and what has been paid (StdPayment: the confirmed
-- payments) and is left (Remain).
create view RegisterReportView as
  select r.RegisterCode, r.SchoolID, r.StdCode, r.GroupID, r.SchlCode, r.ClassCode, coalesce(r.TermCode, c.TermCode) as TermCode,
    r.RegisterDate, r.FinalSalary, r.MinSalary, r.Discount, r.StuffPrice, r.CertificateCount, r.TotalScore, r.isOK,
    r.Sent, r.WebID, coalesce(p.StdPayment, 0) as StdPayment,
    coalesce(r.FinalSalary, 0) - coalesce(r.Discount, 0) - coalesce(p.StdPayment, 0) as Remain,
    s.NCode, s.FName, s.LName, s.LFName, s.LLName, s.FatherName, s.Address, s.Phone, s.Mobil, s.EMail as Email,
    s.BirthDay, s.BirthLocation, s.ShSh, c.ClassTitle, c.Property as ClassProperty, c.BeginDate, c.EndDate,
    c.ExamDate, c.TeacherCode, c.LevelCode, t.TermName, l.LevelName, l.LevelGrpID, lg.LevelGrpName, ct.ClassTypeName,
    te.TeacherFName, te.TeacherLName, te.TeacherFullName
  from Registration r
  left join Students s on s.StdCode = r.StdCode and s.GroupID = r.GroupID and s.SchoolID = r.SchoolID
  left join Classes c on c.ClassCode = r.ClassCode and c.SchoolID = r.SchoolID
  left join Terms t on t.TermCode = coalesce(r.TermCode, c.TermCode) and t.SchoolID = r.SchoolID
  left join Levels l on l.LevelID = c.LevelCode and l.SchoolID = r.SchoolID
  left join LevelGroups lg on lg.LevelGrpID = l.LevelGrpID and lg.SchoolID = r.SchoolID
  left join ClassTypes ct on ct.ClassTypeID = c.ClassTypeID and ct.SchoolID = r.SchoolID
  left join Teachers te on te.TeacherCode = c.TeacherCode and te.SchoolID = r.SchoolID
  left join (select RegisterCode, SchoolID, sum(PaymentAmount)::int as StdPayment from Payments
             where ConfirmPayment or not coalesce(FromWeb, false) group by RegisterCode, SchoolID) p
    on p.RegisterCode = r.RegisterCode and p.SchoolID = r.SchoolID;

-- Students_RegInvoice: the registration's invoice (its student, class, fee, discount, stuff, what is paid and left;
-- no tax is kept here, so TakTax and Tax are 0), a row for each of its payments (one row when it has none).
create function Grp_P0038(SchoolID uuid, RegisterCode int)
returns table (FName text, LName text, FatherName text, GroupName text, TermName text, TeacherFName text,
  TeacherLName text, BeginDate timestamp, EndDate timestamp, ExamDate timestamp, NodeName text,
  RegisterDate timestamp, Salary int, ClassCode int, Discount int, TakTax int, Tax int, SumStuffs int,
  SumPayment int, Remain int, PaymentCode int, PaymentAmount int, PaymentDate timestamp, DocNumber text)
language sql as $$
  select v.FName, v.LName, v.FatherName, g.GroupName, v.TermName, v.TeacherFName, v.TeacherLName, v.BeginDate,
    v.EndDate, v.ExamDate, v.LevelName, v.RegisterDate, v.FinalSalary, v.ClassCode, v.Discount, 0, 0, v.StuffPrice,
    v.StdPayment, v.Remain, p.PaymentCode, p.PaymentAmount, p.PaymentDate, p.DocNumber
  from RegisterReportView v
  left join Groups g on g.GroupID = v.GroupID and g.SchoolID = v.SchoolID
  left join Payments p on p.RegisterCode = v.RegisterCode and p.SchoolID = v.SchoolID
  where v.SchoolID = $1 and v.RegisterCode = $2
  order by p.PaymentDate
$$;

-- A registration with its level's SortCode and the exam its scores are of (ExamCode, 0 when none).
create view RegisterLevelView as
  select v.*, l.SortCode,
    coalesce((select max(s.ExamCode) from Scores s where s.RegisterCode = v.RegisterCode and s.SchoolID = v.SchoolID), 0) as ExamCode
  from RegisterReportView v left join Levels l on l.LevelID = v.LevelCode and l.SchoolID = v.SchoolID;

-- The student's latest registration (Students_Registration's pass and prerequisite checks).
create function GetLastStudentRegisteration(NCode text, SchoolID uuid)
returns setof RegisterLevelView language sql as $$
  select * from RegisterLevelView v where v.NCode = $1 and v.SchoolID = $2
  order by v.RegisterDate desc nulls last, v.RegisterCode desc limit 1
$$;

-- A row when the student is registered in the class.
create function IsStudentRegistered(ClassCode int, SchoolID uuid, NCode text)
returns table (RegisterCode int) language sql as $$
  select v.RegisterCode from RegisterReportView v where v.ClassCode = $1 and v.SchoolID = $2 and v.NCode = $3
$$;
