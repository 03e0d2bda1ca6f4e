-- CourseStuff (QuameTia.CourseStuff).
-- A course's stuff: its Edu_CourseStuffRel rows with their stuff (the company's, and the branch's own when one is given).
create function SelectAllCourseStuff(CourseStuffRel_Course_Ref bigint = null, CourseStuffRel_Branch_Ref bigint = null)
returns table (Stuff_ID bigint, Stuff_Branch_Ref bigint, Stuff_StuffGroup_Ref bigint, Stuff_Parent_Ref bigint, Stuff_Code text,
  Stuff_Name text, Stuff_BarCode text, Stuff_Picture text, Stuff_Description text, Stuff_SaleAmount numeric,
  Stuff_IsPublic boolean, Stuff_CheckStock boolean, Stuff_Archive boolean, CourseStuffRel_ID bigint,
  CourseStuffRel_Company_Ref bigint, CourseStuffRel_Branch_Ref bigint, CourseStuffRel_Course_Ref bigint,
  CourseStuffRel_Stuff_Ref bigint, CourseStuffRel_Price numeric, CourseStuffRel_Type tinyint, CourseStuffRel_Force boolean)
language sql as $$
  select s.Stuff_ID, s.Stuff_Branch_Ref, s.Stuff_StuffGroup_Ref, s.Stuff_Parent_Ref, s.Stuff_Code, s.Stuff_Name, s.Stuff_BarCode,
    s.Stuff_Picture, s.Stuff_Description, s.Stuff_SaleAmount, s.Stuff_IsPublic, s.Stuff_CheckStock, s.Stuff_Archive,
    r.CourseStuffRel_ID, r.CourseStuffRel_Company_Ref, r.CourseStuffRel_Branch_Ref, r.CourseStuffRel_Course_Ref,
    r.CourseStuffRel_Stuff_Ref, r.CourseStuffRel_Price, r.CourseStuffRel_Type, r.CourseStuffRel_Force
  from Edu_CourseStuffRel r join Str_Stuff s on s.Stuff_ID = r.CourseStuffRel_Stuff_Ref
  where r.CourseStuffRel_Course_Ref = $1
    and (r.CourseStuffRel_Branch_Ref is null or r.CourseStuffRel_Branch_Ref = $2)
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
