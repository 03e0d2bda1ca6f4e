/*
 * Reads rows that combine a payment with its credit, cash, customer, user and personnel premium
 * detail columns from SQL Server stored procedures, using the "DefaultConnection" connection
 * string. The count method and the paged list method take the same branch, customer, department
 * and term filters, so a caller can ask for the total first and then fetch one page. The list
 * method turns each result row into one instance of this class, column by column. The DataTable
 * method runs a different procedure for a single detail ID and returns its columns untyped. No
 * state is shared between calls; each method builds its own connection and command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One instance holds one row of the SelectAllPersonelPremiumPayment result, and each property
    /// has the same name as the column it is read from. When a column is DBNull, the list method
    /// skips it, so Nullable properties stay null while value-typed ones keep their defaults: 0 for
    /// numbers, false for bools, DateTime.MinValue for dates. Strings stay null.
    /// </summary>
    public class PersonelPremiumPayment
    {
        /// <summary>
        /// Filled with Convert.ToByte, so a column value above 255 or below 0 throws
        /// OverflowException while the row is read.
        /// </summary>
        public Nullable<byte> Cash_Kind { get; set; }

        public Nullable<byte> Cash_Type { get; set; }

        /// <summary>
        /// Unlike Cash_Kind and Cash_Type this is a plain byte, so a DBNull column leaves 0, which
        /// cannot be told apart from a stored 0.
        /// </summary>
        public byte Payment_Kind { get; set; }

        public Nullable<byte> PaymentType_Type { get; set; }

        /// <summary>
        /// Day, Hour and Minute are plain ints, so each one reads as 0 when its column is DBNull.
        /// </summary>
        public int PersonelPremiumDtl_Day { get; set; }

        public int PersonelPremiumDtl_Hour { get; set; }

        public int PersonelPremiumDtl_Minute { get; set; }

        public int PremiumType_Operation { get; set; }

        /// <summary>
        /// Read with Convert.ToInt32, so a value outside the int range throws OverflowException.
        /// </summary>
        public Nullable<int> Cash_Wage { get; set; }

        public Nullable<long> Cash_Coll { get; set; }

        public Nullable<long> Cash_PayTo_Joz5 { get; set; }

        public Nullable<long> Cash_PayTo_Coll { get; set; }

        public Nullable<long> Cash_PayTo_Moin { get; set; }

        public Nullable<long> Cash_PayTo_Joz1 { get; set; }

        public Nullable<long> Cash_PayTo_Joz2 { get; set; }

        public Nullable<long> Cash_PayTo_Joz3 { get; set; }

        public Nullable<long> Cash_PayTo_Joz4 { get; set; }

        public Nullable<long> Cash_Moin { get; set; }

        public Nullable<long> Cash_Joz1 { get; set; }

        public Nullable<long> Cash_Joz2 { get; set; }

        public Nullable<long> Cash_Joz3 { get; set; }

        public Nullable<long> Cash_Joz4 { get; set; }

        public Nullable<long> Cash_Joz5 { get; set; }

        public string Cash_ChequeNumber { get; set; }

        public string Cash_RefferenceNumber { get; set; }

        /// <summary>
        /// Non-nullable, so a DBNull price becomes 0 rather than null.
        /// </summary>
        public decimal PersonelPremiumDtl_Price { get; set; }

        public Nullable<decimal> Cash_Price { get; set; }

        /// <summary>
        /// Non-nullable like Payment_Date and Payment_ID, so a row with a DBNull value in this
        /// column still yields 0 here.
        /// </summary>
        public decimal Payment_Price { get; set; }

        public Nullable<decimal> Credit_Price { get; set; }

        public Nullable<System.DateTime> PersonelPremiumDtl_FromDate { get; set; }

        public Nullable<System.DateTime> PersonelPremiumDtl_ToDate { get; set; }

        public Nullable<System.DateTime> Cash_RegDate { get; set; }

        public Nullable<System.DateTime> Cash_Date { get; set; }

        public Nullable<System.DateTime> Cash_ChequeDate { get; set; }

        /// <summary>
        /// Stays DateTime.MinValue when the column is DBNull, because DateTime cannot hold null.
        /// </summary>
        public System.DateTime Payment_Date { get; set; }

        public Nullable<System.DateTime> Credit_Date { get; set; }

        public Nullable<bool> Cash_Cancel { get; set; }

        public Nullable<bool> Cash_Archive { get; set; }

        /// <summary>
        /// False both for a stored false and for a DBNull column, since the property is a plain
        /// bool.
        /// </summary>
        public bool Payment_IsReturn { get; set; }

        public bool Payment_IsDue { get; set; }

        public long PersonelPremiumDtl_ID { get; set; }

        public long PersonelPremiumDtl_PersonelPremium_Ref { get; set; }

        public long PersonelPremiumDtl_Customer_Ref { get; set; }

        /// <summary>
        /// A plain long, unlike the other Credit_ identifiers, so a DBNull column leaves 0 here
        /// while Credit_ID stays null.
        /// </summary>
        public long Credit_Number { get; set; }

        public Nullable<long> Cash_ID { get; set; }

        public Nullable<long> Cash_Branch_Ref { get; set; }

        public Nullable<long> Cash_Year_Ref { get; set; }

        public Nullable<long> Credit_Year_Ref { get; set; }

        public Nullable<long> Credit_Department_Ref { get; set; }

        public Nullable<long> Credit_Term_Ref { get; set; }

        public Nullable<long> Credit_User_Ref { get; set; }

        public Nullable<long> Credit_Customer_Ref { get; set; }

        public Nullable<long> Credit_ChargePlace_Ref { get; set; }

        public Nullable<long> Credit_Cash_Ref { get; set; }

        public Nullable<long> Credit_Credit_Ref { get; set; }

        public string Credit_Description { get; set; }

        public Nullable<long> Payment_ExamRegistration_Ref { get; set; }

        public Nullable<long> Payment_PaymentDue_Ref { get; set; }

        public Nullable<long> Payment_PersonelPremiumDtl_Ref { get; set; }

        public Nullable<long> Payment_Credit_Ref { get; set; }

        public Nullable<long> Credit_ID { get; set; }

        public Nullable<long> Credit_Branch_Ref { get; set; }

        public Nullable<long> Payment_Cash_Ref { get; set; }

        public Nullable<long> Payment_Registration_Ref { get; set; }

        public Nullable<long> Payment_WaitingList_Ref { get; set; }

        public Nullable<long> Payment_CertificateRequest_Ref { get; set; }

        public Nullable<long> Payment_Document_Ref { get; set; }

        public Nullable<long> Payment_PersonelPayment_Ref { get; set; }

        public Nullable<long> Cash_Cash_Ref { get; set; }

        public Nullable<long> Cash_OnlinePayment_Ref { get; set; }

        public Nullable<long> Cash_Number { get; set; }

        /// <summary>
        /// Non-nullable, so a DBNull column leaves 0 instead of null.
        /// </summary>
        public long Payment_ID { get; set; }

        public long Payment_Branch_Ref { get; set; }

        public long Payment_Customer_Ref { get; set; }

        public Nullable<long> Cash_Department_Ref { get; set; }

        public Nullable<long> Cash_Term_Ref { get; set; }

        public Nullable<long> Cash_User_Ref { get; set; }

        public Nullable<long> Cash_Customer_Ref { get; set; }

        public Nullable<long> Cash_Account_Ref { get; set; }

        public Nullable<long> Cash_PaymentType_Ref { get; set; }

        public Nullable<long> Cash_ChargePlace_Ref { get; set; }

        /// <summary>
        /// Holds the CashDtl_WorkBook_Ref column, read as Int64 and left null when DBNull.
        /// </summary>
        public Nullable<long> CashDtl_WorkBook_Ref { get; set; }

        /// <summary>
        /// Kept as the raw string from the column; nothing in this class parses it into a time.
        /// </summary>
        public string PersonelPremiumDtl_BeginTime { get; set; }

        public string PersonelPremiumDtl_EndTime { get; set; }

        public string PersonelPremium_Name { get; set; }

        public string PremiumType_Name { get; set; }

        public string Cash_DocNumber { get; set; }

        public string Cash_BankName { get; set; }

        public string Cash_BranchName { get; set; }

        public string Cash_PayTo { get; set; }

        public string ChargePlace_Name { get; set; }

        public string Department_Name { get; set; }

        public string Term_Name { get; set; }

        public string User_Fname { get; set; }

        public string User_LName { get; set; }

        public string Customer_LLName { get; set; }

        public string Customer_NCode { get; set; }

        public string Customer_Picture { get; set; }

        public string CustomerBranchRel_Code { get; set; }

        public string PaymentType_Name { get; set; }

        public string Account_Name { get; set; }

        public string Cash_For { get; set; }

        public string Cash_Description { get; set; }

        public string Cash_Barat { get; set; }

        public string Cash_Picture { get; set; }

        public string Customer_FName { get; set; }

        public string Customer_LName { get; set; }

        public string Customer_LFName { get; set; }

        /// <summary>
        /// Like UserDepartmentRel_ID, this is read from its own column and stays null when that
        /// column is DBNull.
        /// </summary>
        public Nullable<long> UserAccountRel_ID { get; set; }

        public Nullable<long> UserDepartmentRel_ID { get; set; }

        /// <summary>
        /// Returns the int in the first column of the first row, or 0 when the procedure returns no
        /// rows. Each optional filter is sent only when it has a value, so an omitted filter falls
        /// back to whatever default the procedure declares. This method has no User_ID, PageNo or
        /// RowCount parameters, unlike SelectAllPersonelPremiumPayment.
        /// </summary>
        static public int SelectAllPersonelPremiumPaymentCount(long Branch_ID, Nullable<long> PersonelPremiumDtl_Customer_Ref = null, Nullable<long> Cash_Department_Ref = null, Nullable<long> Cash_Term_Ref = null)
        {
            // Starts at 0 so that an empty result set returns 0 instead of failing.
            int ResultCount = 0;
            // If no "DefaultConnection" entry exists, the indexer returns null and reading
            // ConnectionString throws NullReferenceException.
            SqlConnection Con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Com = new SqlCommand("SelectAllPersonelPremiumPaymentCount", Con);
            // With CommandType.StoredProcedure the command text is taken as the procedure name,
            // and parameters are matched by name, not by position.
            Com.CommandType = CommandType.StoredProcedure;
            Com.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // A null filter is left out rather than sent as DBNull, so the procedure must declare
            // a default for this parameter or reject the call.
            if (PersonelPremiumDtl_Customer_Ref != null)
            {
                Com.Parameters.AddWithValue("@PersonelPremiumDtl_Customer_Ref", PersonelPremiumDtl_Customer_Ref);
            }

            if (Cash_Department_Ref != null)
            {
                Com.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            }

            if (Cash_Term_Ref != null)
            {
                Com.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            }

            // The connection is opened only after every parameter is attached, right before
            // execution.
            Con.Open();
            SqlDataReader R = Com.ExecuteReader();
            if (R.Read())
            {
                // Only the first value of the first row is used. A DBNull there makes
                // Convert.ToInt32 throw InvalidCastException, and a bigint count above
                // int.MaxValue throws OverflowException.
                ResultCount = Convert.ToInt32(R[0]);
            }
            // The reader is closed before the connection it reads from.
            R.Close();
            Con.Close();
            return ResultCount;
        }

        /// <summary>
        /// Returns one page of rows as new instances. PageNo and RowCount go to the procedure
        /// unchanged, so this method applies no paging rules of its own. The optional filters work
        /// as in the count method. User_ID is an extra filter with no counterpart in the count
        /// method. Each row is copied column by column, and any DBNull column is skipped.
        /// </summary>
        static public List<PersonelPremiumPayment> SelectAllPersonelPremiumPayment(int PageNo, int RowCount, long Branch_ID, Nullable<long> PersonelPremiumDtl_Customer_Ref = null, Nullable<long> Cash_Department_Ref = null, Nullable<long> Cash_Term_Ref = null, Nullable<long> User_ID = null)
        {
            // Created before the query runs, so a result with no rows returns an empty list, never
            // null.
            List<PersonelPremiumPayment> ResultList = new List<PersonelPremiumPayment>();
            SqlConnection Con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Com = new SqlCommand("SelectAllPersonelPremiumPayment", Con);
            Com.CommandType = CommandType.StoredProcedure;
            // Branch_ID is always sent, because it is the one filter that is not optional.
            Com.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            if (PersonelPremiumDtl_Customer_Ref != null)
            {
                Com.Parameters.AddWithValue("@PersonelPremiumDtl_Customer_Ref", PersonelPremiumDtl_Customer_Ref);
            }

            if (Cash_Department_Ref != null)
            {
                Com.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            }

            if (Cash_Term_Ref != null)
            {
                Com.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            }

            // Sent only when supplied. SelectAllPersonelPremiumPaymentCount takes no such value,
            // so a caller pairing the two passes it here alone.
            if (User_ID != null)
            {
                Com.Parameters.AddWithValue("@User_ID", User_ID);
            }

            // Added after the optional filters. Their order does not matter, since stored
            // procedure parameters bind by name.
            Com.Parameters.AddWithValue("@PageNo", PageNo);
            Com.Parameters.AddWithValue("@RowCount", RowCount);
            Con.Open();
            SqlDataReader R = Com.ExecuteReader();
            // Read forward once; each Read call moves to the next row until none remain.
            while (R.Read())
            {
                // A fresh object for each row means no value can carry over from the previous row
                // when a column is DBNull.
                PersonelPremiumPayment I = new PersonelPremiumPayment();
                // Every column is checked for DBNull before conversion, because
                // Convert.ToInt64(DBNull.Value) throws InvalidCastException. Indexing by a name
                // the result set lacks throws IndexOutOfRangeException, so the procedure must
                // return every column read below.
                if (R["Payment_CertificateRequest_Ref"] != DBNull.Value)
                {
                    I.Payment_CertificateRequest_Ref = Convert.ToInt64(R["Payment_CertificateRequest_Ref"]);
                }
                if (R["Payment_Document_Ref"] != DBNull.Value)
                {
                    I.Payment_Document_Ref = Convert.ToInt64(R["Payment_Document_Ref"]);
                }
                if (R["Payment_PersonelPayment_Ref"] != DBNull.Value)
                {
                    I.Payment_PersonelPayment_Ref = Convert.ToInt64(R["Payment_PersonelPayment_Ref"]);
                }
                if (R["Payment_ExamRegistration_Ref"] != DBNull.Value)
                {
                    I.Payment_ExamRegistration_Ref = Convert.ToInt64(R["Payment_ExamRegistration_Ref"]);
                }
                if (R["Payment_PaymentDue_Ref"] != DBNull.Value)
                {
                    I.Payment_PaymentDue_Ref = Convert.ToInt64(R["Payment_PaymentDue_Ref"]);
                }
                if (R["Payment_PersonelPremiumDtl_Ref"] != DBNull.Value)
                {
                    I.Payment_PersonelPremiumDtl_Ref = Convert.ToInt64(R["Payment_PersonelPremiumDtl_Ref"]);
                }
                if (R["Payment_Credit_Ref"] != DBNull.Value)
                {
                    I.Payment_Credit_Ref = Convert.ToInt64(R["Payment_Credit_Ref"]);
                }
                // When this column is DBNull, Payment_Price keeps its default of 0.
                if (R["Payment_Price"] != DBNull.Value)
                {
                    I.Payment_Price = Convert.ToDecimal(R["Payment_Price"]);
                }
                // When this column is DBNull, Payment_Date keeps DateTime.MinValue.
                if (R["Payment_Date"] != DBNull.Value)
                {
                    I.Payment_Date = Convert.ToDateTime(R["Payment_Date"]);
                }
                if (R["Payment_ID"] != DBNull.Value)
                {
                    I.Payment_ID = Convert.ToInt64(R["Payment_ID"]);
                }
                if (R["Payment_Branch_Ref"] != DBNull.Value)
                {
                    I.Payment_Branch_Ref = Convert.ToInt64(R["Payment_Branch_Ref"]);
                }
                if (R["Payment_Customer_Ref"] != DBNull.Value)
                {
                    I.Payment_Customer_Ref = Convert.ToInt64(R["Payment_Customer_Ref"]);
                }
                if (R["Payment_Cash_Ref"] != DBNull.Value)
                {
                    I.Payment_Cash_Ref = Convert.ToInt64(R["Payment_Cash_Ref"]);
                }
                if (R["Payment_Registration_Ref"] != DBNull.Value)
                {
                    I.Payment_Registration_Ref = Convert.ToInt64(R["Payment_Registration_Ref"]);
                }
                if (R["Payment_WaitingList_Ref"] != DBNull.Value)
                {
                    I.Payment_WaitingList_Ref = Convert.ToInt64(R["Payment_WaitingList_Ref"]);
                }
                // Payment_IsReturn and Payment_IsDue stay false when their columns are DBNull.
                if (R["Payment_IsReturn"] != DBNull.Value)
                {
                    I.Payment_IsReturn = Convert.ToBoolean(R["Payment_IsReturn"]);
                }
                if (R["Payment_IsDue"] != DBNull.Value)
                {
                    I.Payment_IsDue = Convert.ToBoolean(R["Payment_IsDue"]);
                }
                // Convert.ToByte throws OverflowException for values outside 0 to 255. A tinyint
                // column always fits.
                if (R["Payment_Kind"] != DBNull.Value)
                {
                    I.Payment_Kind = Convert.ToByte(R["Payment_Kind"]);
                }
                if (R["Credit_Price"] != DBNull.Value)
                {
                    I.Credit_Price = Convert.ToDecimal(R["Credit_Price"]);
                }
                if (R["Credit_Date"] != DBNull.Value)
                {
                    I.Credit_Date = Convert.ToDateTime(R["Credit_Date"]);
                }
                // When the row has no credit values, Credit_ID and the other Nullable credit
                // fields stay null.
                if (R["Credit_ID"] != DBNull.Value)
                {
                    I.Credit_ID = Convert.ToInt64(R["Credit_ID"]);
                }
                if (R["Credit_Branch_Ref"] != DBNull.Value)
                {
                    I.Credit_Branch_Ref = Convert.ToInt64(R["Credit_Branch_Ref"]);
                }
                if (R["Credit_Customer_Ref"] != DBNull.Value)
                {
                    I.Credit_Customer_Ref = Convert.ToInt64(R["Credit_Customer_Ref"]);
                }
                if (R["Credit_Cash_Ref"] != DBNull.Value)
                {
                    I.Credit_Cash_Ref = Convert.ToInt64(R["Credit_Cash_Ref"]);
                }
                if (R["Credit_Department_Ref"] != DBNull.Value)
                {
                    I.Credit_Department_Ref = Convert.ToInt64(R["Credit_Department_Ref"]);
                }
                if (R["Credit_Term_Ref"] != DBNull.Value)
                {
                    I.Credit_Term_Ref = Convert.ToInt64(R["Credit_Term_Ref"]);
                }
                if (R["Credit_Year_Ref"] != DBNull.Value)
                {
                    I.Credit_Year_Ref = Convert.ToInt64(R["Credit_Year_Ref"]);
                }
                if (R["Credit_User_Ref"] != DBNull.Value)
                {
                    I.Credit_User_Ref = Convert.ToInt64(R["Credit_User_Ref"]);
                }
                if (R["Credit_ChargePlace_Ref"] != DBNull.Value)
                {
                    I.Credit_ChargePlace_Ref = Convert.ToInt64(R["Credit_ChargePlace_Ref"]);
                }
                if (R["Credit_Credit_Ref"] != DBNull.Value)
                {
                    I.Credit_Credit_Ref = Convert.ToInt64(R["Credit_Credit_Ref"]);
                }
                // Credit_Number is a plain long, so a DBNull column here leaves 0 even though the
                // other credit fields are null.
                if (R["Credit_Number"] != DBNull.Value)
                {
                    I.Credit_Number = Convert.ToInt64(R["Credit_Number"]);
                }
                // Convert.ToString runs only on non-null values here; a DBNull column leaves the
                // property null, not an empty string.
                if (R["Credit_Description"] != DBNull.Value)
                {
                    I.Credit_Description = Convert.ToString(R["Credit_Description"]);
                }
                if (R["Cash_Branch_Ref"] != DBNull.Value)
                {
                    I.Cash_Branch_Ref = Convert.ToInt64(R["Cash_Branch_Ref"]);
                }
                if (R["Cash_Year_Ref"] != DBNull.Value)
                {
                    I.Cash_Year_Ref = Convert.ToInt64(R["Cash_Year_Ref"]);
                }
                if (R["Cash_Department_Ref"] != DBNull.Value)
                {
                    I.Cash_Department_Ref = Convert.ToInt64(R["Cash_Department_Ref"]);
                }
                if (R["Cash_Term_Ref"] != DBNull.Value)
                {
                    I.Cash_Term_Ref = Convert.ToInt64(R["Cash_Term_Ref"]);
                }
                if (R["Cash_PaymentType_Ref"] != DBNull.Value)
                {
                    I.Cash_PaymentType_Ref = Convert.ToInt64(R["Cash_PaymentType_Ref"]);
                }
                if (R["Cash_ChargePlace_Ref"] != DBNull.Value)
                {
                    I.Cash_ChargePlace_Ref = Convert.ToInt64(R["Cash_ChargePlace_Ref"]);
                }
                if (R["Cash_Cash_Ref"] != DBNull.Value)
                {
                    I.Cash_Cash_Ref = Convert.ToInt64(R["Cash_Cash_Ref"]);
                }
                if (R["Cash_OnlinePayment_Ref"] != DBNull.Value)
                {
                    I.Cash_OnlinePayment_Ref = Convert.ToInt64(R["Cash_OnlinePayment_Ref"]);
                }
                if (R["Cash_User_Ref"] != DBNull.Value)
                {
                    I.Cash_User_Ref = Convert.ToInt64(R["Cash_User_Ref"]);
                }
                if (R["Cash_Customer_Ref"] != DBNull.Value)
                {
                    I.Cash_Customer_Ref = Convert.ToInt64(R["Cash_Customer_Ref"]);
                }
                if (R["Cash_Account_Ref"] != DBNull.Value)
                {
                    I.Cash_Account_Ref = Convert.ToInt64(R["Cash_Account_Ref"]);
                }
                // Cash_ID and the other Nullable cash identifiers are read as Int64 and stay null
                // when DBNull.
                if (R["Cash_ID"] != DBNull.Value)
                {
                    I.Cash_ID = Convert.ToInt64(R["Cash_ID"]);
                }
                if (R["Cash_Number"] != DBNull.Value)
                {
                    I.Cash_Number = Convert.ToInt64(R["Cash_Number"]);
                }
                if (R["Cash_DocNumber"] != DBNull.Value)
                {
                    I.Cash_DocNumber = Convert.ToString(R["Cash_DocNumber"]);
                }
                if (R["Cash_BankName"] != DBNull.Value)
                {
                    I.Cash_BankName = Convert.ToString(R["Cash_BankName"]);
                }
                if (R["Cash_BranchName"] != DBNull.Value)
                {
                    I.Cash_BranchName = Convert.ToString(R["Cash_BranchName"]);
                }
                if (R["Cash_PayTo"] != DBNull.Value)
                {
                    I.Cash_PayTo = Convert.ToString(R["Cash_PayTo"]);
                }
                if (R["Cash_For"] != DBNull.Value)
                {
                    I.Cash_For = Convert.ToString(R["Cash_For"]);
                }
                if (R["Cash_Description"] != DBNull.Value)
                {
                    I.Cash_Description = Convert.ToString(R["Cash_Description"]);
                }
                if (R["Cash_Barat"] != DBNull.Value)
                {
                    I.Cash_Barat = Convert.ToString(R["Cash_Barat"]);
                }
                if (R["Cash_Picture"] != DBNull.Value)
                {
                    I.Cash_Picture = Convert.ToString(R["Cash_Picture"]);
                }
                if (R["Cash_ChequeNumber"] != DBNull.Value)
                {
                    I.Cash_ChequeNumber = Convert.ToString(R["Cash_ChequeNumber"]);
                }
                if (R["Cash_RefferenceNumber"] != DBNull.Value)
                {
                    I.Cash_RefferenceNumber = Convert.ToString(R["Cash_RefferenceNumber"]);
                }
                // Cash_Kind and Cash_Type are Nullable bytes, so DBNull leaves null. A non-null
                // value above 255 throws OverflowException.
                if (R["Cash_Kind"] != DBNull.Value)
                {
                    I.Cash_Kind = Convert.ToByte(R["Cash_Kind"]);
                }
                if (R["Cash_Type"] != DBNull.Value)
                {
                    I.Cash_Type = Convert.ToByte(R["Cash_Type"]);
                }
                // Read as Int32, not Int64 like the neighboring cash columns, to match the
                // property's int type.
                if (R["Cash_Wage"] != DBNull.Value)
                {
                    I.Cash_Wage = Convert.ToInt32(R["Cash_Wage"]);
                }
                // The Coll, Moin and Joz1 to Joz5 columns, and their PayTo_ counterparts, are each
                // read as Int64. The read order does not matter, since columns are looked up by
                // name.
                if (R["Cash_Coll"] != DBNull.Value)
                {
                    I.Cash_Coll = Convert.ToInt64(R["Cash_Coll"]);
                }
                if (R["Cash_Moin"] != DBNull.Value)
                {
                    I.Cash_Moin = Convert.ToInt64(R["Cash_Moin"]);
                }
                if (R["Cash_Joz1"] != DBNull.Value)
                {
                    I.Cash_Joz1 = Convert.ToInt64(R["Cash_Joz1"]);
                }
                if (R["Cash_Joz2"] != DBNull.Value)
                {
                    I.Cash_Joz2 = Convert.ToInt64(R["Cash_Joz2"]);
                }
                if (R["Cash_Joz3"] != DBNull.Value)
                {
                    I.Cash_Joz3 = Convert.ToInt64(R["Cash_Joz3"]);
                }
                // The PayTo_Joz3 to Joz5 columns are read before Cash_Joz4 and Cash_Joz5. Name
                // lookup makes this interleaving harmless.
                if (R["Cash_PayTo_Joz3"] != DBNull.Value)
                {
                    I.Cash_PayTo_Joz3 = Convert.ToInt64(R["Cash_PayTo_Joz3"]);
                }
                if (R["Cash_PayTo_Joz4"] != DBNull.Value)
                {
                    I.Cash_PayTo_Joz4 = Convert.ToInt64(R["Cash_PayTo_Joz4"]);
                }
                if (R["Cash_PayTo_Joz5"] != DBNull.Value)
                {
                    I.Cash_PayTo_Joz5 = Convert.ToInt64(R["Cash_PayTo_Joz5"]);
                }
                if (R["Cash_Joz4"] != DBNull.Value)
                {
                    I.Cash_Joz4 = Convert.ToInt64(R["Cash_Joz4"]);
                }
                if (R["Cash_Joz5"] != DBNull.Value)
                {
                    I.Cash_Joz5 = Convert.ToInt64(R["Cash_Joz5"]);
                }
                if (R["Cash_PayTo_Coll"] != DBNull.Value)
                {
                    I.Cash_PayTo_Coll = Convert.ToInt64(R["Cash_PayTo_Coll"]);
                }
                if (R["Cash_PayTo_Moin"] != DBNull.Value)
                {
                    I.Cash_PayTo_Moin = Convert.ToInt64(R["Cash_PayTo_Moin"]);
                }
                if (R["Cash_PayTo_Joz1"] != DBNull.Value)
                {
                    I.Cash_PayTo_Joz1 = Convert.ToInt64(R["Cash_PayTo_Joz1"]);
                }
                if (R["Cash_PayTo_Joz2"] != DBNull.Value)
                {
                    I.Cash_PayTo_Joz2 = Convert.ToInt64(R["Cash_PayTo_Joz2"]);
                }
                // Nullable decimal, so a DBNull cash price stays null, unlike Payment_Price, which
                // falls back to 0.
                if (R["Cash_Price"] != DBNull.Value)
                {
                    I.Cash_Price = Convert.ToDecimal(R["Cash_Price"]);
                }
                // Cash_RegDate, Cash_Date and Cash_ChequeDate are Nullable, so DBNull leaves null
                // rather than DateTime.MinValue.
                if (R["Cash_RegDate"] != DBNull.Value)
                {
                    I.Cash_RegDate = Convert.ToDateTime(R["Cash_RegDate"]);
                }
                if (R["Cash_Date"] != DBNull.Value)
                {
                    I.Cash_Date = Convert.ToDateTime(R["Cash_Date"]);
                }
                if (R["Cash_ChequeDate"] != DBNull.Value)
                {
                    I.Cash_ChequeDate = Convert.ToDateTime(R["Cash_ChequeDate"]);
                }
                // Nullable bool, so null, false and true are three distinct outcomes for
                // Cash_Cancel and Cash_Archive.
                if (R["Cash_Cancel"] != DBNull.Value)
                {
                    I.Cash_Cancel = Convert.ToBoolean(R["Cash_Cancel"]);
                }
                if (R["Cash_Archive"] != DBNull.Value)
                {
                    I.Cash_Archive = Convert.ToBoolean(R["Cash_Archive"]);
                }
                if (R["CashDtl_WorkBook_Ref"] != DBNull.Value)
                {
                    I.CashDtl_WorkBook_Ref = Convert.ToInt64(R["CashDtl_WorkBook_Ref"]);
                }
                // Each customer name column is copied as a string and left null when DBNull.
                if (R["Customer_FName"] != DBNull.Value)
                {
                    I.Customer_FName = Convert.ToString(R["Customer_FName"]);
                }
                if (R["Customer_LName"] != DBNull.Value)
                {
                    I.Customer_LName = Convert.ToString(R["Customer_LName"]);
                }
                if (R["Customer_LFName"] != DBNull.Value)
                {
                    I.Customer_LFName = Convert.ToString(R["Customer_LFName"]);
                }
                if (R["Customer_LLName"] != DBNull.Value)
                {
                    I.Customer_LLName = Convert.ToString(R["Customer_LLName"]);
                }
                if (R["Customer_NCode"] != DBNull.Value)
                {
                    I.Customer_NCode = Convert.ToString(R["Customer_NCode"]);
                }
                if (R["Customer_Picture"] != DBNull.Value)
                {
                    I.Customer_Picture = Convert.ToString(R["Customer_Picture"]);
                }
                if (R["CustomerBranchRel_Code"] != DBNull.Value)
                {
                    I.CustomerBranchRel_Code = Convert.ToString(R["CustomerBranchRel_Code"]);
                }
                if (R["Account_Name"] != DBNull.Value)
                {
                    I.Account_Name = Convert.ToString(R["Account_Name"]);
                }
                if (R["ChargePlace_Name"] != DBNull.Value)
                {
                    I.ChargePlace_Name = Convert.ToString(R["ChargePlace_Name"]);
                }
                if (R["Department_Name"] != DBNull.Value)
                {
                    I.Department_Name = Convert.ToString(R["Department_Name"]);
                }
                if (R["Term_Name"] != DBNull.Value)
                {
                    I.Term_Name = Convert.ToString(R["Term_Name"]);
                }
                if (R["PaymentType_Name"] != DBNull.Value)
                {
                    I.PaymentType_Name = Convert.ToString(R["PaymentType_Name"]);
                }
                // PaymentType_Type is a Nullable byte, so DBNull leaves null, and a value outside
                // 0 to 255 throws OverflowException.
                if (R["PaymentType_Type"] != DBNull.Value)
                {
                    I.PaymentType_Type = Convert.ToByte(R["PaymentType_Type"]);
                }
                if (R["User_Fname"] != DBNull.Value)
                {
                    I.User_Fname = Convert.ToString(R["User_Fname"]);
                }
                if (R["User_LName"] != DBNull.Value)
                {
                    I.User_LName = Convert.ToString(R["User_LName"]);
                }
                // UserAccountRel_ID and UserDepartmentRel_ID are read as Int64 and stay null when
                // their columns are DBNull.
                if (R["UserAccountRel_ID"] != DBNull.Value)
                {
                    I.UserAccountRel_ID = Convert.ToInt64(R["UserAccountRel_ID"]);
                }
                if (R["UserDepartmentRel_ID"] != DBNull.Value)
                {
                    I.UserDepartmentRel_ID = Convert.ToInt64(R["UserDepartmentRel_ID"]);
                }
                // Day, Hour and Minute each default to 0 when their column is DBNull, because the
                // properties are plain ints.
                if (R["PersonelPremiumDtl_Day"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_Day = Convert.ToInt32(R["PersonelPremiumDtl_Day"]);
                }
                if (R["PersonelPremiumDtl_Hour"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_Hour = Convert.ToInt32(R["PersonelPremiumDtl_Hour"]);
                }
                if (R["PersonelPremiumDtl_Minute"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_Minute = Convert.ToInt32(R["PersonelPremiumDtl_Minute"]);
                }
                // Non-nullable decimal: a DBNull premium detail price reads as 0.
                if (R["PersonelPremiumDtl_Price"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_Price = Convert.ToDecimal(R["PersonelPremiumDtl_Price"]);
                }
                // FromDate and ToDate are Nullable, so a missing date stays null.
                if (R["PersonelPremiumDtl_FromDate"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_FromDate = Convert.ToDateTime(R["PersonelPremiumDtl_FromDate"]);
                }
                if (R["PersonelPremiumDtl_ToDate"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_ToDate = Convert.ToDateTime(R["PersonelPremiumDtl_ToDate"]);
                }
                // The detail ID and its two reference columns are plain longs, so a DBNull column
                // leaves 0.
                if (R["PersonelPremiumDtl_ID"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_ID = Convert.ToInt64(R["PersonelPremiumDtl_ID"]);
                }
                if (R["PersonelPremiumDtl_PersonelPremium_Ref"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_PersonelPremium_Ref = Convert.ToInt64(R["PersonelPremiumDtl_PersonelPremium_Ref"]);
                }
                if (R["PersonelPremiumDtl_Customer_Ref"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_Customer_Ref = Convert.ToInt64(R["PersonelPremiumDtl_Customer_Ref"]);
                }
                // Begin and end times are stored as text exactly as returned, with no parsing or
                // validation.
                if (R["PersonelPremiumDtl_BeginTime"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_BeginTime = Convert.ToString(R["PersonelPremiumDtl_BeginTime"]);
                }
                if (R["PersonelPremiumDtl_EndTime"] != DBNull.Value)
                {
                    I.PersonelPremiumDtl_EndTime = Convert.ToString(R["PersonelPremiumDtl_EndTime"]);
                }
                if (R["PersonelPremium_Name"] != DBNull.Value)
                {
                    I.PersonelPremium_Name = Convert.ToString(R["PersonelPremium_Name"]);
                }
                if (R["PremiumType_Name"] != DBNull.Value)
                {
                    I.PremiumType_Name = Convert.ToString(R["PremiumType_Name"]);
                }
                // Read with Convert.ToInt32, so a DBNull column leaves 0.
                if (R["PremiumType_Operation"] != DBNull.Value)
                {
                    I.PremiumType_Operation = Convert.ToInt32(R["PremiumType_Operation"]);
                }
                // Added only after every column has been checked, so each list entry is complete
                // for its row.
                ResultList.Add(I);
            }
            // The reader is closed before the connection, after the last row.
            R.Close();
            Con.Close();
            return ResultList;
        }

        /// <summary>
        /// Runs the SelectPersonelPremiumPayment procedure for one detail ID and returns a
        /// DataTable whose columns are whatever that procedure returns, with no mapping to this
        /// class. When no rows match, the table has its columns but no rows.
        /// </summary>
        static public DataTable SelectPersonelPremiumPaymentDT(long PersonelPremiumDtl_ID)
        {
            // The table is named after the procedure it is filled from.
            DataTable DT = new DataTable("SelectPersonelPremiumPayment");
            SqlConnection Con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Com = new SqlCommand("SelectPersonelPremiumPayment", Con) { CommandType = CommandType.StoredProcedure };
            Com.Parameters.AddWithValue("@PersonelPremiumDtl_ID", PersonelPremiumDtl_ID);
            // The adapter wraps the already configured command, so it uses the same connection and
            // parameter.
            SqlDataAdapter Adp = new SqlDataAdapter(Com);
            // The connection is opened here, so Fill leaves it open afterwards, and the explicit
            // Close below is what releases it.
            Con.Open();
            // Fill creates the columns from the result schema and adds one DataRow per result row.
            Adp.Fill(DT);
            Con.Close();
            return DT;
        }
    }
}
