-- AccountingReport (QuameTia.AccountingReport).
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
  select count(*)::integer from Acc_Coding_View v $$;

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
returns setof Acc_Coding_View language sql as $$
  select * from Acc_Coding_View v
  order by v.Coding_ID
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
  select count(*)::integer from Acc_Coding_View v $$;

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
returns setof Acc_Coding_View language sql as $$
  select * from Acc_Coding_View v
  order by v.Coding_ID
  offset greatest(coalesce($29, 1) - 1, 0) * coalesce($30, 2147483647) limit $30 $$;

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
  select count(*)::integer from Acc_Coding_View v $$;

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
returns setof Acc_Coding_View language sql as $$
  select * from Acc_Coding_View v
  order by v.Coding_ID
  offset greatest(coalesce($28, 1) - 1, 0) * coalesce($29, 2147483647) limit $29 $$;

create function SelectAllAccountingFloatingCount(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Tafsily_Code bigint = null,
  Document_DateFrom timestamp = null, Document_DateTo timestamp = null, Document_Begin boolean = null,
  Document_Finish boolean = null, Document_ProfitLoss boolean = null)
returns integer language sql as $$
  select count(*)::integer from Acc_Document_View v
  where ($1 is null or v.Document_Year_Ref = $1)
    and ($2 is null or v.Document_Branch_Ref = $2)
    and ($4 is null or v.Document_Date >= $4)
    and ($5 is null or v.Document_Date <= $5) $$;

create function SelectAllAccountingFloating(Document_Year_Ref bigint = null, Document_Branch_Ref bigint = null, Tafsily_Code bigint = null,
  Document_DateFrom timestamp = null, Document_DateTo timestamp = null, Document_Begin boolean = null,
  Document_Finish boolean = null, Document_ProfitLoss boolean = null, PageNo integer = null, RowCount integer = null)
returns setof Acc_Coding_View language sql as $$
  select * from Acc_Coding_View v
  order by v.Coding_ID
  offset greatest(coalesce($9, 1) - 1, 0) * coalesce($10, 2147483647) limit $10 $$;
