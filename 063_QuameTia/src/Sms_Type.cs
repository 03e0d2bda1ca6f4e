/*
 * Reads type records, each an ID and a name, through two stored procedures. One returns every row
 * as a list, and the other returns the row for a single ID. Both open their own connection from
 * DefaultConnection and copy only non-null columns.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;

namespace QuameTia
{
    public class Sms_Type
    {
        public long Type_ID { get; set; }
        public string Type_Name { get; set; }

        /// <summary>
        /// An empty result set gives an empty list, never null.
        /// </summary>
        public static List<Sms_Type> SelectAllSms_Type()
        {
            List<Sms_Type> lstSms_Types = new List<Sms_Type>();
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllSms_Type", connection);
            command.CommandType = CommandType.StoredProcedure;
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Sms_Type objSms_Type = new Sms_Type();
                // A DBNull column leaves the property at its default: 0 for the ID and null for
                // the name.
                if (reader["Type_ID"] != DBNull.Value)
                {
                    objSms_Type.Type_ID = Convert.ToInt64(reader["Type_ID"]);
                }
                if (reader["Type_Name"] != DBNull.Value)
                {
                    objSms_Type.Type_Name = Convert.ToString(reader["Type_Name"]);
                }
                lstSms_Types.Add(objSms_Type);
            }
            reader.Close();
            connection.Close();
            return lstSms_Types;
        }
        
        /// <summary>
        /// Never returns null. When no row matches, the caller gets a fresh object with Type_ID 0
        /// and Type_Name null, so check Type_ID to detect a miss.
        /// </summary>
        public static Sms_Type SelectSms_Type(long Type_ID)
        {
            Sms_Type objSms_Type = new Sms_Type();
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectSms_Type", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Type_ID", Type_ID);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            // Only the first row is read, and any further rows the procedure returns are ignored.
            if (reader.Read())
            {
                if (reader["Type_ID"] != DBNull.Value)
                {
                    objSms_Type.Type_ID = Convert.ToInt64(reader["Type_ID"]);
                }
                if (reader["Type_Name"] != DBNull.Value)
                {
                    objSms_Type.Type_Name = Convert.ToString(reader["Type_Name"]);
                }
            }
            reader.Close();
            connection.Close();
            return objSms_Type;
        }
    }
}
