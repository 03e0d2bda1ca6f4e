-- FreeExamDetails (QuameTia.FreeExamDetails).
create function SelectAllFreeExamDetailsCount(Keyword text = null, FreeExamDtl_Ok boolean = null, FreeExamDtl_FreeExam_Ref bigint = null,
  FreeExamDtl_Customer_Ref bigint = null, FreeExam_Department_Ref bigint = null, FreeExam_Branch_Ref bigint = null,
  FreeExamDtl_Assessment boolean = null, Customer_IsStudent boolean = null, FreeExamDtl_DateFrom timestamp = null,
  FreeExamDtl_DateTo timestamp = null, FreeExamDtl_Supervisor_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from Edu_FreeExamDtl_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.FreeExamDtl_Description) like '%' || $1 || '%')
    and ($2 is null or v.FreeExamDtl_Ok = $2)
    and ($3 is null or v.FreeExamDtl_FreeExam_Ref = $3)
    and ($4 is null or v.FreeExamDtl_Customer_Ref = $4)
    and ($5 is null or v.FreeExam_Department_Ref = $5)
    and ($6 is null or v.FreeExam_Branch_Ref = $6)
    and ($7 is null or (v.FreeExamDtl_AssessmentDate is not null) = $7)
    and ($8 is null or v.Customer_IsStudent = $8)
    and ($9 is null or v.FreeExamDtl_Date >= $9)
    and ($10 is null or v.FreeExamDtl_Date <= $10)
    and ($11 is null or v.FreeExamDtl_Supervisor_Ref = $11) $$;

create function SelectAllFreeExamDetails(Keyword text = null, FreeExamDtl_Ok boolean = null, FreeExamDtl_FreeExam_Ref bigint = null,
  FreeExamDtl_Customer_Ref bigint = null, FreeExam_Department_Ref bigint = null, FreeExam_Branch_Ref bigint = null,
  FreeExamDtl_Assessment boolean = null, Customer_IsStudent boolean = null, FreeExamDtl_DateFrom timestamp = null,
  FreeExamDtl_DateTo timestamp = null, FreeExamDtl_Supervisor_Ref bigint = null, PageNo integer = null,
  RowCount integer = null)
returns setof Edu_FreeExamDtl_View language sql as $$
  select * from Edu_FreeExamDtl_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.FreeExamDtl_Description) like '%' || $1 || '%')
    and ($2 is null or v.FreeExamDtl_Ok = $2)
    and ($3 is null or v.FreeExamDtl_FreeExam_Ref = $3)
    and ($4 is null or v.FreeExamDtl_Customer_Ref = $4)
    and ($5 is null or v.FreeExam_Department_Ref = $5)
    and ($6 is null or v.FreeExam_Branch_Ref = $6)
    and ($7 is null or (v.FreeExamDtl_AssessmentDate is not null) = $7)
    and ($8 is null or v.Customer_IsStudent = $8)
    and ($9 is null or v.FreeExamDtl_Date >= $9)
    and ($10 is null or v.FreeExamDtl_Date <= $10)
    and ($11 is null or v.FreeExamDtl_Supervisor_Ref = $11)
  order by v.FreeExamDtl_ID
  offset greatest(coalesce($12, 1) - 1, 0) * coalesce($13, 2147483647) limit $13 $$;

create function SelectAllFreeExamDetailsReportCount(Branch_Company_Ref bigint = null, FreeExam_Branch_Ref bigint = null, FreeExam_Department_Ref bigint = null,
  FreeExam_Term_Ref bigint = null, FreeExam_Exam_Ref bigint = null, FreeExamDtl_Customer_Ref bigint = null,
  CustomerBranchRel_Reagent_Ref bigint = null, CustomerBranchRel_Visitor_Ref bigint = null,
  FreeExamDtl_Supervisor_Ref bigint = null, FreeExamDtl_Referral tinyint = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, FreeExam_DateFrom timestamp = null,
  FreeExam_DateTo timestamp = null, FreeExamDtl_Assessment boolean = null, FreeExamDtl_DateFrom timestamp = null,
  FreeExamDtl_DateTo timestamp = null, FreeExamDtl_ScoreFrom real = null, FreeExamDtl_ScoreTo real = null)
