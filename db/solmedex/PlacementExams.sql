-- A school's placement exams of a term (PlacementExamCode): the student group it places, its date and fee (ExamCost).
create table PlacementExams (
  PlacementExamCode int not null, SchoolID uuid not null, SchlCode text, TermCode int, GroupID int, ExamName text,
  ExamDate timestamp, ExamCost int, primary key (PlacementExamCode, SchoolID));

-- The term's placement exams open to registration (PlacementExamCode 0: every one; ExamDate, when given: those not
-- yet held).
create function GetExamForRegistration(TermCode int, SchoolID uuid, PlacementExamCode int = 0, ExamDate timestamp = null)
returns setof PlacementExams language sql as $$
  select * from PlacementExams p
  where p.TermCode = $1 and p.SchoolID = $2 and (coalesce($3, 0) = 0 or p.PlacementExamCode = $3)
    and ($4 is null or p.ExamDate >= $4)
  order by p.ExamDate
$$;
