-- A class's sessions, numbered, with their date, day and hours; Status tells how the session went.
create table ClassSessions (
  SessionID int not null, SchoolID uuid not null, ClassCode int, SessionNumber int, SessionDate timestamp,
  DayName text, TimeName text, Status text,
  primary key (SessionID, SchoolID));

create function GetClassSessions(SchoolID uuid, ClassCode int)
returns setof ClassSessions language sql as $$
  select * from ClassSessions s where s.SchoolID = $1 and s.ClassCode = $2 order by s.SessionNumber, s.SessionDate
$$;
