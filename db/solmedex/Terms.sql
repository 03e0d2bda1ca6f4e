-- A school's terms; IsCurrent marks the present one.
create table Terms (
  TermCode int not null, SchoolID uuid not null, TermName text, IsCurrent boolean not null default false,
  BeginDate timestamp, EndDate timestamp,
  primary key (TermCode, SchoolID));
