-- WaitingListDiscount (QuameTia.WaitingListDiscount).
create function SelectAllWaitingListDiscount(WaitingListDiscount_WaitingList_Ref bigint = null, UserDiscountRel_User_Ref bigint = null)
returns setof Pub_DiscountType_View language sql as $$
  select * from Pub_DiscountType_View v
  order by v.DiscountType_ID $$;
