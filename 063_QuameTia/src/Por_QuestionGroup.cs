/*
 * Data access for question groups, which belong to a company and optionally to a branch. Instances
 * carry one row, and static methods run stored procedures through "DefaultConnection" to delete,
 * insert, rename, and list groups. Each call opens its own connection. InsertPor_QuestionGroup
 * writes the procedure's return value into the group's ID. SelectAllPor_QuestionGroup always
 * filters by company and adds a branch filter only when one is given.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Por_QuestionGroup
    {
        public long QuestionGroup_ID
        {
            get
            {
                return _QuestionGroup_ID;
            }
            set
            {
                _QuestionGroup_ID = value;
            }
        }
        long _QuestionGroup_ID;

        /// <summary>
        /// Set on insert but not sent by UpdatePor_QuestionGroup, so it cannot be changed through
        /// that method.
        /// </summary>
        public long QuestionGroup_Company_Ref
        {
            get
            {
                return _QuestionGroup_Company_Ref;
            }
            set
            {
                _QuestionGroup_Company_Ref = value;
            }
        }
        long _QuestionGroup_Company_Ref;

        /// <summary>
        /// Nullable: a row whose branch column is DBNull leaves this null when listed.
        /// </summary>
        public long? QuestionGroup_Branch_Ref
        {
            get
            {
                return _QuestionGroup_Branch_Ref;
            }
            set
            {
                _QuestionGroup_Branch_Ref = value;
            }
        }
        long? _QuestionGroup_Branch_Ref;

        public string QuestionGroup_Name
        {
            get
            {
                return _QuestionGroup_Name;
            }
            set
            {
                _QuestionGroup_Name = value;
            }
        }
        string _QuestionGroup_Name;


        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports. The connection is closed in the
        /// finally whether or not the delete succeeds.
        /// </summary>
        public static int DeletePor_QuestionGroup(long QuestionGroup_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_QuestionGroup", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@QuestionGroup_ID", QuestionGroup_ID);

            int count;
            conn.Open();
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
        /// Sends company, branch and name, then copies the BigInt return value into
        /// QuestionGroup_ID.
        /// </summary>
        public static void InsertPor_QuestionGroup(ref Por_QuestionGroup group)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_QuestionGroup", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@QuestionGroup_Company_Ref", group.QuestionGroup_Company_Ref);
            // The branch may be null here because the property is a long?.
            cmd.Parameters.AddWithValue("@QuestionGroup_Branch_Ref", group.QuestionGroup_Branch_Ref);
            cmd.Parameters.AddWithValue("@QuestionGroup_Name", group.QuestionGroup_Name);

            SqlParameter retval = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retval.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retval);

            conn.Open();
            cmd.ExecuteNonQuery();
            // The return value is read only after ExecuteNonQuery has run.
            group.QuestionGroup_ID = Convert.ToInt64(retval.Value);
            conn.Close();
        }

        /// <summary>
        /// Only ID and Name are sent, so an update can rename a group but not move it to another
        /// company or branch.
        /// </summary>
        public static void UpdatePor_QuestionGroup(Por_QuestionGroup group)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_QuestionGroup", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@QuestionGroup_ID", group.QuestionGroup_ID);
            cmd.Parameters.AddWithValue("@QuestionGroup_Name", group.QuestionGroup_Name);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        public static List<Por_QuestionGroup> SelectAllPor_QuestionGroup(long QuestionGroup_Company_Ref, long? QuestionGroup_Branch_Ref = null)
        {
            List<Por_QuestionGroup> grps = new List<Por_QuestionGroup>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_QuestionGroup", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@QuestionGroup_Company_Ref", QuestionGroup_Company_Ref);
            if (QuestionGroup_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@QuestionGroup_Branch_Ref", QuestionGroup_Branch_Ref);
            }

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Each row becomes a new group. A DBNull branch column keeps QuestionGroup_Branch_Ref
            // null, and other DBNull columns keep their defaults.
            while (dr.Read())
            {
                Por_QuestionGroup grp = new Por_QuestionGroup();
                if (dr["QuestionGroup_ID"] != DBNull.Value)
                    grp.QuestionGroup_ID = Convert.ToInt64(dr["QuestionGroup_ID"]);
                if (dr["QuestionGroup_Company_Ref"] != DBNull.Value)
                    grp.QuestionGroup_Company_Ref = Convert.ToInt64(dr["QuestionGroup_Company_Ref"]);
                if (dr["QuestionGroup_Branch_Ref"] != DBNull.Value)
                    grp.QuestionGroup_Branch_Ref = Convert.ToInt64(dr["QuestionGroup_Branch_Ref"]);
                if (dr["QuestionGroup_Name"] != DBNull.Value)
                    grp.QuestionGroup_Name = Convert.ToString(dr["QuestionGroup_Name"]);

                grps.Add(grp);
            }
            // The reader is closed before the connection, since the connection cannot close
            // cleanly while the reader still uses it.
            dr.Close();
            conn.Close();

            return grps;
        }
    }
}
