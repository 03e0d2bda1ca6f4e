/*
 * Handles branch-scoped tags in the database through stored procedures, with each static method
 * opening and closing its own connection from the DefaultConnection string. Insert returns the new
 * key into Tag_ID, update renames a tag by its ID, and delete removes one tag. SelectAllPub_Tag
 * lists the tags of one branch, and CanDeleteTag asks the database for a text answer about a tag.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Pub_Tag
    {
        #region -----------------------------  Properties  ----------------------------

        /// <summary>
        /// Database key. InsertPub_Tag sets it, and UpdatePub_Tag, DeletePub_Tag and CanDeleteTag
        /// use it to find the row.
        /// </summary>
        public Int64 Tag_ID { set; get; }
        public Int64 Tag_Branch_Ref { set; get; }
        public String Tag_Name { set; get; }

        #endregion

        #region ---------------------------  Methods   ----------------------------

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, for example 1 when the tag existed
        /// and 0 when it did not.
        /// </summary>
        public static int DeletePub_Tag(Int64 Tag_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_Tag", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Tag_ID", Tag_ID);
            conn.Open();
            int nr = cmd.ExecuteNonQuery();
            conn.Close();
            return nr;
        }
        /// <summary>
        /// Sends the branch and the name, then writes the procedure's RETURN value into tag.Tag_ID
        /// after the call completes. A null return would give 0.
        /// </summary>
        public static void InsertPub_Tag(ref Pub_Tag tag)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_Tag", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Tag_Branch_Ref", tag.Tag_Branch_Ref);
            cmd.Parameters.AddWithValue("@Tag_Name", tag.Tag_Name);
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnValue);
            conn.Open();
            cmd.ExecuteNonQuery();
            tag.Tag_ID = Convert.ToInt64(returnValue.Value);
            conn.Close();
        }
        /// <summary>
        /// Only the ID and the name are sent, so this call cannot move a tag to another branch.
        /// </summary>
        public static void UpdatePub_Tag(Pub_Tag tag)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_Tag", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Tag_ID", tag.Tag_ID);
            cmd.Parameters.AddWithValue("@Tag_Name", tag.Tag_Name);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        /// <summary>
        /// Builds one object per returned row, with NULL columns left at their defaults. A branch
        /// with no tags gives an empty list, never null.
        /// </summary>
        public static List<Pub_Tag> SelectAllPub_Tag(Int64 Tag_Branch_Ref)
        {
            List<Pub_Tag> lst = new List<Pub_Tag>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_Tag", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Tag_Branch_Ref", Tag_Branch_Ref);
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            while(rd.Read())
            {
                Pub_Tag obj = new Pub_Tag();
                if (rd["Tag_ID"] != DBNull.Value) { obj.Tag_ID = Convert.ToInt64(rd["Tag_ID"]); }
                if (rd["Tag_Branch_Ref"] != DBNull.Value) { obj.Tag_Branch_Ref = Convert.ToInt64(rd["Tag_Branch_Ref"]); }
                if (rd["Tag_Name"] != DBNull.Value) { obj.Tag_Name = Convert.ToString(rd["Tag_Name"]); }
                lst.Add(obj);
            }
            rd.Close();
            conn.Close();
            return lst;
        }
        /// <summary>
        /// Returns the first column of the first row as text. The caller gets an empty string both
        /// when no row comes back and when that value is NULL, and what a non-empty answer means is
        /// decided by the procedure.
        /// </summary>
        public static String CanDeleteTag(Int64 Tag_ID)
        {
            String ret = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteTag", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Tag_ID", Tag_ID);
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                ret = Convert.ToString(rd[0]);
            }
            rd.Close();
            conn.Close();
            return ret;
        }

        #endregion
    }
}
