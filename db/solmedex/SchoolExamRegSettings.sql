-- A school's placement-exam registration dates (Admin ExamRegSettings).
create table SchoolExamRegSettings (SchoolID uuid primary key, BeginDate timestamp, EndDate timestamp);

create function GetSchoolExamRegSettings(SchoolID uuid)
returns setof SchoolExamRegSettings language sql as $$ select * from SchoolExamRegSettings s where s.SchoolID = $1 $$;

create function SaveExamRegSettings(SchoolID uuid, BeginDate timestamp, EndDate timestamp)
returns void language sql as $$
  insert into SchoolExamRegSettings values ($1, $2, $3)
  on conflict (SchoolID) do update set BeginDate = $2, EndDate = $3
$$;
