-- BasketFreeExam (QuameTia.BasketFreeExam).
-- The free exams and exam sessions (not yet registered) in the guest's or the customer's basket in the branch.
create function Portal_SelectBasketFreeExam(Branch_ID bigint = null, Basket_Customer_Ref bigint = null, Basket_GuestID uuid = null)
returns table (BasketDtl_ID bigint, BasketDtl_ItemID bigint, BasketDtl_Ok boolean, BasketDtl_TableName text,
  Basket_Customer_Ref bigint, Basket_Date timestamp, Basket_GuestID uuid, Basket_ID bigint, Exam_Name text,
  FreeExam_Date timestamp, FreeExam_Name text, FreeExam_Price numeric, FreeExam_Term_Ref bigint, FreeExam_Time text,
  Term_Name text) language sql as $$
  select b.BasketDtl_ID, b.BasketDtl_ItemID, b.BasketDtl_Ok, b.BasketDtl_TableName, b.Basket_Customer_Ref, b.Basket_Date,
         b.Basket_GuestID, b.Basket_ID, f.Exam_Name, coalesce(s.FreeExamSession_Date, f.FreeExam_Date), f.FreeExam_Name,
         f.FreeExam_Price, f.FreeExam_Term_Ref, coalesce(s.FreeExamSession_BeginTime, f.FreeExam_Time), f.Term_Name
  from Por_BasketDtl_View b
  left join Edu_FreeExamSession s on b.BasketDtl_TableName = 'Edu_FreeExamSession' and s.FreeExamSession_ID = b.BasketDtl_ItemID
  join Edu_FreeExam_View f on f.FreeExam_ID = case b.BasketDtl_TableName when 'Edu_FreeExam' then b.BasketDtl_ItemID
    else s.FreeExamSession_FreeExam_Ref end
  where b.BasketDtl_TableName in ('Edu_FreeExam', 'Edu_FreeExamSession') and (b.Basket_GuestID = $3 or b.Basket_Customer_Ref = $2)
    and ($1 is null or b.BasketDtl_Branch_Ref = $1) and not coalesce(b.BasketDtl_Ok, false)
  order by b.BasketDtl_ID $$;
