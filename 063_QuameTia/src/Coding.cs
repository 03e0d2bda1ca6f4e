/*
 * Fetches one coding record by passing a year, a company, an optional branch and seven code
 * segments to the SelectCoding stored procedure, then copies the first returned row into a new
 * Coding object. The connection string is read from the DefaultConnection entry on every call, so
 * each call opens and closes its own connection. Columns that come back as DBNull leave the
 * matching property at its default, and an empty result yields an object whose values are all zero
 * or false.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Coding
    {
        public byte Coding_Type { get; set; }
        public bool Coding_IsClass { get; set; }
        public bool Coding_IsInformation { get; set; }
        public long Coding_ID { get; set; }
        public long Tafsily_ID { get; set; }
        public static Coding SelectCoding(long Code_Coll, long Code_Moin, long Code_Joz1, long Code_Joz2, long Code_Joz3, long Code_Joz4, long Code_Joz5, long Year_ID, long Coding_Company_Ref, long? Coding_Branch_Ref = null)
        {
            Coding i = new Coding();
            SqlConnection my_sql_connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand my_command = new SqlCommand("SelectCoding", my_sql_connection);
            my_command.CommandType = CommandType.StoredProcedure;
            my_command.Parameters.AddWithValue("@Year_ID", Year_ID);
            my_command.Parameters.AddWithValue("@Coding_Company_Ref", Coding_Company_Ref);
            // A null branch leaves @Coding_Branch_Ref out of the command altogether instead of
            // sending DBNull, so the procedure runs with whatever it does when that parameter is
            // absent.
            if (Coding_Branch_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Coding_Branch_Ref", Coding_Branch_Ref);
            }
            my_command.Parameters.AddWithValue("@Code_Coll", Code_Coll);
            my_command.Parameters.AddWithValue("@Code_Moin", Code_Moin);
            my_command.Parameters.AddWithValue("@Code_Joz1", Code_Joz1);
            my_command.Parameters.AddWithValue("@Code_Joz2", Code_Joz2);
            my_command.Parameters.AddWithValue("@Code_Joz3", Code_Joz3);
            my_command.Parameters.AddWithValue("@Code_Joz4", Code_Joz4);
            my_command.Parameters.AddWithValue("@Code_Joz5", Code_Joz5);
            SqlDataReader my_reader = null;
            try
            {
            my_sql_connection.Open();
            my_reader = my_command.ExecuteReader();
            // Only the first row is read and any extra rows are ignored. With no row at all, the
            // caller gets Coding_ID 0, the same as a row whose Coding_ID column is null.
            if (my_reader.Read())
            {
                if (my_reader["Coding_Type"] != DBNull.Value) { i.Coding_Type = Convert.ToByte(my_reader["Coding_Type"]); }
                if (my_reader["Coding_IsClass"] != DBNull.Value) { i.Coding_IsClass = Convert.ToBoolean(my_reader["Coding_IsClass"]); }
                if (my_reader["Coding_IsInformation"] != DBNull.Value) { i.Coding_IsInformation = Convert.ToBoolean(my_reader["Coding_IsInformation"]); }
                if (my_reader["Coding_ID"] != DBNull.Value) { i.Coding_ID = Convert.ToInt64(my_reader["Coding_ID"]); }
                if (my_reader["Tafsily_ID"] != DBNull.Value) { i.Tafsily_ID = Convert.ToInt64(my_reader["Tafsily_ID"]); }
            }
            }
            finally
            {
                // The reader is closed before the connection; both closes run even if Open,
                // ExecuteReader or a conversion throws.
                if (my_reader != null) { my_reader.Close(); }
                my_sql_connection.Close();
            }
            return i;
        }
    }
}
