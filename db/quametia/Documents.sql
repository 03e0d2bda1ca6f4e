-- Documents (QuameTia.Documents).
create function SelectAllDocuments(Document_Branch_Ref bigint = null, Document_Ok boolean = null, Document_Customer_Ref bigint = null,
  Document_Year_Ref bigint = null, Document_Storage_Ref bigint = null, Document_DocumentKind_Ref bigint = null,
  Document_Kind tinyint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null,
  PageNo integer = null, RowCount integer = null)
returns setof Acc_Document_View language sql as $$
  select * from Acc_Document_View v
  where ($1 is null or v.Document_Branch_Ref = $1)
    and ($4 is null or v.Document_Year_Ref = $4)
  order by v.Document_ID
  offset greatest(coalesce($10, 1) - 1, 0) * coalesce($11, 2147483647) limit $11 $$;

create function SelectAllDocumentsCount(Document_Branch_Ref bigint = null, Document_Ok boolean = null, Document_Customer_Ref bigint = null,
  Document_Year_Ref bigint = null, Document_Storage_Ref bigint = null, Document_DocumentKind_Ref bigint = null,
  Document_Kind tinyint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from Acc_Document_View v
  where ($1 is null or v.Document_Branch_Ref = $1)
    and ($4 is null or v.Document_Year_Ref = $4) $$;

create function SelectDocuments(Document_ID bigint = null)
returns setof Acc_Document_View language sql as $$
  select * from Acc_Document_View v
  where ($1 is null or v.Document_ID = $1)
  order by v.Document_ID $$;

-- The prices of a store document (Str_DocumentPrice, DocumentReport.sql), what is left to pay included.
create function SelectDocumentPrices(Document_ID bigint = null)
returns table (Document_ID bigint, Document_DetailsPrice numeric, Document_DetailsDiscount numeric, Document_DetailsTax numeric,
  Document_DetailsReturn numeric, Document_FinalPrice numeric, Document_Paid numeric, Document_Return numeric, Document_Remain numeric)
language sql as $$
  select p.*, p.Document_FinalPrice - p.Document_Paid from Str_DocumentPrice p where p.Document_ID = $1 $$;
