-- BranchCustomer (QuameTia.BranchCustomer).
-- A row per customer in a branch (Pub_CustomerBranchRel) of the company, with the relation, branch, group, reagent,
-- visitor and marketing type, and the number of rows found (TotalCount). Kind is a comma list of kinds; OrgLevel_Type
-- keeps (IncludeOrgLevelType) or drops the customers with an organisation level of that type in the branch;
-- Statement_EmployType_Ref keeps those with a statement of that employ type in the branch.
create function SelectAllBranchCustomer(Keyword text = null, Customer_Company_Ref bigint = null, CustomerBranchRel_Branch_Ref bigint = null,
  OrderColumn text = null, CustomerBranchRel_Ok boolean = null, CustomerBranchRel_Kind text = null,
  OrgLevel_Type tinyint = null, Customer_IsCompany boolean = null, CustomerGroup_ID bigint = null,
  Customer_Active boolean = null, Customer_Education_Ref bigint = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, Customer_MarriageType tinyint = null,
  Customer_Sex tinyint = null, Customer_RFID text = null, Statement_EmployType_Ref bigint = null,
  IncludeOrgLevelType boolean = null, PageNo integer = null, RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over (),
    'customerbranchrel_id', r.CustomerBranchRel_ID, 'customerbranchrel_customer_ref', r.CustomerBranchRel_Customer_Ref,
    'customerbranchrel_branch_ref', r.CustomerBranchRel_Branch_Ref, 'customerbranchrel_customergroup_ref', r.CustomerBranchRel_CustomerGroup_Ref,
    'customerbranchrel_reagent_ref', r.CustomerBranchRel_Reagent_Ref, 'customerbranchrel_visitor_ref', r.CustomerBranchRel_Visitor_Ref,
    'customerbranchrel_marketingtype_ref', r.CustomerBranchRel_MarketingType_Ref, 'customerbranchrel_organization_ref', r.CustomerBranchRel_Organization_Ref,
    'customerbranchrel_kind', r.CustomerBranchRel_Kind, 'customerbranchrel_acccode', r.CustomerBranchRel_AccCode,
    'customerbranchrel_code', r.CustomerBranchRel_Code, 'customerbranchrel_ok', r.CustomerBranchRel_Ok,
    'customerbranchrel_fromweb', r.CustomerBranchRel_FromWeb, 'branch_name', b.Branch_Name, 'branch_lname', b.Branch_LName,
    'customergroup_id', g.CustomerGroup_ID, 'customergroup_name', g.CustomerGroup_Name, 'customergroup_parent_ref', g.CustomerGroup_Parent_Ref,
    'reagent_fname', rg.Customer_FName, 'reagent_lname', rg.Customer_LName, 'visitor_fname', vs.Customer_FName,
    'visitor_lname', vs.Customer_LName, 'marketingtype_name', m.MarketingType_Name))).*
  from Pub_CustomerBranchRel r
  join Pub_Customer_View v on v.Customer_ID = r.CustomerBranchRel_Customer_Ref
  join Pub_Branch b on b.Branch_ID = r.CustomerBranchRel_Branch_Ref
  left join Pub_CustomerGroup g on g.CustomerGroup_ID = r.CustomerBranchRel_CustomerGroup_Ref
  left join Pub_Customer rg on rg.Customer_ID = r.CustomerBranchRel_Reagent_Ref
  left join Pub_Customer vs on vs.Customer_ID = r.CustomerBranchRel_Visitor_Ref
  left join Pub_MarketingType m on m.MarketingType_ID = r.CustomerBranchRel_MarketingType_Ref
  where ($1 is null or $1 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Customer_LFName, v.Customer_LLName, v.Customer_Father,
           v.Customer_Shsh, v.Customer_NCode, r.CustomerBranchRel_Code) like '%' || $1 || '%')
    and b.Branch_Company_Ref = $2
    and ($3 is null or r.CustomerBranchRel_Branch_Ref = $3)
    and ($5 is null or r.CustomerBranchRel_Ok = $5)
    and ($6 is null or $6 = '' or r.CustomerBranchRel_Kind::text = any (string_to_array(replace($6, ' ', ''), ',')))
    and ($7 is null or (coalesce($17, true) = exists (select 1 from Pub_CustomerOrgLevelRel o join Pub_OrgLevel l on l.OrgLevel_ID = o.CustomerOrgLevelRel_OrgLevel_Ref
           where o.CustomerOrgLevelRel_Customer_Ref = r.CustomerBranchRel_Customer_Ref and o.CustomerOrgLevelRel_Branch_Ref = r.CustomerBranchRel_Branch_Ref
             and l.OrgLevel_Type = $7)))
    and ($8 is null or v.Customer_IsCompany = $8)
    and ($9 is null or r.CustomerBranchRel_CustomerGroup_Ref = $9)
    and ($10 is null or v.Customer_Active = $10)
    and ($11 is null or v.Customer_Education_Ref = $11)
    and ($12 is null or r.CustomerBranchRel_MarketingType_Ref = $12)
    and ($13 is null or v.Customer_MarriageType = $13)
    and ($14 is null or v.Customer_Sex = $14)
    and ($15 is null or $15 = '' or v.Customer_RFID = $15)
    and ($16 is null or exists (select 1 from Pay_Statement s where s.Statement_Customer_Ref = r.CustomerBranchRel_Customer_Ref
           and s.Statement_Branch_Ref = r.CustomerBranchRel_Branch_Ref and s.Statement_EmployType_Ref = $16))
  order by v.Customer_ID desc, r.CustomerBranchRel_ID
  offset greatest(coalesce($18, 1) - 1, 0) * coalesce($19, 2147483647) limit $19 $$;

