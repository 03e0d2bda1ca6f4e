-- Classes (QuameTia.Classes).
create function SelectAllClasses(Branch_Company_Ref bigint = null, User_ID bigint = null, Class_Branch_Ref bigint = null,
  Class_Department_Ref bigint = null, Class_Term_Ref text = null, Class_ClassType_Ref bigint = null,
  Class_Course_Ref bigint = null, CourseGroup_ID bigint = null, Teacher_ID bigint = null, Keyword text = null,
  Class_Closed boolean = null, Term_Closed boolean = null, Class_Suspend boolean = null, Class_Status tinyint = null,
  Class_Sex integer = null, PageNo integer = null, RowCount integer = null)
returns setof Edu_Class_View language sql as $$
  -- A user tied to departments of the branch sees their classes only; Class_Term_Ref may list terms (1,2,3).
  -- Class_Status: 1 no session held yet, 2 being held, 3 closed (0 or none: all). Every row carries the full count.
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Edu_Class_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or not exists (select 1 from Pub_UserDepartmentRel d where d.UserDepartmentRel_User_Ref = $2 and d.UserDepartmentRel_Branch_Ref = v.Class_Branch_Ref)
      or exists (select 1 from Pub_UserDepartmentRel d where d.UserDepartmentRel_User_Ref = $2 and d.UserDepartmentRel_Branch_Ref = v.Class_Branch_Ref
        and d.UserDepartmentRel_Department_Ref = v.Class_Department_Ref))
    and ($3 is null or v.Class_Branch_Ref = $3)
    and ($4 is null or v.Class_Department_Ref = $4)
    and ($5 is null or $5 = '' or v.Class_Term_Ref::text = any (string_to_array(replace($5, ' ', ''), ',')))
    and ($6 is null or v.Class_ClassType_Ref = $6)
    and ($7 is null or v.Class_Course_Ref = $7)
    and ($8 is null or v.CourseGroup_ID = $8)
    and ($9 is null or exists (select 1 from Edu_ClassTeacherRel r where r.ClassTeacherRel_Class_Ref = v.Class_ID and r.ClassTeacherRel_Teacher_Ref = $9))
    and ($10 is null or $10 = '' or concat_ws(' ', v.Class_ID, v.Class_Property, v.Class_Title, v.Class_Description, v.Course_Name,
      v.Teacher_FName, v.Teacher_LName) like '%' || $10 || '%')
    and ($11 is null or coalesce(v.Class_Closed, false) = $11)
    and ($12 is null or coalesce(v.Term_Closed, false) = $12)
    and ($13 is null or coalesce(v.Class_Suspend, false) = $13)
    and ($14 is null or $14 = 0
      or $14 = 1 and not coalesce(v.Class_Closed, false) and not exists (select 1 from Edu_ClassSessions s where s.ClassSessions_Class_Ref = v.Class_ID and s.ClassSessions_Status in (1, 2))
      or $14 = 2 and not coalesce(v.Class_Closed, false) and exists (select 1 from Edu_ClassSessions s where s.ClassSessions_Class_Ref = v.Class_ID and s.ClassSessions_Status in (1, 2))
      or $14 = 3 and coalesce(v.Class_Closed, false))
    and ($15 is null or v.Class_Sex = $15)
  order by v.Class_ID desc
  offset greatest(coalesce($16, 1) - 1, 0) * coalesce($17, 2147483647) limit $17 $$;

create function SelectAllClassesCount(Branch_Company_Ref bigint = null, User_ID bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref text = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  CourseGroup_ID bigint = null, Class_Branch_Ref bigint = null, Teacher_ID bigint = null, Keyword text = null,
  Class_Closed boolean = null, Term_Closed boolean = null, Class_Suspend boolean = null, Class_Status tinyint = null,
  Class_Sex integer = null)
returns integer language sql as $$
  -- What SelectAllClasses lists.
  select count(*)::integer from SelectAllClasses($1, $2, $8, $3, $4, $5, $6, $7, $9, $10, $11, $12, $13, $14, $15) $$;

create function SelectClasses(Class_ID bigint = null)
returns setof Edu_Class_View language sql as $$
  select * from Edu_Class_View v
  where ($1 is null or v.Class_ID = $1)
  order by v.Class_ID $$;

