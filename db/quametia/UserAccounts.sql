-- UserAccounts (QuameTia.UserAccounts).
create function InsertPub_UserAccountRel(UserAccountRel_User_Ref bigint = null, UserAccountRel_Account_Ref bigint = null,
  UserAccountRel_Branch_Ref bigint = null)
returns bigint language sql as $$
  insert into Pub_UserAccountRel (UserAccountRel_User_Ref, UserAccountRel_Account_Ref, UserAccountRel_Branch_Ref)
  values ($1, $2, $3)
  returning UserAccountRel_ID $$;

create function UpdatePub_UserAccountRel(UserAccountRel_ID bigint = null, UserAccountRel_User_Ref bigint = null, UserAccountRel_Account_Ref bigint = null,
  UserAccountRel_Branch_Ref bigint = null)
returns void language sql as $$
  update Pub_UserAccountRel set UserAccountRel_User_Ref = $2, UserAccountRel_Account_Ref = $3, UserAccountRel_Branch_Ref = $4
  where UserAccountRel_ID = $1 $$;

create function SelectAllUserAccounts(UserAccountRel_User_Ref bigint = null, UserAccountRel_Branch_Ref bigint = null, Account_Bank_Ref bigint = null)
returns setof Pub_UserAccountRel_View language sql as $$
  select * from Pub_UserAccountRel_View v
  where ($1 is null or v.UserAccountRel_User_Ref = $1)
    and ($2 is null or v.UserAccountRel_Branch_Ref = $2)
    and ($3 is null or v.Account_Bank_Ref = $3)
  order by v.UserAccountRel_ID $$;

create function ExistsUserAccount(UserAccountRel_User_Ref bigint = null, UserAccountRel_Account_Ref bigint = null,
  UserAccountRel_Branch_Ref bigint = null)
returns boolean language sql as $$
  select exists (select 1 from Pub_UserAccountRel where UserAccountRel_User_Ref = $1 and UserAccountRel_Account_Ref = $2
    and UserAccountRel_Branch_Ref = $3) $$;
