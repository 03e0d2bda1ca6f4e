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
