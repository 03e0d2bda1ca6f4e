-- Attendance (QuameTia.Attendance).
create function SelectAllAttendance(ClassSessions_Class_Ref bigint = null, ClassSessions_ID bigint = null, ClassSessions_BeginNo integer = null,
  ClassSessions_EndNo integer = null, Attendance_Registration_Ref bigint = null)
returns setof Edu_ClassSessions_View language sql as $$
  select * from Edu_ClassSessions_View v
  where ($1 is null or v.ClassSessions_Class_Ref = $1)
    and ($2 is null or v.ClassSessions_ID = $2)
    and ($3 is null or v.ClassSessions_No >= $3)
    and ($4 is null or v.ClassSessions_No <= $4)
  order by v.ClassSessions_ID $$;
