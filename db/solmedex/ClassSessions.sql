-- A class's sessions, numbered, with their date, day and hours; Status tells how the session went.
create table ClassSessions (
  SessionID int not null, SchoolID uuid not null, ClassCode int, SessionNumber int, SessionDate timestamp,
  DayName text, TimeName text, Status text,
  primary key (SessionID, SchoolID));

-- A session of a class; DayID its weekday (1 Saturday … 7 Friday).
create function GetSessionInfo(SchoolID uuid, ClassCode int, SessionID int)
returns table (SessionID int, SessionNumber int, SessionDate timestamp, DayID int) language sql as $$
  select s.SessionID, s.SessionNumber, s.SessionDate, ((extract(dow from s.SessionDate)::int + 1) % 7) + 1
  from ClassSessions s where s.SchoolID = $1 and s.ClassCode = $2 and s.SessionID = $3
$$;

create function GetClassSessions(SchoolID uuid, ClassCode int)
returns setof ClassSessions language sql as $$
  select * from ClassSessions s where s.SchoolID = $1 and s.ClassCode = $2 order by s.SessionNumber, s.SessionDate
$$;
