-- PersonelPremiumPayment (QuameTia.PersonelPremiumPayment).
create function SelectAllPersonelPremiumPaymentCount(Branch_ID bigint = null, PersonelPremiumDtl_Customer_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from Csh_Cash_View v
  where ($1 is null or v.Branch_ID = $1)
    and ($3 is null or v.Cash_Department_Ref = $3)
    and ($4 is null or v.Cash_Term_Ref = $4) $$;

create function SelectAllPersonelPremiumPayment(Branch_ID bigint = null, PersonelPremiumDtl_Customer_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, User_ID bigint = null, PageNo integer = null, RowCount integer = null)
returns setof Csh_Cash_View language sql as $$
  select * from Csh_Cash_View v
  where ($1 is null or v.Branch_ID = $1)
    and ($3 is null or v.Cash_Department_Ref = $3)
    and ($4 is null or v.Cash_Term_Ref = $4)
    and ($5 is null or v.User_ID = $5)
  order by v.Cash_ID
  offset greatest(coalesce($6, 1) - 1, 0) * coalesce($7, 2147483647) limit $7 $$;

create function SelectPersonelPremiumPayment(PersonelPremiumDtl_ID bigint = null)
returns setof Pay_PersonelPremiumDtl_View language sql as $$
  select * from Pay_PersonelPremiumDtl_View v
  where ($1 is null or v.PersonelPremiumDtl_ID = $1)
  order by v.PersonelPremiumDtl_ID $$;
