/*
 * Maps one exam question row to a plain object and moves it between that object and a SQL Server
 * database through static methods, each of which calls the stored procedure of the same name.
 * Every method builds its own connection from the DefaultConnection string in configuration, opens
 * it for a single command and closes it on its normal path, so calls share no connection or other
 * state. Insert writes the new key back into the caller's object, which a later Update or Delete
 * then passes as @Question_ID. The two Select methods copy columns into properties one by one and
 * leave a property at its type default when its column is NULL. CanDeleteQuestion returns whatever
 * text the procedure puts in the first column of its first row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace QuameTia
{
    /// <summary>
    /// Holds one question's columns. After a read, only the nullable long and DateTime properties
    /// can be null; every other value type falls back to 0, false or DateTime.MinValue when its
    /// column is NULL, and strings stay null.
    /// </summary>
    public class Exm_Question
    {
        public long Question_ID { get; set; }
        /// <summary>
        /// The one filter SelectAllExm_Question always sends; the branch and archive filters there
        /// are optional.
        /// </summary>
        public long Question_QuestionCategory_Ref { get; set; }
        /// <summary>
        /// Null means no reference. Insert and Update pass the nullable value as it is, and a read
        /// leaves it null when the column is NULL.
        /// </summary>
        public long? Question_Branch_Ref { get; set; }
        public long? Question_Course_Ref { get; set; }
        public long? Question_Customer_Ref { get; set; }
        /// <summary>
        /// Read back through Convert.ToByte, so a stored value outside 0 to 255 throws
        /// OverflowException instead of being truncated.
        /// </summary>
        public byte Question_Type { get; set; }
        public byte Question_Hardness { get; set; }
        public string Question_Text { get; set; }
        public string Question_Picture { get; set; }
        public string Question_Video { get; set; }
        public string Question_Audio { get; set; }
        public double Question_Grade { get; set; }
        public double Question_Penalty { get; set; }
        /// <summary>
        /// Read through Convert.ToInt32; a NULL column leaves 0.
        /// </summary>
        public int Question_NeedTime { get; set; }
        /// <summary>
        /// Neither Insert nor Update sends this value, so only the Select methods set it. A NULL
        /// column leaves DateTime.MinValue.
        /// </summary>
        public DateTime Question_CreateDate { get; set; }
        /// <summary>
        /// Also never sent on write; it is null unless a Select finds a non-NULL column.
        /// </summary>
        public DateTime? Question_ModifyDate { get; set; }
        public string Question_AnswerText { get; set; }
        public string Question_AnswerPic { get; set; }
        public bool Question_IsLTR { get; set; }
        public bool Question_Confirmed { get; set; }
        public bool Question_Archive { get; set; }

        /// <summary>
        /// Returns the count ExecuteNonQuery reports: rows affected, or -1 when the procedure turns
        /// row counts off. The finally block closes the connection even when Open or the command
        /// throws.
        /// </summary>
        public static int DeleteExm_Question(long Question_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteExm_Question", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Question_ID", Question_ID);
            try
            {
                myConnection.Open();
                return myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Sends every column except the ID and the two dates. The ref parameter lets the caller's
        /// variable see the key assigned at the end.
        /// </summary>
        public static void InsertExm_Question(ref Exm_Question question)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertExm_Question", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Question_QuestionCategory_Ref", question.Question_QuestionCategory_Ref);
            myCommand.Parameters.AddWithValue("@Question_Branch_Ref", question.Question_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Question_Course_Ref", question.Question_Course_Ref);
            myCommand.Parameters.AddWithValue("@Question_Customer_Ref", question.Question_Customer_Ref);
            myCommand.Parameters.AddWithValue("@Question_Type", question.Question_Type);
            myCommand.Parameters.AddWithValue("@Question_Hardness", question.Question_Hardness);
            myCommand.Parameters.AddWithValue("@Question_Text", question.Question_Text);
            myCommand.Parameters.AddWithValue("@Question_Picture", question.Question_Picture);
            myCommand.Parameters.AddWithValue("@Question_Video", question.Question_Video);
            myCommand.Parameters.AddWithValue("@Question_Audio", question.Question_Audio);
            myCommand.Parameters.AddWithValue("@Question_Grade", question.Question_Grade);
            myCommand.Parameters.AddWithValue("@Question_Penalty", question.Question_Penalty);
            myCommand.Parameters.AddWithValue("@Question_NeedTime", question.Question_NeedTime);
            myCommand.Parameters.AddWithValue("@Question_AnswerText", question.Question_AnswerText);
            myCommand.Parameters.AddWithValue("@Question_AnswerPic", question.Question_AnswerPic);
            myCommand.Parameters.AddWithValue("@Question_IsLTR", question.Question_IsLTR);
            myCommand.Parameters.AddWithValue("@Question_Confirmed", question.Question_Confirmed);
            myCommand.Parameters.AddWithValue("@Question_Archive", question.Question_Archive);

            // SQL Server procedure return values are int, so declaring BigInt only shapes the
            // parameter; Convert.ToInt64 then widens the result.
            SqlParameter _question_ID = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            _question_ID.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(_question_ID);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The return parameter has no value until ExecuteNonQuery has run, so this assignment
            // must stay after it. For example, a RETURN of 42 sets Question_ID to 42.
            question.Question_ID = Convert.ToInt64(_question_ID.Value);
            myConnection.Close();
        }

        public static List<Exm_Question> SelectAllExm_Question(long Question_QuestionCategory_Ref, long? Question_Branch_Ref = null, bool? Question_Archive = null)
        {
            List<Exm_Question> list = new List<Exm_Question>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllExm_Question", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Question_QuestionCategory_Ref", Question_QuestionCategory_Ref);
            if (Question_Branch_Ref != null) { myCommand.Parameters.AddWithValue("@Question_Branch_Ref", Question_Branch_Ref); }
            if (Question_Archive != null) { myCommand.Parameters.AddWithValue("@Question_Archive", Question_Archive); }
            myConnection.Open();
            // Each row read becomes a new object added to the list in the order the procedure
            // returns rows.
            SqlDataReader reader = myCommand.ExecuteReader();
            while (reader.Read())
            {
                Exm_Question question = new Exm_Question();

                // Columns are looked up by name, so a result set lacking any of these names throws
                // IndexOutOfRangeException. Each DBNull check keeps the property at its default,
                // because Convert would throw InvalidCastException on DBNull. For example, a NULL
                // Question_NeedTime leaves 0, while a NULL Question_ModifyDate leaves null.
                if (reader["Question_Type"] != DBNull.Value) question.Question_Type = Convert.ToByte(reader["Question_Type"]);
                if (reader["Question_Hardness"] != DBNull.Value) question.Question_Hardness = Convert.ToByte(reader["Question_Hardness"]);
                if (reader["Question_NeedTime"] != DBNull.Value) question.Question_NeedTime = Convert.ToInt32(reader["Question_NeedTime"]);
                if (reader["Question_CreateDate"] != DBNull.Value) question.Question_CreateDate = Convert.ToDateTime(reader["Question_CreateDate"]);
                if (reader["Question_ModifyDate"] != DBNull.Value) question.Question_ModifyDate = Convert.ToDateTime(reader["Question_ModifyDate"]);
                // Grade and penalty are read at double precision to match the double properties.
                if (reader["Question_Grade"] != DBNull.Value) question.Question_Grade = Convert.ToDouble(reader["Question_Grade"]);
                if (reader["Question_Penalty"] != DBNull.Value) question.Question_Penalty = Convert.ToDouble(reader["Question_Penalty"]);

                if (reader["Question_IsLTR"] != DBNull.Value) question.Question_IsLTR = Convert.ToBoolean(reader["Question_IsLTR"]);
                if (reader["Question_Confirmed"] != DBNull.Value) question.Question_Confirmed = Convert.ToBoolean(reader["Question_Confirmed"]);
                if (reader["Question_Archive"] != DBNull.Value) question.Question_Archive = Convert.ToBoolean(reader["Question_Archive"]);

                // A NULL Question_QuestionCategory_Ref leaves 0, but a NULL branch, course or
                // customer ref stays null, because only those three properties are nullable.
                if (reader["Question_ID"] != DBNull.Value) question.Question_ID = Convert.ToInt64(reader["Question_ID"]);
                if (reader["Question_Branch_Ref"] != DBNull.Value) question.Question_Branch_Ref = Convert.ToInt64(reader["Question_Branch_Ref"]);
                if (reader["Question_QuestionCategory_Ref"] != DBNull.Value) question.Question_QuestionCategory_Ref = Convert.ToInt64(reader["Question_QuestionCategory_Ref"]);
                if (reader["Question_Course_Ref"] != DBNull.Value) question.Question_Course_Ref = Convert.ToInt64(reader["Question_Course_Ref"]);
                if (reader["Question_Customer_Ref"] != DBNull.Value) question.Question_Customer_Ref = Convert.ToInt64(reader["Question_Customer_Ref"]);

                // A NULL text column leaves the string null rather than empty, so consumers have
                // to handle null.
                if (reader["Question_Text"] != DBNull.Value) question.Question_Text = Convert.ToString(reader["Question_Text"]);
                if (reader["Question_Picture"] != DBNull.Value) question.Question_Picture = Convert.ToString(reader["Question_Picture"]);
                if (reader["Question_Video"] != DBNull.Value) question.Question_Video = Convert.ToString(reader["Question_Video"]);
                if (reader["Question_Audio"] != DBNull.Value) question.Question_Audio = Convert.ToString(reader["Question_Audio"]);
                if (reader["Question_AnswerText"] != DBNull.Value) question.Question_AnswerText = Convert.ToString(reader["Question_AnswerText"]);
                if (reader["Question_AnswerPic"] != DBNull.Value) question.Question_AnswerPic = Convert.ToString(reader["Question_AnswerPic"]);
                list.Add(question);
            }
            reader.Close();
            myConnection.Close();
            // When no row matches, the list is empty, not null.
            return list;
        }

        /// <summary>
        /// Always returns a new object, even when no row matches. A missing question therefore
        /// comes back with Question_ID 0 and every other property at its default rather than as
        /// null, and callers can tell the cases apart only by the key. Only the first row is read.
        /// </summary>
        public static Exm_Question SelectExm_Question(long Question_ID)
        {
            Exm_Question question = new Exm_Question();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectExm_Question", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Question_ID", Question_ID);
            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                if (reader["Question_Type"] != DBNull.Value) question.Question_Type = Convert.ToByte(reader["Question_Type"]);
                if (reader["Question_Hardness"] != DBNull.Value) question.Question_Hardness = Convert.ToByte(reader["Question_Hardness"]);
                if (reader["Question_NeedTime"] != DBNull.Value) question.Question_NeedTime = Convert.ToInt32(reader["Question_NeedTime"]);
                if (reader["Question_CreateDate"] != DBNull.Value) question.Question_CreateDate = Convert.ToDateTime(reader["Question_CreateDate"]);
                if (reader["Question_ModifyDate"] != DBNull.Value) question.Question_ModifyDate = Convert.ToDateTime(reader["Question_ModifyDate"]);
                if (reader["Question_Grade"] != DBNull.Value) question.Question_Grade = Convert.ToDouble(reader["Question_Grade"]);
                if (reader["Question_Penalty"] != DBNull.Value) question.Question_Penalty = Convert.ToDouble(reader["Question_Penalty"]);

                if (reader["Question_IsLTR"] != DBNull.Value) question.Question_IsLTR = Convert.ToBoolean(reader["Question_IsLTR"]);
                if (reader["Question_Confirmed"] != DBNull.Value) question.Question_Confirmed = Convert.ToBoolean(reader["Question_Confirmed"]);
                if (reader["Question_Archive"] != DBNull.Value) question.Question_Archive = Convert.ToBoolean(reader["Question_Archive"]);

                if (reader["Question_ID"] != DBNull.Value) question.Question_ID = Convert.ToInt64(reader["Question_ID"]);
                if (reader["Question_Branch_Ref"] != DBNull.Value) question.Question_Branch_Ref = Convert.ToInt64(reader["Question_Branch_Ref"]);
                if (reader["Question_QuestionCategory_Ref"] != DBNull.Value) question.Question_QuestionCategory_Ref = Convert.ToInt64(reader["Question_QuestionCategory_Ref"]);
                if (reader["Question_Course_Ref"] != DBNull.Value) question.Question_Course_Ref = Convert.ToInt64(reader["Question_Course_Ref"]);
                if (reader["Question_Customer_Ref"] != DBNull.Value) question.Question_Customer_Ref = Convert.ToInt64(reader["Question_Customer_Ref"]);

                if (reader["Question_Text"] != DBNull.Value) question.Question_Text = Convert.ToString(reader["Question_Text"]);
                if (reader["Question_Picture"] != DBNull.Value) question.Question_Picture = Convert.ToString(reader["Question_Picture"]);
                if (reader["Question_Video"] != DBNull.Value) question.Question_Video = Convert.ToString(reader["Question_Video"]);
                if (reader["Question_Audio"] != DBNull.Value) question.Question_Audio = Convert.ToString(reader["Question_Audio"]);
                if (reader["Question_AnswerText"] != DBNull.Value) question.Question_AnswerText = Convert.ToString(reader["Question_AnswerText"]);
                if (reader["Question_AnswerPic"] != DBNull.Value) question.Question_AnswerPic = Convert.ToString(reader["Question_AnswerPic"]);
            }
            reader.Close();
            myConnection.Close();
            return question;
        }

        /// <summary>
        /// Sends the key and the listed columns. CreateDate and ModifyDate are not sent, so this
        /// method cannot set them.
        /// </summary>
        public static void UpdateExm_Question(Exm_Question question)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateExm_Question", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Question_ID", question.Question_ID);
            myCommand.Parameters.AddWithValue("@Question_QuestionCategory_Ref", question.Question_QuestionCategory_Ref);
            myCommand.Parameters.AddWithValue("@Question_Course_Ref", question.Question_Course_Ref);
            myCommand.Parameters.AddWithValue("@Question_Customer_Ref", question.Question_Customer_Ref);
            myCommand.Parameters.AddWithValue("@Question_Type", question.Question_Type);
            myCommand.Parameters.AddWithValue("@Question_Hardness", question.Question_Hardness);
            myCommand.Parameters.AddWithValue("@Question_Text", question.Question_Text);
            myCommand.Parameters.AddWithValue("@Question_Picture", question.Question_Picture);
            myCommand.Parameters.AddWithValue("@Question_Video", question.Question_Video);
            myCommand.Parameters.AddWithValue("@Question_Audio", question.Question_Audio);
            myCommand.Parameters.AddWithValue("@Question_Grade", question.Question_Grade);
            myCommand.Parameters.AddWithValue("@Question_Penalty", question.Question_Penalty);
            myCommand.Parameters.AddWithValue("@Question_NeedTime", question.Question_NeedTime);
            myCommand.Parameters.AddWithValue("@Question_AnswerText", question.Question_AnswerText);
            myCommand.Parameters.AddWithValue("@Question_AnswerPic", question.Question_AnswerPic);
            myCommand.Parameters.AddWithValue("@Question_IsLTR", question.Question_IsLTR);
            myCommand.Parameters.AddWithValue("@Question_Confirmed", question.Question_Confirmed);
            myCommand.Parameters.AddWithValue("@Question_Archive", question.Question_Archive);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }


        /// <summary>
        /// Returns the first column of the first row as text. The result is an empty string when
        /// the procedure yields no row, and also when that column is NULL, because
        /// Convert.ToString(DBNull.Value) returns an empty string.
        /// </summary>
        public static string CanDeleteQuestion(long Question_ID)
        {
            string status = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteQuestion", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Question_ID", Question_ID);

            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                // Read by ordinal, so the column's name does not matter; only its position does.
                status = Convert.ToString(reader[0]);
            }
            reader.Close();
            myConnection.Close();
            return status;
        }

    }
}
