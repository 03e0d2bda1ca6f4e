-- A school's registration terms and conditions (TermsText), shown before registering when TermsCondition is on.
create table SchoolTerms (SchoolID uuid primary key, TermsCondition boolean not null default false, TermsText text);

create function SelectSchoolTerms(SchoolID uuid)
returns setof SchoolTerms language sql as $$ select * from SchoolTerms s where s.SchoolID = $1 $$;
