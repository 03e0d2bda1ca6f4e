-- ScoresStudent (QuameTia.ScoresStudent).
create function Portal_SelectAllScores(Score_Exam_Ref bigint = null, Score_ExamScore_Ref bigint = null, Score_Registration_Ref bigint = null)
returns setof Edu_Score_View language sql as $$
  select * from Edu_Score_View v
  where ($1 is null or v.Score_Exam_Ref = $1)
    and ($2 is null or v.Score_ExamScore_Ref = $2)
    and ($3 is null or v.Score_Registration_Ref = $3)
  order by v.Score_ID $$;
