-- A school's terms; IsCurrent marks the present one.
create table Terms (
  TermCode int not null, SchoolID uuid not null, TermName text, IsCurrent boolean not null default false,
  BeginDate timestamp, EndDate timestamp,
  primary key (TermCode, SchoolID));

create function GetCurrentTermName(TermCode int, SchoolID uuid)
returns table (TermName text) language sql as $$ select t.TermName from Terms t where t.TermCode = $1 and t.SchoolID = $2 $$;
