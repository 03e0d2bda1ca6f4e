-- OrgChartJobLevel (QuameTia.OrgChartJobLevel).
create function SelectAllOrgChartJobLevel(OrgJob_OrgChart_Ref bigint = null)
returns setof Pub_OrgJob_View language sql as $$
  select * from Pub_OrgJob_View v
  where ($1 is null or v.OrgJob_OrgChart_Ref = $1)
  order by v.OrgJob_ID $$;
