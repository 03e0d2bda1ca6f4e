-- DiscountReport (QuameTia.DiscountReport): the discounts (Edu_RegistrationDiscount) given to the registrations the
-- filters keep, each with its registration and its discount type.
create function DiscountReportRows(Branch_Company_Ref bigint, Class_Branch_Ref bigint, Class_Department_Ref bigint,
  Class_Term_Ref bigint, Course_CourseGroup_Ref bigint, Class_Course_Ref bigint, Registration_Class_Ref bigint,
  Class_ClassType_Ref bigint, Registration_Student_Ref bigint, RegistrationDiscount_DiscountType_Ref bigint, DiscountType_Type integer)
returns setof Edu_Registration_View language sql stable as $$
  select (jsonb_populate_record(v, to_jsonb(d) || to_jsonb(t))).*
  from Edu_RegistrationDiscount d
  join Edu_Registration_View v on v.Registration_ID = d.RegistrationDiscount_Registration_Ref
  left join Pub_DiscountType t on t.DiscountType_ID = d.RegistrationDiscount_DiscountType_Ref
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Registration_Class_Ref = $7)
    and ($8 is null or v.Class_ClassType_Ref = $8)
    and ($9 is null or v.Registration_Student_Ref = $9)
    and ($10 is null or d.RegistrationDiscount_DiscountType_Ref = $10)
    and ($11 is null or t.DiscountType_Type = $11) $$;

create function SelectAllDiscountReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  RegistrationDiscount_DiscountType_Ref bigint = null, DiscountType_Type integer = null)
returns integer language sql as $$
  select count(*)::integer from DiscountReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11) $$;

create function SelectAllDiscountReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  RegistrationDiscount_DiscountType_Ref bigint = null, DiscountType_Type integer = null, PageNo integer = null,
  RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  select * from DiscountReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11) v
  order by v.Registration_ID, v.RegistrationDiscount_ID
  offset greatest(coalesce($12, 1) - 1, 0) * coalesce($13, 2147483647) limit $13 $$;
