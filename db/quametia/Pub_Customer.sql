-- Pub_Customer (QuameTia.Pub_Customer).
create view Pub_Customer_View as
  select t.*, j1.Company_Name, j1.Company_LName, j2.Job_Name, j3.Diploma_Name, j4.Education_Name,
         null::timestamp as Assessment_AssessmentDate, null::bigint as Assessment_Course_Ref,
         null::bigint as Assessment_Supervisor_Ref, null::text as Course_Name, null::text as Course_LName,
         null::text as Supervisor_FName, null::text as Supervisor_LName, null::text as AttachmentType_Name,
         null::text as Branch_Name, null::text as Customer_Phone, null::text as Customer_Mobile,
         null::tinyint as CustomerBranchRel_Kind, null::text as CustomerBranchRel_Code,
         null::text as CustomerGroup_Name, null::bigint as CustomerBranchRel_AccCode,
         null::boolean as CustomerBranchRel_Ok, null::boolean as CustomerBranchRel_FromWeb,
         null::bigint as CustomerGroup_ID, null::bigint as CustomerGroup_Parent_Ref,
         null::bigint as CustomerBranchRel_ID, null::bigint as CustomerBranchRel_Customer_Ref,
         null::bigint as CustomerBranchRel_Branch_Ref, null::bigint as CustomerBranchRel_CustomerGroup_Ref,
         null::bigint as CustomerBranchRel_Organization_Ref, null::bigint as CustomerBranchRel_Reagent_Ref,
         null::bigint as CustomerBranchRel_Visitor_Ref, null::bigint as CustomerBranchRel_MarketingType_Ref,
         null::text as Branch_LName, null::text as Reagent_FName, null::text as Reagent_LName,
         null::text as Visitor_FName, null::text as Visitor_LName, null::text as MarketingType_Name,
         null::integer as TotalCount, null::integer as Course_Duration, null::integer as Class_Duration,
         null::integer as ClassSessionHeldHours, null::float8 as Final_Score, null::text as Exam_Name,
         null::text as Exam_LName, null::text as FreeExam_Name, null::numeric as Status_Debt,
         null::numeric as Status_Demand, null::numeric as Status_Remain, null::bigint as Status_Customer_Ref,
         null::text as Customer_FatherPhone, null::text as Customer_MotherMobile
  from Pub_Customer t
  left join Pub_Company j1 on j1.Company_ID = t.Customer_Company_Ref
  left join Pub_Job j2 on j2.Job_ID = t.Customer_Job_Ref
  left join Pub_Diploma j3 on j3.Diploma_ID = t.Customer_Diploma_Ref
  left join Pub_Education j4 on j4.Education_ID = t.Customer_Education_Ref;

create function DeletePub_Customer(Customer_ID bigint = null)
returns void language sql as $$
  delete from Pub_Customer where Customer_ID = $1 $$;

create function UpdatePub_Customer(Customer_ID bigint = null, Customer_Company_Ref bigint = null, Customer_Country_Ref bigint = null,
  Customer_Religion_Ref bigint = null, Customer_Province_Ref bigint = null, Customer_City_Ref bigint = null,
  Customer_Education_Ref bigint = null, Customer_Job_Ref bigint = null, Customer_Diploma_Ref bigint = null,
  Customer_FName text = null, Customer_LName text = null, Customer_LFName text = null, Customer_LLName text = null,
  Customer_Father text = null, Customer_Shsh text = null, Customer_SerialSh text = null, Customer_NCode text = null,
  Customer_BirthDay timestamp = null, Customer_BirthLocation text = null, Customer_ExportFrom text = null,
  Customer_Sex tinyint = null, Customer_PostalCode text = null, Customer_Address text = null,
  Customer_MarriageType tinyint = null, Customer_Email text = null, Customer_UserID uuid = null,
  Customer_IsCompany boolean = null, Customer_IsTeacher boolean = null, Customer_Active boolean = null,
  Customer_RFID text = null, Customer_JobPlaceName text = null, Customer_JobPlaceType text = null,
  Customer_JobUnit text = null, Customer_JobDeanery text = null, Customer_JobHistory text = null,
  Customer_JobPhone text = null, Customer_JobEmail text = null, Customer_JobAddress text = null,
  Customer_Education_Status tinyint = null, Customer_DiplomaYear text = null, Customer_University text = null,
  Customer_Average text = null, Customer_Description text = null, Customer_MarriageDate timestamp = null,
  Customer_Picture text = null, Customer_Barcode text = null, Customer_CompanyType tinyint = null,
  Customer_Bank text = null, Customer_AccountNo text = null, Customer_CardNo text = null, Customer_Sheba text = null,
  Customer_InsuranceNo text = null, Customer_Children tinyint = null)
