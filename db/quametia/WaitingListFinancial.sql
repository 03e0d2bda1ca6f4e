-- WaitingListFinancial (QuameTia.WaitingListFinancial).
create function SelectAllWaitingListFinancialReportCount(Branch_Company_Ref bigint = null, WaitingList_Branch_Ref bigint = null, WaitingList_Department_Ref bigint = null,
  WaitingList_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, WaitingList_Course_Ref bigint = null,
  WaitingList_ClassType_Ref bigint = null, WaitingList_Student_Ref bigint = null,
  WaitingList_DateFrom timestamp = null, WaitingList_DateTo timestamp = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, Status tinyint = null, WaitingList_Registered boolean = null,
  WaitingList_Referral tinyint = null)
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
    and ($9 is null or v.WaitingList_Date >= $9)
    and ($10 is null or v.WaitingList_Date <= $10)
    and ($11 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.WaitingList_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.WaitingList_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $11))
    and (coalesce($12, 0) = 0 or (v.WaitingList_Remain > 0) = ($12 = 1))
    and ($13 is null or v.WaitingList_Registered = $13)
    and ($14 is null or v.WaitingList_Referral = $14) $$;

create function SelectAllWaitingListFinancialReport(Branch_Company_Ref bigint = null, WaitingList_Branch_Ref bigint = null, WaitingList_Department_Ref bigint = null,
  WaitingList_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, WaitingList_Course_Ref bigint = null,
  WaitingList_ClassType_Ref bigint = null, WaitingList_Student_Ref bigint = null,
  WaitingList_DateFrom timestamp = null, WaitingList_DateTo timestamp = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, Status tinyint = null, WaitingList_Registered boolean = null,
  WaitingList_Referral tinyint = null, PageNo integer = null, RowCount integer = null)
returns setof Edu_WaitingList_View language sql as $$
  -- Status 1 keeps the waiting-list rows with money left to pay, 2 those paid in full.
  select (jsonb_populate_record(v, jsonb_build_object('totalcount', count(*) over ()))).* from Edu_WaitingList_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.WaitingList_Branch_Ref = $2)
    and ($3 is null or v.WaitingList_Department_Ref = $3)
    and ($4 is null or v.WaitingList_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.WaitingList_Course_Ref = $6)
    and ($7 is null or v.WaitingList_ClassType_Ref = $7)
    and ($8 is null or v.WaitingList_Student_Ref = $8)
    and ($9 is null or v.WaitingList_Date >= $9)
    and ($10 is null or v.WaitingList_Date <= $10)
    and ($11 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.WaitingList_Student_Ref
      and x.CustomerBranchRel_Branch_Ref = v.WaitingList_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $11))
    and (coalesce($12, 0) = 0 or (v.WaitingList_Remain > 0) = ($12 = 1))
    and ($13 is null or v.WaitingList_Registered = $13)
    and ($14 is null or v.WaitingList_Referral = $14)
  order by v.WaitingList_ID
  offset greatest(coalesce($15, 1) - 1, 0) * coalesce($16, 2147483647) limit $16 $$;
