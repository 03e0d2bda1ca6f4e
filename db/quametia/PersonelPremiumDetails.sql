-- PersonelPremiumDetails (QuameTia.PersonelPremiumDetails).
create function InsertPay_PersonelPremiumDtl(PersonelPremiumDtl_PersonelPremium_Ref bigint = null, PersonelPremiumDtl_Customer_Ref bigint = null,
  PersonelPremiumDtl_FromDate timestamp = null, PersonelPremiumDtl_ToDate timestamp = null,
  PersonelPremiumDtl_BeginTime text = null, PersonelPremiumDtl_EndTime text = null,
  PersonelPremiumDtl_Day integer = null, PersonelPremiumDtl_Hour integer = null,
  PersonelPremiumDtl_Minute integer = null, PersonelPremiumDtl_Price numeric = null)
returns bigint language sql as $$
  insert into Pay_PersonelPremiumDtl (PersonelPremiumDtl_PersonelPremium_Ref, PersonelPremiumDtl_Customer_Ref, PersonelPremiumDtl_FromDate,
    PersonelPremiumDtl_ToDate, PersonelPremiumDtl_BeginTime, PersonelPremiumDtl_EndTime, PersonelPremiumDtl_Day,
    PersonelPremiumDtl_Hour, PersonelPremiumDtl_Minute, PersonelPremiumDtl_Price)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)
  returning PersonelPremiumDtl_ID $$;

create function UpdatePay_PersonelPremiumDtl(PersonelPremiumDtl_ID bigint = null, PersonelPremiumDtl_PersonelPremium_Ref bigint = null,
  PersonelPremiumDtl_Customer_Ref bigint = null, PersonelPremiumDtl_FromDate timestamp = null,
  PersonelPremiumDtl_ToDate timestamp = null, PersonelPremiumDtl_BeginTime text = null,
  PersonelPremiumDtl_EndTime text = null, PersonelPremiumDtl_Day integer = null,
  PersonelPremiumDtl_Hour integer = null, PersonelPremiumDtl_Minute integer = null,
  PersonelPremiumDtl_Price numeric = null)
returns void language sql as $$
  update Pay_PersonelPremiumDtl set PersonelPremiumDtl_PersonelPremium_Ref = $2, PersonelPremiumDtl_Customer_Ref = $3,
    PersonelPremiumDtl_FromDate = $4, PersonelPremiumDtl_ToDate = $5, PersonelPremiumDtl_BeginTime = $6,
    PersonelPremiumDtl_EndTime = $7, PersonelPremiumDtl_Day = $8, PersonelPremiumDtl_Hour = $9,
    PersonelPremiumDtl_Minute = $10, PersonelPremiumDtl_Price = $11
  where PersonelPremiumDtl_ID = $1 $$;

create function SelectAllPersonelPremiumDetails(PersonelPremiumDtl_PersonelPremium_Ref bigint = null, PersonelPremiumDtl_Customer_Ref bigint = null)
returns setof Pay_PersonelPremiumDtl_View language sql as $$
  select * from Pay_PersonelPremiumDtl_View v
  where ($1 is null or v.PersonelPremiumDtl_PersonelPremium_Ref = $1)
    and ($2 is null or v.PersonelPremiumDtl_Customer_Ref = $2)
  order by v.PersonelPremiumDtl_ID $$;

create function SelectPay_PersonelPremiumDtl(PersonelPremiumDtl_ID bigint = null)
returns setof Pay_PersonelPremiumDtl_View language sql as $$
  select * from Pay_PersonelPremiumDtl_View v
  where ($1 is null or v.PersonelPremiumDtl_ID = $1)
  order by v.PersonelPremiumDtl_ID $$;
