-- A school's list of diplomas, for the student profile's choice list (Diploma_Name, Diploma_ID).
create table Diploma (Diploma_ID int not null, SchoolID uuid not null, Diploma_Name text, primary key (Diploma_ID, SchoolID));

create function SelectAllDiploma(SchoolID uuid)
returns setof Diploma language sql as $$ select * from Diploma t where t.SchoolID = $1 order by t.Diploma_ID $$;
