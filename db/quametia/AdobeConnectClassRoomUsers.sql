-- AdobeConnectClassRoomUsers (QuameTia.AdobeConnectClassRoomUsers).
create function SelectAllAdobeConnectClassRoomUsers(OnlineClass_ID bigint = null)
returns setof Edu_OnlineClass_View language sql as $$
  select * from Edu_OnlineClass_View v
  where ($1 is null or v.OnlineClass_ID = $1)
  order by v.OnlineClass_ID $$;
