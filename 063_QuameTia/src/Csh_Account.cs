/*
 * Moves account records between objects and a SQL Server database through stored procedures. Each
 * static method reads the "DefaultConnection" connection string, builds a command for the
 * procedure named after the operation, and opens its own connection. It closes that connection
 * before returning, so no connection or other state is shared between calls. Insert sends the
 * object's columns and writes the procedure's return value back as Account_ID, and update sends
 * the ID with the editable columns. The three selects copy rows into new objects, leaving a
 * property at its default when its column is NULL. CanDeleteAccount fetches a text message for an
 * ID, and DeleteCsh_Account runs the delete and reports the affected-row count.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
namespace QuameTia
{
  /// <summary>
  /// Holds one account row: its key and owner references, bank details, an opening amount, and
  /// three parallel sets of seven Int64 codes. The sets use no prefix, a Pay_ prefix and a Ret_
  /// prefix, and each is made of Coll, Moein and Joz1 to Joz5. Instances have no behavior of their
  /// own; all reading and writing goes through the static methods below.
  /// </summary>
  public class Csh_Account
    {
        /// <summary>
        /// Key of the row; 0 until InsertCsh_Account stores the procedure's return value here or a
        /// select reads it from the Account_ID column.
        /// </summary>
        public Int64 Account_ID { get; set; }
        /// <summary>
        /// Owning company. Insert always sends it, and both list queries always send it as their
        /// one required filter.
        /// </summary>
        public Int64 Account_Company_Ref { get; set; }
        /// <summary>
        /// Nullable so that an account with no branch can be stored as NULL. Insert maps null to
        /// DBNull.Value, and the selects leave it null when the column is NULL.
        /// </summary>
        public Int64? Account_Branch_Ref { get; set; }
        /// <summary>
        /// Same null handling as the branch reference; both list queries also accept it as an
        /// optional filter.
        /// </summary>
        public Int64?Account_Bank_Ref { get; set; }
        /// <summary>
        /// Name, number, branch name and branch code are plain strings. Insert and update send them
        /// as given, and the selects leave them null when the column is NULL.
        /// </summary>
        public string Account_Name { get; set; }
        public string Account_Number { get; set; }
        public string Account_BranchName { get; set; }
        public string Account_BranchCode { get; set; }
        /// <summary>
        /// Opening amount as decimal; the selects fill it with Convert.ToDecimal and leave 0 when
        /// the column is NULL.
        /// </summary>
        public decimal Account_FirstAmount { get; set; }
        /// <summary>
        /// Nullable date: insert sends a null value as NULL, and reading a NULL column leaves it
        /// null.
        /// </summary>
        public DateTime? Account_OpenDate { get; set; } 
        public string Account_Description { get; set; } 
        /// <summary>
        /// Plain bool, so a NULL Account_IsCash column reads as false.
        /// </summary>
        public bool Account_IsCash { get; set; }
        /// <summary>
        /// Read by the selects but never sent by insert or update, so this class only reports the
        /// stored value.
        /// </summary>
        public Int64? Account_Print_ref { get; set; }
        /// <summary>
        /// First of the unprefixed set of seven codes. Insert, update and every select move all
        /// seven together, and a NULL column leaves a value at 0.
        /// </summary>
        public Int64 Account_Coll { get; set; }
        public Int64 Account_Moein { get; set; }
        public Int64 Account_Joz1 { get; set; }
        public Int64 Account_Joz2 { get; set; }
        public Int64 Account_Joz3 { get; set; }
        public Int64 Account_Joz4 { get; set; }
        public Int64 Account_Joz5 { get; set; }
        /// <summary>
        /// The Pay_ set mirrors the unprefixed set field for field, with the same 0 default on
        /// NULL.
        /// </summary>
        public Int64 Account_Pay_Coll { get; set; }
        public Int64 Account_Pay_Moein { get; set; }
        public Int64 Account_Pay_Joz1 { get; set; }
        public Int64 Account_Pay_Joz2 { get; set; }
        public Int64 Account_Pay_Joz3 { get; set; }
        public Int64 Account_Pay_Joz4 { get; set; }
        public Int64 Account_Pay_Joz5 { get; set; }
        /// <summary>
        /// The Ret_ set is the third copy of the same seven-field shape.
        /// </summary>
        public Int64 Account_Ret_Coll { get; set; }
        public Int64 Account_Ret_Moein { get; set; }
        public Int64 Account_Ret_Joz1 { get; set; }
        public Int64 Account_Ret_Joz2 { get; set; }
        public Int64 Account_Ret_Joz3 { get; set; }
        public Int64 Account_Ret_Joz4 { get; set; }
        public Int64 Account_Ret_Joz5 { get; set; }
        /// <summary>
        /// Sent by insert and update and also usable as a list filter; a NULL column reads as
        /// false.
        /// </summary>
        public bool Account_Archive { get; set; }
        /// <summary>
        /// Filled only by SelectAllCsh_Account from the UserAccountRel_ID column. The other selects
        /// leave it null, and neither write method sends it.
        /// </summary>
        public Int64? UserAccountRel_ID { get; set; }

        //*******************************
        public static int DeleteCsh_Account(Int64 Account_ID)
        {
            // Runs the DeleteCsh_Account procedure for one key and returns ExecuteNonQuery's
            // result, which is the row count the server reports for the call.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteCsh_Account", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Account_ID", Account_ID);
            
            // Open runs before the try block, so a failed Open throws with nothing to close. Once
            // the connection is open, the finally block closes it even when the procedure raises
            // an error.
            myConnection.Open();
            Int32 returnID;
            try
            {
                // If the procedure sets NOCOUNT ON, SQL Server reports -1 here instead of a row
                // count.
                returnID = myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
            return returnID;
        }
        //*******************************
        public static void InsertCsh_Account(ref Csh_Account account)
        {
            // Creates a row through the InsertCsh_Account procedure and writes the new key into
            // the passed object. Any Account_ID already on the object is ignored because it is not
            // sent.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertCsh_Account", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Insert sends every stored column except Account_ID, Account_Print_ref and
            // UserAccountRel_ID. Those three are set only by the database or by the selects. A
            // missing branch, bank, open date or description is sent as NULL.
            myCommand.Parameters.AddWithValue("@Account_Company_Ref", account.Account_Company_Ref);
            // The cast to object is needed so both sides of ?? share a type. A non-null Int64? is
            // boxed as its Int64 value, and null falls through to DBNull.Value.
            myCommand.Parameters.AddWithValue("@Account_Branch_Ref", (object)account.Account_Branch_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Account_Bank_Ref", (object)account.Account_Bank_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Account_Name", account.Account_Name);
            myCommand.Parameters.AddWithValue("@Account_Number",account.Account_Number);
            myCommand.Parameters.AddWithValue("@Account_BranchName", account.Account_BranchName);
            myCommand.Parameters.AddWithValue("@Account_BranchCode", account.Account_BranchCode);
            myCommand.Parameters.AddWithValue("@Account_FirstAmount", account.Account_FirstAmount);
            myCommand.Parameters.AddWithValue("@Account_OpenDate", (object)account.Account_OpenDate ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Account_Description", (object)account.Account_Description ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Account_IsCash", account.Account_IsCash);
            myCommand.Parameters.AddWithValue("@Account_Coll", account.Account_Coll);
            myCommand.Parameters.AddWithValue("@Account_Moein", account.Account_Moein);
            myCommand.Parameters.AddWithValue("@Account_Joz1", account.Account_Joz1);
            myCommand.Parameters.AddWithValue("@Account_Joz2", account.Account_Joz2);
            myCommand.Parameters.AddWithValue("@Account_Joz3", account.Account_Joz3);
            myCommand.Parameters.AddWithValue("@Account_Joz4", account.Account_Joz4);
            myCommand.Parameters.AddWithValue("@Account_Joz5", account.Account_Joz5);
            myCommand.Parameters.AddWithValue("@Account_Pay_Coll", account.Account_Pay_Coll);
            myCommand.Parameters.AddWithValue("@Account_Pay_Moein", account.Account_Pay_Moein);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz1", account.Account_Pay_Joz1);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz2", account.Account_Pay_Joz2);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz3", account.Account_Pay_Joz3);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz4", account.Account_Pay_Joz4);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz5", account.Account_Pay_Joz5);
            myCommand.Parameters.AddWithValue("@Account_Ret_Coll", account.Account_Ret_Coll);
            myCommand.Parameters.AddWithValue("@Account_Ret_Moein", account.Account_Ret_Moein);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz1", account.Account_Ret_Joz1);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz2", account.Account_Ret_Joz2);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz3", account.Account_Ret_Joz3);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz4", account.Account_Ret_Joz4);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz5", account.Account_Ret_Joz5);
            myCommand.Parameters.AddWithValue("@Account_Archive", account.Account_Archive);
            // The new key arrives as the procedure's RETURN value, not as a result set or an
            // OUTPUT parameter, so this parameter's direction must be ReturnValue to receive it.
            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt)
                                     {
                                         Direction = ParameterDirection.ReturnValue
                                     };
            myCommand.Parameters.Add(outputIdParam);
            // The connection opens only after every parameter is in place and is closed right
            // after the key is copied out.
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Return values are filled only once the command has finished, so this read must
            // follow ExecuteNonQuery. Example: if the procedure ends with RETURN 42, Value holds
            // 42, and account.Account_ID becomes 42 on the caller's object.
            account.Account_ID = Convert.ToInt64(outputIdParam.Value);
            myConnection.Close();
        }
        //*******************************
        public static void UpdateCsh_Account(Csh_Account account)
        {
            // Overwrites an existing row, chosen by Account_ID, with the object's values through
            // the UpdateCsh_Account procedure. The company, branch, bank and print references and
            // UserAccountRel_ID are not sent, so this method passes no new values for them.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateCsh_Account", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Account_ID selects the row to change; an object that was never inserted or selected
            // still holds 0 here.
            myCommand.Parameters.AddWithValue("@Account_ID", account.Account_ID);
            myCommand.Parameters.AddWithValue("@Account_Name", account.Account_Name);
            myCommand.Parameters.AddWithValue("@Account_Number", account.Account_Number);
            myCommand.Parameters.AddWithValue("@Account_BranchName", account.Account_BranchName);
            myCommand.Parameters.AddWithValue("@Account_BranchCode", account.Account_BranchCode);
            myCommand.Parameters.AddWithValue("@Account_FirstAmount", account.Account_FirstAmount);
            myCommand.Parameters.AddWithValue("@Account_OpenDate", account.Account_OpenDate);
            myCommand.Parameters.AddWithValue("@Account_Description", account.Account_Description);
            myCommand.Parameters.AddWithValue("@Account_IsCash", account.Account_IsCash);
            myCommand.Parameters.AddWithValue("@Account_Coll", account.Account_Coll);
            myCommand.Parameters.AddWithValue("@Account_Moein", account.Account_Moein);
            myCommand.Parameters.AddWithValue("@Account_Joz1", account.Account_Joz1);
            myCommand.Parameters.AddWithValue("@Account_Joz2", account.Account_Joz2);
            myCommand.Parameters.AddWithValue("@Account_Joz3", account.Account_Joz3);
            myCommand.Parameters.AddWithValue("@Account_Joz4", account.Account_Joz4);
            myCommand.Parameters.AddWithValue("@Account_Joz5", account.Account_Joz5);
            myCommand.Parameters.AddWithValue("@Account_Pay_Coll", account.Account_Pay_Coll);
            myCommand.Parameters.AddWithValue("@Account_Pay_Moein", account.Account_Pay_Moein);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz1", account.Account_Pay_Joz1);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz2", account.Account_Pay_Joz2);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz3", account.Account_Pay_Joz3);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz4", account.Account_Pay_Joz4);
            myCommand.Parameters.AddWithValue("@Account_Pay_Joz5", account.Account_Pay_Joz5);
            myCommand.Parameters.AddWithValue("@Account_Ret_Coll", account.Account_Ret_Coll);
            myCommand.Parameters.AddWithValue("@Account_Ret_Moein", account.Account_Ret_Moein);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz1", account.Account_Ret_Joz1);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz2", account.Account_Ret_Joz2);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz3", account.Account_Ret_Joz3);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz4", account.Account_Ret_Joz4);
            myCommand.Parameters.AddWithValue("@Account_Ret_Joz5", account.Account_Ret_Joz5);
            myCommand.Parameters.AddWithValue("@Account_Archive", account.Account_Archive);
            // The connection opens only after the command is fully built, so an error while adding
            // parameters cannot leave a connection open.
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        //*******************************
        public static List<Csh_Account> SelectAllCsh_Account(Int64 Account_Company_Ref,Int64? Account_Branch_Ref = null, Int64? Account_Bank_Ref = null, Int64? UserAccountRel_User_Ref = null, bool? Account_Archive = null)
        {
            // Returns every row the SelectAllCsh_Account procedure yields for a company, narrowed
            // by optional filters. The result is an empty list, never null, when no row comes
            // back.
            List<Csh_Account> accounts = new List<Csh_Account>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllCsh_Account", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Account_Company_Ref", Account_Company_Ref);
            // Each optional filter is added only when the caller passes a value, so an omitted
            // filter is missing from the call rather than sent as NULL, and the procedure applies
            // its own default. Example: SelectAllCsh_Account(5, Account_Archive: false) sends only
            // @Account_Company_Ref = 5 and @Account_Archive = false.
            if (Account_Branch_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Account_Branch_Ref", Account_Branch_Ref);
            }
            if (Account_Bank_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Account_Bank_Ref", Account_Bank_Ref);
            }
            // User filter given by reference; each returned row also carries the UserAccountRel_ID
            // column read below.
            if (UserAccountRel_User_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@UserAccountRel_User_Ref", UserAccountRel_User_Ref);
            }
            if (Account_Archive != null)
            {
                myCommand.Parameters.AddWithValue("@Account_Archive", Account_Archive);
            }
            myConnection.Open();
            // Columns are looked up by name, so the procedure's result set must include every
            // column read below. A missing name makes the reader's indexer throw
            // IndexOutOfRangeException.
            SqlDataReader reader = myCommand.ExecuteReader();
            while (reader.Read())
            {
                // A fresh object for each row, so the defaults 0, false and null stand for NULL
                // columns and nothing carries over from the previous row.
                Csh_Account account = new Csh_Account();
                // Every read is guarded by a DBNull check because Convert.ToInt64, ToBoolean,
                // ToDecimal and ToDateTime throw on DBNull.Value. The Convert calls also accept
                // compatible numeric column types, such as an int column widened to Int64.
                if (reader["Account_Archive"] != DBNull.Value) account.Account_Archive = Convert.ToBoolean(reader["Account_Archive"]);
                if (reader["Account_Coll"] != DBNull.Value) account.Account_Coll = Convert.ToInt64(reader["Account_Coll"]);
                if (reader["Account_Moein"] != DBNull.Value) account.Account_Moein = Convert.ToInt64(reader["Account_Moein"]);
                if (reader["Account_Joz1"] != DBNull.Value) account.Account_Joz1 = Convert.ToInt64(reader["Account_Joz1"]);
                if (reader["Account_Joz2"] != DBNull.Value) account.Account_Joz2 = Convert.ToInt64(reader["Account_Joz2"]);
                if (reader["Account_Joz3"] != DBNull.Value) account.Account_Joz3 = Convert.ToInt64(reader["Account_Joz3"]);
                if (reader["Account_Joz4"] != DBNull.Value) account.Account_Joz4 = Convert.ToInt64(reader["Account_Joz4"]);
                if (reader["Account_Joz5"] != DBNull.Value) account.Account_Joz5 = Convert.ToInt64(reader["Account_Joz5"]);
                if (reader["Account_Pay_Coll"] != DBNull.Value) account.Account_Pay_Coll = Convert.ToInt64(reader["Account_Pay_Coll"]);
                if (reader["Account_Pay_Moein"] != DBNull.Value) account.Account_Pay_Moein = Convert.ToInt64(reader["Account_Pay_Moein"]);
                if (reader["Account_Pay_Joz1"] != DBNull.Value) account.Account_Pay_Joz1 = Convert.ToInt64(reader["Account_Pay_Joz1"]);
                if (reader["Account_Pay_Joz2"] != DBNull.Value) account.Account_Pay_Joz2 = Convert.ToInt64(reader["Account_Pay_Joz2"]);
                if (reader["Account_Pay_Joz3"] != DBNull.Value) account.Account_Pay_Joz3 = Convert.ToInt64(reader["Account_Pay_Joz3"]);
                if (reader["Account_Pay_Joz4"] != DBNull.Value) account.Account_Pay_Joz4 = Convert.ToInt64(reader["Account_Pay_Joz4"]);
                if (reader["Account_Pay_Joz5"] != DBNull.Value) account.Account_Pay_Joz5 = Convert.ToInt64(reader["Account_Pay_Joz5"]);
                if (reader["Account_Ret_Coll"] != DBNull.Value) account.Account_Ret_Coll = Convert.ToInt64(reader["Account_Ret_Coll"]);
                if (reader["Account_Ret_Moein"] != DBNull.Value) account.Account_Ret_Moein = Convert.ToInt64(reader["Account_Ret_Moein"]);
                if (reader["Account_Ret_Joz1"] != DBNull.Value) account.Account_Ret_Joz1 = Convert.ToInt64(reader["Account_Ret_Joz1"]);
                if (reader["Account_Ret_Joz2"] != DBNull.Value) account.Account_Ret_Joz2 = Convert.ToInt64(reader["Account_Ret_Joz2"]);
                if (reader["Account_Ret_Joz3"] != DBNull.Value) account.Account_Ret_Joz3 = Convert.ToInt64(reader["Account_Ret_Joz3"]);
                if (reader["Account_Ret_Joz4"] != DBNull.Value) account.Account_Ret_Joz4 = Convert.ToInt64(reader["Account_Ret_Joz4"]);
                if (reader["Account_Ret_Joz5"] != DBNull.Value) account.Account_Ret_Joz5 = Convert.ToInt64(reader["Account_Ret_Joz5"]);
                
                if (reader["Account_FirstAmount"] != DBNull.Value) account.Account_FirstAmount = Convert.ToDecimal(reader["Account_FirstAmount"]);
               
                if (reader["Account_OpenDate"] != DBNull.Value) account.Account_OpenDate = Convert.ToDateTime(reader["Account_OpenDate"]);
                
                if (reader["Account_IsCash"] != DBNull.Value) account.Account_IsCash = Convert.ToBoolean(reader["Account_IsCash"]);
                // The key is read like any other column, so it stays 0 only if the procedure
                // returns NULL for it.
                if (reader["Account_ID"] != DBNull.Value) account.Account_ID = Convert.ToInt64(reader["Account_ID"]);
                if (reader["Account_Company_Ref"] != DBNull.Value) account.Account_Company_Ref = Convert.ToInt64(reader["Account_Company_Ref"]);
                if (reader["Account_Bank_Ref"] != DBNull.Value) account.Account_Bank_Ref = Convert.ToInt64(reader["Account_Bank_Ref"]);

                if (reader["Account_Branch_Ref"] != DBNull.Value) account.Account_Branch_Ref = Convert.ToInt64(reader["Account_Branch_Ref"]);
                if (reader["Account_Print_ref"] != DBNull.Value) account.Account_Print_ref = Convert.ToInt64(reader["Account_Print_ref"]);
                // For strings the guard keeps a NULL column as a null property; Convert.ToString
                // on DBNull.Value would give an empty string instead.
                if (reader["Account_Name"] != DBNull.Value) account.Account_Name = Convert.ToString(reader["Account_Name"]);
                if (reader["Account_Number"] != DBNull.Value) account.Account_Number = Convert.ToString(reader["Account_Number"]);
                if (reader["Account_BranchName"] != DBNull.Value) account.Account_BranchName = Convert.ToString(reader["Account_BranchName"]);
                if (reader["Account_BranchCode"] != DBNull.Value) account.Account_BranchCode = Convert.ToString(reader["Account_BranchCode"]);
                if (reader["Account_Description"] != DBNull.Value) account.Account_Description = Convert.ToString(reader["Account_Description"]);
                
                
                // Of the three selects, only this one reads UserAccountRel_ID.
                if (reader["UserAccountRel_ID"] != DBNull.Value) account.UserAccountRel_ID = Convert.ToInt64(reader["UserAccountRel_ID"]);
                accounts.Add(account);
            }
            // The reader is closed before the connection. All rows have already been copied into
            // the list, so nothing is read after the method returns.
            reader.Close();
            myConnection.Close();

            return accounts;
        }
        //*******************************

        public static Csh_Account SelectCsh_Account(Int64 Account_ID)
        {
            // Loads one account by key. The object is created before the query runs, so when no
            // row matches, the caller gets an empty instance with Account_ID 0 rather than null.
            Csh_Account account = new Csh_Account();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectCsh_Account", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Account_ID", Account_ID);
            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            // Only the first row is read; any further rows from the procedure are ignored.
            if (reader.Read())
            {
                if (reader["Account_Archive"] != DBNull.Value) account.Account_Archive = Convert.ToBoolean(reader["Account_Archive"]);
                if (reader["Account_Coll"] != DBNull.Value) account.Account_Coll = Convert.ToInt64(reader["Account_Coll"]);
                if (reader["Account_Moein"] != DBNull.Value) account.Account_Moein = Convert.ToInt64(reader["Account_Moein"]);
                if (reader["Account_Joz1"] != DBNull.Value) account.Account_Joz1 = Convert.ToInt64(reader["Account_Joz1"]);
                if (reader["Account_Joz2"] != DBNull.Value) account.Account_Joz2 = Convert.ToInt64(reader["Account_Joz2"]);
                if (reader["Account_Joz3"] != DBNull.Value) account.Account_Joz3 = Convert.ToInt64(reader["Account_Joz3"]);
                if (reader["Account_Joz4"] != DBNull.Value) account.Account_Joz4 = Convert.ToInt64(reader["Account_Joz4"]);
                if (reader["Account_Joz5"] != DBNull.Value) account.Account_Joz5 = Convert.ToInt64(reader["Account_Joz5"]);
                if (reader["Account_Pay_Coll"] != DBNull.Value) account.Account_Pay_Coll = Convert.ToInt64(reader["Account_Pay_Coll"]);
                if (reader["Account_Pay_Moein"] != DBNull.Value) account.Account_Pay_Moein = Convert.ToInt64(reader["Account_Pay_Moein"]);
                if (reader["Account_Pay_Joz1"] != DBNull.Value) account.Account_Pay_Joz1 = Convert.ToInt64(reader["Account_Pay_Joz1"]);
                if (reader["Account_Pay_Joz2"] != DBNull.Value) account.Account_Pay_Joz2 = Convert.ToInt64(reader["Account_Pay_Joz2"]);
                if (reader["Account_Pay_Joz3"] != DBNull.Value) account.Account_Pay_Joz3 = Convert.ToInt64(reader["Account_Pay_Joz3"]);
                if (reader["Account_Pay_Joz4"] != DBNull.Value) account.Account_Pay_Joz4 = Convert.ToInt64(reader["Account_Pay_Joz4"]);
                if (reader["Account_Pay_Joz5"] != DBNull.Value) account.Account_Pay_Joz5 = Convert.ToInt64(reader["Account_Pay_Joz5"]);
                if (reader["Account_Ret_Coll"] != DBNull.Value) account.Account_Ret_Coll = Convert.ToInt64(reader["Account_Ret_Coll"]);
                if (reader["Account_Ret_Moein"] != DBNull.Value) account.Account_Ret_Moein = Convert.ToInt64(reader["Account_Ret_Moein"]);
                if (reader["Account_Ret_Joz1"] != DBNull.Value) account.Account_Ret_Joz1 = Convert.ToInt64(reader["Account_Ret_Joz1"]);
                if (reader["Account_Ret_Joz2"] != DBNull.Value) account.Account_Ret_Joz2 = Convert.ToInt64(reader["Account_Ret_Joz2"]);
                if (reader["Account_Ret_Joz3"] != DBNull.Value) account.Account_Ret_Joz3 = Convert.ToInt64(reader["Account_Ret_Joz3"]);
                if (reader["Account_Ret_Joz4"] != DBNull.Value) account.Account_Ret_Joz4 = Convert.ToInt64(reader["Account_Ret_Joz4"]);
                if (reader["Account_Ret_Joz5"] != DBNull.Value) account.Account_Ret_Joz5 = Convert.ToInt64(reader["Account_Ret_Joz5"]);

                if (reader["Account_FirstAmount"] != DBNull.Value) account.Account_FirstAmount = Convert.ToDecimal(reader["Account_FirstAmount"]);
                if (reader["Account_OpenDate"] != DBNull.Value) account.Account_OpenDate = Convert.ToDateTime(reader["Account_OpenDate"]);
              
                if (reader["Account_IsCash"] != DBNull.Value) account.Account_IsCash = Convert.ToBoolean(reader["Account_IsCash"]);
                if (reader["Account_ID"] != DBNull.Value) account.Account_ID = Convert.ToInt64(reader["Account_ID"]);
                if (reader["Account_Company_Ref"] != DBNull.Value) account.Account_Company_Ref = Convert.ToInt64(reader["Account_Company_Ref"]);
                if (reader["Account_Bank_Ref"] != DBNull.Value) account.Account_Bank_Ref = Convert.ToInt64(reader["Account_Bank_Ref"]);

                if (reader["Account_Branch_Ref"] != DBNull.Value) account.Account_Branch_Ref = Convert.ToInt64(reader["Account_Branch_Ref"]);
                if (reader["Account_Print_ref"] != DBNull.Value) account.Account_Print_ref = Convert.ToInt64(reader["Account_Print_ref"]);
                if (reader["Account_Name"] != DBNull.Value) account.Account_Name = Convert.ToString(reader["Account_Name"]);
                if (reader["Account_Number"] != DBNull.Value) account.Account_Number = Convert.ToString(reader["Account_Number"]);
                if (reader["Account_BranchName"] != DBNull.Value) account.Account_BranchName = Convert.ToString(reader["Account_BranchName"]);
                if (reader["Account_BranchCode"] != DBNull.Value) account.Account_BranchCode = Convert.ToString(reader["Account_BranchCode"]);
                if (reader["Account_Description"] != DBNull.Value) account.Account_Description = Convert.ToString(reader["Account_Description"]);
            }
        
            // UserAccountRel_ID is not read by this select and stays null on the returned object.
            reader.Close();
            myConnection.Close();
            return account;
        }
        //*******************************
        public static List<Csh_Account> SelectUser_Accounts(Int64 Account_Company_Ref, Int64? UserAccountRel_Branch_Ref = null, string UserName = null, Int64? Account_Bank_Ref = null, bool? Account_Archive = null)
        {
            // Lists a company's accounts through the SelectUser_Accounts procedure, narrowed by an
            // optional user name, branch, bank and archive flag. Unlike SelectAllCsh_Account, the
            // user is given by name and the branch filter goes to @UserAccountRel_Branch_Ref.
            List<Csh_Account> accounts = new List<Csh_Account>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectUser_Accounts", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Account_Company_Ref", Account_Company_Ref);
            // UserName is tested only against null, so an empty string is still sent as a filter
            // value.
            if (UserName != null) { myCommand.Parameters.AddWithValue("@UserName", UserName); }
            if (UserAccountRel_Branch_Ref != null) { myCommand.Parameters.AddWithValue("@UserAccountRel_Branch_Ref", UserAccountRel_Branch_Ref); }
            
            if (Account_Bank_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Account_Bank_Ref", Account_Bank_Ref);
            }
            // Passing true or false filters on the flag; leaving it null sends no @Account_Archive
            // parameter at all.
            if (Account_Archive != null)
            {
                myCommand.Parameters.AddWithValue("@Account_Archive", Account_Archive);
            }
            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            // Same row mapping as SelectAllCsh_Account except for UserAccountRel_ID, which this
            // select does not read and leaves null.
            while (reader.Read())
            {
                Csh_Account account = new Csh_Account();
                if (reader["Account_Archive"] != DBNull.Value) account.Account_Archive = Convert.ToBoolean(reader["Account_Archive"]);
                if (reader["Account_Coll"] != DBNull.Value) account.Account_Coll = Convert.ToInt64(reader["Account_Coll"]);
                if (reader["Account_Moein"] != DBNull.Value) account.Account_Moein = Convert.ToInt64(reader["Account_Moein"]);
                if (reader["Account_Joz1"] != DBNull.Value) account.Account_Joz1 = Convert.ToInt64(reader["Account_Joz1"]);
                if (reader["Account_Joz2"] != DBNull.Value) account.Account_Joz2 = Convert.ToInt64(reader["Account_Joz2"]);
                if (reader["Account_Joz3"] != DBNull.Value) account.Account_Joz3 = Convert.ToInt64(reader["Account_Joz3"]);
                if (reader["Account_Joz4"] != DBNull.Value) account.Account_Joz4 = Convert.ToInt64(reader["Account_Joz4"]);
                if (reader["Account_Joz5"] != DBNull.Value) account.Account_Joz5 = Convert.ToInt64(reader["Account_Joz5"]);
                if (reader["Account_Pay_Coll"] != DBNull.Value) account.Account_Pay_Coll = Convert.ToInt64(reader["Account_Pay_Coll"]);
                if (reader["Account_Pay_Moein"] != DBNull.Value) account.Account_Pay_Moein = Convert.ToInt64(reader["Account_Pay_Moein"]);
                if (reader["Account_Pay_Joz1"] != DBNull.Value) account.Account_Pay_Joz1 = Convert.ToInt64(reader["Account_Pay_Joz1"]);
                if (reader["Account_Pay_Joz2"] != DBNull.Value) account.Account_Pay_Joz2 = Convert.ToInt64(reader["Account_Pay_Joz2"]);
                if (reader["Account_Pay_Joz3"] != DBNull.Value) account.Account_Pay_Joz3 = Convert.ToInt64(reader["Account_Pay_Joz3"]);
                if (reader["Account_Pay_Joz4"] != DBNull.Value) account.Account_Pay_Joz4 = Convert.ToInt64(reader["Account_Pay_Joz4"]);
                if (reader["Account_Pay_Joz5"] != DBNull.Value) account.Account_Pay_Joz5 = Convert.ToInt64(reader["Account_Pay_Joz5"]);
                if (reader["Account_Ret_Coll"] != DBNull.Value) account.Account_Ret_Coll = Convert.ToInt64(reader["Account_Ret_Coll"]);
                if (reader["Account_Ret_Moein"] != DBNull.Value) account.Account_Ret_Moein = Convert.ToInt64(reader["Account_Ret_Moein"]);
                if (reader["Account_Ret_Joz1"] != DBNull.Value) account.Account_Ret_Joz1 = Convert.ToInt64(reader["Account_Ret_Joz1"]);
                if (reader["Account_Ret_Joz2"] != DBNull.Value) account.Account_Ret_Joz2 = Convert.ToInt64(reader["Account_Ret_Joz2"]);
                if (reader["Account_Ret_Joz3"] != DBNull.Value) account.Account_Ret_Joz3 = Convert.ToInt64(reader["Account_Ret_Joz3"]);
                if (reader["Account_Ret_Joz4"] != DBNull.Value) account.Account_Ret_Joz4 = Convert.ToInt64(reader["Account_Ret_Joz4"]);
                if (reader["Account_Ret_Joz5"] != DBNull.Value) account.Account_Ret_Joz5 = Convert.ToInt64(reader["Account_Ret_Joz5"]);

                if (reader["Account_FirstAmount"] != DBNull.Value) account.Account_FirstAmount = Convert.ToDecimal(reader["Account_FirstAmount"]);
                if (reader["Account_OpenDate"] != DBNull.Value) account.Account_OpenDate = Convert.ToDateTime(reader["Account_OpenDate"]);

                if (reader["Account_IsCash"] != DBNull.Value) account.Account_IsCash = Convert.ToBoolean(reader["Account_IsCash"]);
                if (reader["Account_ID"] != DBNull.Value) account.Account_ID = Convert.ToInt64(reader["Account_ID"]);
                if (reader["Account_Company_Ref"] != DBNull.Value) account.Account_Company_Ref = Convert.ToInt64(reader["Account_Company_Ref"]);
                if (reader["Account_Bank_Ref"] != DBNull.Value) account.Account_Bank_Ref = Convert.ToInt64(reader["Account_Bank_Ref"]);

                if (reader["Account_Branch_Ref"] != DBNull.Value) account.Account_Branch_Ref = Convert.ToInt64(reader["Account_Branch_Ref"]);
                if (reader["Account_Print_ref"] != DBNull.Value) account.Account_Print_ref = Convert.ToInt64(reader["Account_Print_ref"]);
                if (reader["Account_Name"] != DBNull.Value) account.Account_Name = Convert.ToString(reader["Account_Name"]);
                if (reader["Account_Number"] != DBNull.Value) account.Account_Number = Convert.ToString(reader["Account_Number"]);
                if (reader["Account_BranchName"] != DBNull.Value) account.Account_BranchName = Convert.ToString(reader["Account_BranchName"]);
                if (reader["Account_BranchCode"] != DBNull.Value) account.Account_BranchCode = Convert.ToString(reader["Account_BranchCode"]);
                if (reader["Account_Description"] != DBNull.Value) account.Account_Description = Convert.ToString(reader["Account_Description"]);
                accounts.Add(account);
            }
            reader.Close();
            myConnection.Close();
            // Returns an empty list when nothing matches.
            return accounts;
        }
        //*******************************
        public static string CanDeleteAccount(long Account_ID)
        {
            // Asks the CanDeleteAccount procedure about one key and returns the first column of
            // its first row as text. The result starts as an empty string, which is what the
            // caller gets when the procedure returns no row.
            string message = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteAccount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Account_ID", Account_ID);
           

            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();

            
            if (reader.Read())
            {
                // The column is read by position 0, so its name in the procedure does not matter.
                // A NULL value there converts to an empty string through Convert.ToString.
                message = Convert.ToString(reader[0]);
            }
            reader.Close();
            myConnection.Close();
            return message;
        }
        //*******************************
    }
}
