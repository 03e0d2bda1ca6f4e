-- Pub_City (QuameTia.Pub_City); its table stands in branch.sql.
create function SelectAllPub_City(City_Province_Ref bigint = null)
returns setof Pub_City language sql as $$
  select * from Pub_City c
  where ($1 is null or c.City_Province_Ref = $1)
  order by c.City_Name $$;
