-- CustomerDebtDemand (QuameTia.CustomerDebtDemand).
-- The customer's account in the branch: registrations (less the canceled ones, plus their cancel wages) and free
-- exams owed, less what was paid and plus what was returned (a payment of kind 0 too); Result above 0 is a debt.
create function SelectCustomerDebtDemand(Customer_ID bigint = null, Branch_ID bigint = null)
returns table (Registration numeric, CancelRegistration numeric, CancelWage numeric, FreeExam numeric, Sale numeric,
  Purchase numeric, Paid numeric, Return numeric, Credit numeric, CreditTransfer numeric, Result numeric) language sql as $$
  select x.r, x.cr, x.cw, x.fe, 0, 0, x.paid, x.ret, 0, 0, x.r - x.cr + x.cw + x.fe - x.paid + x.ret
  from (select
    coalesce((select sum(g.Registration_Salary) from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
              where g.Registration_Student_Ref = $1 and c.Class_Branch_Ref = $2), 0) as r,
    coalesce((select sum(g.Registration_Salary) from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
              where g.Registration_Student_Ref = $1 and c.Class_Branch_Ref = $2 and g.Registration_Canceled), 0) as cr,
    coalesce((select sum(g.Registration_CancelWage) from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
              where g.Registration_Student_Ref = $1 and c.Class_Branch_Ref = $2 and g.Registration_Canceled), 0) as cw,
    coalesce((select sum(d.FreeExamDtl_Salary) from Edu_FreeExamDtl d join Edu_FreeExam f on f.FreeExam_ID = d.FreeExamDtl_FreeExam_Ref
              where d.FreeExamDtl_Customer_Ref = $1 and f.FreeExam_Branch_Ref = $2 and not coalesce(d.FreeExamDtl_Canceled, false)), 0) as fe,
    coalesce((select sum(p.Payment_Price) from Csh_Payment p where p.Payment_Customer_Ref = $1 and p.Payment_Branch_Ref = $2
              and not coalesce(p.Payment_IsReturn or p.Payment_Kind = 0, false)), 0) as paid,
    coalesce((select sum(p.Payment_Price) from Csh_Payment p where p.Payment_Customer_Ref = $1 and p.Payment_Branch_Ref = $2
              and (p.Payment_IsReturn or p.Payment_Kind = 0)), 0) as ret) x $$;
