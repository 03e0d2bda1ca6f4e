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

-- A company's back-office users (Pub_User with their member name) in a role, filtered by a keyword on the names,
-- one user, and whether the member is approved.
create function SelectAllCompanyUsersInRoles(PageNo integer = null, RowCount integer = null, Company_ID bigint = null, RoleName text = null,
  Keyword text = null, User_ID bigint = null, IsApproved boolean = null)
returns table (User_ID bigint, User_UserID uuid, User_FName text, User_LName text, UserName text) language sql as $$
  select p.User_ID, p.User_UserID, p.User_FName, p.User_LName, u.UserName
  from Pub_User p join aspnet_Users u on u.UserId = p.User_UserID join aspnet_Membership m on m.UserId = u.UserId
  where p.User_Company_Ref = $3
    and ($4 is null or exists (select 1 from aspnet_UsersInRoles ur join aspnet_Roles r on r.RoleId = ur.RoleId
                               where ur.UserId = u.UserId and r.LoweredRoleName = lower($4)))
    and ($5 is null or $5 = '' or concat_ws(' ', p.User_FName, p.User_LName, u.UserName) like '%' || $5 || '%')
    and ($6 is null or p.User_ID = $6)
    and ($7 is null or m.IsApproved = $7)
  order by p.User_ID
  offset greatest(coalesce($1, 1) - 1, 0) * coalesce($2, 2147483647) limit $2 $$;

create function SelectAllCompanyUsersInRolesCount(Company_ID bigint = null, RoleName text = null, Keyword text = null, User_ID bigint = null,
  IsApproved boolean = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllCompanyUsersInRoles(null, null, $1, $2, $3, $4, $5) $$;
