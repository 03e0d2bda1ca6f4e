-- ClassDiscount (QuameTia.ClassDiscount).
create function SelectAllClassDiscount(ClassDiscountRel_Class_Ref bigint = null, UserDiscountRel_User_Ref bigint = null,
  DiscountType_Active boolean = null)
returns setof Pub_DiscountType_View language sql as $$
  -- The class's discounts with their types; UserDiscountRel_ID is the given user's access to the type.
  select j.* from Edu_ClassDiscountRel c
  join Pub_DiscountType_View v on v.DiscountType_ID = c.ClassDiscountRel_DiscountType_Ref
  cross join lateral jsonb_populate_record(v, jsonb_build_object('classdiscountrel_id', c.ClassDiscountRel_ID,
    'classdiscountrel_class_ref', c.ClassDiscountRel_Class_Ref, 'classdiscountrel_discounttype_ref', c.ClassDiscountRel_DiscountType_Ref,
    'classdiscountrel_amount', c.ClassDiscountRel_Amount, 'userdiscountrel_id',
    (select r.UserDiscountRel_ID from Pub_UserDiscountRel r
     where r.UserDiscountRel_DiscountType_Ref = v.DiscountType_ID and r.UserDiscountRel_User_Ref = $2 limit 1))) j
  where c.ClassDiscountRel_Class_Ref = $1
    and ($3 is null or v.DiscountType_Active = $3)
  order by c.ClassDiscountRel_ID $$;
