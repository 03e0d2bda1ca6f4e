/*
 * Maps a company's payment-type records to Pub_PaymentType objects through stored procedures on
 * the DefaultConnection string, with each method owning one short-lived connection.
 * InsertPub_PaymentType gets the new key through the procedure's RETURN value, and the update and
 * delete methods then locate the row by PaymentType_ID. Two readers copy the same eleven columns
 * with the same NULL handling: SelectAllPub_PaymentType for a company's list and
 * SelectPub_PaymentType for one row, so a column change has to be made in both.
 * CanDeletePaymentType returns a single text value from its procedure. Each command runs inside
 * try/finally, so the reader and connection are closed even when execution throws.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// The flags are bool and are sent as bit, PaymentType_Type is a byte sent as tinyint, and
    /// PaymentType_Kind is a short sent as smallint. These types bound which values the select
    /// methods can convert back.
    /// </summary>
    public class Pub_PaymentType
    {
        public long PaymentType_ID      { get; set; }
        public long PaymentType_Company_Ref    { get; set; }
        public string PaymentType_Name     { get; set; }
        public bool PaymentType_HasDate    { get; set; }
        public bool PaymentType_EPayment    { get; set; }
        public byte PaymentType_Type     { get; set; }
        public short PaymentType_Kind     { get; set; }
        public bool PaymentType_ImportType    { get; set; }
        public bool PaymentType_ExportType    { get; set; }
        public bool PaymentType_Locked     { get; set; }
        public bool PaymentType_Archive    { get; set; }
        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, which is -1 when the procedure
        /// suppresses counts.
        /// </summary>
        public static int DeletePub_PaymentType(long PaymentType_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_PaymentType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PaymentType_ID",PaymentType_ID);
            myConnection.Open();
            try
            {
                return myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }
        /// <summary>
        /// Sends all ten non-key fields, including PaymentType_Locked. The RETURN value read after
        /// execution becomes PaymentType_ID on the passed object, which keeps its old ID if the
        /// call throws.
        /// </summary>
        public static void InsertPub_PaymentType(ref Pub_PaymentType type)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_PaymentType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PaymentType_Company_Ref",type.PaymentType_Company_Ref);
            myCommand.Parameters.AddWithValue("@PaymentType_Name",type.PaymentType_Name);
            myCommand.Parameters.AddWithValue("@PaymentType_HasDate",type.PaymentType_HasDate);
            myCommand.Parameters.AddWithValue("@PaymentType_EPayment",type.PaymentType_EPayment);
            myCommand.Parameters.AddWithValue("@PaymentType_Type",type.PaymentType_Type);
            myCommand.Parameters.AddWithValue("@PaymentType_Kind",type.PaymentType_Kind);
            myCommand.Parameters.AddWithValue("@PaymentType_ImportType",type.PaymentType_ImportType);
            myCommand.Parameters.AddWithValue("@PaymentType_ExportType",type.PaymentType_ExportType);
            myCommand.Parameters.AddWithValue("@PaymentType_Locked",type.PaymentType_Locked);
            myCommand.Parameters.AddWithValue("@PaymentType_Archive",type.PaymentType_Archive);
            // The parameter is declared BigInt, but a SQL Server procedure RETURNs an int, so IDs
            // arrive within the int range and Convert.ToInt64 widens them.
            SqlParameter outPutParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outPutParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(outPutParameter);
            myConnection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
                type.PaymentType_ID = Convert.ToInt64(outPutParameter.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }
        /// <summary>
        /// Keyed by PaymentType_ID. PaymentType_Locked is not among the parameters, so this method
        /// does not write a lock change made on the object. Archive and the other flags are
        /// written.
        /// </summary>
        public static void UpdatePub_PaymentType(Pub_PaymentType type)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePub_PaymentType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PaymentType_ID",type.PaymentType_ID);
            myCommand.Parameters.AddWithValue("@PaymentType_Company_Ref",type.PaymentType_Company_Ref);
            myCommand.Parameters.AddWithValue("@PaymentType_Name",type.PaymentType_Name);
            myCommand.Parameters.AddWithValue("@PaymentType_HasDate",type.PaymentType_HasDate);
            myCommand.Parameters.AddWithValue("@PaymentType_EPayment",type.PaymentType_EPayment);
            myCommand.Parameters.AddWithValue("@PaymentType_Type",type.PaymentType_Type);
            myCommand.Parameters.AddWithValue("@PaymentType_Kind",type.PaymentType_Kind);
            myCommand.Parameters.AddWithValue("@PaymentType_ImportType",type.PaymentType_ImportType);
            myCommand.Parameters.AddWithValue("@PaymentType_ExportType",type.PaymentType_ExportType);
            myCommand.Parameters.AddWithValue("@PaymentType_Archive",type.PaymentType_Archive);
            myConnection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }
        public static  List<Pub_PaymentType> SelectAllPub_PaymentType(long PaymentType_Company_Ref,bool? PaymentType_Archive=null)
        {
            List<Pub_PaymentType> types = new List<Pub_PaymentType>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_PaymentType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PaymentType_Company_Ref", PaymentType_Company_Ref);
            if (PaymentType_Archive != null)
                myCommand.Parameters.AddWithValue("@PaymentType_Archive", PaymentType_Archive);
            myConnection.Open();
            // Starts as null so the finally can tell whether ExecuteReader returned a reader that
            // needs closing.
            SqlDataReader myReader = null;
            try
            {
            myReader = myCommand.ExecuteReader();
            // Builds one object per row, checking each column for DBNull first, so a NULL leaves
            // the default: false for the flags, 0 for the numbers and null for the name. For
            // example, a row with PaymentType_Kind NULL and PaymentType_Locked 1 gives Kind 0 and
            // Locked true.
            while (myReader.Read())
            {
                Pub_PaymentType type = new Pub_PaymentType();
                if (myReader["PaymentType_Archive"] != DBNull.Value)
                {
                    type.PaymentType_Archive = Convert.ToBoolean(myReader["PaymentType_Archive"]);
                }
                if (myReader["PaymentType_Type"] != DBNull.Value)
                {
                    // Convert.ToByte throws OverflowException outside 0 to 255, and the Int16
                    // conversion below does the same outside -32768 to 32767.
                    type.PaymentType_Type = Convert.ToByte(myReader["PaymentType_Type"]);
                }
                if (myReader["PaymentType_Kind"] != DBNull.Value)
                {
                    type.PaymentType_Kind = Convert.ToInt16(myReader["PaymentType_Kind"]);
                }
                if (myReader["PaymentType_HasDate"] != DBNull.Value)
                {
                    type.PaymentType_HasDate = Convert.ToBoolean(myReader["PaymentType_HasDate"]);
                }
                if (myReader["PaymentType_EPayment"] != DBNull.Value)
                {
                    type.PaymentType_EPayment = Convert.ToBoolean(myReader["PaymentType_EPayment"]);
                }
                if (myReader["PaymentType_ImportType"] != DBNull.Value)
                {
                    type.PaymentType_ImportType = Convert.ToBoolean(myReader["PaymentType_ImportType"]);
                }
                if (myReader["PaymentType_ExportType"] != DBNull.Value)
                {
                    type.PaymentType_ExportType = Convert.ToBoolean(myReader["PaymentType_ExportType"]);
                }
                if (myReader["PaymentType_Locked"] != DBNull.Value)
                {
                    type.PaymentType_Locked = Convert.ToBoolean(myReader["PaymentType_Locked"]);
                }
                // The key and company reference are read last, after the flags, but the column
                // order does not matter because each column is looked up by name.
                if (myReader["PaymentType_ID"] != DBNull.Value)
                {
                    type.PaymentType_ID = Convert.ToInt64(myReader["PaymentType_ID"]);
                }
                if (myReader["PaymentType_Company_Ref"] != DBNull.Value)
                {
                    type.PaymentType_Company_Ref = Convert.ToInt64(myReader["PaymentType_Company_Ref"]);
                }
                if (myReader["PaymentType_Name"] != DBNull.Value)
                {
                    type.PaymentType_Name = Convert.ToString(myReader["PaymentType_Name"]);
                }
                types.Add(type);
            }
            }
            finally
            {
                // The reader is closed before the connection, and only if ExecuteReader got as far
                // as returning one.
                if (myReader != null)
                    myReader.Close();
                myConnection.Close();
            }
            return types;

        }
        /// <summary>
        /// Always returns an object, never null. When no row matches PaymentType_ID, the result is
        /// a new Pub_PaymentType with every property at its default, so its PaymentType_ID is 0.
        /// </summary>
        public static  Pub_PaymentType SelectPub_PaymentType(long PaymentType_ID)
        {
            Pub_PaymentType type = new Pub_PaymentType();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPub_PaymentType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PaymentType_ID",PaymentType_ID);
            myConnection.Open();
            SqlDataReader myReader = null;
            try
            {
            myReader = myCommand.ExecuteReader();
            // Only the first row is copied, and any further rows are dropped when the reader
            // closes.
            if (myReader.Read())
            {
                if (myReader["PaymentType_Archive"] != DBNull.Value)
                {
                    type.PaymentType_Archive = Convert.ToBoolean(myReader["PaymentType_Archive"]);
                }
                if (myReader["PaymentType_Type"] != DBNull.Value)
                {
                    type.PaymentType_Type = Convert.ToByte(myReader["PaymentType_Type"]);
                }
                if (myReader["PaymentType_Kind"] != DBNull.Value)
                {
                    type.PaymentType_Kind = Convert.ToInt16(myReader["PaymentType_Kind"]);
                }
                if (myReader["PaymentType_HasDate"] != DBNull.Value)
                {
                    type.PaymentType_HasDate = Convert.ToBoolean(myReader["PaymentType_HasDate"]);
                }
                if (myReader["PaymentType_EPayment"] != DBNull.Value)
                {
                    type.PaymentType_EPayment = Convert.ToBoolean(myReader["PaymentType_EPayment"]);
                }
                if (myReader["PaymentType_ImportType"] != DBNull.Value)
                {
                    type.PaymentType_ImportType = Convert.ToBoolean(myReader["PaymentType_ImportType"]);
                }
                if (myReader["PaymentType_ExportType"] != DBNull.Value)
                {
                    type.PaymentType_ExportType = Convert.ToBoolean(myReader["PaymentType_ExportType"]);
                }
                if (myReader["PaymentType_Locked"] != DBNull.Value)
                {
                    type.PaymentType_Locked = Convert.ToBoolean(myReader["PaymentType_Locked"]);
                }
                if (myReader["PaymentType_ID"] != DBNull.Value)
                {
                    type.PaymentType_ID = Convert.ToInt64(myReader["PaymentType_ID"]);
                }
                if (myReader["PaymentType_Company_Ref"] != DBNull.Value)
                {
                    type.PaymentType_Company_Ref = Convert.ToInt64(myReader["PaymentType_Company_Ref"]);
                }
                if (myReader["PaymentType_Name"] != DBNull.Value)
                {
                    type.PaymentType_Name = Convert.ToString(myReader["PaymentType_Name"]);
                }
            }
            }
            finally
            {
                if (myReader != null)
                    myReader.Close();
                myConnection.Close();
            }
            return type;
        }
        /// <summary>
        /// Returns the first column of the first row as text, or the empty string when no row comes
        /// back. A NULL value there also converts to the empty string.
        /// </summary>
        public static string CanDeletePaymentType(long PaymentType_ID)
        {
            string outPut = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeletePaymentType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PaymentType_ID",PaymentType_ID);
            myConnection.Open();
            SqlDataReader myReader = null;
            try
            {
                myReader = myCommand.ExecuteReader();
                if (myReader.Read())
                    outPut = Convert.ToString(myReader[0]);
            }
            finally
            {
                if (myReader != null)
                    myReader.Close();
                myConnection.Close();
            }
            return outPut;
        }
    }
}
