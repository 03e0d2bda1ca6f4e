-- WaitingList (QuameTia.WaitingList).
create function SelectAllWaitingListCount(Keyword text = null, WaitingList_Ok boolean = null, WaitingList_Course_Ref bigint = null,
  WaitingList_Term_Ref bigint = null, WaitingList_Student_Ref bigint = null, WaitingList_Registered boolean = null,
  WaitingList_Department_Ref bigint = null, WaitingList_Branch_Ref bigint = null,
  WaitingList_Canceled boolean = null)
returns integer language sql as $$
  select count(*)::integer from Edu_WaitingList_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Customer_NCode, v.WaitingList_Description) like '%' || $1 || '%')
    and ($2 is null or v.WaitingList_Ok = $2)
    and ($3 is null or $3 = 0 or v.WaitingList_Course_Ref = $3)
    and ($4 is null or v.WaitingList_Term_Ref = $4)
    and ($5 is null or v.WaitingList_Student_Ref = $5)
    and ($6 is null or v.WaitingList_Registered = $6)
    and ($7 is null or v.WaitingList_Department_Ref = $7)
    and ($8 is null or v.WaitingList_Branch_Ref = $8)
    and ($9 is null or v.WaitingList_Canceled = $9) $$;

create function SelectAllWaitingList(Keyword text = null, WaitingList_Ok boolean = null, WaitingList_Course_Ref bigint = null,
  WaitingList_Term_Ref bigint = null, WaitingList_Student_Ref bigint = null, WaitingList_Registered boolean = null,
  WaitingList_Department_Ref bigint = null, WaitingList_Branch_Ref bigint = null,
  WaitingList_Canceled boolean = null, PageNo integer = null, RowCount integer = null)
returns setof Edu_WaitingList_View language sql as $$
  select * from Edu_WaitingList_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Customer_NCode, v.WaitingList_Description) like '%' || $1 || '%')
    and ($2 is null or v.WaitingList_Ok = $2)
    and ($3 is null or $3 = 0 or v.WaitingList_Course_Ref = $3)
    and ($4 is null or v.WaitingList_Term_Ref = $4)
    and ($5 is null or v.WaitingList_Student_Ref = $5)
    and ($6 is null or v.WaitingList_Registered = $6)
    and ($7 is null or v.WaitingList_Department_Ref = $7)
    and ($8 is null or v.WaitingList_Branch_Ref = $8)
    and ($9 is null or v.WaitingList_Canceled = $9)
  order by v.WaitingList_ID
  offset greatest(coalesce($10, 1) - 1, 0) * coalesce($11, 2147483647) limit $11 $$;

create function SelectAllWaitingListReport(Branch_Company_Ref bigint = null, WaitingList_Branch_Ref bigint = null, WaitingList_Department_Ref bigint = null,
  WaitingList_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, WaitingList_Course_Ref bigint = null,
  WaitingList_ClassType_Ref bigint = null, WaitingList_Student_Ref bigint = null,
  CustomerBranchRel_Reagent_Ref bigint = null, CustomerBranchRel_Visitor_Ref bigint = null,
  WaitingList_Referral tinyint = null, CustomerBranchRel_MarketingType_Ref bigint = null,
  WaitingList_RegDateFrom timestamp = null, WaitingList_RegDateTo timestamp = null,
  WaitingList_DateFrom timestamp = null, WaitingList_DateTo timestamp = null, WaitingList_Registered boolean = null,
  PageNo integer = null, RowCount integer = null)
returns setof Edu_WaitingList_View language sql as $$
  select * from Edu_WaitingList_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.WaitingList_Branch_Ref = $2)
    and ($3 is null or v.WaitingList_Department_Ref = $3)
    and ($4 is null or v.WaitingList_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.WaitingList_Course_Ref = $6)
    and ($7 is null or v.WaitingList_ClassType_Ref = $7)
    and ($8 is null or v.WaitingList_Student_Ref = $8)
    and ($9 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.WaitingList_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.WaitingList_Branch_Ref and x.CustomerBranchRel_Reagent_Ref = $9))
    and ($10 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.WaitingList_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.WaitingList_Branch_Ref and x.CustomerBranchRel_Visitor_Ref = $10))
    and ($11 is null or v.WaitingList_Referral = $11)
    and ($12 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.WaitingList_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.WaitingList_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $12))
    and ($13 is null or v.WaitingList_RegDate >= $13)
    and ($14 is null or v.WaitingList_RegDate <= $14)
    and ($15 is null or v.WaitingList_Date >= $15)
    and ($16 is null or v.WaitingList_Date <= $16)
    and ($17 is null or v.WaitingList_Registered = $17)
  order by v.WaitingList_ID
  offset greatest(coalesce($18, 1) - 1, 0) * coalesce($19, 2147483647) limit $19 $$;

