-- CashDocument (QuameTia.CashDocument).
create function SelectAllCashDocument(Cash_Branch_Ref bigint = null, Cash_Department_Ref bigint = null, Cash_Term_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Account_Bank_Ref bigint = null,
  Account_IsCash boolean = null, CashDtl_WorkBook_Ref bigint = null, Cash_Customer_Ref bigint = null,
  User_ID bigint = null, Keyword text = null, PageNo integer = null, RowCount integer = null)
returns setof Csh_Cash_View language sql as $$
  -- TotalCount: how many rows match, on every row of the page (the caller drops the page when it is 0).
  -- CashDtl_WorkBook_Ref: the work book the document is in now (its latest row's).
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Csh_Cash_View v
  where ($1 is null or v.Cash_Branch_Ref = $1)
    and ($2 is null or v.Cash_Department_Ref = $2)
    and ($3 is null or v.Cash_Term_Ref = $3)
    and ($4 is null or v.Cash_Account_Ref = $4)
    and ($5 is null or v.Cash_PaymentType_Ref = $5)
    and ($6 is null or v.Account_Bank_Ref = $6)
    and ($7 is null or v.Account_IsCash = $7)
    and ($8 is null or (select x.CashDtl_WorkBook_Ref from Csh_CashDtl x where x.CashDtl_Cash_Ref = v.Cash_ID order by x.CashDtl_Row desc limit 1) = $8)
    and ($9 is null or v.Cash_Customer_Ref = $9)
    and ($10 is null or v.User_ID = $10)
    and ($11 is null or $11 = '' or concat_ws(' ', v.Cash_DocNumber, v.Cash_BankName, v.Cash_BranchName, v.Cash_PayTo, v.Cash_For, v.Cash_Description) like '%' || $11 || '%')
  order by v.Cash_ID
  offset greatest(coalesce($12, 1) - 1, 0) * coalesce($13, 2147483647) limit $13 $$;

create function SelectAllCashDocumentPrice(Cash_Branch_Ref bigint = null, Cash_Department_Ref bigint = null, Cash_Term_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_Customer_Ref bigint = null, Cash_PaymentType_Ref bigint = null,
  Account_Bank_Ref bigint = null, Account_IsCash boolean = null, User_ID bigint = null, Keyword text = null,
  PageNo integer = null, RowCount integer = null)
returns setof Csh_Cash_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Csh_Cash_View v
  where ($1 is null or v.Cash_Branch_Ref = $1)
    and ($2 is null or v.Cash_Department_Ref = $2)
    and ($3 is null or v.Cash_Term_Ref = $3)
    and ($4 is null or v.Cash_Account_Ref = $4)
    and ($5 is null or v.Cash_Customer_Ref = $5)
    and ($6 is null or v.Cash_PaymentType_Ref = $6)
    and ($7 is null or v.Account_Bank_Ref = $7)
    and ($8 is null or v.Account_IsCash = $8)
    and ($9 is null or v.User_ID = $9)
    and ($10 is null or $10 = '' or concat_ws(' ', v.Cash_DocNumber, v.Cash_BankName, v.Cash_BranchName, v.Cash_PayTo, v.Cash_For, v.Cash_Description) like '%' || $10 || '%')
  order by v.Cash_ID
  offset greatest(coalesce($11, 1) - 1, 0) * coalesce($12, 2147483647) limit $12 $$;

create function SelectCashDocument(Cash_ID bigint = null)
returns setof Csh_Cash_View language sql as $$
  select * from Csh_Cash_View v
  where ($1 is null or v.Cash_ID = $1)
  order by v.Cash_ID $$;

-- The day's cheques (payment type 1) of the branch and kind, each with its latest row (where the cheque is now).
create function SelectTodayCheques(Cash_Branch_Ref bigint = null, Cash_Kind tinyint = null, Cash_Date timestamp = null)
returns setof Csh_Cash_View language sql as $$
  select (jsonb_populate_record(v, to_jsonb(d))).* from Csh_Cash_View v
  left join lateral (select * from Csh_CashDtl where CashDtl_Cash_Ref = v.Cash_ID order by CashDtl_Row desc limit 1) d on true
  where v.Cash_Type = 1
    and ($1 is null or v.Cash_Branch_Ref = $1)
    and ($2 is null or v.Cash_Kind = $2)
    and ($3 is null or v.Cash_Date::date = $3::date)
  order by v.Cash_ID $$;
