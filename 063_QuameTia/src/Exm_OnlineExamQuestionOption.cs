/*
 * Moves the answer options of exam questions between plain objects and SQL Server stored
 * procedures, using the same pattern as the question class. Each static method opens a connection
 * from "DefaultConnection", runs one procedure and closes the connection again. An option belongs
 * to a question through its question reference, which insert sends and the list method filters by,
 * while update leaves it out. Insert writes the new ID back into the passed object, and both
 * readers copy columns by name, keeping defaults where a column is DBNull.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
namespace QuameTia
{
    /// <summary>
    /// One answer option of an exam question, with its text, picture path, a flag marking it as an
    /// answer, and feedback text.
    /// </summary>
    public class Exm_OnlineExamQuestionOption
    {
        public Int64 OnlineExamQuestionOption_ID { get; set; }
        /// <summary>
        /// Links the option to its question; it is set only through insert and is not sent by
        /// update.
        /// </summary>
        public Int64 OnlineExamQuestionOption_OnlineExamQuestion_Ref { get; set; }
        public string OnlineExamQuestionOption_Text { get; set; }
        public string OnlineExamQuestionOption_Picture { get; set; }
        /// <summary>
        /// False by default, and left false when the column is DBNull on read.
        /// </summary>
        public bool OnlineExamQuestionOption_IsAnswer { get; set; }
        public string OnlineExamQuestionOption_Feedback { get; set; }
        /// <summary>
        /// Runs the delete procedure for one option ID and returns the count ExecuteNonQuery
        /// reports: rows affected, 0 when nothing matched, or -1 when the procedure sets NOCOUNT
        /// on.
        /// </summary>
        public static int DeleteExm_OnlineExamQuestionOption(Int64 OnlineExamQuestionOption_ID)
        {
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("DeleteExm_OnlineExamQuestionOption", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_ID", OnlineExamQuestionOption_ID);
            sqlconn.Open();
            int returnvalue = sqlcomm.ExecuteNonQuery();
            sqlconn.Close();
            return returnvalue;
        }
        /// <summary>
        /// Sends the question reference and the four editable fields, then stores the procedure's
        /// RETURN value as the new ID on the caller's object; for example RETURN 12 leaves
        /// option.OnlineExamQuestionOption_ID at 12.
        /// </summary>
        public static void InsertExm_OnlineExamQuestionOption(ref Exm_OnlineExamQuestionOption option)
        {
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("InsertExm_OnlineExamQuestionOption", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_OnlineExamQuestion_Ref", option.OnlineExamQuestionOption_OnlineExamQuestion_Ref);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_Text", option.OnlineExamQuestionOption_Text);
            // Picture and Feedback are passed as they are, without the null-to-DBNull step the
            // question class uses for its media fields.
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_Picture", option.OnlineExamQuestionOption_Picture);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_IsAnswer", option.OnlineExamQuestionOption_IsAnswer);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_Feedback", option.OnlineExamQuestionOption_Feedback);
            // ParameterDirection.ReturnValue makes ADO.NET fill this from the procedure's RETURN
            // statement instead of sending it.
            System.Data.SqlClient.SqlParameter returnvalueparam = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnvalueparam.Direction = ParameterDirection.ReturnValue;
            sqlcomm.Parameters.Add(returnvalueparam);
            sqlconn.Open();
            sqlcomm.ExecuteNonQuery();
            // Read after ExecuteNonQuery, once the return value has been filled; earlier it is
            // null and Convert.ToInt64 would give 0.
            option.OnlineExamQuestionOption_ID = Convert.ToInt64(returnvalueparam.Value);
            sqlconn.Close();
        }
        /// <summary>
        /// Returns one new object per row the procedure yields for a question reference, in the
        /// procedure's order; a question with no options gives an empty list, never null.
        /// </summary>
        public static List<Exm_OnlineExamQuestionOption> SelectAllExm_OnlineExamQuestionOption(Int64 OnlineExamQuestionOption_OnlineExamQuestion_Ref)
        {
            List<Exm_OnlineExamQuestionOption> returnValue = new List<Exm_OnlineExamQuestionOption>();
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("SelectAllExm_OnlineExamQuestionOption", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_OnlineExamQuestion_Ref", OnlineExamQuestionOption_OnlineExamQuestion_Ref);
            sqlconn.Open();
            SqlDataReader dr = sqlcomm.ExecuteReader();
            while (dr.Read())
            {
                Exm_OnlineExamQuestionOption option = new Exm_OnlineExamQuestionOption();
                // Columns are fetched by name; a DBNull leaves the property at false, 0 or null.
                if (dr["OnlineExamQuestionOption_IsAnswer"] != System.DBNull.Value)
                {
                    option.OnlineExamQuestionOption_IsAnswer = Convert.ToBoolean(dr["OnlineExamQuestionOption_IsAnswer"]);
                }
                if (dr["OnlineExamQuestionOption_ID"] != System.DBNull.Value)
                {
                    option.OnlineExamQuestionOption_ID = Convert.ToInt64(dr["OnlineExamQuestionOption_ID"]);
                }
                if (dr["OnlineExamQuestionOption_OnlineExamQuestion_Ref"] != System.DBNull.Value)
                {
                    option.OnlineExamQuestionOption_OnlineExamQuestion_Ref = Convert.ToInt64(dr["OnlineExamQuestionOption_OnlineExamQuestion_Ref"]);
                }
                if (dr["OnlineExamQuestionOption_Text"] != System.DBNull.Value)
                {
                    option.OnlineExamQuestionOption_Text = Convert.ToString(dr["OnlineExamQuestionOption_Text"]);
                }
                if (dr["OnlineExamQuestionOption_Picture"] != System.DBNull.Value)
                {
                    option.OnlineExamQuestionOption_Picture = Convert.ToString(dr["OnlineExamQuestionOption_Picture"]);
                }
                if (dr["OnlineExamQuestionOption_Feedback"] != System.DBNull.Value)
                {
                    option.OnlineExamQuestionOption_Feedback = Convert.ToString(dr["OnlineExamQuestionOption_Feedback"]);
                }
                // Each row is added even if every column was DBNull.
                returnValue.Add(option);
            }
            dr.Close();
            sqlconn.Close();
            return returnValue;
        }
        /// <summary>
        /// Returns the option for one ID; with no row the result is a fresh object with ID 0 and
        /// null strings rather than null, so callers check the ID to detect a miss.
        /// </summary>
        public static Exm_OnlineExamQuestionOption SelectExm_OnlineExamQuestionOption(Int64 OnlineExamQuestionOption_ID)
        {
            Exm_OnlineExamQuestionOption returnValue = new Exm_OnlineExamQuestionOption();
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("SelectExm_OnlineExamQuestionOption", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_ID", OnlineExamQuestionOption_ID);
            sqlconn.Open();
            SqlDataReader dr = sqlcomm.ExecuteReader();
            // Only the first row is read; any further rows are dropped when the reader closes.
            if (dr.Read())
            {
                if (dr["OnlineExamQuestionOption_IsAnswer"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestionOption_IsAnswer = Convert.ToBoolean(dr["OnlineExamQuestionOption_IsAnswer"]);
                }
                if (dr["OnlineExamQuestionOption_ID"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestionOption_ID = Convert.ToInt64(dr["OnlineExamQuestionOption_ID"]);
                }
                if (dr["OnlineExamQuestionOption_OnlineExamQuestion_Ref"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestionOption_OnlineExamQuestion_Ref = Convert.ToInt64(dr["OnlineExamQuestionOption_OnlineExamQuestion_Ref"]);
                }
                if (dr["OnlineExamQuestionOption_Text"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestionOption_Text = Convert.ToString(dr["OnlineExamQuestionOption_Text"]);
                }
                if (dr["OnlineExamQuestionOption_Picture"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestionOption_Picture = Convert.ToString(dr["OnlineExamQuestionOption_Picture"]);
                }
                if (dr["OnlineExamQuestionOption_Feedback"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestionOption_Feedback = Convert.ToString(dr["OnlineExamQuestionOption_Feedback"]);
                }
            }
            dr.Close();
            sqlconn.Close();
            return returnValue;
        }
        /// <summary>
        /// Sends the ID as the key with text, picture, answer flag and feedback; the question
        /// reference is not passed, so it stays as stored, and an unmatched ID goes unreported.
        /// </summary>
        public static void UpdateExm_OnlineExamQuestionOption(Exm_OnlineExamQuestionOption option)
        {
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("UpdateExm_OnlineExamQuestionOption", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_ID", option.OnlineExamQuestionOption_ID);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_Text", option.OnlineExamQuestionOption_Text);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_Picture", option.OnlineExamQuestionOption_Picture);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_IsAnswer", option.OnlineExamQuestionOption_IsAnswer);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_Feedback", option.OnlineExamQuestionOption_Feedback);
            sqlconn.Open();
            sqlcomm.ExecuteNonQuery();
            sqlconn.Close();
        }
        /// <summary>
        /// Returns the first column of the first row from the procedure as text, or an empty string
        /// when no row comes back or that value is DBNull.
        /// </summary>
        public static string CanDeleteOnlineExamQuestionOption(Int64 OnlineExamQuestionOption_ID)
        {
            string returnValue = "";
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("CanDeleteOnlineExamQuestionOption", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestionOption_ID", OnlineExamQuestionOption_ID);
            sqlconn.Open();
            SqlDataReader dr = sqlcomm.ExecuteReader();
            if (dr.Read())
            {
                // Read by position, so the first column is used whatever it is named.
                returnValue = Convert.ToString(dr[0]);
            }
            dr.Close();
            sqlconn.Close();
            return returnValue;
        }
    }
}
