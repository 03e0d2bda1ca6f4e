-- AccountingSetting (QuameTia.AccountingSetting).
create function SelectAccountingSetting(Setting_Company_Ref bigint = null, Setting_Branch_Ref bigint = null)
returns setof Str_Storage_View language sql as $$
  select * from Str_Storage_View v
  order by v.Storage_ID $$;
