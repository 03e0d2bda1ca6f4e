-- ClassSessionsReport (QuameTia.ClassSessionsReport).
create function SelectAllClassSessionsReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  ClassSessions_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Teacher_Ref bigint = null,
  ClassSessions_Room_Ref bigint = null, ClassSessions_Status integer = null, ClassSessions_DateFrom timestamp = null,
  ClassSessions_DateTo timestamp = null, ClassSessions_BeginTime text = null, ClassSessions_EndTime text = null)
returns integer language sql as $$
  select count(*)::integer from Edu_ClassSessions_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.ClassSessions_Class_Ref = $7)
    and ($8 is null or v.Class_ClassType_Ref = $8)
    and ($9 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.ClassSessions_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $9))
    and ($10 is null or v.ClassSessions_Room_Ref = $10)
    and ($11 is null or v.ClassSessions_Status = $11)
    and ($12 is null or v.ClassSessions_Date >= $12)
    and ($13 is null or v.ClassSessions_Date <= $13)
    and ($14 is null or $14 = '' or v.ClassSessions_BeginTime like '%' || $14 || '%')
    and ($15 is null or $15 = '' or v.ClassSessions_EndTime like '%' || $15 || '%') $$;

-- A session with its class's own columns, as the board reads them.
create view ClassSessionsToday_View as
  select v.*, c.Class_BeginDate, c.Class_EndDate, c.Class_ExamDate, c.Class_MidTermDate, c.Class_Capacity, c.Class_Duration,
         c.Class_Salary, c.Class_SessionCount, c.Class_SessionSalary, c.Class_Description
  from Edu_ClassSessions_View v
  join Edu_Class c on c.Class_ID = v.ClassSessions_Class_Ref;

create function SelectTodayClassSessions(Class_Branch_Ref bigint = null, ClassSessions_Date timestamp = null, ClassSessions_Status tinyint = null)
returns setof ClassSessionsToday_View language sql as $$
  select * from ClassSessionsToday_View v
  where ($1 is null or v.Class_Branch_Ref = $1)
    and ($2 is null or v.ClassSessions_Date::date = $2::date)
    and ($3 is null or v.ClassSessions_Status = $3)
  order by v.ClassSessions_BeginTime, v.ClassSessions_ID $$;

create function SelectTodayTeacherClassSessions(Class_Branch_Ref bigint = null, Teacher_ID bigint = null)
returns setof Edu_Class_View language sql as $$
  select * from Edu_Class_View v
  where ($1 is null or v.Class_Branch_Ref = $1)
  order by v.Class_ID $$;


-- The report's sessions: each with its class's columns and its class's pay to the session's teacher.
create view ClassSessionsReport_View as
  select v.*, r.ClassTeacherRel_Payment, null::numeric as ClassTeacherRel_FinalPrice, null::integer as TotalCount
  from ClassSessionsToday_View v
  left join lateral (select t.ClassTeacherRel_Payment from Edu_ClassTeacherRel t
    where t.ClassTeacherRel_Class_Ref = v.ClassSessions_Class_Ref and t.ClassTeacherRel_Teacher_Ref = v.Teacher_ID limit 1) r on true;

create function SelectAllClassSessionsReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  ClassSessions_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Teacher_Ref bigint = null,
  ClassSessions_Room_Ref bigint = null, ClassSessions_Status integer = null, ClassSessions_DateFrom timestamp = null,
  ClassSessions_DateTo timestamp = null, ClassSessions_BeginTime text = null, ClassSessions_EndTime text = null,
  ClassSessions_HasDelay boolean = null, PageNo integer = null, RowCount integer = null)
returns setof ClassSessionsReport_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from ClassSessionsReport_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.ClassSessions_Class_Ref = $7)
    and ($8 is null or v.Class_ClassType_Ref = $8)
    and ($9 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.ClassSessions_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $9))
    and ($10 is null or v.ClassSessions_Room_Ref = $10)
    and ($11 is null or v.ClassSessions_Status = $11)
    and ($12 is null or v.ClassSessions_Date >= $12)
    and ($13 is null or v.ClassSessions_Date <= $13)
    and ($14 is null or $14 = '' or v.ClassSessions_BeginTime like '%' || $14 || '%')
    and ($15 is null or $15 = '' or v.ClassSessions_EndTime like '%' || $15 || '%')
    and ($16 is null or (coalesce(v.ClassSessions_Delay, 0) > 0) = $16)
  order by v.ClassSessions_Date, v.ClassSessions_BeginTime, v.ClassSessions_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;
