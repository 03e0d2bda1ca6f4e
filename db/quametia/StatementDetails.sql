-- StatementDetails (QuameTia.StatementDetails).
create function InsertPay_StatementDtl(StatementDtl_PremiumType_Ref bigint = null, StatementDtl_Statement_Ref bigint = null,
  StatementDtl_Payment numeric = null)
returns bigint language sql as $$
  insert into Pay_StatementDtl (StatementDtl_PremiumType_Ref, StatementDtl_Statement_Ref, StatementDtl_Payment)
  values ($1, $2, $3)
  returning StatementDtl_ID $$;

create function UpdatePay_StatementDtl(StatementDtl_ID bigint = null, StatementDtl_Payment numeric = null)
returns void language sql as $$
  update Pay_StatementDtl set StatementDtl_Payment = $2
  where StatementDtl_ID = $1 $$;

create function SelectAllStatementDetails(StatementDtl_Statement_Ref bigint = null)
returns setof Pay_StatementDtl_View language sql as $$
  select * from Pay_StatementDtl_View v
  where ($1 is null or v.StatementDtl_Statement_Ref = $1)
  order by v.StatementDtl_ID $$;
