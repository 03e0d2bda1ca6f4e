-- AttendanceReport (QuameTia.AttendanceReport).
create function SelectAllAttendanceReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, ClassSessions_DateFrom timestamp = null, ClassSessions_DateTo timestamp = null,
  Attendance_Status tinyint = null, Registration_Suspended boolean = null)
returns integer language sql as $$
  select count(*)::integer from Edu_Class_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_ClassType_Ref = $7) $$;

create function SelectAllAttendanceReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, ClassSessions_DateFrom timestamp = null, ClassSessions_DateTo timestamp = null,
  Attendance_Status tinyint = null, Registration_Suspended boolean = null, PageNo integer = null,
  RowCount integer = null)
returns setof Edu_ClassSessions_View language sql as $$
  select * from Edu_ClassSessions_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_ClassType_Ref = $7)
    and ($11 is null or v.ClassSessions_Date >= $11)
    and ($12 is null or v.ClassSessions_Date <= $12)
  order by v.ClassSessions_ID
  offset greatest(coalesce($15, 1) - 1, 0) * coalesce($16, 2147483647) limit $16 $$;
