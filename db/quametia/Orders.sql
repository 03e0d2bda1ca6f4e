-- Orders (QuameTia.Orders).
create function SelectAllOrders(PageNo integer = null, RowCount integer = null, Order_Branch_Ref bigint = null, Order_Year_Ref bigint = null,
  Order_Customer_Ref bigint = null, Order_Department_Ref bigint = null, Order_Term_Ref bigint = null)
returns setof Str_Order_View language sql as $$
  select * from Str_Order_View v
  where ($3 is null or v.Order_Branch_Ref = $3)
    and ($4 is null or v.Order_Year_Ref = $4)
    and ($5 is null or v.Order_Customer_Ref = $5)
    and ($6 is null or v.Order_Department_Ref = $6)
    and ($7 is null or v.Order_Term_Ref = $7)
  order by v.Order_ID
  offset greatest(coalesce($1, 1) - 1, 0) * coalesce($2, 2147483647) limit $2 $$;

create function SelectAllOrdersCount(Order_Branch_Ref bigint = null, Order_Year_Ref bigint = null, Order_Customer_Ref bigint = null,
  Order_Department_Ref bigint = null, Order_Term_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from Str_Order_View v
  where ($1 is null or v.Order_Branch_Ref = $1)
    and ($2 is null or v.Order_Year_Ref = $2)
    and ($3 is null or v.Order_Customer_Ref = $3)
    and ($4 is null or v.Order_Department_Ref = $4)
    and ($5 is null or v.Order_Term_Ref = $5) $$;

create function SelectOrders(Order_ID bigint = null)
returns setof Str_Order_View language sql as $$
  select * from Str_Order_View v
  where ($1 is null or v.Order_ID = $1)
  order by v.Order_ID $$;

create function SelectOrderPrices(Order_ID bigint = null)
returns setof Str_Order_View language sql as $$
  select * from Str_Order_View v
  where ($1 is null or v.Order_ID = $1)
  order by v.Order_ID $$;
