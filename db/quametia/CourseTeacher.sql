-- CourseTeacher (QuameTia.CourseTeacher).
create function UpdateEdu_CourseTeacherRel(CourseTeacherRel_ID bigint = null, CourseTeacherRel_Customer_Ref bigint = null,
  CourseTeacherRel_Course_Ref bigint = null)
returns void language sql as $$
  update Edu_CourseTeacherRel set CourseTeacherRel_Customer_Ref = $2, CourseTeacherRel_Course_Ref = $3
  where CourseTeacherRel_ID = $1 $$;

create function SelectAllCourseTeacher(Company_ID bigint = null, Branch_ID bigint = null, Customer_ID bigint = null)
returns setof Edu_CourseTeacherRel_View language sql as $$
  select * from Edu_CourseTeacherRel_View v
  where ($1 is null or v.Company_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or v.Customer_ID = $3)
  order by v.CourseTeacherRel_ID $$;
