-- FinancialStatus (QuameTia.FinancialStatus).
-- A branch's customers' movements (all customers when Customer_ID is null): owed (debt) a registration's final
-- salary (a cancelled one's cancel wage, RegistrationPrice), a placement exam's salary and a sale (a store document of
-- kind 0 not tied to a registration, whose stuff the registration's price holds, less its returns); paid (demand) a
-- payment, and owed again a payment given back (a return, or of kind 0). Department and term are the class's, exam's or document's, a
-- payment's those of what it pays (else its receipt's); the dates are the movement's.
create function FinancialStatusLines(Branch_ID bigint, Customer_ID bigint, Department_ID bigint, Term_ID bigint,
  BeginDate timestamp, EndDate timestamp)
returns table (Status_Customer_Ref bigint, Status_Date timestamp, Status_Number bigint, Status_Title text,
  Status_Description text, Status_Count integer, Status_Fee numeric, Status_Debt numeric, Status_Demand numeric,
  Status_Order integer, Status_ID bigint)
language sql stable as $$
  select x.Customer, x.Date, x.Number, x.Title, x.Description, x.Count, x.Fee, x.Debt, x.Demand, x.Ord, x.ID
  from (
    select g.Registration_Student_Ref as Customer, g.Registration_RegDate as Date, g.Registration_ID as Number,
           'ثبت نام' as Title, c.Class_Title as Description, 1 as Count, p.Price_Final as Fee, p.Price_Final as Debt,
           0::numeric as Demand, c.Class_Department_Ref as Department, c.Class_Term_Ref as Term, 1 as Ord,
           g.Registration_ID as ID
    from Edu_Registration g join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
      cross join lateral RegistrationPrice(g.Registration_ID) p
    where c.Class_Branch_Ref = $1
    union all
    select d.FreeExamDtl_Customer_Ref, d.FreeExamDtl_Date, d.FreeExamDtl_ID, 'آزمون تعیین سطح', f.FreeExam_Name, 1,
           coalesce(d.FreeExamDtl_Salary, 0), coalesce(d.FreeExamDtl_Salary, 0), 0, f.FreeExam_Department_Ref,
           f.FreeExam_Term_Ref, 2, d.FreeExamDtl_ID
    from Edu_FreeExamDtl d join Edu_FreeExam f on f.FreeExam_ID = d.FreeExamDtl_FreeExam_Ref
    where f.FreeExam_Branch_Ref = $1 and not coalesce(d.FreeExamDtl_Canceled, false)
    union all
    select s.Document_Customer_Ref, s.Document_Date, s.Document_Number, 'فروش',
           (select string_agg(u.Stuff_Name || ' × ' || l.DocumentDtl_Count, '، ' order by l.DocumentDtl_ID) from Str_DocumentDtl l
              join Str_Stuff u on u.Stuff_ID = l.DocumentDtl_Stuff_Ref where l.DocumentDtl_Document_Ref = s.Document_ID), 1,
           round(p.Document_FinalPrice), round(p.Document_FinalPrice), 0, s.Document_Department_Ref, s.Document_Term_Ref, 3, s.Document_ID
    from Str_Document s join Str_DocumentPrice p on p.Document_ID = s.Document_ID
    where s.Document_Branch_Ref = $1 and s.Document_Kind = 0 and s.Document_Registration_Ref is null
      and s.Document_Document_Ref is null and not coalesce(s.Document_Cancel, false)
    union all
    select y.Payment_Customer_Ref, y.Payment_Date, coalesce(h.Cash_Number, r.Credit_Number),
           case when y.Payment_IsReturn or y.Payment_Kind = 0 then 'بازگشت وجه' else 'پرداخت' end,
           coalesce(c.Class_Title, f.FreeExam_Name, 'فاکتور ' || s.Document_Number, h.Cash_Description, r.Credit_Description), 1,
           y.Payment_Price, case when y.Payment_IsReturn or y.Payment_Kind = 0 then y.Payment_Price else 0 end,
           case when y.Payment_IsReturn or y.Payment_Kind = 0 then 0 else y.Payment_Price end,
           coalesce(c.Class_Department_Ref, f.FreeExam_Department_Ref, s.Document_Department_Ref, h.Cash_Department_Ref, r.Credit_Department_Ref),
           coalesce(c.Class_Term_Ref, f.FreeExam_Term_Ref, s.Document_Term_Ref, h.Cash_Term_Ref, r.Credit_Term_Ref), 4, y.Payment_ID
    from Csh_Payment y
      left join Csh_Cash h on h.Cash_ID = y.Payment_Cash_Ref
      left join Csh_Credit r on r.Credit_ID = y.Payment_Credit_Ref
      left join Edu_Registration g on g.Registration_ID = y.Payment_Registration_Ref
      left join Edu_Class c on c.Class_ID = g.Registration_Class_Ref
      left join Edu_FreeExamDtl d on d.FreeExamDtl_ID = y.Payment_ExamRegistration_Ref
      left join Edu_FreeExam f on f.FreeExam_ID = d.FreeExamDtl_FreeExam_Ref
      left join Str_Document s on s.Document_ID = y.Payment_Document_Ref
    where y.Payment_Branch_Ref = $1) x
  where ($2 is null or x.Customer = $2)
    and ($3 is null or x.Department = $3)
    and ($4 is null or x.Term = $4)
    and ($5 is null or x.Date >= $5)
    and ($6 is null or x.Date <= $6) $$;

-- The customer's statement: its movements by date, each with what remains after it (debt less demand so far, from
-- what remained before BeginDate).
create function SelectAllFinancialStatus(Branch_ID bigint = null, Customer_ID bigint = null, Department_ID bigint = null, Term_ID bigint = null,
  BeginDate timestamp = null, EndDate timestamp = null)
