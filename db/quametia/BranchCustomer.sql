-- BranchCustomer (QuameTia.BranchCustomer).
create function SelectAllBranchCustomer(Keyword text = null, Customer_Company_Ref bigint = null, CustomerBranchRel_Branch_Ref bigint = null,
  OrderColumn text = null, CustomerBranchRel_Ok boolean = null, CustomerBranchRel_Kind text = null,
  OrgLevel_Type tinyint = null, Customer_IsCompany boolean = null, CustomerGroup_ID bigint = null,
  Customer_Active boolean = null, Customer_Education_Ref bigint = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, Customer_MarriageType tinyint = null,
  Customer_Sex tinyint = null, Customer_RFID text = null, Statement_EmployType_Ref bigint = null,
  IncludeOrgLevelType boolean = null, PageNo integer = null, RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Customer_LFName, v.Customer_LLName, v.Customer_Father, v.Customer_Shsh) like '%' || $1 || '%')
    and ($2 is null or v.Customer_Company_Ref = $2)
    and ($8 is null or v.Customer_IsCompany = $8)
    and ($10 is null or v.Customer_Active = $10)
    and ($11 is null or v.Customer_Education_Ref = $11)
    and ($13 is null or v.Customer_MarriageType = $13)
    and ($14 is null or v.Customer_Sex = $14)
    and ($15 is null or $15 = '' or v.Customer_RFID like '%' || $15 || '%')
  order by v.Customer_ID
  offset greatest(coalesce($18, 1) - 1, 0) * coalesce($19, 2147483647) limit $19 $$;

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
  where ($9 is null or $9 = '' or v.Customer_FName like '%' || $9 || '%')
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
    and ($37 is null or v.Customer_Active = $37) $$;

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
  Student_HasClass boolean = null, PageNo integer = null, RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($9 is null or $9 = '' or v.Customer_FName like '%' || $9 || '%')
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
  order by v.Customer_ID
  offset greatest(coalesce($42, 1) - 1, 0) * coalesce($43, 2147483647) limit $43 $$;

create function SelectBranchCustomer(Customer_ID bigint = null, Branch_ID bigint = null, CustomerBranchRel_Kind tinyint = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($1 is null or v.Customer_ID = $1)
  order by v.Customer_ID $$;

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

create function SelectAllTeacherReportCount(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null, CustomerGroup_ID bigint = null,
  CustomerBranchRel_Code text = null, Customer_FName text = null, Customer_LName text = null,
  Customer_MarriageType tinyint = null, Customer_Country_Ref bigint = null, Customer_Religion_Ref bigint = null,
  Customer_Diploma_Ref bigint = null, Customer_BirthDay text = null, Customer_MarriageDate text = null,
  Customer_Active boolean = null, Teacher_HasClass boolean = null)
returns integer language sql as $$
  select count(*)::integer from Pub_Customer_View v
  where ($5 is null or $5 = '' or v.Customer_FName like '%' || $5 || '%')
    and ($6 is null or $6 = '' or v.Customer_LName like '%' || $6 || '%')
    and ($7 is null or v.Customer_MarriageType = $7)
    and ($8 is null or v.Customer_Country_Ref = $8)
    and ($9 is null or v.Customer_Religion_Ref = $9)
    and ($10 is null or v.Customer_Diploma_Ref = $10)
    and ($11 is null or $11 = '' or v.Customer_BirthDay::text = $11)
    and ($12 is null or $12 = '' or v.Customer_MarriageDate::text = $12)
    and ($13 is null or v.Customer_Active = $13) $$;

create function SelectAllTeacherReport(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null, CustomerGroup_ID bigint = null,
  CustomerBranchRel_Code text = null, Customer_FName text = null, Customer_LName text = null,
  Customer_MarriageType tinyint = null, Customer_Country_Ref bigint = null, Customer_Religion_Ref bigint = null,
  Customer_Diploma_Ref bigint = null, Customer_BirthDay text = null, Customer_MarriageDate text = null,
  Customer_Active boolean = null, Teacher_HasClass boolean = null, Course_Department_Ref bigint = null,
  CourseTeacherRel_Course_Ref bigint = null, PageNo integer = null, RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($5 is null or $5 = '' or v.Customer_FName like '%' || $5 || '%')
    and ($6 is null or $6 = '' or v.Customer_LName like '%' || $6 || '%')
    and ($7 is null or v.Customer_MarriageType = $7)
    and ($8 is null or v.Customer_Country_Ref = $8)
    and ($9 is null or v.Customer_Religion_Ref = $9)
    and ($10 is null or v.Customer_Diploma_Ref = $10)
    and ($11 is null or $11 = '' or v.Customer_BirthDay::text = $11)
    and ($12 is null or $12 = '' or v.Customer_MarriageDate::text = $12)
    and ($13 is null or v.Customer_Active = $13)
  order by v.Customer_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;

create function SelectTodayBranchCustomerBirthday(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null,
  Customer_BirthDay timestamp = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($3 is null or v.Customer_BirthDay = $3)
  order by v.Customer_ID $$;

create function SelectAllPossibleTeacherForClass(Class_ID bigint = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  order by v.Customer_ID $$;

create function SelectAllPossibleTeacherForClassByTime(Class_ID bigint = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  order by v.Customer_ID $$;

create function CanDeleteBranchCustomer(CustomerBranchRel_ID bigint = null)
returns text language sql as $$ select ''::text $$;

-- Whether the customer is already the branch's (as a student or teacher, when the kind is given).
create function ExistsBranchCustomer(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Customer_Ref bigint = null,
  CustomerBranchRel_Kind tinyint = null)
returns boolean language sql as $$
  select exists (select 1 from Pub_CustomerBranchRel r
    where r.CustomerBranchRel_Branch_Ref = $1 and r.CustomerBranchRel_Customer_Ref = $2
      and ($3 is null or r.CustomerBranchRel_Kind = $3)) $$;
