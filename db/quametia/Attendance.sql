-- Attendance (QuameTia.Attendance).
-- The attendance rows of the class's sessions, with their session.
create function SelectAllAttendance(ClassSessions_Class_Ref bigint = null, ClassSessions_ID bigint = null, ClassSessions_BeginNo integer = null,
  ClassSessions_EndNo integer = null, Attendance_Registration_Ref bigint = null)
returns table (Attendance_ID bigint, Attendance_Registration_Ref bigint, Attendance_ClassSessions_Ref bigint,
  Attendance_Status tinyint, Attendance_Deferment text, Attendance_Description text, Attendance_SmallDesc text,
  ClassSessions_ID bigint, ClassSessions_Class_Ref bigint, ClassSessions_Room_Ref bigint, ClassSessions_No integer,
  ClassSessions_Date timestamp, ClassSessions_BeginTime text, ClassSessions_EndTime text, ClassSessions_Day integer,
  ClassSessions_Delay integer, ClassSessions_Status integer, ClassSessions_SessionSalary numeric,
  ClassSessions_Description text) language sql as $$
  select a.Attendance_ID, a.Attendance_Registration_Ref, a.Attendance_ClassSessions_Ref, a.Attendance_Status,
         a.Attendance_Deferment, a.Attendance_Description, a.Attendance_SmallDesc, s.ClassSessions_ID,
         s.ClassSessions_Class_Ref, s.ClassSessions_Room_Ref, s.ClassSessions_No, s.ClassSessions_Date,
         s.ClassSessions_BeginTime, s.ClassSessions_EndTime, s.ClassSessions_Day, s.ClassSessions_Delay,
         s.ClassSessions_Status, s.ClassSessions_SessionSalary, s.ClassSessions_Description
  from Edu_Attendance a join Edu_ClassSessions s on s.ClassSessions_ID = a.Attendance_ClassSessions_Ref
  where s.ClassSessions_Class_Ref = $1
    and ($2 is null or s.ClassSessions_ID = $2)
    and ($3 is null or s.ClassSessions_No >= $3)
    and ($4 is null or s.ClassSessions_No <= $4)
    and ($5 is null or a.Attendance_Registration_Ref = $5)
  order by s.ClassSessions_No, a.Attendance_ID $$;
