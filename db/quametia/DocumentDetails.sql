-- DocumentDetails (QuameTia.DocumentDetails).
create function InsertStr_DocumentDtl(DocumentDtl_Document_Ref bigint = null, DocumentDtl_Storage_Ref bigint = null,
  DocumentDtl_DocumentDtl_Ref bigint = null, DocumentDtl_OrderDtl_Ref bigint = null,
  DocumentDtl_Stuff_Ref bigint = null, DocumentDtl_Count integer = null, DocumentDtl_UnitPrice numeric = null,
  DocumentDtl_Discount numeric = null, DocumentDtl_Description text = null, DocumentDtl_AddedTax integer = null,
  Year_ID bigint = null)
returns bigint language sql as $$
  insert into Str_DocumentDtl (DocumentDtl_Document_Ref, DocumentDtl_Storage_Ref, DocumentDtl_DocumentDtl_Ref, DocumentDtl_OrderDtl_Ref,
    DocumentDtl_Stuff_Ref, DocumentDtl_Count, DocumentDtl_UnitPrice, DocumentDtl_Discount, DocumentDtl_Description,
    DocumentDtl_AddedTax)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)
  returning DocumentDtl_ID $$;

create function UpdateStr_DocumentDtl(DocumentDtl_ID bigint = null, DocumentDtl_Storage_Ref bigint = null, DocumentDtl_DocumentDtl_Ref bigint = null,
  DocumentDtl_OrderDtl_Ref bigint = null, DocumentDtl_Stuff_Ref bigint = null, DocumentDtl_Count integer = null,
  DocumentDtl_UnitPrice numeric = null, DocumentDtl_Discount numeric = null, DocumentDtl_Description text = null,
  DocumentDtl_AddedTax integer = null, Year_ID bigint = null)
returns void language sql as $$
  update Str_DocumentDtl set DocumentDtl_Storage_Ref = $2, DocumentDtl_DocumentDtl_Ref = $3, DocumentDtl_OrderDtl_Ref = $4,
    DocumentDtl_Stuff_Ref = $5, DocumentDtl_Count = $6, DocumentDtl_UnitPrice = $7, DocumentDtl_Discount = $8,
    DocumentDtl_Description = $9, DocumentDtl_AddedTax = $10
  where DocumentDtl_ID = $1 $$;

-- An invoice's stuff line with the stuff's name and code, its final price (count by unit price, less the discount,
-- with the added tax percent) and how many of it came back (the lines that refer to it).
create view DocumentDetails_View as
  select l.*, s.Stuff_Name, s.Stuff_Code,
         round((l.DocumentDtl_Count * coalesce(l.DocumentDtl_UnitPrice, 0) - coalesce(l.DocumentDtl_Discount, 0))
           * (100 + coalesce(l.DocumentDtl_AddedTax, 0)) / 100) as DocumentDtl_FinalPrice,
         (select coalesce(sum(r.DocumentDtl_Count), 0) from Str_DocumentDtl r where r.DocumentDtl_DocumentDtl_Ref = l.DocumentDtl_ID)::integer as DocumentDtl_Return
  from Str_DocumentDtl l
  left join Str_Stuff s on s.Stuff_ID = l.DocumentDtl_Stuff_Ref;

create function SelectAllDocumentDetails(DocumentDtl_Document_Ref bigint = null)
returns setof DocumentDetails_View language sql as $$
  select * from DocumentDetails_View v
  where ($1 is null or v.DocumentDtl_Document_Ref = $1)
  order by v.DocumentDtl_ID $$;

create function SelectDocumentDetails(DocumentDtl_ID bigint = null)
returns setof DocumentDetails_View language sql as $$
  select * from DocumentDetails_View v
  where ($1 is null or v.DocumentDtl_ID = $1)
  order by v.DocumentDtl_ID $$;

create function SelectRegistrationDocumentDetails(Registration_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Registration_ID = $1)
  order by v.Registration_ID $$;
