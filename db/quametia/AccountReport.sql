-- AccountReport (QuameTia.AccountReport).
create function SelectAllAccountReportCount(Branch_Company_Ref bigint = null, Cash_Branch_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_Account_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_PaymentType_Ref text = null, CashDtl_DateFrom timestamp = null, CashDtl_DateTo timestamp = null,
  Cash_NumberFrom bigint = null, Cash_NumberTo bigint = null)
returns integer language sql as $$
  select count(*)::integer from Csh_Cash_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Cash_Branch_Ref = $2)
    and ($3 is null or v.Cash_Department_Ref = $3)
    and ($4 is null or v.Cash_Term_Ref = $4)
    and ($5 is null or v.Cash_Account_Ref = $5)
    and ($6 is null or v.Cash_Customer_Ref = $6)
    and ($7 is null or $7 = '' or v.Cash_PaymentType_Ref::text = $7)
    and ($10 is null or v.Cash_Number >= $10)
    and ($11 is null or v.Cash_Number <= $11) $$;

create function SelectAllAccountReport(Branch_Company_Ref bigint = null, Cash_Branch_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_Account_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_PaymentType_Ref text = null, CashDtl_DateFrom timestamp = null, CashDtl_DateTo timestamp = null,
  Cash_NumberFrom bigint = null, Cash_NumberTo bigint = null, PageNo integer = null, RowCount integer = null)
returns setof Csh_Cash_View language sql as $$
  select * from Csh_Cash_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Cash_Branch_Ref = $2)
    and ($3 is null or v.Cash_Department_Ref = $3)
    and ($4 is null or v.Cash_Term_Ref = $4)
    and ($5 is null or v.Cash_Account_Ref = $5)
    and ($6 is null or v.Cash_Customer_Ref = $6)
    and ($7 is null or $7 = '' or v.Cash_PaymentType_Ref::text = $7)
    and ($10 is null or v.Cash_Number >= $10)
    and ($11 is null or v.Cash_Number <= $11)
  order by v.Cash_ID
  offset greatest(coalesce($12, 1) - 1, 0) * coalesce($13, 2147483647) limit $13 $$;
