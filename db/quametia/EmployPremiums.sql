-- EmployPremiums (QuameTia.EmployPremiums).
create function SelectAllEmployPremiums(EmployPremium_EmployType_Ref bigint = null, PremiumType_Kind bigint = null, PremiumType_Company_Ref bigint = null)
returns setof Pay_PremiumType_View language sql as $$
  select * from Pay_PremiumType_View v
  where ($2 is null or v.PremiumType_Kind = $2)
    and ($3 is null or v.PremiumType_Company_Ref = $3)
  order by v.PremiumType_ID $$;
