-- BasketClasses (QuameTia.BasketClasses).
-- The classes (not yet registered) in the guest's or the customer's basket in the branch, with their basket rows.
create function Portal_SelectBasketClasses(Branch_ID bigint = null, Basket_Customer_Ref bigint = null, Basket_GuestID uuid = null)
returns setof Edu_Class_View language sql as $$
  select p.* from Por_BasketDtl_View b
  join Edu_Class_View v on v.Class_ID = b.BasketDtl_ItemID
  cross join lateral json_populate_record(v, json_build_object('basketdtl_id', b.BasketDtl_ID,
    'basketdtl_basket_ref', b.BasketDtl_Basket_Ref, 'basketdtl_itemid', b.BasketDtl_ItemID, 'basketdtl_term_ref', b.BasketDtl_Term_Ref,
    'basketdtl_tablename', b.BasketDtl_TableName, 'basketdtl_salary', b.BasketDtl_Salary,
    'basketdtl_sessionsalary', b.BasketDtl_SessionSalary, 'basketdtl_sessioncount', b.BasketDtl_SessionCount,
    'basketdtl_ok', b.BasketDtl_Ok)) p
  where b.BasketDtl_TableName = 'Edu_Registration' and (b.Basket_GuestID = $3 or b.Basket_Customer_Ref = $2)
    and ($1 is null or b.BasketDtl_Branch_Ref = $1) and not coalesce(b.BasketDtl_Ok, false)
  order by b.BasketDtl_ID $$;
