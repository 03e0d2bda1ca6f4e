-- Customer (QuameTia.Customer).
create function SelectAllCustomerCount(Customer_Company_Ref bigint = null, Keyword text = null, Customer_Active boolean = null,
  Customer_MarriageType tinyint = null, Customer_Sex tinyint = null, Customer_IsTeacher boolean = null,
  Customer_RFID text = null, CustomerOrgLevelRel_OrgLevel_Ref bigint = null)
returns integer language sql as $$
  -- What SelectAllCustomer lists.
  select count(*)::integer from SelectAllCustomer($1, $2, $3, $4, $5, $6, null, $7, $8) $$;

create function SelectAllCustomer(Customer_Company_Ref bigint = null, Keyword text = null, Customer_Active boolean = null,
  Customer_MarriageType tinyint = null, Customer_Sex tinyint = null, Customer_IsTeacher boolean = null,
  OrderColumn text = null, Customer_RFID text = null, CustomerOrgLevelRel_OrgLevel_Ref bigint = null,
  PageNo integer = null, RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  -- Each row carries the number of rows found (TotalCount), as the pager reads it.
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Pub_Customer_View v
  where ($1 is null or v.Customer_Company_Ref = $1)
    and ($2 is null or $2 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Customer_LFName, v.Customer_LLName, v.Customer_Father, v.Customer_Shsh, v.Customer_NCode) like '%' || $2 || '%')
    and ($3 is null or v.Customer_Active = $3)
    and ($4 is null or v.Customer_MarriageType = $4)
    and ($5 is null or v.Customer_Sex = $5)
    and ($6 is null or v.Customer_IsTeacher = $6)
    and ($8 is null or $8 = '' or v.Customer_RFID like '%' || $8 || '%')
    and ($9 is null or exists (select 1 from Pub_CustomerOrgLevelRel r where r.CustomerOrgLevelRel_Customer_Ref = v.Customer_ID
                               and r.CustomerOrgLevelRel_OrgLevel_Ref = $9))
  order by v.Customer_ID
  offset greatest(coalesce($10, 1) - 1, 0) * coalesce($11, 2147483647) limit $11 $$;


