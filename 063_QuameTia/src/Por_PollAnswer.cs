/*
 * Maps poll answer rows between SQL Server stored procedures and plain objects, with one static
 * method per procedure. Each method opens its own connection from the "DefaultConnection"
 * connection string, runs one procedure, copies the results into new objects or into its argument,
 * and closes the connection. No state is shared between calls. Insert writes the new key back into
 * the caller's object, and the single-row read returns either a filled object or a default one.
 * The paged list read pairs with a count read that takes the same three filters.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Por_PollAnswer
    {
        public long PollAnswer_ID { get; set; }
        public long PollAnswer_Poll_Ref { get; set; }
        /// <summary>
        /// Null means no customer is linked. Insert sends it as DBNull.Value, and both reads leave
        /// it null when the column is NULL.
        /// </summary>
        public long? PollAnswer_Customer_Ref { get; set; }
        public long? PollAnswer_ClassPollRel_Ref { get; set; }
        public long? PollAnswer_Branch_Ref { get; set; }
        public DateTime PollAnswer_Date { get; set; }
        /// <summary>
        /// These four name fields are set only by SelectAllPor_PollAnswer. SelectPor_PollAnswer and
        /// InsertPor_PollAnswer never touch them, so after a single-row read they stay null.
        /// </summary>
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        /// <summary>
        /// Returns whatever ExecuteNonQuery reports for the procedure. That is the number of
        /// affected rows, or -1 when the procedure turns row counts off.
        /// </summary>
        public static int DeletePor_PollAnswer(long PollAnswer_ID)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("DeletePor_PollAnswer", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollAnswer_ID", PollAnswer_ID);
            cn.Open();
            int Result = m.ExecuteNonQuery();
            cn.Close();
            return Result;
        }
        /// <summary>
        /// Takes the answer by ref and fills PollAnswer_ID in place from the procedure's return
        /// value. Every other property is only read, and the four customer name fields are not
        /// sent.
        /// </summary>
        public static void InsertPor_PollAnswer(ref Por_PollAnswer answer)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("InsertPor_PollAnswer", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollAnswer_Poll_Ref", answer.PollAnswer_Poll_Ref);
            // AddWithValue with a null long? sends no value rather than DB NULL, so an unset
            // nullable reference is passed as DBNull.Value instead.
            m.Parameters.AddWithValue("@PollAnswer_Customer_Ref", (object)answer.PollAnswer_Customer_Ref ?? DBNull.Value);
            m.Parameters.AddWithValue("@PollAnswer_ClassPollRel_Ref", (object)answer.PollAnswer_ClassPollRel_Ref ?? DBNull.Value);
            m.Parameters.AddWithValue("@PollAnswer_Branch_Ref", (object)answer.PollAnswer_Branch_Ref ?? DBNull.Value);
            m.Parameters.AddWithValue("@PollAnswer_Date", answer.PollAnswer_Date);

            // The new key comes back as the procedure's return value, so a ReturnValue parameter
            // is added after the inputs and is read as a 64-bit number.
            SqlParameter outIDValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outIDValue.Direction = ParameterDirection.ReturnValue;
            m.Parameters.Add(outIDValue);
            cn.Open();
            m.ExecuteNonQuery();
            // A return value is only filled in once ExecuteNonQuery has finished, so the ID is
            // read after the call and not before it.
            answer.PollAnswer_ID = Convert.ToInt64(outIDValue.Value);
            cn.Close();
        }
        /// <summary>
        /// Always returns an object and reads only the first row. If no row matches, nothing is
        /// copied, and the caller gets PollAnswer_ID 0, PollAnswer_Poll_Ref 0, PollAnswer_Date
        /// DateTime.MinValue and null references.
        /// </summary>
        public static Por_PollAnswer SelectPor_PollAnswer(long PollAnswer_ID)
        {
            Por_PollAnswer answer = new Por_PollAnswer();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("SelectPor_PollAnswer", cn);
            m.CommandType = CommandType.StoredProcedure;
            m.Parameters.AddWithValue("@PollAnswer_ID", PollAnswer_ID);
            cn.Open();
            SqlDataReader sdr = m.ExecuteReader();
            if (sdr.Read())
            {
                // Each column is copied only when it is not DBNull. A NULL column therefore leaves
                // the property at its default, and Convert is never handed DBNull.
                if (sdr["PollAnswer_Date"] != DBNull.Value)
                    answer.PollAnswer_Date = Convert.ToDateTime(sdr["PollAnswer_Date"]);
                if (sdr["PollAnswer_ID"] != DBNull.Value)
                    answer.PollAnswer_ID = Convert.ToInt64(sdr["PollAnswer_ID"]);
                if (sdr["PollAnswer_Poll_Ref"] != DBNull.Value)
                    answer.PollAnswer_Poll_Ref = Convert.ToInt64(sdr["PollAnswer_Poll_Ref"]);
                if (sdr["PollAnswer_Customer_Ref"] != DBNull.Value)
                    answer.PollAnswer_Customer_Ref = Convert.ToInt64(sdr["PollAnswer_Customer_Ref"]);
                if (sdr["PollAnswer_ClassPollRel_Ref"] != DBNull.Value)
                    answer.PollAnswer_ClassPollRel_Ref = Convert.ToInt64(sdr["PollAnswer_ClassPollRel_Ref"]);
                if (sdr["PollAnswer_Branch_Ref"] != DBNull.Value)
                    answer.PollAnswer_Branch_Ref = Convert.ToInt64(sdr["PollAnswer_Branch_Ref"]);
            }
            sdr.Close();
            cn.Close();
            return answer;
        }
        /// <summary>
        /// Pages through answers using up to three optional filters. A null filter is not sent at
        /// all, so the procedure's own default for that parameter applies, while PageNo and
        /// RowCount are always sent. The procedure decides how a page number maps to rows.
        /// </summary>
        public static List<Por_PollAnswer> SelectAllPor_PollAnswer(int PageNo, int RowCount, long? PollAnswer_ClassPollRel_Ref = null, long? PollAnswer_Poll_Ref = null, long? PollAnswer_Branch_Ref = null)
        {
            List<Por_PollAnswer> answerList = new List<Por_PollAnswer>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("SelectAllPor_PollAnswer", cn);
            m.CommandType = CommandType.StoredProcedure;
            if (PollAnswer_ClassPollRel_Ref != null)
                m.Parameters.AddWithValue("@PollAnswer_ClassPollRel_Ref", PollAnswer_ClassPollRel_Ref);
            if (PollAnswer_Poll_Ref != null)
                m.Parameters.AddWithValue("@PollAnswer_Poll_Ref", PollAnswer_Poll_Ref);
            if (PollAnswer_Branch_Ref != null)
                m.Parameters.AddWithValue("@PollAnswer_Branch_Ref", PollAnswer_Branch_Ref);
            m.Parameters.AddWithValue("@PageNo", PageNo);
            m.Parameters.AddWithValue("@RowCount", RowCount);
            cn.Open();
            SqlDataReader sdr = m.ExecuteReader();
            // Creates one new object per row, so list entries never share state. An empty result
            // gives an empty list, not null.
            while (sdr.Read())
            {
                Por_PollAnswer answer = new Por_PollAnswer();
                if (sdr["PollAnswer_Date"] != DBNull.Value)
                    answer.PollAnswer_Date = Convert.ToDateTime(sdr["PollAnswer_Date"]);
                if (sdr["PollAnswer_ID"] != DBNull.Value)
                    answer.PollAnswer_ID = Convert.ToInt64(sdr["PollAnswer_ID"]);
                if (sdr["PollAnswer_Poll_Ref"] != DBNull.Value)
                    answer.PollAnswer_Poll_Ref = Convert.ToInt64(sdr["PollAnswer_Poll_Ref"]);
                if (sdr["PollAnswer_Customer_Ref"] != DBNull.Value)
                    answer.PollAnswer_Customer_Ref = Convert.ToInt64(sdr["PollAnswer_Customer_Ref"]);
                if (sdr["PollAnswer_ClassPollRel_Ref"] != DBNull.Value)
                    answer.PollAnswer_ClassPollRel_Ref = Convert.ToInt64(sdr["PollAnswer_ClassPollRel_Ref"]);
                if (sdr["PollAnswer_Branch_Ref"] != DBNull.Value)
                    answer.PollAnswer_Branch_Ref = Convert.ToInt64(sdr["PollAnswer_Branch_Ref"]);
                // The customer names are read as columns of the same result set as the answer. A
                // NULL name leaves its field null.
                if (sdr["Customer_FName"] != DBNull.Value)
                    answer.Customer_FName = Convert.ToString(sdr["Customer_FName"]);
                if (sdr["Customer_LName"] != DBNull.Value)
                    answer.Customer_LName = Convert.ToString(sdr["Customer_LName"]);
                if (sdr["Customer_LFName"] != DBNull.Value)
                    answer.Customer_LFName = Convert.ToString(sdr["Customer_LFName"]);
                if (sdr["Customer_LLName"] != DBNull.Value)
                    answer.Customer_LLName = Convert.ToString(sdr["Customer_LLName"]);
                answerList.Add(answer);
            }
            sdr.Close();
            cn.Close();
            return answerList;
        }
        /// <summary>
        /// Takes the same three optional filters as SelectAllPor_PollAnswer and sends them the same
        /// way. With identical filter arguments, it counts over the same filter set that the list
        /// pages through.
        /// </summary>
        public static int SelectAllPor_PollAnswerCount(long? PollAnswer_ClassPollRel_Ref = null, long? PollAnswer_Poll_Ref = null, long? PollAnswer_Branch_Ref = null)
        {
            int Result = 0;
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand m = new SqlCommand("SelectAllPor_PollAnswerCount", cn);
            m.CommandType = CommandType.StoredProcedure;
            if (PollAnswer_ClassPollRel_Ref != null)
                m.Parameters.AddWithValue("@PollAnswer_ClassPollRel_Ref", PollAnswer_ClassPollRel_Ref);
            if (PollAnswer_Poll_Ref != null)
                m.Parameters.AddWithValue("@PollAnswer_Poll_Ref", PollAnswer_Poll_Ref);
            if (PollAnswer_Branch_Ref != null)
                m.Parameters.AddWithValue("@PollAnswer_Branch_Ref", PollAnswer_Branch_Ref);
            cn.Open();
            SqlDataReader sdr = m.ExecuteReader();
            // The count is the first column of the first row. If no row comes back, the method
            // returns 0.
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
