-- TeacherClassSessionsSalary (QuameTia.TeacherClassSessionsSalary).
create function SelectAllTeacherClassSessionsSalary(Company_ID bigint = null, Branch_ID bigint = null, Customer_ID bigint = null, Department_ID bigint = null,
  Term_ID bigint = null, FromDate timestamp = null, ToDate timestamp = null)
returns setof Edu_Class_View language sql as $$
  select * from Edu_Class_View v
  where ($1 is null or v.Company_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or v.Customer_ID = $3)
    and ($4 is null or v.Department_ID = $4)
    and ($5 is null or v.Term_ID = $5)
  order by v.Class_ID $$;