returns void language sql as $$
  update Pub_Customer set Customer_Company_Ref = $2, Customer_Country_Ref = $3, Customer_Religion_Ref = $4, Customer_Province_Ref = $5,
    Customer_City_Ref = $6, Customer_Education_Ref = $7, Customer_Job_Ref = $8, Customer_Diploma_Ref = $9,
    Customer_FName = $10, Customer_LName = $11, Customer_LFName = $12, Customer_LLName = $13, Customer_Father = $14,
    Customer_Shsh = $15, Customer_SerialSh = $16, Customer_NCode = $17, Customer_BirthDay = $18,
    Customer_BirthLocation = $19, Customer_ExportFrom = $20, Customer_Sex = $21, Customer_PostalCode = $22,
    Customer_Address = $23, Customer_MarriageType = $24, Customer_Email = $25, Customer_UserID = $26,
    Customer_IsCompany = $27, Customer_IsTeacher = $28, Customer_Active = $29, Customer_RFID = $30,
    Customer_JobPlaceName = $31, Customer_JobPlaceType = $32, Customer_JobUnit = $33, Customer_JobDeanery = $34,
    Customer_JobHistory = $35, Customer_JobPhone = $36, Customer_JobEmail = $37, Customer_JobAddress = $38,
    Customer_Education_Status = $39, Customer_DiplomaYear = $40, Customer_University = $41, Customer_Average = $42,
    Customer_Description = $43, Customer_MarriageDate = $44, Customer_Picture = $45, Customer_Barcode = $46,
    Customer_CompanyType = $47, Customer_Bank = $48, Customer_AccountNo = $49, Customer_CardNo = $50,
    Customer_Sheba = $51, Customer_InsuranceNo = $52, Customer_Children = $53
  where Customer_ID = $1 $$;

-- Another customer of the company holds the national code.
create function ExistsCustomerNCode(Customer_Company_Ref bigint = null, Customer_NCode text = null, Customer_ID bigint = null)
returns boolean language sql as $$
  select exists (select 1 from Pub_Customer c where c.Customer_Company_Ref = $1 and c.Customer_NCode = $2
                 and c.Customer_ID <> coalesce($3, 0)) $$;

-- The sign-in account is no one's any more: no customer and no company user holds it.
create function CanDeleteAspnetUser(UserID uuid = null)
returns boolean language sql as $$
  select not exists (select 1 from Pub_Customer c where c.Customer_UserID = $1)
     and not exists (select 1 from Pub_User u where u.User_UserID = $1) $$;

-- The name of another customer of the company that holds the RFID ('' when none does).
create function ExistsCustomerRFID(Customer_Company_Ref bigint = null, Customer_RFID text = null, Customer_ID bigint = null)
returns text language sql as $$
  select coalesce((select concat_ws(' ', c.Customer_FName, c.Customer_LName) from Pub_Customer c
                   where c.Customer_Company_Ref = $1 and c.Customer_RFID = $2 and c.Customer_ID <> coalesce($3, 0)
                   limit 1), '') $$;
