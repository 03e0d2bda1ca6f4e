-- BasketWaiting (QuameTia.BasketWaiting).
-- The courses (not yet put on the waiting list) in the guest's or the customer's basket in the branch.
create function Portal_SelectBasketWaiting(Branch_ID bigint = null, Basket_Customer_Ref bigint = null, Basket_GuestID uuid = null)
returns setof Por_BasketDtl_View language sql as $$
  select * from Por_BasketDtl_View v
  where v.BasketDtl_TableName = 'Edu_WaitingList' and (v.Basket_GuestID = $3 or v.Basket_Customer_Ref = $2)
    and ($1 is null or v.BasketDtl_Branch_Ref = $1) and not coalesce(v.BasketDtl_Ok, false)
  order by v.BasketDtl_ID $$;
