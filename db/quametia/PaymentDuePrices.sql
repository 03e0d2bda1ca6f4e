-- PaymentDuePrices (QuameTia.PaymentDuePrices).
create function SelectPaymentDuePrices(Registration_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Registration_ID = $1)
  order by v.Registration_ID $$;
