-- Registrations (QuameTia.Registrations): the basket's items.
-- Adds an item to the guest's or the customer's basket (made on its first item); returns the item's ID.
create function Portal_InsertBasket(Basket_GuestID uuid = null, Basket_Customer_Ref bigint = null, BasketDtl_TableName text = null,
  BasketDtl_ItemID bigint = null, BasketDtl_Term_Ref bigint = null, BasketDtl_Department_Ref bigint = null,
  BasketDtl_Branch_Ref bigint = null, BasketDtl_Salary numeric = null, BasketDtl_SessionSalary numeric = null,
  BasketDtl_SessionCount integer = null, BasketDtl_Ok boolean = null)
returns bigint language plpgsql as $$
declare basket bigint;
begin
  select b.Basket_ID into basket from Por_Basket b where b.Basket_GuestID = $1 or b.Basket_Customer_Ref = $2
    order by b.Basket_ID desc limit 1;
  if basket is null then
    insert into Por_Basket (Basket_GuestID, Basket_Customer_Ref, Basket_Date) values ($1, $2, now()) returning Basket_ID into basket;
  end if;
  insert into Por_BasketDtl (BasketDtl_Basket_Ref, BasketDtl_TableName, BasketDtl_ItemID, BasketDtl_Term_Ref, BasketDtl_Department_Ref,
    BasketDtl_Branch_Ref, BasketDtl_Salary, BasketDtl_SessionSalary, BasketDtl_SessionCount, BasketDtl_Ok)
  values (basket, $3, $4, $5, $6, $7, $8, $9, $10, $11) returning BasketDtl_ID into basket;
  return basket;
end $$;

-- How many times the item (not yet registered) is in the guest's or the customer's basket (in the branch, if given).
create function Portal_IsExistsBasket(Basket_GuestID uuid = null, Basket_Customer_Ref bigint = null, Branch_ID bigint = null,
  ItemID bigint = null, TableName text = null)
returns table (BasketCount integer) language sql as $$
  select count(*)::integer from Por_BasketDtl_View v
  where (v.Basket_GuestID = $1 or v.Basket_Customer_Ref = $2)
    and ($3 is null or v.BasketDtl_Branch_Ref = $3)
    and v.BasketDtl_ItemID = $4 and v.BasketDtl_TableName = $5 and not coalesce(v.BasketDtl_Ok, false) $$;

-- How many items (not yet registered) the guest's or the customer's basket holds in the branch.
create function Portal_SelectBasketClassesCount(Basket_GuestID uuid = null, Basket_Customer_Ref bigint = null, Branch_ID bigint = null)
returns integer language sql as $$
  select count(*)::integer from Por_BasketDtl_View v
  where (v.Basket_GuestID = $1 or v.Basket_Customer_Ref = $2)
    and ($3 is null or v.BasketDtl_Branch_Ref = $3) and not coalesce(v.BasketDtl_Ok, false) $$;
