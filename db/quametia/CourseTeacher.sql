-- CourseTeacher (QuameTia.CourseTeacher).
create function UpdateEdu_CourseTeacherRel(CourseTeacherRel_ID bigint = null, CourseTeacherRel_Customer_Ref bigint = null,
  CourseTeacherRel_Course_Ref bigint = null)
returns void language sql as $$
  update Edu_CourseTeacherRel set CourseTeacherRel_Customer_Ref = $2, CourseTeacherRel_Course_Ref = $3
  where CourseTeacherRel_ID = $1 $$;

create function SelectAllCourseTeacher(Company_ID bigint = null, Branch_ID bigint = null, Customer_ID bigint = null)
returns setof Edu_CourseTeacherRel_View language sql as $$
  -- A course belongs to its group's company; a branch sees the company's links beside its own.
  select v.* from Edu_CourseTeacherRel_View v
  join Edu_Course c on c.Course_ID = v.CourseTeacherRel_Course_Ref
  join Edu_CourseGroup g on g.CourseGroup_ID = c.Course_CourseGroup_Ref
  where ($1 is null or g.CourseGroup_Company_Ref = $1)
    and ($2 is null or v.CourseTeacherRel_Branch_Ref is null or v.CourseTeacherRel_Branch_Ref = $2)
    and ($3 is null or v.CourseTeacherRel_Customer_Ref = $3)
  order by v.CourseTeacherRel_ID $$;

