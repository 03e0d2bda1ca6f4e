-- A school's terms and conditions of registration (TermsText), edited at Admin_SchoolTerms.
create table SchoolTerms (SchoolID uuid primary key, TermsText text);

create function SelectSchoolTerms(SchoolID uuid)
returns table (SchoolID uuid, TermsText text) language sql as $$
  select t.SchoolID, t.TermsText from SchoolTerms t where t.SchoolID = $1
$$;

create function SaveSchoolTerms(SchoolID uuid, TermsText text)
returns void language sql as $$
  insert into SchoolTerms (SchoolID, TermsText) values ($1, $2)
  on conflict (SchoolID) do update set TermsText = excluded.TermsText
$$;
