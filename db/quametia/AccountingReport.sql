-- AccountingReport (QuameTia.AccountingReport).
-- The book: each voucher line with its voucher, its class's and its charge place's columns. Opening vouchers (type 1)
-- show when Document_Begin is set, closing ones (2, 3) when Document_Finish is.
create view AccountingBook_View as
  select v.*, d.Document_Type, d.Document_Cancel, j3.Class_ClassType_Ref, c.ChargePlace_Name
  from Acc_DocumentDtl_View v
  left join Acc_Document d on d.Document_ID = v.DocumentDtl_Document_Ref
  left join Edu_Class j3 on j3.Class_ID = v.DocumentDtl_Class_Ref
  left join Pub_ChargePlace c on c.ChargePlace_ID = v.DocumentDtl_ChargePlace_Ref;

create function SelectAllAccountingBookCount(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  Course_CourseGroup_Ref bigint = null, DocumentDtl_Class_Ref bigint = null, DocumentDtl_ChargePlace_Ref text = null,
  Document_NumberFrom integer = null, Document_NumberTo integer = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Coding_CollFrom bigint = null, Coding_CollTo bigint = null,
  Coding_MoinFrom bigint = null, Coding_MoinTo bigint = null, Coding_Joz1From bigint = null,
  Coding_Joz1To bigint = null, Coding_Joz2From bigint = null, Coding_Joz2To bigint = null,
  Coding_Joz3From bigint = null, Coding_Joz3To bigint = null, Coding_Joz4From bigint = null,
  Coding_Joz4To bigint = null, Document_Begin boolean = null, Document_Finish boolean = null,
  Sum_Coding boolean = null)
returns integer language sql as $$
  -- What SelectAllAccountingBook lists.
  select count(*)::integer from SelectAllAccountingBook($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18,
    $19, $20, $21, $22, $23, $24, $25, $26, $27, $28) $$;

create function SelectAllAccountingBook(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  Course_CourseGroup_Ref bigint = null, DocumentDtl_Class_Ref bigint = null, DocumentDtl_ChargePlace_Ref text = null,
  Document_NumberFrom integer = null, Document_NumberTo integer = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Coding_CollFrom bigint = null, Coding_CollTo bigint = null,
  Coding_MoinFrom bigint = null, Coding_MoinTo bigint = null, Coding_Joz1From bigint = null,
  Coding_Joz1To bigint = null, Coding_Joz2From bigint = null, Coding_Joz2To bigint = null,
  Coding_Joz3From bigint = null, Coding_Joz3To bigint = null, Coding_Joz4From bigint = null,
  Coding_Joz4To bigint = null, Document_Begin boolean = null, Document_Finish boolean = null,
  Sum_Coding boolean = null, PageNo integer = null, RowCount integer = null)
returns setof AccountingBook_View language sql as $$
  -- Sum_Coding: a voucher's lines on one account (and detailed account) are one row, the first, with their sum.
  select (jsonb_populate_record(x.v, case when coalesce($28, false) then jsonb_build_object('documentdtl_price', x.s) else '{}' end)).*
  from (select v, sum(v.DocumentDtl_Price) over w s, row_number() over (w order by v.DocumentDtl_Row, v.DocumentDtl_ID) n
  from AccountingBook_View v
  where ($1 is null or v.Document_Year_Ref = $1)
    and ($2 is null or v.Document_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Class_ClassType_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Course_CourseGroup_Ref = $7)
    and ($8 is null or v.DocumentDtl_Class_Ref = $8)
    and ($9 is null or $9 = '' or v.DocumentDtl_ChargePlace_Ref::text = $9)
    and ($10 is null or v.Document_Number >= $10) and ($11 is null or v.Document_Number <= $11)
    and ($12 is null or v.Document_Date >= $12) and ($13 is null or v.Document_Date <= $13)
    and ($14 is null or v.Coding_CodeColl >= $14) and ($15 is null or v.Coding_CodeColl <= $15)
    and ($16 is null or v.Coding_CodeMoin >= $16) and ($17 is null or v.Coding_CodeMoin <= $17)
    and ($18 is null or v.Coding_CodeJoz1 >= $18) and ($19 is null or v.Coding_CodeJoz1 <= $19)
    and ($20 is null or v.Coding_CodeJoz2 >= $20) and ($21 is null or v.Coding_CodeJoz2 <= $21)
    and ($22 is null or v.Coding_CodeJoz3 >= $22) and ($23 is null or v.Coding_CodeJoz3 <= $23)
    and ($24 is null or v.Coding_CodeJoz4 >= $24) and ($25 is null or v.Coding_CodeJoz4 <= $25)
    and (coalesce($26, false) or v.Document_Type is distinct from 1)
    and (coalesce($27, false) or v.Document_Type not in (2, 3) or v.Document_Type is null)
  window w as (partition by v.DocumentDtl_Document_Ref, v.Coding_ID, v.Tafsily_ID)) x
  where not coalesce($28, false) or x.n = 1
  order by (x.v).Document_Date, (x.v).Document_Number, (x.v).DocumentDtl_Row
  offset greatest(coalesce($29, 1) - 1, 0) * coalesce($30, 2147483647) limit $30 $$;

