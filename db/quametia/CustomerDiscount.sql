-- CustomerDiscount (QuameTia.CustomerDiscount).
create function InsertPub_CustomerDiscountRel(CustomerDiscountRel_Branch_Ref bigint = null, CustomerDiscountRel_Customer_Ref bigint = null,
  CustomerDiscountRel_DiscountType_Ref bigint = null, CustomerDiscountRel_Amount float8 = null,
  CustomerDiscountRel_Description text = null, CustomerDiscountRel_BeginDate timestamp = null,
  CustomerDiscountRel_EndDate timestamp = null)
returns bigint language sql as $$
  insert into Pub_CustomerDiscountRel (CustomerDiscountRel_Branch_Ref, CustomerDiscountRel_Customer_Ref, CustomerDiscountRel_DiscountType_Ref,
    CustomerDiscountRel_Amount, CustomerDiscountRel_Description, CustomerDiscountRel_BeginDate,
    CustomerDiscountRel_EndDate)
  values ($1, $2, $3, $4, $5, $6, $7)
  returning CustomerDiscountRel_ID $$;

create function UpdatePub_CustomerDiscountRel(CustomerDiscountRel_ID bigint = null, CustomerDiscountRel_Branch_Ref bigint = null,
  CustomerDiscountRel_Customer_Ref bigint = null, CustomerDiscountRel_DiscountType_Ref bigint = null,
  CustomerDiscountRel_Amount float8 = null, CustomerDiscountRel_Description text = null,
  CustomerDiscountRel_BeginDate timestamp = null, CustomerDiscountRel_EndDate timestamp = null)
returns void language sql as $$
  update Pub_CustomerDiscountRel set CustomerDiscountRel_Branch_Ref = $2, CustomerDiscountRel_Customer_Ref = $3,
    CustomerDiscountRel_DiscountType_Ref = $4, CustomerDiscountRel_Amount = $5, CustomerDiscountRel_Description = $6,
    CustomerDiscountRel_BeginDate = $7, CustomerDiscountRel_EndDate = $8
  where CustomerDiscountRel_ID = $1 $$;

create function SelectAllCustomerDiscount(CustomerDiscountRel_Customer_Ref bigint = null, CustomerDiscountRel_Branch_Ref bigint = null,
  UserDiscountRel_User_Ref bigint = null, DiscountType_Active boolean = null,
  CustomerDiscountRel_Date timestamp = null)
returns setof Pub_CustomerDiscountRel_View language sql as $$
  select * from Pub_CustomerDiscountRel_View v
  where ($1 is null or v.CustomerDiscountRel_Customer_Ref = $1)
    and ($2 is null or v.CustomerDiscountRel_Branch_Ref = $2)
    and ($4 is null or v.DiscountType_Active = $4)
  order by v.CustomerDiscountRel_ID $$;
