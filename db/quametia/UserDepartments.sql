-- UserDepartments (QuameTia.UserDepartments).
create function InsertPub_UserDepartmentRel(UserDepartmentRel_User_Ref bigint = null, UserDepartmentRel_Department_Ref bigint = null,
  UserDepartmentRel_Branch_Ref bigint = null)
returns bigint language sql as $$
  insert into Pub_UserDepartmentRel (UserDepartmentRel_User_Ref, UserDepartmentRel_Department_Ref, UserDepartmentRel_Branch_Ref)
  values ($1, $2, $3)
  returning UserDepartmentRel_ID $$;

create function UpdatePub_UserDepartmentRel(UserDepartmentRel_ID bigint = null, UserDepartmentRel_User_Ref bigint = null,
  UserDepartmentRel_Department_Ref bigint = null, UserDepartmentRel_Branch_Ref bigint = null)
returns void language sql as $$
  update Pub_UserDepartmentRel set UserDepartmentRel_User_Ref = $2, UserDepartmentRel_Department_Ref = $3, UserDepartmentRel_Branch_Ref = $4
  where UserDepartmentRel_ID = $1 $$;

create function SelectAllUserDepartments(UserDepartmentRel_User_Ref bigint = null, UserDepartmentRel_Branch_Ref bigint = null)
returns setof Pub_UserDepartmentRel_View language sql as $$
  select * from Pub_UserDepartmentRel_View v
  where ($1 is null or v.UserDepartmentRel_User_Ref = $1)
    and ($2 is null or v.UserDepartmentRel_Branch_Ref = $2)
  order by v.UserDepartmentRel_ID $$;

create function ExistsUserDepartment(UserDepartmentRel_User_Ref bigint = null, UserDepartmentRel_Department_Ref bigint = null,
  UserDepartmentRel_Branch_Ref bigint = null)
returns boolean language sql as $$
  select exists (select 1 from Pub_UserDepartmentRel where UserDepartmentRel_User_Ref = $1
    and UserDepartmentRel_Department_Ref = $2 and UserDepartmentRel_Branch_Ref = $3) $$;
