-- PersonelPremiumPayment (QuameTia.PersonelPremiumPayment).
-- A premium line paid out: the payment with its cash (CashPaymentCredit_View), the line, its premium and type, and the
-- person's code in the branch.
create view PersonelPremiumPayment_View as
  select v.*, d.PersonelPremiumDtl_ID, d.PersonelPremiumDtl_PersonelPremium_Ref, d.PersonelPremiumDtl_Customer_Ref,
         d.PersonelPremiumDtl_FromDate, d.PersonelPremiumDtl_ToDate, d.PersonelPremiumDtl_BeginTime, d.PersonelPremiumDtl_EndTime,
         d.PersonelPremiumDtl_Day, d.PersonelPremiumDtl_Hour, d.PersonelPremiumDtl_Minute, d.PersonelPremiumDtl_Price,
         m.PersonelPremium_Name, k.PremiumType_Name, k.PremiumType_Operation,
         (select b.CustomerBranchRel_Code from Pub_CustomerBranchRel b where b.CustomerBranchRel_Customer_Ref = d.PersonelPremiumDtl_Customer_Ref
          and b.CustomerBranchRel_Branch_Ref = v.Payment_Branch_Ref order by b.CustomerBranchRel_ID limit 1) as CustomerBranchRel_Code
  from CashPaymentCredit_View v
  join Pay_PersonelPremiumDtl d on d.PersonelPremiumDtl_ID = v.Payment_PersonelPremiumDtl_Ref
  left join Pay_PersonelPremium m on m.PersonelPremium_ID = d.PersonelPremiumDtl_PersonelPremium_Ref
  left join Pay_PremiumType k on k.PremiumType_ID = m.PersonelPremium_PremiumType_Ref;

create function SelectAllPersonelPremiumPaymentCount(Branch_ID bigint = null, PersonelPremiumDtl_Customer_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from SelectAllPersonelPremiumPayment($1, $2, $3, $4) $$;

-- The branch's premium payments (one person's, a department's, a term's, those the user entered), a page of them.
create function SelectAllPersonelPremiumPayment(Branch_ID bigint = null, PersonelPremiumDtl_Customer_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, User_ID bigint = null, PageNo integer = null, RowCount integer = null)
returns setof PersonelPremiumPayment_View language sql as $$
  select * from PersonelPremiumPayment_View v
  where ($1 is null or v.Payment_Branch_Ref = $1)
    and ($2 is null or v.PersonelPremiumDtl_Customer_Ref = $2)
    and ($3 is null or v.Cash_Department_Ref = $3)
    and ($4 is null or v.Cash_Term_Ref = $4)
    and ($5 is null or v.Cash_User_Ref = $5 or v.Credit_User_Ref = $5)
  order by v.Payment_ID desc
  offset greatest(coalesce($6, 1) - 1, 0) * coalesce($7, 2147483647) limit $7 $$;

create function SelectPersonelPremiumPayment(PersonelPremiumDtl_ID bigint = null)
returns setof Pay_PersonelPremiumDtl_View language sql as $$
  select * from Pay_PersonelPremiumDtl_View v
  where ($1 is null or v.PersonelPremiumDtl_ID = $1)
  order by v.PersonelPremiumDtl_ID $$;
