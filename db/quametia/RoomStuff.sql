-- RoomStuff (QuameTia.RoomStuff).
create function SelectAllRoomStuff(RoomStuffRel_Room_Ref bigint = null)
returns setof Str_Stuff_View language sql as $$
  select (jsonb_populate_record(v, to_jsonb(r))).*
  from Pub_RoomStuffRel r join Str_Stuff_View v on v.Stuff_ID = r.RoomStuffRel_Stuff_Ref
  where r.RoomStuffRel_Room_Ref = $1
  order by r.RoomStuffRel_ID $$;
