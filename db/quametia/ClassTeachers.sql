-- ClassTeachers (QuameTia.ClassTeachers).
create function SelectAllClassTeachers(ClassTeacherRel_Class_Ref bigint = null)
returns setof Edu_ClassTeacherRel_View language sql as $$
  select * from Edu_ClassTeacherRel_View v
  where ($1 is null or v.ClassTeacherRel_Class_Ref = $1)
  order by v.ClassTeacherRel_ID $$;

-- The class's teachers who teach another class on a day and at an hour of it while both run: that class and the
-- teacher's name.
create function CheckClassTeacherConflict(ClassTeacherRel_Class_Ref bigint = null)
returns table (ClassTeacherRel_Class_Ref bigint, Customer_FName text, Customer_LName text) language sql as $$
  select distinct o.ClassTeacherRel_Class_Ref, p.Customer_FName, p.Customer_LName from Edu_ClassTeacherRel r
  join Edu_ClassTeacherRel o on o.ClassTeacherRel_Teacher_Ref = r.ClassTeacherRel_Teacher_Ref and o.ClassTeacherRel_Class_Ref <> r.ClassTeacherRel_Class_Ref
  join Edu_Class c on c.Class_ID = r.ClassTeacherRel_Class_Ref
  join Edu_Class k on k.Class_ID = o.ClassTeacherRel_Class_Ref
  join Edu_ClassTime t on t.ClassTime_Class_Ref = c.Class_ID
  join Edu_ClassTime u on u.ClassTime_Class_Ref = k.Class_ID and u.ClassTime_Day = t.ClassTime_Day
    and u.ClassTime_BeginTime < t.ClassTime_EndTime and t.ClassTime_BeginTime < u.ClassTime_EndTime
  join Pub_Customer p on p.Customer_ID = r.ClassTeacherRel_Teacher_Ref
  where r.ClassTeacherRel_Class_Ref = $1
    and coalesce(c.Class_BeginDate, k.Class_EndDate, now()) <= coalesce(k.Class_EndDate, c.Class_BeginDate, now())
    and coalesce(k.Class_BeginDate, c.Class_EndDate, now()) <= coalesce(c.Class_EndDate, k.Class_BeginDate, now())
  order by 1 $$;
