-- UsersInRoles (QuameTia.UsersInRoles).
create function SelectAllBranchUsersInRoles(PageNo integer = null, RowCount integer = null, Branch_ID bigint = null, Keyword text = null,
  IsApproved boolean = null)
returns table (User_ID bigint, User_UserID uuid, User_FName text, User_LName text, UserName text) language sql as $$
  -- The branch's back-office users (Pub_UserBranchRel) in the Branch role, by a keyword on their names.
  select u.User_ID, u.User_UserID, u.User_FName, u.User_LName, a.UserName
  from Pub_User u
  join aspnet_Users a on a.UserId = u.User_UserID
  join aspnet_Membership m on m.UserId = a.UserId
  where exists (select 1 from Pub_UserBranchRel b where b.UserBranchRel_User_Ref = u.User_ID and b.UserBranchRel_Branch_Ref = $3)
    and exists (select 1 from aspnet_UsersInRoles ur join aspnet_Roles r on r.RoleId = ur.RoleId
                where ur.UserId = a.UserId and r.LoweredRoleName = 'branch')
    and ($4 is null or $4 = '' or concat_ws(' ', u.User_FName, u.User_LName, a.UserName) like '%' || $4 || '%')
    and ($5 is null or m.IsApproved = $5)
  order by u.User_ID
  offset greatest(coalesce($1, 1) - 1, 0) * coalesce($2, 2147483647) limit $2 $$;

create function SelectAllBranchUsersInRolesCount(Branch_ID bigint = null, Keyword text = null, IsApproved boolean = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllBranchUsersInRoles(1, null, $1, $2, $3) $$;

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
