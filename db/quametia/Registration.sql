-- Registration (QuameTia.Registration). User_ID: a user tied to departments of the branch sees their classes' registrations only.
create function SelectAllRegistrationCount(User_ID bigint = null, Registration_Class_Ref bigint = null, Registration_Ok boolean = null,
  Registration_Canceled boolean = null, Registration_Suspended boolean = null,
  Registration_Student_Ref bigint = null, Class_Term_Ref bigint = null, Teacher_ID bigint = null,
  Class_Department_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  CourseGroup_ID bigint = null, Class_Branch_Ref bigint = null, Registration_Exam_Ref bigint = null,
  Registration_BeginRegDate timestamp = null, Registration_EndRegDate timestamp = null)
returns integer language sql as $$
  select count(*)::integer from Edu_Registration_View v
  where ($1 is null or not exists (select 1 from Pub_UserDepartmentRel d where d.UserDepartmentRel_User_Ref = $1 and d.UserDepartmentRel_Branch_Ref = v.Class_Branch_Ref)
      or exists (select 1 from Pub_UserDepartmentRel d where d.UserDepartmentRel_User_Ref = $1 and d.UserDepartmentRel_Branch_Ref = v.Class_Branch_Ref
        and d.UserDepartmentRel_Department_Ref = v.Class_Department_Ref))
    and ($2 is null or v.Registration_Class_Ref = $2)
    and ($3 is null or v.Registration_Ok = $3)
    and ($4 is null or v.Registration_Canceled = $4)
    and ($5 is null or v.Registration_Suspended = $5)
    and ($6 is null or v.Registration_Student_Ref = $6)
    and ($7 is null or v.Class_Term_Ref = $7)
    and ($8 is null or exists (select 1 from Edu_ClassTeacherRel r where r.ClassTeacherRel_Class_Ref = v.Registration_Class_Ref and r.ClassTeacherRel_Teacher_Ref = $8))
    and ($9 is null or v.Class_Department_Ref = $9)
    and ($10 is null or v.Class_ClassType_Ref = $10)
    and ($11 is null or v.Class_Course_Ref = $11)
    and ($12 is null or v.CourseGroup_ID = $12)
    and ($13 is null or v.Class_Branch_Ref = $13)
    and ($14 is null or v.Registration_Exam_Ref = $14)
    and ($15 is null or v.Registration_RegDate >= $15)
    and ($16 is null or v.Registration_RegDate <= $16) $$;

create function SelectAllRegistration(User_ID bigint = null, Registration_Class_Ref bigint = null, Registration_Ok boolean = null,
  Registration_Canceled boolean = null, Registration_Suspended boolean = null,
  Registration_Student_Ref bigint = null, Class_Term_Ref bigint = null, Teacher_ID bigint = null,
  Class_Department_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  CourseGroup_ID bigint = null, Class_Branch_Ref bigint = null, Registration_Exam_Ref bigint = null,
  Registration_BeginRegDate timestamp = null, Registration_EndRegDate timestamp = null, PageNo integer = null,
  RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or not exists (select 1 from Pub_UserDepartmentRel d where d.UserDepartmentRel_User_Ref = $1 and d.UserDepartmentRel_Branch_Ref = v.Class_Branch_Ref)
      or exists (select 1 from Pub_UserDepartmentRel d where d.UserDepartmentRel_User_Ref = $1 and d.UserDepartmentRel_Branch_Ref = v.Class_Branch_Ref
        and d.UserDepartmentRel_Department_Ref = v.Class_Department_Ref))
    and ($2 is null or v.Registration_Class_Ref = $2)
    and ($3 is null or v.Registration_Ok = $3)
    and ($4 is null or v.Registration_Canceled = $4)
    and ($5 is null or v.Registration_Suspended = $5)
    and ($6 is null or v.Registration_Student_Ref = $6)
    and ($7 is null or v.Class_Term_Ref = $7)
    and ($8 is null or exists (select 1 from Edu_ClassTeacherRel r where r.ClassTeacherRel_Class_Ref = v.Registration_Class_Ref and r.ClassTeacherRel_Teacher_Ref = $8))
    and ($9 is null or v.Class_Department_Ref = $9)
    and ($10 is null or v.Class_ClassType_Ref = $10)
    and ($11 is null or v.Class_Course_Ref = $11)
    and ($12 is null or v.CourseGroup_ID = $12)
    and ($13 is null or v.Class_Branch_Ref = $13)
    and ($14 is null or v.Registration_Exam_Ref = $14)
    and ($15 is null or v.Registration_RegDate >= $15)
    and ($16 is null or v.Registration_RegDate <= $16)
  order by v.Registration_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;

