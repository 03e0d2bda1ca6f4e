-- A school's top groups (departments); Groups and LevelGroups under them.
create table HighGroups (
  HighGroupID int not null, SchoolID uuid not null, HighGroupName text,
  primary key (HighGroupID, SchoolID));
