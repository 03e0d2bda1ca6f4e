-- A school's list of countries, for the student profile's choice list (CountryName, CountryCode).
create table Countries (CountryCode int not null, SchoolID uuid not null, CountryName text, primary key (CountryCode, SchoolID));

create function SelectAllCountries(SchoolID uuid)
returns setof Countries language sql as $$ select * from Countries t where t.SchoolID = $1 order by t.CountryCode $$;
