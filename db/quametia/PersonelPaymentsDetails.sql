-- PersonelPaymentsDetails (QuameTia.PersonelPaymentsDetails).
create function SelectAllPersonelPaymentsDetails(PersonelPaymentsDtl_PersonelPayments_Ref bigint = null)
returns setof Pay_PersonelPaymentsDtl_View language sql as $$
  select * from Pay_PersonelPaymentsDtl_View v
  where ($1 is null or v.PersonelPaymentsDtl_PersonelPayments_Ref = $1)
  order by v.PersonelPaymentsDtl_ID $$;
