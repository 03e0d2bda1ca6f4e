-- SkyClassRoomUsers (QuameTia.SkyClassRoomUsers).
-- A room's Skyroom users: its Edu_OnlineClassUser rows with their Skyroom user, customer and student code in the class's branch.
create view SkyClassRoomUsers_View as
  select o.*, u.OnlineClassUser_ID, u.OnlineClassUser_OnlineClass_Ref, u.OnlineClassUser_SkyUser_Ref, u.OnlineClassUser_Access,
         s.SkyUser_ID, s.SkyUser_Customer_Ref, s.SkyUser_User_ID, s.SkyUser_Username, s.SkyUser_Password, s.SkyUser_Time_Usage,
         s.SkyUser_Time_Total, s.SkyUser_Expiry_Date, s.SkyUser_Create_Time, s.SkyUser_Update_Time,
         c.Customer_FName as ShyUser_FName, c.Customer_LName as ShyUser_LName, concat_ws(' ', c.Customer_FName, c.Customer_LName) as ShyUser_NickName,
         c.Customer_Email as ShyUser_Email, c.Customer_Sex::integer as ShyUser_Gender, null::integer as ShyUser_Status,
         null::integer as ShyUser_Time_Limit, false as ShyUser_Is_Public, r.CustomerBranchRel_Code as Student_Code
  from Edu_OnlineClassUser u
  join Edu_OnlineClass o on o.OnlineClass_ID = u.OnlineClassUser_OnlineClass_Ref
  join Pub_SkyUser s on s.SkyUser_ID = u.OnlineClassUser_SkyUser_Ref
  left join Pub_Customer c on c.Customer_ID = s.SkyUser_Customer_Ref
  left join Edu_Class k on k.Class_ID = o.OnlineClass_Class_Ref
  left join Pub_CustomerBranchRel r on r.CustomerBranchRel_Customer_Ref = c.Customer_ID and r.CustomerBranchRel_Branch_Ref = k.Class_Branch_Ref
                                   and r.CustomerBranchRel_Kind = 1;

create function SelectAllSkyClassRoomUsers(OnlineClass_ID bigint = null)
returns setof SkyClassRoomUsers_View language sql as $$
  select * from SkyClassRoomUsers_View v
  where ($1 is null or v.OnlineClass_ID = $1)
  order by v.OnlineClassUser_ID $$;

create function SelectAllClassRoomUsers(OnlineClass_ID bigint = null, SkyUser_Customer_Ref bigint = null, OnlineClass_Class_Ref bigint = null,
  OnlineClass_SkyRoom_ID bigint = null, SkyUser_User_ID bigint = null)
returns setof Edu_OnlineClass_View language sql as $$
  select * from Edu_OnlineClass_View v
  where ($1 is null or v.OnlineClass_ID = $1)
    and ($3 is null or v.OnlineClass_Class_Ref = $3)
    and ($4 is null or v.OnlineClass_SkyRoom_ID = $4)
  order by v.OnlineClass_ID $$;
