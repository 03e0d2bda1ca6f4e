-- ClassTeachers (QuameTia.ClassTeachers).
create function SelectAllClassTeachers(ClassTeacherRel_Class_Ref bigint = null)
returns setof Edu_ClassTeacherRel_View language sql as $$
  select * from Edu_ClassTeacherRel_View v
  where ($1 is null or v.ClassTeacherRel_Class_Ref = $1)
  order by v.ClassTeacherRel_ID $$;
