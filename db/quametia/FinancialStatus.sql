-- FinancialStatus (QuameTia.FinancialStatus).
create function SelectAllFinancialStatus(Branch_ID bigint = null, Customer_ID bigint = null, Department_ID bigint = null, Term_ID bigint = null,
  BeginDate timestamp = null, EndDate timestamp = null)
returns setof Pub_Branch_View language sql as $$
  select * from Pub_Branch_View v
  where ($1 is null or v.Branch_ID = $1)
    and ($2 is null or v.Customer_ID = $2)
  order by v.Branch_ID $$;

create function SelectAllFinancialStatusSummary(Status tinyint = null, Branch_ID bigint = null, Department_ID bigint = null, Term_ID bigint = null,
  CustomerGroup_ID bigint = null, BeginDate timestamp = null, EndDate timestamp = null, PageNo integer = null,
  RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  order by v.Customer_ID
  offset greatest(coalesce($8, 1) - 1, 0) * coalesce($9, 2147483647) limit $9 $$;
