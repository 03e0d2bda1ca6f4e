-- PersonelPremiums (QuameTia.PersonelPremiums).
create function SelectAllPersonelPremiums(PersonelPremium_Branch_Ref bigint = null, PersonelPremium_FromDate timestamp = null,
  PersonelPremium_ToDate timestamp = null, PersonelPremium_PremiumType_Ref bigint = null,
  PersonelPremiumDtl_Customer_Ref bigint = null, PremiumType_TypeCodeException integer = null)
returns setof Pay_PersonelPremium_View language sql as $$
  select * from Pay_PersonelPremium_View v
  where ($1 is null or v.PersonelPremium_Branch_Ref = $1)
    and ($2 is null or v.PersonelPremium_Date >= $2)
    and ($3 is null or v.PersonelPremium_Date <= $3)
    and ($4 is null or v.PersonelPremium_PremiumType_Ref = $4)
    and ($5 is null or exists (select 1 from Pay_PersonelPremiumDtl d where d.PersonelPremiumDtl_PersonelPremium_Ref = v.PersonelPremium_ID
      and d.PersonelPremiumDtl_Customer_Ref = $5))
  order by v.PersonelPremium_ID $$;

create function SelectPersonelPremiums(PersonelPremium_ID bigint = null)
returns setof Pay_PersonelPremium_View language sql as $$
  select * from Pay_PersonelPremium_View v
  where ($1 is null or v.PersonelPremium_ID = $1)
  order by v.PersonelPremium_ID $$;
