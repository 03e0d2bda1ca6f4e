-- CustomerTag (QuameTia.CustomerTag).
create function UpdatePub_CustomerTagRel(CustomerTagRel_ID bigint = null, CustomerTagRel_Tag_Ref bigint = null, CustomerTagRel_Date timestamp = null,
  CustomerTagRel_Description text = null)
returns void language sql as $$
  update Pub_CustomerTagRel set CustomerTagRel_Tag_Ref = $2, CustomerTagRel_Date = $3, CustomerTagRel_Description = $4
  where CustomerTagRel_ID = $1 $$;

create function InsertPub_CustomerTagRel(CustomerTagRel_Customer_Ref bigint = null, CustomerTagRel_Tag_Ref bigint = null, CustomerTagRel_Date timestamp = null,
  CustomerTagRel_Description text = null)
returns bigint language sql as $$
  insert into Pub_CustomerTagRel (CustomerTagRel_Customer_Ref, CustomerTagRel_Tag_Ref, CustomerTagRel_Date, CustomerTagRel_Description)
  values ($1, $2, $3, $4)
  returning CustomerTagRel_ID $$;

create function SelectAllCustomerTag(CustomerTagRel_Customer_Ref bigint = null, Tag_Branch_Ref bigint = null)
returns setof Pub_CustomerTagRel_View language sql as $$
  select * from Pub_CustomerTagRel_View v
  where ($1 is null or v.CustomerTagRel_Customer_Ref = $1)
    and ($2 is null or v.Tag_Branch_Ref = $2)
  order by v.CustomerTagRel_ID $$;
