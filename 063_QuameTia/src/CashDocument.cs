/*
 * Reads cash documents from SQL Server through four stored procedures and maps each result row
 * onto one flat CashDocument that holds header columns (Cash_*), detail columns (CashDtl_*) and
 * names joined from related tables. Each of the five static methods opens its own connection from
 * the DefaultConnection string, runs a StoredProcedure command and, except for the DataTable
 * variant, copies every non-DBNull column into the matching property with Convert before closing
 * the reader and the connection. The two paged list methods send filter parameters only when the
 * caller supplied them, always send PageNo and RowCount, and report the total through a ref
 * argument taken from the TotalCount column. SelectCashDocument and SelectCashDocumentDT run the
 * same procedure for one Cash_ID, and SelectTodayCheques lists rows for a branch, kind and date
 * without paging. No state is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Security.Cryptography;


namespace QuameTia
{
    /// <summary>
    /// One instance holds exactly one result row, with header values, detail values and joined
    /// display names side by side; if a procedure returns several rows with the same Cash_ID, each
    /// row becomes its own instance repeating the shared header values.
    /// </summary>
    public class CashDocument
    {
        //Cash
        public long Cash_ID { get; set; }
        /// <summary>
        /// Non-nullable references such as this one keep the value 0 when their column is DBNull,
        /// so after loading a 0 cannot be told apart from a missing value.
        /// </summary>
        public long Cash_Branch_Ref { get; set; }
        /// <summary>
        /// Filled from the Cash_Year_Ref column; no method here takes it as a filter, so it is only
        /// carried back to the caller.
        /// </summary>
        public long Cash_Year_Ref { get; set; }
        /// <summary>
        /// Nullable references stay null when their column is DBNull, which lets a caller tell an
        /// unset department, term, user or customer from a real key.
        /// </summary>
        public long? Cash_Department_Ref { get; set; }
        public long? Cash_Term_Ref { get; set; }
        /// <summary>
        /// Set from Cash_User_Ref only; it is separate from the User_ID filter that the list
        /// methods send to the procedure.
        /// </summary>
        public long? Cash_User_Ref { get; set; }
        public long? Cash_Customer_Ref { get; set; }
        /// <summary>
        /// Cash_Account_Ref is non-nullable here although the list methods take it as an optional
        /// long? filter; a DBNull column leaves this property at 0.
        /// </summary>
        public long Cash_Account_Ref { get; set; }
        /// <summary>
        /// Loaded as a long from Cash_PaymentType_Ref, while the matching name and type come from
        /// PaymentType_Name and PaymentType_Type in the same row.
        /// </summary>
        public long Cash_PaymentType_Ref { get; set; }
        public long? Cash_ChargePlace_Ref { get; set; }
        /// <summary>
        /// Loaded from a column also named Cash_Cash_Ref; it stays null when that column is DBNull.
        /// </summary>
        public long? Cash_Cash_Ref { get; set; }
        public long? Cash_OnlinePayment_Ref { get; set; }
        /// <summary>
        /// Cash_Number is converted with Convert.ToInt64 while Cash_DocNumber on the next line is
        /// kept as text, and each comes from its own column.
        /// </summary>
        public long Cash_Number { get; set; }
        public string Cash_DocNumber { get; set; }
        /// <summary>
        /// A DBNull Cash_RegDate or Cash_Date leaves these at DateTime.MinValue because they are
        /// not nullable.
        /// </summary>
        public DateTime Cash_RegDate { get; set; }
        public DateTime Cash_Date { get; set; }
        /// <summary>
        /// Only Cash_ChequeDate among the header dates is nullable, so a DBNull cheque date stays
        /// null instead of becoming DateTime.MinValue.
        /// </summary>
        public DateTime? Cash_ChequeDate { get; set; }

        /// <summary>
        /// Read with Convert.ToDecimal, so a numeric or money column keeps its fractional part;
        /// DBNull leaves 0.
        /// </summary>
        public decimal Cash_Price { get; set; }
        /// <summary>
        /// Cash_Kind and Cash_Type are read with Convert.ToByte, which throws OverflowException for
        /// a column value below 0 or above 255.
        /// </summary>
        public byte Cash_Kind { get; set; }
        public byte Cash_Type { get; set; }
        /// <summary>
        /// Read with Convert.ToBoolean; a DBNull column leaves false, the same as a stored false.
        /// </summary>
        public bool Cash_Cancel { get; set; }
        public bool Cash_Archive { get; set; }
        public string Cash_BankName { get; set; }
        public string Cash_BranchName { get; set; }
        public string Cash_PayTo { get; set; }
        public string Cash_For { get; set; }

        public string Cash_Description { get; set; }

        /// <summary>
        /// Cash_Barat is carried as a string exactly as returned through Convert.ToString; it is
        /// not parsed here.
        /// </summary>
        public string Cash_Barat { get; set; }
        public string Cash_ChequeNumber { get; set; }
        public string Cash_RefferenceNumber { get; set; }
        /// <summary>
        /// Cash_Picture is read as a string through Convert.ToString, so it only holds whatever
        /// text form the column supplies.
        /// </summary>
        public string Cash_Picture { get; set; }
        /// <summary>
        /// Cash_Wage is read with Convert.ToInt32, which throws OverflowException when the column
        /// value lies outside the int range.
        /// </summary>
        public int Cash_Wage { get; set; }

        /// <summary>
        /// Cash_Coll, Cash_Moin and Cash_Joz1 to Cash_Joz5 form a set of seven longs, each loaded
        /// from its own column and left at 0 when that column is DBNull.
        /// </summary>
        public long Cash_Coll { get; set; }
        public long Cash_Moin { get; set; }
        public long Cash_Joz1 { get; set; }
        public long Cash_Joz2 { get; set; }
        public long Cash_Joz3 { get; set; }
        public long Cash_Joz4 { get; set; }
        public long Cash_Joz5 { get; set; }

        /// <summary>
        /// Cash_PayTo_Coll, Cash_PayTo_Moin and Cash_PayTo_Joz1 to Cash_PayTo_Joz5 mirror the set
        /// above column for column and follow the same 0-on-DBNull rule.
        /// </summary>
        public long Cash_PayTo_Coll { get; set; }
        public long Cash_PayTo_Moin { get; set; }
        public long Cash_PayTo_Joz1 { get; set; }
        public long Cash_PayTo_Joz2 { get; set; }
        public long Cash_PayTo_Joz3 { get; set; }
        public long Cash_PayTo_Joz4 { get; set; }
        public long Cash_PayTo_Joz5 { get; set; }

        /// <summary>
        /// Every mapping block reads Cash_Confirmed first; the order of reads has no effect because
        /// each property is set from its own column by name.
        /// </summary>
        public bool Cash_Confirmed { get; set; }
        //CashDtl


        public long CashDtl_ID { get; set; }
        /// <summary>
        /// CashDtl_Row and CashDtl_Cash_Ref are non-nullable, so a row without detail data shows 0
        /// in both.
        /// </summary>
        public long CashDtl_Row { get; set; }
        /// <summary>
        /// Loaded from the CashDtl_Cash_Ref column independently of Cash_ID; nothing here checks
        /// that the two values agree.
        /// </summary>
        public long CashDtl_Cash_Ref { get; set; }
        public long? CashDtl_Account_Ref { get; set; }
        /// <summary>
        /// Non-nullable, yet SelectAllCashDocument accepts it as an optional filter named
        /// CashDtl_WorkBook_Ref.
        /// </summary>
        public long CashDtl_WorkBook_Ref { get; set; }
        public long? CashDtl_Customer_Ref { get; set; }

        /// <summary>
        /// A DBNull CashDtl_Date leaves DateTime.MinValue, as for the other non-nullable dates.
        /// </summary>
        public DateTime CashDtl_Date { get; set; }
        /// <summary>
        /// CashDtl_Transfer_Customer_Ref and CashDtl_Transfer_ChargePlace_Ref are nullable, so a
        /// row without a transfer leaves both null.
        /// </summary>
        public long? CashDtl_Transfer_Customer_Ref { get; set; }
        public long? CashDtl_Transfer_ChargePlace_Ref { get; set; }

        /// <summary>
        /// The name fields below come from columns returned alongside the header; this class only
        /// reads them and never sends them back to the database.
        /// </summary>
        public string Term_Name { get; set; }
        public string Department_Name { get; set; }
        public string PaymentType_Name { get; set; }
        /// <summary>
        /// PaymentType_Type is a byte read with Convert.ToByte, with the same 0 to 255 range as
        /// Cash_Kind and Cash_Type.
        /// </summary>
        public byte PaymentType_Type { get; set; }
        public string Account_Name { get; set; }
        /// <summary>
        /// Account_IsCash and Account_Bank_Ref are also the names of optional filters in both paged
        /// list methods.
        /// </summary>
        public bool Account_IsCash { get; set; }
        public long? Account_Bank_Ref { get; set; }
        public string Bank_Name { get; set; }
        public string WorkBook_Name { get; set; }
        public string ChargePlace_Name { get; set; }

        /// <summary>
        /// Customer_FName and Customer_LName are kept apart; nothing here joins them into one name.
        /// </summary>
        public string Customer_FName { get; set; }

        public string Customer_LName { get; set; }

        /// <summary>
        /// User_FName and User_LName are loaded by every object-mapping method, each from its own
        /// column.
        /// </summary>
        public string User_FName { get; set; }
        public string User_LName { get; set; }
        /// <summary>
        /// Only SelectAllCashDocument reads Branch_Name; objects from the other methods leave it
        /// null.
        /// </summary>
        public string Branch_Name { get; set; }
        /// <summary>
        /// UserAccountRel_ID and UserDepartmentRel_ID are read only by the two paged list methods
        /// and stay null in objects from SelectCashDocument and SelectTodayCheques.
        /// </summary>
        public long? UserAccountRel_ID { get; set; }
        public long? UserDepartmentRel_ID { get; set; }

        /// <summary>
        /// Runs the SelectAllCashDocument procedure for one page and returns one object per
        /// returned row. Filters are optional and are sent only when non-null; PageNo and RowCount
        /// are always sent. TotalCount is passed by ref so the caller receives the total reported
        /// by the procedure. The caller's incoming TotalCount matters: it survives unchanged when
        /// no row carries a non-null TotalCount.
        /// </summary>
        public static List<CashDocument> SelectAllCashDocument(int PageNo, int RowCount, ref int TotalCount, long? Cash_Branch_Ref = null, long? Cash_Department_Ref = null, long? Cash_Term_Ref = null, long? Cash_Account_Ref = null, long? Cash_PaymentType_Ref = null, long? Cash_Customer_Ref = null, long? Account_Bank_Ref = null, bool? Account_IsCash = null, long? CashDtl_WorkBook_Ref = null, long? User_ID = null, string Keyword = null)
        {
            // The list starts empty and is returned empty when the procedure yields no rows.
            List<CashDocument> _CashDocumentList = new List<CashDocument>();
            // The DefaultConnection entry must exist in the configuration file; a missing entry
            // makes the indexer return null and reading ConnectionString from it throws.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            // The command text is the procedure name itself, so it only works together with the
            // CommandType set on the next line.
            SqlCommand cmd = new SqlCommand("SelectAllCashDocument", con);
            cmd.CommandType = CommandType.StoredProcedure;
            // Each filter is added only when it has a value, so an omitted filter is not sent at
            // all and the procedure has to supply its own default for that parameter.
            if (Cash_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            // Department filter, sent only when the caller gave a value.
            if (Cash_Department_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            // Term filter, sent only when non-null.
            if (Cash_Term_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            // Account filter, sent only when non-null.
            if (Cash_Account_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            // Payment-type filter; in this method it comes before the customer filter in the
            // signature, unlike in SelectAllCashDocumentPrice.
            if (Cash_PaymentType_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);
            // Bank filter on the account, sent only when non-null.
            if (Account_Bank_Ref != null)
                cmd.Parameters.AddWithValue("@Account_Bank_Ref", Account_Bank_Ref);
            // A bool? with a value is sent as a bit; false is a real filter here, distinct from
            // leaving the argument null.
            if (Account_IsCash != null)
                cmd.Parameters.AddWithValue("@Account_IsCash", Account_IsCash);
            // The workbook filter exists only in this method; SelectAllCashDocumentPrice has no
            // such parameter.
            if (CashDtl_WorkBook_Ref != null)
                cmd.Parameters.AddWithValue("@CashDtl_WorkBook_Ref", CashDtl_WorkBook_Ref);

            // Parameters bind by name to a stored procedure, so the order in which they are added
            // here does not matter.
            if (Cash_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Customer_Ref", Cash_Customer_Ref);

            // User_ID is sent as a filter only; it is not the same value as the Cash_User_Ref
            // property read back from each row.
            if (User_ID != null)
                cmd.Parameters.AddWithValue("@User_ID", User_ID);


            // Only null suppresses the keyword; an empty string is not null and is sent to the
            // procedure as it is.
            if (Keyword != null)
                cmd.Parameters.AddWithValue("@Keyword", Keyword);

            // PageNo and RowCount are passed through unchecked, so zero or negative values reach
            // the procedure unchanged.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);

            // The connection is opened just before execution and closed after the reader is
            // drained.
            con.Open();
            // The reader is read forward only; each loop pass consumes one result row.
            SqlDataReader dr = cmd.ExecuteReader();
            // Each call to Read moves to the next row and returns false after the last one, ending
            // the loop.
            while (dr.Read())
            {
                // A fresh object per row keeps values from one row from leaking into the next,
                // since DBNull columns are simply skipped.
                CashDocument _CashDocument = new CashDocument();
                //Cash
                if (dr["Cash_Confirmed"] != DBNull.Value)
                    _CashDocument.Cash_Confirmed = Convert.ToBoolean(dr["Cash_Confirmed"]);
                // Every column named in this loop must be present in the result set; indexing the
                // reader by a missing name throws IndexOutOfRangeException.
                if (dr["Cash_Kind"] != DBNull.Value)
                    _CashDocument.Cash_Kind = Convert.ToByte(dr["Cash_Kind"]);
                if (dr["Cash_Type"] != DBNull.Value)
                    _CashDocument.Cash_Type = Convert.ToByte(dr["Cash_Type"]);
                if (dr["PaymentType_Type"] != DBNull.Value)
                    _CashDocument.PaymentType_Type = Convert.ToByte(dr["PaymentType_Type"]);
                // Cash_Wage goes through Convert.ToInt32, so a value beyond the int range throws
                // OverflowException.
                if (dr["Cash_Wage"] != DBNull.Value)
                    _CashDocument.Cash_Wage = Convert.ToInt32(dr["Cash_Wage"]);

                // The Cash_Coll to Cash_Joz5 block copies seven columns one by one, each guarded
                // against DBNull.
                if (dr["Cash_Coll"] != DBNull.Value)
                    _CashDocument.Cash_Coll = Convert.ToInt64(dr["Cash_Coll"]);
                if (dr["Cash_Moin"] != DBNull.Value)
                    _CashDocument.Cash_Moin = Convert.ToInt64(dr["Cash_Moin"]);
                if (dr["Cash_Joz1"] != DBNull.Value)
                    _CashDocument.Cash_Joz1 = Convert.ToInt64(dr["Cash_Joz1"]);
                if (dr["Cash_Joz2"] != DBNull.Value)
                    _CashDocument.Cash_Joz2 = Convert.ToInt64(dr["Cash_Joz2"]);
                if (dr["Cash_Joz3"] != DBNull.Value)
                    _CashDocument.Cash_Joz3 = Convert.ToInt64(dr["Cash_Joz3"]);
                if (dr["Cash_Joz4"] != DBNull.Value)
                    _CashDocument.Cash_Joz4 = Convert.ToInt64(dr["Cash_Joz4"]);
                if (dr["Cash_Joz5"] != DBNull.Value)
                    _CashDocument.Cash_Joz5 = Convert.ToInt64(dr["Cash_Joz5"]);


                // The PayTo block follows the same pattern as the block above with the Cash_PayTo_
                // prefix.
                if (dr["Cash_PayTo_Coll"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Coll = Convert.ToInt64(dr["Cash_PayTo_Coll"]);
                if (dr["Cash_PayTo_Moin"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Moin = Convert.ToInt64(dr["Cash_PayTo_Moin"]);
                if (dr["Cash_PayTo_Joz1"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz1 = Convert.ToInt64(dr["Cash_PayTo_Joz1"]);
                if (dr["Cash_PayTo_Joz2"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz2 = Convert.ToInt64(dr["Cash_PayTo_Joz2"]);
                if (dr["Cash_PayTo_Joz3"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz3 = Convert.ToInt64(dr["Cash_PayTo_Joz3"]);
                if (dr["Cash_PayTo_Joz4"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz4 = Convert.ToInt64(dr["Cash_PayTo_Joz4"]);
                if (dr["Cash_PayTo_Joz5"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz5 = Convert.ToInt64(dr["Cash_PayTo_Joz5"]);

                // Cash_Price uses Convert.ToDecimal so no fraction is lost on the way into the
                // property.
                if (dr["Cash_Price"] != DBNull.Value)
                    _CashDocument.Cash_Price = Convert.ToDecimal(dr["Cash_Price"]);
                // Dates are converted with Convert.ToDateTime; only Cash_ChequeDate can stay null
                // afterwards.
                if (dr["Cash_RegDate"] != DBNull.Value)
                    _CashDocument.Cash_RegDate = Convert.ToDateTime(dr["Cash_RegDate"]);
                if (dr["Cash_Date"] != DBNull.Value)
                    _CashDocument.Cash_Date = Convert.ToDateTime(dr["Cash_Date"]);
                if (dr["Cash_ChequeDate"] != DBNull.Value)
                    _CashDocument.Cash_ChequeDate = Convert.ToDateTime(dr["Cash_ChequeDate"]);
                // Cancel and archive flags are copied as booleans; DBNull leaves false.
                if (dr["Cash_Cancel"] != DBNull.Value)
                    _CashDocument.Cash_Cancel = Convert.ToBoolean(dr["Cash_Cancel"]);
                if (dr["Cash_Archive"] != DBNull.Value)
                    _CashDocument.Cash_Archive = Convert.ToBoolean(dr["Cash_Archive"]);

                // Document number as long and as string are loaded separately from their own
                // columns.
                if (dr["Cash_Number"] != DBNull.Value)
                    _CashDocument.Cash_Number = Convert.ToInt64(dr["Cash_Number"]);
                if (dr["Cash_DocNumber"] != DBNull.Value)
                    _CashDocument.Cash_DocNumber = Convert.ToString(dr["Cash_DocNumber"]);
                if (dr["Cash_BankName"] != DBNull.Value)
                    _CashDocument.Cash_BankName = Convert.ToString(dr["Cash_BankName"]);
                if (dr["Cash_BranchName"] != DBNull.Value)
                    _CashDocument.Cash_BranchName = Convert.ToString(dr["Cash_BranchName"]);
                if (dr["Cash_PayTo"] != DBNull.Value)
                    _CashDocument.Cash_PayTo = Convert.ToString(dr["Cash_PayTo"]);
                if (dr["Cash_For"] != DBNull.Value)
                    _CashDocument.Cash_For = Convert.ToString(dr["Cash_For"]);

                // Cash_ID is read partway through the block; since every assignment is
                // independent, moving it changes nothing.
                if (dr["Cash_ID"] != DBNull.Value)
                    _CashDocument.Cash_ID = Convert.ToInt64(dr["Cash_ID"]);
                if (dr["Cash_Branch_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Branch_Ref = Convert.ToInt64(dr["Cash_Branch_Ref"]);
                if (dr["Cash_Year_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Year_Ref = Convert.ToInt64(dr["Cash_Year_Ref"]);
                if (dr["Cash_Term_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Term_Ref = Convert.ToInt64(dr["Cash_Term_Ref"]);
                if (dr["Cash_Department_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Department_Ref = Convert.ToInt64(dr["Cash_Department_Ref"]);
                if (dr["Cash_Account_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Account_Ref = Convert.ToInt64(dr["Cash_Account_Ref"]);
                if (dr["Cash_PaymentType_Ref"] != DBNull.Value)
                    _CashDocument.Cash_PaymentType_Ref = Convert.ToInt64(dr["Cash_PaymentType_Ref"]);
                // Charge place, linked cash and online payment references are nullable and stay
                // null on DBNull.
                if (dr["Cash_ChargePlace_Ref"] != DBNull.Value)
                    _CashDocument.Cash_ChargePlace_Ref = Convert.ToInt64(dr["Cash_ChargePlace_Ref"]);
                if (dr["Cash_Cash_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Cash_Ref = Convert.ToInt64(dr["Cash_Cash_Ref"]);
                if (dr["Cash_OnlinePayment_Ref"] != DBNull.Value)
                    _CashDocument.Cash_OnlinePayment_Ref = Convert.ToInt64(dr["Cash_OnlinePayment_Ref"]);
                if (dr["Cash_User_Ref"] != DBNull.Value)
                    _CashDocument.Cash_User_Ref = Convert.ToInt64(dr["Cash_User_Ref"]);
                if (dr["Cash_Customer_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Customer_Ref = Convert.ToInt64(dr["Cash_Customer_Ref"]);




                // The free-text header fields below are copied with Convert.ToString only when not
                // DBNull, so missing text stays null rather than empty.
                if (dr["Cash_Description"] != DBNull.Value)
                    _CashDocument.Cash_Description = Convert.ToString(dr["Cash_Description"]);

                if (dr["Cash_Barat"] != DBNull.Value)
                    _CashDocument.Cash_Barat = Convert.ToString(dr["Cash_Barat"]);

                if (dr["Cash_ChequeNumber"] != DBNull.Value)
                    _CashDocument.Cash_ChequeNumber = Convert.ToString(dr["Cash_ChequeNumber"]);

                if (dr["Cash_RefferenceNumber"] != DBNull.Value)
                    _CashDocument.Cash_RefferenceNumber = Convert.ToString(dr["Cash_RefferenceNumber"]);

                if (dr["Cash_Picture"] != DBNull.Value)
                    _CashDocument.Cash_Picture = Convert.ToString(dr["Cash_Picture"]);


                //CashDtl
                if (dr["CashDtl_Transfer_ChargePlace_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Transfer_ChargePlace_Ref = Convert.ToInt64(dr["CashDtl_Transfer_ChargePlace_Ref"]);

                // The detail columns are read into the same object as the header, because each
                // result row carries both.
                if (dr["CashDtl_Date"] != DBNull.Value)
                    _CashDocument.CashDtl_Date = Convert.ToDateTime(dr["CashDtl_Date"]);
                if (dr["CashDtl_Row"] != DBNull.Value)
                    _CashDocument.CashDtl_Row = Convert.ToInt64(dr["CashDtl_Row"]);
                if (dr["CashDtl_Cash_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Cash_Ref = Convert.ToInt64(dr["CashDtl_Cash_Ref"]);
                if (dr["CashDtl_Account_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Account_Ref = Convert.ToInt64(dr["CashDtl_Account_Ref"]);
                if (dr["CashDtl_WorkBook_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_WorkBook_Ref = Convert.ToInt64(dr["CashDtl_WorkBook_Ref"]);
                if (dr["CashDtl_Customer_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Customer_Ref = Convert.ToInt64(dr["CashDtl_Customer_Ref"]);

                // The transfer customer reference is read separately from CashDtl_Customer_Ref and
                // is left null when absent.
                if (dr["CashDtl_Transfer_Customer_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Transfer_Customer_Ref = Convert.ToInt64(dr["CashDtl_Transfer_Customer_Ref"]);
                if (dr["CashDtl_ID"] != DBNull.Value)
                    _CashDocument.CashDtl_ID = Convert.ToInt64(dr["CashDtl_ID"]);

                // These relation IDs are read only here and in SelectAllCashDocumentPrice.
                if (dr["UserAccountRel_ID"] != DBNull.Value)
                    _CashDocument.UserAccountRel_ID = Convert.ToInt64(dr["UserAccountRel_ID"]);
                if (dr["UserDepartmentRel_ID"] != DBNull.Value)
                    _CashDocument.UserDepartmentRel_ID = Convert.ToInt64(dr["UserDepartmentRel_ID"]);

                // Customer and user name parts are read independently; either can stay null while
                // the other is set.
                if (dr["Customer_FName"] != DBNull.Value)
                    _CashDocument.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    _CashDocument.Customer_LName = Convert.ToString(dr["Customer_LName"]);


                if (dr["User_FName"] != DBNull.Value)
                    _CashDocument.User_FName = Convert.ToString(dr["User_FName"]);
                if (dr["User_LName"] != DBNull.Value)
                    _CashDocument.User_LName = Convert.ToString(dr["User_LName"]);

                // Joined display names, each guarded by its own DBNull check.
                if (dr["PaymentType_Name"] != DBNull.Value)
                    _CashDocument.PaymentType_Name = Convert.ToString(dr["PaymentType_Name"]);
                if (dr["Department_Name"] != DBNull.Value)
                    _CashDocument.Department_Name = Convert.ToString(dr["Department_Name"]);
                if (dr["Term_Name"] != DBNull.Value)
                    _CashDocument.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Account_Name"] != DBNull.Value)
                    _CashDocument.Account_Name = Convert.ToString(dr["Account_Name"]);
                // Account_Bank_Ref is nullable, so an account without a bank leaves it null.
                if (dr["Account_Bank_Ref"] != DBNull.Value)
                    _CashDocument.Account_Bank_Ref = Convert.ToInt64(dr["Account_Bank_Ref"]);
                if (dr["Account_IsCash"] != DBNull.Value)
                    _CashDocument.Account_IsCash = Convert.ToBoolean(dr["Account_IsCash"]);
                if (dr["Bank_Name"] != DBNull.Value)
                    _CashDocument.Bank_Name = Convert.ToString(dr["Bank_Name"]);

                // Branch_Name is read only in this method among all the mapping loops.
                if (dr["Branch_Name"] != DBNull.Value)
                    _CashDocument.Branch_Name = Convert.ToString(dr["Branch_Name"]);

                if (dr["WorkBook_Name"] != DBNull.Value)
                    _CashDocument.WorkBook_Name = Convert.ToString(dr["WorkBook_Name"]);
                if (dr["ChargePlace_Name"] != DBNull.Value)
                    _CashDocument.ChargePlace_Name = Convert.ToString(dr["ChargePlace_Name"]);

                // TotalCount is overwritten by every row whose TotalCount column is not DBNull, so
                // the final value is the last such row's; for example three rows each carrying 57
                // leave TotalCount at 57.
                if (dr["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(dr["TotalCount"]);
                // The object is added after all columns are copied, so the list keeps the
                // procedure's row order.
                _CashDocumentList.Add(_CashDocument);
            }
            // The reader is closed before the connection, after every row has been read.
            dr.Close();
            con.Close();

            // A total of zero empties the list even if rows were read; for example, a caller
            // passing TotalCount 0 whose rows all have a DBNull TotalCount gets an empty list
            // back, while one passing 5 keeps those rows.
            if (TotalCount == 0)
                _CashDocumentList.Clear();
            // The returned list is at most one page as decided by the procedure; this method does
            // no paging of its own.
            return _CashDocumentList;
        }

        /// <summary>
        /// Runs the SelectAllCashDocumentPrice procedure with the same paging and TotalCount rules
        /// as SelectAllCashDocument. It has no workbook filter, and Cash_Customer_Ref comes before
        /// Cash_PaymentType_Ref in the signature, so positional callers must follow this order. Its
        /// mapping loop skips Branch_Name, which stays null.
        /// </summary>
        public static List<CashDocument> SelectAllCashDocumentPrice(int PageNo, int RowCount, ref int TotalCount, long? Cash_Branch_Ref = null, long? Cash_Department_Ref = null, long? Cash_Term_Ref = null, long? Cash_Account_Ref = null, long? Cash_Customer_Ref = null, long? Cash_PaymentType_Ref = null, long? Account_Bank_Ref = null, bool? Account_IsCash = null, long? User_ID = null, string Keyword = null)
        {
            // Starts empty; it is returned empty when no row comes back or the total ends at zero.
            List<CashDocument> _CashDocumentList = new List<CashDocument>();
            // Same DefaultConnection requirement as the other methods.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            // The procedure is named in the command text and run as a StoredProcedure.
            SqlCommand cmd = new SqlCommand("SelectAllCashDocumentPrice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            // Optional filters are sent only when non-null, as in SelectAllCashDocument.
            if (Cash_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            if (Cash_Department_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Cash_Account_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            // The customer filter sits before the payment-type filter here; binding is by name, so
            // only the C# argument order differs.
            if (Cash_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_Customer_Ref", Cash_Customer_Ref);
            if (Cash_PaymentType_Ref != null)
                cmd.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);
            if (Account_Bank_Ref != null)
                cmd.Parameters.AddWithValue("@Account_Bank_Ref", Account_Bank_Ref);
            // A non-null Account_IsCash sends true or false as a real filter.
            if (Account_IsCash != null)
                cmd.Parameters.AddWithValue("@Account_IsCash", Account_IsCash);
            // User_ID filter, sent only when supplied.
            if (User_ID != null)
                cmd.Parameters.AddWithValue("@User_ID", User_ID);


            // A null Keyword is omitted, while an empty string is sent.
            if (Keyword != null)
                cmd.Parameters.AddWithValue("@Keyword", Keyword);

            // Paging values are always sent unchecked, as in SelectAllCashDocument.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);

            // Opens the connection immediately before executing the reader.
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // One object is built per row until Read returns false.
            while (dr.Read())
            {
                // A new object per row prevents values from carrying over between rows when
                // columns are DBNull.
                CashDocument _CashDocument = new CashDocument();
                //Cash
                if (dr["Cash_Confirmed"] != DBNull.Value)
                    _CashDocument.Cash_Confirmed = Convert.ToBoolean(dr["Cash_Confirmed"]);
                // Every column named below must exist in this procedure's result set, or the
                // reader indexer throws.
                if (dr["Cash_Kind"] != DBNull.Value)
                    _CashDocument.Cash_Kind = Convert.ToByte(dr["Cash_Kind"]);
                if (dr["Cash_Type"] != DBNull.Value)
                    _CashDocument.Cash_Type = Convert.ToByte(dr["Cash_Type"]);
                if (dr["PaymentType_Type"] != DBNull.Value)
                    _CashDocument.PaymentType_Type = Convert.ToByte(dr["PaymentType_Type"]);
                // Wage uses Convert.ToInt32 with the same int range limit as elsewhere.
                if (dr["Cash_Wage"] != DBNull.Value)
                    _CashDocument.Cash_Wage = Convert.ToInt32(dr["Cash_Wage"]);

                // The seven Cash_ account-part columns are copied one by one.
                if (dr["Cash_Coll"] != DBNull.Value)
                    _CashDocument.Cash_Coll = Convert.ToInt64(dr["Cash_Coll"]);
                if (dr["Cash_Moin"] != DBNull.Value)
                    _CashDocument.Cash_Moin = Convert.ToInt64(dr["Cash_Moin"]);
                if (dr["Cash_Joz1"] != DBNull.Value)
                    _CashDocument.Cash_Joz1 = Convert.ToInt64(dr["Cash_Joz1"]);
                if (dr["Cash_Joz2"] != DBNull.Value)
                    _CashDocument.Cash_Joz2 = Convert.ToInt64(dr["Cash_Joz2"]);
                if (dr["Cash_Joz3"] != DBNull.Value)
                    _CashDocument.Cash_Joz3 = Convert.ToInt64(dr["Cash_Joz3"]);
                if (dr["Cash_Joz4"] != DBNull.Value)
                    _CashDocument.Cash_Joz4 = Convert.ToInt64(dr["Cash_Joz4"]);
                if (dr["Cash_Joz5"] != DBNull.Value)
                    _CashDocument.Cash_Joz5 = Convert.ToInt64(dr["Cash_Joz5"]);


                // The seven Cash_PayTo_ columns are copied the same way.
                if (dr["Cash_PayTo_Coll"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Coll = Convert.ToInt64(dr["Cash_PayTo_Coll"]);
                if (dr["Cash_PayTo_Moin"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Moin = Convert.ToInt64(dr["Cash_PayTo_Moin"]);
                if (dr["Cash_PayTo_Joz1"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz1 = Convert.ToInt64(dr["Cash_PayTo_Joz1"]);
                if (dr["Cash_PayTo_Joz2"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz2 = Convert.ToInt64(dr["Cash_PayTo_Joz2"]);
                if (dr["Cash_PayTo_Joz3"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz3 = Convert.ToInt64(dr["Cash_PayTo_Joz3"]);
                if (dr["Cash_PayTo_Joz4"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz4 = Convert.ToInt64(dr["Cash_PayTo_Joz4"]);
                if (dr["Cash_PayTo_Joz5"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz5 = Convert.ToInt64(dr["Cash_PayTo_Joz5"]);

                // Price and the three header dates are converted as in SelectAllCashDocument.
                if (dr["Cash_Price"] != DBNull.Value)
                    _CashDocument.Cash_Price = Convert.ToDecimal(dr["Cash_Price"]);
                if (dr["Cash_RegDate"] != DBNull.Value)
                    _CashDocument.Cash_RegDate = Convert.ToDateTime(dr["Cash_RegDate"]);
                if (dr["Cash_Date"] != DBNull.Value)
                    _CashDocument.Cash_Date = Convert.ToDateTime(dr["Cash_Date"]);
                if (dr["Cash_ChequeDate"] != DBNull.Value)
                    _CashDocument.Cash_ChequeDate = Convert.ToDateTime(dr["Cash_ChequeDate"]);
                if (dr["Cash_Cancel"] != DBNull.Value)
                    _CashDocument.Cash_Cancel = Convert.ToBoolean(dr["Cash_Cancel"]);
                if (dr["Cash_Archive"] != DBNull.Value)
                    _CashDocument.Cash_Archive = Convert.ToBoolean(dr["Cash_Archive"]);

                // Number and text document number are loaded separately.
                if (dr["Cash_Number"] != DBNull.Value)
                    _CashDocument.Cash_Number = Convert.ToInt64(dr["Cash_Number"]);
                if (dr["Cash_DocNumber"] != DBNull.Value)
                    _CashDocument.Cash_DocNumber = Convert.ToString(dr["Cash_DocNumber"]);
                if (dr["Cash_BankName"] != DBNull.Value)
                    _CashDocument.Cash_BankName = Convert.ToString(dr["Cash_BankName"]);
                if (dr["Cash_BranchName"] != DBNull.Value)
                    _CashDocument.Cash_BranchName = Convert.ToString(dr["Cash_BranchName"]);
                if (dr["Cash_PayTo"] != DBNull.Value)
                    _CashDocument.Cash_PayTo = Convert.ToString(dr["Cash_PayTo"]);
                if (dr["Cash_For"] != DBNull.Value)
                    _CashDocument.Cash_For = Convert.ToString(dr["Cash_For"]);

                // Identity and reference columns follow; the nullable ones stay null on DBNull.
                if (dr["Cash_ID"] != DBNull.Value)
                    _CashDocument.Cash_ID = Convert.ToInt64(dr["Cash_ID"]);
                if (dr["Cash_Branch_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Branch_Ref = Convert.ToInt64(dr["Cash_Branch_Ref"]);
                if (dr["Cash_Year_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Year_Ref = Convert.ToInt64(dr["Cash_Year_Ref"]);
                if (dr["Cash_Term_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Term_Ref = Convert.ToInt64(dr["Cash_Term_Ref"]);
                if (dr["Cash_Department_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Department_Ref = Convert.ToInt64(dr["Cash_Department_Ref"]);
                if (dr["Cash_Account_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Account_Ref = Convert.ToInt64(dr["Cash_Account_Ref"]);
                if (dr["Cash_PaymentType_Ref"] != DBNull.Value)
                    _CashDocument.Cash_PaymentType_Ref = Convert.ToInt64(dr["Cash_PaymentType_Ref"]);
                if (dr["Cash_ChargePlace_Ref"] != DBNull.Value)
                    _CashDocument.Cash_ChargePlace_Ref = Convert.ToInt64(dr["Cash_ChargePlace_Ref"]);
                if (dr["Cash_Cash_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Cash_Ref = Convert.ToInt64(dr["Cash_Cash_Ref"]);
                if (dr["Cash_OnlinePayment_Ref"] != DBNull.Value)
                    _CashDocument.Cash_OnlinePayment_Ref = Convert.ToInt64(dr["Cash_OnlinePayment_Ref"]);
                if (dr["Cash_User_Ref"] != DBNull.Value)
                    _CashDocument.Cash_User_Ref = Convert.ToInt64(dr["Cash_User_Ref"]);
                if (dr["Cash_Customer_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Customer_Ref = Convert.ToInt64(dr["Cash_Customer_Ref"]);




                // Free-text fields stay null rather than empty when their column is DBNull.
                if (dr["Cash_Description"] != DBNull.Value)
                    _CashDocument.Cash_Description = Convert.ToString(dr["Cash_Description"]);

                if (dr["Cash_Barat"] != DBNull.Value)
                    _CashDocument.Cash_Barat = Convert.ToString(dr["Cash_Barat"]);

                if (dr["Cash_ChequeNumber"] != DBNull.Value)
                    _CashDocument.Cash_ChequeNumber = Convert.ToString(dr["Cash_ChequeNumber"]);

                if (dr["Cash_RefferenceNumber"] != DBNull.Value)
                    _CashDocument.Cash_RefferenceNumber = Convert.ToString(dr["Cash_RefferenceNumber"]);

                if (dr["Cash_Picture"] != DBNull.Value)
                    _CashDocument.Cash_Picture = Convert.ToString(dr["Cash_Picture"]);


                //CashDtl
                if (dr["CashDtl_Transfer_ChargePlace_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Transfer_ChargePlace_Ref = Convert.ToInt64(dr["CashDtl_Transfer_ChargePlace_Ref"]);

                // Detail columns come from the same row as the header values.
                if (dr["CashDtl_Date"] != DBNull.Value)
                    _CashDocument.CashDtl_Date = Convert.ToDateTime(dr["CashDtl_Date"]);
                if (dr["CashDtl_Row"] != DBNull.Value)
                    _CashDocument.CashDtl_Row = Convert.ToInt64(dr["CashDtl_Row"]);
                if (dr["CashDtl_Cash_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Cash_Ref = Convert.ToInt64(dr["CashDtl_Cash_Ref"]);
                if (dr["CashDtl_Account_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Account_Ref = Convert.ToInt64(dr["CashDtl_Account_Ref"]);
                if (dr["CashDtl_WorkBook_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_WorkBook_Ref = Convert.ToInt64(dr["CashDtl_WorkBook_Ref"]);
                // This line and the next hold two separate guarded assignments, one for
                // CashDtl_Customer_Ref and one for CashDtl_Transfer_Customer_Ref.
                if (dr["CashDtl_Customer_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Customer_Ref = Convert.ToInt64(dr["CashDtl_Customer_Ref"]); if (dr["CashDtl_Transfer_Customer_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Transfer_Customer_Ref = Convert.ToInt64(dr["CashDtl_Transfer_Customer_Ref"]);
                // CashDtl_ID stays 0 when the row has no detail ID.
                if (dr["CashDtl_ID"] != DBNull.Value)
                    _CashDocument.CashDtl_ID = Convert.ToInt64(dr["CashDtl_ID"]);

                // The relation IDs are read here as in SelectAllCashDocument.
                if (dr["UserAccountRel_ID"] != DBNull.Value)
                    _CashDocument.UserAccountRel_ID = Convert.ToInt64(dr["UserAccountRel_ID"]);
                if (dr["UserDepartmentRel_ID"] != DBNull.Value)
                    _CashDocument.UserDepartmentRel_ID = Convert.ToInt64(dr["UserDepartmentRel_ID"]);

                // Customer and user name parts are read independently.
                if (dr["Customer_FName"] != DBNull.Value)
                    _CashDocument.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    _CashDocument.Customer_LName = Convert.ToString(dr["Customer_LName"]);


                if (dr["User_FName"] != DBNull.Value)
                    _CashDocument.User_FName = Convert.ToString(dr["User_FName"]);
                if (dr["User_LName"] != DBNull.Value)
                    _CashDocument.User_LName = Convert.ToString(dr["User_LName"]);

                // Joined names follow; Branch_Name is not among them in this method.
                if (dr["PaymentType_Name"] != DBNull.Value)
                    _CashDocument.PaymentType_Name = Convert.ToString(dr["PaymentType_Name"]);
                if (dr["Department_Name"] != DBNull.Value)
                    _CashDocument.Department_Name = Convert.ToString(dr["Department_Name"]);
                if (dr["Term_Name"] != DBNull.Value)
                    _CashDocument.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Account_Name"] != DBNull.Value)
                    _CashDocument.Account_Name = Convert.ToString(dr["Account_Name"]);
                if (dr["Account_Bank_Ref"] != DBNull.Value)
                    _CashDocument.Account_Bank_Ref = Convert.ToInt64(dr["Account_Bank_Ref"]);
                if (dr["Account_IsCash"] != DBNull.Value)
                    _CashDocument.Account_IsCash = Convert.ToBoolean(dr["Account_IsCash"]);
                if (dr["Bank_Name"] != DBNull.Value)
                    _CashDocument.Bank_Name = Convert.ToString(dr["Bank_Name"]);

                // Workbook and charge place names close the mapping for this row.
                if (dr["WorkBook_Name"] != DBNull.Value)
                    _CashDocument.WorkBook_Name = Convert.ToString(dr["WorkBook_Name"]);
                if (dr["ChargePlace_Name"] != DBNull.Value)
                    _CashDocument.ChargePlace_Name = Convert.ToString(dr["ChargePlace_Name"]);

                // As in SelectAllCashDocument, the last non-DBNull TotalCount seen wins and is
                // written back to the caller's variable.
                if (dr["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(dr["TotalCount"]);
                // Rows are added in the order the procedure returns them.
                _CashDocumentList.Add(_CashDocument);
            }
            // The reader is closed first, then the connection.
            dr.Close();
            con.Close();

            // A zero total clears the list, using the same rule and incoming-value behaviour as
            // SelectAllCashDocument.
            if (TotalCount == 0)
                _CashDocumentList.Clear();
            return _CashDocumentList;
        }

        /// <summary>
        /// Loads one document by Cash_ID through the SelectCashDocument procedure and maps only the
        /// first row. When no row is returned, it still returns a new object with every property at
        /// its default, so Cash_ID reads 0. Branch_Name, UserAccountRel_ID and UserDepartmentRel_ID
        /// are never read here and stay null.
        /// </summary>
        public static CashDocument SelectCashDocument(long Cash_ID)
        {
            // The object is created before the query, which is why an empty result still returns
            // an instance and not null.
            CashDocument _CashDocument = new CashDocument();
            // Same DefaultConnection requirement as the other methods.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectCashDocument", con);
            cmd.CommandType = CommandType.StoredProcedure;
            // Cash_ID is the only parameter and is always sent.
            cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);

            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // An if in place of a while means only the first row is mapped; any further rows the
            // procedure returns are ignored.
            if (dr.Read())
            {
                //Cash
                if (dr["Cash_Confirmed"] != DBNull.Value)
                    _CashDocument.Cash_Confirmed = Convert.ToBoolean(dr["Cash_Confirmed"]);
                // Kind, type and payment type are read with Convert.ToByte and are limited to 0 to
                // 255.
                if (dr["Cash_Kind"] != DBNull.Value)
                    _CashDocument.Cash_Kind = Convert.ToByte(dr["Cash_Kind"]);
                if (dr["Cash_Type"] != DBNull.Value)
                    _CashDocument.Cash_Type = Convert.ToByte(dr["Cash_Type"]);
                if (dr["PaymentType_Type"] != DBNull.Value)
                    _CashDocument.PaymentType_Type = Convert.ToByte(dr["PaymentType_Type"]);
                if (dr["Cash_Wage"] != DBNull.Value)
                    _CashDocument.Cash_Wage = Convert.ToInt32(dr["Cash_Wage"]);

                // The account-part columns are mapped in a mixed order with the PayTo columns;
                // each assignment stands alone, so the order has no effect.
                if (dr["Cash_Coll"] != DBNull.Value)
                    _CashDocument.Cash_Coll = Convert.ToInt64(dr["Cash_Coll"]);
                if (dr["Cash_Moin"] != DBNull.Value)
                    _CashDocument.Cash_Moin = Convert.ToInt64(dr["Cash_Moin"]);
                if (dr["Cash_Joz1"] != DBNull.Value)
                    _CashDocument.Cash_Joz1 = Convert.ToInt64(dr["Cash_Joz1"]);
                if (dr["Cash_Joz2"] != DBNull.Value)
                    _CashDocument.Cash_Joz2 = Convert.ToInt64(dr["Cash_Joz2"]);
                if (dr["Cash_Joz3"] != DBNull.Value)
                    _CashDocument.Cash_Joz3 = Convert.ToInt64(dr["Cash_Joz3"]);
                // Cash_PayTo_Joz3 to Cash_PayTo_Joz5 are read here, between Cash_Joz3 and
                // Cash_Joz4, and the remaining PayTo columns follow further down.
                if (dr["Cash_PayTo_Joz3"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz3 = Convert.ToInt64(dr["Cash_PayTo_Joz3"]);
                if (dr["Cash_PayTo_Joz4"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz4 = Convert.ToInt64(dr["Cash_PayTo_Joz4"]);
                if (dr["Cash_PayTo_Joz5"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz5 = Convert.ToInt64(dr["Cash_PayTo_Joz5"]);
                if (dr["Cash_Joz4"] != DBNull.Value)
                    _CashDocument.Cash_Joz4 = Convert.ToInt64(dr["Cash_Joz4"]);
                if (dr["Cash_Joz5"] != DBNull.Value)
                    _CashDocument.Cash_Joz5 = Convert.ToInt64(dr["Cash_Joz5"]);

                // The first three PayTo columns complete the set started above.
                if (dr["Cash_PayTo_Coll"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Coll = Convert.ToInt64(dr["Cash_PayTo_Coll"]);
                if (dr["Cash_PayTo_Moin"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Moin = Convert.ToInt64(dr["Cash_PayTo_Moin"]);
                if (dr["Cash_PayTo_Joz1"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz1 = Convert.ToInt64(dr["Cash_PayTo_Joz1"]);
                if (dr["Cash_PayTo_Joz2"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz2 = Convert.ToInt64(dr["Cash_PayTo_Joz2"]);

                // Price and dates are converted as in the list methods.
                if (dr["Cash_Price"] != DBNull.Value)
                    _CashDocument.Cash_Price = Convert.ToDecimal(dr["Cash_Price"]);
                if (dr["Cash_RegDate"] != DBNull.Value)
                    _CashDocument.Cash_RegDate = Convert.ToDateTime(dr["Cash_RegDate"]);
                if (dr["Cash_Date"] != DBNull.Value)
                    _CashDocument.Cash_Date = Convert.ToDateTime(dr["Cash_Date"]);
                if (dr["Cash_ChequeDate"] != DBNull.Value)
                    _CashDocument.Cash_ChequeDate = Convert.ToDateTime(dr["Cash_ChequeDate"]);
                // CashDtl_Date is read among the header dates in this method, unlike in the list
                // methods.
                if (dr["CashDtl_Date"] != DBNull.Value)
                    _CashDocument.CashDtl_Date = Convert.ToDateTime(dr["CashDtl_Date"]);
                if (dr["Cash_Cancel"] != DBNull.Value)
                    _CashDocument.Cash_Cancel = Convert.ToBoolean(dr["Cash_Cancel"]);
                if (dr["Cash_Archive"] != DBNull.Value)
                    _CashDocument.Cash_Archive = Convert.ToBoolean(dr["Cash_Archive"]);
                // Account_IsCash is read early here; it is copied the same way as in the list
                // methods.
                if (dr["Account_IsCash"] != DBNull.Value)
                    _CashDocument.Account_IsCash = Convert.ToBoolean(dr["Account_IsCash"]);

                // Identity and header references follow; nullable ones stay null on DBNull.
                if (dr["Cash_ID"] != DBNull.Value)
                    _CashDocument.Cash_ID = Convert.ToInt64(dr["Cash_ID"]);
                if (dr["Cash_Branch_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Branch_Ref = Convert.ToInt64(dr["Cash_Branch_Ref"]);
                if (dr["Cash_Year_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Year_Ref = Convert.ToInt64(dr["Cash_Year_Ref"]);
                if (dr["Cash_Term_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Term_Ref = Convert.ToInt64(dr["Cash_Term_Ref"]);
                if (dr["Cash_Department_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Department_Ref = Convert.ToInt64(dr["Cash_Department_Ref"]);
                if (dr["Cash_User_Ref"] != DBNull.Value)
                    _CashDocument.Cash_User_Ref = Convert.ToInt64(dr["Cash_User_Ref"]);
                if (dr["Cash_Customer_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Customer_Ref = Convert.ToInt64(dr["Cash_Customer_Ref"]);

                //CashDtl
                if (dr["CashDtl_Transfer_ChargePlace_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Transfer_ChargePlace_Ref = Convert.ToInt64(dr["CashDtl_Transfer_ChargePlace_Ref"]);
                // Account_Bank_Ref is read among the detail columns in this method; it stays null
                // when DBNull.
                if (dr["Account_Bank_Ref"] != DBNull.Value)
                    _CashDocument.Account_Bank_Ref = Convert.ToInt64(dr["Account_Bank_Ref"]);

                // Detail row values are read from the same single row as the header.
                if (dr["CashDtl_Row"] != DBNull.Value)
                    _CashDocument.CashDtl_Row = Convert.ToInt64(dr["CashDtl_Row"]);
                if (dr["CashDtl_Cash_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Cash_Ref = Convert.ToInt64(dr["CashDtl_Cash_Ref"]);
                if (dr["CashDtl_Account_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Account_Ref = Convert.ToInt64(dr["CashDtl_Account_Ref"]);
                if (dr["CashDtl_WorkBook_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_WorkBook_Ref = Convert.ToInt64(dr["CashDtl_WorkBook_Ref"]);
                if (dr["CashDtl_Customer_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Customer_Ref = Convert.ToInt64(dr["CashDtl_Customer_Ref"]);
                if (dr["CashDtl_Transfer_Customer_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Transfer_Customer_Ref = Convert.ToInt64(dr["CashDtl_Transfer_Customer_Ref"]);

                // The account, payment type, charge place, linked cash and online payment
                // references are read after the detail columns here.
                if (dr["Cash_Account_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Account_Ref = Convert.ToInt64(dr["Cash_Account_Ref"]);
                if (dr["Cash_PaymentType_Ref"] != DBNull.Value)
                    _CashDocument.Cash_PaymentType_Ref = Convert.ToInt64(dr["Cash_PaymentType_Ref"]);
                if (dr["Cash_ChargePlace_Ref"] != DBNull.Value)
                    _CashDocument.Cash_ChargePlace_Ref = Convert.ToInt64(dr["Cash_ChargePlace_Ref"]);
                if (dr["Cash_Cash_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Cash_Ref = Convert.ToInt64(dr["Cash_Cash_Ref"]);
                if (dr["Cash_OnlinePayment_Ref"] != DBNull.Value)
                    _CashDocument.Cash_OnlinePayment_Ref = Convert.ToInt64(dr["Cash_OnlinePayment_Ref"]);
                // CashDtl_ID stays 0 when the row carries no detail.
                if (dr["CashDtl_ID"] != DBNull.Value)
                    _CashDocument.CashDtl_ID = Convert.ToInt64(dr["CashDtl_ID"]);

                // Number, text number and the other header strings are copied when present.
                if (dr["Cash_Number"] != DBNull.Value)
                    _CashDocument.Cash_Number = Convert.ToInt64(dr["Cash_Number"]);
                if (dr["Cash_DocNumber"] != DBNull.Value)
                    _CashDocument.Cash_DocNumber = Convert.ToString(dr["Cash_DocNumber"]);
                if (dr["Cash_BankName"] != DBNull.Value)
                    _CashDocument.Cash_BankName = Convert.ToString(dr["Cash_BankName"]);
                if (dr["Cash_BranchName"] != DBNull.Value)
                    _CashDocument.Cash_BranchName = Convert.ToString(dr["Cash_BranchName"]);
                if (dr["Cash_PayTo"] != DBNull.Value)
                    _CashDocument.Cash_PayTo = Convert.ToString(dr["Cash_PayTo"]);
                if (dr["Cash_For"] != DBNull.Value)
                    _CashDocument.Cash_For = Convert.ToString(dr["Cash_For"]);
                // Workbook and charge place names are read among the header strings in this
                // method.
                if (dr["WorkBook_Name"] != DBNull.Value)
                    _CashDocument.WorkBook_Name = Convert.ToString(dr["WorkBook_Name"]);
                if (dr["ChargePlace_Name"] != DBNull.Value)
                    _CashDocument.ChargePlace_Name = Convert.ToString(dr["ChargePlace_Name"]);


                // Customer name parts, read independently.
                if (dr["Customer_FName"] != DBNull.Value)
                    _CashDocument.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    _CashDocument.Customer_LName = Convert.ToString(dr["Customer_LName"]);


                // User name parts, read independently.
                if (dr["User_FName"] != DBNull.Value)
                    _CashDocument.User_FName = Convert.ToString(dr["User_FName"]);
                if (dr["User_LName"] != DBNull.Value)
                    _CashDocument.User_LName = Convert.ToString(dr["User_LName"]);

                // Free-text fields stay null when their column is DBNull.
                if (dr["Cash_Description"] != DBNull.Value)
                    _CashDocument.Cash_Description = Convert.ToString(dr["Cash_Description"]);

                if (dr["Cash_Barat"] != DBNull.Value)
                    _CashDocument.Cash_Barat = Convert.ToString(dr["Cash_Barat"]);

                if (dr["Cash_ChequeNumber"] != DBNull.Value)
                    _CashDocument.Cash_ChequeNumber = Convert.ToString(dr["Cash_ChequeNumber"]);

                if (dr["Cash_RefferenceNumber"] != DBNull.Value)
                    _CashDocument.Cash_RefferenceNumber = Convert.ToString(dr["Cash_RefferenceNumber"]);

                if (dr["Cash_Picture"] != DBNull.Value)
                    _CashDocument.Cash_Picture = Convert.ToString(dr["Cash_Picture"]);

                // Joined department, term, payment type, account and bank names complete the
                // mapping.
                if (dr["Department_Name"] != DBNull.Value)
                    _CashDocument.Department_Name = Convert.ToString(dr["Department_Name"]);
                if (dr["Term_Name"] != DBNull.Value)
                    _CashDocument.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["PaymentType_Name"] != DBNull.Value)
                    _CashDocument.PaymentType_Name = Convert.ToString(dr["PaymentType_Name"]);
                if (dr["Account_Name"] != DBNull.Value)
                    _CashDocument.Account_Name = Convert.ToString(dr["Account_Name"]);
                if (dr["Bank_Name"] != DBNull.Value)
                    _CashDocument.Bank_Name = Convert.ToString(dr["Bank_Name"]);
            }
            // Reader and connection are closed whether or not a row was found.
            dr.Close();
            con.Close();

            // Callers receive either the mapped first row or an all-default object.
            return _CashDocument;
        }


        /// <summary>
        /// Runs the same SelectCashDocument procedure as SelectCashDocument but returns its raw
        /// rows in a DataTable named SelectCashDocument. Unlike the object version it keeps every
        /// row and every column the procedure returns, with DBNull left as DBNull.
        /// </summary>
        public static DataTable SelectCashDocumentDT(long Cash_ID)
        {
            // The table name is fixed to the procedure name; the columns are created by Fill from
            // the result set.
            DataTable dt = new DataTable("SelectCashDocument");
            // Same DefaultConnection requirement as the other methods.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectCashDocument", con);
            cmd.CommandType = CommandType.StoredProcedure;
            // Cash_ID is the only parameter and is always sent.
            cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            // The adapter wraps the command, so Fill runs the procedure and reads the whole result
            // set.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            // Fill appends all returned rows; an empty result leaves a table with columns but no
            // rows.
            da.Fill(dt);
            // The connection is closed once Fill has read everything.
            con.Close();
            return dt;
        }

        /// <summary>
        /// Lists rows from the SelectTodayCheques procedure for one branch, kind and date, without
        /// paging or a total count. All three arguments are required and always sent. The mapping
        /// loop skips Branch_Name, UserAccountRel_ID and UserDepartmentRel_ID, which stay null.
        /// </summary>
        public static List<CashDocument> SelectTodayCheques(long Cash_Branch_Ref, byte Cash_Kind, DateTime Cash_Date)
        {
            // Returned empty when the procedure yields no rows.
            List<CashDocument> _CashDocumentList = new List<CashDocument>();
            // Same DefaultConnection requirement as the other methods.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectTodayCheques", con);
            cmd.CommandType = CommandType.StoredProcedure;
            // Unlike the paged methods, branch, kind and date are always sent, so the procedure
            // never falls back to defaults for them.
            cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            // Cash_Kind is sent as a byte.
            cmd.Parameters.AddWithValue("@Cash_Kind", Cash_Kind);
            // The DateTime is sent as given, including any time part; how it is compared to stored
            // dates is decided inside the procedure.
            cmd.Parameters.AddWithValue("@Cash_Date", Cash_Date);

            // Opens the connection immediately before executing the reader.
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Every returned row becomes one object; there is no TotalCount handling in this loop.
            while (dr.Read())
            {
                // A new object per row keeps DBNull columns from inheriting values of the previous
                // row.
                CashDocument _CashDocument = new CashDocument();
                //Cash
                if (dr["Cash_Confirmed"] != DBNull.Value)
                    _CashDocument.Cash_Confirmed = Convert.ToBoolean(dr["Cash_Confirmed"]);
                // Every column named below must be present in this procedure's result set, or the
                // reader indexer throws.
                if (dr["Cash_Kind"] != DBNull.Value)
                    _CashDocument.Cash_Kind = Convert.ToByte(dr["Cash_Kind"]);
                if (dr["Cash_Type"] != DBNull.Value)
                    _CashDocument.Cash_Type = Convert.ToByte(dr["Cash_Type"]);
                if (dr["PaymentType_Type"] != DBNull.Value)
                    _CashDocument.PaymentType_Type = Convert.ToByte(dr["PaymentType_Type"]);
                // Wage goes through Convert.ToInt32 with the usual int range limit.
                if (dr["Cash_Wage"] != DBNull.Value)
                    _CashDocument.Cash_Wage = Convert.ToInt32(dr["Cash_Wage"]);

                // The seven Cash_ account-part columns are copied one by one.
                if (dr["Cash_Coll"] != DBNull.Value)
                    _CashDocument.Cash_Coll = Convert.ToInt64(dr["Cash_Coll"]);
                if (dr["Cash_Moin"] != DBNull.Value)
                    _CashDocument.Cash_Moin = Convert.ToInt64(dr["Cash_Moin"]);
                if (dr["Cash_Joz1"] != DBNull.Value)
                    _CashDocument.Cash_Joz1 = Convert.ToInt64(dr["Cash_Joz1"]);
                if (dr["Cash_Joz2"] != DBNull.Value)
                    _CashDocument.Cash_Joz2 = Convert.ToInt64(dr["Cash_Joz2"]);
                if (dr["Cash_Joz3"] != DBNull.Value)
                    _CashDocument.Cash_Joz3 = Convert.ToInt64(dr["Cash_Joz3"]);
                if (dr["Cash_Joz4"] != DBNull.Value)
                    _CashDocument.Cash_Joz4 = Convert.ToInt64(dr["Cash_Joz4"]);
                if (dr["Cash_Joz5"] != DBNull.Value)
                    _CashDocument.Cash_Joz5 = Convert.ToInt64(dr["Cash_Joz5"]);


                // The seven Cash_PayTo_ columns are copied the same way.
                if (dr["Cash_PayTo_Coll"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Coll = Convert.ToInt64(dr["Cash_PayTo_Coll"]);
                if (dr["Cash_PayTo_Moin"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Moin = Convert.ToInt64(dr["Cash_PayTo_Moin"]);
                if (dr["Cash_PayTo_Joz1"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz1 = Convert.ToInt64(dr["Cash_PayTo_Joz1"]);
                if (dr["Cash_PayTo_Joz2"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz2 = Convert.ToInt64(dr["Cash_PayTo_Joz2"]);
                if (dr["Cash_PayTo_Joz3"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz3 = Convert.ToInt64(dr["Cash_PayTo_Joz3"]);
                if (dr["Cash_PayTo_Joz4"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz4 = Convert.ToInt64(dr["Cash_PayTo_Joz4"]);
                if (dr["Cash_PayTo_Joz5"] != DBNull.Value)
                    _CashDocument.Cash_PayTo_Joz5 = Convert.ToInt64(dr["Cash_PayTo_Joz5"]);

                // Price and header dates, with only Cash_ChequeDate able to stay null.
                if (dr["Cash_Price"] != DBNull.Value)
                    _CashDocument.Cash_Price = Convert.ToDecimal(dr["Cash_Price"]);
                if (dr["Cash_RegDate"] != DBNull.Value)
                    _CashDocument.Cash_RegDate = Convert.ToDateTime(dr["Cash_RegDate"]);
                if (dr["Cash_Date"] != DBNull.Value)
                    _CashDocument.Cash_Date = Convert.ToDateTime(dr["Cash_Date"]);
                if (dr["Cash_ChequeDate"] != DBNull.Value)
                    _CashDocument.Cash_ChequeDate = Convert.ToDateTime(dr["Cash_ChequeDate"]);
                if (dr["Cash_Cancel"] != DBNull.Value)
                    _CashDocument.Cash_Cancel = Convert.ToBoolean(dr["Cash_Cancel"]);
                if (dr["Cash_Archive"] != DBNull.Value)
                    _CashDocument.Cash_Archive = Convert.ToBoolean(dr["Cash_Archive"]);

                // Number and text document number are loaded separately.
                if (dr["Cash_Number"] != DBNull.Value)
                    _CashDocument.Cash_Number = Convert.ToInt64(dr["Cash_Number"]);
                if (dr["Cash_DocNumber"] != DBNull.Value)
                    _CashDocument.Cash_DocNumber = Convert.ToString(dr["Cash_DocNumber"]);
                if (dr["Cash_BankName"] != DBNull.Value)
                    _CashDocument.Cash_BankName = Convert.ToString(dr["Cash_BankName"]);
                if (dr["Cash_BranchName"] != DBNull.Value)
                    _CashDocument.Cash_BranchName = Convert.ToString(dr["Cash_BranchName"]);
                if (dr["Cash_PayTo"] != DBNull.Value)
                    _CashDocument.Cash_PayTo = Convert.ToString(dr["Cash_PayTo"]);
                if (dr["Cash_For"] != DBNull.Value)
                    _CashDocument.Cash_For = Convert.ToString(dr["Cash_For"]);

                // Identity and reference columns follow; nullable ones stay null on DBNull.
                if (dr["Cash_ID"] != DBNull.Value)
                    _CashDocument.Cash_ID = Convert.ToInt64(dr["Cash_ID"]);
                if (dr["Cash_Branch_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Branch_Ref = Convert.ToInt64(dr["Cash_Branch_Ref"]);
                if (dr["Cash_Year_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Year_Ref = Convert.ToInt64(dr["Cash_Year_Ref"]);
                if (dr["Cash_Term_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Term_Ref = Convert.ToInt64(dr["Cash_Term_Ref"]);
                if (dr["Cash_Department_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Department_Ref = Convert.ToInt64(dr["Cash_Department_Ref"]);
                if (dr["Cash_Account_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Account_Ref = Convert.ToInt64(dr["Cash_Account_Ref"]);
                if (dr["Cash_PaymentType_Ref"] != DBNull.Value)
                    _CashDocument.Cash_PaymentType_Ref = Convert.ToInt64(dr["Cash_PaymentType_Ref"]);
                if (dr["Cash_ChargePlace_Ref"] != DBNull.Value)
                    _CashDocument.Cash_ChargePlace_Ref = Convert.ToInt64(dr["Cash_ChargePlace_Ref"]);
                if (dr["Cash_Cash_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Cash_Ref = Convert.ToInt64(dr["Cash_Cash_Ref"]);
                if (dr["Cash_OnlinePayment_Ref"] != DBNull.Value)
                    _CashDocument.Cash_OnlinePayment_Ref = Convert.ToInt64(dr["Cash_OnlinePayment_Ref"]);
                if (dr["Cash_User_Ref"] != DBNull.Value)
                    _CashDocument.Cash_User_Ref = Convert.ToInt64(dr["Cash_User_Ref"]);
                if (dr["Cash_Customer_Ref"] != DBNull.Value)
                    _CashDocument.Cash_Customer_Ref = Convert.ToInt64(dr["Cash_Customer_Ref"]);




                // Free-text fields, null when their column is DBNull.
                if (dr["Cash_Description"] != DBNull.Value)
                    _CashDocument.Cash_Description = Convert.ToString(dr["Cash_Description"]);

                if (dr["Cash_Barat"] != DBNull.Value)
                    _CashDocument.Cash_Barat = Convert.ToString(dr["Cash_Barat"]);

                if (dr["Cash_ChequeNumber"] != DBNull.Value)
                    _CashDocument.Cash_ChequeNumber = Convert.ToString(dr["Cash_ChequeNumber"]);

                if (dr["Cash_RefferenceNumber"] != DBNull.Value)
                    _CashDocument.Cash_RefferenceNumber = Convert.ToString(dr["Cash_RefferenceNumber"]);

                if (dr["Cash_Picture"] != DBNull.Value)
                    _CashDocument.Cash_Picture = Convert.ToString(dr["Cash_Picture"]);


                //CashDtl
                if (dr["CashDtl_Transfer_ChargePlace_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Transfer_ChargePlace_Ref = Convert.ToInt64(dr["CashDtl_Transfer_ChargePlace_Ref"]);

                // Detail columns from the same row as the header values.
                if (dr["CashDtl_Date"] != DBNull.Value)
                    _CashDocument.CashDtl_Date = Convert.ToDateTime(dr["CashDtl_Date"]);
                if (dr["CashDtl_Row"] != DBNull.Value)
                    _CashDocument.CashDtl_Row = Convert.ToInt64(dr["CashDtl_Row"]);
                if (dr["CashDtl_Cash_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Cash_Ref = Convert.ToInt64(dr["CashDtl_Cash_Ref"]);
                if (dr["CashDtl_Account_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Account_Ref = Convert.ToInt64(dr["CashDtl_Account_Ref"]);
                if (dr["CashDtl_WorkBook_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_WorkBook_Ref = Convert.ToInt64(dr["CashDtl_WorkBook_Ref"]);
                if (dr["CashDtl_Customer_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Customer_Ref = Convert.ToInt64(dr["CashDtl_Customer_Ref"]);

                if (dr["CashDtl_Transfer_Customer_Ref"] != DBNull.Value)
                    _CashDocument.CashDtl_Transfer_Customer_Ref = Convert.ToInt64(dr["CashDtl_Transfer_Customer_Ref"]);
                // CashDtl_ID stays 0 when absent.
                if (dr["CashDtl_ID"] != DBNull.Value)
                    _CashDocument.CashDtl_ID = Convert.ToInt64(dr["CashDtl_ID"]);


                // Customer and user name parts are read independently.
                if (dr["Customer_FName"] != DBNull.Value)
                    _CashDocument.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    _CashDocument.Customer_LName = Convert.ToString(dr["Customer_LName"]);


                if (dr["User_FName"] != DBNull.Value)
                    _CashDocument.User_FName = Convert.ToString(dr["User_FName"]);
                if (dr["User_LName"] != DBNull.Value)
                    _CashDocument.User_LName = Convert.ToString(dr["User_LName"]);

                // Joined display names; Branch_Name is not read in this method.
                if (dr["PaymentType_Name"] != DBNull.Value)
                    _CashDocument.PaymentType_Name = Convert.ToString(dr["PaymentType_Name"]);
                if (dr["Department_Name"] != DBNull.Value)
                    _CashDocument.Department_Name = Convert.ToString(dr["Department_Name"]);
                if (dr["Term_Name"] != DBNull.Value)
                    _CashDocument.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Account_Name"] != DBNull.Value)
                    _CashDocument.Account_Name = Convert.ToString(dr["Account_Name"]);
                if (dr["Account_Bank_Ref"] != DBNull.Value)
                    _CashDocument.Account_Bank_Ref = Convert.ToInt64(dr["Account_Bank_Ref"]);
                if (dr["Account_IsCash"] != DBNull.Value)
                    _CashDocument.Account_IsCash = Convert.ToBoolean(dr["Account_IsCash"]);
                if (dr["Bank_Name"] != DBNull.Value)
                    _CashDocument.Bank_Name = Convert.ToString(dr["Bank_Name"]);

                // Workbook and charge place names close the mapping for this row.
                if (dr["WorkBook_Name"] != DBNull.Value)
                    _CashDocument.WorkBook_Name = Convert.ToString(dr["WorkBook_Name"]);
                if (dr["ChargePlace_Name"] != DBNull.Value)
                    _CashDocument.ChargePlace_Name = Convert.ToString(dr["ChargePlace_Name"]);

                // Rows are kept in the order the procedure returns them.
                _CashDocumentList.Add(_CashDocument);
            }
            // The reader is closed first, then the connection.
            dr.Close();
            con.Close();

            // The whole result is returned at once, with no paging and no clearing rule.
            return _CashDocumentList;
        }




    }
}
