/*
 * Moves one basket-detail row between instances of the class below and the database. Each static
 * method opens its own connection from the DefaultConnection string and calls one stored procedure
 * of the same name. Insert sends every field except the ID and writes the procedure's return value
 * back into the caller's object as its new ID. Select reads one row into a fresh object and skips
 * NULL columns. The two updates and the delete work by ID and report the affected-row count, as a
 * number or as a test against zero; no state is kept between calls.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Each instance holds the columns of one row; the static methods below fill it from the
    /// database or copy it into procedure parameters.
    /// </summary>
    public class Por_BasketDtl
    {
        public long BasketDtl_ID { get; set; }
        public long BasketDtl_Basket_Ref { get; set; }
        public string BasketDtl_TableName { get; set; }
        public long BasketDtl_ItemID { get; set; }
        /// <summary>
        /// The three nullable references stay null when their column is NULL on select; every other
        /// field keeps its default (0, false or null) in that case.
        /// </summary>
        public long? BasketDtl_Term_Ref { get; set; }
        public long? BasketDtl_Department_Ref { get; set; }
        public long? BasketDtl_Branch_Ref { get; set; }
        public decimal BasketDtl_Salary { get; set; }
        public decimal BasketDtl_SessionSalary { get; set; }
        public int BasketDtl_SessionCount { get; set; }
        public bool BasketDtl_Ok { get; set; }


        /// <summary>
        /// The object is passed by ref and its BasketDtl_ID is overwritten after the call; whatever
        /// ID it held beforehand is not sent to the procedure.
        /// </summary>
        public static void InsertPor_BasketDtl(ref Por_BasketDtl basketDtl)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("InsertPor_BasketDtl", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.AddWithValue("@BasketDtl_Basket_Ref", basketDtl.BasketDtl_Basket_Ref);
            cmnd.Parameters.AddWithValue("@BasketDtl_TableName", basketDtl.BasketDtl_TableName);
            cmnd.Parameters.AddWithValue("@BasketDtl_ItemID", basketDtl.BasketDtl_ItemID);
            cmnd.Parameters.AddWithValue("@BasketDtl_Term_Ref", basketDtl.BasketDtl_Term_Ref);
            cmnd.Parameters.AddWithValue("@BasketDtl_Department_Ref", basketDtl.BasketDtl_Department_Ref);
            cmnd.Parameters.AddWithValue("@BasketDtl_Branch_Ref", basketDtl.BasketDtl_Branch_Ref);
            cmnd.Parameters.AddWithValue("@BasketDtl_Salary", basketDtl.BasketDtl_Salary);
            cmnd.Parameters.AddWithValue("@BasketDtl_SessionSalary", basketDtl.BasketDtl_SessionSalary);
            cmnd.Parameters.AddWithValue("@BasketDtl_SessionCount", basketDtl.BasketDtl_SessionCount);
            cmnd.Parameters.AddWithValue("@BasketDtl_Ok", basketDtl.BasketDtl_Ok);
            // The procedure's RETURN value arrives through this parameter and is only filled in
            // once ExecuteNonQuery has finished, which is why the ID is read after the call; a
            // return of 57, for example, sets BasketDtl_ID to 57.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            cmnd.Parameters.Add(returnValue);
            conn.Open();
            cmnd.ExecuteNonQuery();
            basketDtl.BasketDtl_ID = Convert.ToInt64(returnValue.Value);
            conn.Close();
        }

        /// <summary>
        /// Sends the ID and the other fields, but the department and branch references are not
        /// among the parameters here. Returns true when the procedure reports at least one affected
        /// row; a procedure that reports no count gives -1 and so false.
        /// </summary>
        public static bool UpdatePor_BasketDtl(Por_BasketDtl basketDtl)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("UpdatePor_BasketDtl", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.AddWithValue("@BasketDtl_ID", basketDtl.BasketDtl_ID);
            cmnd.Parameters.AddWithValue("@BasketDtl_Basket_Ref", basketDtl.BasketDtl_Basket_Ref);
            cmnd.Parameters.AddWithValue("@BasketDtl_TableName", basketDtl.BasketDtl_TableName);
            cmnd.Parameters.AddWithValue("@BasketDtl_ItemID", basketDtl.BasketDtl_ItemID);
            cmnd.Parameters.AddWithValue("@BasketDtl_Term_Ref", basketDtl.BasketDtl_Term_Ref);
            cmnd.Parameters.AddWithValue("@BasketDtl_Salary", basketDtl.BasketDtl_Salary);
            cmnd.Parameters.AddWithValue("@BasketDtl_SessionSalary", basketDtl.BasketDtl_SessionSalary);
            cmnd.Parameters.AddWithValue("@BasketDtl_SessionCount", basketDtl.BasketDtl_SessionCount);
            cmnd.Parameters.AddWithValue("@BasketDtl_Ok", basketDtl.BasketDtl_Ok);
            conn.Open();
            bool res = cmnd.ExecuteNonQuery() > 0;
            conn.Close();
            return res;
        }

        /// <summary>
        /// Changes only the flag of the row with the given ID, with the same
        /// true-when-rows-affected result as the full update.
        /// </summary>
        public static bool UpdatePor_BasketDtl_OK(long BasketDtl_ID, bool ok)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("UpdatePor_BasketDtl_OK", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.AddWithValue("@BasketDtl_ID", BasketDtl_ID);
            cmnd.Parameters.AddWithValue("@BasketDtl_Ok", ok);
            conn.Open();
            bool res = cmnd.ExecuteNonQuery() > 0;
            conn.Close();
            return res;
        }

        /// <summary>
        /// Returns the raw affected-row count, so 1 means a row was removed, 0 means no row had
        /// this ID and -1 means the procedure reported no count.
        /// </summary>
        public static int DeletePor_BasketDtl(long BasketDtl_ID)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("DeletePor_BasketDtl", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.AddWithValue("@BasketDtl_ID", BasketDtl_ID);
            conn.Open();
            int result = cmnd.ExecuteNonQuery();
            conn.Close();
            return result;
        }

        /// <summary>
        /// When no row matches, the reader yields nothing and the fresh object comes back
        /// unchanged, with BasketDtl_ID 0, null references and a null TableName.
        /// </summary>
        public static Por_BasketDtl SelectPor_BasketDtl(long BasketDtl_ID)
        {
            Por_BasketDtl basketDtl = new Por_BasketDtl();
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("SelectPor_BasketDtl", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.AddWithValue("@BasketDtl_ID", BasketDtl_ID);
            conn.Open();
            SqlDataReader reader = cmnd.ExecuteReader();
            if (reader.Read())
            {
                #region
                // Each column is looked up by name, so a column missing from the procedure's
                // result raises IndexOutOfRangeException, while a NULL value just leaves the
                // field's default in place.
                if (reader["BasketDtl_Ok"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_Ok = Convert.ToBoolean(reader["BasketDtl_Ok"]);
                }
                if (reader["BasketDtl_ID"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_ID = Convert.ToInt64(reader["BasketDtl_ID"]);
                }
                if (reader["BasketDtl_Basket_Ref"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_Basket_Ref = Convert.ToInt64(reader["BasketDtl_Basket_Ref"]);
                }
                if (reader["BasketDtl_ItemID"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_ItemID = Convert.ToInt64(reader["BasketDtl_ItemID"]);
                }
                if (reader["BasketDtl_Term_Ref"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_Term_Ref = Convert.ToInt64(reader["BasketDtl_Term_Ref"]);
                }
                if (reader["BasketDtl_Branch_Ref"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_Branch_Ref = Convert.ToInt64(reader["BasketDtl_Branch_Ref"]);
                }
                if (reader["BasketDtl_Department_Ref"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_Department_Ref = Convert.ToInt64(reader["BasketDtl_Department_Ref"]);
                }
                if (reader["BasketDtl_Salary"] != DBNull.Value)
                {
                    // Salary is a decimal property and is read through Convert.ToDecimal, so a
                    // stored value of 12.75 comes back as 12.75.
                    basketDtl.BasketDtl_Salary = Convert.ToDecimal(reader["BasketDtl_Salary"]);
                }
                if (reader["BasketDtl_SessionSalary"] != DBNull.Value)
                {
                    // The same decimal conversion keeps the per-session price, for example 4.5
                    // stays 4.5.
                    basketDtl.BasketDtl_SessionSalary = Convert.ToDecimal(reader["BasketDtl_SessionSalary"]);
                }
                if (reader["BasketDtl_SessionCount"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_SessionCount = Convert.ToInt32(reader["BasketDtl_SessionCount"]);
                }
                if (reader["BasketDtl_TableName"] != DBNull.Value)
                {
                    basketDtl.BasketDtl_TableName = Convert.ToString(reader["BasketDtl_TableName"]);
                }

                #endregion
            }
            reader.Close();
            conn.Close();
            return basketDtl;
        }
    }
}