-- The class report (and its count): Teacher_ID keeps the teacher's classes; the ClassTime_ filters those with a time in the
-- room, on the day, beginning at or after ClassTime_BeginTime and ending by ClassTime_EndTime (HH:mm text).
create function SelectAllClassesReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_CapacityFrom integer = null, Class_CapacityTo integer = null, Class_SessionCountFrom integer = null,
  Class_SessionCountTo integer = null, Class_BeginDateFrom timestamp = null, Class_BeginDateTo timestamp = null,
  Class_EndDateFrom timestamp = null, Class_EndDateTo timestamp = null, Class_ExamDateFrom timestamp = null,
  Class_ExamDateTo timestamp = null, CourseGroup_ID bigint = null, Teacher_ID bigint = null,
  ClassTime_Room_Ref bigint = null, ClassTime_Day tinyint = null, ClassTime_BeginTime text = null,
  ClassTime_EndTime text = null, Class_Closed boolean = null, Class_Suspend boolean = null, Class_Sex integer = null)
returns integer language sql as $$
  select count(*)::integer from Edu_Class_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Class_ClassType_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_Capacity >= $7)
    and ($8 is null or v.Class_Capacity <= $8)
    and ($9 is null or v.Class_SessionCount >= $9)
    and ($10 is null or v.Class_SessionCount <= $10)
    and ($11 is null or v.Class_BeginDate >= $11)
    and ($12 is null or v.Class_BeginDate <= $12)
    and ($13 is null or v.Class_EndDate >= $13)
    and ($14 is null or v.Class_EndDate <= $14)
    and ($15 is null or v.Class_ExamDate >= $15)
    and ($16 is null or v.Class_ExamDate <= $16)
    and ($17 is null or v.CourseGroup_ID = $17)
    and ($18 is null or exists (select 1 from Edu_ClassTeacherRel r where r.ClassTeacherRel_Class_Ref = v.Class_ID and r.ClassTeacherRel_Teacher_Ref = $18))
    and ($19 is null and $20 is null and $21 is null and $22 is null or exists (select 1 from Edu_ClassTime t where t.ClassTime_Class_Ref = v.Class_ID
      and ($19 is null or t.ClassTime_Room_Ref = $19) and ($20 is null or t.ClassTime_Day = $20)
      and ($21 is null or t.ClassTime_BeginTime >= $21) and ($22 is null or t.ClassTime_EndTime <= $22)))
    and ($23 is null or v.Class_Closed = $23)
    and ($24 is null or v.Class_Suspend = $24)
    and ($25 is null or v.Class_Sex = $25) $$;

create function SelectAllClassesReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_CapacityFrom integer = null, Class_CapacityTo integer = null, Class_SessionCountFrom integer = null,
  Class_SessionCountTo integer = null, Class_BeginDateFrom timestamp = null, Class_BeginDateTo timestamp = null,
  Class_EndDateFrom timestamp = null, Class_EndDateTo timestamp = null, Class_ExamDateFrom timestamp = null,
  Class_ExamDateTo timestamp = null, CourseGroup_ID bigint = null, Teacher_ID bigint = null,
  ClassTime_Room_Ref bigint = null, ClassTime_Day tinyint = null, ClassTime_BeginTime text = null,
  ClassTime_EndTime text = null, Class_Closed boolean = null, Class_Suspend boolean = null, Class_Sex integer = null,
  PageNo integer = null, RowCount integer = null)
