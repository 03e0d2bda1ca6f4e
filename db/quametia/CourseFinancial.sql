-- CourseFinancial (QuameTia.CourseFinancial): one row per course of the registrations the filters keep, with how many
-- students it has (not cancelled), how many cancelled, how many owe money, and the sums of their prices.
create function CourseFinancialReportRows(Branch_Company_Ref bigint, Class_Branch_Ref bigint, Class_Department_Ref bigint,
  Class_Term_Ref bigint, Course_CourseGroup_Ref bigint, Class_Course_Ref bigint, Class_ClassType_Ref bigint,
  Registration_RegDateFrom timestamp, Registration_RegDateTo timestamp)
returns setof Edu_Registration_View language sql stable as $$
  select (jsonb_populate_record(null::Edu_Registration_View, jsonb_build_object('course_id', v.Class_Course_Ref,
    'course_name', min(v.Course_Name), 'course_lname', min(v.Course_LName),
    'student_count', count(*) filter (where not coalesce(v.Registration_Canceled, false)),
    'canceled_count', count(*) filter (where v.Registration_Canceled), 'debtor_count', count(*) filter (where v.Registration_Remain > 0),
    'registration_salary', sum(v.Registration_Salary), 'registration_discount', sum(v.Registration_Discount), 'tax', sum(v.Tax),
    'forcetax', sum(v.ForceTax), 'registration_stuff', sum(v.Registration_Stuff), 'registration_finalsalary', sum(v.Registration_FinalSalary),
    'registration_paid', sum(v.Registration_Paid), 'registration_return', sum(v.Registration_Return),
    'registration_remain', sum(v.Registration_Remain)))).*
  from Edu_Registration_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Class_ClassType_Ref = $7)
    and ($8 is null or v.Registration_RegDate >= $8)
    and ($9 is null or v.Registration_RegDate <= $9)
  group by v.Class_Course_Ref $$;

create function SelectAllCourseFinancialReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_RegDateFrom timestamp = null,
  Registration_RegDateTo timestamp = null)
returns integer language sql as $$
  select count(*)::integer from CourseFinancialReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9) $$;

create function SelectAllCourseFinancialReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Class_ClassType_Ref bigint = null, Registration_RegDateFrom timestamp = null,
  Registration_RegDateTo timestamp = null, PageNo integer = null, RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  select * from CourseFinancialReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9) v
  order by v.Course_Name, v.Course_ID
  offset greatest(coalesce($10, 1) - 1, 0) * coalesce($11, 2147483647) limit $11 $$;
