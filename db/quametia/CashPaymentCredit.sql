-- CashPaymentCredit (QuameTia.CashPaymentCredit).
-- A payment's kind (Payment_Kind: 1 received, 0 paid out or given back) is its cash's kind; a credit's, 1 when it takes
-- from the customer's credit (its price below 0) and 0 when it gives into it.
create function InsertCashPaymentPersonelPayment(Cash_Branch_Ref bigint = null, Cash_Year_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_User_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Cash_ChargePlace_Ref bigint = null,
  Cash_Cash_Ref bigint = null, Cash_Number bigint = null, Cash_DocNumber text = null, Cash_RegDate timestamp = null,
  Cash_Date timestamp = null, Cash_ChequeDate timestamp = null, Cash_Price numeric = null, Cash_Kind tinyint = null,
  Cash_Type tinyint = null, Cash_Cancel boolean = null, Cash_Archive boolean = null, Cash_BankName text = null,
  Cash_BranchName text = null, Cash_PayTo text = null, Cash_For text = null, Cash_Description text = null,
  Cash_Barat text = null, Cash_ChequeNumber text = null, Cash_RefferenceNumber text = null, Cash_Picture text = null,
  Cash_Wage integer = null, Cash_Coll bigint = null, Cash_Moin bigint = null, Cash_Joz1 bigint = null,
  Cash_Joz2 bigint = null, Cash_Joz3 bigint = null, Cash_Joz4 bigint = null, Cash_Joz5 bigint = null,
  Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null, Cash_PayTo_Joz1 bigint = null,
  Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null, Cash_PayTo_Joz4 bigint = null,
  Cash_PayTo_Joz5 bigint = null, Payment_PersonelPayment_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  -- The cash and the payment (Csh_Payment) it makes.
  with c as (insert into Csh_Cash (Cash_Branch_Ref, Cash_Year_Ref, Cash_Department_Ref, Cash_Term_Ref, Cash_User_Ref, Cash_Customer_Ref,
    Cash_Account_Ref, Cash_PaymentType_Ref, Cash_ChargePlace_Ref, Cash_Cash_Ref, Cash_Number, Cash_DocNumber,
    Cash_RegDate, Cash_Date, Cash_ChequeDate, Cash_Price, Cash_Kind, Cash_Type, Cash_Cancel, Cash_Archive,
    Cash_BankName, Cash_BranchName, Cash_PayTo, Cash_For, Cash_Description, Cash_Barat, Cash_ChequeNumber,
    Cash_RefferenceNumber, Cash_Picture, Cash_Wage, Cash_Coll, Cash_Moin, Cash_Joz1, Cash_Joz2, Cash_Joz3, Cash_Joz4,
    Cash_Joz5, Cash_PayTo_Coll, Cash_PayTo_Moin, Cash_PayTo_Joz1, Cash_PayTo_Joz2, Cash_PayTo_Joz3, Cash_PayTo_Joz4,
    Cash_PayTo_Joz5)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24,
    $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40, $41, $42, $43, $44)
  returning Cash_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Cash_Ref, Payment_PersonelPayment_Ref, Payment_Date, Payment_Price, Payment_Kind, Payment_IsReturn)
        select $1, $6, c.Cash_ID, $45, $14, $16, $17, coalesce($46, false) from c)
  select Cash_ID from c $$;

create function InsertCashPaymentPersonelPremiumDtl(Cash_Branch_Ref bigint = null, Cash_Year_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_User_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Cash_ChargePlace_Ref bigint = null,
  Cash_Cash_Ref bigint = null, Cash_Number bigint = null, Cash_DocNumber text = null, Cash_RegDate timestamp = null,
  Cash_Date timestamp = null, Cash_ChequeDate timestamp = null, Cash_Price numeric = null, Cash_Kind tinyint = null,
  Cash_Type tinyint = null, Cash_Cancel boolean = null, Cash_Archive boolean = null, Cash_BankName text = null,
  Cash_BranchName text = null, Cash_PayTo text = null, Cash_For text = null, Cash_Description text = null,
  Cash_Barat text = null, Cash_ChequeNumber text = null, Cash_RefferenceNumber text = null, Cash_Picture text = null,
  Cash_Wage integer = null, Cash_Coll bigint = null, Cash_Moin bigint = null, Cash_Joz1 bigint = null,
  Cash_Joz2 bigint = null, Cash_Joz3 bigint = null, Cash_Joz4 bigint = null, Cash_Joz5 bigint = null,
  Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null, Cash_PayTo_Joz1 bigint = null,
  Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null, Cash_PayTo_Joz4 bigint = null,
  Cash_PayTo_Joz5 bigint = null, Payment_PersonelPremium_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  -- The cash paid out, the premium line it pays (of the premium given, dated the day of payment) and the payment joining them.
  with c as (insert into Csh_Cash (Cash_Branch_Ref, Cash_Year_Ref, Cash_Department_Ref, Cash_Term_Ref, Cash_User_Ref, Cash_Customer_Ref,
    Cash_Account_Ref, Cash_PaymentType_Ref, Cash_ChargePlace_Ref, Cash_Cash_Ref, Cash_Number, Cash_DocNumber,
    Cash_RegDate, Cash_Date, Cash_ChequeDate, Cash_Price, Cash_Kind, Cash_Type, Cash_Cancel, Cash_Archive,
    Cash_BankName, Cash_BranchName, Cash_PayTo, Cash_For, Cash_Description, Cash_Barat, Cash_ChequeNumber,
    Cash_RefferenceNumber, Cash_Picture, Cash_Wage, Cash_Coll, Cash_Moin, Cash_Joz1, Cash_Joz2, Cash_Joz3, Cash_Joz4,
    Cash_Joz5, Cash_PayTo_Coll, Cash_PayTo_Moin, Cash_PayTo_Joz1, Cash_PayTo_Joz2, Cash_PayTo_Joz3, Cash_PayTo_Joz4,
    Cash_PayTo_Joz5)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24,
    $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40, $41, $42, $43, $44)
  returning Cash_ID),
  d as (insert into Pay_PersonelPremiumDtl (PersonelPremiumDtl_PersonelPremium_Ref, PersonelPremiumDtl_Customer_Ref, PersonelPremiumDtl_FromDate,
          PersonelPremiumDtl_ToDate, PersonelPremiumDtl_Day, PersonelPremiumDtl_Hour, PersonelPremiumDtl_Minute, PersonelPremiumDtl_Price)
        values ($45, $6, $14, $14, 0, 0, 0, $16) returning PersonelPremiumDtl_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Cash_Ref, Payment_Date, Payment_Price, Payment_Kind,
          Payment_IsReturn, Payment_IsDue, Payment_PersonelPremiumDtl_Ref)
        select $1, $6, c.Cash_ID, $14, $16, 0, coalesce($46, false), false, d.PersonelPremiumDtl_ID from c, d)
  select Cash_ID from c $$;

