-- CustomerDebtDemand (QuameTia.CustomerDebtDemand).
create function SelectCustomerDebtDemand(Customer_ID bigint = null, Branch_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Customer_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
  order by v.Registration_ID $$;
