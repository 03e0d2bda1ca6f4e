-- OnlineClass (QuameTia.OnlineClass).
create function SelectAllTeacherOnlineClass(Branch_ID bigint = null, Customer_ID bigint = null, Term_ID bigint = null, Department_ID bigint = null)
returns setof Edu_Class_View language sql as $$
  -- The teacher's classes in the branch (and term, unless 0) that hold online rooms or are online.
  select * from Edu_Class_View v
  where v.Class_Branch_Ref = $1
    and exists (select 1 from Edu_ClassTeacherRel r where r.ClassTeacherRel_Class_Ref = v.Class_ID and r.ClassTeacherRel_Teacher_Ref = $2)
    and ($3 is null or $3 = 0 or v.Class_Term_Ref = $3)
    and ($4 is null or v.Class_Department_Ref = $4)
    and (coalesce(v.Class_Online, 0) > 0 or exists (select 1 from Edu_OnlineClass o where o.OnlineClass_Class_Ref = v.Class_ID))
  order by v.Class_ID $$;