create function InsertCashPaymentDocument(Cash_Branch_Ref bigint = null, Cash_Year_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_User_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Cash_ChargePlace_Ref bigint = null,
  Cash_Cash_Ref bigint = null, Cash_Number bigint = null, Cash_DocNumber text = null, Cash_RegDate timestamp = null,
  Cash_Date timestamp = null, Cash_ChequeDate timestamp = null, Cash_Price numeric = null, Cash_Kind tinyint = null,
  Cash_Type tinyint = null, Cash_Cancel boolean = null, Cash_Archive boolean = null, Cash_BankName text = null,
  Cash_BranchName text = null, Cash_PayTo text = null, Cash_For text = null, Cash_Description text = null,
  Cash_Barat text = null, Cash_ChequeNumber text = null, Cash_RefferenceNumber text = null, Cash_Picture text = null,
  Cash_Wage integer = null, Cash_Coll bigint = null, Cash_Moin bigint = null, Cash_Joz1 bigint = null,
  Cash_Joz2 bigint = null, Cash_Joz3 bigint = null, Cash_Joz4 bigint = null, Cash_Joz5 bigint = null,
  Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null, Cash_PayTo_Joz1 bigint = null,
  Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null, Cash_PayTo_Joz4 bigint = null,
  Cash_PayTo_Joz5 bigint = null, Payment_Document_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  -- The cash and the payment (Csh_Payment) it makes.
  with c as (insert into Csh_Cash (Cash_Branch_Ref, Cash_Year_Ref, Cash_Department_Ref, Cash_Term_Ref, Cash_User_Ref, Cash_Customer_Ref,
    Cash_Account_Ref, Cash_PaymentType_Ref, Cash_ChargePlace_Ref, Cash_Cash_Ref, Cash_Number, Cash_DocNumber,
    Cash_RegDate, Cash_Date, Cash_ChequeDate, Cash_Price, Cash_Kind, Cash_Type, Cash_Cancel, Cash_Archive,
    Cash_BankName, Cash_BranchName, Cash_PayTo, Cash_For, Cash_Description, Cash_Barat, Cash_ChequeNumber,
    Cash_RefferenceNumber, Cash_Picture, Cash_Wage, Cash_Coll, Cash_Moin, Cash_Joz1, Cash_Joz2, Cash_Joz3, Cash_Joz4,
    Cash_Joz5, Cash_PayTo_Coll, Cash_PayTo_Moin, Cash_PayTo_Joz1, Cash_PayTo_Joz2, Cash_PayTo_Joz3, Cash_PayTo_Joz4,
    Cash_PayTo_Joz5)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24,
    $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40, $41, $42, $43, $44)
  returning Cash_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Cash_Ref, Payment_Document_Ref, Payment_Date, Payment_Price, Payment_Kind, Payment_IsReturn)
        select $1, $6, c.Cash_ID, $45, $14, $16, $17, coalesce($46, false) from c)
  select Cash_ID from c $$;

create function InsertCashPaymentWaitingList(Cash_Branch_Ref bigint = null, Cash_Year_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_User_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Cash_ChargePlace_Ref bigint = null,
  Cash_Cash_Ref bigint = null, Cash_Number bigint = null, Cash_DocNumber text = null, Cash_RegDate timestamp = null,
  Cash_Date timestamp = null, Cash_ChequeDate timestamp = null, Cash_Price numeric = null, Cash_Kind tinyint = null,
  Cash_Type tinyint = null, Cash_Cancel boolean = null, Cash_Archive boolean = null, Cash_BankName text = null,
  Cash_BranchName text = null, Cash_PayTo text = null, Cash_For text = null, Cash_Description text = null,
  Cash_Barat text = null, Cash_ChequeNumber text = null, Cash_RefferenceNumber text = null, Cash_Picture text = null,
  Cash_Wage integer = null, Cash_Coll bigint = null, Cash_Moin bigint = null, Cash_Joz1 bigint = null,
  Cash_Joz2 bigint = null, Cash_Joz3 bigint = null, Cash_Joz4 bigint = null, Cash_Joz5 bigint = null,
  Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null, Cash_PayTo_Joz1 bigint = null,
  Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null, Cash_PayTo_Joz4 bigint = null,
  Cash_PayTo_Joz5 bigint = null, Payment_WaitingList_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  -- The cash and the payment (Csh_Payment) it makes.
  with c as (insert into Csh_Cash (Cash_Branch_Ref, Cash_Year_Ref, Cash_Department_Ref, Cash_Term_Ref, Cash_User_Ref, Cash_Customer_Ref,
    Cash_Account_Ref, Cash_PaymentType_Ref, Cash_ChargePlace_Ref, Cash_Cash_Ref, Cash_Number, Cash_DocNumber,
    Cash_RegDate, Cash_Date, Cash_ChequeDate, Cash_Price, Cash_Kind, Cash_Type, Cash_Cancel, Cash_Archive,
    Cash_BankName, Cash_BranchName, Cash_PayTo, Cash_For, Cash_Description, Cash_Barat, Cash_ChequeNumber,
    Cash_RefferenceNumber, Cash_Picture, Cash_Wage, Cash_Coll, Cash_Moin, Cash_Joz1, Cash_Joz2, Cash_Joz3, Cash_Joz4,
    Cash_Joz5, Cash_PayTo_Coll, Cash_PayTo_Moin, Cash_PayTo_Joz1, Cash_PayTo_Joz2, Cash_PayTo_Joz3, Cash_PayTo_Joz4,
    Cash_PayTo_Joz5)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24,
    $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40, $41, $42, $43, $44)
  returning Cash_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Cash_Ref, Payment_WaitingList_Ref, Payment_Date, Payment_Price, Payment_Kind, Payment_IsReturn)
        select $1, $6, c.Cash_ID, $45, $14, $16, $17, coalesce($46, false) from c)
  select Cash_ID from c $$;