create function SelectRegistration(Registration_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Registration_ID = $1)
  order by v.Registration_ID $$;

create function CanDeleteRegistration(Registration_ID bigint = null)
returns text language sql as $$
  select concat_ws(' - ', case when exists (select 1 from Acc_RegistrationRel where RegistrationRel_Registration_Ref = $1) then 'Acc_RegistrationRel' end,
    case when exists (select 1 from Csh_Payment where Payment_Registration_Ref = $1) then 'Csh_Payment' end,
    case when exists (select 1 from Csh_Payment where Payment_ExamRegistration_Ref = $1) then 'Csh_Payment' end,
    case when exists (select 1 from Csh_PaymentDue where PaymentDue_Registration_Ref = $1) then 'Csh_PaymentDue' end,
    case when exists (select 1 from Edu_Attendance where Attendance_Registration_Ref = $1) then 'Edu_Attendance' end,
    case when exists (select 1 from Edu_CertificateIssue where CertificateIssue_Registration_Ref = $1) then 'Edu_CertificateIssue' end,
    case when exists (select 1 from Edu_RegistrationDiscount where RegistrationDiscount_Registration_Ref = $1) then 'Edu_RegistrationDiscount' end,
    case when exists (select 1 from Edu_Score where Score_Registration_Ref = $1) then 'Edu_Score' end,
    case when exists (select 1 from Edu_Transfer where Transfer_Registration_Ref = $1) then 'Edu_Transfer' end,
    case when exists (select 1 from Edu_WaitingList where WaitingList_Registration_Ref = $1) then 'Edu_WaitingList' end,
    case when exists (select 1 from Str_Document where Document_Registration_Ref = $1) then 'Str_Document' end,
    case when exists (select 1 from Str_Order where Order_Registration_Ref = $1) then 'Str_Order' end,
    case when exists (select 1 from Edu_HonestyDoc where HonestyDoc_Registration_Ref = $1) then 'Edu_HonestyDoc' end) $$;

create function SelectAllRegistrationReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref text = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Class_Sex integer = null, Registration_RegDateFrom timestamp = null,
  Registration_RegDateTo timestamp = null, Registration_Canceled boolean = null,
  Registration_Suspended boolean = null, Customer_Active boolean = null, Registration_TopScore boolean = null,
  CustomerTagRel_Tag_Ref bigint = null, CustomerBranchRel_MarketingType_Ref bigint = null,
  Registration_FromWeb boolean = null, Registration_Status tinyint = null, Customer_Sex tinyint = null,
  Registration_User_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from Edu_Registration_View v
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
    and ($12 is null or v.Registration_RegDate >= $12)
    and ($13 is null or v.Registration_RegDate <= $13)
    and ($14 is null or v.Registration_Canceled = $14)
    and ($15 is null or v.Registration_Suspended = $15)
    and ($16 is null or v.Customer_Active = $16)
    and ($18 is null or exists (select 1 from Pub_CustomerTagRel g where g.CustomerTagRel_Customer_Ref = v.Registration_Student_Ref and g.CustomerTagRel_Tag_Ref = $18))
    and ($19 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.Registration_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.Class_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $19))
    and ($20 is null or v.Registration_FromWeb = $20)
    and ($22 is null or v.Customer_Sex = $22)
    and ($23 is null or v.Registration_User_Ref = $23) $$;

