-- WaitingListDiscount (QuameTia.WaitingListDiscount).
create function SelectAllWaitingListDiscount(WaitingListDiscount_WaitingList_Ref bigint = null, UserDiscountRel_User_Ref bigint = null)
returns setof Pub_DiscountType_View language sql as $$
  -- The waiting-list row's discounts with their types; UserDiscountRel_ID when the user may give that type.
  select t.*, null::real, null::bigint, null::bigint, null::bigint, u.UserDiscountRel_ID, null::numeric, null::bigint, null::bigint, null::bigint, null::text,
    r.WaitingListDiscount_Value, r.WaitingListDiscount_ID, r.WaitingListDiscount_WaitingList_Ref,
    r.WaitingListDiscount_DiscountType_Ref, r.WaitingListDiscount_Desc
  from Edu_WaitingListDiscount r join Pub_DiscountType t on t.DiscountType_ID = r.WaitingListDiscount_DiscountType_Ref
  left join lateral (select x.UserDiscountRel_ID from Pub_UserDiscountRel x where x.UserDiscountRel_User_Ref = $2
    and x.UserDiscountRel_DiscountType_Ref = t.DiscountType_ID limit 1) u on true
  where r.WaitingListDiscount_WaitingList_Ref = $1
  order by r.WaitingListDiscount_ID $$;