create function SelectAllWaitingListReportCount(Branch_Company_Ref bigint = null, WaitingList_Branch_Ref bigint = null, WaitingList_Department_Ref bigint = null,
  WaitingList_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, WaitingList_Course_Ref bigint = null,
  WaitingList_ClassType_Ref bigint = null, WaitingList_Student_Ref bigint = null,
  CustomerBranchRel_Reagent_Ref bigint = null, CustomerBranchRel_Visitor_Ref bigint = null,
  WaitingList_Referral tinyint = null, CustomerBranchRel_MarketingType_Ref bigint = null,
  WaitingList_RegDateFrom timestamp = null, WaitingList_RegDateTo timestamp = null,
  WaitingList_DateFrom timestamp = null, WaitingList_DateTo timestamp = null, WaitingList_Registered boolean = null)
returns integer language sql as $$
  select count(*)::integer from Edu_WaitingList_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.WaitingList_Branch_Ref = $2)
    and ($3 is null or v.WaitingList_Department_Ref = $3)
    and ($4 is null or v.WaitingList_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.WaitingList_Course_Ref = $6)
    and ($7 is null or v.WaitingList_ClassType_Ref = $7)
    and ($8 is null or v.WaitingList_Student_Ref = $8)
    and ($9 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.WaitingList_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.WaitingList_Branch_Ref and x.CustomerBranchRel_Reagent_Ref = $9))
    and ($10 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.WaitingList_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.WaitingList_Branch_Ref and x.CustomerBranchRel_Visitor_Ref = $10))
    and ($11 is null or v.WaitingList_Referral = $11)
    and ($12 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.WaitingList_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.WaitingList_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $12))
    and ($13 is null or v.WaitingList_RegDate >= $13)
    and ($14 is null or v.WaitingList_RegDate <= $14)
    and ($15 is null or v.WaitingList_Date >= $15)
    and ($16 is null or v.WaitingList_Date <= $16)
    and ($17 is null or v.WaitingList_Registered = $17) $$;

create function SelectWaitingList(WaitingList_ID bigint = null)
returns setof Edu_WaitingList_View language sql as $$
  select * from Edu_WaitingList_View v
  where ($1 is null or v.WaitingList_ID = $1)
  order by v.WaitingList_ID $$;

create function SelectAllWaitingListCourses(WaitingList_Branch_Ref bigint = null, WaitingList_Term_Ref bigint = null, WaitingList_Department_Ref bigint = null,
  WaitingList_Registered boolean = null, WaitingList_Canceled boolean = null, CourseGroup_ID bigint = null,
  Course_ID bigint = null, User_ID bigint = null)
returns setof Edu_WaitingList_View language sql as $$
  select * from Edu_WaitingList_View v
  where ($1 is null or v.WaitingList_Branch_Ref = $1)
    and ($2 is null or v.WaitingList_Term_Ref = $2)
    and ($3 is null or v.WaitingList_Department_Ref = $3)
    and ($4 is null or v.WaitingList_Registered = $4)
    and ($5 is null or v.WaitingList_Canceled = $5)
    and ($6 is null or v.CourseGroup_ID = $6)
    and ($7 is null or v.Course_ID = $7)
    and ($8 is null or v.User_ID = $8)
  order by v.WaitingList_ID $$;

create function CanDeleteWaitingList(WaitingList_ID bigint = null)
returns text language sql as $$
  select concat_ws(' - ', case when exists (select 1 from Csh_Payment where Payment_WaitingList_Ref = $1) then 'Csh_Payment' end,
    case when exists (select 1 from Edu_WaitingListDiscount where WaitingListDiscount_WaitingList_Ref = $1) then 'Edu_WaitingListDiscount' end,
    case when exists (select 1 from Str_Document where Document_WaitingList_Ref = $1) then 'Str_Document' end,
    case when exists (select 1 from Str_Order where Order_WaitingList_Ref = $1) then 'Str_Order' end) $$;
