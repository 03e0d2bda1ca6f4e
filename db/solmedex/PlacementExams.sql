-- Placement exams a school holds in a term (students register for one on the web and pay ExamCost); an exam may be
-- held in sessions (ExamSession).
create table PlacementExams (
  PlacementExamCode int not null, SchoolID uuid not null, SchlCode text, TermCode int, GroupID int, ExamName text,
  ExamDate timestamp, ExamCost int, Capacity int,
  primary key (PlacementExamCode, SchoolID));

-- The term's exams (PlacementExamCode 0: all of them, on or after ExamDate when given; else that one), with the places
-- (PersonCount) and how many have registered (RegCount).
create function GetExamForRegistration(TermCode int, SchoolID uuid, PlacementExamCode int = 0, ExamDate timestamp = null)
returns table (PlcCode int, PlacementExamCode int, SchlCode text, TermCode int, GroupID int, ExamName text,
  ExamDate timestamp, ExamCost int, PersonCount int, RegCount int) language sql as $$
  select p.PlacementExamCode, p.PlacementExamCode, p.SchlCode, p.TermCode, p.GroupID, p.ExamName, p.ExamDate,
    p.ExamCost, coalesce(p.Capacity, 0),
    (select count(*)::int from PExamStudents x where x.PlacementExamCode = p.PlacementExamCode and x.SchoolID = p.SchoolID)
  from PlacementExams p
  where p.TermCode = $1 and p.SchoolID = $2 and (coalesce($3, 0) = 0 or p.PlacementExamCode = $3)
    and ($4 is null or p.ExamDate >= $4)
  order by p.ExamDate
$$;

create function SelectExamSessionCount(PlacementExamCode int, SchoolID uuid)
returns table (SessionCount int) language sql as $$
  select count(*)::int from ExamSession s where s.ExamSession_PlacementExams_Ref = $1 and s.SchoolID = $2
$$;
