-- The students registered in each class of a term.
create view TermClassStudentsView as
  select r.RegisterCode, r.SchoolID, r.ClassCode, coalesce(r.TermCode, c.TermCode) as TermCode, r.SchlCode, r.StdCode,
    r.GroupID, s.NCode, s.FName, s.LName
  from Registration r
  join Students s on s.StdCode = r.StdCode and s.GroupID = r.GroupID and s.SchoolID = r.SchoolID
  left join Classes c on c.ClassCode = r.ClassCode and c.SchoolID = r.SchoolID;
