-- The payments received from a student (confirmed, or not through a gateway), with the way of payment.
create view RecievedPayments_View as
  select p.PaymentCode, p.SchoolID, p.RegisterCode, p.RegisterCode as RegCode, p.StdCode, p.GroupID, p.PaymentAmount,
    p.PaymentDate, p.DocNumber, p.Description, p.ReferenceBank, p.PeymentTypeCode, pt.PaymentTypeName, s.NCode
  from Payments p
  left join Students s on s.StdCode = p.StdCode and s.GroupID = p.GroupID and s.SchoolID = p.SchoolID
  left join PaymentTypes pt on pt.PeymentTypeCode = p.PeymentTypeCode and pt.SchoolID = p.SchoolID
  where p.ConfirmPayment or not coalesce(p.FromWeb, false);