-- The balance: per account (its row of the chart and detailed account) the sum of its voucher lines within the book's
-- filters, debit minus credit (a positive price is a debit); cancelled vouchers never count.
create function SelectAllAccountingBalance(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  Course_CourseGroup_Ref bigint = null, DocumentDtl_Class_Ref bigint = null, DocumentDtl_ChargePlace_Ref text = null,
  Document_NumberFrom integer = null, Document_NumberTo integer = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Coding_CollFrom bigint = null, Coding_CollTo bigint = null,
  Coding_MoinFrom bigint = null, Coding_MoinTo bigint = null, Coding_Joz1From bigint = null,
  Coding_Joz1To bigint = null, Coding_Joz2From bigint = null, Coding_Joz2To bigint = null,
  Coding_Joz3From bigint = null, Coding_Joz3To bigint = null, Coding_Joz4From bigint = null,
  Coding_Joz4To bigint = null, Document_Begin boolean = null, Document_Finish boolean = null, PageNo integer = null,
  RowCount integer = null)
returns table (Coding_CodeColl bigint, Coding_DesColl text, Coding_CodeMoin bigint, Coding_DesMoin text,
  Coding_CodeJoz1 bigint, Coding_DesJoz1 text, Coding_CodeJoz2 bigint, Coding_DesJoz2 text, Coding_CodeJoz3 bigint,
  Coding_DesJoz3 text, Coding_CodeJoz4 bigint, Coding_DesJoz4 text, Tafsily_Code bigint, Tafsily_Des text,
  DocumentDtl_Price numeric) language sql as $$
  select v.Coding_CodeColl, v.Coding_DesColl, v.Coding_CodeMoin, v.Coding_DesMoin, v.Coding_CodeJoz1, v.Coding_DesJoz1,
         v.Coding_CodeJoz2, v.Coding_DesJoz2, v.Coding_CodeJoz3, v.Coding_DesJoz3, v.Coding_CodeJoz4, v.Coding_DesJoz4,
         v.Tafsily_Code, v.Tafsily_Des, sum(v.DocumentDtl_Price)
  from SelectAllAccountingBook($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24, $25, $26, $27) v
  where not coalesce(v.Document_Cancel, false)
  group by v.Coding_ID, v.Coding_CodeColl, v.Coding_DesColl, v.Coding_CodeMoin, v.Coding_DesMoin, v.Coding_CodeJoz1,
    v.Coding_DesJoz1, v.Coding_CodeJoz2, v.Coding_DesJoz2, v.Coding_CodeJoz3, v.Coding_DesJoz3, v.Coding_CodeJoz4,
    v.Coding_DesJoz4, v.Tafsily_ID, v.Tafsily_Code, v.Tafsily_Des
  order by v.Coding_CodeColl, v.Coding_CodeMoin, v.Coding_CodeJoz1, v.Coding_CodeJoz2, v.Coding_CodeJoz3, v.Coding_CodeJoz4,
    v.Tafsily_Code
  offset greatest(coalesce($28, 1) - 1, 0) * coalesce($29, 2147483647) limit $29 $$;

