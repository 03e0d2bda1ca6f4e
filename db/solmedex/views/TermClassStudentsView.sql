-- The students registered in each class of a term.
create view TermClassStudentsView as
  select r.RegisterCode, r.SchoolID, r.ClassCode, coalesce(r.TermCode, c.TermCode) as TermCode, r.SchlCode, r.StdCode,
    r.GroupID, s.NCode, s.FName, s.LName
  from Registration r
  join Students s on s.StdCode = r.StdCode and s.GroupID = r.GroupID and s.SchoolID = r.SchoolID
  left join Classes c on c.ClassCode = r.ClassCode and c.SchoolID = r.SchoolID;

-- Teachers_StudentsScores: the students of the class, a row each for the score sheet.
create function GetStudentsInClassForScores(SchoolID uuid, ClassCode int, NCode text = '')
returns setof TermClassStudentsView language sql as $$
  select * from TermClassStudentsView v
  where v.SchoolID = $1 and v.ClassCode = $2 and (coalesce($3, '') = '' or v.NCode = $3)
  order by v.LName, v.FName
$$;

-- The students registered in a class (NCode '' or none: all of them), with their registration.
create function GetStudentsInClass(SchoolID uuid, ClassCode int, NCode text = '')
returns setof TermClassStudentsView language sql as $$
  select * from TermClassStudentsView v where v.SchoolID = $1 and v.ClassCode = $2
    and (coalesce($3, '') = '' or v.NCode = $3)
  order by v.LName, v.FName
$$;
