-- BankPrice (QuameTia.BankPrice).
create function SelectBankPrice(Cash_Branch_Ref bigint = null, Cash_Account_Ref bigint = null, Account_Bank_Ref bigint = null,
  Cash_Department_Ref bigint = null, Cash_Term_Ref bigint = null, Cash_Customer_Ref bigint = null)
returns setof Csh_Cash_View language sql as $$
  select * from Csh_Cash_View v
  where ($1 is null or v.Cash_Branch_Ref = $1)
    and ($2 is null or v.Cash_Account_Ref = $2)
    and ($3 is null or v.Account_Bank_Ref = $3)
    and ($4 is null or v.Cash_Department_Ref = $4)
    and ($5 is null or v.Cash_Term_Ref = $5)
    and ($6 is null or v.Cash_Customer_Ref = $6)
  order by v.Cash_ID $$;
