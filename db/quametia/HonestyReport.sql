-- HonestyReport (QuameTia.HonestyReport).
-- A row a registration's honesty document (a cheque or the like left as surety), the registration's columns beside it,
-- and a row for a registration without one (Registration_HasHonestyDoc false, the document's columns null).
create view HonestyReport_View as
  select (jsonb_populate_record(v, coalesce(to_jsonb(h), '{}') || jsonb_build_object('registration_hashonestydoc', h.HonestyDoc_ID is not null))).*
  from Edu_Registration_View v
  left join Edu_HonestyDoc h on h.HonestyDoc_Registration_Ref = v.Registration_ID;

create function SelectAllHonestyReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_Course_Ref bigint = null, Course_CourseGroup_Ref bigint = null,
  Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null, HonestyDoc_DateFrom timestamp = null,
  HonestyDoc_DateTo timestamp = null, HonestyDoc_PriceFrom numeric = null, HonestyDoc_PriceTo numeric = null,
  HonestyDoc_ReturnDateFrom timestamp = null, HonestyDoc_ReturnDateTo timestamp = null,
  HonestyDoc_Status tinyint = null, Registration_HasHonestyDoc boolean = null)
returns integer language sql as $$
  select count(*)::integer from HonestyReport_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Class_Course_Ref = $5)
    and ($6 is null or v.Course_CourseGroup_Ref = $6)
    and ($7 is null or v.Registration_Class_Ref = $7)
    and ($8 is null or v.Registration_Student_Ref = $8)
    and ($9 is null or v.HonestyDoc_Date >= $9)
    and ($10 is null or v.HonestyDoc_Date <= $10)
    and ($11 is null or v.HonestyDoc_Price >= $11)
    and ($12 is null or v.HonestyDoc_Price <= $12)
    and ($13 is null or v.HonestyDoc_ReturnDate >= $13)
    and ($14 is null or v.HonestyDoc_ReturnDate <= $14)
    and ($16 is null or v.Registration_HasHonestyDoc = $16) $$;

create function SelectAllHonestyReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Class_Course_Ref bigint = null, Course_CourseGroup_Ref bigint = null,
  Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null, HonestyDoc_DateFrom timestamp = null,
  HonestyDoc_DateTo timestamp = null, HonestyDoc_PriceFrom numeric = null, HonestyDoc_PriceTo numeric = null,
  HonestyDoc_ReturnDateFrom timestamp = null, HonestyDoc_ReturnDateTo timestamp = null,
  HonestyDoc_Status tinyint = null, Registration_HasHonestyDoc boolean = null, PageNo integer = null,
  RowCount integer = null)
returns setof HonestyReport_View language sql as $$
  select * from HonestyReport_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Class_Course_Ref = $5)
    and ($6 is null or v.Course_CourseGroup_Ref = $6)
    and ($7 is null or v.Registration_Class_Ref = $7)
    and ($8 is null or v.Registration_Student_Ref = $8)
    and ($9 is null or v.HonestyDoc_Date >= $9)
    and ($10 is null or v.HonestyDoc_Date <= $10)
    and ($11 is null or v.HonestyDoc_Price >= $11)
    and ($12 is null or v.HonestyDoc_Price <= $12)
    and ($13 is null or v.HonestyDoc_ReturnDate >= $13)
    and ($14 is null or v.HonestyDoc_ReturnDate <= $14)
    and ($16 is null or v.Registration_HasHonestyDoc = $16)
  order by v.Registration_ID, v.HonestyDoc_ID
  offset greatest(coalesce($17, 1) - 1, 0) * coalesce($18, 2147483647) limit $18 $$;
