-- RegistrationDiscount (QuameTia.RegistrationDiscount).
create function SelectAllRegistrationDiscount(RegistrationDiscount_Registration_Ref bigint = null, UserDiscountRel_User_Ref bigint = null)
returns setof Pub_DiscountType_View language sql as $$
  -- The registration's discounts with their types; UserDiscountRel_ID when the user may give that type.
  select t.*, null::real, null::bigint, null::bigint, null::bigint, u.UserDiscountRel_ID, r.RegistrationDiscount_Value, r.RegistrationDiscount_ID,
    r.RegistrationDiscount_Registration_Ref, r.RegistrationDiscount_DiscountType_Ref, r.RegistrationDiscount_Desc,
    null::numeric, null::bigint, null::bigint, null::bigint, null::text
  from Edu_RegistrationDiscount r join Pub_DiscountType t on t.DiscountType_ID = r.RegistrationDiscount_DiscountType_Ref
  left join lateral (select x.UserDiscountRel_ID from Pub_UserDiscountRel x where x.UserDiscountRel_User_Ref = $2
    and x.UserDiscountRel_DiscountType_Ref = t.DiscountType_ID limit 1) u on true
  where r.RegistrationDiscount_Registration_Ref = $1
  order by r.RegistrationDiscount_ID $$;
