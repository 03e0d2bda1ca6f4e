-- UserDiscounts (QuameTia.UserDiscounts).
create function InsertPub_UserDiscountRel(UserDiscountRel_User_Ref bigint = null, UserDiscountRel_DiscountType_Ref bigint = null,
  UserDiscountRel_Branch_Ref bigint = null)
returns bigint language sql as $$
  insert into Pub_UserDiscountRel (UserDiscountRel_User_Ref, UserDiscountRel_DiscountType_Ref, UserDiscountRel_Branch_Ref)
  values ($1, $2, $3)
  returning UserDiscountRel_ID $$;

create function UpdatePub_UserDiscountRel(UserDiscountRel_ID bigint = null, UserDiscountRel_User_Ref bigint = null,
  UserDiscountRel_DiscountType_Ref bigint = null, UserDiscountRel_Branch_Ref bigint = null)
returns void language sql as $$
  update Pub_UserDiscountRel set UserDiscountRel_User_Ref = $2, UserDiscountRel_DiscountType_Ref = $3, UserDiscountRel_Branch_Ref = $4
  where UserDiscountRel_ID = $1 $$;

create function SelectAllUserDiscounts(UserDiscountRel_User_Ref bigint = null, UserDiscountRel_Branch_Ref bigint = null)
returns setof Pub_UserDiscountRel_View language sql as $$
  select * from Pub_UserDiscountRel_View v
  where ($1 is null or v.UserDiscountRel_User_Ref = $1)
    and ($2 is null or v.UserDiscountRel_Branch_Ref = $2)
  order by v.UserDiscountRel_ID $$;

create function ExistsUserDiscount(UserDiscountRel_User_Ref bigint = null, UserDiscountRel_DiscountType_Ref bigint = null,
  UserDiscountRel_Branch_Ref bigint = null)
returns boolean language sql as $$
  select exists (select 1 from Pub_UserDiscountRel where UserDiscountRel_User_Ref = $1
    and UserDiscountRel_DiscountType_Ref = $2 and UserDiscountRel_Branch_Ref = $3) $$;
