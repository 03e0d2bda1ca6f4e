/*
 * Handles course groups in the database through stored procedures, each static method creating its
 * own connection from DefaultConnection. Delete, Insert and Update wrap the open-and-execute step
 * in try/finally, so the connection is closed even when the command throws. The select methods
 * close the reader and connection only after their loop finishes. Insert writes the procedure's
 * return value into the group as its ID, which Update, Delete and SelectPor_CourseGroup then use
 * to find the row. The two Portal_ methods list groups by company or by branch, and they are the
 * only ones that fill CourseGroupType_Name.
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
    /// Each property maps to a column of the same name, except CourseGroupType_Name. Insert and
    /// Update never send that one, and it stays null unless a Portal_ method loaded the group.
    /// </summary>
    public class Por_CourseGroup
    {
        public long CourseGroup_ID
        {
            get;
            set;
        }

        public long CourseGroup_CourseGroupType_Ref
        {
            get;
            set;
        }

        public string CourseGroup_Name
        {
            get;
            set;
        }

        public string CourseGroup_Image
        {
            get;
            set;
        }

        public bool CourseGroup_Active
        {
            get;
            set;
        }

        public string CourseGroup_Description
        {
            get;
            set;
        }

        public string CourseGroupType_Name
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, so 0 when no group had this ID.
        /// </summary>
        public static int DeletePor_CourseGroup(long CourseGroup_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString());
            SqlCommand com = new SqlCommand("DeletePor_CourseGroup", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);
            // Declared outside the try so it can be returned after the finally. The return is
            // reached only when ExecuteNonQuery completed, so i is always assigned by then.
            int i;
            try
            {
                conn.Open();
                i = com.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
            return i;
        }

        /// <summary>
        /// Every field except the ID and the type name is sent. The return parameter supplies the
        /// new ID.
        /// </summary>
        public static void InsertPor_CourseGroup(ref Por_CourseGroup group)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("InsertPor_CourseGroup", conn);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@CourseGroup_CourseGroupType_Ref", group.CourseGroup_CourseGroupType_Ref);
            com.Parameters.AddWithValue("@CourseGroup_Name", group.CourseGroup_Name);
            // Image and Description go to AddWithValue as they are, with no DBNull substitution
            // for null.
            com.Parameters.AddWithValue("@CourseGroup_Image", group.CourseGroup_Image);
            com.Parameters.AddWithValue("@CourseGroup_Active", group.CourseGroup_Active);
            com.Parameters.AddWithValue("@CourseGroup_Description", group.CourseGroup_Description);

            SqlParameter parameter = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            parameter.Direction = ParameterDirection.ReturnValue;
            com.Parameters.Add(parameter);

            // The ID is assigned inside the try. If the command throws, the group keeps its
            // previous ID and the finally still closes the connection.
            try
            {
                conn.Open();
                com.ExecuteNonQuery();
                group.CourseGroup_ID = Convert.ToInt64(parameter.Value);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Sends the type reference along with the other fields, so this update can move a group to
        /// a different course group type.
        /// </summary>
        public static void UpdatePor_CourseGroup(Por_CourseGroup group)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdatePor_CourseGroup", conn);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@CourseGroup_ID", group.CourseGroup_ID);
            com.Parameters.AddWithValue("@CourseGroup_CourseGroupType_Ref", group.CourseGroup_CourseGroupType_Ref);
            com.Parameters.AddWithValue("@CourseGroup_Name", group.CourseGroup_Name);
            com.Parameters.AddWithValue("@CourseGroup_Image", group.CourseGroup_Image);
            com.Parameters.AddWithValue("@CourseGroup_Active", group.CourseGroup_Active);
            com.Parameters.AddWithValue("@CourseGroup_Description", group.CourseGroup_Description);

            try
            {
                conn.Open();
                com.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        public static List<Por_CourseGroup> SelectAllPor_CourseGroup(long CourseGroup_CourseGroupType_Ref, bool? CourseGroup_Active = null)
        {
            List<Por_CourseGroup> list = new List<Por_CourseGroup>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllPor_CourseGroup", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseGroup_CourseGroupType_Ref", CourseGroup_CourseGroupType_Ref);
            if (CourseGroup_Active.HasValue)
                com.Parameters.AddWithValue("@CourseGroup_Active", CourseGroup_Active);

            conn.Open();
            SqlDataReader reader = com.ExecuteReader();

            // NULL columns are skipped, so properties keep their defaults. CourseGroupType_Name is
            // not read in this loop.
            while (reader.Read())
            {
                Por_CourseGroup group = new Por_CourseGroup();
                if (reader["CourseGroup_Active"] != DBNull.Value)
                    group.CourseGroup_Active = Convert.ToBoolean(reader["CourseGroup_Active"]);
                if (reader["CourseGroup_ID"] != DBNull.Value)
                    group.CourseGroup_ID = Convert.ToInt64(reader["CourseGroup_ID"]);
                if (reader["CourseGroup_CourseGroupType_Ref"] != DBNull.Value)
                    group.CourseGroup_CourseGroupType_Ref = Convert.ToInt64(reader["CourseGroup_CourseGroupType_Ref"]);
                if (reader["CourseGroup_Name"] != DBNull.Value)
                    group.CourseGroup_Name = Convert.ToString(reader["CourseGroup_Name"]);
                if (reader["CourseGroup_Image"] != DBNull.Value)
                    group.CourseGroup_Image = Convert.ToString(reader["CourseGroup_Image"]);
                if (reader["CourseGroup_Description"] != DBNull.Value)
                    group.CourseGroup_Description = Convert.ToString(reader["CourseGroup_Description"]);
                list.Add(group);
            }
            // The reader is closed before the connection it reads through.
            reader.Close();
            conn.Close();
            return list;
        }

        /// <summary>
        /// Never returns null. When no row matches, the result is a new group with ID 0 and default
        /// fields.
        /// </summary>
        public static Por_CourseGroup SelectPor_CourseGroup(long CourseGroup_ID)
        {
            Por_CourseGroup group = new Por_CourseGroup();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectPor_CourseGroup", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);

            conn.Open();
            SqlDataReader reader = com.ExecuteReader();

            // Only the first returned row is mapped.
            if (reader.Read())
            {
                if (reader["CourseGroup_Active"] != DBNull.Value)
                    group.CourseGroup_Active = Convert.ToBoolean(reader["CourseGroup_Active"]);
                if (reader["CourseGroup_ID"] != DBNull.Value)
                    group.CourseGroup_ID = Convert.ToInt64(reader["CourseGroup_ID"]);
                if (reader["CourseGroup_CourseGroupType_Ref"] != DBNull.Value)
                    group.CourseGroup_CourseGroupType_Ref = Convert.ToInt64(reader["CourseGroup_CourseGroupType_Ref"]);
                if (reader["CourseGroup_Name"] != DBNull.Value)
                    group.CourseGroup_Name = Convert.ToString(reader["CourseGroup_Name"]);
                if (reader["CourseGroup_Image"] != DBNull.Value)
                    group.CourseGroup_Image = Convert.ToString(reader["CourseGroup_Image"]);
                if (reader["CourseGroup_Description"] != DBNull.Value)
                    group.CourseGroup_Description = Convert.ToString(reader["CourseGroup_Description"]);
            }
            reader.Close();
            conn.Close();
            return group;
        }

        /// <summary>
        /// Lists groups by company ID, mapping the same columns as SelectAllPor_CourseGroup plus
        /// CourseGroupType_Name. Each group therefore carries its type's name without a separate
        /// lookup through Por_CourseGroupType.
        /// </summary>
        public static List<Por_CourseGroup> Portal_SelectAllCompanyCourseGroup(long Company_ID)
        {
            List<Por_CourseGroup> list = new List<Por_CourseGroup>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("Portal_SelectAllCompanyCourseGroup", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Company_ID", Company_ID);

            conn.Open();
            SqlDataReader reader = com.ExecuteReader();

            while (reader.Read())
            {
                Por_CourseGroup group = new Por_CourseGroup();

                if (reader["CourseGroup_Active"] != DBNull.Value)
                    group.CourseGroup_Active = Convert.ToBoolean(reader["CourseGroup_Active"]);
                if (reader["CourseGroup_ID"] != DBNull.Value)
                    group.CourseGroup_ID = Convert.ToInt64(reader["CourseGroup_ID"]);
                if (reader["CourseGroup_CourseGroupType_Ref"] != DBNull.Value)
                    group.CourseGroup_CourseGroupType_Ref = Convert.ToInt64(reader["CourseGroup_CourseGroupType_Ref"]);
                if (reader["CourseGroup_Name"] != DBNull.Value)
                    group.CourseGroup_Name = Convert.ToString(reader["CourseGroup_Name"]);
                if (reader["CourseGroup_Image"] != DBNull.Value)
                    group.CourseGroup_Image = Convert.ToString(reader["CourseGroup_Image"]);
                if (reader["CourseGroup_Description"] != DBNull.Value)
                    group.CourseGroup_Description = Convert.ToString(reader["CourseGroup_Description"]);
                // The reader's indexer throws IndexOutOfRangeException for a column the result
                // lacks. This read therefore depends on the procedure returning
                // CourseGroupType_Name.
                if (reader["CourseGroupType_Name"] != DBNull.Value)
                    group.CourseGroupType_Name = Convert.ToString(reader["CourseGroupType_Name"]);
                list.Add(group);
            }

            reader.Close();
            conn.Close();
            return list;
        }

        /// <summary>
        /// Uses the same mapping as the company variant, keyed by branch ID instead. The two
        /// methods differ only in procedure name and parameter.
        /// </summary>
        public static List<Por_CourseGroup> Portal_SelectAllBranchCourseGroup(long Branch_ID)
        {
            List<Por_CourseGroup> list = new List<Por_CourseGroup>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("Portal_SelectAllBranchCourseGroup", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            conn.Open();
            SqlDataReader reader = com.ExecuteReader();

            while (reader.Read())
            {
                Por_CourseGroup group = new Por_CourseGroup();

                if (reader["CourseGroup_Active"] != DBNull.Value)
                    group.CourseGroup_Active = Convert.ToBoolean(reader["CourseGroup_Active"]);
                if (reader["CourseGroup_ID"] != DBNull.Value)
                    group.CourseGroup_ID = Convert.ToInt64(reader["CourseGroup_ID"]);
                if (reader["CourseGroup_CourseGroupType_Ref"] != DBNull.Value)
                    group.CourseGroup_CourseGroupType_Ref = Convert.ToInt64(reader["CourseGroup_CourseGroupType_Ref"]);
                if (reader["CourseGroup_Name"] != DBNull.Value)
                    group.CourseGroup_Name = Convert.ToString(reader["CourseGroup_Name"]);
                if (reader["CourseGroup_Image"] != DBNull.Value)
                    group.CourseGroup_Image = Convert.ToString(reader["CourseGroup_Image"]);
                if (reader["CourseGroup_Description"] != DBNull.Value)
                    group.CourseGroup_Description = Convert.ToString(reader["CourseGroup_Description"]);
                if (reader["CourseGroupType_Name"] != DBNull.Value)
                    group.CourseGroupType_Name = Convert.ToString(reader["CourseGroupType_Name"]);
                list.Add(group);
            }
            // Closes in the same order as the other selects: the reader first, then its
            // connection.
            reader.Close();
            conn.Close();
            return list;
        }
    }
}
