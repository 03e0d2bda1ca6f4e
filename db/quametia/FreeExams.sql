-- FreeExams (QuameTia.FreeExams).
create function SelectAllFreeExams(FreeExam_Branch_Ref bigint = null, FreeExam_Term_Ref bigint = null, FreeExam_Department_Ref bigint = null,
  FreeExam_Exam_Ref bigint = null)
returns setof Edu_FreeExam_View language sql as $$
  select * from Edu_FreeExam_View v
  where ($1 is null or v.FreeExam_Branch_Ref = $1)
    and ($2 is null or v.FreeExam_Term_Ref = $2)
    and ($3 is null or v.FreeExam_Department_Ref = $3)
    and ($4 is null or v.FreeExam_Exam_Ref = $4)
  order by v.FreeExam_ID $$;

create function SelectFreeExams(FreeExam_ID bigint = null)
returns setof Edu_FreeExam_View language sql as $$
  select * from Edu_FreeExam_View v
  where ($1 is null or v.FreeExam_ID = $1)
  order by v.FreeExam_ID $$;
