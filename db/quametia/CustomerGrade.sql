-- CustomerGrade (QuameTia.CustomerGrade).
create function InsertPub_CustomerGradeRel(CustomerGradeRel_Teacher_Ref bigint = null, CustomerGradeRel_Grade_Ref bigint = null,
  CustomerGradeRel_Date timestamp = null, CustomerGradeRel_Session boolean = null, CustomerGradeRel_Hour boolean = null,
  CustomerGradeRel_Percent boolean = null)
returns bigint language sql as $$
  insert into Pub_CustomerGradeRel (CustomerGradeRel_Teacher_Ref, CustomerGradeRel_Grade_Ref, CustomerGradeRel_Date, CustomerGradeRel_Session,
    CustomerGradeRel_Hour, CustomerGradeRel_Percent)
  values ($1, $2, $3, $4, $5, $6)
  returning CustomerGradeRel_ID $$;

create function UpdatePub_CustomerGradeRel(CustomerGradeRel_ID bigint = null, CustomerGradeRel_Teacher_Ref bigint = null,
  CustomerGradeRel_Grade_Ref bigint = null, CustomerGradeRel_Date timestamp = null,
  CustomerGradeRel_Session boolean = null, CustomerGradeRel_Hour boolean = null,
  CustomerGradeRel_Percent boolean = null)
returns void language sql as $$
  update Pub_CustomerGradeRel set CustomerGradeRel_Teacher_Ref = $2, CustomerGradeRel_Grade_Ref = $3, CustomerGradeRel_Date = $4,
    CustomerGradeRel_Session = $5, CustomerGradeRel_Hour = $6, CustomerGradeRel_Percent = $7
  where CustomerGradeRel_ID = $1 $$;

create function SelectAllCustomerGrade(Customer_ID bigint = null)
returns setof Pub_CustomerGradeRel_View language sql as $$
  select * from Pub_CustomerGradeRel_View v
  where ($1 is null or v.Customer_ID = $1)
  order by v.CustomerGradeRel_ID $$;

create function SelectAllBranchCustomerGrade(Branch_ID bigint = null)
returns setof Pub_CustomerGradeRel_View language sql as $$
  -- The grades of the branch's people.
  select * from Pub_CustomerGradeRel_View v
  where ($1 is null or exists (select 1 from Pub_CustomerBranchRel r where r.CustomerBranchRel_Customer_Ref = v.CustomerGradeRel_Teacher_Ref
    and r.CustomerBranchRel_Branch_Ref = $1))
  order by v.CustomerGradeRel_ID $$;
