-- A registered student's score in an exam (ExamCode), of a kind (ScoreTypeCode, an ExamScores row).
create table Scores (
  ScoreCode int not null, SchoolID uuid not null, SchlCode text, RegisterCode int, ExamCode int, ScoreTypeCode int,
  GroupID int, Score numeric, Sent int, WebID uuid,
  primary key (ScoreCode, SchoolID));

-- The registration's scores in an exam (0: every exam), each with its kind's name and the most it can be.
create function GetStudentScores2(RegisterCode int, SchoolID uuid, ExamCode int = 0)
returns table (ExamCode int, ScoreName text, ScoreEnName text, Score numeric, MaxScore numeric) language sql as $$
  select s.ExamCode, es.ScoreName, es.ScoreName, s.Score, es.MaxScore from Scores s
  left join ExamScores es on es.ScoreCode = s.ScoreTypeCode and es.SchoolID = s.SchoolID
  where s.RegisterCode = $1 and s.SchoolID = $2 and (coalesce($3, 0) = 0 or s.ExamCode = $3)
  order by s.ExamCode, es.Ordering
$$;