-- The student report (and its count): CustomerTagRel_Tag_Ref keeps the customers with that tag; Class_Department_Ref and
-- Class_Term_Ref those registered (not cancelled) in a class of the branch of that department and term, Student_HasClass
-- true those registered in one (of the department and term, when given), false those who are not; Branch_Company_Ref
-- (the report, as the company's report sends it) keeps the customers of that company's branches.
create function SelectAllBranchCustomerReportCount(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null, CustomerGroup_ID bigint = null,
  CustomerBranchRel_Reagent_Ref bigint = null, CustomerBranchRel_Visitor_Ref bigint = null,
  CustomerBranchRel_Organization_Ref bigint = null, CustomerBranchRel_Code text = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, Customer_FName text = null, Customer_LName text = null,
  Customer_BirthDayFrom timestamp = null, Customer_BirthDayTo timestamp = null, Customer_Sex tinyint = null,
  Customer_MarriageType tinyint = null, Customer_Description text = null, Customer_Address text = null,
  Customer_Country_Ref bigint = null, Customer_Religion_Ref bigint = null, Customer_Province_Ref bigint = null,
  Customer_City_Ref bigint = null, Customer_RegDateFrom timestamp = null, Customer_RegDateTo timestamp = null,
  Customer_Education_Status tinyint = null, Customer_Diploma_Ref bigint = null, Customer_Education_Ref bigint = null,
  Customer_University text = null, Customer_DiplomaYear text = null, Customer_Average text = null,
  Customer_Job_Ref bigint = null, Customer_JobPlaceName text = null, Customer_JobPlaceType text = null,
  Customer_JobUnit text = null, Customer_JobDeanery text = null, Customer_JobHistory text = null,
  Customer_JobEmail text = null, Customer_JobAddress text = null, Customer_Active boolean = null,
  CustomerTagRel_Tag_Ref bigint = null, Class_Department_Ref bigint = null, Class_Term_Ref bigint = null,
  Student_HasClass boolean = null)
returns integer language sql as $$
  select count(*)::integer from Pub_Customer_View v
  where exists (select 1 from Pub_CustomerBranchRel r where r.CustomerBranchRel_Customer_Ref = v.Customer_ID
      and ($1 is null or $1 = 0 or r.CustomerBranchRel_Branch_Ref = $1) and ($2 is null or r.CustomerBranchRel_Kind = $2)
      and ($3 is null or r.CustomerBranchRel_CustomerGroup_Ref = $3) and ($4 is null or r.CustomerBranchRel_Reagent_Ref = $4)
      and ($5 is null or r.CustomerBranchRel_Visitor_Ref = $5) and ($6 is null or r.CustomerBranchRel_Organization_Ref = $6)
      and ($7 is null or $7 = '' or r.CustomerBranchRel_Code = $7) and ($8 is null or r.CustomerBranchRel_MarketingType_Ref = $8))
    and ($9 is null or $9 = '' or v.Customer_FName like '%' || $9 || '%')
    and ($10 is null or $10 = '' or v.Customer_LName like '%' || $10 || '%')
    and ($11 is null or v.Customer_BirthDay >= $11)
    and ($12 is null or v.Customer_BirthDay <= $12)
    and ($13 is null or v.Customer_Sex = $13)
    and ($14 is null or v.Customer_MarriageType = $14)
    and ($15 is null or $15 = '' or v.Customer_Description like '%' || $15 || '%')
    and ($16 is null or $16 = '' or v.Customer_Address like '%' || $16 || '%')
    and ($17 is null or v.Customer_Country_Ref = $17)
    and ($18 is null or v.Customer_Religion_Ref = $18)
    and ($19 is null or v.Customer_Province_Ref = $19)
    and ($20 is null or v.Customer_City_Ref = $20)
    and ($21 is null or v.Customer_RegDate >= $21)
    and ($22 is null or v.Customer_RegDate <= $22)
    and ($23 is null or v.Customer_Education_Status = $23)
    and ($24 is null or v.Customer_Diploma_Ref = $24)
    and ($25 is null or v.Customer_Education_Ref = $25)
    and ($26 is null or $26 = '' or v.Customer_University like '%' || $26 || '%')
    and ($27 is null or $27 = '' or v.Customer_DiplomaYear like '%' || $27 || '%')
    and ($28 is null or $28 = '' or v.Customer_Average like '%' || $28 || '%')
    and ($29 is null or v.Customer_Job_Ref = $29)
    and ($30 is null or $30 = '' or v.Customer_JobPlaceName like '%' || $30 || '%')
    and ($31 is null or $31 = '' or v.Customer_JobPlaceType like '%' || $31 || '%')
    and ($32 is null or $32 = '' or v.Customer_JobUnit like '%' || $32 || '%')
    and ($33 is null or $33 = '' or v.Customer_JobDeanery like '%' || $33 || '%')
    and ($34 is null or $34 = '' or v.Customer_JobHistory like '%' || $34 || '%')
    and ($35 is null or $35 = '' or v.Customer_JobEmail like '%' || $35 || '%')
    and ($36 is null or $36 = '' or v.Customer_JobAddress like '%' || $36 || '%')
    and ($37 is null or v.Customer_Active = $37)
    and ($38 is null or exists (select 1 from Pub_CustomerTagRel t where t.CustomerTagRel_Customer_Ref = v.Customer_ID and t.CustomerTagRel_Tag_Ref = $38))
    and ($39 is null and $40 is null and $41 is null or coalesce($41, true) = exists (select 1 from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
           where g.Registration_Student_Ref = v.Customer_ID and not coalesce(g.Registration_Canceled, false) and ($1 is null or $1 = 0 or c.Class_Branch_Ref = $1)
             and ($39 is null or c.Class_Department_Ref = $39) and ($40 is null or c.Class_Term_Ref = $40))) $$;

create function SelectAllBranchCustomerReport(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null, CustomerGroup_ID bigint = null,
  CustomerBranchRel_Reagent_Ref bigint = null, CustomerBranchRel_Visitor_Ref bigint = null,
  CustomerBranchRel_Organization_Ref bigint = null, CustomerBranchRel_Code text = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, Customer_FName text = null, Customer_LName text = null,
  Customer_BirthDayFrom timestamp = null, Customer_BirthDayTo timestamp = null, Customer_Sex tinyint = null,
  Customer_MarriageType tinyint = null, Customer_Description text = null, Customer_Address text = null,
  Customer_Country_Ref bigint = null, Customer_Religion_Ref bigint = null, Customer_Province_Ref bigint = null,
  Customer_City_Ref bigint = null, Customer_RegDateFrom timestamp = null, Customer_RegDateTo timestamp = null,
  Customer_Education_Status tinyint = null, Customer_Diploma_Ref bigint = null, Customer_Education_Ref bigint = null,
  Customer_University text = null, Customer_DiplomaYear text = null, Customer_Average text = null,
  Customer_Job_Ref bigint = null, Customer_JobPlaceName text = null, Customer_JobPlaceType text = null,
  Customer_JobUnit text = null, Customer_JobDeanery text = null, Customer_JobHistory text = null,
  Customer_JobEmail text = null, Customer_JobAddress text = null, Customer_Active boolean = null,
  CustomerTagRel_Tag_Ref bigint = null, Class_Department_Ref bigint = null, Class_Term_Ref bigint = null,
  Student_HasClass boolean = null, PageNo integer = null, RowCount integer = null, Branch_Company_Ref bigint = null)
returns setof Pub_Customer_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Pub_Customer_View v
  where exists (select 1 from Pub_CustomerBranchRel r where r.CustomerBranchRel_Customer_Ref = v.Customer_ID
      and ($1 is null or $1 = 0 or r.CustomerBranchRel_Branch_Ref = $1) and ($2 is null or r.CustomerBranchRel_Kind = $2)
      and ($3 is null or r.CustomerBranchRel_CustomerGroup_Ref = $3) and ($4 is null or r.CustomerBranchRel_Reagent_Ref = $4)
      and ($5 is null or r.CustomerBranchRel_Visitor_Ref = $5) and ($6 is null or r.CustomerBranchRel_Organization_Ref = $6)
      and ($7 is null or $7 = '' or r.CustomerBranchRel_Code = $7) and ($8 is null or r.CustomerBranchRel_MarketingType_Ref = $8)
      and ($44 is null or r.CustomerBranchRel_Branch_Ref in (select b.Branch_ID from Pub_Branch b where b.Branch_Company_Ref = $44)))
    and ($9 is null or $9 = '' or v.Customer_FName like '%' || $9 || '%')
    and ($10 is null or $10 = '' or v.Customer_LName like '%' || $10 || '%')
    and ($11 is null or v.Customer_BirthDay >= $11)
    and ($12 is null or v.Customer_BirthDay <= $12)
    and ($13 is null or v.Customer_Sex = $13)
    and ($14 is null or v.Customer_MarriageType = $14)
    and ($15 is null or $15 = '' or v.Customer_Description like '%' || $15 || '%')
    and ($16 is null or $16 = '' or v.Customer_Address like '%' || $16 || '%')
    and ($17 is null or v.Customer_Country_Ref = $17)
    and ($18 is null or v.Customer_Religion_Ref = $18)
    and ($19 is null or v.Customer_Province_Ref = $19)
    and ($20 is null or v.Customer_City_Ref = $20)
    and ($21 is null or v.Customer_RegDate >= $21)
    and ($22 is null or v.Customer_RegDate <= $22)
    and ($23 is null or v.Customer_Education_Status = $23)
    and ($24 is null or v.Customer_Diploma_Ref = $24)
    and ($25 is null or v.Customer_Education_Ref = $25)
    and ($26 is null or $26 = '' or v.Customer_University like '%' || $26 || '%')
    and ($27 is null or $27 = '' or v.Customer_DiplomaYear like '%' || $27 || '%')
    and ($28 is null or $28 = '' or v.Customer_Average like '%' || $28 || '%')
    and ($29 is null or v.Customer_Job_Ref = $29)
    and ($30 is null or $30 = '' or v.Customer_JobPlaceName like '%' || $30 || '%')
    and ($31 is null or $31 = '' or v.Customer_JobPlaceType like '%' || $31 || '%')
    and ($32 is null or $32 = '' or v.Customer_JobUnit like '%' || $32 || '%')
    and ($33 is null or $33 = '' or v.Customer_JobDeanery like '%' || $33 || '%')
    and ($34 is null or $34 = '' or v.Customer_JobHistory like '%' || $34 || '%')
    and ($35 is null or $35 = '' or v.Customer_JobEmail like '%' || $35 || '%')
    and ($36 is null or $36 = '' or v.Customer_JobAddress like '%' || $36 || '%')
    and ($37 is null or v.Customer_Active = $37)
    and ($38 is null or exists (select 1 from Pub_CustomerTagRel t where t.CustomerTagRel_Customer_Ref = v.Customer_ID and t.CustomerTagRel_Tag_Ref = $38))
    and ($39 is null and $40 is null and $41 is null or coalesce($41, true) = exists (select 1 from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
           where g.Registration_Student_Ref = v.Customer_ID and not coalesce(g.Registration_Canceled, false) and ($1 is null or $1 = 0 or c.Class_Branch_Ref = $1)
             and ($39 is null or c.Class_Department_Ref = $39) and ($40 is null or c.Class_Term_Ref = $40)))
  order by v.Customer_ID
  offset greatest(coalesce($42, 1) - 1, 0) * coalesce($43, 2147483647) limit $43 $$;

-- The customer with its relation to the branch (of the kind, when given): the relation's columns fill the view's.
create function SelectBranchCustomer(Customer_ID bigint = null, Branch_ID bigint = null, CustomerBranchRel_Kind tinyint = null)
returns setof Pub_Customer_View language sql as $$
  select p.* from Pub_Customer_View v
  join Pub_CustomerBranchRel_View r on r.CustomerBranchRel_Customer_Ref = v.Customer_ID
  cross join lateral json_populate_record(v, to_json(r)) p
  where v.Customer_ID = $1 and r.CustomerBranchRel_Branch_Ref = $2 and ($3 is null or r.CustomerBranchRel_Kind = $3)
  order by r.CustomerBranchRel_ID $$;

create function SelectBranchCustomerByNCode(Customer_NCode text = null, Customer_Company_Ref bigint = null, CustomerBranchRel_Branch_Ref bigint = null,
  CustomerBranchRel_Kind tinyint = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($1 is null or $1 = '' or v.Customer_NCode like '%' || $1 || '%')
    and ($2 is null or v.Customer_Company_Ref = $2)
  order by v.Customer_ID $$;

create function SelectBranchCustomerByCode(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null,
  CustomerBranchRel_Code text = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  order by v.Customer_ID $$;

-- The teacher report (and its count): Teacher_HasClass true keeps the teachers of a class of the branch, false the others;
-- Course_Department_Ref and CourseTeacherRel_Course_Ref those who teach a course of that department, that course; Branch_Company_Ref
-- (the report, as the company's report sends it) keeps the teachers of that company's branches.
create function SelectAllTeacherReportCount(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null, CustomerGroup_ID bigint = null,
  CustomerBranchRel_Code text = null, Customer_FName text = null, Customer_LName text = null,
  Customer_MarriageType tinyint = null, Customer_Country_Ref bigint = null, Customer_Religion_Ref bigint = null,
  Customer_Diploma_Ref bigint = null, Customer_BirthDay text = null, Customer_MarriageDate text = null,
  Customer_Active boolean = null, Teacher_HasClass boolean = null)
returns integer language sql as $$
  select count(*)::integer from Pub_Customer_View v
  where exists (select 1 from Pub_CustomerBranchRel r where r.CustomerBranchRel_Customer_Ref = v.Customer_ID
      and ($1 is null or $1 = 0 or r.CustomerBranchRel_Branch_Ref = $1) and ($2 is null or r.CustomerBranchRel_Kind = $2)
      and ($3 is null or r.CustomerBranchRel_CustomerGroup_Ref = $3) and ($4 is null or $4 = '' or r.CustomerBranchRel_Code = $4))
    and ($5 is null or $5 = '' or v.Customer_FName like '%' || $5 || '%')
    and ($6 is null or $6 = '' or v.Customer_LName like '%' || $6 || '%')
    and ($7 is null or v.Customer_MarriageType = $7)
    and ($8 is null or v.Customer_Country_Ref = $8)
    and ($9 is null or v.Customer_Religion_Ref = $9)
    and ($10 is null or v.Customer_Diploma_Ref = $10)
    and ($11 is null or $11 = '' or v.Customer_BirthDay::text = $11)
    and ($12 is null or $12 = '' or v.Customer_MarriageDate::text = $12)
    and ($13 is null or v.Customer_Active = $13)
    and ($14 is null or $14 = exists (select 1 from Edu_ClassTeacherRel t join Edu_Class c on c.Class_ID = t.ClassTeacherRel_Class_Ref
           where t.ClassTeacherRel_Teacher_Ref = v.Customer_ID and ($1 is null or $1 = 0 or c.Class_Branch_Ref = $1))) $$;

create function SelectAllTeacherReport(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null, CustomerGroup_ID bigint = null,
  CustomerBranchRel_Code text = null, Customer_FName text = null, Customer_LName text = null,
  Customer_MarriageType tinyint = null, Customer_Country_Ref bigint = null, Customer_Religion_Ref bigint = null,
  Customer_Diploma_Ref bigint = null, Customer_BirthDay text = null, Customer_MarriageDate text = null,
  Customer_Active boolean = null, Teacher_HasClass boolean = null, Course_Department_Ref bigint = null,
  CourseTeacherRel_Course_Ref bigint = null, PageNo integer = null, RowCount integer = null, Branch_Company_Ref bigint = null)
returns setof Pub_Customer_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Pub_Customer_View v
  where exists (select 1 from Pub_CustomerBranchRel r where r.CustomerBranchRel_Customer_Ref = v.Customer_ID
      and ($1 is null or $1 = 0 or r.CustomerBranchRel_Branch_Ref = $1) and ($2 is null or r.CustomerBranchRel_Kind = $2)
      and ($3 is null or r.CustomerBranchRel_CustomerGroup_Ref = $3) and ($4 is null or $4 = '' or r.CustomerBranchRel_Code = $4)
      and ($19 is null or r.CustomerBranchRel_Branch_Ref in (select b.Branch_ID from Pub_Branch b where b.Branch_Company_Ref = $19)))
    and ($5 is null or $5 = '' or v.Customer_FName like '%' || $5 || '%')
    and ($6 is null or $6 = '' or v.Customer_LName like '%' || $6 || '%')
    and ($7 is null or v.Customer_MarriageType = $7)
    and ($8 is null or v.Customer_Country_Ref = $8)
    and ($9 is null or v.Customer_Religion_Ref = $9)
    and ($10 is null or v.Customer_Diploma_Ref = $10)
    and ($11 is null or $11 = '' or v.Customer_BirthDay::text = $11)
    and ($12 is null or $12 = '' or v.Customer_MarriageDate::text = $12)
    and ($13 is null or v.Customer_Active = $13)
    and ($14 is null or $14 = exists (select 1 from Edu_ClassTeacherRel t join Edu_Class c on c.Class_ID = t.ClassTeacherRel_Class_Ref
           where t.ClassTeacherRel_Teacher_Ref = v.Customer_ID and ($1 is null or $1 = 0 or c.Class_Branch_Ref = $1)))
    and ($15 is null and $16 is null or exists (select 1 from Edu_CourseTeacherRel t join Edu_Course c on c.Course_ID = t.CourseTeacherRel_Course_Ref
           where t.CourseTeacherRel_Customer_Ref = v.Customer_ID and ($15 is null or c.Course_Department_Ref = $15) and ($16 is null or t.CourseTeacherRel_Course_Ref = $16)))
  order by v.Customer_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;

create function SelectTodayBranchCustomerBirthday(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null,
  Customer_BirthDay timestamp = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($3 is null or v.Customer_BirthDay = $3)
  order by v.Customer_ID $$;

-- The teachers of the class's branch: customers there as teachers (kind 2) with an org level of the teacher type (3).
create function SelectAllPossibleTeacherForClass(Class_ID bigint = null)
returns setof Pub_Customer_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('customerbranchrel_code', r.CustomerBranchRel_Code))).*
  from Edu_Class c
  join Pub_CustomerBranchRel r on r.CustomerBranchRel_Branch_Ref = c.Class_Branch_Ref and r.CustomerBranchRel_Kind = 2
  join Pub_Customer_View v on v.Customer_ID = r.CustomerBranchRel_Customer_Ref
  where c.Class_ID = $1
    and exists (select 1 from Pub_CustomerOrgLevelRel o join Pub_OrgLevel l on l.OrgLevel_ID = o.CustomerOrgLevelRel_OrgLevel_Ref
                where o.CustomerOrgLevelRel_Customer_Ref = v.Customer_ID and o.CustomerOrgLevelRel_Branch_Ref = c.Class_Branch_Ref and l.OrgLevel_Type = 3)
  order by v.Customer_ID $$;

-- Those of them who teach no other class at any of the class's times (times compared as HH:mm text).
create function SelectAllPossibleTeacherForClassByTime(Class_ID bigint = null)
returns setof Pub_Customer_View language sql as $$
  select * from SelectAllPossibleTeacherForClass($1) v
  where not exists (select 1 from Edu_ClassTeacherRel t
    join Edu_ClassTime ot on ot.ClassTime_Class_Ref = t.ClassTeacherRel_Class_Ref
    join Edu_ClassTime ct on ct.ClassTime_Class_Ref = $1 and ct.ClassTime_Day = ot.ClassTime_Day
      and ot.ClassTime_BeginTime < ct.ClassTime_EndTime and ct.ClassTime_BeginTime < ot.ClassTime_EndTime
    where t.ClassTeacherRel_Teacher_Ref = v.Customer_ID and t.ClassTeacherRel_Class_Ref <> $1)
  order by v.Customer_ID $$;

-- What keeps a customer in the branch: its classes (as teacher), registrations and cash there.
create function CanDeleteBranchCustomer(CustomerBranchRel_ID bigint = null)
returns text language sql as $$
  select concat_ws(' - ',
    case when exists (select 1 from Edu_ClassTeacherRel t join Edu_Class c on c.Class_ID = t.ClassTeacherRel_Class_Ref
                      where t.ClassTeacherRel_Teacher_Ref = r.CustomerBranchRel_Customer_Ref and c.Class_Branch_Ref = r.CustomerBranchRel_Branch_Ref) then 'Edu_ClassTeacherRel' end,
    case when exists (select 1 from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
                      where g.Registration_Student_Ref = r.CustomerBranchRel_Customer_Ref and c.Class_Branch_Ref = r.CustomerBranchRel_Branch_Ref) then 'Edu_Registration' end,
    case when exists (select 1 from Csh_Cash h where h.Cash_Customer_Ref = r.CustomerBranchRel_Customer_Ref
                      and h.Cash_Branch_Ref = r.CustomerBranchRel_Branch_Ref) then 'Csh_Cash' end)
  from Pub_CustomerBranchRel r where r.CustomerBranchRel_ID = $1 $$;

-- Whether the customer is in the branch already (as that kind, when one is given).
create function ExistsBranchCustomer(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Customer_Ref bigint = null,
  CustomerBranchRel_Kind tinyint = null)
returns boolean language sql as $$
  select exists (select 1 from Pub_CustomerBranchRel r where r.CustomerBranchRel_Branch_Ref = $1 and r.CustomerBranchRel_Customer_Ref = $2
                 and ($3 is null or r.CustomerBranchRel_Kind = $3)) $$;

