-- DocumentReport (QuameTia.DocumentReport): invoices and other store documents (Str_Document) of a company's year with
-- their prices: the lines' price, discount and added tax, what returned documents (Document_Document_Ref) gave back,
-- the document's fare and discount, and what its payments (Csh_Payment) paid.
create view Str_DocumentPrice as
  select d.Document_ID,
         coalesce(l.Price, 0) as Document_DetailsPrice, coalesce(l.Discount, 0) as Document_DetailsDiscount,
         coalesce(l.Tax, 0) as Document_DetailsTax, coalesce(r.Price, 0) as Document_DetailsReturn,
         coalesce(l.Price, 0) - coalesce(l.Discount, 0) + coalesce(l.Tax, 0) + coalesce(d.Document_Fare, 0)
           - coalesce(d.Document_Discount, 0) - coalesce(r.Price, 0) as Document_FinalPrice,
         coalesce(p.Paid, 0) as Document_Paid, coalesce(r.Price, 0) as Document_Return
  from Str_Document d
  left join lateral (select sum(x.DocumentDtl_Count * x.DocumentDtl_UnitPrice) as Price, sum(coalesce(x.DocumentDtl_Discount, 0)) as Discount,
                            sum(round((x.DocumentDtl_Count * x.DocumentDtl_UnitPrice - coalesce(x.DocumentDtl_Discount, 0)) * coalesce(x.DocumentDtl_AddedTax, 0) / 100)) as Tax
                     from Str_DocumentDtl x where x.DocumentDtl_Document_Ref = d.Document_ID) l on true
  left join lateral (select sum(x.DocumentDtl_Count * x.DocumentDtl_UnitPrice - coalesce(x.DocumentDtl_Discount, 0)) as Price
                     from Str_Document rd join Str_DocumentDtl x on x.DocumentDtl_Document_Ref = rd.Document_ID
                     where rd.Document_Document_Ref = d.Document_ID and not coalesce(rd.Document_Cancel, false)) r on true
  left join lateral (select sum(y.Payment_Price) as Paid from Csh_Payment y where y.Payment_Document_Ref = d.Document_ID) p on true;

-- What is left to pay of a store document: its final price less its payments.
create function fncGetRemainDocument(Document_ID bigint)
returns numeric language sql stable as $$
  select coalesce((select p.Document_FinalPrice - p.Document_Paid from Str_DocumentPrice p where p.Document_ID = $1), 0) $$;

create function SelectAllDocumentReport(Branch_Company_Ref bigint = null, Document_Year_Ref bigint = null, Document_DocumentKind_Ref text = null,
  Document_Branch_Ref bigint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null, Class_Course_Ref bigint = null,
  Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null, DocumentDtl_Stuff_Ref bigint = null,
  Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null, Document_DateTo timestamp = null,
  Document_NumberFrom bigint = null, Document_NumberTo bigint = null, Document_Description text = null, Invoice_Remain text = null,
  PageNo integer = null, RowCount integer = null)
