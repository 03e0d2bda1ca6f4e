-- Students (QuameTia.Students).
create function SelectExamCondition(Registration_ID bigint = null, Exam_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Registration_ID = $1)
    and ($2 is null or v.Exam_ID = $2)
  order by v.Registration_ID $$;
