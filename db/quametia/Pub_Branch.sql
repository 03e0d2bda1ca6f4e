-- Pub_Branch (QuameTia.Pub_Branch).
create view Pub_Branch_View as
  select t.*, j1.Customer_ID, j2.City_Name, j3.Company_ID, null::integer as RowNumber, null::numeric as Status_Debt,
         null::numeric as Status_Demand, null::numeric as Status_Remain, null::timestamp as Status_Date,
         null::bigint as Status_Number, null::bigint as Status_Customer_Ref, null::text as Status_Title,
         null::text as Status_Description, null::numeric as Status_Fee, null::integer as Status_Count
  from Pub_Branch t
  left join Pub_Customer j1 on j1.Customer_ID = t.Branch_Customer_Ref
  left join Pub_City j2 on j2.City_ID = t.Branch_City_Ref
  left join Pub_Company j3 on j3.Company_ID = t.Branch_Company_Ref;

create function DeletePub_Branch(Branch_ID bigint = null)
returns void language sql as $$
  delete from Pub_CustomerGroup where CustomerGroup_Branch_Ref = $1 and CustomerGroup_Kind in (1, 2, 3);
  delete from Adv_ContactStatus where ContactStatus_Branch_Ref = $1 and ContactStatus_Type in (5, 8);
  delete from Pub_Branch where Branch_ID = $1 $$;

-- A new branch's rows that its pages look up by kind or type and no page makes: the customer groups of its students (1),
-- teachers (2) and callers (3), and the contact statuses of an advice set (5) and cancelled (8). DeletePub_Branch and
-- CanDeleteBranch leave them out of the branch's uses.
create function InsertBranchDefaults(Branch_ID bigint = null, User_ID bigint = null)
returns void language sql as $$
  insert into Pub_CustomerGroup (CustomerGroup_Company_Ref, CustomerGroup_Branch_Ref, CustomerGroup_Name, CustomerGroup_Kind)
    select b.Branch_Company_Ref, b.Branch_ID, g.name, g.kind
    from Pub_Branch b, (values ('زبان آموزان', 1), ('مدرسین', 2), ('مشتریان', 3)) g(name, kind) where b.Branch_ID = $1;
  insert into Adv_ContactStatus (ContactStatus_Company_Ref, ContactStatus_Branch_Ref, ContactStatus_Name, ContactStatus_Type, ContactStatus_Archive)
    select b.Branch_Company_Ref, b.Branch_ID, s.name, s.type, false
    from Pub_Branch b, (values ('تعیین وقت مشاوره', 5), ('لغو مشاوره', 8)) s(name, type) where b.Branch_ID = $1 $$;

