-- BasketItem (QuameTia.BasketItem).
-- The guest's or the customer's basket items in the branch, registered (Ok) or not.
create function Portal_SelectAllBasketItems(Basket_GuestID uuid = null, Basket_Customer_Ref bigint = null, Branch_ID bigint = null, Ok boolean = null)
returns setof Por_BasketDtl_View language sql as $$
  select * from Por_BasketDtl_View v
  where (v.Basket_GuestID = $1 or v.Basket_Customer_Ref = $2)
    and ($3 is null or v.Branch_ID = $3)
    and ($4 is null or coalesce(v.BasketDtl_Ok, false) = $4)
  order by v.BasketDtl_ID $$;

create function SelectBasketDepartmentTerm(Basket_GuestID uuid = null, Basket_Customer_Ref bigint = null, BasketDtl_TableName text = null,
  Branch_ID bigint = null, Ok boolean = null)
returns setof Por_BasketDtl_View language sql as $$
  select * from Por_BasketDtl_View v
  where ($3 is null or $3 = '' or v.BasketDtl_TableName like '%' || $3 || '%')
    and ($4 is null or v.Branch_ID = $4)
  order by v.BasketDtl_ID $$;