create function InsertCashPaymentExamRegistration(Cash_Branch_Ref bigint = null, Cash_Year_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_User_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Cash_ChargePlace_Ref bigint = null,
  Cash_Cash_Ref bigint = null, Cash_Number bigint = null, Cash_DocNumber text = null, Cash_RegDate timestamp = null,
  Cash_Date timestamp = null, Cash_ChequeDate timestamp = null, Cash_Price numeric = null, Cash_Kind tinyint = null,
  Cash_Type tinyint = null, Cash_Cancel boolean = null, Cash_Archive boolean = null, Cash_BankName text = null,
  Cash_BranchName text = null, Cash_PayTo text = null, Cash_For text = null, Cash_Description text = null,
  Cash_Barat text = null, Cash_ChequeNumber text = null, Cash_RefferenceNumber text = null, Cash_Picture text = null,
  Cash_Wage integer = null, Cash_Coll bigint = null, Cash_Moin bigint = null, Cash_Joz1 bigint = null,
  Cash_Joz2 bigint = null, Cash_Joz3 bigint = null, Cash_Joz4 bigint = null, Cash_Joz5 bigint = null,
  Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null, Cash_PayTo_Joz1 bigint = null,
  Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null, Cash_PayTo_Joz4 bigint = null,
  Cash_PayTo_Joz5 bigint = null, Payment_ExamRegistration_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  -- The cash and the payment (Csh_Payment) it makes.
  with c as (insert into Csh_Cash (Cash_Branch_Ref, Cash_Year_Ref, Cash_Department_Ref, Cash_Term_Ref, Cash_User_Ref, Cash_Customer_Ref,
    Cash_Account_Ref, Cash_PaymentType_Ref, Cash_ChargePlace_Ref, Cash_Cash_Ref, Cash_Number, Cash_DocNumber,
    Cash_RegDate, Cash_Date, Cash_ChequeDate, Cash_Price, Cash_Kind, Cash_Type, Cash_Cancel, Cash_Archive,
    Cash_BankName, Cash_BranchName, Cash_PayTo, Cash_For, Cash_Description, Cash_Barat, Cash_ChequeNumber,
    Cash_RefferenceNumber, Cash_Picture, Cash_Wage, Cash_Coll, Cash_Moin, Cash_Joz1, Cash_Joz2, Cash_Joz3, Cash_Joz4,
    Cash_Joz5, Cash_PayTo_Coll, Cash_PayTo_Moin, Cash_PayTo_Joz1, Cash_PayTo_Joz2, Cash_PayTo_Joz3, Cash_PayTo_Joz4,
    Cash_PayTo_Joz5)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24,
    $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40, $41, $42, $43, $44)
  returning Cash_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Cash_Ref, Payment_ExamRegistration_Ref, Payment_Date, Payment_Price, Payment_Kind, Payment_IsReturn)
        select $1, $6, c.Cash_ID, $45, $14, $16, $17, coalesce($46, false) from c)
  select Cash_ID from c $$;

create function InsertCashPaymentCertificateRequest(Cash_Branch_Ref bigint = null, Cash_Year_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_User_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Cash_ChargePlace_Ref bigint = null,
  Cash_Cash_Ref bigint = null, Cash_Number bigint = null, Cash_DocNumber text = null, Cash_RegDate timestamp = null,
  Cash_Date timestamp = null, Cash_ChequeDate timestamp = null, Cash_Price numeric = null, Cash_Kind tinyint = null,
  Cash_Type tinyint = null, Cash_Cancel boolean = null, Cash_Archive boolean = null, Cash_BankName text = null,
  Cash_BranchName text = null, Cash_PayTo text = null, Cash_For text = null, Cash_Description text = null,
  Cash_Barat text = null, Cash_ChequeNumber text = null, Cash_RefferenceNumber text = null, Cash_Picture text = null,
  Cash_Wage integer = null, Cash_Coll bigint = null, Cash_Moin bigint = null, Cash_Joz1 bigint = null,
  Cash_Joz2 bigint = null, Cash_Joz3 bigint = null, Cash_Joz4 bigint = null, Cash_Joz5 bigint = null,
  Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null, Cash_PayTo_Joz1 bigint = null,
  Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null, Cash_PayTo_Joz4 bigint = null,
  Cash_PayTo_Joz5 bigint = null, Payment_CertificateRequest_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  -- The cash and the payment (Csh_Payment) it makes.
  with c as (insert into Csh_Cash (Cash_Branch_Ref, Cash_Year_Ref, Cash_Department_Ref, Cash_Term_Ref, Cash_User_Ref, Cash_Customer_Ref,
    Cash_Account_Ref, Cash_PaymentType_Ref, Cash_ChargePlace_Ref, Cash_Cash_Ref, Cash_Number, Cash_DocNumber,
    Cash_RegDate, Cash_Date, Cash_ChequeDate, Cash_Price, Cash_Kind, Cash_Type, Cash_Cancel, Cash_Archive,
    Cash_BankName, Cash_BranchName, Cash_PayTo, Cash_For, Cash_Description, Cash_Barat, Cash_ChequeNumber,
    Cash_RefferenceNumber, Cash_Picture, Cash_Wage, Cash_Coll, Cash_Moin, Cash_Joz1, Cash_Joz2, Cash_Joz3, Cash_Joz4,
    Cash_Joz5, Cash_PayTo_Coll, Cash_PayTo_Moin, Cash_PayTo_Joz1, Cash_PayTo_Joz2, Cash_PayTo_Joz3, Cash_PayTo_Joz4,
    Cash_PayTo_Joz5)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24,
    $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40, $41, $42, $43, $44)
  returning Cash_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Cash_Ref, Payment_CertificateRequest_Ref, Payment_Date, Payment_Price, Payment_Kind, Payment_IsReturn)
        select $1, $6, c.Cash_ID, $45, $14, $16, $17, coalesce($46, false) from c)
  select Cash_ID from c $$;

create function InsertCashPaymentRegistration(Cash_Branch_Ref bigint = null, Cash_Year_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_User_Ref bigint = null, Cash_Customer_Ref bigint = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref bigint = null, Cash_ChargePlace_Ref bigint = null,
  Cash_Cash_Ref bigint = null, Cash_Number bigint = null, Cash_DocNumber text = null, Cash_RegDate timestamp = null,
  Cash_Date timestamp = null, Cash_ChequeDate timestamp = null, Cash_Price numeric = null, Cash_Kind tinyint = null,
  Cash_Type tinyint = null, Cash_Cancel boolean = null, Cash_Archive boolean = null, Cash_BankName text = null,
  Cash_BranchName text = null, Cash_PayTo text = null, Cash_For text = null, Cash_Description text = null,
  Cash_Barat text = null, Cash_ChequeNumber text = null, Cash_RefferenceNumber text = null, Cash_Picture text = null,
  Cash_Wage integer = null, Cash_Coll bigint = null, Cash_Moin bigint = null, Cash_Joz1 bigint = null,
  Cash_Joz2 bigint = null, Cash_Joz3 bigint = null, Cash_Joz4 bigint = null, Cash_Joz5 bigint = null,
  Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null, Cash_PayTo_Joz1 bigint = null,
  Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null, Cash_PayTo_Joz4 bigint = null,
  Cash_PayTo_Joz5 bigint = null, Payment_Registration_Ref bigint = null, Payment_IsReturn boolean = null,
  Payment_IsDue boolean = null)
