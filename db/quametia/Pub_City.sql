-- Pub_City (QuameTia.Pub_City); its table is in branch.sql.
create function SelectAllPub_City(City_Province_Ref bigint = null)
returns setof Pub_City language sql as $$
  select * from Pub_City v
  where ($1 is null or v.City_Province_Ref = $1)
  order by v.City_Name, v.City_ID $$;
