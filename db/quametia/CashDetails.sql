-- CashDetails (QuameTia.CashDetails).
create function SelectAllCashDetails(CashDtl_Cash_Ref bigint = null, User_ID bigint = null)
returns setof Csh_CashDtl_View language sql as $$
  select * from Csh_CashDtl_View v
  where ($1 is null or v.CashDtl_Cash_Ref = $1)
    and ($2 is null or v.User_ID = $2)
  order by v.CashDtl_ID $$;

create function SelectCashDetails(CashDtl_ID bigint = null)
returns setof Csh_CashDtl_View language sql as $$
  select * from Csh_CashDtl_View v
  where ($1 is null or v.CashDtl_ID = $1)
  order by v.CashDtl_ID $$;
