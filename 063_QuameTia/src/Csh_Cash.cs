/*
 * Reads and writes cash records in SQL Server through stored procedures, with one static method
 * per procedure. Every method opens its own connection from the "DefaultConnection" connection
 * string, adds named parameters, runs one procedure and closes the connection, so no connection or
 * transaction is shared between calls. InsertCsh_Cash takes the new key from the procedure's
 * return value and writes it back into the object. SelectCsh_Cash maps one result row back onto a
 * new instance, skipping NULL columns. The remaining methods return flags, counts, a first-column
 * value, or a duplicate check for numbers, document numbers and cheque numbers.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuameTia
{
    /// <summary>
    /// Holds one cash record in memory. Property names match the stored procedure parameter names
    /// (with an @ prefix) and the result column names read in SelectCsh_Cash, so renaming a
    /// property means changing the matching parameter string and column string too.
    /// </summary>
    public class Csh_Cash
    {
        /// <summary>
        /// The key assigned by the database. InsertCsh_Cash fills it in after the insert, and the
        /// update, delete, archive, cancel and confirm calls use it to pick the row.
        /// </summary>
        public long Cash_ID { get; set; }
        public long Cash_Branch_Ref { get; set; }
        public long Cash_Year_Ref { get; set; }
        /// <summary>
        /// Nullable references go to the database as DBNull when null. SelectCsh_Cash leaves them
        /// null when the column is NULL, so null round-trips.
        /// </summary>
        public long? Cash_Department_Ref { get; set; }
        public long? Cash_Term_Ref { get; set; }
        public long? Cash_User_Ref { get; set; }
        public long? Cash_Customer_Ref { get; set; }
        public long Cash_Account_Ref { get; set; }
        public long Cash_PaymentType_Ref { get; set; }
        public long? Cash_ChargePlace_Ref { get; set; }
        public long? Cash_Cash_Ref { get; set; }
        public long? Cash_OnlinePayment_Ref { get; set; }
        /// <summary>
        /// The number checked by ExistsCashNumber and SelectCsh_CashMaxNumber, which both look it
        /// up within a branch and a year.
        /// </summary>
        public long Cash_Number { get; set; }
        /// <summary>
        /// The document number is a string. SelectCsh_CashMaxDocNumber and ExistsCashDocNumber look
        /// it up by kind, year and account rather than by branch.
        /// </summary>
        public string Cash_DocNumber { get; set; }
        public DateTime Cash_RegDate { get; set; }
        public DateTime Cash_Date { get; set; }
        /// <summary>
        /// The only nullable date. A cheque date left unset is stored as NULL and read back as
        /// null.
        /// </summary>
        public DateTime? Cash_ChequeDate { get; set; }
        /// <summary>
        /// Kept as decimal so the amount is passed to SQL Server without floating-point rounding.
        /// </summary>
        public decimal Cash_Price { get; set; }
        public byte Cash_Kind { get; set; }
        public byte Cash_Type { get; set; }
        /// <summary>
        /// Cancel and archive can be changed alone through Cancel_Cash and Archive_Cash, or sent
        /// with every other column through UpdateCsh_Cash.
        /// </summary>
        public bool Cash_Cancel { get; set; }
        public bool Cash_Archive { get; set; }
        public string Cash_BankName { get; set; }
        public string Cash_BranchName { get; set; }
        public string Cash_PayTo { get; set; }
        public string Cash_For { get; set; }
        public string Cash_Description { get; set; }
        public string Cash_Barat { get; set; }
        public string Cash_ChequeNumber { get; set; }
        public string Cash_RefferenceNumber { get; set; }
        public string Cash_Picture { get; set; }
        public int Cash_Wage { get; set; } 
        /// <summary>
        /// These seven longs are non-nullable, so an unset value is sent as 0, never NULL. A NULL
        /// column read back leaves them at 0 as well.
        /// </summary>
        public long Cash_Coll { get; set; }
        public long Cash_Moin { get; set; }
        public long Cash_Joz1 { get; set; }
        public long Cash_Joz2 { get; set; }
        public long Cash_Joz3 { get; set; }
        public long Cash_Joz4  { get; set; }
        public long Cash_Joz5 { get; set; }
        /// <summary>
        /// A second group of seven longs with the same rules as the group above. The groups travel
        /// in separate, same-named parameter sets.
        /// </summary>
        public long Cash_PayTo_Coll { get; set; }
        public long Cash_PayTo_Moin { get; set; }
        public long Cash_PayTo_Joz1 { get; set; }
        public long Cash_PayTo_Joz2 { get; set; }
        public long Cash_PayTo_Joz3 { get; set; }
        public long Cash_PayTo_Joz4 { get; set; }
        public long Cash_PayTo_Joz5 { get; set; }
        /// <summary>
        /// Neither InsertCsh_Cash nor UpdateCsh_Cash passes this flag. It is written only through
        /// Confirm_Cash and read back by SelectCsh_Cash.
        /// </summary>
        public bool Cash_Confirmed { get; set; }

        /// <summary>
        /// Sends every field except Cash_ID and Cash_Confirmed to InsertCsh_Cash, then sets
        /// cash.Cash_ID from the procedure's return value. CashDtl_WorkBook_Ref and InsertCredit
        /// (false by default) go only to the procedure and are not kept on the object.
        /// </summary>
        public static void InsertCsh_Cash(ref Csh_Cash cash,long CashDtl_WorkBook_Ref,bool InsertCredit=false)
        {
            // ConfigurationManager.ConnectionStrings returns null for an unknown name, so a
            // missing "DefaultConnection" entry throws here before any SQL runs.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command text names a stored procedure, not SQL text. It runs as a procedure only
            // because CommandType is set on the next line.
            SqlCommand Cmd = new SqlCommand("InsertCsh_Cash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure; 
            Cmd.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Cmd.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            // The (object) cast lets ?? mix a long? with DBNull.Value. A null reference is then
            // sent as SQL NULL rather than leaving the parameter without a value.
            Cmd.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Cmd.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Cmd.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_OnlinePayment_Ref", cash.Cash_OnlinePayment_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            Cmd.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber);
            Cmd.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Cmd.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            // The same null-to-DBNull mapping is used for the optional cheque date.
            Cmd.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Cmd.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Cmd.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Cmd.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Cmd.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Cmd.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName);
            Cmd.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName);
            Cmd.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo);
            Cmd.Parameters.AddWithValue("@Cash_For", cash.Cash_For);
            Cmd.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description);
            Cmd.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat);
            Cmd.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber);
            Cmd.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber);
            Cmd.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture);
            Cmd.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);

            // The two groups of seven codes are added in a fixed order, Coll, Moin, then Joz1 to
            // Joz5. Parameters bind by name, so the order here does not matter.
            Cmd.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Cmd.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Cmd.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Cmd.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Cmd.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Cmd.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Cmd.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);

            Cmd.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            // These two values travel with the insert but have no matching property. The caller
            // supplies them on every insert.
            Cmd.Parameters.AddWithValue("@CashDtl_WorkBook_Ref", CashDtl_WorkBook_Ref);
            Cmd.Parameters.AddWithValue("@InsertCredit", InsertCredit);

            // A ReturnValue parameter receives the integer the procedure passes to RETURN. That
            // value is read as the new row's key.
            SqlParameter Retuen_Cash_ID = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            Retuen_Cash_ID.Direction = ParameterDirection.ReturnValue;
            Cmd.Parameters.Add(Retuen_Cash_ID);

            // The connection is opened only after all parameters are built, so it stays open just
            // for the single execution.
            Conn.Open();
            // ExecuteNonQuery is enough here because the result comes back through the
            // return-value parameter, not a result set.
            Cmd.ExecuteNonQuery();

            // The return-value parameter is filled only after execution, so this line must follow
            // ExecuteNonQuery. Example: if the procedure ends with RETURN 1507, cash.Cash_ID
            // becomes 1507.
            cash.Cash_ID =Convert.ToInt64(Retuen_Cash_ID.Value);
                        
            Conn.Close();
        }

        /// <summary>
        /// Sends the full record keyed by Cash_ID to UpdateCsh_Cash. It omits Cash_Confirmed and
        /// the insert-only workbook and credit arguments, so this method cannot change the
        /// confirmation flag.
        /// </summary>
        public static void UpdateCsh_Cash(Csh_Cash cash)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("UpdateCsh_Cash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", cash.Cash_ID);
            Cmd.Parameters.AddWithValue("@Cash_Branch_Ref", cash.Cash_Branch_Ref);
            Cmd.Parameters.AddWithValue("@Cash_Year_Ref", cash.Cash_Year_Ref);
            Cmd.Parameters.AddWithValue("@Cash_Department_Ref", cash.Cash_Department_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Term_Ref", cash.Cash_Term_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_User_Ref", cash.Cash_User_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Customer_Ref", cash.Cash_Customer_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Account_Ref", cash.Cash_Account_Ref);
            Cmd.Parameters.AddWithValue("@Cash_PaymentType_Ref", cash.Cash_PaymentType_Ref);
            Cmd.Parameters.AddWithValue("@Cash_ChargePlace_Ref", cash.Cash_ChargePlace_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Cash_Ref", cash.Cash_Cash_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_OnlinePayment_Ref", cash.Cash_OnlinePayment_Ref ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Number", cash.Cash_Number);
            // Unlike the insert, the update maps null strings to DBNull too, so clearing a text
            // field on the object sends NULL.
            Cmd.Parameters.AddWithValue("@Cash_DocNumber", cash.Cash_DocNumber ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_RegDate", cash.Cash_RegDate);
            Cmd.Parameters.AddWithValue("@Cash_Date", cash.Cash_Date);
            Cmd.Parameters.AddWithValue("@Cash_ChequeDate", cash.Cash_ChequeDate ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Price", cash.Cash_Price);
            Cmd.Parameters.AddWithValue("@Cash_Kind", cash.Cash_Kind);
            Cmd.Parameters.AddWithValue("@Cash_Type", cash.Cash_Type);
            Cmd.Parameters.AddWithValue("@Cash_Cancel", cash.Cash_Cancel);
            Cmd.Parameters.AddWithValue("@Cash_Archive", cash.Cash_Archive);
            Cmd.Parameters.AddWithValue("@Cash_BankName", cash.Cash_BankName ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_BranchName", cash.Cash_BranchName ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_PayTo", cash.Cash_PayTo ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_For", cash.Cash_For ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Description", cash.Cash_Description ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Barat", cash.Cash_Barat ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_ChequeNumber", cash.Cash_ChequeNumber ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_RefferenceNumber", cash.Cash_RefferenceNumber ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Picture", cash.Cash_Picture ?? (object)DBNull.Value);
            Cmd.Parameters.AddWithValue("@Cash_Wage", cash.Cash_Wage);

            Cmd.Parameters.AddWithValue("@Cash_Coll", cash.Cash_Coll);
            Cmd.Parameters.AddWithValue("@Cash_Moin", cash.Cash_Moin);
            Cmd.Parameters.AddWithValue("@Cash_Joz1", cash.Cash_Joz1);
            Cmd.Parameters.AddWithValue("@Cash_Joz2", cash.Cash_Joz2);
            Cmd.Parameters.AddWithValue("@Cash_Joz3", cash.Cash_Joz3);
            Cmd.Parameters.AddWithValue("@Cash_Joz4", cash.Cash_Joz4);
            Cmd.Parameters.AddWithValue("@Cash_Joz5", cash.Cash_Joz5);

            Cmd.Parameters.AddWithValue("@Cash_PayTo_Coll", cash.Cash_PayTo_Coll);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Moin", cash.Cash_PayTo_Moin);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz1", cash.Cash_PayTo_Joz1);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz2", cash.Cash_PayTo_Joz2);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz3", cash.Cash_PayTo_Joz3);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz4", cash.Cash_PayTo_Joz4);
            Cmd.Parameters.AddWithValue("@Cash_PayTo_Joz5", cash.Cash_PayTo_Joz5);

            // The affected-row count from ExecuteNonQuery is discarded, so an unknown Cash_ID
            // gives the caller no signal here.
            Conn.Open();
            Cmd.ExecuteNonQuery();
            Conn.Close();
        }

        /// <summary>
        /// Returns the affected-row count reported by SQL Server. It is -1 when the procedure
        /// suppresses row counts with SET NOCOUNT ON.
        /// </summary>
        public static int DeleteCsh_Cash(long Cash_ID)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("DeleteCsh_Cash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Conn.Open();
            int Result = Cmd.ExecuteNonQuery();
            Conn.Close();
            return Result;
        }

        /// <summary>
        /// One procedure serves both directions. Passing true sets the archive flag and passing
        /// false clears it.
        /// </summary>
        public static void Archive_Cash(long Cash_ID, bool Cash_Archive)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("Archive_Cash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Cmd.Parameters.AddWithValue("@Cash_Archive", Cash_Archive);
            Conn.Open();
            Cmd.ExecuteNonQuery();
            Conn.Close();
        }

        /// <summary>
        /// Works like Archive_Cash, with the bool choosing whether the record is marked cancelled
        /// or restored.
        /// </summary>
        public static void Cancel_Cash(long Cash_ID, bool Cash_Cancel)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("Cancel_Cash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Cmd.Parameters.AddWithValue("@Cash_Cancel", Cash_Cancel);
            Conn.Open();
            Cmd.ExecuteNonQuery();
            Conn.Close();
        }

        /// <summary>
        /// The only method that passes Cash_Confirmed to the database. The bool sets or clears it.
        /// </summary>
        public static void Confirm_Cash(long Cash_ID, bool Cash_Confirmed)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("Confirm_Cash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Cmd.Parameters.AddWithValue("@Cash_Confirmed", Cash_Confirmed);
            Conn.Open();
            Cmd.ExecuteNonQuery();
            Conn.Close();
        }

        /// <summary>
        /// Always returns an instance, even when no row matches. A missing record shows up as
        /// Cash_ID 0, strings null, non-nullable dates at DateTime.MinValue and nullable fields
        /// null. Example: SelectCsh_Cash(999) with no row 999 returns an object whose Cash_ID is 0.
        /// </summary>
        public static Csh_Cash SelectCsh_Cash(long Cash_ID)
        { 
            Csh_Cash cash = new Csh_Cash();
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectCsh_Cash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Conn.Open();
            SqlDataReader Dr = Cmd.ExecuteReader();
            // Only the first row is read. Any further rows from the procedure are ignored.
            if(Dr.Read())
            {
                // Each column is checked for DBNull before converting, because Convert.ToBoolean
                // and the other Convert methods throw on DBNull.Value. The name indexer throws
                // IndexOutOfRangeException if the procedure stops returning a listed column.
                if (Dr["Cash_Confirmed"] != DBNull.Value)
                    cash.Cash_Confirmed=  Convert.ToBoolean(Dr["Cash_Confirmed"]);
                if (Dr["Cash_Kind"] != DBNull.Value)
                    cash.Cash_Kind=  Convert.ToByte(Dr["Cash_Kind"]);
                if (Dr["Cash_Type"] != DBNull.Value)
                    cash.Cash_Type=  Convert.ToByte(Dr["Cash_Type"]);
                if (Dr["Cash_Wage"] != DBNull.Value)
                    cash.Cash_Wage=  Convert.ToInt32(Dr["Cash_Wage"]);
                if (Dr["Cash_Coll"] != DBNull.Value)
                    cash.Cash_Coll=  Convert.ToInt64(Dr["Cash_Coll"]);
                if (Dr["Cash_Moin"] != DBNull.Value)
                    cash.Cash_Moin=  Convert.ToInt64(Dr["Cash_Moin"]);
                if (Dr["Cash_Joz1"] != DBNull.Value)
                    cash.Cash_Joz1=  Convert.ToInt64(Dr["Cash_Joz1"]);
                if (Dr["Cash_Joz2"] != DBNull.Value)
                    cash.Cash_Joz2=  Convert.ToInt64(Dr["Cash_Joz2"]);
                if (Dr["Cash_Joz3"] != DBNull.Value)
                    cash.Cash_Joz3=  Convert.ToInt64(Dr["Cash_Joz3"]);
                // Columns are read by name, so this mixed order of the Joz and PayTo fields has no
                // effect on the result.
                if (Dr["Cash_PayTo_Joz3"] != DBNull.Value)
                    cash.Cash_PayTo_Joz3=  Convert.ToInt64(Dr["Cash_PayTo_Joz3"]);
                if (Dr["Cash_PayTo_Joz4"] != DBNull.Value)
                    cash.Cash_PayTo_Joz4=  Convert.ToInt64(Dr["Cash_PayTo_Joz4"]);
                if (Dr["Cash_PayTo_Joz5"] != DBNull.Value)
                    cash.Cash_PayTo_Joz5=  Convert.ToInt64(Dr["Cash_PayTo_Joz5"]);
                if (Dr["Cash_Joz4"] != DBNull.Value)
                    cash.Cash_Joz4=  Convert.ToInt64(Dr["Cash_Joz4"]);
                if (Dr["Cash_Joz5"] != DBNull.Value)
                    cash.Cash_Joz5=  Convert.ToInt64(Dr["Cash_Joz5"]);
                if (Dr["Cash_PayTo_Coll"] != DBNull.Value)
                    cash.Cash_PayTo_Coll=  Convert.ToInt64(Dr["Cash_PayTo_Coll"]);
                if (Dr["Cash_PayTo_Moin"] != DBNull.Value)
                    cash.Cash_PayTo_Moin=  Convert.ToInt64(Dr["Cash_PayTo_Moin"]);
                if (Dr["Cash_PayTo_Joz1"] != DBNull.Value)
                    cash.Cash_PayTo_Joz1=  Convert.ToInt64(Dr["Cash_PayTo_Joz1"]);
                if (Dr["Cash_PayTo_Joz2"] != DBNull.Value)
                    cash.Cash_PayTo_Joz2=  Convert.ToInt64(Dr["Cash_PayTo_Joz2"]);
                // A NULL price leaves the default 0m.
                if (Dr["Cash_Price"] != DBNull.Value)
                    cash.Cash_Price=  Convert.ToDecimal(Dr["Cash_Price"]);
                // A NULL registration or record date leaves the non-nullable DateTime at
                // DateTime.MinValue, not null.
                if (Dr["Cash_RegDate"] != DBNull.Value)
                    cash.Cash_RegDate=  Convert.ToDateTime(Dr["Cash_RegDate"]);
                if (Dr["Cash_Date"] != DBNull.Value)
                    cash.Cash_Date=  Convert.ToDateTime(Dr["Cash_Date"]);
                // A NULL cheque date stays null here because the property is nullable.
                if (Dr["Cash_ChequeDate"] != DBNull.Value)
                    cash.Cash_ChequeDate=  Convert.ToDateTime(Dr["Cash_ChequeDate"]);
                if (Dr["Cash_Cancel"] != DBNull.Value)
                    cash.Cash_Cancel=  Convert.ToBoolean(Dr["Cash_Cancel"]);
                if (Dr["Cash_Archive"] != DBNull.Value)
                    cash.Cash_Archive=  Convert.ToBoolean(Dr["Cash_Archive"]);
                // The key is read from the row rather than copied from the argument, so it stays 0
                // when no row was found.
                if (Dr["Cash_ID"] != DBNull.Value)
                    cash.Cash_ID=  Convert.ToInt64(Dr["Cash_ID"]);
                if (Dr["Cash_Branch_Ref"] != DBNull.Value)
                    cash.Cash_Branch_Ref=  Convert.ToInt64(Dr["Cash_Branch_Ref"]);
                if (Dr["Cash_Department_Ref"] != DBNull.Value)
                    cash.Cash_Department_Ref=  Convert.ToInt64(Dr["Cash_Department_Ref"]);
                if (Dr["Cash_Year_Ref"] != DBNull.Value)
                    cash.Cash_Year_Ref=  Convert.ToInt64(Dr["Cash_Year_Ref"]);
                if (Dr["Cash_Term_Ref"] != DBNull.Value)
                    cash.Cash_Term_Ref=  Convert.ToInt64(Dr["Cash_Term_Ref"]);
                if (Dr["Cash_User_Ref"] != DBNull.Value)
                    cash.Cash_User_Ref=  Convert.ToInt64(Dr["Cash_User_Ref"]);
                if (Dr["Cash_Customer_Ref"] != DBNull.Value)
                    cash.Cash_Customer_Ref=  Convert.ToInt64(Dr["Cash_Customer_Ref"]);
                if (Dr["Cash_Account_Ref"] != DBNull.Value)
                    cash.Cash_Account_Ref=  Convert.ToInt64(Dr["Cash_Account_Ref"]);
                if (Dr["Cash_PaymentType_Ref"] != DBNull.Value)
                    cash.Cash_PaymentType_Ref=  Convert.ToInt64(Dr["Cash_PaymentType_Ref"]);
                if (Dr["Cash_ChargePlace_Ref"] != DBNull.Value)
                    cash.Cash_ChargePlace_Ref=  Convert.ToInt64(Dr["Cash_ChargePlace_Ref"]);
                if (Dr["Cash_Cash_Ref"] != DBNull.Value)
                    cash.Cash_Cash_Ref=  Convert.ToInt64(Dr["Cash_Cash_Ref"]);
                if (Dr["Cash_OnlinePayment_Ref"] != DBNull.Value)
                    cash.Cash_OnlinePayment_Ref=  Convert.ToInt64(Dr["Cash_OnlinePayment_Ref"]);
                if (Dr["Cash_Number"] != DBNull.Value)
                    cash.Cash_Number=  Convert.ToInt64(Dr["Cash_Number"]);
                // A NULL text column leaves the property null rather than an empty string.
                if (Dr["Cash_DocNumber"] != DBNull.Value)
                    cash.Cash_DocNumber=  Convert.ToString(Dr["Cash_DocNumber"]);
                if (Dr["Cash_BankName"] != DBNull.Value)
                    cash.Cash_BankName=  Convert.ToString(Dr["Cash_BankName"]);
                if (Dr["Cash_BranchName"] != DBNull.Value)
                    cash.Cash_BranchName=  Convert.ToString(Dr["Cash_BranchName"]);
                if (Dr["Cash_PayTo"] != DBNull.Value)
                    cash.Cash_PayTo=  Convert.ToString(Dr["Cash_PayTo"]);
                if (Dr["Cash_For"] != DBNull.Value)
                    cash.Cash_For=  Convert.ToString(Dr["Cash_For"]);
                if (Dr["Cash_Description"] != DBNull.Value)
                    cash.Cash_Description=  Convert.ToString(Dr["Cash_Description"]);
                if (Dr["Cash_Barat"] != DBNull.Value)
                    cash.Cash_Barat=  Convert.ToString(Dr["Cash_Barat"]);
                if (Dr["Cash_ChequeNumber"] != DBNull.Value)
                    cash.Cash_ChequeNumber=  Convert.ToString(Dr["Cash_ChequeNumber"]);
                if (Dr["Cash_RefferenceNumber"] != DBNull.Value)
                    cash.Cash_RefferenceNumber=  Convert.ToString(Dr["Cash_RefferenceNumber"]);
                if (Dr["Cash_Picture"] != DBNull.Value)
                    cash.Cash_Picture=  Convert.ToString(Dr["Cash_Picture"]);
            }
            // The reader is closed before its connection, and the object is returned whether or
            // not a row was read.
            Dr.Close();
            Conn.Close();
            return cash;
        }

        /// <summary>
        /// Returns the first column of the first row as a string. When the procedure yields no row
        /// it returns "", and a DBNull value also converts to "". The string's content comes
        /// entirely from the procedure.
        /// </summary>
        public static string CanDeleteCsh_Cash(long Cash_ID)
        {
            string RefsName = "";
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("CanDeleteCsh_Cash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Conn.Open();
            SqlDataReader Dr = Cmd.ExecuteReader();
            if(Dr.Read())
            {
                // Dr[0] reads by position, so the procedure's first column must hold the value.
                RefsName = Convert.ToString(Dr[0]);
            }
            Dr.Close();
            Conn.Close();
            return RefsName;
        }

        /// <summary>
        /// Returns the first column of the first row as a long, or 0 when there is no row. Example:
        /// for branch 2 and year 4, a procedure returning 57 gives 57, and an empty result gives 0.
        /// </summary>
        public static long SelectCsh_CashMaxNumber(long Branch_ID, long Year_ID)
        {
            long CashMaxNumber = 0;
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectCsh_CashMaxNumber", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            Cmd.Parameters.AddWithValue("@Year_ID", Year_ID);
            Conn.Open();
            SqlDataReader Dr = Cmd.ExecuteReader();
            if (Dr.Read())
            {
                // A DBNull in this column throws InvalidCastException, since only the no-row case
                // falls back to the 0 default.
                CashMaxNumber = Convert.ToInt64(Dr[0]);
            }
            // The reader is not closed on its own here. Closing the connection ends it.
            Conn.Close();
            return CashMaxNumber;
        }

        /// <summary>
        /// Passes the record's own Cash_ID together with the number, branch and year, and returns
        /// the procedure's first column as a bool. It is false when there is no row.
        /// </summary>
        public static bool ExistsCashNumber(long Cash_ID, long Cash_Number, long Branch_ID, long Year_ID)
        {
            bool Exists = false;
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("ExistsCashNumber", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Cmd.Parameters.AddWithValue("@Cash_Number", Cash_Number);
            Cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            Cmd.Parameters.AddWithValue("@Year_ID", Year_ID);
            Conn.Open();
            SqlDataReader Dr = Cmd.ExecuteReader();
            if(Dr.Read())
            {
                // Convert.ToBoolean accepts a bit column or any numeric value, where nonzero
                // becomes true. A string column must read "True" or "False".
                Exists = Convert.ToBoolean(Dr[0]);
            }
            Dr.Close();
            Conn.Close();
            return Exists;
        }

        /// <summary>
        /// Starts from the string "0", so a call that reads no row returns "0" rather than "". The
        /// value stays a string, and the caller must parse it to do arithmetic.
        /// </summary>
        public static string SelectCsh_CashMaxDocNumber(byte Kind, long Year_ID, long Account_ID)
        {
            string CashMaxDocNumber = "0";
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectCsh_CashMaxDocNumber", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Kind", Kind);
            Cmd.Parameters.AddWithValue("@Year_ID", Year_ID);
            Cmd.Parameters.AddWithValue("@Account_ID", Account_ID);
            Conn.Open();
            SqlDataReader Dr = Cmd.ExecuteReader();
            if(Dr.Read())
            {
                // A DBNull in the first column converts to "", which replaces the "0" default.
                CashMaxDocNumber = Convert.ToString(Dr[0]);
            }
            Dr.Close();
            Conn.Close();
            return CashMaxDocNumber;
        }

        /// <summary>
        /// Works like ExistsCashNumber but matches a string document number within a kind, year and
        /// account.
        /// </summary>
        public static bool ExistsCashDocNumber(long Cash_ID, string Cash_DocNumber, byte Kind, long Year_ID, long Account_ID)
        {
            bool Exists=false;
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("ExistsCashDocNumber", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Cmd.Parameters.AddWithValue("@Cash_DocNumber", Cash_DocNumber);
            Cmd.Parameters.AddWithValue("@Kind", Kind);
            Cmd.Parameters.AddWithValue("@Year_ID", Year_ID);
            Cmd.Parameters.AddWithValue("@Account_ID", Account_ID); 
            Conn.Open();
            SqlDataReader Dr = Cmd.ExecuteReader();
            if (Dr.Read())
            {
                Exists = Convert.ToBoolean(Dr[0]);
            }
            Dr.Close();
            Conn.Close();
            return Exists;
        }

        /// <summary>
        /// Calls InsertPaymentForCash for one record and returns the affected-row count. It is -1
        /// when the procedure suppresses row counts.
        /// </summary>
        public static int InsertPaymentForCash(long Cash_ID)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("InsertPaymentForCash", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Conn.Open();
            int Result = Cmd.ExecuteNonQuery();
            Conn.Close();
            return Result;
        }

        /// <summary>
        /// Looks up a cheque number within a branch only, with no year, and passes Cash_ID as well.
        /// It returns the procedure's first column as a bool, or false when no row comes back.
        /// </summary>
        public static bool CheckCashChequeNumber(long Cash_ID, long Cash_Branch_Ref, string Cash_ChequeNumber)
        {
            bool Exists = false;
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("CheckCashChequeNumber", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Cash_ID", Cash_ID);
            Cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            // The string goes through AddWithValue as given, so its SQL type is inferred from the
            // .NET string.
            Cmd.Parameters.AddWithValue("@Cash_ChequeNumber", Cash_ChequeNumber);
            Conn.Open();
            SqlDataReader Dr = Cmd.ExecuteReader();
            if (Dr.Read())
            {
                Exists = Convert.ToBoolean(Dr[0]);
            }
            Dr.Close();
            Conn.Close();
            return Exists;
        }
    }
}
