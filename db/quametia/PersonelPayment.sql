-- PersonelPayment (QuameTia.PersonelPayment).
create function SelectAllPersonelPayment(Company_ID bigint = null, Branch_ID bigint = null, Customer_ID bigint = null, CustomerGroup_ID bigint = null,
  PersonelPayments_FromDate timestamp = null, PersonelPayments_ToDate timestamp = null)
returns setof Pay_PersonelPayments_View language sql as $$
  select * from Pay_PersonelPayments_View v
  where ($1 is null or v.Company_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or v.Customer_ID = $3)
    and ($4 is null or exists (select 1 from Pub_CustomerBranchRel r where r.CustomerBranchRel_Customer_Ref = v.Customer_ID
      and r.CustomerBranchRel_Branch_Ref = v.Branch_ID and r.CustomerBranchRel_CustomerGroup_Ref = $4))
    and ($5 is null or v.PersonelPayments_FromDate >= $5)
    and ($6 is null or v.PersonelPayments_ToDate <= $6)
  order by v.PersonelPayments_ID $$;

create function SelectPersonelPayment(PersonelPayments_ID bigint = null)
returns setof Pay_PersonelPayments_View language sql as $$
  select * from Pay_PersonelPayments_View v
  where ($1 is null or v.PersonelPayments_ID = $1)
  order by v.PersonelPayments_ID $$;
