-- Documents (QuameTia.Documents): store documents (Str_Document) with their branch, customer, department, term and prices.
create view Documents_View as
  select t.*, j1.Branch_Name, j2.Customer_FName, j2.Customer_LName, j3.Department_Name, j4.Term_Name, j4.Term_LName,
         p.Document_DetailsPrice, p.Document_DetailsDiscount, p.Document_DetailsTax, p.Document_DetailsReturn,
         p.Document_FinalPrice, p.Document_Paid, p.Document_Return
  from Str_Document t
  left join Pub_Branch j1 on j1.Branch_ID = t.Document_Branch_Ref
  left join Pub_Customer j2 on j2.Customer_ID = t.Document_Customer_Ref
  left join Pub_Department j3 on j3.Department_ID = t.Document_Department_Ref
  left join Edu_Term j4 on j4.Term_ID = t.Document_Term_Ref
  left join Str_DocumentPrice p on p.Document_ID = t.Document_ID;

create function SelectAllDocuments(Document_Branch_Ref bigint = null, Document_Ok boolean = null, Document_Customer_Ref bigint = null,
  Document_Year_Ref bigint = null, Document_Storage_Ref bigint = null, Document_DocumentKind_Ref bigint = null,
  Document_Kind tinyint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null,
  PageNo integer = null, RowCount integer = null)
returns setof Documents_View language sql as $$
  -- Kind 0 is the invoice list's own "every kind" (BranchInvoice.Index without a kind).
  select * from Documents_View v
  where ($1 is null or v.Document_Branch_Ref = $1)
    and ($2 is null or coalesce(v.Document_Ok, false) = $2)
    and ($3 is null or v.Document_Customer_Ref = $3)
    and ($4 is null or v.Document_Year_Ref = $4)
    and ($5 is null or v.Document_Storage_Ref = $5)
    and ($6 is null or $6 = 0 or v.Document_DocumentKind_Ref = $6)
    and ($7 is null or v.Document_Kind = $7)
    and ($8 is null or v.Document_Department_Ref = $8)
    and ($9 is null or v.Document_Term_Ref = $9)
  order by v.Document_ID
  offset greatest(coalesce($10, 1) - 1, 0) * coalesce($11, 2147483647) limit $11 $$;

create function SelectAllDocumentsCount(Document_Branch_Ref bigint = null, Document_Ok boolean = null, Document_Customer_Ref bigint = null,
  Document_Year_Ref bigint = null, Document_Storage_Ref bigint = null, Document_DocumentKind_Ref bigint = null,
  Document_Kind tinyint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllDocuments($1, $2, $3, $4, $5, $6, $7, $8, $9) $$;

create function SelectDocuments(Document_ID bigint = null)
returns setof Documents_View language sql as $$
  select * from Documents_View v
  where ($1 is null or v.Document_ID = $1)
  order by v.Document_ID $$;

-- The prices of a store document (Str_DocumentPrice, DocumentReport.sql), what is left to pay included.
create function SelectDocumentPrices(Document_ID bigint = null)
returns table (Document_ID bigint, Document_DetailsPrice numeric, Document_DetailsDiscount numeric, Document_DetailsTax numeric,
  Document_DetailsReturn numeric, Document_FinalPrice numeric, Document_Paid numeric, Document_Return numeric, Document_Remain numeric)
language sql as $$
  select p.*, p.Document_FinalPrice - p.Document_Paid from Str_DocumentPrice p where p.Document_ID = $1 $$;