returns table (RowNumber bigint, Status_Customer_Ref bigint, Status_Date timestamp, Status_Number bigint, Status_Title text,
  Status_Description text, Status_Count integer, Status_Fee numeric, Status_Debt numeric, Status_Demand numeric,
  Status_Remain numeric) language sql as $$
  select row_number() over w, l.Status_Customer_Ref, l.Status_Date, l.Status_Number, l.Status_Title, l.Status_Description,
         l.Status_Count, l.Status_Fee, l.Status_Debt, l.Status_Demand, sum(l.Status_Debt - l.Status_Demand) over w
           + coalesce((select sum(o.Status_Debt - o.Status_Demand) from FinancialStatusLines($1, $2, $3, $4, null, null) o
                       where o.Status_Date < $5), 0)
  from FinancialStatusLines($1, $2, $3, $4, $5, $6) l
  window w as (order by l.Status_Date, l.Status_Order, l.Status_ID)
  order by 1 $$;

-- One row per student of the branch with movements under the filters (those of its customer group), with their sums
-- (the remaining from what remained before BeginDate); Status 1 keeps those left in debit, 2 in credit.
create function SelectAllFinancialStatusSummary(Status tinyint = null, Branch_ID bigint = null, Department_ID bigint = null, Term_ID bigint = null,
  CustomerGroup_ID bigint = null, BeginDate timestamp = null, EndDate timestamp = null, PageNo integer = null,
  RowCount integer = null)
returns table (Status_Customer_Ref bigint, Customer_FName text, Customer_LName text, Customer_NCode text, Customer_Phone text,
  Customer_Mobile text, Customer_UserID uuid, Status_Debt numeric, Status_Demand numeric, Status_Remain numeric,
  TotalCount integer) language sql as $$
  select t.*, (count(*) over ())::integer
  from (select c.Customer_ID, c.Customer_FName, c.Customer_LName, c.Customer_NCode,
               (select p.CustomerPhoneRel_Phone from Pub_CustomerPhoneRel p where p.CustomerPhoneRel_Customer_Ref = c.Customer_ID
                  and p.CustomerPhoneRel_Phone not like '09%' order by p.CustomerPhoneRel_ID limit 1),
               (select p.CustomerPhoneRel_Phone from Pub_CustomerPhoneRel p where p.CustomerPhoneRel_Customer_Ref = c.Customer_ID
                  and p.CustomerPhoneRel_Phone like '09%' order by p.CustomerPhoneRel_ID limit 1),
               c.Customer_UserID, sum(l.Status_Debt) as Debt, sum(l.Status_Demand) as Demand,
               sum(l.Status_Debt - l.Status_Demand)
                 + coalesce((select sum(o.Status_Debt - o.Status_Demand) from FinancialStatusLines($2, c.Customer_ID, $3, $4, null, null) o
                             where o.Status_Date < $6), 0) as Remain
        from Pub_CustomerBranchRel b
          join Pub_Customer c on c.Customer_ID = b.CustomerBranchRel_Customer_Ref
          join FinancialStatusLines($2, null, $3, $4, $6, $7) l on l.Status_Customer_Ref = c.Customer_ID
        where b.CustomerBranchRel_Branch_Ref = $2 and b.CustomerBranchRel_Kind = 1
          and ($5 is null or b.CustomerBranchRel_CustomerGroup_Ref = $5)
        group by c.Customer_ID) t
  where coalesce($1, 0) = 0 or ($1 = 1 and t.Remain > 0) or ($1 = 2 and t.Remain < 0)
  order by t.Customer_LName, t.Customer_FName, t.Customer_ID
  offset greatest(coalesce($8, 1) - 1, 0) * coalesce($9, 2147483647) limit $9 $$;
