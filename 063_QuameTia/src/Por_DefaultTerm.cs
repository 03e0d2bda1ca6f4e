/*
 * Reads and updates a branch's default-term rows through two stored procedures, each opening and
 * closing its own connection from DefaultConnection. SelectAllPor_DefaultTerm returns one branch's
 * rows together with term name columns. UpdatePor_DefaultTerm points an existing row, found by its
 * ID, at a different term. No method here creates or deletes rows.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// Term_Name and Term_LName are filled only from the columns the select returns with each row.
    /// Update does not send them, and it does not send the branch reference either.
    /// </summary>
    public class Por_DefaultTerm
    {
        public long DefaultTerm_ID
        {
            get;
            set;
        }

        public long DefaultTerm_Branch_Ref
        {
            get;
            set;
        }

        public long DefaultTerm_Term_Ref
        {
            get;
            set;
        }

        public string Term_Name
        {
            get;
            set;
        }

        public string Term_LName
        {
            get;
            set;
        }

        public static void UpdatePor_DefaultTerm(Por_DefaultTerm term)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdatePor_DefaultTerm", conn);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@DefaultTerm_ID", term.DefaultTerm_ID);
            com.Parameters.AddWithValue("@DefaultTerm_Term_Ref", term.DefaultTerm_Term_Ref);

            conn.Open();
            com.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// The branch reference is the only filter, and a branch with no rows gives an empty list.
        /// </summary>
        public static List<Por_DefaultTerm> SelectAllPor_DefaultTerm(long DefaultTerm_Branch_Ref)
        {
            List<Por_DefaultTerm> list = new List<Por_DefaultTerm>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllPor_DefaultTerm", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@DefaultTerm_Branch_Ref", DefaultTerm_Branch_Ref);

            conn.Open();
            SqlDataReader reader = com.ExecuteReader();

            // NULL columns are skipped, so the affected properties stay 0 or null.
            while (reader.Read())
            {
                Por_DefaultTerm term = new Por_DefaultTerm();
                if (reader["DefaultTerm_ID"] != DBNull.Value)
                    term.DefaultTerm_ID = Convert.ToInt64(reader["DefaultTerm_ID"]);
                if (reader["DefaultTerm_Branch_Ref"] != DBNull.Value)
                    term.DefaultTerm_Branch_Ref = Convert.ToInt64(reader["DefaultTerm_Branch_Ref"]);
                if (reader["DefaultTerm_Term_Ref"] != DBNull.Value)
                    term.DefaultTerm_Term_Ref = Convert.ToInt64(reader["DefaultTerm_Term_Ref"]);
                if (reader["Term_Name"] != DBNull.Value)
                    term.Term_Name = Convert.ToString(reader["Term_Name"]);
                if (reader["Term_LName"] != DBNull.Value)
                    term.Term_LName = Convert.ToString(reader["Term_LName"]);
                list.Add(term);
            }
            reader.Close();
            conn.Close();
            return list;
        }
    }
}