returns bigint language sql as $$
  -- The cash and the payment (Csh_Payment) it makes.
  with c as (insert into Csh_Cash (Cash_Branch_Ref, Cash_Year_Ref, Cash_Department_Ref, Cash_Term_Ref, Cash_User_Ref, Cash_Customer_Ref,
    Cash_Account_Ref, Cash_PaymentType_Ref, Cash_ChargePlace_Ref, Cash_Cash_Ref, Cash_Number, Cash_DocNumber,
    Cash_RegDate, Cash_Date, Cash_ChequeDate, Cash_Price, Cash_Kind, Cash_Type, Cash_Cancel, Cash_Archive,
    Cash_BankName, Cash_BranchName, Cash_PayTo, Cash_For, Cash_Description, Cash_Barat, Cash_ChequeNumber,
    Cash_RefferenceNumber, Cash_Picture, Cash_Wage, Cash_Coll, Cash_Moin, Cash_Joz1, Cash_Joz2, Cash_Joz3, Cash_Joz4,
    Cash_Joz5, Cash_PayTo_Coll, Cash_PayTo_Moin, Cash_PayTo_Joz1, Cash_PayTo_Joz2, Cash_PayTo_Joz3, Cash_PayTo_Joz4,
    Cash_PayTo_Joz5)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24,
    $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40, $41, $42, $43, $44)
  returning Cash_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Cash_Ref, Payment_Registration_Ref, Payment_Date, Payment_Price, Payment_Kind, Payment_IsReturn, Payment_IsDue)
        select $1, $6, c.Cash_ID, $45, $14, $16, $17, coalesce($46, false), coalesce($47, false) from c),
  d as (select SettlePaymentDue($45, $14, $16) where $47)
  select Cash_ID from c, (select count(*) from d) x $$;

create function InsertCreditPaymentPersonelPayment(Credit_Branch_Ref bigint = null, Credit_Customer_Ref bigint = null, Credit_Cash_Ref bigint = null,
  Credit_Date timestamp = null, Credit_Price numeric = null, Credit_Department_Ref bigint = null,
  Credit_Term_Ref bigint = null, Credit_User_Ref bigint = null, Credit_ChargePlace_Ref bigint = null,
  Credit_Year_Ref bigint = null, Credit_Credit_Ref bigint = null, Credit_Description text = null,
  Payment_PersonelPayment_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  -- The credit and the payment (Csh_Payment) of the pay it makes.
  with c as (
    insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Cash_Ref, Credit_Date, Credit_Price, Credit_Department_Ref,
      Credit_Term_Ref, Credit_User_Ref, Credit_ChargePlace_Ref, Credit_Year_Ref, Credit_Credit_Ref, Credit_Description, Credit_Number)
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12,
      (select coalesce(max(x.Credit_Number), 0) + 1 from Csh_Credit x where x.Credit_Branch_Ref = $1 and x.Credit_Year_Ref = $10))
    returning Credit_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Credit_Ref, Payment_PersonelPayment_Ref, Payment_Date, Payment_Price, Payment_Kind, Payment_IsReturn)
        select $1, $2, c.Credit_ID, $13, $4, abs($5), case when $5 < 0 then 1 else 0 end, coalesce($14, false) from c)
  select Credit_ID from c $$;

create function InsertCreditPaymentPersonelPremiumDtl(Credit_Branch_Ref bigint = null, Credit_Customer_Ref bigint = null, Credit_Cash_Ref bigint = null,
  Credit_Date timestamp = null, Credit_Price numeric = null, Credit_Department_Ref bigint = null,
  Credit_Term_Ref bigint = null, Credit_User_Ref bigint = null, Credit_ChargePlace_Ref bigint = null,
  Credit_Year_Ref bigint = null, Credit_Credit_Ref bigint = null, Credit_Description text = null,
  Payment_PersonelPremium_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  -- The credit paid in, the premium line it pays (of the premium given, dated the day of payment) and the payment joining them.
  with c as (
    insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Cash_Ref, Credit_Date, Credit_Price, Credit_Department_Ref,
      Credit_Term_Ref, Credit_User_Ref, Credit_ChargePlace_Ref, Credit_Year_Ref, Credit_Credit_Ref, Credit_Description, Credit_Number)
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12,
      (select coalesce(max(x.Credit_Number), 0) + 1 from Csh_Credit x where x.Credit_Branch_Ref = $1 and x.Credit_Year_Ref = $10))
    returning Credit_ID),
  d as (insert into Pay_PersonelPremiumDtl (PersonelPremiumDtl_PersonelPremium_Ref, PersonelPremiumDtl_Customer_Ref, PersonelPremiumDtl_FromDate,
          PersonelPremiumDtl_ToDate, PersonelPremiumDtl_Day, PersonelPremiumDtl_Hour, PersonelPremiumDtl_Minute, PersonelPremiumDtl_Price)
        values ($13, $2, $4, $4, 0, 0, 0, $5) returning PersonelPremiumDtl_ID),
  p as (insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Credit_Ref, Payment_Date, Payment_Price, Payment_Kind,
          Payment_IsReturn, Payment_IsDue, Payment_PersonelPremiumDtl_Ref)
        select $1, $2, c.Credit_ID, $4, $5, 0, coalesce($14, false), false, d.PersonelPremiumDtl_ID from c, d)
  select Credit_ID from c $$;

create function InsertCreditPaymentDocument(Credit_Branch_Ref bigint = null, Credit_Customer_Ref bigint = null, Credit_Cash_Ref bigint = null,
  Credit_Date timestamp = null, Credit_Price numeric = null, Credit_Department_Ref bigint = null,
  Credit_Term_Ref bigint = null, Credit_User_Ref bigint = null, Credit_ChargePlace_Ref bigint = null,
  Credit_Year_Ref bigint = null, Credit_Credit_Ref bigint = null, Credit_Description text = null,
  Payment_Document_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  with c as (
    insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Cash_Ref, Credit_Date, Credit_Price, Credit_Department_Ref,
      Credit_Term_Ref, Credit_User_Ref, Credit_ChargePlace_Ref, Credit_Year_Ref, Credit_Credit_Ref, Credit_Description, Credit_Number)
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12,
      (select coalesce(max(x.Credit_Number), 0) + 1 from Csh_Credit x where x.Credit_Branch_Ref = $1 and x.Credit_Year_Ref = $10))
    returning Credit_ID),
  p as (
    insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Credit_Ref, Payment_Document_Ref, Payment_Date, Payment_Price,
      Payment_Kind, Payment_IsReturn)
    select $1, $2, c.Credit_ID, $13, $4, abs($5), case when $5 < 0 then 1 else 0 end, $14 from c)
  select Credit_ID from c $$;

