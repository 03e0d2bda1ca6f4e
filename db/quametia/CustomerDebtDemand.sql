-- CustomerDebtDemand (QuameTia.CustomerDebtDemand).
-- The customer's account in the branch: registrations at their price (RegistrationPrice: salary less discounts, plus
-- taxes and stuff; less the canceled ones, plus their cancel wages), free exams and
-- sales owed (the financial status's sale lines), purchases from the customer (kind 1) owed to it, less what was paid
-- and plus what was returned (a payment of kind 0 too); Result above 0 is a debt. Credit is what the customer's credit
-- holds, CreditTransfer what transfers moved into it (less what they moved out): shown beside, as payments from credit
-- are counted in Paid.
create function SelectCustomerDebtDemand(Customer_ID bigint = null, Branch_ID bigint = null)
returns table (Registration numeric, CancelRegistration numeric, CancelWage numeric, FreeExam numeric, Sale numeric,
  Purchase numeric, Paid numeric, Return numeric, Credit numeric, CreditTransfer numeric, Result numeric) language sql as $$
  select x.r, x.cr, x.cw, x.fe, x.sale, x.purchase, x.paid, x.ret, x.credit, x.transfer,
         x.r - x.cr + x.cw + x.fe + x.sale - x.purchase - x.paid + x.ret
  from (select
    reg.r, reg.cr, reg.cw,
    coalesce((select sum(d.FreeExamDtl_Salary) from Edu_FreeExamDtl d join Edu_FreeExam f on f.FreeExam_ID = d.FreeExamDtl_FreeExam_Ref
              where d.FreeExamDtl_Customer_Ref = $1 and f.FreeExam_Branch_Ref = $2 and not coalesce(d.FreeExamDtl_Canceled, false)), 0) as fe,
    coalesce((select sum(p.Payment_Price) from Csh_Payment p where p.Payment_Customer_Ref = $1 and p.Payment_Branch_Ref = $2
              and not coalesce(p.Payment_IsReturn or p.Payment_Kind = 0, false)), 0) as paid,
    coalesce((select sum(p.Payment_Price) from Csh_Payment p where p.Payment_Customer_Ref = $1 and p.Payment_Branch_Ref = $2
              and (p.Payment_IsReturn or p.Payment_Kind = 0)), 0) as ret,
    coalesce((select sum(l.Status_Debt) from FinancialStatusLines($2, $1, null, null, null, null) l where l.Status_Order = 3), 0) as sale,
    coalesce((select sum(round(d.Document_FinalPrice)) from Str_Document s join Str_DocumentPrice d on d.Document_ID = s.Document_ID
              where s.Document_Customer_Ref = $1 and s.Document_Branch_Ref = $2 and s.Document_Kind = 1
                and s.Document_Document_Ref is null and not coalesce(s.Document_Cancel, false)), 0) as purchase,
    fncGetCustomerCredit($1, $2) as credit,
    coalesce((select sum(c.Credit_Price) from Csh_Credit c where c.Credit_Customer_Ref = $1 and c.Credit_Branch_Ref = $2
              and (c.Credit_Credit_Ref is not null or exists (select 1 from Csh_Credit t where t.Credit_Credit_Ref = c.Credit_ID))), 0) as transfer
  from (select coalesce(sum(v.Price), 0) as r, coalesce(sum(v.Price) filter (where g.Registration_Canceled), 0) as cr,
          coalesce(sum(g.Registration_CancelWage) filter (where g.Registration_Canceled), 0) as cw
        from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
          cross join lateral RegistrationPrice(g.Registration_ID) p
          cross join lateral (select coalesce(g.Registration_Salary, 0) - p.Price_Discount + p.Price_Tax + p.Price_ForceTax + p.Price_Stuff as Price) v
        where g.Registration_Student_Ref = $1 and c.Class_Branch_Ref = $2) reg) x $$;
