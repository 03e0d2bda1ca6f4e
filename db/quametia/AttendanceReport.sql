-- AttendanceReport (QuameTia.AttendanceReport): the attendance records (Edu_Attendance) of the sessions and registrations
-- the filters keep, each with its session and its registration's student.
create function AttendanceReportRows(Branch_Company_Ref bigint, Class_Branch_Ref bigint, Class_Department_Ref bigint,
  Class_Term_Ref bigint, Course_CourseGroup_Ref bigint, Class_Course_Ref bigint, Class_ClassType_Ref bigint,
  Registration_Class_Ref bigint, Registration_Student_Ref bigint, Class_Teacher_Ref bigint, ClassSessions_DateFrom timestamp,
  ClassSessions_DateTo timestamp, Attendance_Status tinyint, Registration_Suspended boolean)
returns setof Edu_ClassSessions_View language sql stable as $$
  select (jsonb_populate_record(v, to_jsonb(a) || jsonb_build_object('registration_id', r.Registration_ID,
    'registration_student_ref', r.Registration_Student_Ref, 'registration_class_ref', r.Registration_Class_Ref,
    'registration_regdate', r.Registration_RegDate, 'registration_remain', r.Registration_Remain,
    'registration_suspended', r.Registration_Suspended, 'registration_canceled', r.Registration_Canceled,
    'student_userid', r.Student_UserID, 'student_code', b.CustomerBranchRel_Code, 'student_ncode', r.Student_NCode,
    'student_fname', r.Student_FName, 'student_lname', r.Student_LName, 'student_lfname', r.Student_LFName,
    'student_llname', r.Student_LLName, 'student_picture', r.Student_Picture, 'student_father', r.Student_Father))).*
  from Edu_Attendance a
  join Edu_ClassSessions_View v on v.ClassSessions_ID = a.Attendance_ClassSessions_Ref
  join Edu_Registration_View r on r.Registration_ID = a.Attendance_Registration_Ref
  left join Pub_CustomerBranchRel b on b.CustomerBranchRel_Customer_Ref = r.Registration_Student_Ref and b.CustomerBranchRel_Branch_Ref = v.Class_Branch_Ref
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_ClassType_Ref = $7)
    and ($8 is null or r.Registration_Class_Ref = $8)
    and ($9 is null or r.Registration_Student_Ref = $9)
    and ($10 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.ClassSessions_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $10))
    and ($11 is null or v.ClassSessions_Date >= $11)
    and ($12 is null or v.ClassSessions_Date <= $12)
    and ($13 is null or a.Attendance_Status = $13)
    and ($14 is null or coalesce(r.Registration_Suspended, false) = $14) $$;

create function SelectAllAttendanceReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, ClassSessions_DateFrom timestamp = null, ClassSessions_DateTo timestamp = null,
  Attendance_Status tinyint = null, Registration_Suspended boolean = null)
returns integer language sql as $$
  select count(*)::integer from AttendanceReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14) $$;

create function SelectAllAttendanceReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, ClassSessions_DateFrom timestamp = null, ClassSessions_DateTo timestamp = null,
  Attendance_Status tinyint = null, Registration_Suspended boolean = null, PageNo integer = null,
  RowCount integer = null)
returns setof Edu_ClassSessions_View language sql as $$
  select * from AttendanceReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14) v
  order by v.ClassSessions_Date, v.ClassSessions_ID, v.Attendance_ID
  offset greatest(coalesce($15, 1) - 1, 0) * coalesce($16, 2147483647) limit $16 $$;
