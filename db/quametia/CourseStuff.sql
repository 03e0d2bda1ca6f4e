-- CourseStuff (QuameTia.CourseStuff).
create function SelectAllCourseStuff(CourseStuffRel_Course_Ref bigint = null, CourseStuffRel_Branch_Ref bigint = null)
returns setof Str_Stuff_View language sql as $$
  select * from Str_Stuff_View v
  order by v.Stuff_ID $$;

create function SelectAllCourseStuffWithPublic(CourseStuffRel_Course_Ref bigint = null, StuffGroup_Company_Ref bigint = null, StuffGroup_Branch_Ref bigint = null)
returns setof Str_Stuff_View language sql as $$
  select * from Str_Stuff_View v
  where ($2 is null or v.StuffGroup_Company_Ref = $2)
    and ($3 is null or v.StuffGroup_Branch_Ref = $3)
  order by v.Stuff_ID $$;

create function SelectCourseStuff(CourseStuffRel_ID bigint = null)
returns setof Str_Stuff_View language sql as $$
  select * from Str_Stuff_View v
  order by v.Stuff_ID $$;
