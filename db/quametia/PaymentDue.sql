-- PaymentDue (QuameTia.PaymentDue).
create function SelectAllPaymentDue(Registration_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Registration_ID = $1)
  order by v.Registration_ID $$;

-- The installments of the registrations the filters keep, each with its registration and the date it was last paid
-- (PaymentDue_Status 1 keeps the paid ones, 2 the unpaid ones).
create function PaymentDueReportRows(Branch_Company_Ref bigint, Class_Branch_Ref bigint, Class_Department_Ref bigint,
  Class_Term_Ref bigint, Course_CourseGroup_Ref bigint, Class_Course_Ref bigint, Registration_Class_Ref bigint,
  Registration_Student_Ref bigint, PaymentDue_DateFrom timestamp, PaymentDue_DateTo timestamp, PaymentDue_Status tinyint)
returns setof Edu_Registration_View language sql stable as $$
  select (jsonb_populate_record(v, to_jsonb(d) || jsonb_build_object('paymentdue_lastpaymentdate',
    (select max(p.Payment_Date) from Csh_Payment p where p.Payment_PaymentDue_Ref = d.PaymentDue_ID)))).*
  from Csh_PaymentDue d
  join Edu_Registration_View v on v.Registration_ID = d.PaymentDue_Registration_Ref
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Registration_Class_Ref = $7)
    and ($8 is null or v.Registration_Student_Ref = $8)
    and ($9 is null or d.PaymentDue_Date >= $9)
    and ($10 is null or d.PaymentDue_Date <= $10)
    and ($11 is null or $11 = 0 or (d.PaymentDue_PaymentDate is not null) = ($11 = 1)) $$;

create function SelectAllPaymentDueReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null, PaymentDue_DateFrom timestamp = null,
  PaymentDue_DateTo timestamp = null, PaymentDue_Status tinyint = null)
returns integer language sql as $$
  select count(*)::integer from PaymentDueReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11) $$;

create function SelectAllPaymentDueReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null, PaymentDue_DateFrom timestamp = null,
  PaymentDue_DateTo timestamp = null, PaymentDue_Status tinyint = null, PageNo integer = null,
  RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  select * from PaymentDueReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11) v
  order by v.PaymentDue_Date, v.PaymentDue_ID
  offset greatest(coalesce($12, 1) - 1, 0) * coalesce($13, 2147483647) limit $13 $$;

-- The branch's installments due on the date, each with its registration.
create function SelectTodayPaymentDue(Class_Branch_Ref bigint = null, PaymentDue_Date timestamp = null)
returns setof Edu_Registration_View language sql as $$
  select (jsonb_populate_record(v, to_jsonb(d))).* from Csh_PaymentDue d
  join Edu_Registration_View v on v.Registration_ID = d.PaymentDue_Registration_Ref
  where ($1 is null or v.Class_Branch_Ref = $1) and ($2 is null or d.PaymentDue_Date::date = $2::date)
  order by d.PaymentDue_ID $$;
