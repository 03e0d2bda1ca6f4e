-- A school's exams (the score sheets the teachers fill in: ExamScores holds each exam's kinds of score).
create table Exams (ExamCode int not null, SchoolID uuid not null, ExamName text, primary key (ExamCode, SchoolID));

create function GetExams(SchoolID uuid)
returns setof Exams language sql as $$ select * from Exams e where e.SchoolID = $1 order by e.ExamCode $$;
