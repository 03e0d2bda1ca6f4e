/*
 * Reads and writes the per-question parts of a poll answer, with each method wrapping one stored
 * procedure over a connection it opens and closes itself. Insert writes the new key back into the
 * caller's object, while Update changes only the chosen option and the text. The list read filters
 * either by one parent answer or by an ID list string. The count read tallies rows for one option,
 * optionally narrowed by poll-answer filters.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Por_PollAnswerQuestion
    {
        public long PollAnswerQuestion_ID { get; set; }
        /// <summary>
        /// Links the row to its parent poll answer. It is set at insert and is never sent by
        /// Update, so it cannot be changed afterwards through this class.
        /// </summary>
        public long PollAnswerQuestion_PollAnswer_Ref { get; set; }
        /// <summary>
        /// Like the parent link, the question reference is fixed at insert because Update does not
        /// send it.
        /// </summary>
        public long PollAnswerQuestion_PollQuestion_Ref { get; set; }
        public long? PollAnswerQuestion_PollQuestionOption_Ref { get; set; }
        public string PollAnswerQuestion_Text { get; set; }
        /// <summary>
        /// Both keys are optional, and each is sent only when it has a value. A call can therefore
        /// delete by row ID, by parent answer, by both, or with no parameters at all; the procedure
        /// decides which rows go. Returns the count reported by ExecuteNonQuery.
        /// </summary>
        public static int DeletePor_PollAnswerQuestion(long? PollAnswerQuestion_ID = null, long? PollAnswerQuestion_PollAnswer_Ref = null)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("DeletePor_PollAnswerQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            if (PollAnswerQuestion_ID.HasValue)
                m.Parameters.AddWithValue("@PollAnswerQuestion_ID", PollAnswerQuestion_ID);
            if (PollAnswerQuestion_PollAnswer_Ref.HasValue)
                m.Parameters.AddWithValue("@PollAnswerQuestion_PollAnswer_Ref", PollAnswerQuestion_PollAnswer_Ref);
            cn.Open();
            int Result = m.ExecuteNonQuery();
            cn.Close();
            return Result;
        }
        /// <summary>
        /// Fills PollAnswerQuestion_ID in place through the ref argument, using the procedure's
        /// return value read after ExecuteNonQuery completes.
        /// </summary>
        public static void InsertPor_PollAnswerQuestion(ref Por_PollAnswerQuestion answerQuestion)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("InsertPor_PollAnswerQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollAnswerQuestion_PollAnswer_Ref", answerQuestion.PollAnswerQuestion_PollAnswer_Ref);
            m.Parameters.AddWithValue("@PollAnswerQuestion_PollQuestion_Ref", answerQuestion.PollAnswerQuestion_PollQuestion_Ref);
            // The option reference is null for text-only answers, and the text for option answers;
            // a null is sent as DBNull.Value, since AddWithValue would not send it at all.
            m.Parameters.AddWithValue("@PollAnswerQuestion_PollQuestionOption_Ref", (object)answerQuestion.PollAnswerQuestion_PollQuestionOption_Ref ?? DBNull.Value);
            m.Parameters.AddWithValue("@PollAnswerQuestion_Text", (object)answerQuestion.PollAnswerQuestion_Text ?? DBNull.Value);

            SqlParameter outIDValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outIDValue.Direction = ParameterDirection.ReturnValue;
            m.Parameters.Add(outIDValue);
            cn.Open();
            m.ExecuteNonQuery();
            answerQuestion.PollAnswerQuestion_ID = Convert.ToInt64(outIDValue.Value);
            cn.Close();
        }
        /// <summary>
        /// Sends only the row ID, the option reference and the text. The parent answer and question
        /// references keep their stored values, and nothing is returned to the caller.
        /// </summary>
        public static void UpdatePor_PollAnswerQuestion(Por_PollAnswerQuestion answerQuestion)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("UpdatePor_PollAnswerQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollAnswerQuestion_ID", answerQuestion.PollAnswerQuestion_ID);
            m.Parameters.AddWithValue("@PollAnswerQuestion_PollQuestionOption_Ref", answerQuestion.PollAnswerQuestion_PollQuestionOption_Ref);
            m.Parameters.AddWithValue("@PollAnswerQuestion_Text", answerQuestion.PollAnswerQuestion_Text);
            cn.Open();
            m.ExecuteNonQuery();
            cn.Close();
        }
        /// <summary>
        /// Both filters are optional. A null parent reference or a null or empty ID list is left
        /// out of the call, so with neither set the procedure receives no parameters. The ID list
        /// is passed through as a single string, and the procedure defines its format.
        /// </summary>
        public static List<Por_PollAnswerQuestion> SelectAllPor_PollAnswerQuestion(long? PollAnswerQuestion_PollAnswer_Ref = null, string PollAnswerIDList = "")
        {
            List<Por_PollAnswerQuestion> answerQuestionList = new List<Por_PollAnswerQuestion>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("SelectAllPor_PollAnswerQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            if (PollAnswerQuestion_PollAnswer_Ref != null)
                m.Parameters.AddWithValue("@PollAnswerQuestion_PollAnswer_Ref", PollAnswerQuestion_PollAnswer_Ref);
            if (! string.IsNullOrEmpty(PollAnswerIDList))
                m.Parameters.AddWithValue("@PollAnswerIDList", PollAnswerIDList);
            cn.Open();
            SqlDataReader sdr = m.ExecuteReader();
            // Builds a fresh object for each row. NULL option or text columns leave those
            // properties null, and an empty result yields an empty list.
            while (sdr.Read())
            {
                Por_PollAnswerQuestion answerQuestion= new Por_PollAnswerQuestion();
                if (sdr["PollAnswerQuestion_ID"] != DBNull.Value)
                    answerQuestion.PollAnswerQuestion_ID = Convert.ToInt64(sdr["PollAnswerQuestion_ID"]);
                if (sdr["PollAnswerQuestion_PollAnswer_Ref"] != DBNull.Value)
                    answerQuestion.PollAnswerQuestion_PollAnswer_Ref = Convert.ToInt64(sdr["PollAnswerQuestion_PollAnswer_Ref"]);
                if (sdr["PollAnswerQuestion_PollQuestion_Ref"] != DBNull.Value)
                    answerQuestion.PollAnswerQuestion_PollQuestion_Ref = Convert.ToInt64(sdr["PollAnswerQuestion_PollQuestion_Ref"]);
                if (sdr["PollAnswerQuestion_PollQuestionOption_Ref"] != DBNull.Value)
                    answerQuestion.PollAnswerQuestion_PollQuestionOption_Ref = Convert.ToInt64(sdr["PollAnswerQuestion_PollQuestionOption_Ref"]);
                if (sdr["PollAnswerQuestion_Text"] != DBNull.Value)
                    answerQuestion.PollAnswerQuestion_Text = Convert.ToString(sdr["PollAnswerQuestion_Text"]);
                answerQuestionList.Add(answerQuestion);
            }
            sdr.Close();
            cn.Close();
            return answerQuestionList;
        }
        /// <summary>
        /// The option reference is always sent. The ClassPollRel and Poll filters are added only
        /// when given, using the same parameter names as the poll answer count.
        /// </summary>
        public static int SelectAllPor_PollAnswerQuestionCount(long PollAnswerQuestion_PollQuestionOption_Ref, long? PollAnswer_ClassPollRel_Ref = null, long? PollAnswer_Poll_Ref = null)
        {
            int Result = 0;
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("SelectAllPor_PollAnswerQuestionCount", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollAnswerQuestion_PollQuestionOption_Ref", PollAnswerQuestion_PollQuestionOption_Ref);
            if (PollAnswer_ClassPollRel_Ref != null)
                m.Parameters.AddWithValue("@PollAnswer_ClassPollRel_Ref", PollAnswer_ClassPollRel_Ref);
            if (PollAnswer_Poll_Ref != null)
                m.Parameters.AddWithValue("@PollAnswer_Poll_Ref", PollAnswer_Poll_Ref);
            cn.Open();
            SqlDataReader sdr = m.ExecuteReader();
            // Returns the first column of the first row, or 0 if no row comes back.
            if (sdr.Read())
            {
                Result = Convert.ToInt32(sdr[0]);
            }
            sdr.Close();
            cn.Close();
            return Result;
        }
    }
}
