-- A school's exams (the scores' ExamCode: midterm, final, ...; ExamScores holds each exam's kinds of score).
create table Exams (ExamCode int not null, SchoolID uuid not null, ExamName text, primary key (ExamCode, SchoolID));

create function GetExams(SchoolID uuid)
returns setof Exams language sql as $$ select * from Exams e where e.SchoolID = $1 order by e.ExamCode $$;

-- The exams the registration has scores in.
create function GetStudentExams2(RegisterCode int, SchoolID uuid)
returns table (ExamCode int, ExamName text) language sql as $$
  select e.ExamCode, e.ExamName from Exams e
  where e.SchoolID = $2 and exists (select 1 from Scores s where s.RegisterCode = $1 and s.SchoolID = $2 and s.ExamCode = e.ExamCode)
  order by e.ExamCode
$$;
