-- CourseClassType (QuameTia.CourseClassType).
create function SelectAllCourseClassType(Company_ID bigint = null, Branch_ID bigint = null, Course_Department_Ref bigint = null,
  CourseClassTypeRel_Course_Ref bigint = null)
returns setof Edu_CourseClassTypeRel_View language sql as $$
  select * from Edu_CourseClassTypeRel_View v
  where ($1 is null or v.Company_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or $3 = 0 or v.Course_Department_Ref = $3)

    and ($4 is null or v.CourseClassTypeRel_Course_Ref = $4)
  order by v.CourseClassTypeRel_ID $$;
