/*
 * Stores the detail rows of an assessment, each holding two decimal amounts and a double value,
 * through stored procedures that use the detail ID as key and the assessment reference for
 * grouping. Each method opens and closes its own connection from DefaultConnection. Insert writes
 * the returned key back into the caller's object, and Update sends every writable field, including
 * the assessment reference. AssessmentDtl_Row is only read from SelectAll's result and is never
 * sent by Insert or Update.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pay_AssessmentDtl
    {
        public long AssessmentDtl_ID { get; set; }
        public long AssessmentDtl_Assessment_Ref { get; set; }
        /// <summary>
        /// Filled only from SelectAll's AssessmentDtl_Row column. Setting it on an instance has no
        /// effect on what Insert or Update store.
        /// </summary>
        public int AssessmentDtl_Row { get; set; }
        /// <summary>
        /// This amount and AssessmentDtl_Amount2 are decimals, so their values pass to and from the
        /// database as exact decimals rather than as the double used for AssessmentDtl_Cent.
        /// </summary>
        public decimal AssessmentDtl_Amount1 { get; set; }
        public decimal AssessmentDtl_Amount2 { get; set; }
        public double AssessmentDtl_Cent { get; set; }
        /// <summary>
        /// Deletes one detail row by its key and returns ExecuteNonQuery's count, which is 0 when
        /// nothing matched.
        /// </summary>
        public static int DeletePay_AssessmentDtl(long AssessmentDtl_ID)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("DeletePay_AssessmentDtl", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssessmentDtl_ID", AssessmentDtl_ID);
            connection.Open();
            int rowAffected = command.ExecuteNonQuery();
            connection.Close();
            return rowAffected;
        }
        /// <summary>
        /// Sends the assessment reference, both amounts and AssessmentDtl_Cent. The key from the
        /// procedure's RETURN value is copied into AssessmentDtl_ID once execution ends.
        /// </summary>
        public static void InsertPay_AssessmentDtl(ref Pay_AssessmentDtl assessmentDtl)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("InsertPay_AssessmentDtl", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssessmentDtl_Assessment_Ref", assessmentDtl.AssessmentDtl_Assessment_Ref);
            command.Parameters.AddWithValue("@AssessmentDtl_Amount1", assessmentDtl.AssessmentDtl_Amount1);
            command.Parameters.AddWithValue("@AssessmentDtl_Amount2", assessmentDtl.AssessmentDtl_Amount2);
            command.Parameters.AddWithValue("@AssessmentDtl_Cent", assessmentDtl.AssessmentDtl_Cent);
            SqlParameter parameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parameter.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(parameter);
            connection.Open();
            command.ExecuteNonQuery();
            assessmentDtl.AssessmentDtl_ID = Convert.ToInt64(parameter.Value);
            connection.Close();
        }
        /// <summary>
        /// Includes the parent reference, so the stored row takes whatever
        /// AssessmentDtl_Assessment_Ref holds on the object, which can move the row to another
        /// assessment.
        /// </summary>
        public static void UpdatePay_AssessmentDtl(Pay_AssessmentDtl assessmentDtl)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("UpdatePay_AssessmentDtl", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssessmentDtl_ID", assessmentDtl.AssessmentDtl_ID);
            command.Parameters.AddWithValue("@AssessmentDtl_Assessment_Ref", assessmentDtl.AssessmentDtl_Assessment_Ref);
            command.Parameters.AddWithValue("@AssessmentDtl_Amount1", assessmentDtl.AssessmentDtl_Amount1);
            command.Parameters.AddWithValue("@AssessmentDtl_Amount2", assessmentDtl.AssessmentDtl_Amount2);
            command.Parameters.AddWithValue("@AssessmentDtl_Cent", assessmentDtl.AssessmentDtl_Cent);
            connection.Open();
            command.ExecuteNonQuery();
            connection.Close();
        }
        
        /// <summary>
        /// Returns the detail rows of one assessment, or an empty list when it has none.
        /// </summary>
        public static List<Pay_AssessmentDtl> SelectAllPay_AssessmentDtl(long AssessmentDtl_Assessment_Ref)
        {
            List<Pay_AssessmentDtl> records = new List<Pay_AssessmentDtl>();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("SelectAllPay_AssessmentDtl", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssessmentDtl_Assessment_Ref", AssessmentDtl_Assessment_Ref);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Pay_AssessmentDtl item = new Pay_AssessmentDtl();
                // Any NULL column keeps its default, so a NULL amount reads as 0m, exactly like a
                // stored zero.
                if (reader["AssessmentDtl_Row"] != DBNull.Value)
                    item.AssessmentDtl_Row = Convert.ToInt32(reader["AssessmentDtl_Row"]);
                if (reader["AssessmentDtl_Amount1"] != DBNull.Value)
                    item.AssessmentDtl_Amount1 = Convert.ToDecimal(reader["AssessmentDtl_Amount1"]);
                if (reader["AssessmentDtl_Amount2"] != DBNull.Value)
                    item.AssessmentDtl_Amount2 = Convert.ToDecimal(reader["AssessmentDtl_Amount2"]);
                if (reader["AssessmentDtl_Cent"] != DBNull.Value)
                    item.AssessmentDtl_Cent = Convert.ToSingle(reader["AssessmentDtl_Cent"]);
                if (reader["AssessmentDtl_ID"] != DBNull.Value)
                    item.AssessmentDtl_ID = Convert.ToInt64(reader["AssessmentDtl_ID"]);
                if (reader["AssessmentDtl_Assessment_Ref"] != DBNull.Value)
                    item.AssessmentDtl_Assessment_Ref = Convert.ToInt64(reader["AssessmentDtl_Assessment_Ref"]);
                records.Add(item);
            }
            reader.Close();
            connection.Close();
            return records;
        }
    }
}