returns integer language sql as $$
  select count(*)::integer from Edu_FreeExamDtl_View v
  left join lateral (select fs.FreeExamScore_Score as Score from Edu_FreeExamScore fs
    join Edu_ExamScore es on es.ExamScore_ID = fs.FreeExamScore_ExamScore_Ref
    where fs.FreeExamScore_FreeExamDtl_Ref = v.FreeExamDtl_ID and es.ExamScore_FinalScore limit 1) s on true
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($17 is null or s.Score >= $17)
    and ($18 is null or s.Score <= $18)
    and ($2 is null or v.FreeExam_Branch_Ref = $2)
    and ($3 is null or v.FreeExam_Department_Ref = $3)
    and ($4 is null or v.FreeExam_Term_Ref = $4)
    and ($5 is null or v.FreeExam_Exam_Ref = $5)
    and ($6 is null or v.FreeExamDtl_Customer_Ref = $6)
    and ($7 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.FreeExamDtl_Customer_Ref
      and x.CustomerBranchRel_Branch_Ref = v.FreeExam_Branch_Ref and x.CustomerBranchRel_Reagent_Ref = $7))
    and ($8 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.FreeExamDtl_Customer_Ref
      and x.CustomerBranchRel_Branch_Ref = v.FreeExam_Branch_Ref and x.CustomerBranchRel_Visitor_Ref = $8))
    and ($9 is null or v.FreeExamDtl_Supervisor_Ref = $9)
    and ($10 is null or v.FreeExamDtl_Referral = $10)
    and ($11 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.FreeExamDtl_Customer_Ref
      and x.CustomerBranchRel_Branch_Ref = v.FreeExam_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $11))
    and ($12 is null or v.FreeExam_Date >= $12)
    and ($13 is null or v.FreeExam_Date <= $13)
    and ($14 is null or (v.FreeExamDtl_AssessmentDate is not null) = $14)
    and ($15 is null or v.FreeExamDtl_Date >= $15)
    and ($16 is null or v.FreeExamDtl_Date <= $16) $$;

create function SelectAllFreeExamDetailsReport(Branch_Company_Ref bigint = null, FreeExam_Branch_Ref bigint = null, FreeExam_Department_Ref bigint = null,
  FreeExam_Term_Ref bigint = null, FreeExam_Exam_Ref bigint = null, FreeExamDtl_Customer_Ref bigint = null,
  CustomerBranchRel_Reagent_Ref bigint = null, CustomerBranchRel_Visitor_Ref bigint = null,
  FreeExamDtl_Supervisor_Ref bigint = null, FreeExamDtl_Referral tinyint = null,
  CustomerBranchRel_MarketingType_Ref bigint = null, FreeExam_DateFrom timestamp = null,
  FreeExam_DateTo timestamp = null, FreeExamDtl_Assessment boolean = null, FreeExamDtl_DateFrom timestamp = null,
  FreeExamDtl_DateTo timestamp = null, FreeExamDtl_ScoreFrom real = null, FreeExamDtl_ScoreTo real = null,
  PageNo integer = null, RowCount integer = null)
returns setof Edu_FreeExamDtl_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('freeexamdtl_score', s.Score))).*
  from Edu_FreeExamDtl_View v
  left join lateral (select fs.FreeExamScore_Score as Score from Edu_FreeExamScore fs
    join Edu_ExamScore es on es.ExamScore_ID = fs.FreeExamScore_ExamScore_Ref
    where fs.FreeExamScore_FreeExamDtl_Ref = v.FreeExamDtl_ID and es.ExamScore_FinalScore limit 1) s on true
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($17 is null or s.Score >= $17)
    and ($18 is null or s.Score <= $18)
    and ($2 is null or v.FreeExam_Branch_Ref = $2)
    and ($3 is null or v.FreeExam_Department_Ref = $3)
    and ($4 is null or v.FreeExam_Term_Ref = $4)
    and ($5 is null or v.FreeExam_Exam_Ref = $5)
    and ($6 is null or v.FreeExamDtl_Customer_Ref = $6)
    and ($7 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.FreeExamDtl_Customer_Ref
      and x.CustomerBranchRel_Branch_Ref = v.FreeExam_Branch_Ref and x.CustomerBranchRel_Reagent_Ref = $7))
    and ($8 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.FreeExamDtl_Customer_Ref
      and x.CustomerBranchRel_Branch_Ref = v.FreeExam_Branch_Ref and x.CustomerBranchRel_Visitor_Ref = $8))
    and ($9 is null or v.FreeExamDtl_Supervisor_Ref = $9)
    and ($10 is null or v.FreeExamDtl_Referral = $10)
    and ($11 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_Customer_Ref = v.FreeExamDtl_Customer_Ref
      and x.CustomerBranchRel_Branch_Ref = v.FreeExam_Branch_Ref and x.CustomerBranchRel_MarketingType_Ref = $11))
    and ($12 is null or v.FreeExam_Date >= $12)
    and ($13 is null or v.FreeExam_Date <= $13)
    and ($14 is null or (v.FreeExamDtl_AssessmentDate is not null) = $14)
    and ($15 is null or v.FreeExamDtl_Date >= $15)
    and ($16 is null or v.FreeExamDtl_Date <= $16)
  order by v.FreeExamDtl_ID
  offset greatest(coalesce($19, 1) - 1, 0) * coalesce($20, 2147483647) limit $20 $$;

create function SelectFreeExamDetails(FreeExamDtl_ID bigint = null)
returns setof Edu_FreeExamDtl_View language sql as $$
  select * from Edu_FreeExamDtl_View v
  where ($1 is null or v.FreeExamDtl_ID = $1)
  order by v.FreeExamDtl_ID $$;
