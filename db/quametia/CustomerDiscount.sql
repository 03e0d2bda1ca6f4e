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
  -- UserDiscountRel_ID is the given user's access to the discount type; CustomerDiscountRel_Date keeps the discounts
  -- running on that day.
  select j.* from Pub_CustomerDiscountRel_View v
  cross join lateral jsonb_populate_record(v, jsonb_build_object('userdiscountrel_id',
    (select r.UserDiscountRel_ID from Pub_UserDiscountRel r
     where r.UserDiscountRel_DiscountType_Ref = v.CustomerDiscountRel_DiscountType_Ref and r.UserDiscountRel_User_Ref = $3
       and ($2 is null or r.UserDiscountRel_Branch_Ref = $2) limit 1))) j
  where ($1 is null or v.CustomerDiscountRel_Customer_Ref = $1)
    and ($2 is null or v.CustomerDiscountRel_Branch_Ref = $2)
    and ($4 is null or v.DiscountType_Active = $4)
    and ($5 is null or (v.CustomerDiscountRel_BeginDate is null or v.CustomerDiscountRel_BeginDate::date <= $5::date)
      and (v.CustomerDiscountRel_EndDate is null or v.CustomerDiscountRel_EndDate::date >= $5::date))
  order by v.CustomerDiscountRel_ID $$;
