-- A school's list of fields\ of\ education, for the student profile's choice list (Education_Name, Education_ID).
create table Education (Education_ID int not null, SchoolID uuid not null, Education_Name text, primary key (Education_ID, SchoolID));

create function SelectAllEducation(SchoolID uuid)
returns setof Education language sql as $$ select * from Education t where t.SchoolID = $1 order by t.Education_ID $$;
