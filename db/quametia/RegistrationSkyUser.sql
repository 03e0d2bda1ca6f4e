-- RegistrationSkyUser (QuameTia.RegistrationSkyUser).
create function SelectAllRegistrationWithSkyUser(Registration_Class_Ref bigint = null, Registration_Ok boolean = null, Registration_Canceled boolean = null,
  Registration_Suspended boolean = null, Registration_Student_Ref bigint = null, Class_Term_Ref bigint = null,
  Teacher_ID bigint = null, Department_ID bigint = null, Class_ClassType_Ref bigint = null,
  Class_Course_Ref bigint = null, CourseGroup_ID bigint = null, Class_Branch_Ref bigint = null,
  Registration_Exam_Ref bigint = null, Registration_BeginRegDate timestamp = null,
  Registration_EndRegDate timestamp = null, PageNo integer = null, RowCount integer = null,
  Registration_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Registration_Class_Ref = $1)
    and ($2 is null or v.Registration_Ok = $2)
    and ($3 is null or v.Registration_Canceled = $3)
    and ($4 is null or v.Registration_Suspended = $4)
    and ($5 is null or v.Registration_Student_Ref = $5)
    and ($6 is null or v.Class_Term_Ref = $6)
    and ($8 is null or v.Department_ID = $8)
    and ($9 is null or v.Class_ClassType_Ref = $9)
    and ($10 is null or v.Class_Course_Ref = $10)
    and ($11 is null or v.CourseGroup_ID = $11)
    and ($12 is null or v.Class_Branch_Ref = $12)
    and ($13 is null or v.Registration_Exam_Ref = $13)
    and ($14 is null or v.Registration_RegDate >= $14)
    and ($15 is null or v.Registration_RegDate <= $15)
    and ($18 is null or v.Registration_ID = $18)
  order by v.Registration_ID
  offset greatest(coalesce($16, 1) - 1, 0) * coalesce($17, 2147483647) limit $17 $$;
