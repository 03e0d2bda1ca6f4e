-- A class: a level taught by a teacher in a term, with its dates, capacity and Property (its tag for registration).
create table Classes (
  ClassCode int not null, SchoolID uuid not null, SchlCode text, TermCode int, LevelCode int, GroupID int,
  HighGroupID int, TeacherCode text, ClassTypeID int, ClassTitle text, Property text, BeginDate timestamp,
  EndDate timestamp, ExamDate timestamp, Capacity int, Sent int, WebID uuid,
  primary key (ClassCode, SchoolID));
