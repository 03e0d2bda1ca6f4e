-- DocumentDetailReview (QuameTia.DocumentDetailReview).
create function SelectAllDocumentDetailReviewPrevious(Document_Year_Ref bigint = null, Document_Date timestamp = null, Coding_ID bigint = null, Tafsily_ID bigint = null,
  Branch_ID bigint = null)
returns setof Acc_DocumentDtl_View language sql as $$
  select * from Acc_DocumentDtl_View v
  where ($1 is null or v.Document_Year_Ref = $1)
    and ($2 is null or v.Document_Date = $2)
    and ($3 is null or v.Coding_ID = $3)
    and ($4 is null or v.Tafsily_ID = $4)
    and ($5 is null or v.Branch_ID = $5)
  order by v.DocumentDtl_ID $$;

create function SelectAllDocumentDetailReviewNext(Document_Year_Ref bigint = null, Document_BeginDate timestamp = null, Document_EndDate timestamp = null,
  Coding_ID bigint = null, Tafsily_ID bigint = null, Branch_ID bigint = null, SearchDate timestamp = null,
  SearchDes text = null, SearchDebt numeric = null, SearchDemand numeric = null, SearchRemain numeric = null,
  SearchNumber integer = null, SearchDtlDate timestamp = null)
returns setof Acc_DocumentDtl_View language sql as $$
  select * from Acc_DocumentDtl_View v
  where ($1 is null or v.Document_Year_Ref = $1)
    and ($2 is null or v.Document_Date >= $2)
    and ($3 is null or v.Document_Date <= $3)
    and ($4 is null or v.Coding_ID = $4)
    and ($5 is null or v.Tafsily_ID = $5)
    and ($6 is null or v.Branch_ID = $6)
  order by v.DocumentDtl_ID $$;

create function SelectAllDocumentDetailReviewNextSum(Document_Year_Ref bigint = null, Document_BeginDate timestamp = null, Document_EndDate timestamp = null,
  Coding_ID bigint = null, Tafsily_ID bigint = null, Branch_ID bigint = null, SearchDate timestamp = null,
  SearchDes text = null, SearchDebt numeric = null, SearchDemand numeric = null, SearchRemain numeric = null,
  SearchNumber integer = null, SearchDtlDate timestamp = null)
returns setof Acc_DocumentDtl_View language sql as $$
  select * from Acc_DocumentDtl_View v
  where ($1 is null or v.Document_Year_Ref = $1)
    and ($2 is null or v.Document_Date >= $2)
    and ($3 is null or v.Document_Date <= $3)
    and ($4 is null or v.Coding_ID = $4)
    and ($5 is null or v.Tafsily_ID = $5)
    and ($6 is null or v.Branch_ID = $6)
  order by v.DocumentDtl_ID $$;
