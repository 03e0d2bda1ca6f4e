-- ClassSessionTeachers (QuameTia.ClassSessionTeachers).
create function SelectAllClassSessionTeachers(ClassSessionTeacherRel_ClassSessions_Ref bigint = null, ClassSessions_Class_Ref bigint = null)
returns setof Edu_ClassSessionTeacherRel_View language sql as $$
  select * from Edu_ClassSessionTeacherRel_View v
  where ($1 is null or v.ClassSessionTeacherRel_ClassSessions_Ref = $1)
    and ($2 is null or v.ClassSessions_Class_Ref = $2)
  order by v.ClassSessionTeacherRel_ID $$;