create function CanDeleteCustomer(Customer_ID bigint = null)
returns text language sql as $$
  select concat_ws(' - ', case when exists (select 1 from Acc_DocumentDtl where DocumentDtl_Customer_Ref = $1) then 'Acc_DocumentDtl' end,
    case when exists (select 1 from Adv_Contact where Contact_Customer_Ref = $1) then 'Adv_Contact' end,
    case when exists (select 1 from Adv_Contact where Contact_Follower_Ref = $1) then 'Adv_Contact' end,
    case when exists (select 1 from Adv_Contact where Contact_Reagent_Ref = $1) then 'Adv_Contact' end,
    case when exists (select 1 from Adv_Contact where Contact_Visitor_Ref = $1) then 'Adv_Contact' end,
    case when exists (select 1 from Adv_Contact where Contact_Supervisor_Ref = $1) then 'Adv_Contact' end,
    case when exists (select 1 from App_Attendance where Attendance_Customer_Ref = $1) then 'App_Attendance' end,
    case when exists (select 1 from Ast_UsePlace where UsePlace_Deliverer_Ref = $1) then 'Ast_UsePlace' end,
    case when exists (select 1 from Csh_Cash where Cash_Customer_Ref = $1) then 'Csh_Cash' end,
    case when exists (select 1 from Csh_CashDtl where CashDtl_Customer_Ref = $1) then 'Csh_CashDtl' end,
    case when exists (select 1 from Csh_Credit where Credit_Customer_Ref = $1) then 'Csh_Credit' end,
    case when exists (select 1 from Csh_OnlinePayment where OnlinePayment_Customer_Ref = $1) then 'Csh_OnlinePayment' end,
    case when exists (select 1 from Csh_Payment where Payment_Customer_Ref = $1) then 'Csh_Payment' end,
    case when exists (select 1 from Csh_PaymentDue where PaymentDue_Customer_Ref = $1) then 'Csh_PaymentDue' end,
    case when exists (select 1 from Edu_CertificateIssue where CertificateIssue_Customer_Ref = $1) then 'Edu_CertificateIssue' end,
    case when exists (select 1 from Edu_CertificateRequest where CertificateRequest_Student_Ref = $1) then 'Edu_CertificateRequest' end,
    case when exists (select 1 from Edu_ClassSessionTeacherRel where ClassSessionTeacherRel_Teacher_Ref = $1) then 'Edu_ClassSessionTeacherRel' end,
    case when exists (select 1 from Edu_ClassTeacherRel where ClassTeacherRel_Teacher_Ref = $1) then 'Edu_ClassTeacherRel' end,
    case when exists (select 1 from Edu_CourseStudentRel where CourseStudentRel_Customer_Ref = $1) then 'Edu_CourseStudentRel' end,
    case when exists (select 1 from Edu_CourseTeacherRel where CourseTeacherRel_Customer_Ref = $1) then 'Edu_CourseTeacherRel' end,
    case when exists (select 1 from Edu_FreeExamDtl where FreeExamDtl_Customer_Ref = $1) then 'Edu_FreeExamDtl' end,
    case when exists (select 1 from Edu_FreeExamDtl where FreeExamDtl_Supervisor_Ref = $1) then 'Edu_FreeExamDtl' end,
    case when exists (select 1 from Edu_FreeExamSession where FreeExamSession_Teacher_Ref = $1) then 'Edu_FreeExamSession' end,
    case when exists (select 1 from Edu_OrganizationClassRel where OrganizationClassRel_Organization_Ref = $1) then 'Edu_OrganizationClassRel' end,
    case when exists (select 1 from Edu_Registration where Registration_Student_Ref = $1) then 'Edu_Registration' end,
    case when exists (select 1 from Edu_WaitingList where WaitingList_Student_Ref = $1) then 'Edu_WaitingList' end,
    case when exists (select 1 from Exm_OnlineExamTake where OnlineExamTake_Customer_Ref = $1) then 'Exm_OnlineExamTake' end,
    case when exists (select 1 from Exm_Question where Question_Customer_Ref = $1) then 'Exm_Question' end,
    case when exists (select 1 from Pay_PersonelPayments where PersonelPayments_Customer_Ref = $1) then 'Pay_PersonelPayments' end,
    case when exists (select 1 from Pay_PersonelPremiumDtl where PersonelPremiumDtl_Customer_Ref = $1) then 'Pay_PersonelPremiumDtl' end,
    case when exists (select 1 from Pay_Statement where Statement_Customer_Ref = $1) then 'Pay_Statement' end,
    case when exists (select 1 from Pay_TeacherWork where TeacherWork_Teacher_Ref = $1) then 'Pay_TeacherWork' end,
    case when exists (select 1 from Por_PollAnswer where PollAnswer_Customer_Ref = $1) then 'Por_PollAnswer' end,
    case when exists (select 1 from Pub_AdobeConnectUser where AdobeConnectUser_Customer_Ref = $1) then 'Pub_AdobeConnectUser' end,
    case when exists (select 1 from Pub_Attachment where Attachment_Customer_Ref = $1) then 'Pub_Attachment' end,
    case when exists (select 1 from Pub_Branch where Branch_Customer_Ref = $1) then 'Pub_Branch' end,
    case when exists (select 1 from Pub_CallerID where CallerID_Customer_Ref = $1) then 'Pub_CallerID' end,
    case when exists (select 1 from Pub_CustomerBranchRel where CustomerBranchRel_Customer_Ref = $1) then 'Pub_CustomerBranchRel' end,
    case when exists (select 1 from Pub_CustomerBranchRel where CustomerBranchRel_Reagent_Ref = $1) then 'Pub_CustomerBranchRel' end,
    case when exists (select 1 from Pub_CustomerBranchRel where CustomerBranchRel_Visitor_Ref = $1) then 'Pub_CustomerBranchRel' end,
    case when exists (select 1 from Pub_CustomerBranchRel where CustomerBranchRel_Organization_Ref = $1) then 'Pub_CustomerBranchRel' end,
    case when exists (select 1 from Pub_CustomerDiscountRel where CustomerDiscountRel_Customer_Ref = $1) then 'Pub_CustomerDiscountRel' end,
    case when exists (select 1 from Pub_CustomerGradeRel where CustomerGradeRel_Teacher_Ref = $1) then 'Pub_CustomerGradeRel' end,
    case when exists (select 1 from Pub_CustomerOrgLevelRel where CustomerOrgLevelRel_Customer_Ref = $1) then 'Pub_CustomerOrgLevelRel' end,
    case when exists (select 1 from Pub_CustomerPhoneRel where CustomerPhoneRel_Customer_Ref = $1) then 'Pub_CustomerPhoneRel' end,
    case when exists (select 1 from Pub_CustomerTagRel where CustomerTagRel_Customer_Ref = $1) then 'Pub_CustomerTagRel' end,
    case when exists (select 1 from Pub_EducationHistory where EducationHistory_Customer_Ref = $1) then 'Pub_EducationHistory' end,
    case when exists (select 1 from Pub_SkyUser where SkyUser_Customer_Ref = $1) then 'Pub_SkyUser' end,
    case when exists (select 1 from Pub_User where User_Customer_Ref = $1) then 'Pub_User' end,
    case when exists (select 1 from Req_Request where Request_Customer_Ref = $1) then 'Req_Request' end,
    case when exists (select 1 from Str_Document where Document_Customer_Ref = $1) then 'Str_Document' end,
    case when exists (select 1 from Str_Order where Order_Customer_Ref = $1) then 'Str_Order' end,
    case when exists (select 1 from Edu_TeacherTime where TeacherTime_Teacher_Ref = $1) then 'Edu_TeacherTime' end) $$;
