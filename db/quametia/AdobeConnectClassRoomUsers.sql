-- AdobeConnectClassRoomUsers (QuameTia.AdobeConnectClassRoomUsers).
-- A room's Adobe Connect users: its Edu_OnlineClassUser rows with their Adobe Connect user and student code in the class's branch.
create view AdobeConnectClassRoomUsers_View as
  select o.*, u.OnlineClassUser_ID, u.OnlineClassUser_OnlineClass_Ref, u.OnlineClassUser_AdobeConnectUser_Ref, u.OnlineClassUser_Access,
         a.AdobeConnectUser_ID, a.AdobeConnectUser_Customer_Ref, a.AdobeConnectUser_UserID, a.AdobeConnectUser_Username,
         a.AdobeConnectUser_Password, a.AdobeConnectUser_FName, a.AdobeConnectUser_LName, a.AdobeConnectUser_CreateTime,
         a.AdobeConnectUser_LastUpdateTime, r.CustomerBranchRel_Code as Student_Code
  from Edu_OnlineClassUser u
  join Edu_OnlineClass o on o.OnlineClass_ID = u.OnlineClassUser_OnlineClass_Ref
  join Pub_AdobeConnectUser a on a.AdobeConnectUser_ID = u.OnlineClassUser_AdobeConnectUser_Ref
  left join Edu_Class k on k.Class_ID = o.OnlineClass_Class_Ref
  left join Pub_CustomerBranchRel r on r.CustomerBranchRel_Customer_Ref = a.AdobeConnectUser_Customer_Ref
                                   and r.CustomerBranchRel_Branch_Ref = k.Class_Branch_Ref and r.CustomerBranchRel_Kind = 1;

create function SelectAllAdobeConnectClassRoomUsers(OnlineClass_ID bigint = null)
returns setof AdobeConnectClassRoomUsers_View language sql as $$
  select * from AdobeConnectClassRoomUsers_View v
  where ($1 is null or v.OnlineClass_ID = $1)
  order by v.OnlineClassUser_ID $$;
