/*
 * Stores and loads course resources through stored procedures. Each static method opens a
 * connection from DefaultConnection, runs a single command and closes it. Insert fills in the new
 * ID from the procedure's return value. Update, Delete, SelectPor_CourseResource and
 * VisitPor_CourseResource then address a row by that ID, and SelectAllPor_CourseResource lists the
 * rows of one course. Both select methods map columns to properties the same way, skipping NULLs.
 * CourseResource_Visit is sent on insert and read back by the selects but is not sent by Update.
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
    /// Image and Text are the optional string fields. Insert turns a null in either into database
    /// NULL, and the selects leave them null when the column is NULL.
    /// </summary>
    public class Por_CourseResource
    {
        public long CourseResource_ID
        {
            get;
            set;
        }

        public long CourseResource_Course_Ref
        {
            get;
            set;
        }

        public string CourseResource_Name
        {
            get;
            set;
        }

        public string CourseResource_Image
        {
            get;
            set;
        }

        public string CourseResource_Text
        {
            get;
            set;
        }

        public bool CourseResource_Active
        {
            get;
            set;
        }

        public long CourseResource_Visit
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, so 0 means no resource had this ID.
        /// </summary>
        public static int DeletePor_CourseResource(long CourseResource_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString());
            SqlCommand com = new SqlCommand("DeletePor_CourseResource", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseResource_ID", CourseResource_ID);
            conn.Open();
            int i = com.ExecuteNonQuery();
            conn.Close();
            return i;
        }

        /// <summary>
        /// The ID is not sent. The procedure's return value becomes the ID of the passed object.
        /// </summary>
        public static void InsertPor_CourseResource(ref Por_CourseResource resource)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("InsertPor_CourseResource", conn);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@CourseResource_Course_Ref", resource.CourseResource_Course_Ref);
            com.Parameters.AddWithValue("@CourseResource_Name", resource.CourseResource_Name);
            // A null image or text is replaced by DBNull.Value so the parameter carries SQL NULL.
            // Name gets no such replacement.
            com.Parameters.AddWithValue("@CourseResource_Image", (object)resource.CourseResource_Image ?? DBNull.Value);
            com.Parameters.AddWithValue("@CourseResource_Text", (object)resource.CourseResource_Text ?? DBNull.Value);
            com.Parameters.AddWithValue("@CourseResource_Active", resource.CourseResource_Active);
            // A new object's Visit is 0 unless the caller set it, and the value is stored as sent.
            com.Parameters.AddWithValue("@CourseResource_Visit", resource.CourseResource_Visit);

            SqlParameter parameter = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            parameter.Direction = ParameterDirection.ReturnValue;
            com.Parameters.Add(parameter);

            conn.Open();
            com.ExecuteNonQuery();
            // Read only after ExecuteNonQuery, once the return parameter has been filled.
            resource.CourseResource_ID = Convert.ToInt64(parameter.Value);
            conn.Close();
        }

        /// <summary>
        /// The course reference and Visit are not sent, so this method changes neither the
        /// resource's course nor its Visit value.
        /// </summary>
        public static void UpdatePor_CourseResource(Por_CourseResource resource)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdatePor_CourseResource", conn);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@CourseResource_ID", resource.CourseResource_ID);
            com.Parameters.AddWithValue("@CourseResource_Name", resource.CourseResource_Name);
            // Image and Text are passed as they are, without the DBNull substitution that Insert
            // applies.
            com.Parameters.AddWithValue("@CourseResource_Image", resource.CourseResource_Image);
            com.Parameters.AddWithValue("@CourseResource_Text", resource.CourseResource_Text);
            com.Parameters.AddWithValue("@CourseResource_Active", resource.CourseResource_Active);

            conn.Open();
            com.ExecuteNonQuery();
            conn.Close();
        }

        public static List<Por_CourseResource> SelectAllPor_CourseResource(long CourseResource_Course_Ref, bool? CourseResource_Active = null)
        {
            List<Por_CourseResource> list = new List<Por_CourseResource>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllPor_CourseResource", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseResource_Course_Ref", CourseResource_Course_Ref);
            if (CourseResource_Active.HasValue)
                com.Parameters.AddWithValue("@CourseResource_Active", CourseResource_Active);

            conn.Open();
            SqlDataReader reader = com.ExecuteReader();

            // Creates one new object per row. NULL columns are skipped, so each property keeps its
            // default.
            while (reader.Read())
            {
                Por_CourseResource resource = new Por_CourseResource();
                if (reader["CourseResource_Active"] != DBNull.Value)
                    resource.CourseResource_Active = Convert.ToBoolean(reader["CourseResource_Active"]);
                if (reader["CourseResource_ID"] != DBNull.Value)
                    resource.CourseResource_ID = Convert.ToInt64(reader["CourseResource_ID"]);
                if (reader["CourseResource_Course_Ref"] != DBNull.Value)
                    resource.CourseResource_Course_Ref = Convert.ToInt64(reader["CourseResource_Course_Ref"]);
                if (reader["CourseResource_Visit"] != DBNull.Value)
                    resource.CourseResource_Visit = Convert.ToInt64(reader["CourseResource_Visit"]);
                if (reader["CourseResource_Name"] != DBNull.Value)
                    resource.CourseResource_Name = Convert.ToString(reader["CourseResource_Name"]);
                if (reader["CourseResource_Image"] != DBNull.Value)
                    resource.CourseResource_Image = Convert.ToString(reader["CourseResource_Image"]);
                if (reader["CourseResource_Text"] != DBNull.Value)
                    resource.CourseResource_Text = Convert.ToString(reader["CourseResource_Text"]);
                list.Add(resource);
            }
            reader.Close();
            conn.Close();
            return list;
        }

        /// <summary>
        /// Never returns null. When no row matches, the caller gets a new object with
        /// CourseResource_ID 0 and all other fields at their defaults, so an ID of 0 signals that
        /// nothing was found.
        /// </summary>
        public static Por_CourseResource SelectPor_CourseResource(long CourseResource_ID)
        {
            Por_CourseResource resource = new Por_CourseResource();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectPor_CourseResource", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseResource_ID", CourseResource_ID);

            conn.Open();
            SqlDataReader reader = com.ExecuteReader();

            // Uses if rather than while, so only the first row is mapped and any further rows are
            // ignored.
            if (reader.Read())
            {
                if (reader["CourseResource_Active"] != DBNull.Value)
                    resource.CourseResource_Active = Convert.ToBoolean(reader["CourseResource_Active"]);
                if (reader["CourseResource_ID"] != DBNull.Value)
                    resource.CourseResource_ID = Convert.ToInt64(reader["CourseResource_ID"]);
                if (reader["CourseResource_Course_Ref"] != DBNull.Value)
                    resource.CourseResource_Course_Ref = Convert.ToInt64(reader["CourseResource_Course_Ref"]);
                if (reader["CourseResource_Visit"] != DBNull.Value)
                    resource.CourseResource_Visit = Convert.ToInt64(reader["CourseResource_Visit"]);
                if (reader["CourseResource_Name"] != DBNull.Value)
                    resource.CourseResource_Name = Convert.ToString(reader["CourseResource_Name"]);
                if (reader["CourseResource_Image"] != DBNull.Value)
                    resource.CourseResource_Image = Convert.ToString(reader["CourseResource_Image"]);
                if (reader["CourseResource_Text"] != DBNull.Value)
                    resource.CourseResource_Text = Convert.ToString(reader["CourseResource_Text"]);
            }
            // The reader is closed before the connection it reads through.
            reader.Close();
            conn.Close();
            return resource;
        }

        /// <summary>
        /// Runs the procedure with only the resource ID and reads nothing back. Any change it makes
        /// is visible only by loading the resource again.
        /// </summary>
        public static void VisitPor_CourseResource(long CourseResource_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("VisitPor_CourseResource", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseResource_ID", CourseResource_ID);

            conn.Open();
            com.ExecuteNonQuery();
            conn.Close();
        }
    }
}
