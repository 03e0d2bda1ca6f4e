/*
 * Reads and deletes single attachment rows by key through two stored procedures, with each call
 * opening its own connection from "DefaultConnection" and closing it before returning.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
namespace QuameTia
{
    public class Pub_Attachment
    {

        public Int64 Attachment_ID { get; set; }
        public Int64 Attachment_AttachmentType_Ref { get; set; }
        public Int64 Attachment_Customer_Ref { get; set; }
        public string Attachment_FileName { get; set; }

        #region CRUD

        /// <summary>
        /// Returns the rows-affected figure from ExecuteNonQuery, which is -1 rather than a count
        /// when the procedure sets NOCOUNT ON.
        /// </summary>
        public static int DeletePub_Attachment(Int64 Attachment_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_Attachment", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Attachment_ID", Attachment_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }

        /// <summary>
        /// Reads only the first row; if none matches, the returned object has Attachment_ID 0, both
        /// references 0 and a null file name, rather than being null.
        /// </summary>
        public static Pub_Attachment SelectPub_Attachment(Int64 Attachment_ID)
        {
            Pub_Attachment _Pub_Attachment = new Pub_Attachment();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_Attachment", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Attachment_ID", Attachment_ID);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // Each column is read by name and must exist in the result set; a NULL leaves that
                // property at its default.
                if (reader["Attachment_ID"] != DBNull.Value) _Pub_Attachment.Attachment_ID = Convert.ToInt64(reader["Attachment_ID"]);
                if (reader["Attachment_AttachmentType_Ref"] != DBNull.Value) _Pub_Attachment.Attachment_AttachmentType_Ref = Convert.ToInt64(reader["Attachment_AttachmentType_Ref"]);
                if (reader["Attachment_Customer_Ref"] != DBNull.Value) _Pub_Attachment.Attachment_Customer_Ref = Convert.ToInt64(reader["Attachment_Customer_Ref"]);
                if (reader["Attachment_FileName"] != DBNull.Value) _Pub_Attachment.Attachment_FileName = Convert.ToString(reader["Attachment_FileName"]);
            }
            reader.Close();
            conn.Close();
            return _Pub_Attachment;
        }

        #endregion
    }
}
