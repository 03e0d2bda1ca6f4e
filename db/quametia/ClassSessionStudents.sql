-- ClassSessionStudents (QuameTia.ClassSessionStudents).
create function SelectTodayStudents(Class_Branch_Ref bigint = null, ClassSessions_Date timestamp = null, Status tinyint = null,
  Registration_Student_Ref bigint = null)
returns setof Edu_ClassSessions_View language sql as $$
  select * from Edu_ClassSessions_View v
  where ($1 is null or v.Class_Branch_Ref = $1)
    and ($2 is null or v.ClassSessions_Date = $2)
  order by v.ClassSessions_ID $$;
