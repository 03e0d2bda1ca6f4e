-- CoursePrerequisites (QuameTia.CoursePrerequisites).
create function SelectAllCoursePrerequisites(CoursePrerequisite_Course_Ref bigint = null)
returns setof Edu_CoursePrerequisite_View language sql as $$
  select * from Edu_CoursePrerequisite_View v
  where ($1 is null or v.CoursePrerequisite_Course_Ref = $1)
  order by v.CoursePrerequisite_ID $$;
