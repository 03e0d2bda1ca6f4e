-- Pub_User (QuameTia.Pub_User).
create function UpdatePub_User(User_ID bigint = null, User_Customer_Ref bigint = null, User_FName text = null, User_LName text = null,
  User_Phone text = null, User_Mobile text = null, User_Email text = null, User_EmailConfirmed boolean = null,
  User_MobileConfirmed boolean = null, User_IsMain boolean = null, User_UserID uuid = null,
  User_Permission text = null)
returns void language sql as $$
  update Pub_User set User_Customer_Ref = $2, User_FName = $3, User_LName = $4, User_Phone = $5, User_Mobile = $6, User_Email = $7,
    User_EmailConfirmed = $8, User_MobileConfirmed = $9, User_IsMain = $10, User_UserID = $11, User_Permission = $12
  where User_ID = $1 $$;

create function DeletePub_User(User_ID bigint = null)
returns void language sql as $$
  delete from Pub_User where User_ID = $1 $$;

create function CanDeleteUser(User_ID bigint = null)
returns text language sql as $$
  select concat_ws(' - ', case when exists (select 1 from Acc_Document where Document_User_Ref = $1) then 'Acc_Document' end,
    case when exists (select 1 from Adv_Contact where Contact_User_Ref = $1) then 'Adv_Contact' end,
    case when exists (select 1 from Adv_Follow where Follow_User_Ref = $1) then 'Adv_Follow' end,
    case when exists (select 1 from Csh_Cash where Cash_User_Ref = $1) then 'Csh_Cash' end,
    case when exists (select 1 from Csh_Credit where Credit_User_Ref = $1) then 'Csh_Credit' end,
    case when exists (select 1 from Edu_FreeExamDtl where FreeExamDtl_User_Ref = $1) then 'Edu_FreeExamDtl' end,
    case when exists (select 1 from Edu_Registration where Registration_User_Ref = $1) then 'Edu_Registration' end,
    case when exists (select 1 from Edu_Transfer where Transfer_User_Ref = $1) then 'Edu_Transfer' end,
    case when exists (select 1 from Pub_EmploymentConfirm where EmploymentConfirm_User_Ref = $1) then 'Pub_EmploymentConfirm' end,
    case when exists (select 1 from Pub_UserAccountRel where UserAccountRel_User_Ref = $1) then 'Pub_UserAccountRel' end,
    case when exists (select 1 from Pub_UserBranchRel where UserBranchRel_User_Ref = $1) then 'Pub_UserBranchRel' end,
    case when exists (select 1 from Pub_UserDepartmentRel where UserDepartmentRel_User_Ref = $1) then 'Pub_UserDepartmentRel' end,
    case when exists (select 1 from Pub_UserDiscountRel where UserDiscountRel_User_Ref = $1) then 'Pub_UserDiscountRel' end,
    case when exists (select 1 from Req_RequestTypeUserRel where RequestTypeUserRel_User_Ref = $1) then 'Req_RequestTypeUserRel' end,
    case when exists (select 1 from Req_Request where Request_CompletedUser_Ref = $1) then 'Req_Request' end,
    case when exists (select 1 from Req_RequestComment where RequestComment_User_Ref = $1) then 'Req_RequestComment' end,
    case when exists (select 1 from Str_Document where Document_User_Ref = $1) then 'Str_Document' end,
    case when exists (select 1 from Str_Order where Order_User_Ref = $1) then 'Str_Order' end) $$;

create function CanDeleteUserBranch(User_ID bigint = null, Branch_ID bigint = null)
returns text language sql as $$
  select concat_ws(' - ', case when exists (select 1 from Acc_Document where Document_User_Ref = $1) then 'Acc_Document' end,
    case when exists (select 1 from Adv_Contact where Contact_User_Ref = $1) then 'Adv_Contact' end,
    case when exists (select 1 from Adv_Follow where Follow_User_Ref = $1) then 'Adv_Follow' end,
    case when exists (select 1 from Csh_Cash where Cash_User_Ref = $1) then 'Csh_Cash' end,
    case when exists (select 1 from Csh_Credit where Credit_User_Ref = $1) then 'Csh_Credit' end,
    case when exists (select 1 from Edu_FreeExamDtl where FreeExamDtl_User_Ref = $1) then 'Edu_FreeExamDtl' end,
    case when exists (select 1 from Edu_Registration where Registration_User_Ref = $1) then 'Edu_Registration' end,
    case when exists (select 1 from Edu_Transfer where Transfer_User_Ref = $1) then 'Edu_Transfer' end,
    case when exists (select 1 from Pub_EmploymentConfirm where EmploymentConfirm_User_Ref = $1) then 'Pub_EmploymentConfirm' end,
    case when exists (select 1 from Req_Request where Request_CompletedUser_Ref = $1) then 'Req_Request' end,
    case when exists (select 1 from Req_RequestComment where RequestComment_User_Ref = $1) then 'Req_RequestComment' end,
    case when exists (select 1 from Str_Document where Document_User_Ref = $1) then 'Str_Document' end,
    case when exists (select 1 from Str_Order where Order_User_Ref = $1) then 'Str_Order' end) $$;