create function UpdatePub_Branch(Branch_ID bigint = null, Branch_Province_Ref bigint = null, Branch_City_Ref bigint = null, Branch_Code text = null,
  Branch_Name text = null, Branch_LName text = null, Branch_Phone text = null, Branch_Fax text = null,
  Branch_Address text = null, Branch_LAddress text = null, Branch_EMail text = null, Branch_PostalCode text = null,
  Branch_About text = null, Branch_Manager text = null, Branch_PaymentLaw text = null,
  Branch_DeciplinLaw text = null, Branch_AttendLaw text = null, Branch_ScoreLaw text = null,
  Branch_WebSite text = null, Branch_Logo text = null, Branch_Tax integer = null, Branch_ForceTax integer = null,
  Branch_DueDeadline integer = null, Branch_DuePenalty numeric = null, Branch_Rounding numeric = null,
  Branch_SmsDomain text = null, Branch_SmsDomainParam text = null, Branch_SmsFrom text = null,
  Branch_SmsFromParam text = null, Branch_SmsOtherParams text = null, Branch_SmsPassword text = null,
  Branch_SmsPasswordParam text = null, Branch_SmsTextParam text = null, Branch_SmsToParam text = null,
  Branch_SmsUrl text = null, Branch_SmsUserName text = null, Branch_SmsUserNameParam text = null,
  Branch_CheckRegistrationDebt boolean = null, Branch_CheckRegistrationPrerequisite boolean = null,
  Branch_CheckRegistrationConflict boolean = null, Branch_CheckRegistrationWaitingList boolean = null,
  Branch_CheckDuplicateChequeNumber boolean = null, Branch_Facebook text = null, Branch_Twitter text = null,
  Branch_Instagram text = null, Branch_Telegram text = null, Branch_Google text = null, Branch_Aparat text = null,
  Branch_Latitude float8 = null, Branch_Longitude float8 = null, Branch_Radius float8 = null,
  Branch_SkyroomUrl text = null, Branch_SkyroomAPI text = null, Branch_MaxUploadSize integer = null,
  Branch_IncludeDiscountInTeacherWork boolean = null, Branch_AdminSms boolean = null, Branch_AdminMobile text = null,
  Branch_AdminEmail text = null, Branch_AdminSmsTime text = null, Branch_IncHolidayTeacherPayment integer = null,
  Branch_IncOutTeacherPayment integer = null, Branch_PersonelPaymentLocked boolean = null,
  Branch_PersonelPaymentStartDay tinyint = null, Branch_MaxRegInTerm tinyint = null,
  Branch_WaitingListMinPayment tinyint = null, Branch_AttendanceBeforSessionHeld boolean = null,
  Branch_CheckClassSessionConflict boolean = null, Branch_CheckWaitingListDebt boolean = null,
  Branch_OnlineClassPreventDebtor boolean = null, Branch_AC_ServiceURL text = null, Branch_AC_NetDomain text = null,
  Branch_AC_NetUser text = null, Branch_AC_NetPassword text = null, Branch_AC_ProxyDomain text = null,
  Branch_AC_ProxyPassword text = null, Branch_AC_ProxyUrl text = null, Branch_AC_ProxyUser text = null,
  Branch_AC_UserGroupID text = null, Branch_AC_MeetingFolderID text = null, Branch_AC_UseLatinName boolean = null,
  Branch_BBB_URL text = null, Branch_BBB_SecKey text = null)
returns void language sql as $$
  update Pub_Branch set Branch_Province_Ref = $2, Branch_City_Ref = $3, Branch_Code = $4, Branch_Name = $5, Branch_LName = $6,
    Branch_Phone = $7, Branch_Fax = $8, Branch_Address = $9, Branch_LAddress = $10, Branch_EMail = $11,
    Branch_PostalCode = $12, Branch_About = $13, Branch_Manager = $14, Branch_PaymentLaw = $15,
    Branch_DeciplinLaw = $16, Branch_AttendLaw = $17, Branch_ScoreLaw = $18, Branch_WebSite = $19, Branch_Logo = $20,
    Branch_Tax = $21, Branch_ForceTax = $22, Branch_DueDeadline = $23, Branch_DuePenalty = $24,
    Branch_Rounding = $25, Branch_SmsDomain = $26, Branch_SmsDomainParam = $27, Branch_SmsFrom = $28,
    Branch_SmsFromParam = $29, Branch_SmsOtherParams = $30, Branch_SmsPassword = $31, Branch_SmsPasswordParam = $32,
    Branch_SmsTextParam = $33, Branch_SmsToParam = $34, Branch_SmsUrl = $35, Branch_SmsUserName = $36,
    Branch_SmsUserNameParam = $37, Branch_CheckRegistrationDebt = $38, Branch_CheckRegistrationPrerequisite = $39,
    Branch_CheckRegistrationConflict = $40, Branch_CheckRegistrationWaitingList = $41,
    Branch_CheckDuplicateChequeNumber = $42, Branch_Facebook = $43, Branch_Twitter = $44, Branch_Instagram = $45,
    Branch_Telegram = $46, Branch_Google = $47, Branch_Aparat = $48, Branch_Latitude = $49, Branch_Longitude = $50,
    Branch_Radius = $51, Branch_SkyroomUrl = $52, Branch_SkyroomAPI = $53, Branch_MaxUploadSize = $54,
    Branch_IncludeDiscountInTeacherWork = $55, Branch_AdminSms = $56, Branch_AdminMobile = $57,
    Branch_AdminEmail = $58, Branch_AdminSmsTime = $59, Branch_IncHolidayTeacherPayment = $60,
    Branch_IncOutTeacherPayment = $61, Branch_PersonelPaymentLocked = $62, Branch_PersonelPaymentStartDay = $63,
    Branch_MaxRegInTerm = $64, Branch_WaitingListMinPayment = $65, Branch_AttendanceBeforSessionHeld = $66,
    Branch_CheckClassSessionConflict = $67, Branch_CheckWaitingListDebt = $68, Branch_OnlineClassPreventDebtor = $69,
    Branch_AC_ServiceURL = $70, Branch_AC_NetDomain = $71, Branch_AC_NetUser = $72, Branch_AC_NetPassword = $73,
    Branch_AC_ProxyDomain = $74, Branch_AC_ProxyPassword = $75, Branch_AC_ProxyUrl = $76, Branch_AC_ProxyUser = $77,
    Branch_AC_UserGroupID = $78, Branch_AC_MeetingFolderID = $79, Branch_AC_UseLatinName = $80, Branch_BBB_URL = $81,
    Branch_BBB_SecKey = $82
  where Branch_ID = $1 $$;

