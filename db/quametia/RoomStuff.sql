-- RoomStuff (QuameTia.RoomStuff).
create function SelectAllRoomStuff(RoomStuffRel_Room_Ref bigint = null)
returns setof Str_Stuff_View language sql as $$
  select * from Str_Stuff_View v
  order by v.Stuff_ID $$;