-- A payment from the customer's credit: the credit it takes (Credit_Price, less than 0) and the payment row for the item.
create function InsertCreditPaymentWaitingList(Credit_Branch_Ref bigint = null, Credit_Customer_Ref bigint = null, Credit_Cash_Ref bigint = null,
  Credit_Date timestamp = null, Credit_Price numeric = null, Credit_Department_Ref bigint = null,
  Credit_Term_Ref bigint = null, Credit_User_Ref bigint = null, Credit_ChargePlace_Ref bigint = null,
  Credit_Year_Ref bigint = null, Credit_Credit_Ref bigint = null, Credit_Description text = null,
  Payment_WaitingList_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  with c as (
    insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Cash_Ref, Credit_Date, Credit_Price, Credit_Department_Ref,
      Credit_Term_Ref, Credit_User_Ref, Credit_ChargePlace_Ref, Credit_Year_Ref, Credit_Credit_Ref, Credit_Description, Credit_Number)
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12,
      (select coalesce(max(x.Credit_Number), 0) + 1 from Csh_Credit x where x.Credit_Branch_Ref = $1 and x.Credit_Year_Ref = $10))
    returning Credit_ID),
  p as (
    insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Credit_Ref, Payment_WaitingList_Ref, Payment_Date, Payment_Price,
      Payment_Kind, Payment_IsReturn)
    select $1, $2, c.Credit_ID, $13, $4, abs($5), case when $5 < 0 then 1 else 0 end, $14 from c)
  select Credit_ID from c $$;

-- A payment from the customer's credit: the credit it takes (Credit_Price, less than 0) and the payment row for the item.
create function InsertCreditPaymentExamRegistration(Credit_Branch_Ref bigint = null, Credit_Customer_Ref bigint = null, Credit_Cash_Ref bigint = null,
  Credit_Date timestamp = null, Credit_Price numeric = null, Credit_Department_Ref bigint = null,
  Credit_Term_Ref bigint = null, Credit_User_Ref bigint = null, Credit_ChargePlace_Ref bigint = null,
  Credit_Year_Ref bigint = null, Credit_Credit_Ref bigint = null, Credit_Description text = null,
  Payment_ExamRegistration_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  with c as (
    insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Cash_Ref, Credit_Date, Credit_Price, Credit_Department_Ref,
      Credit_Term_Ref, Credit_User_Ref, Credit_ChargePlace_Ref, Credit_Year_Ref, Credit_Credit_Ref, Credit_Description, Credit_Number)
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12,
      (select coalesce(max(x.Credit_Number), 0) + 1 from Csh_Credit x where x.Credit_Branch_Ref = $1 and x.Credit_Year_Ref = $10))
    returning Credit_ID),
  p as (
    insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Credit_Ref, Payment_ExamRegistration_Ref, Payment_Date, Payment_Price,
      Payment_Kind, Payment_IsReturn)
    select $1, $2, c.Credit_ID, $13, $4, abs($5), case when $5 < 0 then 1 else 0 end, $14 from c)
  select Credit_ID from c $$;

-- A payment from the customer's credit: the credit it takes (Credit_Price, less than 0) and the payment row for the item.
create function InsertCreditPaymentCertificateRequest(Credit_Branch_Ref bigint = null, Credit_Customer_Ref bigint = null, Credit_Cash_Ref bigint = null,
  Credit_Date timestamp = null, Credit_Price numeric = null, Credit_Department_Ref bigint = null,
  Credit_Term_Ref bigint = null, Credit_User_Ref bigint = null, Credit_ChargePlace_Ref bigint = null,
  Credit_Year_Ref bigint = null, Credit_Credit_Ref bigint = null, Credit_Description text = null,
  Payment_CertificateRequest_Ref bigint = null, Payment_IsReturn boolean = null)
returns bigint language sql as $$
  with c as (
    insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Cash_Ref, Credit_Date, Credit_Price, Credit_Department_Ref,
      Credit_Term_Ref, Credit_User_Ref, Credit_ChargePlace_Ref, Credit_Year_Ref, Credit_Credit_Ref, Credit_Description, Credit_Number)
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12,
      (select coalesce(max(x.Credit_Number), 0) + 1 from Csh_Credit x where x.Credit_Branch_Ref = $1 and x.Credit_Year_Ref = $10))
    returning Credit_ID),
  p as (
    insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Credit_Ref, Payment_CertificateRequest_Ref, Payment_Date, Payment_Price,
      Payment_Kind, Payment_IsReturn)
    select $1, $2, c.Credit_ID, $13, $4, abs($5), case when $5 < 0 then 1 else 0 end, $14 from c)
  select Credit_ID from c $$;

-- A payment from the customer's credit: the credit it takes (Credit_Price, less than 0) and the payment row for the item.
create function InsertCreditPaymentRegistration(Credit_Branch_Ref bigint = null, Credit_Customer_Ref bigint = null, Credit_Cash_Ref bigint = null,
  Credit_Date timestamp = null, Credit_Price numeric = null, Credit_Department_Ref bigint = null,
  Credit_Term_Ref bigint = null, Credit_User_Ref bigint = null, Credit_ChargePlace_Ref bigint = null,
  Credit_Year_Ref bigint = null, Credit_Credit_Ref bigint = null, Credit_Description text = null,
  Payment_Registration_Ref bigint = null, Payment_IsReturn boolean = null, Payment_IsDue boolean = null)
returns bigint language sql as $$
  with c as (
    insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Cash_Ref, Credit_Date, Credit_Price, Credit_Department_Ref,
      Credit_Term_Ref, Credit_User_Ref, Credit_ChargePlace_Ref, Credit_Year_Ref, Credit_Credit_Ref, Credit_Description, Credit_Number)
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12,
      (select coalesce(max(x.Credit_Number), 0) + 1 from Csh_Credit x where x.Credit_Branch_Ref = $1 and x.Credit_Year_Ref = $10))
    returning Credit_ID),
  p as (
    insert into Csh_Payment (Payment_Branch_Ref, Payment_Customer_Ref, Payment_Credit_Ref, Payment_Registration_Ref, Payment_Date, Payment_Price,
      Payment_Kind, Payment_IsReturn, Payment_IsDue)
    select $1, $2, c.Credit_ID, $13, $4, abs($5), case when $5 < 0 then 1 else 0 end, $14, $15 from c),
  d as (select SettlePaymentDue($13, $4, abs($5)) where $15)
  select Credit_ID from c, (select count(*) from d) x $$;

-- A payment toward a registration's dues (Payment_IsDue) settles its unpaid dues in date order, each the amount covers.
create function SettlePaymentDue(Registration_ID bigint, PaymentDate timestamp, Amount numeric)
returns integer language sql as $$
  with u as (update Csh_PaymentDue d set PaymentDue_PaymentDate = $2
    from (select PaymentDue_ID, sum(PaymentDue_Amount) over (order by PaymentDue_Date, PaymentDue_ID) as upto from Csh_PaymentDue
          where PaymentDue_Registration_Ref = $1 and PaymentDue_PaymentDate is null) o
    where o.PaymentDue_ID = d.PaymentDue_ID and o.upto <= $3 returning 1)
  select count(*)::integer from u $$;

