-- A student's discounts with their kind's name.
create view DiscountsView as
  select d.DiscountID, d.SchoolID, d.RegisterCode, d.StdCode, d.GroupID, d.Discount, d.Description, d.isOK,
    dt.DiscountName, s.NCode
  from Discounts d
  left join DiscountTypes dt on dt.DiscountTypeCode = d.DiscountTypeCode and dt.SchoolID = d.SchoolID
  left join Students s on s.StdCode = d.StdCode and s.GroupID = d.GroupID and s.SchoolID = d.SchoolID;

-- Students_Registration: the student's discounts not yet used by a registration, when the school lets students see
-- them (ActiveStdDiscount).
create function SelectActiveDiscounts(SchoolID uuid, ActiveStdDiscount boolean = false, StdCode text = '', GroupID int = 0)
returns setof DiscountsView language sql as $$
  select * from DiscountsView d
  where coalesce($2, false) and d.SchoolID = $1 and d.StdCode = $3 and d.GroupID = $4 and coalesce(d.RegisterCode, 0) = 0
  order by d.DiscountID
$$;
