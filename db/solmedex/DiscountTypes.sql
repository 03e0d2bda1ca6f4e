-- The kinds of discount a school gives.
create table DiscountTypes (
  DiscountTypeCode int not null, SchoolID uuid not null, DiscountName text, Active boolean not null default true,
  primary key (DiscountTypeCode, SchoolID));