create function UpdateCashPayment(Cash_ID bigint = null, Cash_Branch_Ref bigint = null, Cash_Account_Ref bigint = null,
  Cash_PaymentType_Ref bigint = null, Cash_Cash_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Cash_ChargePlace_Ref bigint = null, Cash_Number bigint = null,
  Cash_DocNumber text = null, Cash_RegDate timestamp = null, Cash_Date timestamp = null,
  Cash_ChequeDate timestamp = null, Cash_Price numeric = null, Cash_Kind tinyint = null, Cash_Type tinyint = null,
  Cash_Cancel boolean = null, Cash_Archive boolean = null, Cash_BankName text = null, Cash_BranchName text = null,
  Cash_PayTo text = null, Cash_For text = null, Cash_Description text = null, Cash_Barat text = null,
  Cash_ChequeNumber text = null, Cash_RefferenceNumber text = null, Cash_Picture text = null,
  Cash_Wage integer = null, Cash_Coll bigint = null, Cash_Moin bigint = null, Cash_Joz1 bigint = null,
  Cash_Joz2 bigint = null, Cash_Joz3 bigint = null, Cash_Joz4 bigint = null, Cash_Joz5 bigint = null,
  Cash_PayTo_Coll bigint = null, Cash_PayTo_Moin bigint = null, Cash_PayTo_Joz1 bigint = null,
  Cash_PayTo_Joz2 bigint = null, Cash_PayTo_Joz3 bigint = null, Cash_PayTo_Joz4 bigint = null,
  Cash_PayTo_Joz5 bigint = null)
returns void language sql as $$
  update Csh_Cash set Cash_Branch_Ref = $2, Cash_Account_Ref = $3, Cash_PaymentType_Ref = $4, Cash_Cash_Ref = $5,
    Cash_Department_Ref = $6, Cash_Term_Ref = $7, Cash_ChargePlace_Ref = $8, Cash_Number = $9, Cash_DocNumber = $10,
    Cash_RegDate = $11, Cash_Date = $12, Cash_ChequeDate = $13, Cash_Price = $14, Cash_Kind = $15, Cash_Type = $16,
    Cash_Cancel = $17, Cash_Archive = $18, Cash_BankName = $19, Cash_BranchName = $20, Cash_PayTo = $21,
    Cash_For = $22, Cash_Description = $23, Cash_Barat = $24, Cash_ChequeNumber = $25, Cash_RefferenceNumber = $26,
    Cash_Picture = $27, Cash_Wage = $28, Cash_Coll = $29, Cash_Moin = $30, Cash_Joz1 = $31, Cash_Joz2 = $32,
    Cash_Joz3 = $33, Cash_Joz4 = $34, Cash_Joz5 = $35, Cash_PayTo_Coll = $36, Cash_PayTo_Moin = $37,
    Cash_PayTo_Joz1 = $38, Cash_PayTo_Joz2 = $39, Cash_PayTo_Joz3 = $40, Cash_PayTo_Joz4 = $41,
    Cash_PayTo_Joz5 = $42
  where Cash_ID = $1;
  -- Its payment follows it, as the insert copied the cash's price, date and kind to it.
  update Csh_Payment set Payment_Price = $14, Payment_Date = $12, Payment_Kind = $15 where Payment_Cash_Ref = $1 $$;

create function UpdateCreditPayment(Credit_ID bigint = null, Credit_Branch_Ref bigint = null, Credit_Customer_Ref bigint = null,
  Credit_Department_Ref bigint = null, Credit_Term_Ref bigint = null, Credit_User_Ref bigint = null,
  Credit_ChargePlace_Ref bigint = null, Credit_Cash_Ref bigint = null, Credit_Date timestamp = null,
  Credit_Price numeric = null, Credit_Credit_Ref bigint = null, Credit_Description text = null)
returns void language sql as $$
  update Csh_Credit set Credit_Branch_Ref = $2, Credit_Customer_Ref = $3, Credit_Department_Ref = $4, Credit_Term_Ref = $5,
    Credit_User_Ref = $6, Credit_ChargePlace_Ref = $7, Credit_Cash_Ref = $8, Credit_Date = $9, Credit_Price = $10,
    Credit_Credit_Ref = $11, Credit_Description = $12
  where Credit_ID = $1;
  -- Its payment follows it, as the insert copied the credit's price (without its sign), date and kind (its sign) to it.
  update Csh_Payment set Payment_Price = abs($10), Payment_Date = $9, Payment_Kind = case when $10 < 0 then 1 else 0 end
  where Payment_Credit_Ref = $1 $$;


-- A payment (Csh_Payment) with the cash receipt or the credit it was paid from, and their names.
create view CashPaymentCredit_View as
  select p.*, c.*, r.*, pt.PaymentType_Name, pt.PaymentType_Type, a.Account_Name, cp.ChargePlace_Name, cu.Customer_FName,
         cu.Customer_LName, cu.Customer_LFName, cu.Customer_LLName, cu.Customer_NCode, cu.Customer_Picture, d.Department_Name,
         tm.Term_Name, u.User_FName as User_Fname, u.User_LName, null::bigint as CashDtl_WorkBook_Ref,
         null::bigint as UserAccountRel_ID, null::bigint as UserDepartmentRel_ID
  from Csh_Payment p
  left join Csh_Cash c on c.Cash_ID = p.Payment_Cash_Ref
  left join Csh_Credit r on r.Credit_ID = p.Payment_Credit_Ref
  left join Pub_PaymentType pt on pt.PaymentType_ID = c.Cash_PaymentType_Ref
  left join Csh_Account a on a.Account_ID = c.Cash_Account_Ref
  left join Pub_ChargePlace cp on cp.ChargePlace_ID = coalesce(c.Cash_ChargePlace_Ref, r.Credit_ChargePlace_Ref)
  left join Pub_Customer cu on cu.Customer_ID = p.Payment_Customer_Ref
  left join Pub_Department d on d.Department_ID = coalesce(c.Cash_Department_Ref, r.Credit_Department_Ref)
  left join Edu_Term tm on tm.Term_ID = coalesce(c.Cash_Term_Ref, r.Credit_Term_Ref)
  left join Pub_User u on u.User_ID = coalesce(c.Cash_User_Ref, r.Credit_User_Ref);

-- A payment with its cash receipt or credit, by whichever of the three IDs are given.
create function SelectCashPaymentCredit(Payment_ID bigint = null, Cash_ID bigint = null, Credit_ID bigint = null)
returns setof CashPaymentCredit_View language sql as $$
  select * from CashPaymentCredit_View v
  where ($1 is null or v.Payment_ID = $1)
    and ($2 is null or v.Cash_ID = $2)
    and ($3 is null or v.Credit_ID = $3)
  order by v.Payment_ID $$;

