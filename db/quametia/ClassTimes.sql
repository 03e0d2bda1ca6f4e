-- ClassTimes (QuameTia.ClassTimes).
create function SelectAllClassTimes(ClassTime_Class_Ref bigint = null)
returns setof Edu_ClassTime_View language sql as $$
  select * from Edu_ClassTime_View v
  where ($1 is null or v.ClassTime_Class_Ref = $1)
  order by v.ClassTime_ID $$;
