-- BranchCourses (QuameTia.BranchCourses).
create function SelectAllBranchCourses(BranchCourseAccessRel_Course_Ref bigint = null, BranchCourseAccessRel_Branch_Ref bigint = null,
  Course_CourseGroup_Ref bigint = null)
returns setof Edu_BranchCourseAccessRel_View language sql as $$
  select * from Edu_BranchCourseAccessRel_View v
  where ($1 is null or v.BranchCourseAccessRel_Course_Ref = $1)
    and ($2 is null or v.BranchCourseAccessRel_Branch_Ref = $2)
    and ($3 is null or v.Course_CourseGroup_Ref = $3)
  order by v.BranchCourseAccessRel_ID $$;

create function InsertEdu_BranchCourseAccessRel(BranchCourseAccessRel_Branch_Ref bigint = null, BranchCourseAccessRel_Course_Ref bigint = null)
returns bigint language sql as $$
  insert into Edu_BranchCourseAccessRel (BranchCourseAccessRel_Branch_Ref, BranchCourseAccessRel_Course_Ref)
  values ($1, $2)
  returning BranchCourseAccessRel_ID $$;
