/*
 * Keeps named records per company reference, each with two double values, through stored
 * procedures, and every method opens and closes its own connection from DefaultConnection. Insert
 * copies the procedure's returned key into the passed object. Update changes the name and both
 * values for that key while keeping the company reference, and SelectAll lists one company's
 * records. CanDeleteAssure fetches a message from the database for a key and is separate from
 * DeletePay_Assure, which deletes without consulting it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pay_Assure
    {
        public long Assure_ID { get; set; }
        public long Assure_Company_Ref { get; set; }
        public string Assure_Name { get; set; }
        /// <summary>
        /// Insert and Update send this value and Assure_Cent2 as they are, and SelectAll reads them
        /// back. A NULL column reads as 0.
        /// </summary>
        public double Assure_Cent1 { get; set; }
        public double Assure_Cent2 { get; set; }
        /// <summary>
        /// Returns ExecuteNonQuery's count, which is 0 when no row has that key.
        /// </summary>
        public static int DeletePay_Assure(long Assure_ID)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("DeletePay_Assure", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assure_ID", Assure_ID);
            connection.Open();
            int rowAffected = command.ExecuteNonQuery();
            connection.Close();
            return rowAffected;
        }
        /// <summary>
        /// Sends the company reference, name and both values. The new key is taken from the
        /// procedure's RETURN value after the command finishes and is written into assure.
        /// </summary>
        public static void InsertPay_Assure(ref Pay_Assure assure)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("InsertPay_Assure", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assure_Company_Ref", assure.Assure_Company_Ref);
            command.Parameters.AddWithValue("@Assure_Name", assure.Assure_Name);
            command.Parameters.AddWithValue("@Assure_Cent1", assure.Assure_Cent1);
            command.Parameters.AddWithValue("@Assure_Cent2", assure.Assure_Cent2);
            SqlParameter parameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parameter.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(parameter);
            connection.Open();
            command.ExecuteNonQuery();
            assure.Assure_ID = Convert.ToInt64(parameter.Value);
            connection.Close();
        }
        /// <summary>
        /// Sends the ID, the name and both values. Assure_Company_Ref is not sent, so the reference
        /// stored at insert stays unchanged.
        /// </summary>
        public static void UpdatePay_Assure(Pay_Assure assure)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("UpdatePay_Assure", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assure_ID", assure.Assure_ID);
            command.Parameters.AddWithValue("@Assure_Name", assure.Assure_Name);
            command.Parameters.AddWithValue("@Assure_Cent1", assure.Assure_Cent1);
            command.Parameters.AddWithValue("@Assure_Cent2", assure.Assure_Cent2);
            connection.Open();
            command.ExecuteNonQuery();
            connection.Close();
        }

        /// <summary>
        /// Returns an empty list for a company with no rows. NULL columns keep their defaults (0 or
        /// null).
        /// </summary>
        public static List<Pay_Assure> SelectAllPay_Assure(long Assure_Company_Ref)
        {
            List<Pay_Assure> records = new List<Pay_Assure>();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("SelectAllPay_Assure", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assure_Company_Ref", Assure_Company_Ref);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Pay_Assure item = new Pay_Assure();
                if (reader["Assure_Cent1"] != DBNull.Value)
                    item.Assure_Cent1 = Convert.ToSingle(reader["Assure_Cent1"]);
                if (reader["Assure_Cent2"] != DBNull.Value)
                    item.Assure_Cent2 = Convert.ToSingle(reader["Assure_Cent2"]);
                if (reader["Assure_ID"] != DBNull.Value)
                    item.Assure_ID = Convert.ToInt64(reader["Assure_ID"]);
                if (reader["Assure_Company_Ref"] != DBNull.Value)
                    item.Assure_Company_Ref = Convert.ToInt64(reader["Assure_Company_Ref"]);
                if (reader["Assure_Name"] != DBNull.Value)
                    item.Assure_Name = Convert.ToString(reader["Assure_Name"]);
                records.Add(item);
            }
            reader.Close();
            connection.Close();
            return records;
        }
        /// <summary>
        /// Returns the first column of the first row as text. An empty string comes back both when
        /// no row is returned and when that column is NULL, so the caller can't tell those cases
        /// apart.
        /// </summary>
        public static String CanDeleteAssure(long Assure_ID)
        {
            string Msg = "";
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("CanDeleteAssure", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Assure_ID", Assure_ID);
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
