-- OrderDetailsReport (QuameTia.OrderDetailsReport).
-- The lines (Str_OrderDtl) of the orders the filters keep, each with its order, stuff and final price
-- ((count × price − discount) × (100 + tax) / 100, rounded); Is_Sold keeps the lines a store document sold (or those none did).
create function OrderDetailsReportRows(Branch_Company_Ref bigint, Order_Year_Ref bigint, Order_Branch_Ref bigint,
  Order_Department_Ref bigint, Order_Term_Ref bigint, Class_Course_Ref bigint, Stuff_StuffGroup_Ref bigint,
  OrderDtl_Stuff_Ref bigint, Order_Customer_Ref bigint, Order_DateFrom timestamp, Order_DateTo timestamp,
  Order_NumberFrom bigint, Order_NumberTo bigint, Order_Description text, Is_Sold boolean)
returns setof Str_Order_View language sql stable as $$
  select (jsonb_populate_record(v, to_jsonb(l) || jsonb_build_object('stuff_code', s.Stuff_Code, 'stuff_name', s.Stuff_Name,
    'orderdtl_finalprice', round((coalesce(l.OrderDtl_Count, 0) * coalesce(l.OrderDtl_UnitPrice, 0) - coalesce(l.OrderDtl_Discount, 0))
      * (100 + coalesce(l.OrderDtl_AddedTax, 0)) / 100)))).*
  from Str_OrderDtl l
  join Str_Order_View v on v.Order_ID = l.OrderDtl_Order_Ref
  left join Str_Stuff s on s.Stuff_ID = l.OrderDtl_Stuff_Ref
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Order_Year_Ref = $2)
    and ($3 is null or v.Order_Branch_Ref = $3)
    and ($4 is null or v.Order_Department_Ref = $4)
    and ($5 is null or v.Order_Term_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or s.Stuff_StuffGroup_Ref = $7)
    and ($8 is null or l.OrderDtl_Stuff_Ref = $8)
    and ($9 is null or v.Order_Customer_Ref = $9)
    and ($10 is null or v.Order_Date >= $10)
    and ($11 is null or v.Order_Date <= $11)
    and ($12 is null or v.Order_Number >= $12)
    and ($13 is null or v.Order_Number <= $13)
    and ($14 is null or $14 = '' or v.Order_Description like '%' || $14 || '%')
    and ($15 is null or exists (select 1 from Str_DocumentDtl x where x.DocumentDtl_OrderDtl_Ref = l.OrderDtl_ID) = $15) $$;

create function SelectAllOrderDetailsReportCount(Branch_Company_Ref bigint = null, Order_Year_Ref bigint = null, Order_Branch_Ref bigint = null,
  Order_Department_Ref bigint = null, Order_Term_Ref bigint = null, Class_Course_Ref bigint = null,
  Stuff_StuffGroup_Ref bigint = null, OrderDtl_Stuff_Ref bigint = null, Order_Customer_Ref bigint = null,
  Order_DateFrom timestamp = null, Order_DateTo timestamp = null, Order_NumberFrom bigint = null,
  Order_NumberTo bigint = null, Order_Description text = null, Invoice_Variety text = null)
returns integer language sql as $$
  select count(*)::integer from OrderDetailsReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, null) $$;

create function SelectAllOrderDetailsReport(Branch_Company_Ref bigint = null, Order_Year_Ref bigint = null, Order_Branch_Ref bigint = null,
  Order_Department_Ref bigint = null, Order_Term_Ref bigint = null, Class_Course_Ref bigint = null,
  Stuff_StuffGroup_Ref bigint = null, OrderDtl_Stuff_Ref bigint = null, Order_Customer_Ref bigint = null,
  Order_DateFrom timestamp = null, Order_DateTo timestamp = null, Order_NumberFrom bigint = null,
  Order_NumberTo bigint = null, Order_Description text = null, Invoice_Variety text = null, Is_Sold boolean = null,
  PageNo integer = null, RowCount integer = null)
returns setof Str_Order_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).*
  from OrderDetailsReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $16) v
  order by v.Order_Date, v.OrderDtl_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;
