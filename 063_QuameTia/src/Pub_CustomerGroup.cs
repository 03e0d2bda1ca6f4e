/*
 * Holds a customer group that belongs to a company, optionally to a branch and to a parent group,
 * and reads and writes groups through stored procedures. Each static method opens its own
 * connection from DefaultConnection and closes it before returning. Insert writes the new ID back
 * into the object from the procedure's return value, and update changes only the parent and name.
 * The select returns all groups of a company, narrowed by branch or parent when those are given. A
 * check procedure's first value is returned as a string.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Collections.Generic;

#region NameSpaces
#endregion

namespace QuameTia
{
    #region ClassHeader
    #endregion

    #region ClassStart
    #endregion
    public class Pub_CustomerGroup
    {
        /// <summary>CustomerGroup_Kind of the branch's student group.</summary>
        public const byte Student = 1;
        #region Fields
        /// <summary>
        /// 0 until InsertPub_CustomerGroup stores the procedure's return value here or the select
        /// fills it.
        /// </summary>
        private Int64 _CustomerGroup_ID;
        private Int64 _CustomerGroup_Company_Ref;
        /// <summary>
        /// Nullable, so a group need not belong to a branch. SelectAllPub_CustomerGroup can filter
        /// on it.
        /// </summary>
        private Nullable<Int64> _CustomerGroup_Branch_Ref;
        /// <summary>
        /// Refers to another group's ID and can be passed to SelectAllPub_CustomerGroup as a
        /// filter. It is the only reference that UpdatePub_CustomerGroup changes.
        /// </summary>
        private Nullable<Int64> _CustomerGroup_Parent_Ref;
        private String _CustomerGroup_Name;
        /// <summary>
        /// Compared with the Student constant, which is 1. It is sent on insert but never by
        /// UpdatePub_CustomerGroup, so this class cannot change a group's kind once the group is
        /// inserted.
        /// </summary>
        private Byte _CustomerGroup_Kind;
        #endregion

        #region Properties
        public Int64 CustomerGroup_ID
        {
            get { return _CustomerGroup_ID; }
            set { _CustomerGroup_ID = value; }
        }

        public Int64 CustomerGroup_Company_Ref
        {
            get { return _CustomerGroup_Company_Ref; }
            set { _CustomerGroup_Company_Ref = value; }
        }

        public Nullable<Int64> CustomerGroup_Branch_Ref
        {
            get { return _CustomerGroup_Branch_Ref; }
            set { _CustomerGroup_Branch_Ref = value; }
        }

        public Nullable<Int64> CustomerGroup_Parent_Ref
        {
            get { return _CustomerGroup_Parent_Ref; }
            set { _CustomerGroup_Parent_Ref = value; }
        }

        public String CustomerGroup_Name
        {
            get { return _CustomerGroup_Name; }
            set { _CustomerGroup_Name = value; }
        }

        public Byte CustomerGroup_Kind
        {
            get { return _CustomerGroup_Kind; }
            set { _CustomerGroup_Kind = value; }
        }
        #endregion

        #region DataProcedure
        #region Delete
        /// <summary>
        /// Deletes by ID and returns ExecuteNonQuery's affected-row count, for example 1 when the
        /// group existed and 0 otherwise, or -1 under NOCOUNT ON. CanDeleteCustomerGroup is a
        /// separate call and is not consulted here.
        /// </summary>
        public static int DeletePub_CustomerGroup(Int64 CustomerGroup_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_CustomerGroup", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }
        #endregion

        #region Create
        /// <summary>
        /// Sends company, branch, parent, name and kind, then stores the procedure's RETURN value
        /// as the group's ID in the passed object.
        /// </summary>
        public static void InsertPub_CustomerGroup(ref Pub_CustomerGroup group)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_CustomerGroup", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerGroup_Company_Ref", group.CustomerGroup_Company_Ref);
            cmd.Parameters.AddWithValue("@CustomerGroup_Branch_Ref", group.CustomerGroup_Branch_Ref);
            cmd.Parameters.AddWithValue("@CustomerGroup_Parent_Ref", group.CustomerGroup_Parent_Ref);
            cmd.Parameters.AddWithValue("@CustomerGroup_Name", group.CustomerGroup_Name);
            cmd.Parameters.AddWithValue("@CustomerGroup_Kind", group.CustomerGroup_Kind);

            // The new key arrives through this BigInt ReturnValue parameter, not through a result
            // set.
            SqlParameter parOutPut = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parOutPut.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(parOutPut);

            conn.Open();
            cmd.ExecuteNonQuery();
            // Read after ExecuteNonQuery, when the return value has been filled. For example,
            // RETURN 7 from the procedure makes CustomerGroup_ID 7.
            group.CustomerGroup_ID = Convert.ToInt64(parOutPut.Value);
            conn.Close();
        }
        #endregion

        #region Update
        /// <summary>
        /// Changes only the parent and name of the row with this ID. Company, branch and kind are
        /// not sent, so this method cannot move a group to another company or branch.
        /// </summary>
        public static void UpdatePub_CustomerGroup(Pub_CustomerGroup group)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_CustomerGroup", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerGroup_ID", group.CustomerGroup_ID);
            cmd.Parameters.AddWithValue("@CustomerGroup_Parent_Ref", group.CustomerGroup_Parent_Ref);
            cmd.Parameters.AddWithValue("@CustomerGroup_Name", group.CustomerGroup_Name);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        #endregion

        #region Select
        public static List<Pub_CustomerGroup> SelectAllPub_CustomerGroup(Int64 CustomerGroup_Company_Ref, Nullable<Int64> CustomerGroup_Branch_Ref = null, Nullable<Int64> CustomerGroup_Parent_Ref = null)
        {
            List<Pub_CustomerGroup> list = new List<Pub_CustomerGroup>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_CustomerGroup", conn); cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerGroup_Company_Ref", CustomerGroup_Company_Ref);
            if (CustomerGroup_Branch_Ref != null) cmd.Parameters.AddWithValue("@CustomerGroup_Branch_Ref", CustomerGroup_Branch_Ref);
            if (CustomerGroup_Parent_Ref != null) cmd.Parameters.AddWithValue("@CustomerGroup_Parent_Ref", CustomerGroup_Parent_Ref);
            conn.Open();
            // Columns are read by name, so each must appear in the result set. A NULL column
            // leaves the property's default: 0 for numbers and Kind, null for Name and the
            // nullable references.
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Pub_CustomerGroup record = new Pub_CustomerGroup();
                if (dr["CustomerGroup_Kind"] != System.DBNull.Value)
                    record.CustomerGroup_Kind = Convert.ToByte(dr["CustomerGroup_Kind"]);
                if (dr["CustomerGroup_ID"] != System.DBNull.Value)
                    record.CustomerGroup_ID = Convert.ToInt64(dr["CustomerGroup_ID"]);
                if (dr["CustomerGroup_Company_Ref"] != System.DBNull.Value)
                    record.CustomerGroup_Company_Ref = Convert.ToInt64(dr["CustomerGroup_Company_Ref"]);
                if (dr["CustomerGroup_Branch_Ref"] != System.DBNull.Value)
                    record.CustomerGroup_Branch_Ref = Convert.ToInt64(dr["CustomerGroup_Branch_Ref"]);
                if (dr["CustomerGroup_Parent_Ref"] != System.DBNull.Value)
                    record.CustomerGroup_Parent_Ref = Convert.ToInt64(dr["CustomerGroup_Parent_Ref"]);
                if (dr["CustomerGroup_Name"] != System.DBNull.Value)
                    record.CustomerGroup_Name = Convert.ToString(dr["CustomerGroup_Name"]);

                // One object per row in reader order. A filter that matches nothing yields an
                // empty list rather than null.
                list.Add(record);
            }
            dr.Close();
            conn.Close();
            return list;
        }
        #endregion

        #region CheckProcedure
        /// <summary>
        /// Runs the check procedure for one group and returns the first column of its first row as
        /// text. When there is no row, the initial value is returned unchanged. Nothing is deleted
        /// here; DeletePub_CustomerGroup is a separate call.
        /// </summary>
        public static string CanDeleteCustomerGroup(Int64 CustomerGroup_ID)
        {
            string res = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteCustomerGroup", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                res = Convert.ToString(dr[0]);
            }
            dr.Close();
            conn.Close();
            return res;
        }
        #endregion
        #endregion
    }
    #region ClassEnd
    #endregion
}
