/*
 * Moves online exam questions between plain objects and SQL Server stored procedures, with one
 * static method per operation. Each method builds its own connection from the "DefaultConnection"
 * connection string and runs one named procedure with parameters taken from a question or an ID.
 * It closes the connection before returning, so no connection or reader is shared between calls.
 * Insert writes the ID returned by the procedure back into the object passed in, so a new question
 * has no usable ID for Select, Update or Delete until it has been inserted. The two readers copy
 * columns by name and leave a property at its default when the column holds DBNull.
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
    /// One question as placed in an online exam, carrying its text, media paths, scoring values,
    /// time and answer; every property is a plain auto-property, and all database work happens in
    /// the static methods below.
    /// </summary>
    public class Exm_OnlineExamQuestion
    {
        public Int64 OnlineExamQuestion_ID { get; set; }
        /// <summary>
        /// A non-nullable Int64, so it is always sent as a value on insert and reads as 0 when the
        /// column is DBNull.
        /// </summary>
        public Int64 OnlineExamQuestion_OnlineExam_Ref { get; set; }
        /// <summary>
        /// Null means no linked question: reads leave it null when the column is DBNull, and insert
        /// sends DBNull for null, so the absent case stays apart from a link to ID 0.
        /// </summary>
        public Nullable<Int64> OnlineExamQuestion_Question_Ref { get; set; }
        public Nullable<Int64> OnlineExamQuestion_Course_Ref { get; set; }
        /// <summary>
        /// Type and Hardness are bytes, so stored values must lie in 0..255; reading a value such
        /// as 300 makes Convert.ToByte throw OverflowException.
        /// </summary>
        public byte OnlineExamQuestion_Type { get; set; }
        public byte OnlineExamQuestion_Hardness { get; set; }
        public string OnlineExamQuestion_Text { get; set; }
        public string OnlineExamQuestion_Picture { get; set; }
        public string OnlineExamQuestion_Video { get; set; }
        public string OnlineExamQuestion_Audio { get; set; }
        /// <summary>
        /// Grade and Penalty go out as double parameters on insert and update; on read they are
        /// taken from DBNull-free columns only, otherwise they stay 0.
        /// </summary>
        public double OnlineExamQuestion_Grade { get; set; }
        public double OnlineExamQuestion_Penalty { get; set; }
        public Int32 OnlineExamQuestion_NeedTime { get; set; }
        public string OnlineExamQuestion_AnswerText { get; set; }
        public string OnlineExamQuestion_AnswerPic { get; set; }
        public bool OnlineExamQuestion_IsLTR { get; set; }
        /// <summary>
        /// Runs the delete procedure for one ID and returns the count ExecuteNonQuery reports,
        /// which is the number of rows affected, 0 when nothing matched, or -1 when the procedure
        /// turns row counts off with SET NOCOUNT ON.
        /// </summary>
        public static int DeleteExm_OnlineExamQuestion(Int64 OnlineExamQuestion_ID)
        {
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("DeleteExm_OnlineExamQuestion", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_ID", OnlineExamQuestion_ID);
            sqlconn.Open();
            // The count is kept in a local so the connection can be closed before the value is
            // returned.
            int returnvalue = sqlcomm.ExecuteNonQuery();
            sqlconn.Close();
            return returnvalue;
        }
        /// <summary>
        /// Sends every field except the ID to the insert procedure and stores the procedure's
        /// RETURN value as the new ID on the object the caller holds; for example a procedure
        /// ending with RETURN 57 leaves question.OnlineExamQuestion_ID at 57.
        /// </summary>
        public static void InsertExm_OnlineExamQuestion(ref Exm_OnlineExamQuestion question)
        {
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("InsertExm_OnlineExamQuestion", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_OnlineExam_Ref", question.OnlineExamQuestion_OnlineExam_Ref);
            // The two nullable references go to AddWithValue with null sent as DBNull; the type
            // of the parameter follows from the value passed.
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Question_Ref", (object)question.OnlineExamQuestion_Question_Ref ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Course_Ref", (object)question.OnlineExamQuestion_Course_Ref ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Type", question.OnlineExamQuestion_Type);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Hardness", question.OnlineExamQuestion_Hardness);
            // Text is passed as it is, while Picture, Video, Audio and AnswerPic below turn a null
            // string into DBNull before being added.
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Text", question.OnlineExamQuestion_Text);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Picture", (object)question.OnlineExamQuestion_Picture ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Video", (object)question.OnlineExamQuestion_Video ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Audio", (object)question.OnlineExamQuestion_Audio ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Grade", question.OnlineExamQuestion_Grade);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Penalty", question.OnlineExamQuestion_Penalty);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_NeedTime", question.OnlineExamQuestion_NeedTime);
            // AnswerText, like Text, is passed without the null-to-DBNull step used for the media
            // and answer-picture fields.
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_AnswerText", question.OnlineExamQuestion_AnswerText);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_AnswerPic", (object)question.OnlineExamQuestion_AnswerPic ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_IsLTR", question.OnlineExamQuestion_IsLTR);
            // The new ID comes back through this parameter; ParameterDirection.ReturnValue makes
            // ADO.NET fill it from the procedure's RETURN statement instead of sending it as
            // input.
            System.Data.SqlClient.SqlParameter returnvalueparam = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnvalueparam.Direction = ParameterDirection.ReturnValue;
            sqlcomm.Parameters.Add(returnvalueparam);
            sqlconn.Open();
            sqlcomm.ExecuteNonQuery();
            // Read only after ExecuteNonQuery, since the return value is filled when execution
            // finishes; before that Value is null and Convert.ToInt64 would give 0.
            question.OnlineExamQuestion_ID = Convert.ToInt64(returnvalueparam.Value);
            sqlconn.Close();
        }
        /// <summary>
        /// Returns one new object per row the select procedure yields for an exam reference, in the
        /// order the procedure returns them; an exam with no rows gives an empty list, never null.
        /// </summary>
        public static List<Exm_OnlineExamQuestion> SelectAllExm_OnlineExamQuestion(Int64 OnlineExamQuestion_OnlineExam_Ref)
        {
            List<Exm_OnlineExamQuestion> returnValue = new List<Exm_OnlineExamQuestion>();
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("SelectAllExm_OnlineExamQuestion", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_OnlineExam_Ref", OnlineExamQuestion_OnlineExam_Ref);
            sqlconn.Open();
            // The reader holds the connection busy until it is closed, so the connection is only
            // closed after the reader below.
            SqlDataReader dr = sqlcomm.ExecuteReader();
            while (dr.Read())
            {
                Exm_OnlineExamQuestion question = new Exm_OnlineExamQuestion();
                // Columns are fetched by name, so the order of these checks does not depend on
                // column order; a DBNull leaves the property at its default of 0, false or null.
                if (dr["OnlineExamQuestion_Type"] != System.DBNull.Value)
                {
                    // Convert.ToByte throws OverflowException for values outside 0..255, which
                    // would end the whole read.
                    question.OnlineExamQuestion_Type = Convert.ToByte(dr["OnlineExamQuestion_Type"]);
                }
                if (dr["OnlineExamQuestion_Hardness"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Hardness = Convert.ToByte(dr["OnlineExamQuestion_Hardness"]);
                }
                if (dr["OnlineExamQuestion_NeedTime"] != System.DBNull.Value)
                {
                    // NeedTime is an Int32, so a stored value above 2147483647 makes
                    // Convert.ToInt32 throw.
                    question.OnlineExamQuestion_NeedTime = Convert.ToInt32(dr["OnlineExamQuestion_NeedTime"]);
                }
                if (dr["OnlineExamQuestion_Grade"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Grade = Convert.ToSingle(dr["OnlineExamQuestion_Grade"]);
                }
                if (dr["OnlineExamQuestion_Penalty"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Penalty = Convert.ToSingle(dr["OnlineExamQuestion_Penalty"]);
                }
                if (dr["OnlineExamQuestion_IsLTR"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_IsLTR = Convert.ToBoolean(dr["OnlineExamQuestion_IsLTR"]);
                }
                if (dr["OnlineExamQuestion_ID"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_ID = Convert.ToInt64(dr["OnlineExamQuestion_ID"]);
                }
                if (dr["OnlineExamQuestion_OnlineExam_Ref"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_OnlineExam_Ref = Convert.ToInt64(dr["OnlineExamQuestion_OnlineExam_Ref"]);
                }
                // Stays null on DBNull, so a question with no linked source question is told apart
                // from one linked to ID 0.
                if (dr["OnlineExamQuestion_Question_Ref"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Question_Ref = Convert.ToInt64(dr["OnlineExamQuestion_Question_Ref"]);
                }
                if (dr["OnlineExamQuestion_Course_Ref"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Course_Ref = Convert.ToInt64(dr["OnlineExamQuestion_Course_Ref"]);
                }
                // A DBNull text leaves the property null rather than an empty string, so callers
                // must handle null text.
                if (dr["OnlineExamQuestion_Text"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Text = Convert.ToString(dr["OnlineExamQuestion_Text"]);
                }
                if (dr["OnlineExamQuestion_Picture"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Picture = Convert.ToString(dr["OnlineExamQuestion_Picture"]);
                }
                if (dr["OnlineExamQuestion_Video"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Video = Convert.ToString(dr["OnlineExamQuestion_Video"]);
                }
                if (dr["OnlineExamQuestion_Audio"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_Audio = Convert.ToString(dr["OnlineExamQuestion_Audio"]);
                }
                if (dr["OnlineExamQuestion_AnswerText"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_AnswerText = Convert.ToString(dr["OnlineExamQuestion_AnswerText"]);
                }
                if (dr["OnlineExamQuestion_AnswerPic"] != System.DBNull.Value)
                {
                    question.OnlineExamQuestion_AnswerPic = Convert.ToString(dr["OnlineExamQuestion_AnswerPic"]);
                }
                // Each row is added even when all its columns were DBNull, giving an object filled
                // only with defaults.
                returnValue.Add(question);
            }
            dr.Close();
            sqlconn.Close();
            return returnValue;
        }
        /// <summary>
        /// Returns the question for one ID; when the procedure yields no row, the result is a fresh
        /// object with ID 0, zeros, false and null strings rather than null, so a caller detects a
        /// miss by checking the ID.
        /// </summary>
        public static Exm_OnlineExamQuestion SelectExm_OnlineExamQuestion(Int64 OnlineExamQuestion_ID)
        {
            Exm_OnlineExamQuestion returnValue = new Exm_OnlineExamQuestion();
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("SelectExm_OnlineExamQuestion", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_ID", OnlineExamQuestion_ID);
            sqlconn.Open();
            SqlDataReader dr = sqlcomm.ExecuteReader();
            // Only the first row is read; any further rows are dropped when the reader closes.
            if (dr.Read())
            {
                if (dr["OnlineExamQuestion_Type"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Type = Convert.ToByte(dr["OnlineExamQuestion_Type"]);
                }
                if (dr["OnlineExamQuestion_Hardness"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Hardness = Convert.ToByte(dr["OnlineExamQuestion_Hardness"]);
                }
                if (dr["OnlineExamQuestion_NeedTime"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_NeedTime = Convert.ToInt32(dr["OnlineExamQuestion_NeedTime"]);
                }
                if (dr["OnlineExamQuestion_Grade"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Grade = Convert.ToSingle(dr["OnlineExamQuestion_Grade"]);
                }
                if (dr["OnlineExamQuestion_Penalty"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Penalty = Convert.ToSingle(dr["OnlineExamQuestion_Penalty"]);
                }
                if (dr["OnlineExamQuestion_IsLTR"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_IsLTR = Convert.ToBoolean(dr["OnlineExamQuestion_IsLTR"]);
                }
                // When a row is found the ID is taken from the column, not from the argument, so a
                // DBNull ID column would leave 0 even though a row came back.
                if (dr["OnlineExamQuestion_ID"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_ID = Convert.ToInt64(dr["OnlineExamQuestion_ID"]);
                }
                if (dr["OnlineExamQuestion_OnlineExam_Ref"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_OnlineExam_Ref = Convert.ToInt64(dr["OnlineExamQuestion_OnlineExam_Ref"]);
                }
                if (dr["OnlineExamQuestion_Question_Ref"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Question_Ref = Convert.ToInt64(dr["OnlineExamQuestion_Question_Ref"]);
                }
                if (dr["OnlineExamQuestion_Course_Ref"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Course_Ref = Convert.ToInt64(dr["OnlineExamQuestion_Course_Ref"]);
                }
                if (dr["OnlineExamQuestion_Text"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Text = Convert.ToString(dr["OnlineExamQuestion_Text"]);
                }
                if (dr["OnlineExamQuestion_Picture"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Picture = Convert.ToString(dr["OnlineExamQuestion_Picture"]);
                }
                if (dr["OnlineExamQuestion_Video"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Video = Convert.ToString(dr["OnlineExamQuestion_Video"]);
                }
                if (dr["OnlineExamQuestion_Audio"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_Audio = Convert.ToString(dr["OnlineExamQuestion_Audio"]);
                }
                if (dr["OnlineExamQuestion_AnswerText"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_AnswerText = Convert.ToString(dr["OnlineExamQuestion_AnswerText"]);
                }
                if (dr["OnlineExamQuestion_AnswerPic"] != System.DBNull.Value)
                {
                    returnValue.OnlineExamQuestion_AnswerPic = Convert.ToString(dr["OnlineExamQuestion_AnswerPic"]);
                }
            }
            dr.Close();
            sqlconn.Close();
            return returnValue;
        }
        /// <summary>
        /// Sends the ID as the key plus the editable fields; the exam reference and question
        /// reference are not passed, so this method leaves them as stored. Nothing is returned, so
        /// an ID that matches no row goes unreported here.
        /// </summary>
        public static void UpdateExm_OnlineExamQuestion(Exm_OnlineExamQuestion question)
        {
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("UpdateExm_OnlineExamQuestion", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_ID", question.OnlineExamQuestion_ID);
            // Course_Ref turns null into DBNull, so updating with a null course reference sends
            // DBNull for that column.
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Course_Ref", (object)question.OnlineExamQuestion_Course_Ref ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Type", question.OnlineExamQuestion_Type);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Hardness", question.OnlineExamQuestion_Hardness);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Text", question.OnlineExamQuestion_Text);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Picture", (object)question.OnlineExamQuestion_Picture ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Video", (object)question.OnlineExamQuestion_Video ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Audio", (object)question.OnlineExamQuestion_Audio ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Grade", question.OnlineExamQuestion_Grade);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_Penalty", question.OnlineExamQuestion_Penalty);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_NeedTime", question.OnlineExamQuestion_NeedTime);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_AnswerText", question.OnlineExamQuestion_AnswerText);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_AnswerPic", (object)question.OnlineExamQuestion_AnswerPic ?? DBNull.Value);
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_IsLTR", question.OnlineExamQuestion_IsLTR);
            sqlconn.Open();
            sqlcomm.ExecuteNonQuery();
            sqlconn.Close();
        }
        /// <summary>
        /// Asks the procedure about deleting one question and returns the first column of its first
        /// row as text; it returns an empty string when no row comes back and also for a DBNull
        /// value, since Convert.ToString gives an empty string for DBNull.
        /// </summary>
        public static String CanDeleteOnlineExamQuestion(Int64 OnlineExamQuestion_ID)
        {
            String returnValue = "";
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcomm = new SqlCommand("CanDeleteOnlineExamQuestion", sqlconn);
            sqlcomm.CommandType = CommandType.StoredProcedure;
            sqlcomm.Parameters.AddWithValue("@OnlineExamQuestion_ID", OnlineExamQuestion_ID);
            sqlconn.Open();
            SqlDataReader dr = sqlcomm.ExecuteReader();
            if (dr.Read())
            {
                // Read by position, so whatever the procedure puts in its first column is used
                // whatever that column is named.
                returnValue = Convert.ToString(dr[0]);
            }
            dr.Close();
            sqlconn.Close();
            return returnValue;
        }
    }
}
