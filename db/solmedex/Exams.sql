-- A school's exams (the scores' ExamCode: midterm, final, ...).
create table Exams (ExamCode int not null, SchoolID uuid not null, ExamName text, primary key (ExamCode, SchoolID));

-- The exams the registration has scores in.
create function GetStudentExams2(RegisterCode int, SchoolID uuid)
returns table (ExamCode int, ExamName text) language sql as $$
  select e.ExamCode, e.ExamName from Exams e
  where e.SchoolID = $2 and exists (select 1 from Scores s where s.RegisterCode = $1 and s.SchoolID = $2 and s.ExamCode = e.ExamCode)
  order by e.ExamCode
$$;
