-- UsersInRoles (QuameTia.UsersInRoles).
create function SelectAllBranchUsersInRoles(PageNo integer = null, RowCount integer = null, Branch_ID bigint = null, Keyword text = null,
  IsApproved boolean = null)
returns table (User_ID bigint, User_UserID uuid, User_FName text, User_LName text, UserName text) language sql as $$
  select u.User_ID, u.User_UserID, u.User_FName, u.User_LName, a.UserName
  from Pub_User u
  join Pub_UserBranchRel r on r.UserBranchRel_User_Ref = u.User_ID
  left join aspnet_Users a on a.UserId = u.User_UserID
  left join aspnet_Membership m on m.UserId = u.User_UserID
  where r.UserBranchRel_Branch_Ref = $3
    and ($4 is null or $4 = '' or concat_ws(' ', u.User_FName, u.User_LName, a.UserName) like '%' || $4 || '%')
    and ($5 is null or m.IsApproved = $5)
  order by u.User_ID
  offset greatest(coalesce($1, 1) - 1, 0) * coalesce($2, 2147483647) limit $2 $$;

create function SelectAllBranchUsersInRolesCount(Branch_ID bigint = null, Keyword text = null, IsApproved boolean = null)
returns integer language sql as $$
  select count(*)::integer
  from Pub_User u
  join Pub_UserBranchRel r on r.UserBranchRel_User_Ref = u.User_ID
  left join aspnet_Users a on a.UserId = u.User_UserID
  left join aspnet_Membership m on m.UserId = u.User_UserID
  where r.UserBranchRel_Branch_Ref = $1
    and ($2 is null or $2 = '' or concat_ws(' ', u.User_FName, u.User_LName, a.UserName) like '%' || $2 || '%')
    and ($3 is null or m.IsApproved = $3) $$;
