-- PersonelPremiums (QuameTia.PersonelPremiums).
create function SelectAllPersonelPremiums(PersonelPremium_Branch_Ref bigint = null, PersonelPremium_FromDate timestamp = null,
  PersonelPremium_ToDate timestamp = null, PersonelPremium_PremiumType_Ref bigint = null,
  PersonelPremiumDtl_Customer_Ref bigint = null, PremiumType_TypeCodeException integer = null)
returns setof Pay_PersonelPremium_View language sql as $$
  select * from Pay_PersonelPremium_View v
  where ($1 is null or v.PersonelPremium_Branch_Ref = $1)
    and ($4 is null or v.PersonelPremium_PremiumType_Ref = $4)
  order by v.PersonelPremium_ID $$;

create function SelectPersonelPremiums(PersonelPremium_ID bigint = null)
returns setof Pay_PersonelPremium_View language sql as $$
  select * from Pay_PersonelPremium_View v
  where ($1 is null or v.PersonelPremium_ID = $1)
  order by v.PersonelPremium_ID $$;
