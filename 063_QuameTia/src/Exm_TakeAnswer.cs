/*
 * Stores and reads the answers recorded for an exam take through stored procedures, and each
 * method opens and closes its own connection from DefaultConnection. Insert records one answer
 * against a take and a question, sends a missing option reference or answer text as database NULL,
 * and writes the generated key back into the caller's object. SelectAll returns the answers of one
 * take together with the referenced option's text, picture and correct flag, which are columns
 * that Insert never sends. Delete removes answers by the pair of question and take references
 * rather than by key.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Exm_TakeAnswer
    {
        public long TakeAnswer_ID { get; set; }
        public long TakeAnswer_OnlineExamTake_Ref { get; set; }
        public long TakeAnswer_OnlineExamQuestion_Ref { get; set; }
        /// <summary>
        /// Nullable so that a missing option reference round-trips: Insert sends NULL for it, and
        /// SelectAll leaves the property null when the column is NULL.
        /// </summary>
        public long? TakeAnswer_OnlineExamQuestionOption_Ref { get; set; }
        public string TakeAnswer_AnswerText { get; set; }
        /// <summary>
        /// This property and the two below are filled only from SelectAll's result set and describe
        /// the referenced option. Each stays at its default (false or null) when its column is
        /// NULL.
        /// </summary>
        public bool OnlineExamQuestionOption_IsAnswer { get; set; }
        public string OnlineExamQuestionOption_Text { get; set; }
        public string OnlineExamQuestionOption_Picture { get; set; }
        /// <summary>
        /// Matches on both references, so every answer stored for that question within that take is
        /// removed, whether one or several. Returns ExecuteNonQuery's count.
        /// </summary>
        public static int DeleteExm_TakeAnswer(long TakeAnswer_OnlineExamQuestion_Ref , long TakeAnswer_OnlineExamTake_Ref)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("DeleteExm_TakeAnswer", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@TakeAnswer_OnlineExamQuestion_Ref", TakeAnswer_OnlineExamQuestion_Ref);
            command.Parameters.AddWithValue("@TakeAnswer_OnlineExamTake_Ref", TakeAnswer_OnlineExamTake_Ref);
            connection.Open();
            int rowAffected = command.ExecuteNonQuery();
            connection.Close();
            return rowAffected;
        }
        public static void InsertExm_TakeAnswer(ref Exm_TakeAnswer answer)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("InsertExm_TakeAnswer", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@TakeAnswer_OnlineExamTake_Ref", answer.TakeAnswer_OnlineExamTake_Ref);
            command.Parameters.AddWithValue("@TakeAnswer_OnlineExamQuestion_Ref", answer.TakeAnswer_OnlineExamQuestion_Ref);
            // When the option reference is null, the parameter is given DBNull.Value, since a null
            // parameter value is not sent by ADO.NET as a database NULL.
            command.Parameters.AddWithValue("@TakeAnswer_OnlineExamQuestionOption_Ref", (object)answer.TakeAnswer_OnlineExamQuestionOption_Ref ?? DBNull.Value);
            command.Parameters.AddWithValue("@TakeAnswer_AnswerText", (object)answer.TakeAnswer_AnswerText ?? DBNull.Value);
            // The new key comes from the procedure's RETURN value and is copied into answer only
            // after execution completes.
            SqlParameter parameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parameter.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(parameter);
            connection.Open();
            try
            {
                command.ExecuteNonQuery();
                answer.TakeAnswer_ID = Convert.ToInt64(parameter.Value);
            }
            finally
            {
                connection.Close();
            }
        }
        /// <summary>
        /// Returns an empty list when the take has no answers. A NULL option reference stays null
        /// rather than becoming 0.
        /// </summary>
        public static List<Exm_TakeAnswer> SelectAllExm_TakeAnswer(long TakeAnswer_OnlineExamTake_Ref)
        {
            List<Exm_TakeAnswer> records = new List<Exm_TakeAnswer>();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("SelectAllExm_TakeAnswer", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@TakeAnswer_OnlineExamTake_Ref", TakeAnswer_OnlineExamTake_Ref);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Exm_TakeAnswer item = new Exm_TakeAnswer();

                // OnlineExamQuestionOption_IsAnswer reads false both for an option not marked
                // correct and for a NULL column. Checking TakeAnswer_OnlineExamQuestionOption_Ref
                // is what separates those two cases.
                if (reader["OnlineExamQuestionOption_IsAnswer"] != DBNull.Value)
                    item.OnlineExamQuestionOption_IsAnswer = Convert.ToBoolean(reader["OnlineExamQuestionOption_IsAnswer"]);
                if (reader["TakeAnswer_ID"] != DBNull.Value)
                    item.TakeAnswer_ID = Convert.ToInt64(reader["TakeAnswer_ID"]);
                if (reader["TakeAnswer_OnlineExamTake_Ref"] != DBNull.Value)
                    item.TakeAnswer_OnlineExamTake_Ref = Convert.ToInt64(reader["TakeAnswer_OnlineExamTake_Ref"]);
                if (reader["TakeAnswer_OnlineExamQuestion_Ref"] != DBNull.Value)
                    item.TakeAnswer_OnlineExamQuestion_Ref = Convert.ToInt64(reader["TakeAnswer_OnlineExamQuestion_Ref"]);
                if (reader["TakeAnswer_OnlineExamQuestionOption_Ref"] != DBNull.Value)
                    item.TakeAnswer_OnlineExamQuestionOption_Ref = Convert.ToInt64(reader["TakeAnswer_OnlineExamQuestionOption_Ref"]);
                if (reader["TakeAnswer_AnswerText"] != DBNull.Value)
                    item.TakeAnswer_AnswerText = Convert.ToString(reader["TakeAnswer_AnswerText"]);
                if (reader["OnlineExamQuestionOption_Text"] != DBNull.Value)
                    item.OnlineExamQuestionOption_Text = Convert.ToString(reader["OnlineExamQuestionOption_Text"]);
                if (reader["OnlineExamQuestionOption_Picture"] != DBNull.Value)
                    item.OnlineExamQuestionOption_Picture = Convert.ToString(reader["OnlineExamQuestionOption_Picture"]);
                records.Add(item);
            }
            reader.Close();
            connection.Close();
            return records;
        }
    }

}
