-- ClassDiscount (QuameTia.ClassDiscount).
create function SelectAllClassDiscount(ClassDiscountRel_Class_Ref bigint = null, UserDiscountRel_User_Ref bigint = null,
  DiscountType_Active boolean = null)
returns setof Pub_DiscountType_View language sql as $$
  select * from Pub_DiscountType_View v
  where ($3 is null or v.DiscountType_Active = $3)
  order by v.DiscountType_ID $$;
