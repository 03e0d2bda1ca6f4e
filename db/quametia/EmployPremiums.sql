-- EmployPremiums (QuameTia.EmployPremiums).
-- An employment type's premiums with their premium types; with no employment type, the premium types alone.
create function SelectAllEmployPremiums(EmployPremium_EmployType_Ref bigint = null, PremiumType_Kind bigint = null, PremiumType_Company_Ref bigint = null)
returns setof Pay_PremiumType_View language sql as $$
  select r.* from Pay_PremiumType_View v
  left join Pay_EmployPremium e on e.EmployPremium_PremiumType_Ref = v.PremiumType_ID and e.EmployPremium_EmployType_Ref = $1
  cross join lateral jsonb_populate_record(v, coalesce(to_jsonb(e), '{}')) r
  where ($1 is null or e.EmployPremium_ID is not null)
    and ($2 is null or v.PremiumType_Kind = $2)
    and ($3 is null or v.PremiumType_Company_Ref = $3)
  order by e.EmployPremium_ID, v.PremiumType_ID $$;
