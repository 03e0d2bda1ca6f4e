-- BasketWaiting (QuameTia.BasketWaiting).
create function Portal_SelectBasketWaiting(Branch_ID bigint = null, Basket_Customer_Ref bigint = null, Basket_GuestID uuid = null)
returns setof Por_BasketDtl_View language sql as $$
  select * from Por_BasketDtl_View v
  where ($1 is null or v.Branch_ID = $1)
  order by v.BasketDtl_ID $$;
