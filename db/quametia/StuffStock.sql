-- StuffStock (QuameTia.StuffStock).
create function SelectAllStuffStockCount(StuffGroup_Company_Ref bigint = null, Document_Year_Ref bigint = null, Stuff_Branch_Ref bigint = null,
  Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null, DocumentDtl_Stuff_Ref bigint = null,
  Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null, Document_DateTo timestamp = null,
  Stuff_Archive boolean = null, Stuff_Flow boolean = null, Stuff_Stock boolean = null)
returns integer language sql as $$
  select count(*)::integer from Acc_Document_View v
  where ($2 is null or v.Document_Year_Ref = $2)
    and ($8 is null or v.Document_Date >= $8)
    and ($9 is null or v.Document_Date <= $9) $$;

create function SelectAllStuffStock(StuffGroup_Company_Ref bigint = null, Document_Year_Ref bigint = null, Stuff_Branch_Ref bigint = null,
  Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null, DocumentDtl_Stuff_Ref bigint = null,
  Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null, Document_DateTo timestamp = null,
  Stuff_Archive boolean = null, Stuff_Flow boolean = null, Stuff_Stock boolean = null, PageNo integer = null,
  RowCount integer = null)
returns setof Str_Stuff_View language sql as $$
  select * from Str_Stuff_View v
  where ($1 is null or v.StuffGroup_Company_Ref = $1)
    and ($3 is null or v.Stuff_Branch_Ref = $3)
    and ($5 is null or v.Stuff_StuffGroup_Ref = $5)
    and ($10 is null or v.Stuff_Archive = $10)
    and ($12 is null or v.Stuff_Stock = $12::int)
  order by v.Stuff_ID
  offset greatest(coalesce($13, 1) - 1, 0) * coalesce($14, 2147483647) limit $14 $$;
