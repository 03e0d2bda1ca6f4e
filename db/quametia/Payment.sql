-- Payment (QuameTia.Payment).
create function Portal_SelectGateway(Gateway_ID bigint = null)
returns setof Csh_Gateway_View language sql as $$
  select * from Csh_Gateway_View v
  where ($1 is null or v.Gateway_ID = $1)
  order by v.Gateway_ID $$;

create function SelectCurrentYear(Year_Company_Ref bigint = null)
returns setof Pub_Year_View language sql as $$
  select * from Pub_Year_View v
  where ($1 is null or v.Year_Company_Ref = $1) and v.Year_IsCurrent
  order by v.Year_ID desc $$;

create function Portal_SelectDefaultTerm(Branch_ID bigint = null)
returns setof Por_DefaultTerm_View language sql as $$
  select * from Por_DefaultTerm_View v
  where ($1 is null or v.Branch_ID = $1)
  order by v.DefaultTerm_ID $$;

-- The company's electronic payment type (the kind a gateway receipt is filed as).
create function Portal_SelectEPaymentType(Company_ID bigint = null)
returns setof Pub_PaymentType_View language sql as $$
  select * from Pub_PaymentType_View v
  where ($1 is null or v.Company_ID = $1) and v.PaymentType_EPayment
  order by v.PaymentType_ID $$;

create function Portal_SelectAccountType(Gateway_ID bigint = null)
returns setof Csh_Gateway_View language sql as $$
  select * from Csh_Gateway_View v
  where ($1 is null or v.Gateway_ID = $1)
  order by v.Gateway_ID $$;

-- A gateway's properties (TerminalID, MerchantID, ...), which GetGatewayProp joins as "name=value%...".
create function Portal_SelectGatewayProps(Gateway_ID bigint = null)
returns table (GatewayDtl_Name text, GatewayDtl_Value text) language sql as $$
  select d.GatewayDtl_Name, d.GatewayDtl_Value from Csh_GatewayDtl d
  where d.GatewayDtl_Gateway_Ref = $1
  order by d.GatewayDtl_ID $$;

create function Portal_UpdateCsh_OnlinePaymentToken(OnlinePayment_ID bigint = null, Token text = null)
returns void language sql as $$
  update Csh_OnlinePayment set OnlinePayment_Token = $2 where Csh_OnlinePayment.OnlinePayment_ID = $1 $$;

-- A gateway receipt: the cash row, and the credit it gives the customer (the same price); returns the cash ID.
create function Portal_InsertCashAndCredit(Cash_Branch_Ref bigint = null, Cash_Year_Ref bigint = null,
  Cash_Department_Ref bigint = null, Cash_Term_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Cash_ChargePlace_Ref bigint = null,
  Cash_OnlinePayment_Ref bigint = null, Cash_Number bigint = null, Cash_DocNumber text = null,
  Cash_RefferenceNumber text = null, Cash_RegDate timestamp = null, Cash_Date timestamp = null, Cash_Price numeric = null,
  Cash_Kind tinyint = null, Cash_Type tinyint = null, Cash_Cancel boolean = null, Cash_Archive boolean = null,
  Cash_BankName text = null, Cash_BranchName text = null, Cash_PayTo text = null, Cash_For text = null,
  Cash_Description text = null, Cash_Barat text = null, Cash_Wage integer = null, Cash_Coll bigint = null,
  Cash_Moin bigint = null, Cash_Joz1 bigint = null, Cash_Joz2 bigint = null, Cash_Joz3 bigint = null,
  Cash_Joz4 bigint = null, Cash_Joz5 bigint = null, Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null,
  Cash_PayTo_Joz1 bigint = null, Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null,
  Cash_PayTo_Joz4 bigint = null, Cash_PayTo_Joz5 bigint = null)
returns bigint language sql as $$
  with c as (
    insert into Csh_Cash (Cash_Branch_Ref, Cash_Year_Ref, Cash_Department_Ref, Cash_Term_Ref, Cash_Customer_Ref, Cash_Account_Ref,
      Cash_PaymentType_Ref, Cash_ChargePlace_Ref, Cash_OnlinePayment_Ref, Cash_Number, Cash_DocNumber, Cash_RefferenceNumber,
      Cash_RegDate, Cash_Date, Cash_Price, Cash_Kind, Cash_Type, Cash_Cancel, Cash_Archive, Cash_BankName, Cash_BranchName,
      Cash_PayTo, Cash_For, Cash_Description, Cash_Barat, Cash_Wage, Cash_Coll, Cash_Moin, Cash_Joz1, Cash_Joz2, Cash_Joz3,
      Cash_Joz4, Cash_Joz5, Cash_PayTo_Coll, Cash_PayTo_Moin, Cash_PayTo_Joz1, Cash_PayTo_Joz2, Cash_PayTo_Joz3,
      Cash_PayTo_Joz4, Cash_PayTo_Joz5)
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24,
      $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40)
    returning Cash_ID),
  r as (
    insert into Csh_Credit (Credit_Branch_Ref, Credit_Year_Ref, Credit_Department_Ref, Credit_Term_Ref, Credit_Customer_Ref,
      Credit_ChargePlace_Ref, Credit_Cash_Ref, Credit_Date, Credit_Price, Credit_Number, Credit_Description)
    select $1, $2, $3, $4, $5, $8, c.Cash_ID, $14, $15,
      (select coalesce(max(x.Credit_Number), 0) + 1 from Csh_Credit x where x.Credit_Branch_Ref = $1 and x.Credit_Year_Ref = $2), $24
    from c)
  select Cash_ID from c $$;
