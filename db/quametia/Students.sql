-- Students (QuameTia.Students).
-- P (passed), F (failed) or C (conditional): the registration's final score in the exam against the exam's pass
-- and fail scores; no row while it has none.
create function SelectExamCondition(Registration_ID bigint = null, Exam_ID bigint = null)
returns table (Registration_Condition text) language sql as $$
  select case when s.Score_Score >= coalesce(x.Exam_PassScore, 0) then 'P'
              when s.Score_Score < coalesce(nullif(x.Exam_FailScore, 0), x.Exam_PassScore) then 'F' else 'C' end
  from Edu_Score s join Edu_ExamScore e on e.ExamScore_ID = s.Score_ExamScore_Ref join Edu_Exam x on x.Exam_ID = s.Score_Exam_Ref
  where s.Score_Registration_Ref = $1 and s.Score_Exam_Ref = $2 and e.ExamScore_FinalScore
  order by s.Score_ID limit 1 $$;
