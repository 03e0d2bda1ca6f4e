/*
 * Data access for the answer options of a question: each instance holds an ID, the owning
 * question's reference and the option text. Static methods run stored procedures through
 * "DefaultConnection" to delete, insert, update the text of, and list the options of one question.
 * Every method opens its own connection and closes it in a finally block. Insert stores the
 * procedure's return value as the option's ID on the object it was given.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Por_QuestionOption
    {
        public long QuestionOption_ID
        {
            get
            {
                return _QuestionOption_ID;
            }
            set
            {
                _QuestionOption_ID = value;
            }
        }
        long _QuestionOption_ID;

        /// <summary>
        /// Sent on insert but not by UpdatePor_QuestionOption, so an option stays attached to its
        /// original question.
        /// </summary>
        public long QuestionOption_Question_Ref
        {
            get
            {
                return _QuestionOption_Question_Ref;
            }
            set
            {
                _QuestionOption_Question_Ref = value;
            }
        }
        long _QuestionOption_Question_Ref;

        public string QuestionOption_Text
        {
            get
            {
                return _QuestionOption_Text;
            }
            set
            {
                _QuestionOption_Text = value;
            }
        }
        string _QuestionOption_Text;


        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports for the delete procedure.
        /// </summary>
        public static int DeletePor_QuestionOption(long QuestionOption_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_QuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@QuestionOption_ID", QuestionOption_ID);

            conn.Open();
            int count;
            try
            {
                count = cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }

            return count;
        }

        /// <summary>
        /// Sends the question reference and text, then reads the new ID from the procedure's BigInt
        /// return value.
        /// </summary>
        public static void InsertPor_QuestionOption(ref Por_QuestionOption option)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_QuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@QuestionOption_Question_Ref", option.QuestionOption_Question_Ref);
            cmd.Parameters.AddWithValue("@QuestionOption_Text", option.QuestionOption_Text);

            SqlParameter retval = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retval.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retval);

            conn.Open();
            try
            {
                cmd.ExecuteNonQuery();
                // The return value is filled in only after execution, so it is read after
                // ExecuteNonQuery and inside the try.
                option.QuestionOption_ID = Convert.ToInt64(retval.Value);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Only ID and text are sent. The question reference is left as stored.
        /// </summary>
        public static void UpdatePor_QuestionOption(Por_QuestionOption option)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_QuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@QuestionOption_ID", option.QuestionOption_ID);
            cmd.Parameters.AddWithValue("@QuestionOption_Text", option.QuestionOption_Text);

            conn.Open();
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Lists the options of the question whose ID is passed. The filter is always sent.
        /// </summary>
        public static List<Por_QuestionOption> SelectAllPor_QuestionOption(long QuestionOption_Question_Ref)
        {
            List<Por_QuestionOption> options = new List<Por_QuestionOption>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_QuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@QuestionOption_Question_Ref", QuestionOption_Question_Ref);

            conn.Open();
            try
            {
                // The using block disposes the reader even if mapping a row throws, and it does so
                // before the finally closes the connection.
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    // One instance per row. DBNull columns keep the defaults: 0 for the IDs and
                    // null for the text.
                    while (dr.Read())
                    {
                        Por_QuestionOption cons = new Por_QuestionOption();
                        if (dr["QuestionOption_ID"] != DBNull.Value)
                            cons.QuestionOption_ID = Convert.ToInt64(dr["QuestionOption_ID"]);
                        if (dr["QuestionOption_Question_Ref"] != DBNull.Value)
                            cons.QuestionOption_Question_Ref = Convert.ToInt64(dr["QuestionOption_Question_Ref"]);
                        if (dr["QuestionOption_Text"] != DBNull.Value)
                            cons.QuestionOption_Text = Convert.ToString(dr["QuestionOption_Text"]);

                        options.Add(cons);
                    }
                    // An explicit Close before the using block disposes the reader. Closing an
                    // already closed reader has no further effect.
                    dr.Close();
                }
            }
            finally
            {
                conn.Close();
            }

            return options;
        }

    }
}
