-- DocumentDetailReview (QuameTia.DocumentDetailReview): a row of the chart's (or one detailed account's) lines in a year,
-- with its debit, credit and running balance (the review page).

-- The debit and credit sums and the balance before Document_Date.
create function SelectAllDocumentDetailReviewPrevious(Document_Year_Ref bigint = null, Document_Date timestamp = null, Coding_ID bigint = null, Tafsily_ID bigint = null,
  Branch_ID bigint = null)
returns table (DocumentDtl_Debt numeric, DocumentDtl_Demand numeric, DocumentDtl_Remain numeric) language sql as $$
  select s.Debt, s.Demand, s.Debt - s.Demand
  from Acc_DocumentDtlSum($3, $4, $1, $5, null, $2 - interval '1 microsecond', true, true) s $$;

-- The lines between the two dates in voucher order, each with the balance after it (the balance before the first date
-- included); the Search values pick lines out of them.
create function SelectAllDocumentDetailReviewNext(Document_Year_Ref bigint = null, Document_BeginDate timestamp = null, Document_EndDate timestamp = null,
  Coding_ID bigint = null, Tafsily_ID bigint = null, Branch_ID bigint = null, SearchDate timestamp = null,
  SearchDes text = null, SearchDebt numeric = null, SearchDemand numeric = null, SearchRemain numeric = null,
  SearchNumber integer = null, SearchDtlDate timestamp = null)
returns table (Document_Date timestamp, Document_Number integer, DocumentDtl_Row integer, DocumentDtl_Date timestamp,
  DocumentDtl_Debt numeric, DocumentDtl_Demand numeric, DocumentDtl_Remain numeric, DocumentDtl_Number float8,
  DocumentDtl_Des text, Branch_Name text) language sql as $$
  select * from (
    select d.Document_Date, d.Document_Number, l.DocumentDtl_Row, l.DocumentDtl_Date,
           greatest(l.DocumentDtl_Price, 0) as Debt, greatest(-l.DocumentDtl_Price, 0) as Demand,
           (select p.DocumentDtl_Remain from SelectAllDocumentDetailReviewPrevious($1, $2, $4, $5, $6) p)
             + sum(l.DocumentDtl_Price) over (order by d.Document_Date, d.Document_Number, l.DocumentDtl_Row, l.DocumentDtl_ID) as Remain,
           l.DocumentDtl_Number, l.DocumentDtl_Des, b.Branch_Name
    from Acc_DocumentDtl l join Acc_Document d on d.Document_ID = l.DocumentDtl_Document_Ref
    left join Pub_Branch b on b.Branch_ID = d.Document_Branch_Ref
    where l.DocumentDtl_Coding_Ref in (select Acc_CodingTree($4))
      and ($5 is null or l.DocumentDtl_Tafsily_Ref = $5)
      and d.Document_Year_Ref = $1 and ($6 is null or d.Document_Branch_Ref = $6)
      and d.Document_Date >= $2 and d.Document_Date <= $3
      and not coalesce(d.Document_Cancel, false)) r
  where ($7 is null or r.Document_Date = $7)
    and ($8 is null or r.DocumentDtl_Des like '%' || $8 || '%')
    and ($9 is null or r.Debt = $9)
    and ($10 is null or r.Demand = $10)
    and ($11 is null or r.Remain = $11)
    and ($12 is null or r.Document_Number = $12)
    and ($13 is null or r.DocumentDtl_Date = $13)
  order by r.Document_Date, r.Document_Number, r.DocumentDtl_Row $$;

-- The sums of the lines the same values pick, and their balance.
create function SelectAllDocumentDetailReviewNextSum(Document_Year_Ref bigint = null, Document_BeginDate timestamp = null, Document_EndDate timestamp = null,
  Coding_ID bigint = null, Tafsily_ID bigint = null, Branch_ID bigint = null, SearchDate timestamp = null,
  SearchDes text = null, SearchDebt numeric = null, SearchDemand numeric = null, SearchRemain numeric = null,
  SearchNumber integer = null, SearchDtlDate timestamp = null)
returns table (DocumentDtl_Debt numeric, DocumentDtl_Demand numeric, DocumentDtl_Remain numeric) language sql as $$
  select coalesce(sum(n.DocumentDtl_Debt), 0), coalesce(sum(n.DocumentDtl_Demand), 0),
         coalesce(sum(n.DocumentDtl_Debt), 0) - coalesce(sum(n.DocumentDtl_Demand), 0)
  from SelectAllDocumentDetailReviewNext($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13) n $$;
