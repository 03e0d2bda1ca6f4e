-- RegistrationFinancial (QuameTia.RegistrationFinancial).
create function SelectAllRegistrationFinancialReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref text = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Class_Sex integer = null, Customer_Sex tinyint = null,
  Registration_RegDateFrom timestamp = null, Registration_RegDateTo timestamp = null,
  Registration_FromWeb boolean = null, CustomerBranchRel_MarketingType_Ref bigint = null, Status tinyint = null,
  PageNo integer = null, RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  -- Status 1 keeps the registrations with money left to pay, 2 those paid in full.
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Edu_Registration_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or $4 in ('', '0') or v.Class_Term_Ref::text = any(string_to_array($4, ',')))
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Registration_Class_Ref = $7)
    and ($8 is null or v.Class_ClassType_Ref = $8)
    and ($9 is null or v.Registration_Student_Ref = $9)
    and ($10 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.Registration_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $10))
    and ($11 is null or v.Class_Sex = $11)
    and ($12 is null or v.Customer_Sex = $12)
    and ($13 is null or v.Registration_RegDate >= $13)
    and ($14 is null or v.Registration_RegDate <= $14)
    and ($15 is null or v.Registration_FromWeb = $15)
    and ($16 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.Registration_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.Class_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $16))
    and (coalesce($17, 0) = 0 or (v.Registration_Remain > 0) = ($17 = 1))
  order by v.Registration_ID
  offset greatest(coalesce($18, 1) - 1, 0) * coalesce($19, 2147483647) limit $19 $$;
