-- The kinds of discount a school gives.
create table DiscountTypes (
  DiscountTypeCode int not null, SchoolID uuid not null, DiscountName text, Active boolean not null default true,
  primary key (DiscountTypeCode, SchoolID));

create function SelectAllDiscountTypes(SchoolID uuid)
returns setof DiscountTypes language sql as $$
  select * from DiscountTypes d where d.SchoolID = $1 order by d.DiscountTypeCode
$$;

-- Turns the kind of discount on or off (DiscountID: its DiscountTypeCode).
create function ActivateDiscount(SchoolID uuid, DiscountID int)
returns void language sql as $$
  update DiscountTypes d set Active = not d.Active where d.SchoolID = $1 and d.DiscountTypeCode = $2
$$;
