-- Payment (QuameTia.Payment).
create function Portal_SelectGateway(Gateway_ID bigint = null)
returns setof Csh_Gateway_View language sql as $$
  select * from Csh_Gateway_View v
  where ($1 is null or v.Gateway_ID = $1)
  order by v.Gateway_ID $$;

create function SelectCurrentYear(Year_Company_Ref bigint = null)
returns setof Pub_Year_View language sql as $$
  select * from Pub_Year_View v
  where ($1 is null or v.Year_Company_Ref = $1)
  order by v.Year_ID $$;

create function Portal_SelectDefaultTerm(Branch_ID bigint = null)
returns setof Por_DefaultTerm_View language sql as $$
  select * from Por_DefaultTerm_View v
  where ($1 is null or v.Branch_ID = $1)
  order by v.DefaultTerm_ID $$;

create function Portal_SelectEPaymentType(Company_ID bigint = null)
returns setof Pub_PaymentType_View language sql as $$
  select * from Pub_PaymentType_View v
  where ($1 is null or v.Company_ID = $1)
  order by v.PaymentType_ID $$;

create function Portal_SelectAccountType(Gateway_ID bigint = null)
returns setof Csh_Gateway_View language sql as $$
  select * from Csh_Gateway_View v
  where ($1 is null or v.Gateway_ID = $1)
  order by v.Gateway_ID $$;
