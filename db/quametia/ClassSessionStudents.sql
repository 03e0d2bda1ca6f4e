-- ClassSessionStudents (QuameTia.ClassSessionStudents).
create function SelectTodayStudents(Class_Branch_Ref bigint = null, ClassSessions_Date timestamp = null, Status tinyint = null,
  Registration_Student_Ref bigint = null)
returns setof Edu_ClassSessions_View language sql as $$
  -- The day's sessions of the branch, a row for each student registered (not canceled) in the class, with the
  -- student's attendance (Status 0: any).
  select (jsonb_populate_record(v, jsonb_build_object('registration_id', r.Registration_ID, 'registration_student_ref', r.Registration_Student_Ref,
    'registration_class_ref', r.Registration_Class_Ref, 'registration_regdate', r.Registration_RegDate, 'registration_canceled', r.Registration_Canceled,
    'registration_suspended', r.Registration_Suspended, 'student_fname', c.Customer_FName, 'student_lname', c.Customer_LName,
    'student_ncode', c.Customer_NCode, 'student_userid', c.Customer_UserID, 'attendance_id', a.Attendance_ID, 'attendance_status', a.Attendance_Status))).*
  from Edu_ClassSessions_View v
  join Edu_Registration r on r.Registration_Class_Ref = v.ClassSessions_Class_Ref and not coalesce(r.Registration_Canceled, false)
  join Pub_Customer c on c.Customer_ID = r.Registration_Student_Ref
  left join Edu_Attendance a on a.Attendance_Registration_Ref = r.Registration_ID and a.Attendance_ClassSessions_Ref = v.ClassSessions_ID
  where ($1 is null or v.Class_Branch_Ref = $1)
    and ($2 is null or v.ClassSessions_Date::date = $2::date)
    and ($3 is null or $3 = 0 or coalesce(a.Attendance_Status, 0) = $3)
    and ($4 is null or r.Registration_Student_Ref = $4)
  order by v.ClassSessions_BeginTime, v.ClassSessions_ID, r.Registration_ID $$;
