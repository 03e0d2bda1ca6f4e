-- Which of the optional fields a school's guest (and reseller) registration form asks for (Admin_GuestAccessDtls
-- saves them through SaveGuestFields); a school with no row asks for all of them.
create table GuestFields (
  SchoolID uuid primary key, ShSh boolean not null default true, LFName boolean not null default true,
  LLName boolean not null default true, FatherName boolean not null default true, BLocation boolean not null default true,
  Email boolean not null default true, Tel boolean not null default true, Mobil boolean not null default true,
  Address boolean not null default true);

-- The school's row (all fields asked for until saved: a school with no row asks for all of them).
create function SelectGuestFields(SchoolID uuid)
returns setof GuestFields language sql as $$
  select * from GuestFields g where g.SchoolID = $1
  union all select $1, true, true, true, true, true, true, true, true, true
  where not exists (select 1 from GuestFields g where g.SchoolID = $1)
$$;

create function SaveGuestFields(SchoolID uuid, Shsh boolean, LFName boolean, LLName boolean, FatherName boolean,
  BLocation boolean, Email boolean, Tel boolean, Mobil boolean, Address boolean)
returns void language sql as $$
  insert into GuestFields values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)
  on conflict (SchoolID) do update set Shsh = $2, LFName = $3, LLName = $4, FatherName = $5, BLocation = $6,
    Email = $7, Tel = $8, Mobil = $9, Address = $10
$$;
