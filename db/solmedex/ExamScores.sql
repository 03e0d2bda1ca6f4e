-- The kinds of score an exam has (the columns of the teachers' score sheet), in Ordering; CalcParam names one in a
-- formula, SumInField whether it adds to the sum.
create table ExamScores (
  ScoreCode int not null, SchoolID uuid not null, ExamCode int, ScoreName text, CalcParam text, SumInField int,
  Ordering int, MaxScore numeric,
  primary key (ScoreCode, SchoolID));
