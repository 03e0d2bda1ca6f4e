-- Which of the optional fields a school's guest (and reseller) registration form asks for (Admin_GuestAccessDtls
-- saves them through SaveGuestFields); a school with no row asks for all of them.
create table GuestFields (
  SchoolID uuid primary key, ShSh boolean not null default true, LFName boolean not null default true,
  LLName boolean not null default true, FatherName boolean not null default true, BLocation boolean not null default true,
  Email boolean not null default true, Tel boolean not null default true, Mobil boolean not null default true,
  Address boolean not null default true);

create function SelectGuestFields(SchoolID uuid)
returns setof GuestFields language sql as $$ select * from GuestFields g where g.SchoolID = $1 $$;
