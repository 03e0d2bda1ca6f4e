/*
 * Persists statement headers through named stored procedures on the DefaultConnection string, with
 * one connection per call that is closed before returning. Numbering is split between two calls.
 * SelectPay_StatementMaxNumber reads the highest number in a branch so a caller can propose the
 * next one, and ExistsStatementNumber checks a chosen number against a branch and a statement ID.
 * The insert takes its new key from the procedure's return value. Deletion has a companion
 * CanDeleteStatement call that returns text from the database.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Pay_Statement
    {
        /// <summary>
        /// 0 until InsertPay_StatementDtl's parent insert, InsertPay_Statement, sets it from the
        /// procedure's return value.
        /// </summary>
        public Int64 Statement_ID { get; set; }
        /// <summary>
        /// Branch and customer are sent on insert only; UpdatePay_Statement does not pass them.
        /// </summary>
        public Int64 Statement_Branch_Ref { get; set; }
        public Int64 Statement_Customer_Ref { get; set; }
        public Int64 Statement_EmployType_Ref { get; set; }
        public bool Statement_IsAssure { get; set; }
        public Int32 Statement_AssureType { get; set; }
        public string Statement_AssureName { get; set; }
        /// <summary>
        /// Nullable, so a statement can carry no assurance reference.
        /// </summary>
        public Nullable<Int64> Statement_Assure_Ref { get; set; }
        /// <summary>
        /// Int32 here, while SelectPay_StatementMaxNumber returns Int64, so a next number derived
        /// from it must be narrowed to fit.
        /// </summary>
        public Int32 Statement_Number { get; set; }
        /// <summary>
        /// Both dates go through AddWithValue as DateTime, so an unset default value (year 1) lies
        /// below the SQL datetime range and fails when the command is sent.
        /// </summary>
        public DateTime Statement_FromDate { get; set; }
        public DateTime Statement_ToDate { get; set; }
        public string Statement_Des { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's count: 1 for a removed row, 0 when the ID matches nothing, or
        /// -1 if the procedure turns row counting off.
        /// </summary>
        public static int DeletePay_Statement(Int64 Statement_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePay_Statement", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Statement_ID",  Statement_ID );
            
            myConnection.Open();
            int RecordCount = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return RecordCount;
        }

        /// <summary>
        /// Sends every field except the ID and writes the returned key onto the passed object.
        /// </summary>
        public static void InsertPay_Statement(ref Pay_Statement statement)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPay_Statement", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Statement_Branch_Ref", statement.Statement_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Statement_Customer_Ref", statement.Statement_Customer_Ref);
            myCommand.Parameters.AddWithValue("@Statement_EmployType_Ref", statement.Statement_EmployType_Ref);
            myCommand.Parameters.AddWithValue("@Statement_IsAssure", statement.Statement_IsAssure );
            myCommand.Parameters.AddWithValue("@Statement_AssureType", statement.Statement_AssureType);
            myCommand.Parameters.AddWithValue("@Statement_AssureName", statement.Statement_AssureName);
            myCommand.Parameters.AddWithValue("@Statement_Assure_Ref", statement.Statement_Assure_Ref);
            myCommand.Parameters.AddWithValue("@Statement_Number", statement.Statement_Number);
            myCommand.Parameters.AddWithValue("@Statement_FromDate", statement.Statement_FromDate);
            myCommand.Parameters.AddWithValue("@Statement_ToDate", statement.Statement_ToDate);
            myCommand.Parameters.AddWithValue("@Statement_Des", statement.Statement_Des );

            // The new key arrives as the RETURN value and can be read only after ExecuteNonQuery
            // completes. A procedure without an explicit RETURN gives 0.
            SqlParameter outValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(outValue);
            
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            statement.Statement_ID = Convert.ToInt64(outValue.Value);
            myConnection.Close();
        }

        /// <summary>
        /// Rewrites the row named by Statement_ID. Branch and customer are not among the
        /// parameters, so changes to them on the object are not sent.
        /// </summary>
        public static void UpdatePay_Statement(Pay_Statement statement)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePay_Statement", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Statement_ID",  statement.Statement_ID );
            myCommand.Parameters.AddWithValue("@Statement_EmployType_Ref", statement.Statement_EmployType_Ref);
            myCommand.Parameters.AddWithValue("@Statement_IsAssure",  statement.Statement_IsAssure );
            myCommand.Parameters.AddWithValue("@Statement_AssureType",  statement.Statement_AssureType );
            myCommand.Parameters.AddWithValue("@Statement_AssureName", statement.Statement_AssureName );
            myCommand.Parameters.AddWithValue("@Statement_Assure_Ref", statement.Statement_Assure_Ref);
            myCommand.Parameters.AddWithValue("@Statement_Number", statement.Statement_Number );
            myCommand.Parameters.AddWithValue("@Statement_FromDate",  statement.Statement_FromDate );
            myCommand.Parameters.AddWithValue("@Statement_ToDate",  statement.Statement_ToDate );
            myCommand.Parameters.AddWithValue("@Statement_Des",  statement.Statement_Des );

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        
        /// <summary>
        /// Gives the highest statement number in the branch; the next number is usually this value
        /// plus one (for example, 41 gives 42). An empty result set leaves 0, and a NULL in the
        /// first column leaves 0 as well. The reader is not closed explicitly
        /// and is released only when the connection closes.
        /// </summary>
        public static Int64 SelectPay_StatementMaxNumber(Int64 Statement_Branch_Ref)
        {
            Int64 retVal = 0;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPay_StatementMaxNumber", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Statement_Branch_Ref", Statement_Branch_Ref);
            
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            if (myDataReader.Read())
            {
                if (!myDataReader.IsDBNull(0))
                    retVal = Convert.ToInt64(myDataReader[0]);
            }
            myConnection.Close();

            return retVal;
        }
        /// <summary>
        /// Sends branch, statement ID and candidate number to the procedure and reads the first
        /// column of its first row as a bool; with no row, the result is false.
        /// </summary>
        public static bool ExistsStatementNumber(Int64 Statement_Branch_Ref, Int64 Statement_ID, Int32 Statement_Number)
        {
            bool retVal = false;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("ExistsStatementNumber", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Statement_Branch_Ref", Statement_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Statement_ID", Statement_ID);
            myCommand.Parameters.AddWithValue("@Statement_Number", Statement_Number);

            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            if (myDataReader.Read())
            {
                retVal = Convert.ToBoolean(myDataReader[0]);
            }
            myDataReader.Close();
            myConnection.Close();

            return retVal;
        }
        /// <summary>
        /// Returns the procedure's first-column text for the statement. The result is empty both
        /// when no row comes back and when the column is NULL, because Convert.ToString maps NULL
        /// to an empty string.
        /// </summary>
        public static string CanDeleteStatement(Int64 Statement_ID)
        {
            string retVal = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteStatement", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Statement_ID", Statement_ID);

            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            if (myDataReader.Read())
            {
                retVal = Convert.ToString(myDataReader[0]);
            }
            myDataReader.Close();
            myConnection.Close();

            return retVal;
        }

    }
}
