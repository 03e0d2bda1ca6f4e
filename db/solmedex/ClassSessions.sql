-- A class's sessions, numbered, with their date, day and hours; Status tells how the session went.
create table ClassSessions (
  SessionID int not null, SchoolID uuid not null, ClassCode int, SessionNumber int, SessionDate timestamp,
  DayName text, TimeName text, Status text,
  primary key (SessionID, SchoolID));
