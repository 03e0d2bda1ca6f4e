/*
 * Keeps named assessment records per company reference in SQL Server through stored procedures,
 * and each call opens and closes its own connection from DefaultConnection. Insert writes the key
 * returned by the procedure into the caller's object, Update changes only the name of the row with
 * that key, and SelectAll lists one company's records. CanDeleteAssessment asks the database for a
 * message about a key. DeletePay_Assessment does not consult it, so callers decide whether to run
 * that check before deleting.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pay_Assessment
    {
        public long Assessment_ID { get; set; }
        public long Assessment_Company_Ref { get; set; }
        public string Assessment_Name { get; set; }
        /// <summary>
        /// Returns ExecuteNonQuery's count, which is 0 when no row had that ID.
        /// </summary>
        public static int DeletePay_Assessment(long Assessment_ID)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("DeletePay_Assessment", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assessment_ID", Assessment_ID);
            connection.Open();
            int rowAffected = command.ExecuteNonQuery();
            connection.Close();
            return rowAffected;
        }
        /// <summary>
        /// Sends the company reference and name. The key from the procedure's RETURN value is then
        /// written into assessment.Assessment_ID, which the caller sees on the same object.
        /// </summary>
        public static void InsertPay_Assessment(ref Pay_Assessment assessment)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("InsertPay_Assessment", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assessment_Company_Ref", assessment.Assessment_Company_Ref);
            command.Parameters.AddWithValue("@Assessment_Name", assessment.Assessment_Name);
            SqlParameter parameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parameter.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(parameter);
            connection.Open();
            command.ExecuteNonQuery();
            assessment.Assessment_ID = Convert.ToInt64(parameter.Value);
            connection.Close();
        }
        /// <summary>
        /// Sends only the ID and the name, so the company reference stored at insert stays
        /// unchanged.
        /// </summary>
        public static void UpdatePay_Assessment(Pay_Assessment assessment)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("UpdatePay_Assessment", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assessment_ID", assessment.Assessment_ID);
            command.Parameters.AddWithValue("@Assessment_Name", assessment.Assessment_Name);
            connection.Open();
            command.ExecuteNonQuery();
            connection.Close();
        }

        /// <summary>
        /// Returns an empty list when the company has no records. A NULL column leaves 0 or null in
        /// its property.
        /// </summary>
        public static List<Pay_Assessment> SelectAllPay_Assessment(long Assessment_Company_Ref)
        {
            List<Pay_Assessment> records = new List<Pay_Assessment>();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("SelectAllPay_Assessment", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assessment_Company_Ref", Assessment_Company_Ref);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Pay_Assessment item = new Pay_Assessment();
                if (reader["Assessment_ID"] != DBNull.Value)
                    item.Assessment_ID = Convert.ToInt64(reader["Assessment_ID"]);
                if (reader["Assessment_Company_Ref"] != DBNull.Value)
                    item.Assessment_Company_Ref = Convert.ToInt64(reader["Assessment_Company_Ref"]);
                if (reader["Assessment_Name"] != DBNull.Value)
                    item.Assessment_Name = Convert.ToString(reader["Assessment_Name"]);
                records.Add(item);
            }
            reader.Close();
            connection.Close();
            return records;
        }
        /// <summary>
        /// Returns the first column of the first row as text, or the empty string when the
        /// procedure yields no row. Convert.ToString turns DBNull into an empty string, so a NULL
        /// value looks the same to the caller as no row.
        /// </summary>
        public static String CanDeleteAssessment(long Assessment_ID)
        {
            string Msg = "";
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("CanDeleteAssessment", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assessment_ID", Assessment_ID);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                Msg = Convert.ToString(reader[0]);
            }

            reader.Close();
            connection.Close();
            return Msg;
        }
    }
}
