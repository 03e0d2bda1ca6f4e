-- TeacherWorks (QuameTia.TeacherWorks).
create function SelectAllTeacherWorks(Class_ID bigint = null, Customer_ID bigint = null)
returns setof Pay_PersonelPremiumDtl_View language sql as $$
  select * from Pay_PersonelPremiumDtl_View v
  where ($2 is null or v.Customer_ID = $2)
  order by v.PersonelPremiumDtl_ID $$;

create function SelectAllTeacherWorksReport(PersonelPremium_ID bigint = null, Customer_ID bigint = null)
returns setof Pay_PersonelPremium_View language sql as $$
  select * from Pay_PersonelPremium_View v
  where ($1 is null or v.PersonelPremium_ID = $1)
    and ($2 is null or v.Customer_ID = $2)
  order by v.PersonelPremium_ID $$;
