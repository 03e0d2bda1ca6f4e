-- A registered student's score in an exam (ExamCode), of a kind (ScoreTypeCode, an ExamScores row).
create table Scores (
  ScoreCode int not null, SchoolID uuid not null, SchlCode text, RegisterCode int, ExamCode int, ScoreTypeCode int,
  GroupID int, Score numeric, Sent int, WebID uuid,
  primary key (ScoreCode, SchoolID));

-- Teachers_StudentsScores: a registration's score of each kind of the exam (SumInField -1: every kind, else the kinds
-- of that SumInField), ScoreCode 0 where none is kept yet.
create function GetStudentScoresForTeacher(ClassCode int, SchoolID uuid, ExamCode int, RegisterCode int, SumInField int = -1)
returns table (ScoreCode int, ScoreTypeCode int, ScoreName text, CalcParam text, SumInField int, MaxScore numeric,
  Ordering int, Score numeric) language sql as $$
  select coalesce(s.ScoreCode, 0), e.ScoreCode, e.ScoreName, e.CalcParam, e.SumInField, e.MaxScore, e.Ordering, s.Score
  from ExamScores e
  left join Scores s on s.SchoolID = e.SchoolID and s.ExamCode = e.ExamCode and s.ScoreTypeCode = e.ScoreCode and s.RegisterCode = $4
  where e.SchoolID = $2 and e.ExamCode = $3 and ($5 = -1 or e.SumInField = $5)
  order by e.Ordering
$$;

-- The students' report cards: the registration's scores in the exam (0: every exam), by kind, each with its kind's
-- name (also as ScoreEnName, the English card's and the chart's label) and the most it can be.
create function GetStudentScores2(RegisterCode int, SchoolID uuid, ExamCode int = 0)
returns table (ScoreCode int, ScoreTypeCode int, ExamCode int, ScoreName text, ScoreEnName text, MaxScore numeric,
  Ordering int, Score numeric) language sql as $$
  select s.ScoreCode, s.ScoreTypeCode, s.ExamCode, e.ScoreName, e.ScoreName, e.MaxScore, e.Ordering, s.Score
  from Scores s left join ExamScores e on e.ScoreCode = s.ScoreTypeCode and e.SchoolID = s.SchoolID
  where s.RegisterCode = $1 and s.SchoolID = $2 and (coalesce($3, 0) = 0 or s.ExamCode = $3)
  order by s.ExamCode, e.Ordering
$$;

-- The score of a kind (ScoreTypeCode) that a formula names (Score).
create function GetStudentScoreForFormula(SchoolID uuid, ClassCode int, ExamCode int, RegisterCode int, ScoreTypeCode int)
returns table (Score numeric) language sql as $$
  select coalesce(s.Score, 0) from Scores s
  where s.SchoolID = $1 and s.ExamCode = $3 and s.RegisterCode = $4 and s.ScoreTypeCode = $5
$$;

-- A new score; ScoreCode is the caller's (below the smallest kept, as the web's own codes are).
create function Insert_Scores(ScoreCode int, SchoolID uuid, SchlCode text, RegisterCode int, ExamCode int,
  ScoreTypeCode int, GroupID int, Score numeric, Sent int, WebID uuid)
returns void language sql as $$
  insert into Scores (ScoreCode, SchoolID, SchlCode, RegisterCode, ExamCode, ScoreTypeCode, GroupID, Score, Sent, WebID)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)
$$;

create function Update_Scores(SchoolID uuid, ScoreCode int, Score numeric, Sent int)
returns void language sql as $$ update Scores s set Score = $3, Sent = $4 where s.SchoolID = $1 and s.ScoreCode = $2 $$;

-- The calculated scores of a registration after the teacher's sheet is saved: its total (the sum of the scores
-- entered) is kept as the registration's TotalScore.
create function SaveClacedScores(SchoolID uuid, ClassCode int, ExamCode int, RegisterCode int, Sum numeric = null,
  Avg numeric = 0, SchlCode text = null, GroupID int = null)
returns void language sql as $$
  update Registration r set TotalScore = $5 where r.SchoolID = $1 and r.RegisterCode = $4
$$;

-- The class's sheet is final: its registrations are marked changed on the web (Sent 3), for the desktop program.
create function SaveFinalScores(SchoolID uuid, ClassCode int, ExamCode int)
returns void language sql as $$ update Registration r set Sent = 3 where r.SchoolID = $1 and r.ClassCode = $2 $$;
