-- A registered student's score in an exam (ExamCode), of a kind (ScoreTypeCode, an ExamScores row).
create table Scores (
  ScoreCode int not null, SchoolID uuid not null, SchlCode text, RegisterCode int, ExamCode int, ScoreTypeCode int,
  GroupID int, Score numeric, Sent int, WebID uuid,
  primary key (ScoreCode, SchoolID));
