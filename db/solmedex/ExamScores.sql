-- The kinds of score an exam has (the columns of the teachers' score sheet), in Ordering; CalcParam names one in a
-- formula, SumInField whether it adds to the sum.
create table ExamScores (
  ScoreCode int not null, SchoolID uuid not null, ExamCode int, ScoreName text, CalcParam text, SumInField int,
  Ordering int, MaxScore numeric,
  primary key (ScoreCode, SchoolID));

-- The value (val) of a score formula whose names have been replaced by the scores, e.g. '(12+18)/2'.
create function GetFormulValue(Param text)
returns table (val float8) language plpgsql as $$
begin
  return query execute 'select (' || Param || ')::float8';
end $$;
