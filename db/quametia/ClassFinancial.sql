-- ClassFinancial (QuameTia.ClassFinancial): the classes the filters keep (begun from Class_BeginDate, ended by
-- Class_EndDate), each with the sums of its registrations' prices (cancelled ones left out of the counts), split by
-- how many sessions a registration takes (the class's full count or none given, one, or some), and its sessions held.
create function ClassFinancialReportRows(Branch_Company_Ref bigint, Class_Branch_Ref bigint, Class_Department_Ref bigint,
  Class_Term_Ref bigint, Course_CourseGroup_Ref bigint, Class_Course_Ref bigint, Class_ClassType_Ref bigint,
  Registration_Class_Ref bigint, Registration_Student_Ref bigint, Class_Teacher_Ref bigint, Class_Closed boolean,
  Class_Suspend boolean, Class_BeginDate timestamp, Class_EndDate timestamp)
returns setof Edu_Class_View language sql stable as $$
  select (jsonb_populate_record(v, to_jsonb(s) || jsonb_build_object('class_sessionsheld',
    (select count(*) from Edu_ClassSessions x where x.ClassSessions_Class_Ref = v.Class_ID and coalesce(x.ClassSessions_Status, 0) <> 0)))).*
  from Edu_Class_View v,
  lateral (select count(*) filter (where c) as Registration_Count, count(*) filter (where c and f) as Registration_Count_FullSession,
      count(*) filter (where c and e) as Registration_Count_EverySession, count(*) filter (where c and not f and not e) as Registration_Count_MultiSession,
      coalesce(sum(r.Registration_FinalSalary), 0) as Registration_FinalSalary,
      coalesce(sum(r.Registration_FinalSalary) filter (where f), 0) as Registration_FinalSalary_FullSession,
      coalesce(sum(r.Registration_FinalSalary) filter (where e), 0) as Registration_FinalSalary_EverySession,
      coalesce(sum(r.Registration_FinalSalary) filter (where not f and not e), 0) as Registration_FinalSalary_MultiSession,
      coalesce(sum(r.Registration_Salary), 0) as Registration_Salary, coalesce(sum(r.Registration_Discount), 0) as Registration_Discount,
      coalesce(sum(r.Tax), 0) as Tax, coalesce(sum(r.ForceTax), 0) as ForceTax, coalesce(sum(r.Registration_Stuff), 0) as Registration_Stuff,
      coalesce(sum(r.Registration_Paid), 0) as Registration_Paid, coalesce(sum(r.Registration_Return), 0) as Registration_Return,
      coalesce(sum(r.Registration_Remain), 0) as Registration_Remain
    from (select r.*, not coalesce(r.Registration_Canceled, false) as c,
            coalesce(r.Registration_SessionCount, 0) = 0 or r.Registration_SessionCount >= coalesce(v.Class_SessionCount, 0) as f,
            r.Registration_SessionCount = 1 and coalesce(v.Class_SessionCount, 0) > 1 as e
          from Edu_Registration_View r where r.Registration_Class_Ref = v.Class_ID) r) s
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_ClassType_Ref = $7)
    and ($8 is null or v.Class_ID = $8)
    and ($9 is null or exists (select 1 from Edu_Registration x where x.Registration_Class_Ref = v.Class_ID and x.Registration_Student_Ref = $9))
    and ($10 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.Class_ID and t.ClassTeacherRel_Teacher_Ref = $10))
    and ($11 is null or coalesce(v.Class_Closed, false) = $11)
    and ($12 is null or coalesce(v.Class_Suspend, false) = $12)
    and ($13 is null or v.Class_BeginDate >= $13)
    and ($14 is null or v.Class_EndDate <= $14) $$;

create function SelectAllClassFinancialReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Class_Closed boolean = null, Class_Suspend boolean = null,
  Class_BeginDate timestamp = null, Class_EndDate timestamp = null)
returns integer language sql as $$
  select count(*)::integer from ClassFinancialReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14) $$;

create function SelectAllClassFinancialReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Class_Closed boolean = null, Class_Suspend boolean = null,
  Class_BeginDate timestamp = null, Class_EndDate timestamp = null, PageNo integer = null, RowCount integer = null)
returns setof Edu_Class_View language sql as $$
  select * from ClassFinancialReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14) v
  order by v.Class_ID
  offset greatest(coalesce($15, 1) - 1, 0) * coalesce($16, 2147483647) limit $16 $$;
