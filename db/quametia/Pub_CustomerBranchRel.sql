-- Pub_CustomerBranchRel (QuameTia.Pub_CustomerBranchRel).
create view Pub_CustomerBranchRel_View as
  select t.*, j1.CustomerGroup_Name, j2.Branch_Name, j2.Branch_LName
  from Pub_CustomerBranchRel t
  left join Pub_CustomerGroup j1 on j1.CustomerGroup_ID = t.CustomerBranchRel_CustomerGroup_Ref
  left join Pub_Branch j2 on j2.Branch_ID = t.CustomerBranchRel_Branch_Ref;

create function DeletePub_CustomerBranchRel(CustomerBranchRel_ID bigint = null)
returns void language sql as $$
  delete from Pub_CustomerBranchRel where CustomerBranchRel_ID = $1 $$;

create function UpdatePub_CustomerBranchRel(CustomerBranchRel_ID bigint = null, CustomerBranchRel_CustomerGroup_Ref bigint = null,
  CustomerBranchRel_Reagent_Ref bigint = null, CustomerBranchRel_Visitor_Ref bigint = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, CustomerBranchRel_Organization_Ref bigint = null,
  CustomerBranchRel_Kind tinyint = null, CustomerBranchRel_Code text = null, CustomerBranchRel_AccCode bigint = null)
returns void language sql as $$
  update Pub_CustomerBranchRel set CustomerBranchRel_CustomerGroup_Ref = $2, CustomerBranchRel_Reagent_Ref = $3, CustomerBranchRel_Visitor_Ref = $4,
    CustomerBranchRel_MarketingType_Ref = $5, CustomerBranchRel_Organization_Ref = $6, CustomerBranchRel_Kind = $7,
    CustomerBranchRel_Code = $8, CustomerBranchRel_AccCode = $9
  where CustomerBranchRel_ID = $1 $$;

create function UpdatePub_CustomerBranchRel_Ok(CustomerBranchRel_ID bigint = null, CustomerBranchRel_Ok boolean = null)
returns void language sql as $$
  update Pub_CustomerBranchRel set CustomerBranchRel_Ok = $2
  where CustomerBranchRel_ID = $1 $$;

create function UpdatePub_CustomerBranchRel_AccCode(CustomerBranchRel_ID bigint = null, CustomerBranchRel_Customer_Ref bigint = null,
  CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_AccCode bigint = null)
returns void language sql as $$
  -- ID 0 (a company's tafsily, not a branch's): every membership of the customer takes the code.
  update Pub_CustomerBranchRel set CustomerBranchRel_AccCode = $4
  where CustomerBranchRel_ID = $1 or ($1 = 0 and CustomerBranchRel_Customer_Ref = $2) $$;

create function SelectAllPub_CustomerBranchRel(CustomerBranchRel_Customer_Ref bigint = null)
returns setof Pub_CustomerBranchRel_View language sql as $$
  select * from Pub_CustomerBranchRel_View v
  where ($1 is null or v.CustomerBranchRel_Customer_Ref = $1)
  order by v.CustomerBranchRel_ID $$;

create function SelectPub_CustomerBranchRel(CustomerBranchRel_ID bigint = null)
returns setof Pub_CustomerBranchRel_View language sql as $$
  select * from Pub_CustomerBranchRel_View v
  where ($1 is null or v.CustomerBranchRel_ID = $1)
  order by v.CustomerBranchRel_ID $$;

-- The highest code of that kind in the branch (the longer code is the higher).
create function SelectCustomerMaxCode(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_Kind tinyint = null)
returns text language sql as $$
  select v.CustomerBranchRel_Code from Pub_CustomerBranchRel v
  where v.CustomerBranchRel_Branch_Ref = $1 and v.CustomerBranchRel_Kind = $2 and coalesce(v.CustomerBranchRel_Code, '') <> ''
  order by length(v.CustomerBranchRel_Code) desc, v.CustomerBranchRel_Code desc limit 1 $$;

-- Whether another customer of that kind in the branch has the code.
create function ExistsCustomerCode(CustomerBranchRel_Kind tinyint = null, CustomerBranchRel_Customer_Ref bigint = null,
  CustomerBranchRel_Code text = null, CustomerBranchRel_Branch_Ref bigint = null)
returns boolean language sql as $$
  select exists (select 1 from Pub_CustomerBranchRel v where v.CustomerBranchRel_Branch_Ref = $4 and v.CustomerBranchRel_Kind = $1
                 and v.CustomerBranchRel_Code = $3 and v.CustomerBranchRel_Customer_Ref <> $2) $$;

