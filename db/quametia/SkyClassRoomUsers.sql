-- SkyClassRoomUsers (QuameTia.SkyClassRoomUsers).
create function SelectAllSkyClassRoomUsers(OnlineClass_ID bigint = null)
returns setof Edu_OnlineClass_View language sql as $$
  select * from Edu_OnlineClass_View v
  where ($1 is null or v.OnlineClass_ID = $1)
  order by v.OnlineClass_ID $$;

create function SelectAllClassRoomUsers(OnlineClass_ID bigint = null, SkyUser_Customer_Ref bigint = null, OnlineClass_Class_Ref bigint = null,
  OnlineClass_SkyRoom_ID bigint = null, SkyUser_User_ID bigint = null)
returns setof Edu_OnlineClass_View language sql as $$
  select * from Edu_OnlineClass_View v
  where ($1 is null or v.OnlineClass_ID = $1)
    and ($3 is null or v.OnlineClass_Class_Ref = $3)
    and ($4 is null or v.OnlineClass_SkyRoom_ID = $4)
  order by v.OnlineClass_ID $$;
