-- CourseStudent (QuameTia.CourseStudent).
create function InsertEdu_CourseStudentRel(CourseStudentRel_Customer_Ref bigint = null, CourseStudentRel_Department_Ref bigint = null,
  CourseStudentRel_Course_Ref bigint = null)
returns bigint language sql as $$
  insert into Edu_CourseStudentRel (CourseStudentRel_Customer_Ref, CourseStudentRel_Department_Ref, CourseStudentRel_Course_Ref)
  values ($1, $2, $3)
  returning CourseStudentRel_ID $$;

create function UpdateEdu_CourseStudentRel(CourseStudentRel_ID bigint = null, CourseStudentRel_Customer_Ref bigint = null,
  CourseStudentRel_Department_Ref bigint = null, CourseStudentRel_Course_Ref bigint = null)
returns void language sql as $$
  update Edu_CourseStudentRel set CourseStudentRel_Customer_Ref = $2, CourseStudentRel_Department_Ref = $3, CourseStudentRel_Course_Ref = $4
  where CourseStudentRel_ID = $1 $$;

create function SelectAllCourseStudent(Company_ID bigint = null, Branch_ID bigint = null, Customer_ID bigint = null, Department_ID bigint = null)
returns setof Edu_CourseStudentRel_View language sql as $$
  select * from Edu_CourseStudentRel_View v
  where ($1 is null or v.Company_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or v.Customer_ID = $3)
    and ($4 is null or v.Department_ID = $4)
  order by v.CourseStudentRel_ID $$;