create function SelectAllCashPaymentCredit(Payment_Cash_Ref bigint = null, Payment_Registration_Ref bigint = null, Payment_WaitingList_Ref bigint = null,
  Payment_CertificateRequest_Ref bigint = null, Payment_Document_Ref bigint = null,
  Payment_PersonelPayment_Ref bigint = null, Payment_ExamRegistration_Ref bigint = null,
  Payment_PaymentDue_Ref bigint = null, Payment_Customer_Ref bigint = null, Payment_Branch_Ref bigint = null,
  Payment_IsDue boolean = null, Payment_IsReturn boolean = null, Payment_Kind tinyint = null,
  Cash_OnlinePayment_Ref bigint = null, User_ID bigint = null)
returns setof CashPaymentCredit_View language sql as $$
  select * from CashPaymentCredit_View v
  where ($1 is null or v.Payment_Cash_Ref = $1)
    and ($2 is null or v.Payment_Registration_Ref = $2)
    and ($3 is null or v.Payment_WaitingList_Ref = $3)
    and ($4 is null or v.Payment_CertificateRequest_Ref = $4)
    and ($5 is null or v.Payment_Document_Ref = $5)
    and ($6 is null or v.Payment_PersonelPayment_Ref = $6)
    and ($7 is null or v.Payment_ExamRegistration_Ref = $7)
    and ($8 is null or v.Payment_PaymentDue_Ref = $8)
    and ($9 is null or v.Payment_Customer_Ref = $9)
    and ($10 is null or v.Payment_Branch_Ref = $10)
    and ($11 is null or v.Payment_IsDue = $11)
    and ($12 is null or v.Payment_IsReturn = $12)
    and ($13 is null or v.Payment_Kind = $13)
    and ($14 is null or v.Cash_OnlinePayment_Ref = $14)
    and ($15 is null or v.Cash_User_Ref = $15 or v.Credit_User_Ref = $15)
  order by v.Payment_Date, v.Payment_ID $$;

-- The report's rows: each payment with its cash receipt or credit, and each cash receipt that pays nothing; the payment's
-- date, price and kind are the receipt's where it has no payment.
create view CashPaymentCreditReport_View as
  select p.*, c.*, r.*, pt.PaymentType_Name, pt.PaymentType_Type, a.Account_Name, cp.ChargePlace_Name, cu.Customer_FName,
         cu.Customer_LName, cu.Customer_LFName, cu.Customer_LLName, cu.Customer_NCode, cu.Customer_Picture, d.Department_Name,
         tm.Term_Name, tm.Term_LName, u.User_FName as User_Fname, u.User_LName, b.Branch_Company_Ref, b.Branch_Name, b.Branch_LName,
         cl.Class_Course_Ref, cl.Class_ClassType_Ref, cl.Class_Closed, co.Course_CourseGroup_Ref, co.Course_Name,
         coalesce(p.Payment_Date, c.Cash_Date, r.Credit_Date) as Report_Date, coalesce(p.Payment_Price, c.Cash_Price, abs(r.Credit_Price)) as Report_Price,
         coalesce(p.Payment_Kind, c.Cash_Kind, 1) as Report_Kind, null::integer as TotalCount, null::numeric as TotalKind0Price,
         null::numeric as TotalKind1Price
  from Csh_Payment p
  full join Csh_Cash c on c.Cash_ID = p.Payment_Cash_Ref
  left join Csh_Credit r on r.Credit_ID = p.Payment_Credit_Ref
  left join Pub_Branch b on b.Branch_ID = coalesce(p.Payment_Branch_Ref, c.Cash_Branch_Ref, r.Credit_Branch_Ref)
  left join Pub_PaymentType pt on pt.PaymentType_ID = c.Cash_PaymentType_Ref
  left join Csh_Account a on a.Account_ID = c.Cash_Account_Ref
  left join Pub_ChargePlace cp on cp.ChargePlace_ID = coalesce(c.Cash_ChargePlace_Ref, r.Credit_ChargePlace_Ref)
  left join Pub_Customer cu on cu.Customer_ID = coalesce(p.Payment_Customer_Ref, c.Cash_Customer_Ref, r.Credit_Customer_Ref)
  left join Pub_Department d on d.Department_ID = coalesce(c.Cash_Department_Ref, r.Credit_Department_Ref)
  left join Edu_Term tm on tm.Term_ID = coalesce(c.Cash_Term_Ref, r.Credit_Term_Ref)
  left join Pub_User u on u.User_ID = coalesce(c.Cash_User_Ref, r.Credit_User_Ref)
  left join Edu_Registration g on g.Registration_ID = p.Payment_Registration_Ref
  left join Edu_Class cl on cl.Class_ID = g.Registration_Class_Ref
  left join Edu_Course co on co.Course_ID = cl.Class_Course_Ref
  where p.Payment_ID is not null or not exists (select 1 from Csh_Payment x where x.Payment_Cash_Ref = c.Cash_ID);

-- The rows the report's filters keep. Is_Charge: paid from the customer's credit; Include_Transfer false leaves out the
-- credits moved from another credit.
create function CashPaymentCreditReportRows(Branch_Company_Ref bigint = null, Payment_Branch_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Payment_Customer_Ref bigint = null,
  CustomerBranchRel_CustomerGroup_Ref bigint = null, Cash_ChargePlace_Ref text = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref text = null, Cash_User_Ref bigint = null,
  Cash_NumberFrom bigint = null, Cash_NumberTo bigint = null, Cash_DocNumberFrom text = null,
  Cash_DocNumberTo text = null, Cash_RegDateFrom timestamp = null, Cash_RegDateTo timestamp = null,
  CashDtl_DateFrom timestamp = null, CashDtl_DateTo timestamp = null, Payment_DateFrom timestamp = null,
  Payment_DateTo timestamp = null, Payment_PriceFrom numeric = null, Payment_PriceTo numeric = null,
  Cash_ChequeDateFrom timestamp = null, Cash_ChequeDateTo timestamp = null, Payment_Kind tinyint = null,
  Is_Charge boolean = null, Cash_Cancel boolean = null, CashDtl_WorkBook_Ref bigint = null,
  Class_Closed boolean = null, Keyword text = null, Include_Transfer boolean = null)
