-- CustomerPhone (QuameTia.CustomerPhone).
create function InsertPub_CustomerPhoneRel(CustomerPhoneRel_Customer_Ref bigint = null, CustomerPhoneRel_PhoneType_Ref bigint = null,
  CustomerPhoneRel_PhoneCaption text = null, CustomerPhoneRel_Phone text = null, CustomerPhoneRel_Sms boolean = null)
returns bigint language sql as $$
  insert into Pub_CustomerPhoneRel (CustomerPhoneRel_Customer_Ref, CustomerPhoneRel_PhoneType_Ref, CustomerPhoneRel_PhoneCaption,
    CustomerPhoneRel_Phone, CustomerPhoneRel_Sms)
  values ($1, $2, $3, $4, $5)
  returning CustomerPhoneRel_ID $$;

create function UpdatePub_CustomerPhoneRel(CustomerPhoneRel_ID bigint = null, CustomerPhoneRel_PhoneType_Ref bigint = null,
  CustomerPhoneRel_PhoneCaption text = null, CustomerPhoneRel_Phone text = null, CustomerPhoneRel_Sms boolean = null)
returns void language sql as $$
  update Pub_CustomerPhoneRel set CustomerPhoneRel_PhoneType_Ref = $2, CustomerPhoneRel_PhoneCaption = $3, CustomerPhoneRel_Phone = $4,
    CustomerPhoneRel_Sms = $5
  where CustomerPhoneRel_ID = $1 $$;

create function SelectAllCustomerPhone(CustomerPhoneRel_Customer_Ref bigint = null)
returns setof Pub_CustomerPhoneRel_View language sql as $$
  select * from Pub_CustomerPhoneRel_View v
  where ($1 is null or v.CustomerPhoneRel_Customer_Ref = $1)
  order by v.CustomerPhoneRel_ID $$;

create function SearchCustomerPhone(PhoneNumber text = null, Branch_ID bigint = null)
returns setof Pub_CustomerPhoneRel_View language sql as $$
  select * from Pub_CustomerPhoneRel_View v
  where ltrim(v.CustomerPhoneRel_Phone, '0') = ltrim($1, '0')
    and exists (select 1 from Pub_CustomerBranchRel r where r.CustomerBranchRel_Customer_Ref = v.CustomerPhoneRel_Customer_Ref and r.CustomerBranchRel_Branch_Ref = $2)
  order by v.CustomerPhoneRel_ID $$;
