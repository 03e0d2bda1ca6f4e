-- BasketFreeExam (QuameTia.BasketFreeExam).
create function Portal_SelectBasketFreeExam(Branch_ID bigint = null, Basket_Customer_Ref bigint = null, Basket_GuestID uuid = null)
returns setof Edu_FreeExam_View language sql as $$
  select * from Edu_FreeExam_View v
  where ($1 is null or v.Branch_ID = $1)
  order by v.FreeExam_ID $$;
