-- Schools (branches) of the older site: each row one school, keyed by SchoolID.
create table Schools (
  SchoolID uuid primary key default gen_random_uuid(),
  SchoolCode text, SchoolName text, SchoolNameEn text, Unit text, Logo text, Manager text,
  Address text, Phone1 text, Phone2 text, Fax text, Email text, WebSite text);

-- The schools for a choice list (Students.GetSchoolsList: SchoolName, SchoolID).
create function GetSchoolsList()
returns table (SchoolID uuid, SchoolName text) language sql as $$
  select SchoolID, SchoolName from Schools order by SchoolName
$$;

create function UpdateSchoolLogo(SchoolID uuid, Logo text)
returns void language sql as $$ update Schools s set Logo = $2 where s.SchoolID = $1 $$;
