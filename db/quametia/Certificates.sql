-- Certificates (QuameTia.Certificates).
create function SelectCertificate(Branch_ID bigint = null, Customer_ID bigint = null, Registration_ID bigint = null, FreeExamDtl_ID bigint = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($2 is null or v.Customer_ID = $2)
  order by v.Customer_ID $$;