create function SelectAllAccountingBalanceCount(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  Course_CourseGroup_Ref bigint = null, DocumentDtl_Class_Ref bigint = null, DocumentDtl_ChargePlace_Ref text = null,
  Document_NumberFrom integer = null, Document_NumberTo integer = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Coding_CollFrom bigint = null, Coding_CollTo bigint = null,
  Coding_MoinFrom bigint = null, Coding_MoinTo bigint = null, Coding_Joz1From bigint = null,
  Coding_Joz1To bigint = null, Coding_Joz2From bigint = null, Coding_Joz2To bigint = null,
  Coding_Joz3From bigint = null, Coding_Joz3To bigint = null, Coding_Joz4From bigint = null,
  Coding_Joz4To bigint = null, Document_Begin boolean = null, Document_Finish boolean = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllAccountingBalance($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24, $25, $26, $27) $$;

-- The remain: the balance's rows, those left in debit (Remain_Status 1) or in credit (2) only, or all (0).
create function SelectAllAccountingRemain(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  Course_CourseGroup_Ref bigint = null, DocumentDtl_Class_Ref bigint = null, DocumentDtl_ChargePlace_Ref text = null,
  Document_NumberFrom integer = null, Document_NumberTo integer = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Coding_CollFrom bigint = null, Coding_CollTo bigint = null,
  Coding_MoinFrom bigint = null, Coding_MoinTo bigint = null, Coding_Joz1From bigint = null,
  Coding_Joz1To bigint = null, Coding_Joz2From bigint = null, Coding_Joz2To bigint = null,
  Coding_Joz3From bigint = null, Coding_Joz3To bigint = null, Coding_Joz4From bigint = null,
  Coding_Joz4To bigint = null, Document_Begin boolean = null, Document_Finish boolean = null,
  Remain_Status tinyint = null, PageNo integer = null, RowCount integer = null)
returns table (Coding_CodeColl bigint, Coding_DesColl text, Coding_CodeMoin bigint, Coding_DesMoin text,
  Coding_CodeJoz1 bigint, Coding_DesJoz1 text, Coding_CodeJoz2 bigint, Coding_DesJoz2 text, Coding_CodeJoz3 bigint,
  Coding_DesJoz3 text, Coding_CodeJoz4 bigint, Coding_DesJoz4 text, Tafsily_Code bigint, Tafsily_Des text,
  DocumentDtl_Price numeric) language sql as $$
  select * from SelectAllAccountingBalance($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24, $25, $26, $27) b
  where coalesce($28, 0) = 0 or ($28 = 1 and b.DocumentDtl_Price > 0) or ($28 = 2 and b.DocumentDtl_Price < 0)
  offset greatest(coalesce($29, 1) - 1, 0) * coalesce($30, 2147483647) limit $30 $$;

create function SelectAllAccountingRemainCount(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null,
  Course_CourseGroup_Ref bigint = null, DocumentDtl_Class_Ref bigint = null, DocumentDtl_ChargePlace_Ref text = null,
  Document_NumberFrom integer = null, Document_NumberTo integer = null, Document_DateFrom timestamp = null,
  Document_DateTo timestamp = null, Coding_CollFrom bigint = null, Coding_CollTo bigint = null,
  Coding_MoinFrom bigint = null, Coding_MoinTo bigint = null, Coding_Joz1From bigint = null,
  Coding_Joz1To bigint = null, Coding_Joz2From bigint = null, Coding_Joz2To bigint = null,
  Coding_Joz3From bigint = null, Coding_Joz3To bigint = null, Coding_Joz4From bigint = null,
  Coding_Joz4To bigint = null, Document_Begin boolean = null, Document_Finish boolean = null,
  Remain_Status tinyint = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllAccountingRemain($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24, $25, $26, $27, $28) $$;

-- The floating report: the voucher lines of a detailed account (Tafsily_Code) under every row of the chart, as the book
-- lists them; closing the profit and loss accounts (type 2) shows with Document_ProfitLoss, closing (3) with Document_Finish.
create function SelectAllAccountingFloatingCount(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Tafsily_Code bigint = null,
  Document_DateFrom timestamp = null, Document_DateTo timestamp = null, Document_Begin boolean = null,
  Document_Finish boolean = null, Document_ProfitLoss boolean = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllAccountingFloating($1, $2, $3, $4, $5, $6, $7, $8) $$;

create function SelectAllAccountingFloating(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Tafsily_Code bigint = null,
  Document_DateFrom timestamp = null, Document_DateTo timestamp = null, Document_Begin boolean = null,
  Document_Finish boolean = null, Document_ProfitLoss boolean = null, PageNo integer = null, RowCount integer = null)
returns setof AccountingBook_View language sql as $$
  select * from AccountingBook_View v
  where ($1 is null or v.Document_Year_Ref = $1)
    and ($2 is null or v.Document_Branch_Ref = $2)
    and ($3 is null or v.Tafsily_Code = $3)
    and ($4 is null or v.Document_Date >= $4)
    and ($5 is null or v.Document_Date <= $5)
    and (coalesce($6, false) or v.Document_Type is distinct from 1)
    and (coalesce($7, false) or v.Document_Type is distinct from 3)
    and (coalesce($8, false) or v.Document_Type is distinct from 2)
  order by v.Document_Date, v.Document_Number, v.DocumentDtl_Row
  offset greatest(coalesce($9, 1) - 1, 0) * coalesce($10, 2147483647) limit $10 $$;
