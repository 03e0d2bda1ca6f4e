-- BasketClasses (QuameTia.BasketClasses).
create function Portal_SelectBasketClasses(Branch_ID bigint = null, Basket_Customer_Ref bigint = null, Basket_GuestID uuid = null)
returns setof Edu_Class_View language sql as $$
  select * from Edu_Class_View v
  where ($1 is null or v.Branch_ID = $1)
  order by v.Class_ID $$;
