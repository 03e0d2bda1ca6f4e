-- UsersInRoles (QuameTia.UsersInRoles).
create function SelectAllBranchUsersInRoles(PageNo integer = null, RowCount integer = null, Branch_ID bigint = null, Keyword text = null,
  IsApproved boolean = null)
returns setof Pub_Branch_View language sql as $$
  select * from Pub_Branch_View v
  where ($3 is null or v.Branch_ID = $3)
    and ($4 is null or $4 = '' or concat_ws(' ', v.Branch_Code, v.Branch_Name, v.Branch_LName, v.Branch_Phone, v.Branch_Fax, v.Branch_Address) like '%' || $4 || '%')
  order by v.Branch_ID
  offset greatest(coalesce($1, 1) - 1, 0) * coalesce($2, 2147483647) limit $2 $$;

create function SelectAllBranchUsersInRolesCount(Branch_ID bigint = null, Keyword text = null, IsApproved boolean = null)
returns integer language sql as $$
  select count(*)::integer from Pub_Branch_View v
  where ($1 is null or v.Branch_ID = $1)
    and ($2 is null or $2 = '' or concat_ws(' ', v.Branch_Code, v.Branch_Name, v.Branch_LName, v.Branch_Phone, v.Branch_Fax, v.Branch_Address) like '%' || $2 || '%') $$;
