-- A school's list of religions, for the student profile's choice list (ReligionName, ReligionCode).
create table Religions (ReligionCode int not null, SchoolID uuid not null, ReligionName text, primary key (ReligionCode, SchoolID));

create function SelectAllReligionType(SchoolID uuid)
returns setof Religions language sql as $$ select * from Religions t where t.SchoolID = $1 order by t.ReligionCode $$;
