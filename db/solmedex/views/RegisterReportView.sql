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