returns setof CashPaymentCreditReport_View language sql stable as $$
  select * from CashPaymentCreditReport_View v
  where ($1 is null or v.Branch_Company_Ref = $1)
    and ($2 is null or coalesce(v.Payment_Branch_Ref, v.Cash_Branch_Ref, v.Credit_Branch_Ref) = $2)
    and ($3 is null or coalesce(v.Cash_Department_Ref, v.Credit_Department_Ref) = $3)
    and ($4 is null or coalesce(v.Cash_Term_Ref, v.Credit_Term_Ref) = $4)
    and ($5 is null or v.Course_CourseGroup_Ref = $5)
    and ($6 is null or v.Class_Course_Ref = $6)
    and ($7 is null or v.Payment_Registration_Ref in (select Registration_ID from Edu_Registration where Registration_Class_Ref = $7))
    and ($8 is null or v.Class_ClassType_Ref = $8)
    and ($9 is null or coalesce(v.Payment_Customer_Ref, v.Cash_Customer_Ref, v.Credit_Customer_Ref) = $9)
    and ($10 is null or exists (select 1 from Pub_CustomerBranchRel x where x.CustomerBranchRel_CustomerGroup_Ref = $10
      and x.CustomerBranchRel_Customer_Ref = coalesce(v.Payment_Customer_Ref, v.Cash_Customer_Ref, v.Credit_Customer_Ref)))
    and ($11 is null or $11 = '' or coalesce(v.Cash_ChargePlace_Ref, v.Credit_ChargePlace_Ref)::text = any(string_to_array($11, ',')))
    and ($12 is null or v.Cash_Account_Ref = $12)
    and ($13 is null or $13 = '' or v.Cash_PaymentType_Ref::text = any(string_to_array($13, ',')))
    and ($14 is null or coalesce(v.Cash_User_Ref, v.Credit_User_Ref) = $14)
    and ($15 is null or v.Cash_Number >= $15)
    and ($16 is null or v.Cash_Number <= $16)
    and ($17 is null or v.Cash_DocNumber >= $17)
    and ($18 is null or v.Cash_DocNumber <= $18)
    and ($19 is null or v.Cash_RegDate >= $19)
    and ($20 is null or v.Cash_RegDate <= $20)
    and ($21 is null and $22 is null and $32 is null or exists (select 1 from Csh_CashDtl x where x.CashDtl_Cash_Ref = v.Cash_ID
      and ($21 is null or x.CashDtl_Date >= $21) and ($22 is null or x.CashDtl_Date <= $22) and ($32 is null or x.CashDtl_WorkBook_Ref = $32)))
    and ($23 is null or v.Report_Date >= $23)
    and ($24 is null or v.Report_Date <= $24)
    and ($25 is null or v.Report_Price >= $25)
    and ($26 is null or v.Report_Price <= $26)
    and ($27 is null or v.Cash_ChequeDate >= $27)
    and ($28 is null or v.Cash_ChequeDate <= $28)
    and ($29 is null or v.Report_Kind = $29)
    and ($30 is null or (v.Payment_Credit_Ref is not null) = $30)
    and ($31 is null or coalesce(v.Cash_Cancel, false) = $31)
    and ($33 is null or coalesce(v.Class_Closed, false) = $33)
    and ($34 is null or $34 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Cash_DocNumber, v.Cash_BankName, v.Cash_BranchName,
      v.Cash_PayTo, v.Cash_For, v.Cash_Description, v.Credit_Description) like '%' || $34 || '%')
    and ($35 is null or $35 or v.Credit_Credit_Ref is null) $$;

create function SelectAllCashPaymentCreditReportCount(Branch_Company_Ref bigint = null, Payment_Branch_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Payment_Customer_Ref bigint = null,
  CustomerBranchRel_CustomerGroup_Ref bigint = null, Cash_ChargePlace_Ref text = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref text = null, Cash_User_Ref bigint = null,
  Cash_NumberFrom bigint = null, Cash_NumberTo bigint = null, Cash_DocNumberFrom text = null,
  Cash_DocNumberTo text = null, Cash_RegDateFrom timestamp = null, Cash_RegDateTo timestamp = null,
  CashDtl_DateFrom timestamp = null, CashDtl_DateTo timestamp = null, Payment_DateFrom timestamp = null,
  Payment_DateTo timestamp = null, Payment_PriceFrom numeric = null, Payment_PriceTo numeric = null,
  Cash_ChequeDateFrom timestamp = null, Cash_ChequeDateTo timestamp = null, Payment_Kind tinyint = null,
  Is_Charge boolean = null, Cash_Cancel boolean = null, CashDtl_WorkBook_Ref bigint = null,
  Class_Closed boolean = null, Keyword text = null, Include_Transfer boolean = null)
returns table (TotalCount integer, TotalKind0Price numeric, TotalKind1Price numeric) language sql as $$
  select count(*)::integer, coalesce(sum(v.Report_Price) filter (where v.Report_Kind = 0), 0), coalesce(sum(v.Report_Price) filter (where v.Report_Kind = 1), 0)
  from CashPaymentCreditReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23,
    $24, $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35) v $$;

create function SelectAllCashPaymentCreditReport(Branch_Company_Ref bigint = null, Payment_Branch_Ref bigint = null, Cash_Department_Ref bigint = null,
  Cash_Term_Ref bigint = null, Course_CourseGroup_Ref bigint = null, Class_Course_Ref bigint = null,
  Registration_Class_Ref bigint = null, Class_ClassType_Ref bigint = null, Payment_Customer_Ref bigint = null,
  CustomerBranchRel_CustomerGroup_Ref bigint = null, Cash_ChargePlace_Ref text = null,
  Cash_Account_Ref bigint = null, Cash_PaymentType_Ref text = null, Cash_User_Ref bigint = null,
  Cash_NumberFrom bigint = null, Cash_NumberTo bigint = null, Cash_DocNumberFrom text = null,
  Cash_DocNumberTo text = null, Cash_RegDateFrom timestamp = null, Cash_RegDateTo timestamp = null,
  CashDtl_DateFrom timestamp = null, CashDtl_DateTo timestamp = null, Payment_DateFrom timestamp = null,
  Payment_DateTo timestamp = null, Payment_PriceFrom numeric = null, Payment_PriceTo numeric = null,
  Cash_ChequeDateFrom timestamp = null, Cash_ChequeDateTo timestamp = null, Payment_Kind tinyint = null,
  Is_Charge boolean = null, Cash_Cancel boolean = null, CashDtl_WorkBook_Ref bigint = null,
  Class_Closed boolean = null, Keyword text = null, Include_Transfer boolean = null, PageNo integer = null,
  RowCount integer = null)
returns setof CashPaymentCreditReport_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('payment_date', v.Report_Date, 'payment_price', v.Report_Price, 'payment_kind', v.Report_Kind,
    'totalcount', count(*) over (), 'totalkind0price', coalesce(sum(v.Report_Price) filter (where v.Report_Kind = 0) over (), 0),
    'totalkind1price', coalesce(sum(v.Report_Price) filter (where v.Report_Kind = 1) over (), 0)))).*
  from CashPaymentCreditReportRows($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23,
    $24, $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35) v
  order by v.Report_Date, v.Payment_ID, v.Cash_ID
  offset greatest(coalesce($36, 1) - 1, 0) * coalesce($37, 2147483647) limit $37 $$;
