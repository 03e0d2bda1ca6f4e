-- Teachers of the older site, a school's each (the teacher sign-in: TeacherCode and Password, or Email).
create table Teachers (
  TeacherCode text not null, SchoolID uuid not null, SchlCode text, TeacherFName text, TeacherLName text,
  TeacherFullName text generated always as (coalesce(TeacherFName, '') || ' ' || coalesce(TeacherLName, '')) stored,
  Password text, Email text, Phone text, Mobil text, Sent int, WebID uuid,
  primary key (TeacherCode, SchoolID));

-- The teacher sign-in's "send my password": the school's teacher of that e-mail.
create function SelectTeacherByEmail(EMail text, SchoolID uuid)
returns table (TeacherCode text, TeacherFName text, TeacherLName text, Password text) language sql as $$
  select t.TeacherCode, t.TeacherFName, t.TeacherLName, t.Password from Teachers t
  where t.Email = $1 and t.SchoolID = $2 limit 1
$$;
