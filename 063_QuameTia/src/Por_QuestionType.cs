/*
 * Reads the whole list of question types (ID and name) through one stored procedure with no
 * parameters, and returns a new list with one instance per row. DBNull columns keep their
 * defaults. The reader and the connection are closed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Por_QuestionType
    {
        public long QuestionType_ID
        {
            get
            {
                return _QuestionType_ID;
            }
            set
            {
                _QuestionType_ID = value;
            }
        }
        long _QuestionType_ID;

        public string QuestionType_Name
        {
            get
            {
                return _QuestionType_Name;
            }
            set
            {
                _QuestionType_Name = value;
            }
        }
        string _QuestionType_Name;


        /// <summary>
        /// Takes no filter, so every row the procedure returns ends up in the list. The list is
        /// empty when no rows come back.
        /// </summary>
        public static List<Por_QuestionType> SelectAllPor_QuestionType()
        {
            List<Por_QuestionType> types = new List<Por_QuestionType>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_QuestionType", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            // Declared outside the try so the finally can close it. It stays null if Open or
            // ExecuteReader throws.
            SqlDataReader dr = null;
            try
            {
                conn.Open();
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    Por_QuestionType cons = new Por_QuestionType();
                    if (dr["QuestionType_ID"] != DBNull.Value)
                        cons.QuestionType_ID = Convert.ToInt64(dr["QuestionType_ID"]);
                    if (dr["QuestionType_Name"] != DBNull.Value)
                        cons.QuestionType_Name = Convert.ToString(dr["QuestionType_Name"]);

                    types.Add(cons);
                }
            }
            finally
            {
                if (dr != null)
                    dr.Close();
                conn.Close();
            }

            return types;
        }

    }
}
