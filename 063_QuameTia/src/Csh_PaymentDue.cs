/*
 * Maps payment-due rows between SQL Server stored procedures and plain objects. Each static method
 * opens its own connection from the "DefaultConnection" configuration entry, runs one procedure
 * and closes the connection before returning, so calls share no state. Insert writes the generated
 * ID back onto the object, Update then uses that ID to find the row, and both select methods
 * rebuild objects column by column from a data reader.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Instances hold data only; all database work goes through the static methods, which take or
    /// return these objects.
    /// </summary>
    public class Csh_PaymentDue
    {
        #region [ Properties ]

        public Int64 PaymentDue_ID { get; set; }
        public Int64 PaymentDue_Term_Ref { get; set; }
        /// <summary>
        /// Registration_Ref and PaymentDate are nullable so a database NULL survives the round
        /// trip: the selects leave them null when the column is NULL.
        /// </summary>
        public Int64? PaymentDue_Registration_Ref { get; set; }
        public Int64 PaymentDue_Customer_Ref { get; set; }
        public DateTime PaymentDue_Date { get; set; }
        public Decimal PaymentDue_Amount { get; set; }
        public DateTime? PaymentDue_PaymentDate { get; set; }
        /// <summary>
        /// Deferment is an int here, and the selects leave it at 0 when the column is NULL, so
        /// after a read 0 and NULL cannot be told apart.
        /// </summary>
        public int PaymentDue_Deferment { get; set; }
        public Decimal PaymentDue_Penalty { get; set; }

        #endregion

        #region [ CRUD Methods ]

        /// <summary>
        /// Returns the count from ExecuteNonQuery, which is the number of rows the procedure
        /// affected, or -1 if the procedure suppresses row counts with SET NOCOUNT ON.
        /// </summary>
        public static int DeleteCsh_PaymentDue(Int64 PaymentDue_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteCsh_PaymentDue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PaymentDue_ID", PaymentDue_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }

        /// <summary>
        /// The object is changed in place: once the procedure has run, its PaymentDue_ID is set
        /// from the procedure's return value, so the caller can pass the same object straight on to
        /// UpdateCsh_PaymentDue.
        /// </summary>
        public static void InsertCsh_PaymentDue(ref Csh_PaymentDue paymentDue)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertCsh_PaymentDue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PaymentDue_Term_Ref", paymentDue.PaymentDue_Term_Ref);
            // A null Registration_Ref or PaymentDate is sent as DBNull.Value; the
            // nullable properties are the only way this class can express "no value" for those
            // columns.
            cmd.Parameters.AddWithValue("@PaymentDue_Registration_Ref", (object)paymentDue.PaymentDue_Registration_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@PaymentDue_Customer_Ref", paymentDue.PaymentDue_Customer_Ref);
            cmd.Parameters.AddWithValue("@PaymentDue_Date", paymentDue.PaymentDue_Date);
            cmd.Parameters.AddWithValue("@PaymentDue_Amount", paymentDue.PaymentDue_Amount);
            cmd.Parameters.AddWithValue("@PaymentDue_PaymentDate", (object)paymentDue.PaymentDue_PaymentDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@PaymentDue_Deferment", paymentDue.PaymentDue_Deferment);
            cmd.Parameters.AddWithValue("@PaymentDue_Penalty", paymentDue.PaymentDue_Penalty);
            // The return value is declared BigInt to match the Int64 ID; it is only filled in
            // after ExecuteNonQuery completes, which is why it is read after that call inside the
            // try.
            SqlParameter RETURN_VALUE = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            RETURN_VALUE.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(RETURN_VALUE);
            conn.Open();
            try
            {
                cmd.ExecuteNonQuery();
                paymentDue.PaymentDue_ID = Convert.ToInt64(RETURN_VALUE.Value);
            }
            finally
            {
                // Closing in finally releases the connection even if the procedure throws, and in
                // that case the object's ID is left unchanged.
                conn.Close();
            }
        }

        /// <summary>
        /// Sends only the ID and the five value columns; Term, Registration and Customer references
        /// are not passed, so changes to those properties are not saved by this method.
        /// </summary>
        public static void UpdateCsh_PaymentDue(Csh_PaymentDue paymentDue)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateCsh_PaymentDue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PaymentDue_ID", paymentDue.PaymentDue_ID);
            cmd.Parameters.AddWithValue("@PaymentDue_Date", paymentDue.PaymentDue_Date);
            cmd.Parameters.AddWithValue("@PaymentDue_Amount", paymentDue.PaymentDue_Amount);
            cmd.Parameters.AddWithValue("@PaymentDue_PaymentDate", (object)paymentDue.PaymentDue_PaymentDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@PaymentDue_Deferment", paymentDue.PaymentDue_Deferment);
            cmd.Parameters.AddWithValue("@PaymentDue_Penalty", paymentDue.PaymentDue_Penalty);
            conn.Open();
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        #endregion

        #region [ Select Methods ]

        public static List<Csh_PaymentDue> SelectAllCsh_PaymentDue(Int64? PaymentDue_Term_Ref = null, Int64? PaymentDue_Registration_Ref = null, Int64? PaymentDue_Customer_Ref = null)
        {
            List<Csh_PaymentDue> list = new List<Csh_PaymentDue>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCsh_PaymentDue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            if (PaymentDue_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@PaymentDue_Term_Ref", PaymentDue_Term_Ref);
            }
            if (PaymentDue_Registration_Ref != null)
            {
                cmd.Parameters.AddWithValue("@PaymentDue_Registration_Ref", PaymentDue_Registration_Ref);
            }
            if (PaymentDue_Customer_Ref != null)
            {
                cmd.Parameters.AddWithValue("@PaymentDue_Customer_Ref", PaymentDue_Customer_Ref);
            }
            conn.Open();
            SqlDataReader DataReader = cmd.ExecuteReader();
            while (DataReader.Read())
            {
                Csh_PaymentDue paymentDue = new Csh_PaymentDue();
                // Columns are read by name, so the result set must contain all nine; a missing one
                // makes the reader's indexer throw. A NULL column leaves the property at its
                // default: 0 for numbers, DateTime.MinValue for PaymentDue_Date, null for the two
                // nullable properties.
                if (DataReader["PaymentDue_Deferment"] != DBNull.Value)
                    paymentDue.PaymentDue_Deferment = Convert.ToInt32(DataReader["PaymentDue_Deferment"]);
                if (DataReader["PaymentDue_Amount"] != DBNull.Value)
                    paymentDue.PaymentDue_Amount = Convert.ToDecimal(DataReader["PaymentDue_Amount"]);
                if (DataReader["PaymentDue_Penalty"] != DBNull.Value)
                    paymentDue.PaymentDue_Penalty = Convert.ToDecimal(DataReader["PaymentDue_Penalty"]);
                if (DataReader["PaymentDue_Date"] != DBNull.Value)
                    paymentDue.PaymentDue_Date = Convert.ToDateTime(DataReader["PaymentDue_Date"]);
                if (DataReader["PaymentDue_PaymentDate"] != DBNull.Value)
                    paymentDue.PaymentDue_PaymentDate = Convert.ToDateTime(DataReader["PaymentDue_PaymentDate"]);
                if (DataReader["PaymentDue_ID"] != DBNull.Value)
                    paymentDue.PaymentDue_ID = Convert.ToInt64(DataReader["PaymentDue_ID"]);
                if (DataReader["PaymentDue_Term_Ref"] != DBNull.Value)
                    paymentDue.PaymentDue_Term_Ref = Convert.ToInt64(DataReader["PaymentDue_Term_Ref"]);
                if (DataReader["PaymentDue_Registration_Ref"] != DBNull.Value)
                    paymentDue.PaymentDue_Registration_Ref = Convert.ToInt64(DataReader["PaymentDue_Registration_Ref"]);
                if (DataReader["PaymentDue_Customer_Ref"] != DBNull.Value)
                    paymentDue.PaymentDue_Customer_Ref = Convert.ToInt64(DataReader["PaymentDue_Customer_Ref"]);
                list.Add(paymentDue);
            }
            DataReader.Close();
            conn.Close();
            return list;
        }

        /// <summary>
        /// Only the first row is read. When no row matches, the returned object is still non-null,
        /// with PaymentDue_ID at 0 and every other property at its default, so callers must check
        /// the ID rather than test for null.
        /// </summary>
        public static Csh_PaymentDue SelectCsh_PaymentDue(Int64 PaymentDue_ID)
        {
            Csh_PaymentDue paymentDue = new Csh_PaymentDue();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectCsh_PaymentDue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PaymentDue_ID", PaymentDue_ID);
            conn.Open();
            SqlDataReader DataReader = cmd.ExecuteReader();
            if (DataReader.Read())
            {
                if (DataReader["PaymentDue_Deferment"] != DBNull.Value)
                    paymentDue.PaymentDue_Deferment = Convert.ToInt32(DataReader["PaymentDue_Deferment"]);
                if (DataReader["PaymentDue_Amount"] != DBNull.Value)
                    paymentDue.PaymentDue_Amount = Convert.ToDecimal(DataReader["PaymentDue_Amount"]);
                if (DataReader["PaymentDue_Penalty"] != DBNull.Value)
                    paymentDue.PaymentDue_Penalty = Convert.ToDecimal(DataReader["PaymentDue_Penalty"]);
                if (DataReader["PaymentDue_Date"] != DBNull.Value)
                    paymentDue.PaymentDue_Date = Convert.ToDateTime(DataReader["PaymentDue_Date"]);
                if (DataReader["PaymentDue_PaymentDate"] != DBNull.Value)
                    paymentDue.PaymentDue_PaymentDate = Convert.ToDateTime(DataReader["PaymentDue_PaymentDate"]);
                if (DataReader["PaymentDue_ID"] != DBNull.Value)
                    paymentDue.PaymentDue_ID = Convert.ToInt64(DataReader["PaymentDue_ID"]);
                if (DataReader["PaymentDue_Term_Ref"] != DBNull.Value)
                    paymentDue.PaymentDue_Term_Ref = Convert.ToInt64(DataReader["PaymentDue_Term_Ref"]);
                if (DataReader["PaymentDue_Registration_Ref"] != DBNull.Value)
                    paymentDue.PaymentDue_Registration_Ref = Convert.ToInt64(DataReader["PaymentDue_Registration_Ref"]);
                if (DataReader["PaymentDue_Customer_Ref"] != DBNull.Value)
                    paymentDue.PaymentDue_Customer_Ref = Convert.ToInt64(DataReader["PaymentDue_Customer_Ref"]);
            }
            DataReader.Close();
            conn.Close();
            return paymentDue;
        }

        #endregion
    }
}
