-- A waiting-list row with its student, level, level group and term.
create view WaitListView as
  select w.WaitID, w.SchoolID, w.SchlCode, w.TermCode, w.StdCode, w.GroupID, w.LevelCode, w.RegisterDate,
    w.PaymentTypeCode, w.PaymentAmount, w.DocNumber, w.ReferenceBank, w.ConfirmPayment, w.Registered, w.isOK, w.Sent,
    w.WebID, s.NCode, s.FName, s.LName, l.LevelName, l.LevelGrpID, lg.LevelGrpName, t.TermName
  from WaitList w
  left join Students s on s.StdCode = w.StdCode and s.GroupID = w.GroupID and s.SchoolID = w.SchoolID
  left join Levels l on l.LevelID = w.LevelCode and l.SchoolID = w.SchoolID
  left join LevelGroups lg on lg.LevelGrpID = l.LevelGrpID and lg.SchoolID = w.SchoolID
  left join Terms t on t.TermCode = w.TermCode and t.SchoolID = w.SchoolID;
