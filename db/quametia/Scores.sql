-- Scores (QuameTia.Scores).
create function SelectAllScores(Score_Exam_Ref bigint = null, Score_ExamScore_Ref bigint = null, Score_Registration_Ref bigint = null,
  Registration_Class_Ref bigint = null, Registration_Student_Ref bigint = null, Class_Term_Ref bigint = null,
  ExamScore_FinalScore boolean = null, Teacher_ID bigint = null, Department_ID bigint = null,
  Class_ClassType_Ref bigint = null, Class_Course_Ref bigint = null, CourseGroup_ID bigint = null,
  Class_Branch_Ref bigint = null, Registration_BeginRegDate timestamp = null,
  Registration_EndRegDate timestamp = null, ExamScore_ShowTranscript boolean = null)
returns setof Edu_Registration_View language sql as $$
  -- One row a score (Edu_Score), with its registration and its exam score's names.
  select (jsonb_populate_record(v, to_jsonb(e) || to_jsonb(s))).*
  from Edu_Score s
  join Edu_Registration_View v on v.Registration_ID = s.Score_Registration_Ref
  left join Edu_ExamScore e on e.ExamScore_ID = s.Score_ExamScore_Ref
  where ($1 is null or s.Score_Exam_Ref = $1)
    and ($2 is null or s.Score_ExamScore_Ref = $2)
    and ($3 is null or s.Score_Registration_Ref = $3)
    and ($4 is null or v.Registration_Class_Ref = $4)
    and ($5 is null or v.Registration_Student_Ref = $5)
    and ($6 is null or v.Class_Term_Ref = $6)
    and ($7 is null or e.ExamScore_FinalScore = $7)
    and ($8 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.Registration_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $8))
    and ($9 is null or v.Department_ID = $9)
    and ($10 is null or v.Class_ClassType_Ref = $10)
    and ($11 is null or v.Class_Course_Ref = $11)
    and ($12 is null or v.CourseGroup_ID = $12)
    and ($13 is null or v.Class_Branch_Ref = $13)
    and ($14 is null or v.Registration_RegDate >= $14)
    and ($15 is null or v.Registration_RegDate <= $15)
    and ($16 is null or e.ExamScore_ShowTranscript = $16)
  order by v.Registration_ID, e.ExamScore_Order, s.Score_ID $$;

-- The scores (Edu_Score) of the registrations the filters keep, each with its registration and its exam score's names.
create function ScoresReportRows(Branch_Company_Ref bigint, Class_Branch_Ref bigint, Class_Department_Ref bigint,
  Class_Term_Ref bigint, Course_CourseGroup_Ref bigint, Class_Course_Ref bigint, Registration_Class_Ref bigint,
  Class_ClassType_Ref bigint, Registration_Student_Ref bigint, Class_Teacher_Ref bigint, Score_Exam_Ref bigint, Score_ExamScore_Ref bigint)
returns setof Edu_Registration_View language sql stable as $$
  select (jsonb_populate_record(v, to_jsonb(e) || to_jsonb(s))).*
  from Edu_Score s
  join Edu_Registration_View v on v.Registration_ID = s.Score_Registration_Ref
  left join Edu_ExamScore e on e.ExamScore_ID = s.Score_ExamScore_Ref
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or v.Class_Branch_Ref = $2)
    and ($3 is null or v.Class_Department_Ref = $3)
    and ($4 is null or v.Class_Term_Ref = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Registration_Class_Ref = $7)
    and ($8 is null or v.Class_ClassType_Ref = $8)
    and ($9 is null or v.Registration_Student_Ref = $9)
    and ($10 is null or exists (select 1 from Edu_ClassTeacherRel t where t.ClassTeacherRel_Class_Ref = v.Registration_Class_Ref and t.ClassTeacherRel_Teacher_Ref = $10))
    and ($11 is null or s.Score_Exam_Ref = $11)
    and ($12 is null or s.Score_ExamScore_Ref = $12) $$;

create function SelectAllScoresReportCount(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Score_Exam_Ref bigint = null, Score_ExamScore_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from ScoresReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12) $$;

create function SelectAllScoresReport(Branch_Company_Ref bigint = null, Class_Branch_Ref bigint = null, Class_Department_Ref bigint = null,
  Class_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Registration_Student_Ref bigint = null,
  Class_Teacher_Ref bigint = null, Score_Exam_Ref bigint = null, Score_ExamScore_Ref bigint = null,
  PageNo integer = null, RowCount integer = null)
returns setof Edu_Registration_View language sql as $$
  select * from ScoresReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12) v
  order by v.Registration_ID, v.ExamScore_Order, v.Score_ID
  offset greatest(coalesce($13, 1) - 1, 0) * coalesce($14, 2147483647) limit $14 $$;