create function SelectAllPub_Branch(PageNo integer = null, RowCount integer = null, Branch_Company_Ref bigint = null)
returns setof Pub_Branch_View language sql as $$
  select * from Pub_Branch_View v
  where ($3 is null or v.Branch_Company_Ref = $3)
  order by v.Branch_ID
  offset greatest(coalesce($1, 1) - 1, 0) * coalesce($2, 2147483647) limit $2 $$;

create function SelectAllPub_BranchCount(Branch_Company_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from Pub_Branch_View v
  where ($1 is null or v.Branch_Company_Ref = $1) $$;

create function SelectUser_Branches(UserName text = null)
returns setof Pub_Branch_View language sql as $$
  select * from Pub_Branch_View v
  order by v.Branch_ID $$;

create function SelectUser_BranchesSummary(UserName text = null)
returns setof Pub_Branch_View language sql as $$
  select * from Pub_Branch_View v
  order by v.Branch_ID $$;

-- The company's default branch (Branch_IsDefault), else its first.
create function SelectPub_BranchDefault(Company_ID bigint = null)
returns setof Pub_Branch_View language sql as $$
  select * from Pub_Branch_View v
  where v.Branch_Company_Ref = $1
  order by v.Branch_IsDefault is true desc, v.Branch_ID limit 1 $$;


create function CanDeleteBranch(Branch_ID bigint = null)
returns text language sql as $$
  select concat_ws(' - ', case when exists (select 1 from Acc_Coding where Coding_Branch_Ref = $1) then 'Acc_Coding' end,
    case when exists (select 1 from Acc_CustomerGroupCoding where CustomerGroupCoding_Branch_Ref = $1) then 'Acc_CustomerGroupCoding' end,
    case when exists (select 1 from Acc_CustomerGroupTafsilyGroup where CustomerGroupTafsilyGroup_Branch_Ref = $1) then 'Acc_CustomerGroupTafsilyGroup' end,
    case when exists (select 1 from Acc_Document where Document_Branch_Ref = $1) then 'Acc_Document' end,
    case when exists (select 1 from Acc_Relation where Relation_Branch_Ref = $1) then 'Acc_Relation' end,
    case when exists (select 1 from Acc_Tafsily where Tafsily_Branch_Ref = $1) then 'Acc_Tafsily' end,
    case when exists (select 1 from Acc_TafsilyGroup where TafsilyGroup_Branch_Ref = $1) then 'Acc_TafsilyGroup' end,
    case when exists (select 1 from Adv_Contact where Contact_Branch_Ref = $1) then 'Adv_Contact' end,
    case when exists (select 1 from Adv_ContactStatus where ContactStatus_Branch_Ref = $1 and ContactStatus_Type not in (5, 8)) then 'Adv_ContactStatus' end,
    case when exists (select 1 from App_Attendance where Attendance_Branch_Ref = $1) then 'App_Attendance' end,
    case when exists (select 1 from Ast_AssetCoding where AssetCoding_Branch_Ref = $1) then 'Ast_AssetCoding' end,
    case when exists (select 1 from Ast_CodingImage where CodingImage_Branch_Ref = $1) then 'Ast_CodingImage' end,
    case when exists (select 1 from Ast_Placement where Placement_Branch_Ref = $1) then 'Ast_Placement' end,
    case when exists (select 1 from Ast_Properties where Properties_Branch_Ref = $1) then 'Ast_Properties' end,
    case when exists (select 1 from Csh_Account where Account_Branch_Ref = $1) then 'Csh_Account' end,
    case when exists (select 1 from Csh_Bank where Bank_Branch_Ref = $1) then 'Csh_Bank' end,
    case when exists (select 1 from Csh_Cash where Cash_Branch_Ref = $1) then 'Csh_Cash' end,
    case when exists (select 1 from Csh_Credit where Credit_Branch_Ref = $1) then 'Csh_Credit' end,
    case when exists (select 1 from Csh_Gateway where Gateway_Branch_Ref = $1) then 'Csh_Gateway' end,
    case when exists (select 1 from Csh_OnlinePayment where OnlinePayment_Branch_Ref = $1) then 'Csh_OnlinePayment' end,
    case when exists (select 1 from Csh_Payment where Payment_Branch_Ref = $1) then 'Csh_Payment' end,
    case when exists (select 1 from Edu_BranchCourseAccessRel where BranchCourseAccessRel_Branch_Ref = $1) then 'Edu_BranchCourseAccessRel' end,
    case when exists (select 1 from Edu_Certificate where Certificate_Branch_Ref = $1) then 'Edu_Certificate' end,
    case when exists (select 1 from Edu_CertificateIssue where CertificateIssue_Branch_Ref = $1) then 'Edu_CertificateIssue' end,
    case when exists (select 1 from Edu_CertificateRequest where CertificateRequest_Branch_Ref = $1) then 'Edu_CertificateRequest' end,
    case when exists (select 1 from Edu_Class where Class_Branch_Ref = $1) then 'Edu_Class' end,
    case when exists (select 1 from Edu_ClassType where ClassType_Branch_Ref = $1) then 'Edu_ClassType' end,
    case when exists (select 1 from Edu_Course where Course_Branch_Ref = $1) then 'Edu_Course' end,
    case when exists (select 1 from Edu_CourseClassTypeRel where CourseClassTypeRel_Branch_Ref = $1) then 'Edu_CourseClassTypeRel' end,
    case when exists (select 1 from Edu_CourseGroup where CourseGroup_Branch_Ref = $1) then 'Edu_CourseGroup' end,
    case when exists (select 1 from Edu_CourseStuffRel where CourseStuffRel_Branch_Ref = $1) then 'Edu_CourseStuffRel' end,
    case when exists (select 1 from Edu_CourseTeacherClassTypeRel where CourseTeacherClassTypeRel_Branch_Ref = $1) then 'Edu_CourseTeacherClassTypeRel' end,
    case when exists (select 1 from Edu_CourseTeacherRel where CourseTeacherRel_Branch_Ref = $1) then 'Edu_CourseTeacherRel' end,
    case when exists (select 1 from Edu_Exam where Exam_Branch_Ref = $1) then 'Edu_Exam' end,
    case when exists (select 1 from Edu_ExamDepartmentRel where ExamDepartmentRel_Branch_Ref = $1) then 'Edu_ExamDepartmentRel' end,
    case when exists (select 1 from Edu_File where File_Branch_Ref = $1) then 'Edu_File' end,
    case when exists (select 1 from Edu_FreeExam where FreeExam_Branch_Ref = $1) then 'Edu_FreeExam' end,
    case when exists (select 1 from Edu_Term where Term_Branch_Ref = $1) then 'Edu_Term' end,
    case when exists (select 1 from Edu_TermDepartmentRel where TermDepartmentRel_Branch_Ref = $1) then 'Edu_TermDepartmentRel' end,
    case when exists (select 1 from Edu_WaitingList where WaitingList_Branch_Ref = $1) then 'Edu_WaitingList' end,
    case when exists (select 1 from Exm_OnlineExam where OnlineExam_Branch_Ref = $1) then 'Exm_OnlineExam' end,
    case when exists (select 1 from Exm_OnlineExamTake where OnlineExamTake_Branch_Ref = $1) then 'Exm_OnlineExamTake' end,
    case when exists (select 1 from Exm_Question where Question_Branch_Ref = $1) then 'Exm_Question' end,
    case when exists (select 1 from Exm_QuestionCategory where QuestionCategory_Branch_Ref = $1) then 'Exm_QuestionCategory' end,
    case when exists (select 1 from Pay_PersonelPremium where PersonelPremium_Branch_Ref = $1) then 'Pay_PersonelPremium' end,
    case when exists (select 1 from Pay_PremiumType where PremiumType_Branch_Ref = $1) then 'Pay_PremiumType' end,
    case when exists (select 1 from Pay_Statement where Statement_Branch_Ref = $1) then 'Pay_Statement' end,
    case when exists (select 1 from Por_Album where Album_Branch_Ref = $1) then 'Por_Album' end,
    case when exists (select 1 from Por_BasketDtl where BasketDtl_Branch_Ref = $1) then 'Por_BasketDtl' end,
    case when exists (select 1 from Por_Contact where Contact_Branch_Ref = $1) then 'Por_Contact' end,
    case when exists (select 1 from Por_CourseGroupType where CourseGroupType_Branch_Ref = $1) then 'Por_CourseGroupType' end,
    case when exists (select 1 from Por_DefaultTerm where DefaultTerm_Branch_Ref = $1) then 'Por_DefaultTerm' end,
    case when exists (select 1 from Por_DownloadGroup where DownloadGroup_Branch_Ref = $1) then 'Por_DownloadGroup' end,
    case when exists (select 1 from Por_EduCalendar where EduCalendar_Branch_Ref = $1) then 'Por_EduCalendar' end,
    case when exists (select 1 from Por_Employment where Employment_Branch_Ref = $1) then 'Por_Employment' end,
    case when exists (select 1 from Por_Faq where Faq_Branch_Ref = $1) then 'Por_Faq' end,
    case when exists (select 1 from Por_FreeExamSetting where FreeExamSetting_Branch_Ref = $1) then 'Por_FreeExamSetting' end,
    case when exists (select 1 from Por_FreeExamTerm where FreeExamTerm_Branch_Ref = $1) then 'Por_FreeExamTerm' end,
    case when exists (select 1 from Por_News where News_Branch_Ref = $1) then 'Por_News' end,
    case when exists (select 1 from Por_Page where Page_Branch_Ref = $1) then 'Por_Page' end,
    case when exists (select 1 from Por_Poll where Poll_Branch_Ref = $1) then 'Por_Poll' end,
    case when exists (select 1 from Por_PollAnswer where PollAnswer_Branch_Ref = $1) then 'Por_PollAnswer' end,
    case when exists (select 1 from Por_QuestionGroup where QuestionGroup_Branch_Ref = $1) then 'Por_QuestionGroup' end,
    case when exists (select 1 from Por_RegSetting where RegSetting_Branch_Ref = $1) then 'Por_RegSetting' end,
    case when exists (select 1 from Por_RegistrationTerm where RegistrationTerm_Branch_Ref = $1) then 'Por_RegistrationTerm' end,
    case when exists (select 1 from Por_Slider where Slider_Branch_Ref = $1) then 'Por_Slider' end,
    case when exists (select 1 from Por_WaitSetting where WaitSetting_Branch_Ref = $1) then 'Por_WaitSetting' end,
    case when exists (select 1 from Por_WaitingTerm where WaitingTerm_Branch_Ref = $1) then 'Por_WaitingTerm' end,
    case when exists (select 1 from Pub_Access where Access_Branch_Ref = $1) then 'Pub_Access' end,
    case when exists (select 1 from Pub_CallerID where CallerID_Branch_Ref = $1) then 'Pub_CallerID' end,
    case when exists (select 1 from Pub_CustomerBranchRel where CustomerBranchRel_Branch_Ref = $1) then 'Pub_CustomerBranchRel' end,
    case when exists (select 1 from Pub_CustomerDiscountRel where CustomerDiscountRel_Branch_Ref = $1) then 'Pub_CustomerDiscountRel' end,
    case when exists (select 1 from Pub_CustomerGroup where CustomerGroup_Branch_Ref = $1 and CustomerGroup_Kind not in (1, 2, 3)) then 'Pub_CustomerGroup' end,
    case when exists (select 1 from Pub_CustomerOrgLevelRel where CustomerOrgLevelRel_Branch_Ref = $1) then 'Pub_CustomerOrgLevelRel' end,
    case when exists (select 1 from Pub_Department where Department_Branch_Ref = $1) then 'Pub_Department' end,
    case when exists (select 1 from Pub_Description where Description_Branch_Ref = $1) then 'Pub_Description' end,
    case when exists (select 1 from Pub_DiscountType where DiscountType_Branch_Ref = $1) then 'Pub_DiscountType' end,
    case when exists (select 1 from Pub_MessageUser where MessageUser_Branch_Ref = $1) then 'Pub_MessageUser' end,
    case when exists (select 1 from Pub_Report where Report_Branch_Ref = $1) then 'Pub_Report' end,
    case when exists (select 1 from Pub_Room where Room_Branch_Ref = $1) then 'Pub_Room' end,
    case when exists (select 1 from Pub_Tag where Tag_Branch_Ref = $1) then 'Pub_Tag' end,
    case when exists (select 1 from Pub_UserAccountRel where UserAccountRel_Branch_Ref = $1) then 'Pub_UserAccountRel' end,
    case when exists (select 1 from Pub_UserBranchRel where UserBranchRel_Branch_Ref = $1) then 'Pub_UserBranchRel' end,
    case when exists (select 1 from Pub_UserDepartmentRel where UserDepartmentRel_Branch_Ref = $1) then 'Pub_UserDepartmentRel' end,
    case when exists (select 1 from Pub_UserDiscountRel where UserDiscountRel_Branch_Ref = $1) then 'Pub_UserDiscountRel' end,
    case when exists (select 1 from Pub_Holiday where Holiday_Branch_Ref = $1) then 'Pub_Holiday' end,
    case when exists (select 1 from Pub_MarketingType where MarketingType_Branch_Ref = $1) then 'Pub_MarketingType' end,
    case when exists (select 1 from Req_RequestTypeUserRel where RequestTypeUserRel_Branch_Ref = $1) then 'Req_RequestTypeUserRel' end,
    case when exists (select 1 from Req_Request where Request_Branch_Ref = $1) then 'Req_Request' end,
    case when exists (select 1 from Sms_Template where Template_Branch_Ref = $1) then 'Sms_Template' end,
    case when exists (select 1 from Str_Document where Document_Branch_Ref = $1) then 'Str_Document' end,
    case when exists (select 1 from Str_Storage where Storage_Branch_Ref = $1) then 'Str_Storage' end,
    case when exists (select 1 from Str_Stuff where Stuff_Branch_Ref = $1) then 'Str_Stuff' end,
    case when exists (select 1 from Str_StuffGroup where StuffGroup_Branch_Ref = $1) then 'Str_StuffGroup' end,
    case when exists (select 1 from Str_Order where Order_Branch_Ref = $1) then 'Str_Order' end,
    case when exists (select 1 from Pub_ChargePlace where ChargePlace_Branch_Ref = $1) then 'Pub_ChargePlace' end) $$;

-- The branch's registrations (in its classes), the courses it offers, its teachers and its students.
create function Portal_BranchStatistic(Branch_ID bigint)
returns table (RegisterCount bigint, CourseCount bigint, TeacherCount bigint, StudentCount bigint) language sql as $$
  select (select count(*) from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref where c.Class_Branch_Ref = $1),
    (select count(*) from Edu_BranchCourseAccessRel a where a.BranchCourseAccessRel_Branch_Ref = $1),
    (select count(*) from Pub_CustomerBranchRel r where r.CustomerBranchRel_Branch_Ref = $1 and r.CustomerBranchRel_Kind = 2),
    (select count(*) from Pub_CustomerBranchRel r where r.CustomerBranchRel_Branch_Ref = $1 and r.CustomerBranchRel_Kind = 1) $$;