returns table (Document_ID bigint, Document_Branch_Ref bigint, Document_Year_Ref bigint, Document_Storage_Ref bigint,
  Document_DocumentKind_Ref bigint, Document_Customer_Ref bigint, Document_Department_Ref bigint, Document_Term_Ref bigint,
  Document_Registration_Ref bigint, Document_WaitingList_Ref bigint, Document_User_Ref bigint, Document_Document_Ref bigint,
  Document_Order_Ref bigint, Document_Kind tinyint, Document_Number bigint, Document_FNumber bigint, Document_Date timestamp,
  Document_Description text, Document_Cancel boolean, Document_Archive boolean, Document_Fare numeric, Document_Prepayment numeric,
  Document_Discount numeric, Document_PercDiscount integer, Document_ReceiveType tinyint, Document_ReceiveStatus tinyint,
  Document_TrackingCode text, Document_Ok boolean, Document_FromWeb boolean,
  Document_DetailsPrice numeric, Document_DetailsDiscount numeric, Document_DetailsTax numeric, Document_DetailsReturn numeric,
  Document_FinalPrice numeric, Document_Paid numeric, Document_Return numeric, Document_Remain numeric,
  Customer_FName text, Customer_LName text, Customer_Address text, Customer_Phone text, Branch_Name text,
  Department_Name text, Term_Name text, Term_LName text, TotalCount integer) language sql as $$
  select d.Document_ID, d.Document_Branch_Ref, d.Document_Year_Ref, d.Document_Storage_Ref, d.Document_DocumentKind_Ref,
         d.Document_Customer_Ref, d.Document_Department_Ref, d.Document_Term_Ref, d.Document_Registration_Ref, d.Document_WaitingList_Ref,
         d.Document_User_Ref, d.Document_Document_Ref, d.Document_Order_Ref, d.Document_Kind, d.Document_Number, d.Document_FNumber,
         d.Document_Date, d.Document_Description, d.Document_Cancel, d.Document_Archive, d.Document_Fare, d.Document_Prepayment,
         d.Document_Discount, d.Document_PercDiscount, d.Document_ReceiveType, d.Document_ReceiveStatus, d.Document_TrackingCode,
         d.Document_Ok, d.Document_FromWeb, p.Document_DetailsPrice, p.Document_DetailsDiscount, p.Document_DetailsTax,
         p.Document_DetailsReturn, p.Document_FinalPrice, p.Document_Paid, p.Document_Return, p.Document_FinalPrice - p.Document_Paid,
         c.Customer_FName, c.Customer_LName, c.Customer_Address, null::text, b.Branch_Name, dp.Department_Name, t.Term_Name,
         t.Term_LName, (count(*) over ())::integer
  from Str_Document d
  join Pub_Branch b on b.Branch_ID = d.Document_Branch_Ref
  join Str_DocumentPrice p on p.Document_ID = d.Document_ID
  left join Pub_Customer c on c.Customer_ID = d.Document_Customer_Ref
  left join Pub_Department dp on dp.Department_ID = d.Document_Department_Ref
  left join Edu_Term t on t.Term_ID = d.Document_Term_Ref
  where b.Branch_Company_Ref = $1 and d.Document_Year_Ref = $2
    and (coalesce($3, '') = '' or d.Document_DocumentKind_Ref::text = any (string_to_array($3, ',')))
    and ($4 is null or d.Document_Branch_Ref = $4)
    and ($5 is null or d.Document_Department_Ref = $5)
    and ($6 is null or d.Document_Term_Ref = $6)
    and ($7 is null or exists (select 1 from Edu_Registration r join Edu_Class k on k.Class_ID = r.Registration_Class_Ref
                               where r.Registration_ID = d.Document_Registration_Ref and k.Class_Course_Ref = $7))
    and ($8 is null or d.Document_Storage_Ref = $8)
    and ($9 is null or exists (select 1 from Str_DocumentDtl x join Str_Stuff s on s.Stuff_ID = x.DocumentDtl_Stuff_Ref
                               where x.DocumentDtl_Document_Ref = d.Document_ID and s.Stuff_StuffGroup_Ref = $9))
    and ($10 is null or exists (select 1 from Str_DocumentDtl x where x.DocumentDtl_Document_Ref = d.Document_ID and x.DocumentDtl_Stuff_Ref = $10))
    and ($11 is null or d.Document_Customer_Ref = $11)
    and ($12 is null or d.Document_Date >= $12) and ($13 is null or d.Document_Date <= $13)
    and ($14 is null or d.Document_Number >= $14) and ($15 is null or d.Document_Number <= $15)
    and (coalesce($16, '') = '' or d.Document_Description like '%' || $16 || '%')
    and (coalesce($17, '') = '' or ($17 = '1') = (p.Document_FinalPrice - p.Document_Paid > 0))
  order by d.Document_Date desc, d.Document_Number desc
  offset greatest(coalesce($18, 1) - 1, 0) * coalesce($19, 2147483647) limit $19 $$;

create function SelectAllDocumentReportCount(Branch_Company_Ref bigint = null, Document_Year_Ref bigint = null, Document_DocumentKind_Ref text = null,
  Document_Branch_Ref bigint = null, Document_Department_Ref bigint = null, Document_Term_Ref bigint = null, Class_Course_Ref bigint = null,
  Document_Storage_Ref bigint = null, Stuff_StuffGroup_Ref bigint = null, DocumentDtl_Stuff_Ref bigint = null,
  Document_Customer_Ref bigint = null, Document_DateFrom timestamp = null, Document_DateTo timestamp = null,
  Document_NumberFrom bigint = null, Document_NumberTo bigint = null, Document_Description text = null, Invoice_Remain text = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllDocumentReport($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17) $$;
