-- A student's attendance in each session of a class.
create view AttendView as
  select pa.PACode, pa.SchoolID, pa.ClassCode, pa.RegisterCode, pa.PresentAbsent, pa.Description as Desciption,
    pa.Deferment, cs.SessionNumber, cs.SessionDate, cs.DayName, cs.TimeName, cs.Status, s.NCode
  from PresentAbsent pa
  left join ClassSessions cs on cs.SessionID = pa.SessionID and cs.SchoolID = pa.SchoolID
  left join Registration r on r.RegisterCode = pa.RegisterCode and r.SchoolID = pa.SchoolID
  left join Students s on s.StdCode = r.StdCode and s.GroupID = r.GroupID and s.SchoolID = r.SchoolID;
