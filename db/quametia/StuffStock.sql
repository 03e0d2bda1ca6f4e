-- StuffStock (QuameTia.StuffStock).
create function SelectAllStuffStockCount(StuffGroup_Company_Ref bigint = null, Document_Year_Ref bigint = null, Stuff_Branch_Ref bigint = null,
  Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null, DocumentDtl_Stuff_Ref bigint = null,
  Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null, Document_DateTo timestamp = null,
  Stuff_Archive boolean = null, Stuff_Flow boolean = null, Stuff_Stock boolean = null)
returns integer language sql as $$
  -- What SelectAllStuffStock lists.
  select count(*)::integer from SelectAllStuffStock($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12) $$;

-- A stuff's stock in the year (in the storage, when one is given): the year's first stock (the transfer's document, kind 1 of
-- document kind 1), what was bought and sold (return lines counted apart), what is on order, and what remains. Stuff_Flow
-- keeps the stuff with document lines within the filters (true) or without (false), Stuff_Stock those with some left or none.
create view StuffStock_View as
  select t.*, 0 FirstStockCount, 0 BoughtCount, 0 SaleCount, 0 ReturnCount, 0 OrderCount, 0 StuffRemaind from Str_Stuff t;

create function SelectAllStuffStock(StuffGroup_Company_Ref bigint = null, Document_Year_Ref bigint = null, Stuff_Branch_Ref bigint = null,
  Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null, DocumentDtl_Stuff_Ref bigint = null,
  Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null, Document_DateTo timestamp = null,
  Stuff_Archive boolean = null, Stuff_Flow boolean = null, Stuff_Stock boolean = null, PageNo integer = null,
  RowCount integer = null)
returns setof StuffStock_View language sql as $$
  select t.*, coalesce(c.f, 0)::integer, coalesce(c.b, 0)::integer, coalesce(c.s, 0)::integer, coalesce(c.r, 0)::integer,
    (select coalesce(sum(ol.OrderDtl_Count), 0)::integer from Str_OrderDtl ol join Str_Order o on o.Order_ID = ol.OrderDtl_Order_Ref
     where ol.OrderDtl_Stuff_Ref = v.Stuff_ID and o.Order_Year_Ref = $2 and not coalesce(o.Order_Cancel, false)),
    (coalesce(c.f, 0) + c.b - c.s)::integer
  from Str_Stuff t join Str_Stuff_View v on v.Stuff_ID = t.Stuff_ID
  left join lateral (select sum(l.DocumentDtl_Count) filter (where d.Document_Kind = 1 and d.Document_DocumentKind_Ref = 1) f,
      coalesce(sum(l.DocumentDtl_Count) filter (where d.Document_Kind = 1 and d.Document_DocumentKind_Ref is distinct from 1), 0) b,
      coalesce(sum(l.DocumentDtl_Count) filter (where d.Document_Kind <> 1), 0) s,
      sum(l.DocumentDtl_Count) filter (where l.DocumentDtl_DocumentDtl_Ref is not null) r, count(*) n
    from Str_DocumentDtl l join Str_Document d on d.Document_ID = l.DocumentDtl_Document_Ref
    where l.DocumentDtl_Stuff_Ref = v.Stuff_ID and d.Document_Year_Ref = $2 and not coalesce(d.Document_Cancel, false)
      and ($4 is null or coalesce(l.DocumentDtl_Storage_Ref, d.Document_Storage_Ref) = $4)
      and ($7 is null or d.Document_Customer_Ref = $7) and ($8 is null or d.Document_Date >= $8) and ($9 is null or d.Document_Date <= $9)) c on true
  where ($1 is null or coalesce(v.StuffGroup_Company_Ref, v.Stuff_Company_Ref) = $1)
    and ($3 is null or v.Stuff_Branch_Ref = $3)
    and ($5 is null or v.Stuff_StuffGroup_Ref = $5)
    and ($6 is null or v.Stuff_ID = $6)
    and ($10 is null or v.Stuff_Archive = $10)
    and ($11 is null or (c.n > 0) = $11)
    and ($12 is null or (coalesce(c.f, 0) + c.b - c.s > 0) = $12)
  order by v.Stuff_ID
  offset greatest(coalesce($13, 1) - 1, 0) * coalesce($14, 2147483647) limit $14 $$;
