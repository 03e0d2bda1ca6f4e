-- CourseStuff (QuameTia.CourseStuff).
-- A course's stuff: each stuff row with its Edu_CourseStuffRel columns.
create function SelectAllCourseStuff(CourseStuffRel_Course_Ref bigint = null, CourseStuffRel_Branch_Ref bigint = null)
returns setof Str_Stuff_View language sql as $$
  select (jsonb_populate_record(v, to_jsonb(r))).*
  from Edu_CourseStuffRel r join Str_Stuff_View v on v.Stuff_ID = r.CourseStuffRel_Stuff_Ref
  where r.CourseStuffRel_Course_Ref = $1
    and ($2 is null or r.CourseStuffRel_Branch_Ref is null or r.CourseStuffRel_Branch_Ref = $2)
  order by r.CourseStuffRel_ID $$;

-- The same, the company's (no branch) and the branch's links.
create function SelectAllCourseStuffWithPublic(CourseStuffRel_Course_Ref bigint = null, StuffGroup_Company_Ref bigint = null, StuffGroup_Branch_Ref bigint = null)
returns setof Str_Stuff_View language sql as $$
  select (jsonb_populate_record(v, to_jsonb(r))).*
  from Edu_CourseStuffRel r join Str_Stuff_View v on v.Stuff_ID = r.CourseStuffRel_Stuff_Ref
  where r.CourseStuffRel_Course_Ref = $1
    and ($2 is null or r.CourseStuffRel_Company_Ref = $2)
    and ($3 is null or r.CourseStuffRel_Branch_Ref is null or r.CourseStuffRel_Branch_Ref = $3)
  order by r.CourseStuffRel_ID $$;

create function SelectCourseStuff(CourseStuffRel_ID bigint = null)
returns setof Str_Stuff_View language sql as $$
  select (jsonb_populate_record(v, to_jsonb(r))).*
  from Edu_CourseStuffRel r join Str_Stuff_View v on v.Stuff_ID = r.CourseStuffRel_Stuff_Ref
  where r.CourseStuffRel_ID = $1 $$;
