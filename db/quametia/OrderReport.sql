-- OrderReport (QuameTia.OrderReport).
-- The orders the filters keep; a stuff or stuff group keeps the orders with a line of it; Is_Sold keeps the orders a
-- store document sold a line of (or those none did).
create function SelectAllOrderReportCount(Branch_Company_Ref bigint = null, Order_Year_Ref bigint = null, Order_Branch_Ref bigint = null,
  Order_Department_Ref bigint = null, Order_Term_Ref bigint = null, Class_Course_Ref bigint = null,
  Stuff_StuffGroup_Ref bigint = null, OrderDtl_Stuff_Ref bigint = null, Order_Customer_Ref bigint = null,
  Order_DateFrom timestamp = null, Order_DateTo timestamp = null, Order_NumberFrom bigint = null,
  Order_NumberTo bigint = null, Order_Description text = null, Invoice_Variety text = null, Is_Sold boolean = null)
returns integer language sql as $$
  select count(*)::integer from Str_Order_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Order_Year_Ref = $2)
    and ($3 is null or v.Order_Branch_Ref = $3)
    and ($4 is null or v.Order_Department_Ref = $4)
    and ($5 is null or v.Order_Term_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or exists (select 1 from Str_OrderDtl l join Str_Stuff s on s.Stuff_ID = l.OrderDtl_Stuff_Ref
      where l.OrderDtl_Order_Ref = v.Order_ID and s.Stuff_StuffGroup_Ref = $7))
    and ($8 is null or exists (select 1 from Str_OrderDtl l where l.OrderDtl_Order_Ref = v.Order_ID and l.OrderDtl_Stuff_Ref = $8))
    and ($9 is null or v.Order_Customer_Ref = $9)
    and ($10 is null or v.Order_Date >= $10)
    and ($11 is null or v.Order_Date <= $11)
    and ($12 is null or v.Order_Number >= $12)
    and ($13 is null or v.Order_Number <= $13)
    and ($14 is null or $14 = '' or v.Order_Description like '%' || $14 || '%')
    and ($16 is null or exists (select 1 from Str_OrderDtl l join Str_DocumentDtl x on x.DocumentDtl_OrderDtl_Ref = l.OrderDtl_ID
      where l.OrderDtl_Order_Ref = v.Order_ID) = $16) $$;

create function SelectAllOrderReport(Branch_Company_Ref bigint = null, Order_Year_Ref bigint = null, Order_Branch_Ref bigint = null,
  Order_Department_Ref bigint = null, Order_Term_Ref bigint = null, Class_Course_Ref bigint = null,
  Stuff_StuffGroup_Ref bigint = null, OrderDtl_Stuff_Ref bigint = null, Order_Customer_Ref bigint = null,
  Order_DateFrom timestamp = null, Order_DateTo timestamp = null, Order_NumberFrom bigint = null,
  Order_NumberTo bigint = null, Order_Description text = null, Invoice_Variety text = null, Is_Sold boolean = null,
  PageNo integer = null, RowCount integer = null)
returns setof Str_Order_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Str_Order_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Order_Year_Ref = $2)
    and ($3 is null or v.Order_Branch_Ref = $3)
    and ($4 is null or v.Order_Department_Ref = $4)
    and ($5 is null or v.Order_Term_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or exists (select 1 from Str_OrderDtl l join Str_Stuff s on s.Stuff_ID = l.OrderDtl_Stuff_Ref
      where l.OrderDtl_Order_Ref = v.Order_ID and s.Stuff_StuffGroup_Ref = $7))
    and ($8 is null or exists (select 1 from Str_OrderDtl l where l.OrderDtl_Order_Ref = v.Order_ID and l.OrderDtl_Stuff_Ref = $8))
    and ($9 is null or v.Order_Customer_Ref = $9)
    and ($10 is null or v.Order_Date >= $10)
    and ($11 is null or v.Order_Date <= $11)
    and ($12 is null or v.Order_Number >= $12)
    and ($13 is null or v.Order_Number <= $13)
    and ($14 is null or $14 = '' or v.Order_Description like '%' || $14 || '%')
    and ($16 is null or exists (select 1 from Str_OrderDtl l join Str_DocumentDtl x on x.DocumentDtl_OrderDtl_Ref = l.OrderDtl_ID
      where l.OrderDtl_Order_Ref = v.Order_ID) = $16)
  order by v.Order_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;
