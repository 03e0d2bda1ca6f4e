-- OrderDetails (QuameTia.OrderDetails).
create function InsertStr_OrderDtl(OrderDtl_Order_Ref bigint = null, OrderDtl_Stuff_Ref bigint = null, OrderDtl_Count integer = null,
  OrderDtl_UnitPrice numeric = null, OrderDtl_Discount numeric = null, OrderDtl_Description text = null,
  OrderDtl_AddedTax integer = null)
returns bigint language sql as $$
  insert into Str_OrderDtl (OrderDtl_Order_Ref, OrderDtl_Stuff_Ref, OrderDtl_Count, OrderDtl_UnitPrice, OrderDtl_Discount,
    OrderDtl_Description, OrderDtl_AddedTax)
  values ($1, $2, $3, $4, $5, $6, $7)
  returning OrderDtl_ID $$;

create function UpdateStr_OrderDtl(OrderDtl_ID bigint = null, OrderDtl_Stuff_Ref bigint = null, OrderDtl_Count integer = null,
  OrderDtl_UnitPrice numeric = null, OrderDtl_Discount numeric = null, OrderDtl_Description text = null,
  OrderDtl_AddedTax integer = null)
returns void language sql as $$
  update Str_OrderDtl set OrderDtl_Stuff_Ref = $2, OrderDtl_Count = $3, OrderDtl_UnitPrice = $4, OrderDtl_Discount = $5,
    OrderDtl_Description = $6, OrderDtl_AddedTax = $7
  where OrderDtl_ID = $1 $$;

create function SelectAllOrderDetails(OrderDtl_Order_Ref bigint = null)
returns setof Str_OrderDtl_View language sql as $$
  select * from Str_OrderDtl_View v
  where ($1 is null or v.OrderDtl_Order_Ref = $1)
  order by v.OrderDtl_ID $$;

create function SelectOrderDetails(OrderDtl_ID bigint = null)
returns setof Str_OrderDtl_View language sql as $$
  select * from Str_OrderDtl_View v
  where ($1 is null or v.OrderDtl_ID = $1)
  order by v.OrderDtl_ID $$;

create function SelectRegistrationOrderDetails(Registration_ID bigint = null)
returns setof Str_OrderDtl_View language sql as $$
  select * from Str_OrderDtl_View v
  where ($1 is null or v.Registration_ID = $1)
  order by v.OrderDtl_ID $$;
