-- Coding (QuameTia.Coding).
create function SelectCoding(Year_ID bigint = null, Coding_Company_Ref bigint = null, Coding_Branch_Ref bigint = null, Code_Coll bigint = null,
  Code_Moin bigint = null, Code_Joz1 bigint = null, Code_Joz2 bigint = null, Code_Joz3 bigint = null,
  Code_Joz4 bigint = null, Code_Joz5 bigint = null)
returns setof Acc_Coding_View language sql as $$
  select * from Acc_Coding_View v
  where ($2 is null or v.Coding_Company_Ref = $2)
    and ($3 is null or v.Coding_Branch_Ref = $3)
  order by v.Coding_ID $$;