returns setof Edu_Class_View language sql as $$
  select * from Edu_Class_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Class_ClassType_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_Capacity >= $7)
    and ($8 is null or v.Class_Capacity <= $8)
    and ($9 is null or v.Class_SessionCount >= $9)
    and ($10 is null or v.Class_SessionCount <= $10)
    and ($11 is null or v.Class_BeginDate >= $11)
    and ($12 is null or v.Class_BeginDate <= $12)
    and ($13 is null or v.Class_EndDate >= $13)
    and ($14 is null or v.Class_EndDate <= $14)
    and ($15 is null or v.Class_ExamDate >= $15)
    and ($16 is null or v.Class_ExamDate <= $16)
    and ($17 is null or v.CourseGroup_ID = $17)
    and ($18 is null or exists (select 1 from Edu_ClassTeacherRel r where r.ClassTeacherRel_Class_Ref = v.Class_ID and r.ClassTeacherRel_Teacher_Ref = $18))
    and ($19 is null and $20 is null and $21 is null and $22 is null or exists (select 1 from Edu_ClassTime t where t.ClassTime_Class_Ref = v.Class_ID
      and ($19 is null or t.ClassTime_Room_Ref = $19) and ($20 is null or t.ClassTime_Day = $20)
      and ($21 is null or t.ClassTime_BeginTime >= $21) and ($22 is null or t.ClassTime_EndTime <= $22)))
    and ($23 is null or v.Class_Closed = $23)
    and ($24 is null or v.Class_Suspend = $24)
    and ($25 is null or v.Class_Sex = $25)
  order by v.Class_ID
  offset greatest(coalesce($26, 1) - 1, 0) * coalesce($27, 2147483647) limit $27 $$;

create function Portal_SelectAllClasses(Class_Department_Ref bigint = null, Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null,
  Class_Course_Ref bigint = null, CourseGroup_ID bigint = null, Class_Branch_Ref bigint = null,
  Teacher_ID bigint = null, Class_ID bigint = null, Class_StudentShow boolean = null, Class_GuestShow boolean = null,
  Class_Closed boolean = null, Class_Suspend boolean = null, Class_Sex integer = null, Class_Property text = null,
  PageNo integer = null, RowCount integer = null)
returns setof Edu_Class_View language sql as $$
  -- 0 for a department, term, class type, course or group is any.
  select * from Edu_Class_View v
  where ($1 is null or $1 = 0 or v.Class_Department_Ref = $1)
    and ($2 is null or $2 = 0 or v.Class_Term_Ref = $2)
    and ($3 is null or $3 = 0 or v.Class_ClassType_Ref = $3)
    and ($4 is null or $4 = 0 or v.Class_Course_Ref = $4)
    and ($5 is null or $5 = 0 or v.CourseGroup_ID = $5)
    and ($6 is null or v.Class_Branch_Ref = $6)
    and ($7 is null or exists (select 1 from Edu_ClassTeacherRel r where r.ClassTeacherRel_Class_Ref = v.Class_ID and r.ClassTeacherRel_Teacher_Ref = $7))
    and ($8 is null or v.Class_ID = $8)
    and ($9 is null or v.Class_StudentShow = $9)
    and ($10 is null or v.Class_GuestShow = $10)
    and ($11 is null or coalesce(v.Class_Closed, false) = $11)
    and ($12 is null or coalesce(v.Class_Suspend, false) = $12)
    and ($13 is null or v.Class_Sex = $13)
    and ($14 is null or $14 = '' or v.Class_Property like '%' || $14 || '%')
  order by v.Class_ID
  offset greatest(coalesce($15, 1) - 1, 0) * coalesce($16, 2147483647) limit $16 $$;

create function SelectAllClassesForStudent(Student_ID bigint = null, Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null,
  Class_Department_Ref bigint = null, Class_Term_Ref bigint = null, Class_Course_Ref bigint = null,
  CourseGroup_ID bigint = null, CheckCondition boolean = null)
returns setof Edu_Class_View language sql as $$
  -- The classes shown to students, open, whose course's prerequisites the student took (and passed, when
  -- CheckCondition); 0 for a department, term, course or group is any.
  select * from Edu_Class_View v
  where ($2 is null or v.Branch_Company_Ref = $2)
    and ($3 is null or v.Class_Branch_Ref = $3)
    and ($4 is null or $4 = 0 or v.Class_Department_Ref = $4)
    and ($5 is null or $5 = 0 or v.Class_Term_Ref = $5)
    and ($6 is null or $6 = 0 or v.Class_Course_Ref = $6)
    and ($7 is null or $7 = 0 or v.CourseGroup_ID = $7)
    and coalesce(v.Class_StudentShow, false) and not coalesce(v.Class_Closed, false) and not coalesce(v.Class_Suspend, false)
    and CheckRegistrationPrerequisites($1, v.Class_Course_Ref, $8)
  order by v.Class_ID $$;
