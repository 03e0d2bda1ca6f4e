/*
 * Moves one combined payment record between page code and SQL Server stored procedures reached
 * through the DefaultConnection connection string. The record holds a payment, its cash document
 * or credit entry, and names joined from related tables. Each insert sends the cash or credit
 * fields plus one payment source reference, reads the new row's ID from the procedure's return
 * value onto the passed object, then calls SendSms with that ID. SendSms reloads the record
 * through SelectCashPaymentCredit, fills a branch template and texts the customer, keeping its own
 * failures from the caller. The readers either copy named columns into new instances, skipping
 * DBNull, or fill a DataTable with the raw result set, and the report methods split a totals-only
 * query from a paged list. Every data method opens and closes its own connection, and the class
 * keeps no static state, so calls don't depend on one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace QuameTia
{
    /// <summary>
    /// One flat object serves as insert input, update input and query result, and which members
    /// matter depends on the method using it. Cash inserts read the Cash_ fields, credit inserts
    /// read the Credit_ fields, and each reader fills only the columns its procedure returns.
    /// Members a reader skips stay at null for nullable types or at 0 and false for the
    /// non-nullable ones, so a default value on a loaded object can mean either a stored zero or a
    /// column that was never read.
    /// </summary>
    public class CashPaymentCredit
    {
        // Payment
        public long Payment_ID { get; set; }
        /// <summary>
        /// Like Payment_ID above, this and the next reference are non-nullable longs, so when a
        /// reader sees DBNull for them they keep 0 rather than becoming null. None of the three is
        /// sent by any insert or update here; they are filled by the single-record and list readers
        /// only, and the report reader doesn't read them at all.
        /// </summary>
        public long Payment_Branch_Ref { get; set; }
        public long Payment_Customer_Ref { get; set; }
        /// <summary>
        /// From here to Payment_Credit_Ref the references are nullable. Each insert sends exactly
        /// one of them, the one matching its own procedure, and ignores the rest. Payment_Cash_Ref,
        /// Payment_PaymentDue_Ref and Payment_Credit_Ref are never sent by an insert; they only
        /// come back from the readers or act as list filters through method arguments of the same
        /// name.
        /// </summary>
        public long? Payment_Cash_Ref { get; set; }
        public long? Payment_Registration_Ref { get; set; }
        public long? Payment_WaitingList_Ref { get; set; }
        public long? Payment_CertificateRequest_Ref { get; set; }
        public long? Payment_Document_Ref { get; set; }
        public long? Payment_PersonelPayment_Ref { get; set; }
        public long? Payment_ExamRegistration_Ref { get; set; }
        public long? Payment_PaymentDue_Ref { get; set; }
        /// <summary>
        /// The premium-detail inserts don't read this property; they take the premium reference as
        /// a separate long argument instead. This property is filled only by
        /// SelectCashPaymentCredit and SelectAllCashPaymentCredit, so setting it before an insert
        /// has no effect on the call.
        /// </summary>
        public long? Payment_PersonelPremiumDtl_Ref { get; set; }
        public long? Payment_Credit_Ref { get; set; }
        /// <summary>
        /// No insert or update here sends Payment_Date or Payment_Price, so setting them before an
        /// insert does not change what the procedure receives. They are filled from the readers,
        /// and the report reader fills them too. Both are non-nullable, so a DBNull column leaves
        /// DateTime.MinValue and 0 respectively.
        /// </summary>
        public DateTime Payment_Date { get; set; }
        public decimal Payment_Price { get; set; }
        /// <summary>
        /// A byte read by every reader through Convert.ToByte. The list and report queries can take
        /// it as a filter through their own Payment_Kind argument, which is only sent when it has a
        /// value.
        /// </summary>
        public byte Payment_Kind { get; set; }
        /// <summary>
        /// Sent by every insert, cash and credit alike, next to the single source reference.
        /// Because it is a plain bool, an object on which the caller never set it sends false
        /// rather than leaving the parameter out.
        /// </summary>
        public bool Payment_IsReturn { get; set; }
        /// <summary>
        /// Only the two registration inserts send Payment_IsDue; every other insert leaves it out
        /// of the call whatever its value. As a plain bool it sends false when unset.
        /// </summary>
        public bool Payment_IsDue { get; set; }

        // Customer
        public string Customer_FName { get; set; }
        /// <summary>
        /// The customer fields here and the other name fields further down (account, charge place,
        /// term, department, branch, payment type, user and course) are never sent to the database.
        /// They only carry joined columns from the read procedures, and SendSms doesn't use the
        /// customer ones, since it loads the customer separately through BranchCustomer.
        /// </summary>
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Picture { get; set; }

        // Cash
        public long? Cash_ID { get; set; }
        /// <summary>
        /// Every Cash_ member except Cash_Confirmed is nullable, so a record whose procedure
        /// returns DBNull for the cash columns keeps them null. SendSms relies on this, falling
        /// back with ?? from Cash_Branch_Ref and Cash_Customer_Ref to the Credit_ counterparts when
        /// the cash ones are null.
        /// </summary>
        public long? Cash_Branch_Ref { get; set; }
        public long? Cash_Year_Ref { get; set; }
        public long? Cash_Department_Ref { get; set; }
        public long? Cash_Term_Ref { get; set; }
        public long? Cash_User_Ref { get; set; }
        public long? Cash_Customer_Ref { get; set; }
        public long? Cash_Account_Ref { get; set; }
        public long? Cash_PaymentType_Ref { get; set; }
        public long? Cash_ChargePlace_Ref { get; set; }
        public long? Cash_Cash_Ref { get; set; }
        /// <summary>
        /// Read back by all three readers and usable as a list filter through the argument of the
        /// same name, but no insert or update in this class sends it, so its value on the object
        /// does not affect a save.
        /// </summary>
        public long? Cash_OnlinePayment_Ref { get; set; }
        /// <summary>
        /// Sent unchanged on insert and update. The report queries filter on it through a From and
        /// To pair of arguments, each sent only when given, so supplying one bound sends only that
        /// side.
        /// </summary>
        public long? Cash_Number { get; set; }
        /// <summary>
        /// SendSms puts this text in place of the document-number placeholder. When it is null,
        /// String.Replace with a null new value removes the placeholder instead of throwing, so the
        /// message simply loses that part.
        /// </summary>
        public string Cash_DocNumber { get; set; }
        public DateTime? Cash_RegDate { get; set; }
        public DateTime? Cash_Date { get; set; }
        public DateTime? Cash_ChequeDate { get; set; }
        /// <summary>
        /// The cash amount. SendSms formats it with the "N0" format, which rounds to no decimals
        /// and adds group separators by the current culture; for example 1250000.60 becomes
        /// 1,250,001 under a culture that groups with commas.
        /// </summary>
        public decimal? Cash_Price { get; set; }
        /// <summary>
        /// A byte flag that SendSms tests against 0 only: 0 picks the first kind word and every
        /// other value, 1 or 255 alike, picks the second. Readers convert it with Convert.ToByte,
        /// which throws OverflowException for a column value outside 0 to 255.
        /// </summary>
        public byte? Cash_Kind { get; set; }
        public byte? Cash_Type { get; set; }
        /// <summary>
        /// Nullable and passed straight through by inserts and updates, so leaving it null sends a
        /// parameter with a null value, which SqlClient treats as not supplied, rather than sending
        /// false.
        /// </summary>
        public bool? Cash_Cancel { get; set; }
        public bool? Cash_Archive { get; set; }
        public string Cash_BankName { get; set; }
        public string Cash_BranchName { get; set; }
        public string Cash_PayTo { get; set; }
        public string Cash_For { get; set; }
        public string Cash_Description { get; set; }
        public string Cash_Barat { get; set; }
        public string Cash_ChequeNumber { get; set; }
        public string Cash_RefferenceNumber { get; set; }
        public string Cash_Picture { get; set; }
        /// <summary>
        /// The only int-typed Cash_ field. Readers use Convert.ToInt32 for it, so a column value
        /// outside the int range would throw OverflowException while reading; the report reader
        /// doesn't read it at all.
        /// </summary>
        public int? Cash_Wage { get; set; }
        /// <summary>
        /// Cash_Coll, Cash_Moin and Cash_Joz1 to Cash_Joz5 form a group of seven references that
        /// the Cash_PayTo_ set below mirrors. Inserts and UpdateCashPayment send all fourteen, and
        /// the single-record and list readers fill all fourteen, though not in declaration order;
        /// the report reader skips them, so they stay null on report rows.
        /// </summary>
        public long? Cash_Coll { get; set; }
        public long? Cash_Moin { get; set; }
        public long? Cash_Joz1 { get; set; }
        public long? Cash_Joz2 { get; set; }
        public long? Cash_Joz3 { get; set; }
        public long? Cash_Joz4 { get; set; }
        public long? Cash_Joz5 { get; set; }
        public long? Cash_PayTo_Coll { get; set; }
        public long? Cash_PayTo_Moin { get; set; }
        public long? Cash_PayTo_Joz1 { get; set; }
        public long? Cash_PayTo_Joz2 { get; set; }
        public long? Cash_PayTo_Joz3 { get; set; }
        public long? Cash_PayTo_Joz4 { get; set; }
        public long? Cash_PayTo_Joz5 { get; set; }
        /// <summary>
        /// Non-nullable and never sent by any insert or update; it is set only by readers, so a
        /// record whose column is DBNull, or an object built by hand, reports false.
        /// </summary>
        public bool Cash_Confirmed { get; set; }

        // Cash Confirm DTL
        public long? CashDtl_WorkBook_Ref { get; set; }

        // PAYMENT TYPE
        public string PaymentType_Name { get; set; }
        /// <summary>
        /// Filled by the single-record, list and report readers; as a non-nullable byte it stays 0
        /// when the column is DBNull, so 0 can also mean the value was missing.
        /// </summary>
        public byte PaymentType_Type { get; set; }

        // ACCOUNT
        public string Account_Name { get; set; }

        // CHARGE PLACE
        public string ChargePlace_Name { get; set; }

        // TERM
        public string Term_Name { get; set; }
        /// <summary>
        /// Term_LName, Branch_Name and Branch_LName are read only by
        /// SelectAllCashPaymentCreditReport; the single-record and list readers leave them null, so
        /// code showing them must load rows through the report method.
        /// </summary>
        public string Term_LName { get; set; }

        // DEPARTMENT
        public string Department_Name { get; set; }

        // BRANCH
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        // Credit
        public long? Credit_ID { get; set; }
        /// <summary>
        /// The Credit_ members are what the credit inserts and UpdateCreditPayment send. Credit_ID,
        /// just above, receives the return value of a credit insert in the same way that Cash_ID
        /// receives it for cash inserts, and the two IDs are kept apart on the object.
        /// </summary>
        public long? Credit_Branch_Ref { get; set; }
        public long? Credit_Customer_Ref { get; set; }
        public long? Credit_Cash_Ref { get; set; }
        public long? Credit_Department_Ref { get; set; }
        public long? Credit_Term_Ref { get; set; }
        public long? Credit_User_Ref { get; set; }
        public long? Credit_ChargePlace_Ref { get; set; }
        /// <summary>
        /// Sent by every credit insert but not by UpdateCreditPayment, so changing it on a loaded
        /// object and then updating gives the procedure no new value for it.
        /// </summary>
        public long? Credit_Year_Ref { get; set; }
        public DateTime? Credit_Date { get; set; }
        /// <summary>
        /// Besides being sent as the credit amount, SendSms uses this value twice: it fills the
        /// amount placeholder when no cash amount has done so, and its sign chooses the kind word
        /// for credit records.
        /// </summary>
        public decimal? Credit_Price { get; set; }
        public long? Credit_Credit_Ref { get; set; }
        /// <summary>
        /// Non-nullable and never sent by an insert or update; readers fill it and leave 0 when the
        /// column is DBNull, so a fresh object shows 0 until loaded.
        /// </summary>
        public long Credit_Number { get; set; }
        public string Credit_Description { get; set; }

        // USER
        public string User_Fname { get; set; }
        public string User_LName { get; set; }
        public long? UserAccountRel_ID { get; set; }
        public long? UserDepartmentRel_ID { get; set; }

        /// <summary>
        /// Filled only by SelectAllCashPaymentCreditReport; the other readers leave it null.
        /// </summary>
        public string Course_Name { get; set; }

        //********************************************************
        //********************************************************
        //********************************************************
        public static void InsertCashPaymentPersonelPayment(ref CashPaymentCredit cash)
        {
            // Inserts a cash document tied to a personnel payment. It sends every Cash_ input
            // except Cash_ID, Cash_OnlinePayment_Ref and Cash_Confirmed, together with
            // Payment_PersonelPayment_Ref and Payment_IsReturn, and stores the procedure's return
            // value in cash.Cash_ID, where the caller reads it after the call. If the
            // configuration has no DefaultConnection entry, the indexer returns null and reading
            // .ConnectionString throws before any database work starts.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // With CommandType.StoredProcedure, SqlClient binds parameters by name, so the order
            // of the Add calls below does not matter, but every name must match a parameter the
            // procedure declares or the call fails.
            SqlCommand Comm = new SqlCommand("InsertCashPaymentPersonelPayment", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CASH
            Comm.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Comm.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            Comm.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref);
            Comm.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref);
            Comm.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref);
            Comm.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref);
            Comm.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref);
            Comm.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Comm.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Comm.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Comm.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Comm.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate);
            Comm.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Comm.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Comm.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Comm.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Comm.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Comm.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Comm.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Comm.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Comm.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Comm.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Comm.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Comm.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Comm.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Comm.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Comm.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);
            Comm.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Comm.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Comm.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Comm.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Comm.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Comm.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Comm.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_PersonelPayment_Ref", cash.Payment_PersonelPayment_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", cash.Payment_IsReturn);

            // The new ID comes back through the procedure's RETURN status rather than a result set
            // or OUTPUT parameter, so ExecuteNonQuery is enough. A procedure that ends without an
            // explicit RETURN value yields 0, which would then be stored in Cash_ID and used for
            // the SMS lookup.
            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            // If the procedure raises an error, ExecuteNonQuery throws to the caller, Cash_ID
            // keeps its earlier value, and the SMS step after it is not reached.
            Comm.ExecuteNonQuery();
            // The return value is only filled in once ExecuteNonQuery completes, which is why it
            // is read after that call. Convert.ToInt64 unboxes it into the long stored on the
            // passed object.
            cash.Cash_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            // The SMS is sent after the connection is closed. The insert has already been saved,
            // and SendSms keeps its own errors from reaching the caller.
            SendSms(cashId: cash.Cash_ID);
        }
        //********************************************************
        public static void InsertCashPaymentPersonelPremiumDtl(ref CashPaymentCredit cash, long Payment_PersonelPremium_Ref)
        {
            // Same cash parameter set, return-value handling and SMS step as the personnel-payment
            // insert. The payment reference here is the Payment_PersonelPremium_Ref argument
            // rather than a property, so cash.Payment_PersonelPremiumDtl_Ref is neither read nor
            // set by this call.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCashPaymentPersonelPremiumDtl", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CASH
            Comm.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Comm.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            Comm.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref);
            Comm.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref);
            Comm.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref);
            Comm.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref);
            Comm.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref);
            Comm.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Comm.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Comm.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Comm.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Comm.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate);
            Comm.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Comm.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Comm.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Comm.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Comm.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Comm.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Comm.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Comm.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Comm.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Comm.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Comm.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Comm.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Comm.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Comm.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Comm.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);
            Comm.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Comm.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Comm.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Comm.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Comm.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Comm.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Comm.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_PersonelPremium_Ref", Payment_PersonelPremium_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", cash.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // Cash_ID is set on the passed object, so a caller holding the same reference sees the
            // new ID once the method returns.
            cash.Cash_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            // SendSms receives only the cash ID, so it reloads the record through @Cash_ID and
            // builds the message from the stored row, not from the fields held in this object.
            SendSms(cashId: cash.Cash_ID);
        }
        //********************************************************
        public static void InsertCashPaymentDocument(ref CashPaymentCredit cash)
        {
            // Inserts a cash document linked through Payment_Document_Ref. Apart from that one
            // reference and the procedure name, it is the same call as the other six cash inserts,
            // so a change to the cash parameter list has to be repeated in all seven to keep them
            // in step.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCashPaymentDocument", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CASH
            Comm.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Comm.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            Comm.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref);
            Comm.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref);
            Comm.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref);
            Comm.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref);
            Comm.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref);
            Comm.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Comm.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Comm.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Comm.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Comm.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate);
            Comm.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Comm.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Comm.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Comm.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Comm.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Comm.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Comm.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Comm.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Comm.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Comm.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Comm.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Comm.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Comm.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Comm.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Comm.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);
            Comm.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Comm.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Comm.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Comm.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Comm.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Comm.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Comm.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_Document_Ref", cash.Payment_Document_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", cash.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // The returned ID overwrites any Cash_ID already on the object, so reusing one
            // instance for a second insert replaces the first ID.
            cash.Cash_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(cashId: cash.Cash_ID);
        }
        //********************************************************
        public static void InsertCashPaymentWaitingList(ref CashPaymentCredit cash)
        {
            // Inserts a cash document tied to a waiting-list entry through
            // Payment_WaitingList_Ref; the cash fields, the return-value read and the SMS step
            // match the other cash inserts.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCashPaymentWaitingList", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CASH
            Comm.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Comm.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            Comm.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref);
            Comm.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref);
            Comm.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref);
            Comm.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref);
            Comm.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref);
            Comm.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Comm.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Comm.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Comm.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Comm.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate);
            Comm.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Comm.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Comm.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Comm.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Comm.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Comm.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Comm.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Comm.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Comm.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Comm.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Comm.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Comm.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Comm.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Comm.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Comm.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);
            Comm.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Comm.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Comm.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Comm.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Comm.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Comm.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Comm.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_WaitingList_Ref", cash.Payment_WaitingList_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", cash.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // The ID is stored before the connection is closed, and SendSms runs only after both
            // steps succeed.
            cash.Cash_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(cashId: cash.Cash_ID);
        }
        //********************************************************
        public static void InsertCashPaymentExamRegistration(ref CashPaymentCredit cash)
        {
            // Inserts a cash document tied to an exam registration through
            // Payment_ExamRegistration_Ref, following the same order as the other cash inserts:
            // send parameters, execute, read the return value, close, then send the SMS.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCashPaymentExamRegistration", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CASH
            Comm.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Comm.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            Comm.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref);
            Comm.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref);
            Comm.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref);
            Comm.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref);
            Comm.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref);
            Comm.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Comm.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Comm.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Comm.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Comm.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate);
            Comm.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Comm.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Comm.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Comm.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Comm.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Comm.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Comm.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Comm.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Comm.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Comm.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Comm.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Comm.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Comm.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Comm.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Comm.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);
            Comm.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Comm.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Comm.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Comm.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Comm.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Comm.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Comm.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_ExamRegistration_Ref", cash.Payment_ExamRegistration_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", cash.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // A procedure that ends without a RETURN value gives 0 here, and SendSms would then
            // look up Cash_ID 0.
            cash.Cash_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(cashId: cash.Cash_ID);
        }
        //********************************************************
        public static void InsertCashPaymentCertificateRequest(ref CashPaymentCredit cash)
        {
            // Inserts a cash document tied to a certificate request through
            // Payment_CertificateRequest_Ref; the other nullable Payment_ references on the object
            // are ignored.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCashPaymentCertificateRequest", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CASH
            Comm.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Comm.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            Comm.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref);
            Comm.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref);
            Comm.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref);
            Comm.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref);
            Comm.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref);
            Comm.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Comm.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Comm.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Comm.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Comm.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate);
            Comm.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Comm.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Comm.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Comm.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Comm.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Comm.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Comm.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Comm.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Comm.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Comm.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Comm.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Comm.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Comm.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Comm.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Comm.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);
            Comm.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Comm.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Comm.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Comm.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Comm.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Comm.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Comm.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_CertificateRequest_Ref", cash.Payment_CertificateRequest_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", cash.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // The new cash ID replaces whatever Cash_ID the object held before the call.
            cash.Cash_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(cashId: cash.Cash_ID);
        }
        //********************************************************
        public static void InsertCashPaymentRegistration(ref CashPaymentCredit cash)
        {
            // Inserts a cash document tied to a registration. It is the only cash insert that also
            // sends Payment_IsDue, so the registration procedure is the one that takes that flag.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCashPaymentRegistration", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CASH
            Comm.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Comm.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            Comm.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref);
            Comm.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref);
            Comm.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref);
            Comm.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref);
            Comm.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref);
            Comm.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Comm.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Comm.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Comm.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Comm.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate);
            Comm.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Comm.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Comm.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Comm.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Comm.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Comm.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Comm.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Comm.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Comm.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Comm.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Comm.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Comm.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Comm.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Comm.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Comm.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);
            Comm.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Comm.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Comm.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Comm.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Comm.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Comm.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Comm.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_Registration_Ref", cash.Payment_Registration_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", cash.Payment_IsReturn);
            // Payment_IsDue is a plain bool, so false is sent whenever the caller leaves it unset;
            // no cash insert other than this one passes it.
            Comm.Parameters.AddWithValue("@Payment_IsDue", cash.Payment_IsDue);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // The procedure's return value becomes the new Cash_ID, with the same 0 result when
            // the procedure returns nothing explicit.
            cash.Cash_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(cashId: cash.Cash_ID);
        }
        //********************************************************
        //********************************************************
        //********************************************************
        public static void InsertCreditPaymentPersonelPayment(ref CashPaymentCredit credit)
        {
            // Inserts a credit entry instead of a cash document. Only the twelve Credit_ inputs
            // are sent (everything except Credit_ID and Credit_Number), with the same single
            // payment reference and Payment_IsReturn, and the return value becomes
            // credit.Credit_ID. No Cash_ field is sent.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCreditPaymentPersonelPayment", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CREDIT
            Comm.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
            Comm.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
            // A credit entry can point at a cash row through Credit_Cash_Ref; it is sent as is,
            // and a null value is treated as not supplied.
            Comm.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
            Comm.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
            Comm.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
            Comm.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
            Comm.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
            Comm.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
            Comm.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Credit_Year_Ref", credit.Credit_Year_Ref);
            // Credit_Credit_Ref refers to another credit row and is passed through unchecked; this
            // method does nothing to stop it naming the row being created.
            Comm.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
            Comm.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_PersonelPayment_Ref", credit.Payment_PersonelPayment_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", credit.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // The return value lands in Credit_ID and leaves Cash_ID untouched, so an object
            // reused from a cash insert keeps that earlier cash ID alongside the new credit ID.
            credit.Credit_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            // Passing creditId makes SendSms look the record up through @Credit_ID; where that
            // record's cash branch and customer are null, the ?? fallbacks there use the credit
            // ones.
            SendSms(creditId: credit.Credit_ID);
        }
        //********************************************************
        public static void InsertCreditPaymentPersonelPremiumDtl(ref CashPaymentCredit credit, long Payment_PersonelPremium_Ref)
        {
            // Credit counterpart of the premium-detail cash insert: the premium reference comes
            // from the argument, the credit fields come from the object, and the new ID is stored
            // in Credit_ID.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCreditPaymentPersonelPremiumDtl", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CREDIT
            Comm.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
            Comm.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
            Comm.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
            Comm.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
            Comm.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
            Comm.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
            Comm.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
            Comm.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
            Comm.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Credit_Year_Ref", credit.Credit_Year_Ref);
            Comm.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
            Comm.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_PersonelPremium_Ref", Payment_PersonelPremium_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", credit.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // Credit_ID is set before Conn.Close, and the SMS lookup uses this value once the
            // connection is closed.
            credit.Credit_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(creditId: credit.Credit_ID);
        }
        //********************************************************
        public static void InsertCreditPaymentDocument(ref CashPaymentCredit credit)
        {
            // Inserts a credit entry linked to a document through Payment_Document_Ref; the credit
            // parameter list is the same in all seven credit inserts, so a change to it has to be
            // repeated in each.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCreditPaymentDocument", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CREDIT
            Comm.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
            Comm.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
            Comm.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
            Comm.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
            Comm.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
            Comm.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
            Comm.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
            Comm.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
            Comm.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Credit_Year_Ref", credit.Credit_Year_Ref);
            Comm.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
            Comm.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_Document_Ref", credit.Payment_Document_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", credit.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // A failing procedure throws from ExecuteNonQuery before this line runs, so Credit_ID
            // keeps its previous value and no SMS is sent.
            credit.Credit_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(creditId: credit.Credit_ID);
        }
        //********************************************************
        public static void InsertCreditPaymentWaitingList(ref CashPaymentCredit credit)
        {
            // Inserts a credit entry tied to a waiting-list entry through Payment_WaitingList_Ref,
            // with the same flow as the other credit inserts.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCreditPaymentWaitingList", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CREDIT
            Comm.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
            Comm.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
            Comm.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
            Comm.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
            Comm.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
            Comm.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
            Comm.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
            Comm.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
            Comm.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Credit_Year_Ref", credit.Credit_Year_Ref);
            Comm.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
            Comm.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_WaitingList_Ref", credit.Payment_WaitingList_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", credit.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // The new credit ID overwrites any earlier Credit_ID on the object.
            credit.Credit_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(creditId: credit.Credit_ID);
        }
        //********************************************************
        public static void InsertCreditPaymentExamRegistration(ref CashPaymentCredit credit)
        {
            // Inserts a credit entry tied to an exam registration through
            // Payment_ExamRegistration_Ref; the credit amount and date sent here are the ones
            // SendSms later reads back for the message.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCreditPaymentExamRegistration", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CREDIT
            Comm.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
            Comm.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
            Comm.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
            Comm.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
            Comm.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
            Comm.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
            Comm.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
            Comm.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
            Comm.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Credit_Year_Ref", credit.Credit_Year_Ref);
            Comm.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
            Comm.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_ExamRegistration_Ref", credit.Payment_ExamRegistration_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", credit.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // Reads the procedure's RETURN status as the new Credit_ID, giving 0 when the
            // procedure returns nothing explicit.
            credit.Credit_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(creditId: credit.Credit_ID);
        }
        //********************************************************
        public static void InsertCreditPaymentCertificateRequest(ref CashPaymentCredit credit)
        {
            // Inserts a credit entry tied to a certificate request through
            // Payment_CertificateRequest_Ref, following the same parameter, execute, read, close
            // and SMS order as the other credit inserts.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCreditPaymentCertificateRequest", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CREDIT
            Comm.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
            Comm.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
            Comm.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
            Comm.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
            Comm.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
            Comm.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
            Comm.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
            Comm.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
            Comm.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Credit_Year_Ref", credit.Credit_Year_Ref);
            Comm.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
            Comm.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_CertificateRequest_Ref", credit.Payment_CertificateRequest_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", credit.Payment_IsReturn);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // Credit_ID is written onto the passed object, where the caller reads it after the
            // call returns.
            credit.Credit_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(creditId: credit.Credit_ID);
        }
        //********************************************************
        public static void InsertCreditPaymentRegistration(ref CashPaymentCredit credit)
        {
            // Inserts a credit entry tied to a registration; like its cash counterpart, it is the
            // only credit insert that also sends Payment_IsDue.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("InsertCreditPaymentRegistration", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            //-- CREDIT
            Comm.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
            Comm.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
            Comm.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
            Comm.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
            Comm.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
            Comm.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
            Comm.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
            Comm.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
            Comm.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Credit_Year_Ref", credit.Credit_Year_Ref);
            Comm.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
            Comm.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

            //*** PAYMENT
            Comm.Parameters.AddWithValue("@Payment_Registration_Ref", credit.Payment_Registration_Ref);
            Comm.Parameters.AddWithValue("@Payment_IsReturn", credit.Payment_IsReturn);
            // Payment_IsDue is a plain bool, so an unset flag is sent as false.
            Comm.Parameters.AddWithValue("@Payment_IsDue", credit.Payment_IsDue);

            SqlParameter OUT = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            OUT.Direction = ParameterDirection.ReturnValue;
            Comm.Parameters.Add(OUT);

            Conn.Open();
            Comm.ExecuteNonQuery();
            // The return value becomes the new Credit_ID; SendSms then reloads the credit record
            // by that ID.
            credit.Credit_ID = Convert.ToInt64(OUT.Value);
            Conn.Close();

            SendSms(creditId: credit.Credit_ID);
        }
        //********************************************************
        //********************************************************
        //********************************************************
        public static void UpdateCashPayment(CashPaymentCredit cash)
        {
            // Updates the cash row identified by Cash_ID. It sends the ID and the editable cash
            // fields but not Cash_Year_Ref, Cash_User_Ref, Cash_Customer_Ref,
            // Cash_OnlinePayment_Ref or Cash_Confirmed, so this call gives the procedure no new
            // values for those. The object is not passed by ref and nothing is read back or
            // texted.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("UpdateCashPayment", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            // Cash_ID is nullable; a null ID is treated as not supplied, so an object that was
            // never inserted or loaded carries no key for the procedure to match.
            Comm.Parameters.AddWithValue("@Cash_ID", cash.Cash_ID);
            Comm.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Comm.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Comm.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref);
            Comm.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref);
            Comm.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref);
            Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Comm.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Comm.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Comm.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Comm.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate);
            Comm.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Comm.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Comm.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Comm.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Comm.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Comm.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Comm.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Comm.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Comm.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Comm.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Comm.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Comm.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Comm.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Comm.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Comm.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);
            Comm.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Comm.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Comm.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Comm.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Comm.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Comm.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Comm.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Comm.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            Conn.Open();
            // The affected-row count from ExecuteNonQuery is discarded, so this method returns
            // normally even when the ID matches no row, unless the procedure itself raises an
            // error.
            Comm.ExecuteNonQuery();
            Conn.Close();
        }
        //********************************************************
        public static void UpdateCreditPayment(CashPaymentCredit credit)
        {
            // Updates the credit row identified by Credit_ID with eleven of the twelve inputs the
            // credit inserts send, leaving out Credit_Year_Ref; as with the cash update, no
            // payment reference, return value or SMS is involved.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("UpdateCreditPayment", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            // A null Credit_ID is treated as not supplied, so the object must hold the ID from a
            // credit insert or a reader before updating.
            Comm.Parameters.AddWithValue("@Credit_ID", credit.Credit_ID);
            Comm.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
            Comm.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
            Comm.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
            Comm.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
            Comm.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
            Comm.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
            Comm.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
            Comm.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
            Comm.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
            Comm.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
            Comm.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

            Conn.Open();
            // The result of ExecuteNonQuery is not checked here either; an unmatched ID completes
            // without an error from this method.
            Comm.ExecuteNonQuery();
            Conn.Close();
        }
        //********************************************************
        //********************************************************
        //********************************************************
        public static CashPaymentCredit SelectCashPaymentCredit(long? Payment_ID = null, long? Cash_ID = null, long? Credit_ID = null)
        {
            // Starts from an empty object that is returned even when the query finds no row, so
            // callers get a non-null instance whose IDs stay null or 0 instead of a null
            // reference. SendSms depends on this, since it reads the branch and customer
            // references straight off the result.
            CashPaymentCredit cashPaymentCredit = new CashPaymentCredit();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("SelectCashPaymentCredit", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            // Each ID is sent only when it has a value. SendSms passes Cash_ID and Credit_ID with
            // one of them null, so only the non-null one reaches the procedure; with all three
            // null the procedure runs with no key parameters at all.
            if (Payment_ID.HasValue) Comm.Parameters.AddWithValue("@Payment_ID", Payment_ID);
            if (Cash_ID.HasValue) Comm.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            if (Credit_ID.HasValue) Comm.Parameters.AddWithValue("@Credit_ID", Credit_ID);

            Conn.Open();
            SqlDataReader reader = Comm.ExecuteReader();

            // Only the first row is read; if the procedure returns several rows, the rest are
            // discarded when the reader closes.
            if (reader.Read())
            {
                // Each column is copied only when it is not DBNull, so a null column leaves the
                // property at null for nullable members and at 0 or false for non-nullable ones.
                // Indexing the reader by a name missing from the result set throws
                // IndexOutOfRangeException, so the procedure must return every column named in
                // this block.
                if (reader["Payment_CertificateRequest_Ref"] != DBNull.Value) cashPaymentCredit.Payment_CertificateRequest_Ref = Convert.ToInt64(reader["Payment_CertificateRequest_Ref"]);
                if (reader["Payment_Document_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Document_Ref = Convert.ToInt64(reader["Payment_Document_Ref"]);
                if (reader["Payment_PersonelPayment_Ref"] != DBNull.Value) cashPaymentCredit.Payment_PersonelPayment_Ref = Convert.ToInt64(reader["Payment_PersonelPayment_Ref"]);
                if (reader["Payment_ExamRegistration_Ref"] != DBNull.Value) cashPaymentCredit.Payment_ExamRegistration_Ref = Convert.ToInt64(reader["Payment_ExamRegistration_Ref"]);
                if (reader["Payment_PaymentDue_Ref"] != DBNull.Value) cashPaymentCredit.Payment_PaymentDue_Ref = Convert.ToInt64(reader["Payment_PaymentDue_Ref"]);
                if (reader["Payment_PersonelPremiumDtl_Ref"] != DBNull.Value) cashPaymentCredit.Payment_PersonelPremiumDtl_Ref = Convert.ToInt64(reader["Payment_PersonelPremiumDtl_Ref"]);
                if (reader["Payment_Credit_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Credit_Ref = Convert.ToInt64(reader["Payment_Credit_Ref"]);
                if (reader["Payment_Price"] != DBNull.Value) cashPaymentCredit.Payment_Price = Convert.ToDecimal(reader["Payment_Price"]);
                if (reader["Payment_Date"] != DBNull.Value) cashPaymentCredit.Payment_Date = Convert.ToDateTime(reader["Payment_Date"]);
                
                if (reader["Payment_ID"] != DBNull.Value) cashPaymentCredit.Payment_ID = Convert.ToInt64(reader["Payment_ID"]);
                if (reader["Payment_Branch_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Branch_Ref = Convert.ToInt64(reader["Payment_Branch_Ref"]);
                if (reader["Payment_Customer_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Customer_Ref = Convert.ToInt64(reader["Payment_Customer_Ref"]);
                if (reader["Payment_Cash_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Cash_Ref = Convert.ToInt64(reader["Payment_Cash_Ref"]);
                if (reader["Payment_Registration_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Registration_Ref = Convert.ToInt64(reader["Payment_Registration_Ref"]);
                if (reader["Payment_WaitingList_Ref"] != DBNull.Value) cashPaymentCredit.Payment_WaitingList_Ref = Convert.ToInt64(reader["Payment_WaitingList_Ref"]);
                if (reader["Payment_IsReturn"] != DBNull.Value) cashPaymentCredit.Payment_IsReturn = Convert.ToBoolean(reader["Payment_IsReturn"]);
                if (reader["Payment_IsDue"] != DBNull.Value) cashPaymentCredit.Payment_IsDue = Convert.ToBoolean(reader["Payment_IsDue"]);
                // Convert.ToByte throws OverflowException for a value above 255 or below 0, so
                // Payment_Kind, like Cash_Kind, Cash_Type and PaymentType_Type, must come back
                // within the byte range.
                if (reader["Payment_Kind"] != DBNull.Value) cashPaymentCredit.Payment_Kind = Convert.ToByte(reader["Payment_Kind"]);
                
                if (reader["Credit_Price"] != DBNull.Value) cashPaymentCredit.Credit_Price = Convert.ToDecimal(reader["Credit_Price"]);
                if (reader["Credit_Date"] != DBNull.Value) cashPaymentCredit.Credit_Date = Convert.ToDateTime(reader["Credit_Date"]);
                
                if (reader["Credit_ID"] != DBNull.Value) cashPaymentCredit.Credit_ID = Convert.ToInt64(reader["Credit_ID"]);
                if (reader["Credit_Branch_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Branch_Ref = Convert.ToInt64(reader["Credit_Branch_Ref"]);
                if (reader["Credit_Customer_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Customer_Ref = Convert.ToInt64(reader["Credit_Customer_Ref"]);
                if (reader["Credit_Cash_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Cash_Ref = Convert.ToInt64(reader["Credit_Cash_Ref"]);
                if (reader["Credit_Department_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Department_Ref = Convert.ToInt64(reader["Credit_Department_Ref"]);
                if (reader["Credit_Term_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Term_Ref = Convert.ToInt64(reader["Credit_Term_Ref"]);
                if (reader["Credit_Year_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Year_Ref = Convert.ToInt64(reader["Credit_Year_Ref"]);
                if (reader["Credit_User_Ref"] != DBNull.Value) cashPaymentCredit.Credit_User_Ref = Convert.ToInt64(reader["Credit_User_Ref"]);
                if (reader["Credit_ChargePlace_Ref"] != DBNull.Value) cashPaymentCredit.Credit_ChargePlace_Ref = Convert.ToInt64(reader["Credit_ChargePlace_Ref"]);
                if (reader["Credit_Credit_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Credit_Ref = Convert.ToInt64(reader["Credit_Credit_Ref"]);
                if (reader["Credit_Number"] != DBNull.Value) cashPaymentCredit.Credit_Number = Convert.ToInt64(reader["Credit_Number"]);
                if (reader["Credit_Description"] != DBNull.Value) cashPaymentCredit.Credit_Description = Convert.ToString(reader["Credit_Description"]);
                
                // Cash_Confirmed is the one non-nullable Cash_ member, so for a credit-only record
                // with a DBNull column it stays false.
                if (reader["Cash_Confirmed"] != DBNull.Value) cashPaymentCredit.Cash_Confirmed = Convert.ToBoolean(reader["Cash_Confirmed"]);
                if (reader["Cash_Branch_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Branch_Ref = Convert.ToInt64(reader["Cash_Branch_Ref"]);
                if (reader["Cash_Year_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Year_Ref = Convert.ToInt64(reader["Cash_Year_Ref"]);
                if (reader["Cash_Department_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Department_Ref = Convert.ToInt64(reader["Cash_Department_Ref"]);
                if (reader["Cash_Term_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Term_Ref = Convert.ToInt64(reader["Cash_Term_Ref"]);
                if (reader["Cash_PaymentType_Ref"] != DBNull.Value) cashPaymentCredit.Cash_PaymentType_Ref = Convert.ToInt64(reader["Cash_PaymentType_Ref"]);
                if (reader["Cash_ChargePlace_Ref"] != DBNull.Value) cashPaymentCredit.Cash_ChargePlace_Ref = Convert.ToInt64(reader["Cash_ChargePlace_Ref"]);
                if (reader["Cash_Cash_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Cash_Ref = Convert.ToInt64(reader["Cash_Cash_Ref"]);
                if (reader["Cash_OnlinePayment_Ref"] != DBNull.Value) cashPaymentCredit.Cash_OnlinePayment_Ref = Convert.ToInt64(reader["Cash_OnlinePayment_Ref"]);
                if (reader["Cash_User_Ref"] != DBNull.Value) cashPaymentCredit.Cash_User_Ref = Convert.ToInt64(reader["Cash_User_Ref"]);
                if (reader["Cash_Customer_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Customer_Ref = Convert.ToInt64(reader["Cash_Customer_Ref"]);
                if (reader["Cash_Account_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Account_Ref = Convert.ToInt64(reader["Cash_Account_Ref"]);
                if (reader["Cash_ID"] != DBNull.Value) cashPaymentCredit.Cash_ID = Convert.ToInt64(reader["Cash_ID"]);
                if (reader["Cash_Number"] != DBNull.Value) cashPaymentCredit.Cash_Number = Convert.ToInt64(reader["Cash_Number"]);
                if (reader["Cash_DocNumber"] != DBNull.Value) cashPaymentCredit.Cash_DocNumber = Convert.ToString(reader["Cash_DocNumber"]);
                if (reader["Cash_BankName"] != DBNull.Value) cashPaymentCredit.Cash_BankName = Convert.ToString(reader["Cash_BankName"]);
                if (reader["Cash_BranchName"] != DBNull.Value) cashPaymentCredit.Cash_BranchName = Convert.ToString(reader["Cash_BranchName"]);
                if (reader["Cash_PayTo"] != DBNull.Value) cashPaymentCredit.Cash_PayTo = Convert.ToString(reader["Cash_PayTo"]);
                if (reader["Cash_For"] != DBNull.Value) cashPaymentCredit.Cash_For = Convert.ToString(reader["Cash_For"]);
                if (reader["Cash_Description"] != DBNull.Value) cashPaymentCredit.Cash_Description = Convert.ToString(reader["Cash_Description"]);
                if (reader["Cash_Barat"] != DBNull.Value) cashPaymentCredit.Cash_Barat = Convert.ToString(reader["Cash_Barat"]);
                if (reader["Cash_ChequeNumber"] != DBNull.Value) cashPaymentCredit.Cash_ChequeNumber = Convert.ToString(reader["Cash_ChequeNumber"]);
                if (reader["Cash_RefferenceNumber"] != DBNull.Value) cashPaymentCredit.Cash_RefferenceNumber = Convert.ToString(reader["Cash_RefferenceNumber"]);
                if (reader["Cash_Picture"] != DBNull.Value) cashPaymentCredit.Cash_Picture = Convert.ToString(reader["Cash_Picture"]);
                if (reader["Cash_Kind"] != DBNull.Value) cashPaymentCredit.Cash_Kind = Convert.ToByte(reader["Cash_Kind"]);
                if (reader["Cash_Type"] != DBNull.Value) cashPaymentCredit.Cash_Type = Convert.ToByte(reader["Cash_Type"]);
                // Cash_Wage is read as a 32-bit int, so a column value outside the int range
                // throws OverflowException here.
                if (reader["Cash_Wage"] != DBNull.Value) cashPaymentCredit.Cash_Wage = Convert.ToInt32(reader["Cash_Wage"]);
                if (reader["Cash_Coll"] != DBNull.Value) cashPaymentCredit.Cash_Coll = Convert.ToInt64(reader["Cash_Coll"]);
                if (reader["Cash_Moin"] != DBNull.Value) cashPaymentCredit.Cash_Moin = Convert.ToInt64(reader["Cash_Moin"]);
                if (reader["Cash_Joz1"] != DBNull.Value) cashPaymentCredit.Cash_Joz1 = Convert.ToInt64(reader["Cash_Joz1"]);
                if (reader["Cash_Joz2"] != DBNull.Value) cashPaymentCredit.Cash_Joz2 = Convert.ToInt64(reader["Cash_Joz2"]);
                if (reader["Cash_Joz3"] != DBNull.Value) cashPaymentCredit.Cash_Joz3 = Convert.ToInt64(reader["Cash_Joz3"]);
                // The PayTo_Joz3 to PayTo_Joz5 reads sit between the Cash_Joz reads; the order
                // doesn't matter, since each assignment reads its own column by name.
                if (reader["Cash_PayTo_Joz3"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz3 = Convert.ToInt64(reader["Cash_PayTo_Joz3"]);
                if (reader["Cash_PayTo_Joz4"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz4 = Convert.ToInt64(reader["Cash_PayTo_Joz4"]);
                if (reader["Cash_PayTo_Joz5"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz5 = Convert.ToInt64(reader["Cash_PayTo_Joz5"]);
                if (reader["Cash_Joz4"] != DBNull.Value) cashPaymentCredit.Cash_Joz4 = Convert.ToInt64(reader["Cash_Joz4"]);
                if (reader["Cash_Joz5"] != DBNull.Value) cashPaymentCredit.Cash_Joz5 = Convert.ToInt64(reader["Cash_Joz5"]);
                if (reader["Cash_PayTo_Coll"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Coll = Convert.ToInt64(reader["Cash_PayTo_Coll"]);
                if (reader["Cash_PayTo_Moin"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Moin = Convert.ToInt64(reader["Cash_PayTo_Moin"]);
                if (reader["Cash_PayTo_Joz1"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz1 = Convert.ToInt64(reader["Cash_PayTo_Joz1"]);
                if (reader["Cash_PayTo_Joz2"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz2 = Convert.ToInt64(reader["Cash_PayTo_Joz2"]);
                if (reader["Cash_Price"] != DBNull.Value) cashPaymentCredit.Cash_Price = Convert.ToDecimal(reader["Cash_Price"]);
                if (reader["Cash_RegDate"] != DBNull.Value) cashPaymentCredit.Cash_RegDate = Convert.ToDateTime(reader["Cash_RegDate"]);
                if (reader["Cash_Date"] != DBNull.Value) cashPaymentCredit.Cash_Date = Convert.ToDateTime(reader["Cash_Date"]);
                if (reader["Cash_ChequeDate"] != DBNull.Value) cashPaymentCredit.Cash_ChequeDate = Convert.ToDateTime(reader["Cash_ChequeDate"]);
                if (reader["Cash_Cancel"] != DBNull.Value) cashPaymentCredit.Cash_Cancel = Convert.ToBoolean(reader["Cash_Cancel"]);
                if (reader["Cash_Archive"] != DBNull.Value) cashPaymentCredit.Cash_Archive = Convert.ToBoolean(reader["Cash_Archive"]);

                // Unlike the list reader, this one doesn't read CashDtl_WorkBook_Ref,
                // UserAccountRel_ID, UserDepartmentRel_ID, Term_LName, the branch names or
                // Course_Name, so those stay null on the returned object.
                if (reader["Customer_FName"] != DBNull.Value) cashPaymentCredit.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                if (reader["Customer_LName"] != DBNull.Value) cashPaymentCredit.Customer_LName = Convert.ToString(reader["Customer_LName"]);
                if (reader["Customer_LFName"] != DBNull.Value) cashPaymentCredit.Customer_LFName = Convert.ToString(reader["Customer_LFName"]);
                if (reader["Customer_LLName"] != DBNull.Value) cashPaymentCredit.Customer_LLName = Convert.ToString(reader["Customer_LLName"]);
                if (reader["Customer_NCode"] != DBNull.Value) cashPaymentCredit.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
                if (reader["Customer_Picture"] != DBNull.Value) cashPaymentCredit.Customer_Picture = Convert.ToString(reader["Customer_Picture"]);
                
                if (reader["Account_Name"] != DBNull.Value) cashPaymentCredit.Account_Name = Convert.ToString(reader["Account_Name"]);
                
                if (reader["ChargePlace_Name"] != DBNull.Value) cashPaymentCredit.ChargePlace_Name = Convert.ToString(reader["ChargePlace_Name"]);

                if (reader["Department_Name"] != DBNull.Value) cashPaymentCredit.Department_Name = Convert.ToString(reader["Department_Name"]);
                
                if (reader["Term_Name"] != DBNull.Value) cashPaymentCredit.Term_Name = Convert.ToString(reader["Term_Name"]);
                
                // PaymentType_Name becomes the payment-type text in SendSms whenever
                // Cash_PaymentType_Ref is set, which is why this reader has to return the joined
                // name and not just the reference.
                if (reader["PaymentType_Name"] != DBNull.Value) cashPaymentCredit.PaymentType_Name = Convert.ToString(reader["PaymentType_Name"]);
                if (reader["PaymentType_Type"] != DBNull.Value) cashPaymentCredit.PaymentType_Type = Convert.ToByte(reader["PaymentType_Type"]);
                
                if (reader["User_Fname"] != DBNull.Value) cashPaymentCredit.User_Fname = Convert.ToString(reader["User_Fname"]);
                if (reader["User_LName"] != DBNull.Value) cashPaymentCredit.User_LName = Convert.ToString(reader["User_LName"]);
            }
            reader.Close();
            Conn.Close();

            return cashPaymentCredit;
        }
        //********************************************************
        public static DataTable SelectCashPaymentCreditDT(long? Payment_ID = null, long? Cash_ID = null)
        {
            // Runs the same procedure as SelectCashPaymentCredit but returns every row and column
            // unchanged in a DataTable named after the procedure. It has no Credit_ID argument, so
            // it can only look up by payment or cash ID, and with both null no key parameter is
            // sent.
            DataTable Data = new DataTable("SelectCashPaymentCredit");
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("SelectCashPaymentCredit", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            if (Payment_ID.HasValue) Comm.Parameters.AddWithValue("@Payment_ID", Payment_ID);
            if (Cash_ID.HasValue) Comm.Parameters.AddWithValue("@Cash_ID", Cash_ID);

            // Fill leaves the connection open when it was already open, so the explicit Open and
            // Close here control its lifetime. Column types come from the result set, null values
            // stay DBNull in the table, and no column is renamed or converted.
            SqlDataAdapter DA = new SqlDataAdapter(Comm);
            Conn.Open();
            DA.Fill(Data);
            Conn.Close();

            return Data;
        }
        //********************************************************
        //********************************************************
        //********************************************************
        public static List<CashPaymentCredit> SelectAllCashPaymentCredit(long? Payment_Customer_Ref = null, long? Payment_Branch_Ref = null, long? Payment_Cash_Ref = null, long? Payment_Registration_Ref = null, long? Payment_WaitingList_Ref = null, long? Payment_CertificateRequest_Ref = null, long? Payment_Document_Ref = null, long? Payment_PersonelPayment_Ref = null, long? Payment_ExamRegistration_Ref = null, long? Payment_PaymentDue_Ref = null, long? Cash_OnlinePayment_Ref = null, bool? Payment_IsDue = null, bool? Payment_IsReturn = null, byte? Payment_Kind = null, long? User_ID = null)
        {
            // Returns one object per row of the procedure's result, in the order the procedure
            // returns them; an empty result gives an empty list, never null.
            List<CashPaymentCredit> paymentList = new List<CashPaymentCredit>();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("SelectAllCashPaymentCredit", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            // Every filter is optional and is sent only when it has a value, so leaving all of
            // them null runs the procedure with no parameters and it applies its own defaults. How
            // several filters combine is decided by the procedure.
            if (Payment_Cash_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Cash_Ref", Payment_Cash_Ref);
            if (Payment_Registration_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Registration_Ref", Payment_Registration_Ref);
            if (Payment_WaitingList_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_WaitingList_Ref", Payment_WaitingList_Ref);
            if (Payment_CertificateRequest_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_CertificateRequest_Ref", Payment_CertificateRequest_Ref);
            if (Payment_Document_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Document_Ref", Payment_Document_Ref);
            if (Payment_PersonelPayment_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_PersonelPayment_Ref", Payment_PersonelPayment_Ref);
            if (Payment_ExamRegistration_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_ExamRegistration_Ref", Payment_ExamRegistration_Ref);
            if (Payment_PaymentDue_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_PaymentDue_Ref", Payment_PaymentDue_Ref);
            if (Payment_Customer_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Customer_Ref", Payment_Customer_Ref);
            if (Payment_Branch_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Branch_Ref", Payment_Branch_Ref);
            if (Payment_IsDue.HasValue) Comm.Parameters.AddWithValue("@Payment_IsDue", Payment_IsDue);
            if (Payment_IsReturn.HasValue) Comm.Parameters.AddWithValue("@Payment_IsReturn", Payment_IsReturn);
            if (Payment_Kind.HasValue) Comm.Parameters.AddWithValue("@Payment_Kind", Payment_Kind);
            if (Cash_OnlinePayment_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_OnlinePayment_Ref", Cash_OnlinePayment_Ref);
            // @User_ID is the one filter that doesn't match a column of the returned object;
            // SelectAllCashPaymentCreditDT has no such argument.
            if (User_ID.HasValue) Comm.Parameters.AddWithValue("@User_ID", User_ID);

            Conn.Open();
            SqlDataReader reader = Comm.ExecuteReader();

            while (reader.Read())
            {
                // A new instance for each row keeps the list entries independent; reusing one
                // object would leave every entry pointing at the last row's values.
                CashPaymentCredit cashPaymentCredit = new CashPaymentCredit();

                if (reader["Payment_CertificateRequest_Ref"] != DBNull.Value) cashPaymentCredit.Payment_CertificateRequest_Ref = Convert.ToInt64(reader["Payment_CertificateRequest_Ref"]);
                if (reader["Payment_Document_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Document_Ref = Convert.ToInt64(reader["Payment_Document_Ref"]);
                if (reader["Payment_PersonelPayment_Ref"] != DBNull.Value) cashPaymentCredit.Payment_PersonelPayment_Ref = Convert.ToInt64(reader["Payment_PersonelPayment_Ref"]);
                if (reader["Payment_ExamRegistration_Ref"] != DBNull.Value) cashPaymentCredit.Payment_ExamRegistration_Ref = Convert.ToInt64(reader["Payment_ExamRegistration_Ref"]);
                if (reader["Payment_PaymentDue_Ref"] != DBNull.Value) cashPaymentCredit.Payment_PaymentDue_Ref = Convert.ToInt64(reader["Payment_PaymentDue_Ref"]);
                if (reader["Payment_PersonelPremiumDtl_Ref"] != DBNull.Value) cashPaymentCredit.Payment_PersonelPremiumDtl_Ref = Convert.ToInt64(reader["Payment_PersonelPremiumDtl_Ref"]);
                if (reader["Payment_Credit_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Credit_Ref = Convert.ToInt64(reader["Payment_Credit_Ref"]);
                if (reader["Payment_Price"] != DBNull.Value) cashPaymentCredit.Payment_Price = Convert.ToDecimal(reader["Payment_Price"]);
                if (reader["Payment_Date"] != DBNull.Value) cashPaymentCredit.Payment_Date = Convert.ToDateTime(reader["Payment_Date"]);
                
                if (reader["Payment_ID"] != DBNull.Value) cashPaymentCredit.Payment_ID = Convert.ToInt64(reader["Payment_ID"]);
                if (reader["Payment_Branch_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Branch_Ref = Convert.ToInt64(reader["Payment_Branch_Ref"]);
                if (reader["Payment_Customer_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Customer_Ref = Convert.ToInt64(reader["Payment_Customer_Ref"]);
                if (reader["Payment_Cash_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Cash_Ref = Convert.ToInt64(reader["Payment_Cash_Ref"]);
                if (reader["Payment_Registration_Ref"] != DBNull.Value) cashPaymentCredit.Payment_Registration_Ref = Convert.ToInt64(reader["Payment_Registration_Ref"]);
                if (reader["Payment_WaitingList_Ref"] != DBNull.Value) cashPaymentCredit.Payment_WaitingList_Ref = Convert.ToInt64(reader["Payment_WaitingList_Ref"]);
                if (reader["Payment_IsReturn"] != DBNull.Value) cashPaymentCredit.Payment_IsReturn = Convert.ToBoolean(reader["Payment_IsReturn"]);
                if (reader["Payment_IsDue"] != DBNull.Value) cashPaymentCredit.Payment_IsDue = Convert.ToBoolean(reader["Payment_IsDue"]);
                if (reader["Payment_Kind"] != DBNull.Value) cashPaymentCredit.Payment_Kind = Convert.ToByte(reader["Payment_Kind"]);

                if (reader["Credit_Price"] != DBNull.Value) cashPaymentCredit.Credit_Price = Convert.ToDecimal(reader["Credit_Price"]);
                if (reader["Credit_Date"] != DBNull.Value) cashPaymentCredit.Credit_Date = Convert.ToDateTime(reader["Credit_Date"]);
                
                if (reader["Credit_ID"] != DBNull.Value) cashPaymentCredit.Credit_ID = Convert.ToInt64(reader["Credit_ID"]);
                if (reader["Credit_Branch_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Branch_Ref = Convert.ToInt64(reader["Credit_Branch_Ref"]);
                if (reader["Credit_Customer_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Customer_Ref = Convert.ToInt64(reader["Credit_Customer_Ref"]);
                if (reader["Credit_Cash_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Cash_Ref = Convert.ToInt64(reader["Credit_Cash_Ref"]);
                if (reader["Credit_Department_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Department_Ref = Convert.ToInt64(reader["Credit_Department_Ref"]);
                if (reader["Credit_Term_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Term_Ref = Convert.ToInt64(reader["Credit_Term_Ref"]);
                if (reader["Credit_Year_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Year_Ref = Convert.ToInt64(reader["Credit_Year_Ref"]);
                if (reader["Credit_User_Ref"] != DBNull.Value) cashPaymentCredit.Credit_User_Ref = Convert.ToInt64(reader["Credit_User_Ref"]);
                if (reader["Credit_ChargePlace_Ref"] != DBNull.Value) cashPaymentCredit.Credit_ChargePlace_Ref = Convert.ToInt64(reader["Credit_ChargePlace_Ref"]);
                if (reader["Credit_Credit_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Credit_Ref = Convert.ToInt64(reader["Credit_Credit_Ref"]);
                if (reader["Credit_Number"] != DBNull.Value) cashPaymentCredit.Credit_Number = Convert.ToInt64(reader["Credit_Number"]);
                if (reader["Credit_Description"] != DBNull.Value) cashPaymentCredit.Credit_Description = Convert.ToString(reader["Credit_Description"]);

                if (reader["Cash_Confirmed"] != DBNull.Value) cashPaymentCredit.Cash_Confirmed = Convert.ToBoolean(reader["Cash_Confirmed"]);
                if (reader["Cash_Branch_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Branch_Ref = Convert.ToInt64(reader["Cash_Branch_Ref"]);
                if (reader["Cash_Year_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Year_Ref = Convert.ToInt64(reader["Cash_Year_Ref"]);
                if (reader["Cash_Department_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Department_Ref = Convert.ToInt64(reader["Cash_Department_Ref"]);
                if (reader["Cash_Term_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Term_Ref = Convert.ToInt64(reader["Cash_Term_Ref"]);
                if (reader["Cash_PaymentType_Ref"] != DBNull.Value) cashPaymentCredit.Cash_PaymentType_Ref = Convert.ToInt64(reader["Cash_PaymentType_Ref"]);
                if (reader["Cash_ChargePlace_Ref"] != DBNull.Value) cashPaymentCredit.Cash_ChargePlace_Ref = Convert.ToInt64(reader["Cash_ChargePlace_Ref"]);
                if (reader["Cash_Cash_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Cash_Ref = Convert.ToInt64(reader["Cash_Cash_Ref"]);
                if (reader["Cash_OnlinePayment_Ref"] != DBNull.Value) cashPaymentCredit.Cash_OnlinePayment_Ref = Convert.ToInt64(reader["Cash_OnlinePayment_Ref"]);
                if (reader["Cash_User_Ref"] != DBNull.Value) cashPaymentCredit.Cash_User_Ref = Convert.ToInt64(reader["Cash_User_Ref"]);
                if (reader["Cash_Customer_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Customer_Ref = Convert.ToInt64(reader["Cash_Customer_Ref"]);
                if (reader["Cash_Account_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Account_Ref = Convert.ToInt64(reader["Cash_Account_Ref"]);
                if (reader["Cash_ID"] != DBNull.Value) cashPaymentCredit.Cash_ID = Convert.ToInt64(reader["Cash_ID"]);
                if (reader["Cash_Number"] != DBNull.Value) cashPaymentCredit.Cash_Number = Convert.ToInt64(reader["Cash_Number"]);
                if (reader["Cash_DocNumber"] != DBNull.Value) cashPaymentCredit.Cash_DocNumber = Convert.ToString(reader["Cash_DocNumber"]);
                if (reader["Cash_BankName"] != DBNull.Value) cashPaymentCredit.Cash_BankName = Convert.ToString(reader["Cash_BankName"]);
                if (reader["Cash_BranchName"] != DBNull.Value) cashPaymentCredit.Cash_BranchName = Convert.ToString(reader["Cash_BranchName"]);
                if (reader["Cash_PayTo"] != DBNull.Value) cashPaymentCredit.Cash_PayTo = Convert.ToString(reader["Cash_PayTo"]);
                if (reader["Cash_For"] != DBNull.Value) cashPaymentCredit.Cash_For = Convert.ToString(reader["Cash_For"]);
                if (reader["Cash_Description"] != DBNull.Value) cashPaymentCredit.Cash_Description = Convert.ToString(reader["Cash_Description"]);
                if (reader["Cash_Barat"] != DBNull.Value) cashPaymentCredit.Cash_Barat = Convert.ToString(reader["Cash_Barat"]);
                if (reader["Cash_ChequeNumber"] != DBNull.Value) cashPaymentCredit.Cash_ChequeNumber = Convert.ToString(reader["Cash_ChequeNumber"]);
                if (reader["Cash_RefferenceNumber"] != DBNull.Value) cashPaymentCredit.Cash_RefferenceNumber = Convert.ToString(reader["Cash_RefferenceNumber"]);
                if (reader["Cash_Picture"] != DBNull.Value) cashPaymentCredit.Cash_Picture = Convert.ToString(reader["Cash_Picture"]);
                if (reader["Cash_Kind"] != DBNull.Value) cashPaymentCredit.Cash_Kind = Convert.ToByte(reader["Cash_Kind"]);
                if (reader["Cash_Type"] != DBNull.Value) cashPaymentCredit.Cash_Type = Convert.ToByte(reader["Cash_Type"]);
                if (reader["Cash_Wage"] != DBNull.Value) cashPaymentCredit.Cash_Wage = Convert.ToInt32(reader["Cash_Wage"]);
                if (reader["Cash_Coll"] != DBNull.Value) cashPaymentCredit.Cash_Coll = Convert.ToInt64(reader["Cash_Coll"]);
                if (reader["Cash_Moin"] != DBNull.Value) cashPaymentCredit.Cash_Moin = Convert.ToInt64(reader["Cash_Moin"]);
                if (reader["Cash_Joz1"] != DBNull.Value) cashPaymentCredit.Cash_Joz1 = Convert.ToInt64(reader["Cash_Joz1"]);
                if (reader["Cash_Joz2"] != DBNull.Value) cashPaymentCredit.Cash_Joz2 = Convert.ToInt64(reader["Cash_Joz2"]);
                if (reader["Cash_Joz3"] != DBNull.Value) cashPaymentCredit.Cash_Joz3 = Convert.ToInt64(reader["Cash_Joz3"]);
                if (reader["Cash_PayTo_Joz3"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz3 = Convert.ToInt64(reader["Cash_PayTo_Joz3"]);
                if (reader["Cash_PayTo_Joz4"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz4 = Convert.ToInt64(reader["Cash_PayTo_Joz4"]);
                if (reader["Cash_PayTo_Joz5"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz5 = Convert.ToInt64(reader["Cash_PayTo_Joz5"]);
                if (reader["Cash_Joz4"] != DBNull.Value) cashPaymentCredit.Cash_Joz4 = Convert.ToInt64(reader["Cash_Joz4"]);
                if (reader["Cash_Joz5"] != DBNull.Value) cashPaymentCredit.Cash_Joz5 = Convert.ToInt64(reader["Cash_Joz5"]);
                if (reader["Cash_PayTo_Coll"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Coll = Convert.ToInt64(reader["Cash_PayTo_Coll"]);
                if (reader["Cash_PayTo_Moin"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Moin = Convert.ToInt64(reader["Cash_PayTo_Moin"]);
                if (reader["Cash_PayTo_Joz1"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz1 = Convert.ToInt64(reader["Cash_PayTo_Joz1"]);
                if (reader["Cash_PayTo_Joz2"] != DBNull.Value) cashPaymentCredit.Cash_PayTo_Joz2 = Convert.ToInt64(reader["Cash_PayTo_Joz2"]);
                if (reader["Cash_Price"] != DBNull.Value) cashPaymentCredit.Cash_Price = Convert.ToDecimal(reader["Cash_Price"]);
                if (reader["Cash_RegDate"] != DBNull.Value) cashPaymentCredit.Cash_RegDate = Convert.ToDateTime(reader["Cash_RegDate"]);
                if (reader["Cash_Date"] != DBNull.Value) cashPaymentCredit.Cash_Date = Convert.ToDateTime(reader["Cash_Date"]);
                if (reader["Cash_ChequeDate"] != DBNull.Value) cashPaymentCredit.Cash_ChequeDate = Convert.ToDateTime(reader["Cash_ChequeDate"]);
                if (reader["Cash_Cancel"] != DBNull.Value) cashPaymentCredit.Cash_Cancel = Convert.ToBoolean(reader["Cash_Cancel"]);
                if (reader["Cash_Archive"] != DBNull.Value) cashPaymentCredit.Cash_Archive = Convert.ToBoolean(reader["Cash_Archive"]);

                // CashDtl_WorkBook_Ref is read only by this list reader, so the list procedure
                // must return that column while the single-record reader leaves the property null.
                if (reader["CashDtl_WorkBook_Ref"] != DBNull.Value) cashPaymentCredit.CashDtl_WorkBook_Ref = Convert.ToInt64(reader["CashDtl_WorkBook_Ref"]);

                if (reader["Customer_FName"] != DBNull.Value) cashPaymentCredit.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                if (reader["Customer_LName"] != DBNull.Value) cashPaymentCredit.Customer_LName = Convert.ToString(reader["Customer_LName"]);
                if (reader["Customer_LFName"] != DBNull.Value) cashPaymentCredit.Customer_LFName = Convert.ToString(reader["Customer_LFName"]);
                if (reader["Customer_LLName"] != DBNull.Value) cashPaymentCredit.Customer_LLName = Convert.ToString(reader["Customer_LLName"]);
                if (reader["Customer_NCode"] != DBNull.Value) cashPaymentCredit.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
                if (reader["Customer_Picture"] != DBNull.Value) cashPaymentCredit.Customer_Picture = Convert.ToString(reader["Customer_Picture"]);

                if (reader["Account_Name"] != DBNull.Value) cashPaymentCredit.Account_Name = Convert.ToString(reader["Account_Name"]);

                if (reader["ChargePlace_Name"] != DBNull.Value) cashPaymentCredit.ChargePlace_Name = Convert.ToString(reader["ChargePlace_Name"]);

                if (reader["Department_Name"] != DBNull.Value) cashPaymentCredit.Department_Name = Convert.ToString(reader["Department_Name"]);

                if (reader["Term_Name"] != DBNull.Value) cashPaymentCredit.Term_Name = Convert.ToString(reader["Term_Name"]);

                if (reader["PaymentType_Name"] != DBNull.Value) cashPaymentCredit.PaymentType_Name = Convert.ToString(reader["PaymentType_Name"]);
                if (reader["PaymentType_Type"] != DBNull.Value) cashPaymentCredit.PaymentType_Type = Convert.ToByte(reader["PaymentType_Type"]);

                if (reader["User_Fname"] != DBNull.Value) cashPaymentCredit.User_Fname = Convert.ToString(reader["User_Fname"]);
                if (reader["User_LName"] != DBNull.Value) cashPaymentCredit.User_LName = Convert.ToString(reader["User_LName"]);

                // The two user relation IDs are read only here, so they are populated only when
                // records come from this method.
                if (reader["UserAccountRel_ID"] != DBNull.Value) cashPaymentCredit.UserAccountRel_ID = Convert.ToInt64(reader["UserAccountRel_ID"]);
                if (reader["UserDepartmentRel_ID"] != DBNull.Value) cashPaymentCredit.UserDepartmentRel_ID = Convert.ToInt64(reader["UserDepartmentRel_ID"]);

                paymentList.Add(cashPaymentCredit);
            }
            reader.Close();
            Conn.Close();

            return paymentList;
        }
        //********************************************************
        public static DataTable SelectAllCashPaymentCreditDT(long? Payment_Customer_Ref = null, long? Payment_Branch_Ref = null, long? Payment_Cash_Ref = null, long? Payment_Registration_Ref = null, long? Payment_WaitingList_Ref = null, long? Payment_CertificateRequest_Ref = null, long? Payment_Document_Ref = null, long? Payment_PersonelPayment_Ref = null, long? Payment_ExamRegistration_Ref = null, long? Payment_PaymentDue_Ref = null, long? Cash_OnlinePayment_Ref = null, bool? Payment_IsDue = null, bool? Payment_IsReturn = null, byte? Payment_Kind = null)
        {
            // Runs the list procedure into a DataTable named after it, returning the raw columns,
            // and takes no User_ID argument.
            DataTable Data = new DataTable("SelectAllCashPaymentCredit");
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("SelectAllCashPaymentCredit", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            // Each filter below is added to the command only when it has a value, exactly as in
            // the list method.
            if (Payment_Cash_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Cash_Ref", Payment_Cash_Ref);
            if (Payment_Registration_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Registration_Ref", Payment_Registration_Ref);
            if (Payment_WaitingList_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_WaitingList_Ref", Payment_WaitingList_Ref);
            if (Payment_CertificateRequest_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_CertificateRequest_Ref", Payment_CertificateRequest_Ref);
            if (Payment_Document_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Document_Ref", Payment_Document_Ref);
            if (Payment_PersonelPayment_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_PersonelPayment_Ref", Payment_PersonelPayment_Ref);
            if (Payment_ExamRegistration_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_ExamRegistration_Ref", Payment_ExamRegistration_Ref);
            if (Payment_PaymentDue_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_PaymentDue_Ref", Payment_PaymentDue_Ref);
            if (Payment_IsDue.HasValue) Comm.Parameters.AddWithValue("@Payment_IsDue", Payment_IsDue);
            if (Payment_IsReturn.HasValue) Comm.Parameters.AddWithValue("@Payment_IsReturn", Payment_IsReturn);
            if (Payment_Kind.HasValue) Comm.Parameters.AddWithValue("@Payment_Kind", Payment_Kind);
            if (Cash_OnlinePayment_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_OnlinePayment_Ref", Cash_OnlinePayment_Ref);

            // The adapter runs the command on the connection opened next; column names and DBNull
            // values pass through to the table unchanged.
            SqlDataAdapter DA = new SqlDataAdapter(Comm);
            Conn.Open();
            DA.Fill(Data);
            Conn.Close();

            return Data;
        }
        //********************************************************
        //********************************************************
        //********************************************************
        // TotalPayment
        public static TotalPayment SelectAllCashPaymentCreditReportCount(long Branch_Company_Ref, long? Payment_Branch_Ref = null, long? Cash_Department_Ref = null, long? Cash_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Payment_Customer_Ref = null, long? CustomerBranchRel_CustomerGroup_Ref = null, string Cash_ChargePlace_Ref = null, long? Cash_Account_Ref = null, string Cash_PaymentType_Ref = null, long? Cash_User_Ref = null, long? Cash_NumberFrom = null, long? Cash_NumberTo = null, string Cash_DocNumberFrom = null, string Cash_DocNumberTo = null, DateTime? Cash_RegDateFrom = null, DateTime? Cash_RegDateTo = null, DateTime? CashDtl_DateFrom = null, DateTime? CashDtl_DateTo = null, DateTime? Payment_DateFrom = null, DateTime? Payment_DateTo = null, decimal? Payment_PriceFrom = null, decimal? Payment_PriceTo = null, DateTime? Cash_ChequeDateFrom = null, DateTime? Cash_ChequeDateTo = null, byte? Payment_Kind = null, bool? Is_Charge = null, bool? Cash_Cancel = null, long? CashDtl_WorkBook_Ref = null, bool? Class_Closed = null, string Keyword = null, bool Include_Transfer = true)
        {
            // Returns only the count and two price totals for the report filters by running the
            // count procedure; the paged report reads columns with the same three names on every
            // row, so a caller that loads a page also gets totals from that call.
            TotalPayment totalPayment = new TotalPayment();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("SelectAllCashPaymentCreditReportCount", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            // Branch_Company_Ref is the one required filter and is always sent; every other filter
            // below is added only when given.
            Comm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Payment_Branch_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Branch_Ref", Payment_Branch_Ref);
            if (Cash_Department_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) Comm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) Comm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) Comm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) Comm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Payment_Customer_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Customer_Ref", Payment_Customer_Ref);
            if (CustomerBranchRel_CustomerGroup_Ref.HasValue) Comm.Parameters.AddWithValue("@CustomerBranchRel_CustomerGroup_Ref", CustomerBranchRel_CustomerGroup_Ref);
            // Cash_ChargePlace_Ref and Cash_PaymentType_Ref are strings here, not the long
            // references the record holds, and are checked only against null, so an empty string
            // is still sent and reaches the procedure as given.
            if (Cash_ChargePlace_Ref != null) Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", Cash_ChargePlace_Ref);
            if (Cash_Account_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            if (Cash_PaymentType_Ref != null) Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);
            if (Cash_User_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_User_Ref", Cash_User_Ref);
            // Each range is split into optional From and To arguments, so giving only one bound
            // sends only that side and leaves the other out of the call.
            if (Cash_NumberFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_NumberFrom", Cash_NumberFrom);
            if (Cash_NumberTo.HasValue) Comm.Parameters.AddWithValue("@Cash_NumberTo", Cash_NumberTo);
            if (Cash_DocNumberFrom != null) Comm.Parameters.AddWithValue("@Cash_DocNumberFrom", Cash_DocNumberFrom);
            if (Cash_DocNumberTo != null) Comm.Parameters.AddWithValue("@Cash_DocNumberTo", Cash_DocNumberTo);
            if (Cash_RegDateFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_RegDateFrom", Cash_RegDateFrom);
            if (Cash_RegDateTo.HasValue) Comm.Parameters.AddWithValue("@Cash_RegDateTo", Cash_RegDateTo);
            if (CashDtl_DateFrom.HasValue) Comm.Parameters.AddWithValue("@CashDtl_DateFrom", CashDtl_DateFrom);
            if (CashDtl_DateTo.HasValue) Comm.Parameters.AddWithValue("@CashDtl_DateTo", CashDtl_DateTo);
            if (Payment_DateFrom.HasValue) Comm.Parameters.AddWithValue("@Payment_DateFrom", Payment_DateFrom);
            if (Payment_DateTo.HasValue) Comm.Parameters.AddWithValue("@Payment_DateTo", Payment_DateTo);
            if (Payment_PriceFrom.HasValue) Comm.Parameters.AddWithValue("@Payment_PriceFrom", Payment_PriceFrom);
            if (Payment_PriceTo.HasValue) Comm.Parameters.AddWithValue("@Payment_PriceTo", Payment_PriceTo);
            if (Cash_ChequeDateFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_ChequeDateFrom", Cash_ChequeDateFrom);
            if (Cash_ChequeDateTo.HasValue) Comm.Parameters.AddWithValue("@Cash_ChequeDateTo", Cash_ChequeDateTo);
            if (Payment_Kind.HasValue) Comm.Parameters.AddWithValue("@Payment_Kind", Payment_Kind);
            if (Is_Charge.HasValue) Comm.Parameters.AddWithValue("@Is_Charge", Is_Charge);
            if (Cash_Cancel.HasValue) Comm.Parameters.AddWithValue("@Cash_Cancel", Cash_Cancel);
            if (CashDtl_WorkBook_Ref.HasValue) Comm.Parameters.AddWithValue("@CashDtl_WorkBook_Ref", CashDtl_WorkBook_Ref);
            if (Class_Closed.HasValue) Comm.Parameters.AddWithValue("@Class_Closed", Class_Closed);
            // Keyword is checked only against null, so an empty or blank string is still sent.
            if (Keyword != null) Comm.Parameters.AddWithValue("@Keyword", Keyword);
            // Include_Transfer is a plain bool defaulting to true and is always sent, so a caller
            // has to pass false explicitly to change it.
            Comm.Parameters.AddWithValue("@Include_Transfer", Include_Transfer);

            Conn.Open();
            SqlDataReader reader = Comm.ExecuteReader();

            // Only the first row is read; if the procedure returns none, the TotalPayment is
            // returned as constructed.
            if (reader.Read())
            {
                // TotalCount is read with Convert.ToInt32, so a count beyond the int range would
                // throw OverflowException; the two price totals are converted to decimal.
                if (reader["TotalCount"] != DBNull.Value) totalPayment.TotalCount = Convert.ToInt32(reader["TotalCount"]);
                if (reader["TotalKind0Price"] != DBNull.Value) totalPayment.TotalKind0Price = Convert.ToDecimal(reader["TotalKind0Price"]);
                if (reader["TotalKind1Price"] != DBNull.Value) totalPayment.TotalKind1Price = Convert.ToDecimal(reader["TotalKind1Price"]);
            }
            reader.Close();
            Conn.Close();

            return totalPayment;
        }
        //********************************************************
        public static List<CashPaymentCredit> SelectAllCashPaymentCreditReport(int PageNo, int RowCount, ref TotalPayment total, long Branch_Company_Ref, long? Payment_Branch_Ref = null, long? Cash_Department_Ref = null, long? Cash_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Payment_Customer_Ref = null, long? CustomerBranchRel_CustomerGroup_Ref = null, string Cash_ChargePlace_Ref = null, long? Cash_Account_Ref = null, string Cash_PaymentType_Ref = null, long? Cash_User_Ref = null, long? Cash_NumberFrom = null, long? Cash_NumberTo = null, string Cash_DocNumberFrom = null, string Cash_DocNumberTo = null, DateTime? Cash_RegDateFrom = null, DateTime? Cash_RegDateTo = null, DateTime? CashDtl_DateFrom = null, DateTime? CashDtl_DateTo = null, DateTime? Payment_DateFrom = null, DateTime? Payment_DateTo = null, decimal? Payment_PriceFrom = null, decimal? Payment_PriceTo = null, DateTime? Cash_ChequeDateFrom = null, DateTime? Cash_ChequeDateTo = null, byte? Payment_Kind = null, bool? Is_Charge = null, bool? Cash_Cancel = null, long? CashDtl_WorkBook_Ref = null, bool? Class_Closed = null, string Keyword = null, bool Include_Transfer = true)
        {
            // Returns one page of report rows and writes the report totals into total. PageNo and
            // RowCount go straight to the procedure, which does the paging, and the filters are
            // sent the same way as in the count method.
            List<CashPaymentCredit> paymentList = new List<CashPaymentCredit>();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("SelectAllCashPaymentCreditReport", Conn);
            Comm.CommandType = CommandType.StoredProcedure;
            // A CommandTimeout of 0 removes the time limit, so a slow report waits for the server
            // instead of failing after the SqlCommand default of 30 seconds.
            Comm.CommandTimeout = 0;

            Comm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Payment_Branch_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Branch_Ref", Payment_Branch_Ref);
            if (Cash_Department_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) Comm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) Comm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) Comm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) Comm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Payment_Customer_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Customer_Ref", Payment_Customer_Ref);
            if (CustomerBranchRel_CustomerGroup_Ref.HasValue) Comm.Parameters.AddWithValue("@CustomerBranchRel_CustomerGroup_Ref", CustomerBranchRel_CustomerGroup_Ref);
            if (Cash_ChargePlace_Ref != null) Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", Cash_ChargePlace_Ref);
            if (Cash_Account_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            if (Cash_PaymentType_Ref != null) Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);
            if (Cash_User_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_User_Ref", Cash_User_Ref);
            if (Cash_NumberFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_NumberFrom", Cash_NumberFrom);
            if (Cash_NumberTo.HasValue) Comm.Parameters.AddWithValue("@Cash_NumberTo", Cash_NumberTo);
            if (Cash_DocNumberFrom != null) Comm.Parameters.AddWithValue("@Cash_DocNumberFrom", Cash_DocNumberFrom);
            if (Cash_DocNumberTo != null) Comm.Parameters.AddWithValue("@Cash_DocNumberTo", Cash_DocNumberTo);
            if (Cash_RegDateFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_RegDateFrom", Cash_RegDateFrom);
            if (Cash_RegDateTo.HasValue) Comm.Parameters.AddWithValue("@Cash_RegDateTo", Cash_RegDateTo);
            if (CashDtl_DateFrom.HasValue) Comm.Parameters.AddWithValue("@CashDtl_DateFrom", CashDtl_DateFrom);
            if (CashDtl_DateTo.HasValue) Comm.Parameters.AddWithValue("@CashDtl_DateTo", CashDtl_DateTo);
            if (Payment_DateFrom.HasValue) Comm.Parameters.AddWithValue("@Payment_DateFrom", Payment_DateFrom);
            if (Payment_DateTo.HasValue) Comm.Parameters.AddWithValue("@Payment_DateTo", Payment_DateTo);
            if (Payment_PriceFrom.HasValue) Comm.Parameters.AddWithValue("@Payment_PriceFrom", Payment_PriceFrom);
            if (Payment_PriceTo.HasValue) Comm.Parameters.AddWithValue("@Payment_PriceTo", Payment_PriceTo);
            if (Cash_ChequeDateFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_ChequeDateFrom", Cash_ChequeDateFrom);
            if (Cash_ChequeDateTo.HasValue) Comm.Parameters.AddWithValue("@Cash_ChequeDateTo", Cash_ChequeDateTo);
            if (Payment_Kind.HasValue) Comm.Parameters.AddWithValue("@Payment_Kind", Payment_Kind);
            if (Is_Charge.HasValue) Comm.Parameters.AddWithValue("@Is_Charge", Is_Charge);
            if (Cash_Cancel.HasValue) Comm.Parameters.AddWithValue("@Cash_Cancel", Cash_Cancel);
            if (CashDtl_WorkBook_Ref.HasValue) Comm.Parameters.AddWithValue("@CashDtl_WorkBook_Ref", CashDtl_WorkBook_Ref);
            if (Class_Closed.HasValue) Comm.Parameters.AddWithValue("@Class_Closed", Class_Closed);
            if (Keyword != null) Comm.Parameters.AddWithValue("@Keyword", Keyword);
            Comm.Parameters.AddWithValue("@Include_Transfer", Include_Transfer);

            // PageNo and RowCount are passed without any checks, so zero or negative values reach
            // the procedure unchanged.
            Comm.Parameters.AddWithValue("@PageNo", PageNo);
            Comm.Parameters.AddWithValue("@RowCount", RowCount);

            Conn.Open();
            SqlDataReader reader = Comm.ExecuteReader();

            while (reader.Read())
            {
                CashPaymentCredit cashPaymentCredit = new CashPaymentCredit();
                
                // This reader copies a narrower set of columns: among the Payment_ members only
                // price, date and kind are read, so the payment IDs, references and flags stay
                // null, 0 or false on report rows.
                if (reader["Payment_Price"] != DBNull.Value) cashPaymentCredit.Payment_Price = Convert.ToDecimal(reader["Payment_Price"]);
                if (reader["Payment_Date"] != DBNull.Value) cashPaymentCredit.Payment_Date = Convert.ToDateTime(reader["Payment_Date"]);
                if (reader["Payment_Kind"] != DBNull.Value) cashPaymentCredit.Payment_Kind = Convert.ToByte(reader["Payment_Kind"]);

                if (reader["Credit_Price"] != DBNull.Value) cashPaymentCredit.Credit_Price = Convert.ToDecimal(reader["Credit_Price"]);
                if (reader["Credit_Date"] != DBNull.Value) cashPaymentCredit.Credit_Date = Convert.ToDateTime(reader["Credit_Date"]);

                if (reader["Credit_ID"] != DBNull.Value) cashPaymentCredit.Credit_ID = Convert.ToInt64(reader["Credit_ID"]);
                if (reader["Credit_Branch_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Branch_Ref = Convert.ToInt64(reader["Credit_Branch_Ref"]);
                if (reader["Credit_Customer_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Customer_Ref = Convert.ToInt64(reader["Credit_Customer_Ref"]);
                if (reader["Credit_Cash_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Cash_Ref = Convert.ToInt64(reader["Credit_Cash_Ref"]);
                if (reader["Credit_Department_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Department_Ref = Convert.ToInt64(reader["Credit_Department_Ref"]);
                if (reader["Credit_Term_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Term_Ref = Convert.ToInt64(reader["Credit_Term_Ref"]);
                if (reader["Credit_Year_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Year_Ref = Convert.ToInt64(reader["Credit_Year_Ref"]);
                if (reader["Credit_User_Ref"] != DBNull.Value) cashPaymentCredit.Credit_User_Ref = Convert.ToInt64(reader["Credit_User_Ref"]);
                if (reader["Credit_ChargePlace_Ref"] != DBNull.Value) cashPaymentCredit.Credit_ChargePlace_Ref = Convert.ToInt64(reader["Credit_ChargePlace_Ref"]);
                if (reader["Credit_Credit_Ref"] != DBNull.Value) cashPaymentCredit.Credit_Credit_Ref = Convert.ToInt64(reader["Credit_Credit_Ref"]);
                if (reader["Credit_Number"] != DBNull.Value) cashPaymentCredit.Credit_Number = Convert.ToInt64(reader["Credit_Number"]);
                if (reader["Credit_Description"] != DBNull.Value) cashPaymentCredit.Credit_Description = Convert.ToString(reader["Credit_Description"]);

                // The cash block here skips Cash_Wage, Cash_Coll, Cash_Moin and the Joz and PayTo_
                // references, which the other two readers fill, so those stay null on report rows.
                if (reader["Cash_Confirmed"] != DBNull.Value) cashPaymentCredit.Cash_Confirmed = Convert.ToBoolean(reader["Cash_Confirmed"]);
                if (reader["Cash_Branch_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Branch_Ref = Convert.ToInt64(reader["Cash_Branch_Ref"]);
                if (reader["Cash_Year_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Year_Ref = Convert.ToInt64(reader["Cash_Year_Ref"]);
                if (reader["Cash_Department_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Department_Ref = Convert.ToInt64(reader["Cash_Department_Ref"]);
                if (reader["Cash_Term_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Term_Ref = Convert.ToInt64(reader["Cash_Term_Ref"]);
                if (reader["Cash_PaymentType_Ref"] != DBNull.Value) cashPaymentCredit.Cash_PaymentType_Ref = Convert.ToInt64(reader["Cash_PaymentType_Ref"]);
                if (reader["Cash_ChargePlace_Ref"] != DBNull.Value) cashPaymentCredit.Cash_ChargePlace_Ref = Convert.ToInt64(reader["Cash_ChargePlace_Ref"]);
                if (reader["Cash_Cash_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Cash_Ref = Convert.ToInt64(reader["Cash_Cash_Ref"]);
                if (reader["Cash_OnlinePayment_Ref"] != DBNull.Value) cashPaymentCredit.Cash_OnlinePayment_Ref = Convert.ToInt64(reader["Cash_OnlinePayment_Ref"]);
                if (reader["Cash_User_Ref"] != DBNull.Value) cashPaymentCredit.Cash_User_Ref = Convert.ToInt64(reader["Cash_User_Ref"]);
                if (reader["Cash_Customer_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Customer_Ref = Convert.ToInt64(reader["Cash_Customer_Ref"]);
                if (reader["Cash_Account_Ref"] != DBNull.Value) cashPaymentCredit.Cash_Account_Ref = Convert.ToInt64(reader["Cash_Account_Ref"]);
                if (reader["Cash_ID"] != DBNull.Value) cashPaymentCredit.Cash_ID = Convert.ToInt64(reader["Cash_ID"]);
                if (reader["Cash_Number"] != DBNull.Value) cashPaymentCredit.Cash_Number = Convert.ToInt64(reader["Cash_Number"]);
                if (reader["Cash_DocNumber"] != DBNull.Value) cashPaymentCredit.Cash_DocNumber = Convert.ToString(reader["Cash_DocNumber"]);
                if (reader["Cash_BankName"] != DBNull.Value) cashPaymentCredit.Cash_BankName = Convert.ToString(reader["Cash_BankName"]);
                if (reader["Cash_BranchName"] != DBNull.Value) cashPaymentCredit.Cash_BranchName = Convert.ToString(reader["Cash_BranchName"]);
                if (reader["Cash_PayTo"] != DBNull.Value) cashPaymentCredit.Cash_PayTo = Convert.ToString(reader["Cash_PayTo"]);
                if (reader["Cash_For"] != DBNull.Value) cashPaymentCredit.Cash_For = Convert.ToString(reader["Cash_For"]);
                if (reader["Cash_Description"] != DBNull.Value) cashPaymentCredit.Cash_Description = Convert.ToString(reader["Cash_Description"]);
                if (reader["Cash_Barat"] != DBNull.Value) cashPaymentCredit.Cash_Barat = Convert.ToString(reader["Cash_Barat"]);
                if (reader["Cash_ChequeNumber"] != DBNull.Value) cashPaymentCredit.Cash_ChequeNumber = Convert.ToString(reader["Cash_ChequeNumber"]);
                if (reader["Cash_RefferenceNumber"] != DBNull.Value) cashPaymentCredit.Cash_RefferenceNumber = Convert.ToString(reader["Cash_RefferenceNumber"]);
                if (reader["Cash_Picture"] != DBNull.Value) cashPaymentCredit.Cash_Picture = Convert.ToString(reader["Cash_Picture"]);
                if (reader["Cash_Kind"] != DBNull.Value) cashPaymentCredit.Cash_Kind = Convert.ToByte(reader["Cash_Kind"]);
                if (reader["Cash_Type"] != DBNull.Value) cashPaymentCredit.Cash_Type = Convert.ToByte(reader["Cash_Type"]);
                if (reader["Cash_Price"] != DBNull.Value) cashPaymentCredit.Cash_Price = Convert.ToDecimal(reader["Cash_Price"]);
                if (reader["Cash_RegDate"] != DBNull.Value) cashPaymentCredit.Cash_RegDate = Convert.ToDateTime(reader["Cash_RegDate"]);
                if (reader["Cash_Date"] != DBNull.Value) cashPaymentCredit.Cash_Date = Convert.ToDateTime(reader["Cash_Date"]);
                if (reader["Cash_ChequeDate"] != DBNull.Value) cashPaymentCredit.Cash_ChequeDate = Convert.ToDateTime(reader["Cash_ChequeDate"]);
                if (reader["Cash_Cancel"] != DBNull.Value) cashPaymentCredit.Cash_Cancel = Convert.ToBoolean(reader["Cash_Cancel"]);
                if (reader["Cash_Archive"] != DBNull.Value) cashPaymentCredit.Cash_Archive = Convert.ToBoolean(reader["Cash_Archive"]);

                if (reader["Customer_FName"] != DBNull.Value) cashPaymentCredit.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                if (reader["Customer_LName"] != DBNull.Value) cashPaymentCredit.Customer_LName = Convert.ToString(reader["Customer_LName"]);
                if (reader["Customer_LFName"] != DBNull.Value) cashPaymentCredit.Customer_LFName = Convert.ToString(reader["Customer_LFName"]);
                if (reader["Customer_LLName"] != DBNull.Value) cashPaymentCredit.Customer_LLName = Convert.ToString(reader["Customer_LLName"]);
                if (reader["Customer_NCode"] != DBNull.Value) cashPaymentCredit.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
                if (reader["Customer_Picture"] != DBNull.Value) cashPaymentCredit.Customer_Picture = Convert.ToString(reader["Customer_Picture"]);

                if (reader["Account_Name"] != DBNull.Value) cashPaymentCredit.Account_Name = Convert.ToString(reader["Account_Name"]);

                if (reader["ChargePlace_Name"] != DBNull.Value) cashPaymentCredit.ChargePlace_Name = Convert.ToString(reader["ChargePlace_Name"]);

                if (reader["Department_Name"] != DBNull.Value) cashPaymentCredit.Department_Name = Convert.ToString(reader["Department_Name"]);

                if (reader["Term_Name"] != DBNull.Value) cashPaymentCredit.Term_Name = Convert.ToString(reader["Term_Name"]);

                // Term_LName, Branch_Name, Branch_LName and Course_Name below are read only by
                // this report reader.
                if (reader["Term_LName"] != DBNull.Value) cashPaymentCredit.Term_LName = Convert.ToString(reader["Term_LName"]);

                if (reader["Branch_Name"] != DBNull.Value) cashPaymentCredit.Branch_Name = Convert.ToString(reader["Branch_Name"]);

                if (reader["Branch_LName"] != DBNull.Value) cashPaymentCredit.Branch_LName = Convert.ToString(reader["Branch_LName"]);

                if (reader["PaymentType_Name"] != DBNull.Value) cashPaymentCredit.PaymentType_Name = Convert.ToString(reader["PaymentType_Name"]);
                if (reader["PaymentType_Type"] != DBNull.Value) cashPaymentCredit.PaymentType_Type = Convert.ToByte(reader["PaymentType_Type"]);

                if (reader["User_Fname"] != DBNull.Value) cashPaymentCredit.User_Fname = Convert.ToString(reader["User_Fname"]);
                if (reader["User_LName"] != DBNull.Value) cashPaymentCredit.User_LName = Convert.ToString(reader["User_LName"]);

                if (reader["Course_Name"] != DBNull.Value) cashPaymentCredit.Course_Name = Convert.ToString(reader["Course_Name"]);

                // The totals are copied from every row into the same total object, so after the
                // loop it holds the last row's values; for example, three rows each carrying
                // TotalCount 57 leave total.TotalCount at 57. With an empty page nothing is
                // written and total keeps whatever the caller passed in.
                if (reader["TotalCount"] != DBNull.Value) total.TotalCount = Convert.ToInt32(reader["TotalCount"]);
                if (reader["TotalKind0Price"] != DBNull.Value) total.TotalKind0Price = Convert.ToDecimal(reader["TotalKind0Price"]);
                if (reader["TotalKind1Price"] != DBNull.Value) total.TotalKind1Price = Convert.ToDecimal(reader["TotalKind1Price"]);

                paymentList.Add(cashPaymentCredit);
            }

            reader.Close();
            Conn.Close();

            return paymentList;
        }
        //********************************************************
        public static DataTable SelectAllCashPaymentCreditReportDT(long Branch_Company_Ref, long? Payment_Branch_Ref = null, long? Cash_Department_Ref = null, long? Cash_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Payment_Customer_Ref = null, long? CustomerBranchRel_CustomerGroup_Ref = null, string Cash_ChargePlace_Ref = null, long? Cash_Account_Ref = null, string Cash_PaymentType_Ref = null, long? Cash_User_Ref = null, long? Cash_NumberFrom = null, long? Cash_NumberTo = null, string Cash_DocNumberFrom = null, string Cash_DocNumberTo = null, DateTime? Cash_RegDateFrom = null, DateTime? Cash_RegDateTo = null, DateTime? CashDtl_DateFrom = null, DateTime? CashDtl_DateTo = null, DateTime? Payment_DateFrom = null, DateTime? Payment_DateTo = null, decimal? Payment_PriceFrom = null, decimal? Payment_PriceTo = null, DateTime? Cash_ChequeDateFrom = null, DateTime? Cash_ChequeDateTo = null, byte? Payment_Kind = null, bool? Is_Charge = null, bool? Cash_Cancel = null, long? CashDtl_WorkBook_Ref = null, bool? Class_Closed = null, string Keyword = null, bool Include_Transfer = true)
        {
            // Builds the whole report as a DataTable by calling the paged procedure for a single
            // page large enough to hold every row. It doesn't set CommandTimeout, so the 30-second
            // default applies here, unlike the paged list.
            DataTable Data = new DataTable("SelectAllCashPaymentCreditReport");
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Comm = new SqlCommand("SelectAllCashPaymentCreditReport", Conn);
            Comm.CommandType = CommandType.StoredProcedure;

            Comm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Payment_Branch_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Branch_Ref", Payment_Branch_Ref);
            if (Cash_Department_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) Comm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) Comm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) Comm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) Comm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Payment_Customer_Ref.HasValue) Comm.Parameters.AddWithValue("@Payment_Customer_Ref", Payment_Customer_Ref);
            if (CustomerBranchRel_CustomerGroup_Ref.HasValue) Comm.Parameters.AddWithValue("@CustomerBranchRel_CustomerGroup_Ref", CustomerBranchRel_CustomerGroup_Ref);
            if (Cash_ChargePlace_Ref != null) Comm.Parameters.AddWithValue("@Cash_ChargePlace_Ref", Cash_ChargePlace_Ref);
            if (Cash_Account_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            if (Cash_PaymentType_Ref != null) Comm.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);
            if (Cash_User_Ref.HasValue) Comm.Parameters.AddWithValue("@Cash_User_Ref", Cash_User_Ref);
            if (Cash_NumberFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_NumberFrom", Cash_NumberFrom);
            if (Cash_NumberTo.HasValue) Comm.Parameters.AddWithValue("@Cash_NumberTo", Cash_NumberTo);
            if (Cash_DocNumberFrom != null) Comm.Parameters.AddWithValue("@Cash_DocNumberFrom", Cash_DocNumberFrom);
            if (Cash_DocNumberTo != null) Comm.Parameters.AddWithValue("@Cash_DocNumberTo", Cash_DocNumberTo);
            if (Cash_RegDateFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_RegDateFrom", Cash_RegDateFrom);
            if (Cash_RegDateTo.HasValue) Comm.Parameters.AddWithValue("@Cash_RegDateTo", Cash_RegDateTo);
            if (CashDtl_DateFrom.HasValue) Comm.Parameters.AddWithValue("@CashDtl_DateFrom", CashDtl_DateFrom);
            if (CashDtl_DateTo.HasValue) Comm.Parameters.AddWithValue("@CashDtl_DateTo", CashDtl_DateTo);
            if (Payment_DateFrom.HasValue) Comm.Parameters.AddWithValue("@Payment_DateFrom", Payment_DateFrom);
            if (Payment_DateTo.HasValue) Comm.Parameters.AddWithValue("@Payment_DateTo", Payment_DateTo);
            if (Payment_PriceFrom.HasValue) Comm.Parameters.AddWithValue("@Payment_PriceFrom", Payment_PriceFrom);
            if (Payment_PriceTo.HasValue) Comm.Parameters.AddWithValue("@Payment_PriceTo", Payment_PriceTo);
            if (Cash_ChequeDateFrom.HasValue) Comm.Parameters.AddWithValue("@Cash_ChequeDateFrom", Cash_ChequeDateFrom);
            if (Cash_ChequeDateTo.HasValue) Comm.Parameters.AddWithValue("@Cash_ChequeDateTo", Cash_ChequeDateTo);
            if (Payment_Kind.HasValue) Comm.Parameters.AddWithValue("@Payment_Kind", Payment_Kind);
            if (Is_Charge.HasValue) Comm.Parameters.AddWithValue("@Is_Charge", Is_Charge);
            if (Cash_Cancel.HasValue) Comm.Parameters.AddWithValue("@Cash_Cancel", Cash_Cancel);
            if (CashDtl_WorkBook_Ref.HasValue) Comm.Parameters.AddWithValue("@CashDtl_WorkBook_Ref", CashDtl_WorkBook_Ref);
            if (Class_Closed.HasValue) Comm.Parameters.AddWithValue("@Class_Closed", Class_Closed);
            if (Keyword != null) Comm.Parameters.AddWithValue("@Keyword", Keyword);
            Comm.Parameters.AddWithValue("@Include_Transfer", Include_Transfer);

            // Page 1 with int.MaxValue rows (2,147,483,647) asks the procedure for every matching
            // row in one page, and the total columns appear on each row of the resulting table.
            Comm.Parameters.AddWithValue("@PageNo", 1);
            Comm.Parameters.AddWithValue("@RowCount", int.MaxValue);

            // The adapter fills the table with every returned column under its result-set name;
            // nothing is mapped to CashPaymentCredit members.
            SqlDataAdapter DA = new SqlDataAdapter(Comm);
            Conn.Open();
            DA.Fill(Data);
            Conn.Close();

            return Data;
        }
        //********************************************************
        //********************************************************
        //********************************************************
        public static void SendSms(long? cashId = null, long? creditId = null)
        {
            // Builds a receipt message for a saved cash or credit entry and texts it to the
            // customer; each insert passes one of the two IDs. All the work is inside one try
            // block, so an error at any step stops the remaining steps and nothing reaches the
            // caller.
            try
            {
            // The record is reloaded from the database rather than taken from the caller's object,
            // so the message shows the stored values, including joined names such as
            // PaymentType_Name.
            CashPaymentCredit cashPaymentCredit = SelectCashPaymentCredit(Cash_ID: cashId, Credit_ID: creditId);

            // For a cash entry Cash_Branch_Ref is used; for a credit entry it is null and ?? falls
            // back to Credit_Branch_Ref. If both are null, as on the empty object returned when no
            // row matched, .Value throws InvalidOperationException and the catch ends the method.
            long branchId = (cashPaymentCredit.Cash_Branch_Ref ?? cashPaymentCredit.Credit_Branch_Ref).Value;
            // The customer is chosen with the same cash-then-credit fallback and the same
            // exception when both references are null.
            long customerId = (cashPaymentCredit.Cash_Customer_Ref ?? cashPaymentCredit.Credit_Customer_Ref).Value;

            // First() throws if the customer has no record in this branch; the catch below then
            // ends the method before any template is read, so no receipt is sent.
            var customer = BranchCustomer.SelectBranchCustomer(customerId, branchId).First();

            // Templates are looked up for this branch with the fixed arguments 1 and true. Only
            // the first template returned is used, and when there is none the method ends without
            // sending anything.
            var templates = SmsTemplate.SelectAllSmsTemplate(1, branchId, true);
            if (templates.Count > 0)
            {
                var template = templates.First();
                // ReplaceFields fills the customer fields first, with the same fixed 1; the
                // payment placeholders below are replaced afterwards in its result.
                var msg = Sms_Field.ReplaceFields(1, template.Template_Text, customer);

                // String.Replace changes every occurrence of a placeholder; a null Cash_DocNumber
                // removes it instead of throwing, which is what happens for credit records whose
                // document number column is null.
                msg = msg.Replace("[شماره سند]", cashPaymentCredit.Cash_DocNumber);
                // The cash amount is applied first. Once a placeholder is replaced it no longer
                // appears in the text, so when both prices are set the cash value wins and the
                // credit line finds nothing; for example, Cash_Price 500000 and Credit_Price 20000
                // show 500,000 under a culture that groups with commas.
                if (cashPaymentCredit.Cash_Price != null) msg = msg.Replace("[مبلغ]", cashPaymentCredit.Cash_Price.Value.ToString("N0"));
                // When only Credit_Price is set, as for a credit record whose cash columns are
                // null, this line supplies the amount in the same N0 format.
                if (cashPaymentCredit.Credit_Price != null) msg = msg.Replace("[مبلغ]", cashPaymentCredit.Credit_Price.Value.ToString("N0"));
                // Dates are converted with GlobalFunctions.PersianDate; as with the amount, the
                // cash date takes precedence when both dates are set, because the placeholder is
                // gone after the first replacement.
                if (cashPaymentCredit.Cash_Date != null) msg = msg.Replace("[تاریخ]", GlobalFunctions.PersianDate(cashPaymentCredit.Cash_Date.Value));
                if (cashPaymentCredit.Credit_Date != null) msg = msg.Replace("[تاریخ]", GlobalFunctions.PersianDate(cashPaymentCredit.Credit_Date.Value));
                // Cash_Kind 0 picks the first of the two words and any other value picks the
                // second.
                if (cashPaymentCredit.Cash_Kind != null) msg = msg.Replace("[نوع سند]", (cashPaymentCredit.Cash_Kind.Value == 0) ? "پرداخت" : "دریافت");
                // For credit, the kind word comes from the sign of Credit_Price: above 0 gives the
                // first word and 0 or less gives the second, so 150000 yields the first and
                // -150000 the second. It only takes effect when the cash line above has not
                // already replaced the placeholder.
                if (cashPaymentCredit.Credit_Price != null) msg = msg.Replace("[نوع سند]", (cashPaymentCredit.Credit_Price.Value > 0) ? "پرداخت" : "دریافت");
                // A set Cash_PaymentType_Ref selects the joined PaymentType_Name; otherwise, as
                // for credit entries, a fixed word is used. A set reference with a null name
                // removes the placeholder.
                msg = msg.Replace("[نوع دریافت و پرداخت]", (cashPaymentCredit.Cash_PaymentType_Ref != null) ? cashPaymentCredit.PaymentType_Name : "اعتباری");

                // One Sms sender is created for the branch and reused for every phone.
                var sms = new Sms(branchId);
                // All of the customer's phones are loaded, but only those flagged for SMS receive
                // the message; the same text goes to each, so two flagged phones mean two sends.
                var phones = CustomerPhone.SelectAllCustomerPhone(customerId);
                foreach (var phone in phones)
                {
                    // Any flag value other than true skips the phone.
                    if (phone.CustomerPhoneRel_Sms == true)
                    {
                        // An exception from one send jumps straight to the catch, so phones later
                        // in the list get no message.
                        sms.SendSMS(phone.CustomerPhoneRel_Phone, msg);
                    }
                }
            }
            }
            catch (Exception)
            {
                // The payment row is already saved; a text message that cannot be built or sent
                // is not reported to the caller.
            }
        }
    }
}
