/*
 * Holds one text template with its type, branch and two boolean flags, and inserts, updates or
 * deletes it through stored procedures. Each method opens its own connection from
 * DefaultConnection and closes it after the command. Insert writes the procedure's return value
 * back into Template_ID, which Update and Delete then use to address the row.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;

namespace QuameTia
{
    public class Sms_Template
    {
        public long Template_ID { get; set; }
        public long Template_Type_Ref { get; set; }
        public long Template_Branch_Ref { get; set; }
        public string Template_Text { get; set; }
        public Boolean Template_SmsEnabled { get; set; }
        public Boolean Template_MessageEnabled { get; set; }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery: 0 when no row has this ID, or -1 if
        /// the procedure turns off row counts.
        /// </summary>
        public static int DeleteSms_Template(long Template_ID)
        {
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("DeleteSms_Template", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Template_ID", Template_ID);
            connection.Open();
            int rowAffected = command.ExecuteNonQuery();
            connection.Close();
            return rowAffected;
        }
        /// <summary>
        /// Template_ID is not sent. It is taken from the ReturnValue parameter after
        /// ExecuteNonQuery, converted to long and set on the passed template.
        /// </summary>
        public static void InsertSms_Template(ref Sms_Template template)
        {
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("InsertSms_Template", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Template_Type_Ref", template.Template_Type_Ref);
            command.Parameters.AddWithValue("@Template_Branch_Ref", template.Template_Branch_Ref);
            command.Parameters.AddWithValue("@Template_Text", template.Template_Text);
            command.Parameters.AddWithValue("@Template_SmsEnabled", template.Template_SmsEnabled);
            command.Parameters.AddWithValue("@Template_MessageEnabled", template.Template_MessageEnabled);
            // The return value is declared as BigInt to match the long Template_ID it is converted
            // into.
            SqlParameter objPara = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            objPara.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(objPara);
            connection.Open();
            command.ExecuteNonQuery();
            template.Template_ID = Convert.ToInt64(objPara.Value);
            connection.Close();
        }
        /// <summary>
        /// Every column is sent, including the text and both flags, so the stored row takes all of
        /// the object's current values. Fill every property first, or unchanged columns are
        /// overwritten with defaults such as 0, null or false.
        /// </summary>
        public static void UpdateSms_Template(Sms_Template template)
        {
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("UpdateSms_Template", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Template_ID", template.Template_ID);
            command.Parameters.AddWithValue("@Template_Type_Ref", template.Template_Type_Ref);
            command.Parameters.AddWithValue("@Template_Branch_Ref", template.Template_Branch_Ref);
            command.Parameters.AddWithValue("@Template_Text", template.Template_Text);
            command.Parameters.AddWithValue("@Template_SmsEnabled", template.Template_SmsEnabled);
            command.Parameters.AddWithValue("@Template_MessageEnabled", template.Template_MessageEnabled);
            connection.Open();
            command.ExecuteNonQuery();
            connection.Close();
        }
    }
}
