-- ClassSessions (QuameTia.ClassSessions).
create function SelectAllClassSessions(ClassSessions_Class_Ref bigint = null, ClassSessions_ID bigint = null, ClassSessions_BeginNo integer = null,
  ClassSessions_EndNo integer = null)
returns setof Edu_ClassSessions_View language sql as $$
  select * from Edu_ClassSessions_View v
  where ($1 is null or v.ClassSessions_Class_Ref = $1)
    and ($2 is null or v.ClassSessions_ID = $2)
    and ($3 is null or v.ClassSessions_No >= $3)
    and ($4 is null or v.ClassSessions_No <= $4)
  order by v.ClassSessions_ID $$;

create function SelectAllTeacherClassSessionsHeld(ClassSessions_Class_Ref bigint = null, ClassSessionTeacherRel_Teacher_Ref bigint = null,
  ClassSessions_BeginDate timestamp = null, ClassSessions_EndDate timestamp = null)
returns setof Edu_ClassSessions_View language sql as $$
  select * from Edu_ClassSessions_View v
  where ($1 is null or v.ClassSessions_Class_Ref = $1)
    and ($2 is null or exists (select 1 from Edu_ClassSessionTeacherRel r where r.ClassSessionTeacherRel_ClassSessions_Ref = v.ClassSessions_ID
      and r.ClassSessionTeacherRel_Teacher_Ref = $2))
    and ($3 is null or v.ClassSessions_Date >= $3)
    and ($4 is null or v.ClassSessions_Date <= $4)
  order by v.ClassSessions_ID $$;

-- The class's sessions that hold active content files.
create function Portal_SelectAllClassSessionsWithEduContent(ClassSessions_Class_Ref bigint = null)
returns setof Edu_ClassSessions_View language sql as $$
  select * from Edu_ClassSessions_View v
  where ($1 is null or v.ClassSessions_Class_Ref = $1)
    and exists (select 1 from Edu_ClassSessionFile f where f.ClassSessionFile_ClassSessions_Ref = v.ClassSessions_ID and f.ClassSessionFile_Active)
  order by v.ClassSessions_No, v.ClassSessions_ID $$;

create function SelectAllTeacherClassSessionsNoStatus(ClassSessions_Class_Ref bigint = null, ClassSessionTeacherRel_Teacher_Ref bigint = null,
  ClassSessions_BeginDate timestamp = null, ClassSessions_EndDate timestamp = null)
returns setof Edu_ClassSessions_View language sql as $$
  select * from Edu_ClassSessions_View v
  where ($1 is null or $1 = 0 or v.ClassSessions_Class_Ref = $1)
    and ($2 is null or exists (select 1 from Edu_ClassSessionTeacherRel r where r.ClassSessionTeacherRel_ClassSessions_Ref = v.ClassSessions_ID
      and r.ClassSessionTeacherRel_Teacher_Ref = $2))
    and ($3 is null or v.ClassSessions_Date >= $3)
    and ($4 is null or v.ClassSessions_Date <= $4)
  order by v.ClassSessions_ID $$;
