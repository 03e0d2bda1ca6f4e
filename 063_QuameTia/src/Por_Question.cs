/*
 * Data access for questions: each instance holds one row (group reference, type reference and
 * text), and static methods run stored procedures to delete, insert, update, and list the
 * questions of one group. Every method opens its own connection from "DefaultConnection", so calls
 * share no state. InsertPor_Question stores the procedure's return value as the new ID on the
 * object it was given. SelectAllPor_Question maps each result row into a new instance and skips
 * DBNull columns.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Por_Question
    {
        /// <summary>
        /// Zero until an insert or a list call fills it.
        /// </summary>
        public long Question_ID
        {
            get
            {
                return _Question_ID;
            }
            set
            {
                _Question_ID = value;
            }
        }
        long _Question_ID;

        public long Question_QuestionGroup_Ref
        {
            get
            {
                return _Question_QuestionGroup_Ref;
            }
            set
            {
                _Question_QuestionGroup_Ref = value;
            }
        }
        long _Question_QuestionGroup_Ref;

        public long Question_QuestionType_Ref
        {
            get
            {
                return _Question_QuestionType_Ref;
            }
            set
            {
                _Question_QuestionType_Ref = value;
            }
        }
        long _Question_QuestionType_Ref;

        public string Question_Text
        {
            get
            {
                return _Question_Text;
            }
            set
            {
                _Question_Text = value;
            }
        }
        string _Question_Text;


        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports for the delete procedure.
        /// </summary>
        public static int DeletePor_Question(long Question_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_Question", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Question_ID", Question_ID);

            int count;
            // Open is inside the try, so the finally also runs when Open itself fails. Close on a
            // connection that never opened does nothing.
            try
            {
                conn.Open();
                count = cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }

            return count;
        }

        /// <summary>
        /// Sends group, type and text, then copies the procedure's BigInt return value into
        /// Question_ID.
        /// </summary>
        public static void InsertPor_Question(ref Por_Question question)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_Question", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Question_QuestionGroup_Ref", question.Question_QuestionGroup_Ref);
            cmd.Parameters.AddWithValue("@Question_QuestionType_Ref", question.Question_QuestionType_Ref);
            cmd.Parameters.AddWithValue("@Question_Text", question.Question_Text);

            // The return value is exposed as a ReturnValue-direction parameter. It is only
            // populated once the command has executed.
            SqlParameter retval = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retval.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retval);

            conn.Open();
            cmd.ExecuteNonQuery();
            // Reads the return value after ExecuteNonQuery, while the connection is still open.
            question.Question_ID = Convert.ToInt64(retval.Value);
            conn.Close();
        }

        /// <summary>
        /// All four fields are sent, so the group and type of an existing question can both change
        /// here.
        /// </summary>
        public static void UpdatePor_Question(Por_Question question)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_Question", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Question_ID", question.Question_ID);
            cmd.Parameters.AddWithValue("@Question_QuestionGroup_Ref", question.Question_QuestionGroup_Ref);
            cmd.Parameters.AddWithValue("@Question_QuestionType_Ref", question.Question_QuestionType_Ref);
            cmd.Parameters.AddWithValue("@Question_Text", question.Question_Text);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Lists the questions whose group reference equals the argument. The group filter is
        /// always sent, since the parameter is not nullable.
        /// </summary>
        public static List<Por_Question> SelectAllPor_Question(long Question_QuestionGroup_Ref)
        {
            List<Por_Question> ques = new List<Por_Question>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_Question", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Question_QuestionGroup_Ref", Question_QuestionGroup_Ref);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // One instance per row. DBNull columns keep the defaults: 0 for the references and
            // null for the text.
            while (dr.Read())
            {
                Por_Question cons = new Por_Question();
                if (dr["Question_ID"] != DBNull.Value)
                    cons.Question_ID = Convert.ToInt64(dr["Question_ID"]);
                if (dr["Question_QuestionGroup_Ref"] != DBNull.Value)
                    cons.Question_QuestionGroup_Ref = Convert.ToInt64(dr["Question_QuestionGroup_Ref"]);
                if (dr["Question_QuestionType_Ref"] != DBNull.Value)
                    cons.Question_QuestionType_Ref = Convert.ToInt64(dr["Question_QuestionType_Ref"]);
                if (dr["Question_Text"] != DBNull.Value)
                    cons.Question_Text = Convert.ToString(dr["Question_Text"]);

                ques.Add(cons);
            }
            // The reader is closed before the connection.
            dr.Close();
            conn.Close();

            return ques;
        }

    }
}
