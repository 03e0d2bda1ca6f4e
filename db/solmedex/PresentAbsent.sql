-- Attendance: a registered student in a class session (PresentAbsent: 1 present, 2 absent, 3 excused).
create table PresentAbsent (
  PACode int not null, SchoolID uuid not null, ClassCode int, SessionID int, SchlCode text, RegisterCode int,
  SessionNo int, PresentAbsent int, GroupID int, StdCode text, Description text, Deferment int, Sent int, WebID uuid,
  primary key (PACode, SchoolID));
