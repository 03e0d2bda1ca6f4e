-- CourseStatistics (QuameTia.CourseStatistics): one row per course of the registrations the filters keep, with how many
-- students it has (not cancelled), how many cancelled, how many came from the web, and how many are new (no earlier
-- registration in the branch) or old.
create function CourseStatisticsReportRows(Branch_Company_Ref bigint, Class_Branch_Ref bigint, Class_Department_Ref bigint,
  Class_Term_Ref bigint, Course_CourseGroup_Ref bigint, Class_Course_Ref bigint, Class_ClassType_Ref bigint,
  Registration_RegDateFrom timestamp, Registration_RegDateTo timestamp)
returns setof Edu_Class_View language sql stable as $$
  select (jsonb_populate_record(null::Edu_Class_View, jsonb_build_object('course_id', r.Class_Course_Ref,
    'course_name', min(r.Course_Name), 'course_lname', min(r.Course_LName),
    'student_count', count(*) filter (where not coalesce(r.Registration_Canceled, false)),
    'canceled_count', count(*) filter (where r.Registration_Canceled), 'fromweb_count', count(*) filter (where r.Registration_FromWeb),
    'new_count', count(*) filter (where not r.Old), 'old_count', count(*) filter (where r.Old)))).*
  from (select v.*, exists (select 1 from Edu_Registration x join Edu_Class k on k.Class_ID = x.Registration_Class_Ref
          where x.Registration_Student_Ref = v.Registration_Student_Ref and k.Class_Branch_Ref = v.Class_Branch_Ref
            and x.Registration_ID < v.Registration_ID) as Old
        from Edu_Registration_View v
        where ($1 is null or v.Branch_Company_Ref = $1)
          and ($2 is null or v.Class_Branch_Ref = $2)
          and ($3 is null or v.Class_Department_Ref = $3)
          and ($4 is null or v.Class_Term_Ref = $4)
          and ($5 is null or v.Course_CourseGroup_Ref = $5)
          and ($6 is null or v.Class_Course_Ref = $6)
          and ($7 is null or v.Class_ClassType_Ref = $7)
          and ($8 is null or v.Registration_RegDate >= $8)
          and ($9 is null or v.Registration_RegDate <= $9)) r
  group by r.Class_Course_Ref $$;

create function SelectAllCourseStatisticsReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_RegDateFrom timestamp = null,
  Registration_RegDateTo timestamp = null)
returns integer language sql as $$
  select count(*)::integer from CourseStatisticsReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9) $$;

create function SelectAllCourseStatisticsReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_RegDateFrom timestamp = null,
  Registration_RegDateTo timestamp = null, PageNo integer = null, RowCount integer = null)
returns setof Edu_Class_View language sql as $$
  select * from CourseStatisticsReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9) v
  order by v.Course_Name, v.Course_ID
  offset greatest(coalesce($10, 1) - 1, 0) * coalesce($11, 2147483647) limit $11 $$;
