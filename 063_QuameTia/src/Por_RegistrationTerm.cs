/*
 * Data access for the terms linked to a branch for registration: each instance holds the link's
 * ID, the branch and term references, and two term name fields that come only from the list query.
 * Static methods run stored procedures through "DefaultConnection" to delete a link, insert one,
 * list a branch's links, and check whether a branch and term pair already exists. Each call opens
 * and closes its own connection. Insert writes the procedure's return value into the object's ID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Por_RegistrationTerm
    {
        public long RegistrationTerm_ID
        {
            get
            {
                return _RegistrationTerm_ID;
            }
            set
            {
                _RegistrationTerm_ID = value;
            }
        }
        long _RegistrationTerm_ID;

        public long RegistrationTerm_Branch_Ref
        {
            get
            {
                return _RegistrationTerm_Branch_Ref;
            }
            set
            {
                _RegistrationTerm_Branch_Ref = value;
            }
        }
        long _RegistrationTerm_Branch_Ref;

        public long RegistrationTerm_Term_Ref
        {
            get
            {
                return _RegistrationTerm_Term_Ref;
            }
            set
            {
                _RegistrationTerm_Term_Ref = value;
            }
        }
        long _RegistrationTerm_Term_Ref;

        /// <summary>
        /// Neither name is sent on insert. They are filled only by SelectAllPor_RegistrationTerm,
        /// from columns the list procedure returns with each link.
        /// </summary>
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }

        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports for the delete procedure.
        /// </summary>
        public static int DeletePor_RegistrationTerm(long RegistrationTerm_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_RegistrationTerm", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@RegistrationTerm_ID", RegistrationTerm_ID);

            conn.Open();
            int count = cmd.ExecuteNonQuery();
            conn.Close();

            return count;
        }

        /// <summary>
        /// Sends only the branch and term references, then copies the BigInt return value into
        /// RegistrationTerm_ID.
        /// </summary>
        public static void InsertPor_RegistrationTerm(ref Por_RegistrationTerm term)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_RegistrationTerm", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@RegistrationTerm_Branch_Ref", term.RegistrationTerm_Branch_Ref);
            cmd.Parameters.AddWithValue("@RegistrationTerm_Term_Ref", term.RegistrationTerm_Term_Ref);

            SqlParameter retval = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retval.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retval);

            // The return value is only available after ExecuteNonQuery, so it is read here before
            // the connection closes.
            conn.Open();
            cmd.ExecuteNonQuery();
            term.RegistrationTerm_ID = Convert.ToInt64(retval.Value);
            conn.Close();
        }

        /// <summary>
        /// Returns every link for one branch. Every column read below, including Term_Name and
        /// Term_LName, must be in the result set, because the reader's name indexer throws for a
        /// missing column.
        /// </summary>
        public static List<Por_RegistrationTerm> SelectAllPor_RegistrationTerm(long RegistrationTerm_Branch_Ref)
        {
            List<Por_RegistrationTerm> terms = new List<Por_RegistrationTerm>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_RegistrationTerm", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@RegistrationTerm_Branch_Ref", RegistrationTerm_Branch_Ref);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // One instance per row. DBNull columns keep their defaults: 0 for references and null
            // for names.
            while (dr.Read())
            {
                Por_RegistrationTerm term = new Por_RegistrationTerm();
                if (dr["RegistrationTerm_ID"] != DBNull.Value)
                    term.RegistrationTerm_ID = Convert.ToInt64(dr["RegistrationTerm_ID"]);
                if (dr["RegistrationTerm_Branch_Ref"] != DBNull.Value)
                    term.RegistrationTerm_Branch_Ref = Convert.ToInt64(dr["RegistrationTerm_Branch_Ref"]);
                if (dr["RegistrationTerm_Term_Ref"] != DBNull.Value)
                    term.RegistrationTerm_Term_Ref = Convert.ToInt64(dr["RegistrationTerm_Term_Ref"]);
                if (dr["Term_Name"] != DBNull.Value)
                    term.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Term_LName"] != DBNull.Value)
                    term.Term_LName = Convert.ToString(dr["Term_LName"]);
                terms.Add(term);
            }
            dr.Close();
            conn.Close();

            return terms;
        }

        /// <summary>
        /// Returns false when the procedure yields no row. Otherwise it returns the first column of
        /// the first row converted to bool, and a DBNull there would make Convert.ToBoolean throw.
        /// </summary>
        public static bool ExistsRegistrationTerm(long RegistrationTerm_Branch_Ref, long RegistrationTerm_Term_Ref)
        {
            bool exists = false;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsRegistrationTerm", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@RegistrationTerm_Branch_Ref", RegistrationTerm_Branch_Ref);
            cmd.Parameters.AddWithValue("@RegistrationTerm_Term_Ref", RegistrationTerm_Term_Ref);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // Only the first column of the first row is read. Any other columns or rows are
                // ignored.
                exists = Convert.ToBoolean(dr[0]);
            }
            dr.Close();
            conn.Close();

            return exists;
        }
    }
}
