/*
 * Stores and loads poll questions through one stored procedure per method, opening and closing a
 * fresh connection each time. A question belongs to a poll and carries a title, a numeric type
 * code and an active flag, and the list read can filter on that flag. Insert writes the new key
 * back into the caller's object, and Update changes everything except the poll link.
 * CanDeletePollQuestion returns a string from its own procedure, and DeletePor_PollQuestion never
 * calls it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Por_PollQuestion
    {
        public long PollQuestion_ID { get; set; }
        public long PollQuestion_Poll_Ref { get; set; }
        public string PollQuestion_Title { get; set; }
        /// <summary>
        /// A byte code that is stored and read as it is. Nothing in this class gives its values a
        /// meaning.
        /// </summary>
        public byte PollQuestion_Type { get; set; }
        public bool PollQuestion_Active { get; set; }
        /// <summary>
        /// Deletes by key and returns the count reported by ExecuteNonQuery. It does not run
        /// CanDeletePollQuestion first, so a caller that wants that result must call it beforehand.
        /// </summary>
        public static int DeletePor_PollQuestion(long PollQuestion_ID)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("DeletePor_PollQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollQuestion_ID", PollQuestion_ID);
            cn.Open();
            int Result = m.ExecuteNonQuery();
            cn.Close();
            return Result;
        }
        /// <summary>
        /// Sends all four fields as given. The new key comes back as the procedure's return value
        /// and is written into PollQuestion_ID through the ref argument after the call.
        /// </summary>
        public static void InsertPor_PollQuestion(ref Por_PollQuestion question)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("InsertPor_PollQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollQuestion_Poll_Ref", question.PollQuestion_Poll_Ref);
            m.Parameters.AddWithValue("@PollQuestion_Title", question.PollQuestion_Title);
            m.Parameters.AddWithValue("@PollQuestion_Type", question.PollQuestion_Type);
            m.Parameters.AddWithValue("@PollQuestion_Active", question.PollQuestion_Active);

            SqlParameter outIDValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outIDValue.Direction = ParameterDirection.ReturnValue;
            m.Parameters.Add(outIDValue);
            cn.Open();
            m.ExecuteNonQuery();
            question.PollQuestion_ID = Convert.ToInt64(outIDValue.Value);
            cn.Close();
        }
        /// <summary>
        /// Sends the title, type and active flag, keyed by PollQuestion_ID. PollQuestion_Poll_Ref
        /// is not sent, so this call cannot move a question to another poll.
        /// </summary>
        public static void UpdatePor_PollQuestion(Por_PollQuestion question)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("UpdatePor_PollQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollQuestion_ID", question.PollQuestion_ID);
            m.Parameters.AddWithValue("@PollQuestion_Title", question.PollQuestion_Title);
            m.Parameters.AddWithValue("@PollQuestion_Type", question.PollQuestion_Type);
            m.Parameters.AddWithValue("@PollQuestion_Active", question.PollQuestion_Active);
            cn.Open();
            m.ExecuteNonQuery();
            cn.Close();
        }
        /// <summary>
        /// The poll reference is required. The active filter is sent only when it has a value, so
        /// null leaves the procedure's default in force, while true or false is passed straight
        /// through.
        /// </summary>
        public static List<Por_PollQuestion> SelectAllPor_PollQuestion(long PollQuestion_Poll_Ref, bool? PollQuestion_Active = null)
        {
            List<Por_PollQuestion> questionList = new List<Por_PollQuestion>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("SelectAllPor_PollQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollQuestion_Poll_Ref", PollQuestion_Poll_Ref);
            if (PollQuestion_Active.HasValue)
                m.Parameters.AddWithValue("@PollQuestion_Active", PollQuestion_Active);
            cn.Open();
            SqlDataReader sdr = m.ExecuteReader();
            // Turns each row into a new object. NULL columns leave the defaults in place (false, 0
            // or null), and no rows give an empty list.
            while (sdr.Read())
            {
                Por_PollQuestion question = new Por_PollQuestion();
                if (sdr["PollQuestion_Active"] != DBNull.Value)
                    question.PollQuestion_Active = Convert.ToBoolean(sdr["PollQuestion_Active"]);
                if (sdr["PollQuestion_ID"] != DBNull.Value)
                    question.PollQuestion_ID = Convert.ToInt64(sdr["PollQuestion_ID"]);
                if (sdr["PollQuestion_Poll_Ref"] != DBNull.Value)
                    question.PollQuestion_Poll_Ref = Convert.ToInt64(sdr["PollQuestion_Poll_Ref"]);
                if (sdr["PollQuestion_Type"] != DBNull.Value)
                    question.PollQuestion_Type = Convert.ToByte(sdr["PollQuestion_Type"]);
                if (sdr["PollQuestion_Title"] != DBNull.Value)
                    question.PollQuestion_Title = Convert.ToString(sdr["PollQuestion_Title"]);
                questionList.Add(question);
            }
            sdr.Close();
            cn.Close();
            return questionList;
        }
        /// <summary>
        /// Returns a default object when no row matches, with PollQuestion_ID 0, PollQuestion_Type
        /// 0, PollQuestion_Active false and a null title. A miss shows up as PollQuestion_ID 0.
        /// </summary>
        public static Por_PollQuestion SelectPor_PollQuestion(long PollQuestion_ID)
        {
            Por_PollQuestion question = new Por_PollQuestion();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("SelectPor_PollQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollQuestion_ID", PollQuestion_ID);
            cn.Open();
            SqlDataReader sdr = m.ExecuteReader();
            if (sdr.Read())
            {
                if (sdr["PollQuestion_Active"] != DBNull.Value)
                    question.PollQuestion_Active = Convert.ToBoolean(sdr["PollQuestion_Active"]);
                if (sdr["PollQuestion_Type"] != DBNull.Value)
                    question.PollQuestion_Type = Convert.ToByte(sdr["PollQuestion_Type"]);
                if (sdr["PollQuestion_ID"] != DBNull.Value)
                    question.PollQuestion_ID = Convert.ToInt64(sdr["PollQuestion_ID"]);
                if (sdr["PollQuestion_Poll_Ref"] != DBNull.Value)
                    question.PollQuestion_Poll_Ref = Convert.ToInt64(sdr["PollQuestion_Poll_Ref"]);
                if (sdr["PollQuestion_Title"] != DBNull.Value)
                    question.PollQuestion_Title = Convert.ToString(sdr["PollQuestion_Title"]);
            }
            sdr.Close();
            cn.Close();
            return question;
        }
        /// <summary>
        /// Returns the first column of the first row as a string, or an empty string when the
        /// procedure returns no row. The procedure alone defines what the text means.
        /// </summary>
        public static string CanDeletePollQuestion(long PollQuestion_ID)
        {
            string Result = "";
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("CanDeletePollQuestion", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollQuestion_ID", PollQuestion_ID);
            cn.Open();
            SqlDataReader sdr = m.ExecuteReader();
            if (sdr.Read())
            {
                // Convert.ToString turns a NULL column into an empty string too, so an empty
                // result can come either from no row or from a NULL value.
                Result = Convert.ToString(sdr[0]);
            }
            sdr.Close();
            cn.Close();
            return Result;
        }
    }
}
