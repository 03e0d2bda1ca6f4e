-- A school's list of marriage\ states, for the student profile's choice list (MarriageStatusName, MarriageStatusCode).
create table MarriageStatus (MarriageStatusCode int not null, SchoolID uuid not null, MarriageStatusName text, primary key (MarriageStatusCode, SchoolID));

create function SelectAllMarriageType(SchoolID uuid)
returns setof MarriageStatus language sql as $$ select * from MarriageStatus t where t.SchoolID = $1 order by t.MarriageStatusCode $$;