create function SelectAllRegistrationReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref text = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Class_Sex integer = null, Registration_RegDateFrom timestamp = null,
  Registration_RegDateTo timestamp = null, Registration_Canceled boolean = null,
  Registration_Suspended boolean = null, Customer_Active boolean = null, Registration_TopScore boolean = null,
  CustomerTagRel_Tag_Ref bigint = null, CustomerBranchRel_MarketingType_Ref bigint = null,
  Registration_FromWeb boolean = null, Registration_Status tinyint = null, Customer_Sex tinyint = null,
  Registration_User_Ref bigint = null, PageNo integer = null, RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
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
    and ($12 is null or v.Registration_RegDate >= $12)
    and ($13 is null or v.Registration_RegDate <= $13)
    and ($14 is null or v.Registration_Canceled = $14)
    and ($15 is null or v.Registration_Suspended = $15)
    and ($16 is null or v.Customer_Active = $16)
    and ($18 is null or exists (select 1 from Pub_CustomerTagRel g where g.CustomerTagRel_Customer_Ref = v.Registration_Student_Ref and g.CustomerTagRel_Tag_Ref = $18))
    and ($19 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.Registration_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.Class_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $19))
    and ($20 is null or v.Registration_FromWeb = $20)
    and ($22 is null or v.Customer_Sex = $22)
    and ($23 is null or v.Registration_User_Ref = $23)
  order by v.Registration_ID
  offset greatest(coalesce($24, 1) - 1, 0) * coalesce($25, 2147483647) limit $25 $$;

create function SelectAllFinalScoreReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Registration_Exam_Ref bigint = null, Registration_Condition text = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllFinalScoreReport($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12) $$;

create function SelectAllFinalScoreReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Registration_Exam_Ref bigint = null, Registration_Condition text = null,
  PageNo integer = null, RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Edu_Registration_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Registration_Class_Ref = $7)
    and ($8 is null or v.Class_ClassType_Ref = $8)
    and ($9 is null or v.Registration_Student_Ref = $9)
    and ($10 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.Registration_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $10))
    and ($11 is null or v.Registration_Exam_Ref = $11)
    and ($12 is null or $12 in ('', '0') or v.Registration_Condition = $12)
  order by v.Registration_ID
  offset greatest(coalesce($13, 1) - 1, 0) * coalesce($14, 2147483647) limit $14 $$;

create function SelectAllFallReport(Branch_Company_Ref bigint = null, Class_Branch_Ref1 bigint = null, Class_Department_Ref1 bigint = null,
  Class_Term_Ref1 bigint = null, Course_CourseGroup_Ref1 bigint = null, Class_Course_Ref1 bigint = null,
  Registration_Class_Ref1 bigint = null, Class_ClassType_Ref1 bigint = null, Class_Teacher_Ref1 bigint = null,
  Class_Branch_Ref2 bigint = null, Class_Department_Ref2 bigint = null, Class_Term_Ref2 bigint = null,
  Course_CourseGroup_Ref2 bigint = null, Class_Course_Ref2 bigint = null, Registration_Class_Ref2 bigint = null,
  Class_ClassType_Ref2 bigint = null, Class_Teacher_Ref2 bigint = null, PageNo integer = null,
  RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  -- The registrations in the first set of classes whose student has none in the second.
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Edu_Registration_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Registration_Class_Ref = $7)
    and ($8 is null or v.Class_ClassType_Ref = $8)
    and ($9 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.Registration_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $9))
    and not exists (select 1 from Edu_Registration_View w
      where w.Registration_Student_Ref = v.Registration_Student_Ref and w.Registration_ID <> v.Registration_ID
        and ($1 is null or w.Branch_Company_Ref = $1)
        and ($10 is null or w.Class_Branch_Ref = $10)
        and ($11 is null or w.Class_Department_Ref = $11)
        and ($12 is null or w.Class_Term_Ref = $12)
        and ($13 is null or w.Course_CourseGroup_Ref = $13)
        and ($14 is null or w.Class_Course_Ref = $14)
        and ($15 is null or w.Registration_Class_Ref = $15)
        and ($16 is null or w.Class_ClassType_Ref = $16)
        and ($17 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = w.Registration_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $17)))
  order by v.Registration_ID
  offset greatest(coalesce($18, 1) - 1, 0) * coalesce($19, 2147483647) limit $19 $$;

create function SelectLastRegistration(Registration_Student_Ref bigint = null, Class_Branch_Ref bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Registration_Student_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
  order by v.Registration_ID $$;
