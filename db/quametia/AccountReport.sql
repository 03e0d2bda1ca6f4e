-- AccountReport (QuameTia.AccountReport): an account's movements, one row per cash receipt or payment that is not
-- cancelled (its date CashDtl_Date), received money in Cash_Debt, paid money in Cash_Demand, and the balance so far.
create function AccountReportRows(Branch_Company_Ref bigint, Cash_Branch_Ref bigint, Cash_Department_Ref bigint,
  Cash_Term_Ref bigint, Cash_Account_Ref bigint, Cash_Customer_Ref bigint, Cash_PaymentType_Ref text,
  CashDtl_DateFrom timestamp, CashDtl_DateTo timestamp, Cash_NumberFrom bigint, Cash_NumberTo bigint)
returns setof Csh_Cash_View language sql stable as $$
  select (jsonb_populate_record(v, jsonb_build_object('rownumber', row_number() over w, 'cashdtl_date', v.Cash_Date,
    'cash_debt', case when v.Cash_Kind = 1 then v.Cash_Price else 0 end, 'cash_demand', case when v.Cash_Kind = 1 then 0 else v.Cash_Price end,
    'cash_remain', sum(case when v.Cash_Kind = 1 then v.Cash_Price else -v.Cash_Price end) over w,
    'customer_name', concat_ws(' ', v.Customer_FName, v.Customer_LName)))).*
  from Csh_Cash_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Cash_Branch_Ref = $2)
    and ($3 is null or v.Cash_Department_Ref = $3)
    and ($4 is null or v.Cash_Term_Ref = $4)
    and ($5 is null or v.Cash_Account_Ref = $5)
    and ($6 is null or v.Cash_Customer_Ref = $6)
    and ($7 is null or $7 = '' or v.Cash_PaymentType_Ref::text = any(string_to_array($7, ',')))
    and ($8 is null or v.Cash_Date >= $8)
    and ($9 is null or v.Cash_Date <= $9)
    and ($10 is null or v.Cash_Number >= $10)
    and ($11 is null or v.Cash_Number <= $11)
    and not coalesce(v.Cash_Cancel, false)
  window w as (order by v.Cash_Date, v.Cash_ID rows unbounded preceding) $$;

create function SelectAllAccountReportCount(Branch_Company_Ref bigint = null, Cash_Branch_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_Account_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_PaymentType_Ref text = null, CashDtl_DateFrom timestamp = null, CashDtl_DateTo timestamp = null,
  Cash_NumberFrom bigint = null, Cash_NumberTo bigint = null)
returns integer language sql as $$
  select count(*)::integer from AccountReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11) $$;

create function SelectAllAccountReport(Branch_Company_Ref bigint = null, Cash_Branch_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_Account_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_PaymentType_Ref text = null, CashDtl_DateFrom timestamp = null, CashDtl_DateTo timestamp = null,
  Cash_NumberFrom bigint = null, Cash_NumberTo bigint = null, PageNo integer = null, RowCount integer = null)
returns setof Csh_Cash_View language sql as $$
  select * from AccountReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11) v
  order by v.RowNumber
  offset greatest(coalesce($12, 1) - 1, 0) * coalesce($13, 2147483647) limit $13 $$;
