-- DocumentDetailsReport (QuameTia.DocumentDetailsReport).
create function SelectAllDocumentDetailsReportCount(Branch_Company_Ref bigint = null, Document_Year_Ref bigint = null, Document_DocumentKind_Ref text = null,
  Document_Branch_Ref bigint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null,
  Class_Course_Ref bigint = null, Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null,
  DocumentDtl_Stuff_Ref bigint = null, Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Document_NumberFrom bigint = null, Document_NumberTo bigint = null,
  Document_Description text = null)
returns integer language sql as $$
  select count(*)::integer from Acc_Document_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Document_Year_Ref = $2)
    and ($4 is null or v.Document_Branch_Ref = $4)
    and ($12 is null or v.Document_Date >= $12)
    and ($13 is null or v.Document_Date <= $13)
    and ($14 is null or v.Document_Number >= $14::integer)
    and ($15 is null or v.Document_Number <= $15::integer) $$;

create function SelectAllDocumentDetailsReport(Branch_Company_Ref bigint = null, Document_Year_Ref bigint = null, Document_DocumentKind_Ref text = null,
  Document_Branch_Ref bigint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null,
  Class_Course_Ref bigint = null, Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null,
  DocumentDtl_Stuff_Ref bigint = null, Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Document_NumberFrom bigint = null, Document_NumberTo bigint = null,
  Document_Description text = null, PageNo integer = null, RowCount integer = null)
returns setof Acc_Document_View language sql as $$
  select * from Acc_Document_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Document_Year_Ref = $2)
    and ($4 is null or v.Document_Branch_Ref = $4)
    and ($12 is null or v.Document_Date >= $12)
    and ($13 is null or v.Document_Date <= $13)
    and ($14 is null or v.Document_Number >= $14::integer)
    and ($15 is null or v.Document_Number <= $15::integer)
  order by v.Document_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;
