-- OrganizationClass (QuameTia.OrganizationClass).
create function SelectAllOrganizationClass(OrganizationClassRel_Class_Ref bigint = null, OrganizationClassRel_Organization_Ref bigint = null)
returns setof Edu_OrganizationClassRel_View language sql as $$
  select * from Edu_OrganizationClassRel_View v
  where ($1 is null or v.OrganizationClassRel_Class_Ref = $1)
    and ($2 is null or v.OrganizationClassRel_Organization_Ref = $2)
  order by v.OrganizationClassRel_ID $$;
