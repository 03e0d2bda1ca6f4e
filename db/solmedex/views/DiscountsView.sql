-- A student's discounts with their kind's name.
create view DiscountsView as
  select d.DiscountID, d.SchoolID, d.RegisterCode, d.StdCode, d.GroupID, d.Discount, d.Description, d.isOK,
    dt.DiscountName, s.NCode
  from Discounts d
  left join DiscountTypes dt on dt.DiscountTypeCode = d.DiscountTypeCode and dt.SchoolID = d.SchoolID
  left join Students s on s.StdCode = d.StdCode and s.GroupID = d.GroupID and s.SchoolID = d.SchoolID;
