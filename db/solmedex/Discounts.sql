-- A discount given to a student's registration (DiscountTypes names its kind); the from and to dates are Persian
-- date texts, empty when open.
create table Discounts (
  DiscountID int not null, SchoolID uuid not null, SchlCode text, StdCode text, GroupID int, RegisterCode int,
  DiscountTypeCode int, Discount int, Description text, StudentDiscounts_FromDate text, StudentDiscounts_ToDate text,
  isOK boolean not null default false, Sent int, WebID uuid,
  primary key (DiscountID, SchoolID));

create function DeleteDiscountByRegCode(RegisterCode int, SchoolID uuid)
returns void language sql as $$ delete from Discounts d where d.RegisterCode = $1 and d.SchoolID = $2 $$;

create function OK_DiscountsWithRegCode(RegisterCode int, SchoolID uuid)
returns void language sql as $$ update Discounts d set isOK = true where d.RegisterCode = $1 and d.SchoolID = $2 $$;
