-- UserBranches (QuameTia.UserBranches).
create function InsertPub_UserBranchRel(UserBranchRel_User_Ref bigint = null, UserBranchRel_Branch_Ref bigint = null,
  UserBranchRel_Access_Ref bigint = null, UserBranchRel_Permission text = null)
returns bigint language sql as $$
  insert into Pub_UserBranchRel (UserBranchRel_User_Ref, UserBranchRel_Branch_Ref, UserBranchRel_Access_Ref, UserBranchRel_Permission)
  values ($1, $2, $3, $4)
  returning UserBranchRel_ID $$;

create function SelectAllUserBranches(UserBranchRel_User_Ref bigint = null)
returns setof Pub_UserBranchRel_View language sql as $$
  select * from Pub_UserBranchRel_View v
  where ($1 is null or v.UserBranchRel_User_Ref = $1)
  order by v.UserBranchRel_ID $$;
