-- ClassFinancial (QuameTia.ClassFinancial).
create function SelectAllClassFinancialReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Class_Closed boolean = null, Class_Suspend boolean = null,
  Class_BeginDate timestamp = null, Class_EndDate timestamp = null)
returns integer language sql as $$
  select count(*)::integer from Edu_Class_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_ClassType_Ref = $7)
    and ($11 is null or v.Class_Closed = $11)
    and ($12 is null or v.Class_Suspend = $12)
    and ($13 is null or v.Class_BeginDate = $13)
    and ($14 is null or v.Class_EndDate = $14) $$;

create function SelectAllClassFinancialReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Class_Closed boolean = null, Class_Suspend boolean = null,
  Class_BeginDate timestamp = null, Class_EndDate timestamp = null, PageNo integer = null, RowCount integer = null)
returns setof Edu_Class_View language sql as $$
  select * from Edu_Class_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_ClassType_Ref = $7)
    and ($11 is null or v.Class_Closed = $11)
    and ($12 is null or v.Class_Suspend = $12)
    and ($13 is null or v.Class_BeginDate = $13)
    and ($14 is null or v.Class_EndDate = $14)
  order by v.Class_ID
  offset greatest(coalesce($15, 1) - 1, 0) * coalesce($16, 2147483647) limit $16 $$;
