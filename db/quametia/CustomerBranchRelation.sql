-- CustomerBranchRelation (QuameTia.CustomerBranchRelation).
create function SelectAllCustomerBranchRelation(CustomerBranchRel_Customer_Ref bigint = null, CustomerBranchRel_Kind tinyint = null)
returns setof Pub_CustomerBranchRel_View language sql as $$
  select * from Pub_CustomerBranchRel_View v
  where ($1 is null or v.CustomerBranchRel_Customer_Ref = $1)
    and ($2 is null or v.CustomerBranchRel_Kind = $2)
  order by v.CustomerBranchRel_ID $$;
