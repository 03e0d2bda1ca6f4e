-- A registration's instalments with the student, term and level.
create view PaymentDueDatesView as
  select d.paymentDueDatesID, d.SchoolID, d.RegisterCode, d.amount, d.dueDate, d.PayAmount, d.payoffDate, d.Dirkard,
    d.PenaltyAmount, s.NCode, t.TermName, l.LevelName, l.LevelGrpID
  from PaymentDueDates d
  left join Registration r on r.RegisterCode = d.RegisterCode and r.SchoolID = d.SchoolID
  left join Students s on s.StdCode = r.StdCode and s.GroupID = r.GroupID and s.SchoolID = r.SchoolID
  left join Classes c on c.ClassCode = r.ClassCode and c.SchoolID = r.SchoolID
  left join Terms t on t.TermCode = coalesce(r.TermCode, c.TermCode) and t.SchoolID = d.SchoolID
  left join Levels l on l.LevelID = c.LevelCode and l.SchoolID = d.SchoolID;
