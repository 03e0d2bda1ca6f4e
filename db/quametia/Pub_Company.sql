-- Pub_Company (QuameTia.Pub_Company).
create function UpdatePub_Company(Company_ID bigint = null, Company_Name text = null, Company_LName text = null, Company_Code text = null,
  Company_Phone text = null, Company_Fax text = null, Company_EconomicCode text = null, Company_EMail text = null,
  Company_Address text = null, Company_LAddress text = null, Company_WebSite text = null,
  Company_Province_Ref bigint = null, Company_City_Ref bigint = null, Company_About text = null,
  Company_Manager text = null, Company_Picture text = null, Company_Facebook text = null,
  Company_Twitter text = null, Company_Instagram text = null, Company_Telegram text = null,
  Company_Google text = null, Company_Aparat text = null, Company_Latitude float8 = null,
  Company_Longitude float8 = null, Company_MoneyUnit tinyint = null, Company_MaxRegDiscountPercent float8 = null,
  Company_MaxRegDiscountCount tinyint = null, Company_AssetSeparator text = null,
  Company_PasswordType tinyint = null, Company_DefaultPassword text = null,
  Company_TeacherPaymentPercent tinyint = null)
returns void language sql as $$
  update Pub_Company set Company_Name = $2, Company_LName = $3, Company_Code = $4, Company_Phone = $5, Company_Fax = $6,
    Company_EconomicCode = $7, Company_EMail = $8, Company_Address = $9, Company_LAddress = $10,
    Company_WebSite = $11, Company_Province_Ref = $12, Company_City_Ref = $13, Company_About = $14,
    Company_Manager = $15, Company_Picture = $16, Company_Facebook = $17, Company_Twitter = $18,
    Company_Instagram = $19, Company_Telegram = $20, Company_Google = $21, Company_Aparat = $22,
    Company_Latitude = $23, Company_Longitude = $24, Company_MoneyUnit = $25, Company_MaxRegDiscountPercent = $26,
    Company_MaxRegDiscountCount = $27, Company_AssetSeparator = $28, Company_PasswordType = $29,
    Company_DefaultPassword = $30, Company_TeacherPaymentPercent = $31
  where Company_ID = $1 $$;

create function Portal_SelectCustomerCompany(Customer_UserID uuid = null)
returns setof Pub_Company language sql as $$
  select * from Pub_Company v
  order by v.Company_ID $$;

-- The company the public site shows: this install's company.
create function Portal_GetCompany()
returns setof Pub_Company language sql as $$
  select * from Pub_Company order by Company_ID limit 1 $$;

-- The company's (or, given a branch, that branch's) branches, courses, teachers and students.
create function Portal_CompanyStatistic(Company_ID bigint, Branch_ID bigint = null)
returns table (BranchCount bigint, CourseCount bigint, TeacherCount bigint, StudentCount bigint) language sql as $$
  select (select count(*) from Pub_Branch b where b.Branch_Company_Ref = $1 and ($2 is null or b.Branch_ID = $2)),
    (select count(*) from Edu_Course_View c where c.CourseGroup_Company_Ref = $1 and ($2 is null or c.Course_Branch_Ref = $2)),
    (select count(distinct r.CustomerBranchRel_Customer_Ref) from Pub_CustomerBranchRel r join Pub_Branch b on b.Branch_ID = r.CustomerBranchRel_Branch_Ref
     where b.Branch_Company_Ref = $1 and ($2 is null or b.Branch_ID = $2) and r.CustomerBranchRel_Kind = 2),
    (select count(distinct r.CustomerBranchRel_Customer_Ref) from Pub_CustomerBranchRel r join Pub_Branch b on b.Branch_ID = r.CustomerBranchRel_Branch_Ref
     where b.Branch_Company_Ref = $1 and ($2 is null or b.Branch_ID = $2) and r.CustomerBranchRel_Kind = 1) $$;
