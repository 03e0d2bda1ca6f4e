-- DocumentDetailsReport (QuameTia.DocumentDetailsReport): the lines of the store documents (Str_DocumentDtl) of the
-- kinds given (a list of IDs), each with its document, stuff, customer and branch; a line's final price is
-- (count × price − discount) × (100 + tax) / 100, rounded.
create view DocumentDetailsReport_View as
  select l.*, round((coalesce(l.DocumentDtl_Count, 0) * coalesce(l.DocumentDtl_UnitPrice, 0) - coalesce(l.DocumentDtl_Discount, 0))
           * (100 + coalesce(l.DocumentDtl_AddedTax, 0)) / 100) as DocumentDtl_FinalPrice,
         d.Document_Branch_Ref, d.Document_Year_Ref, d.Document_DocumentKind_Ref, d.Document_Department_Ref, d.Document_Term_Ref,
         d.Document_Storage_Ref, d.Document_Customer_Ref, d.Document_Registration_Ref, d.Document_Date, d.Document_Number,
         d.Document_Description, d.Document_Cancel, s.Stuff_Code, s.Stuff_Name, s.Stuff_StuffGroup_Ref, c.Customer_FName, c.Customer_LName,
         b.Branch_Company_Ref, b.Branch_Name, null::integer as TotalCount
  from Str_DocumentDtl l
  join Str_Document d on d.Document_ID = l.DocumentDtl_Document_Ref
  left join Str_Stuff s on s.Stuff_ID = l.DocumentDtl_Stuff_Ref
  left join Pub_Customer c on c.Customer_ID = d.Document_Customer_Ref
  left join Pub_Branch b on b.Branch_ID = d.Document_Branch_Ref;

create function DocumentDetailsReportRows(Branch_Company_Ref bigint, Document_Year_Ref bigint, Document_DocumentKind_Ref text,
  Document_Branch_Ref bigint, Document_Department_Ref bigint, Document_Term_Ref bigint, Class_Course_Ref bigint,
  Document_Storage_Ref bigint, Stuff_StuffGroup_Ref bigint, DocumentDtl_Stuff_Ref bigint, Document_Customer_Ref bigint,
  Document_DateFrom timestamp, Document_DateTo timestamp, Document_NumberFrom bigint, Document_NumberTo bigint, Document_Description text)
returns setof DocumentDetailsReport_View language sql stable as $$
  select * from DocumentDetailsReport_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Document_Year_Ref = $2)
    and ($3 is null or $3 in ('', '0') or v.Document_DocumentKind_Ref::text = any(string_to_array($3, ',')))
    and ($4 is null or v.Document_Branch_Ref = $4)
    and ($5 is null or v.Document_Department_Ref = $5)
    and ($6 is null or v.Document_Term_Ref = $6)
    and ($7 is null or exists (select 1 from Edu_Registration r join Edu_Class k on k.Class_ID = r.Registration_Class_Ref
      where r.Registration_ID = v.Document_Registration_Ref and k.Class_Course_Ref = $7))
    and ($8 is null or v.Document_Storage_Ref = $8)
    and ($9 is null or v.Stuff_StuffGroup_Ref = $9)
    and ($10 is null or v.DocumentDtl_Stuff_Ref = $10)
    and ($11 is null or v.Document_Customer_Ref = $11)
    and ($12 is null or v.Document_Date >= $12)
    and ($13 is null or v.Document_Date <= $13)
    and ($14 is null or v.Document_Number >= $14)
    and ($15 is null or v.Document_Number <= $15)
    and ($16 is null or $16 = '' or v.Document_Description like '%' || $16 || '%') $$;

create function SelectAllDocumentDetailsReportCount(Branch_Company_Ref bigint = null, Document_Year_Ref bigint = null, Document_DocumentKind_Ref text = null,
  Document_Branch_Ref bigint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null,
  Class_Course_Ref bigint = null, Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null,
  DocumentDtl_Stuff_Ref bigint = null, Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Document_NumberFrom bigint = null, Document_NumberTo bigint = null,
  Document_Description text = null)
returns integer language sql as $$
  select count(*)::integer from DocumentDetailsReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16) $$;

create function SelectAllDocumentDetailsReport(Branch_Company_Ref bigint = null, Document_Year_Ref bigint = null, Document_DocumentKind_Ref text = null,
  Document_Branch_Ref bigint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null,
  Class_Course_Ref bigint = null, Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null,
  DocumentDtl_Stuff_Ref bigint = null, Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Document_NumberFrom bigint = null, Document_NumberTo bigint = null,
  Document_Description text = null, PageNo integer = null, RowCount integer = null)
returns setof DocumentDetailsReport_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).*
  from DocumentDetailsReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16) v
  order by v.Document_Date, v.DocumentDtl_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;
