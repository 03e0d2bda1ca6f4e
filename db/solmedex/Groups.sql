-- The student groups of a top group (a student belongs to one: Students.GroupID).
create table Groups (
  GroupID int not null, SchoolID uuid not null, GroupName text, HighGroupID int,
  primary key (GroupID, SchoolID));
