/*
 * Maps courses between SQL Server stored procedures and plain objects, using one procedure per
 * method, each named after its method. Each static method opens its own "DefaultConnection"
 * connection, runs one command and closes the connection in a finally block, so the connection is
 * released even when the command throws. The insert stores the procedure's return value as the new
 * Course_ID. Reads copy each non-NULL column into a fresh object. VisitPor_Course takes only a
 * course ID, and Course_Visitors is read back but never sent by any method here.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Holds one course row; its property names match the columns the select methods read and the
    /// parameters the write methods send.
    /// </summary>
    public class Por_Course
    {
        public Int64 Course_ID { get; set; }
        /// <summary>
        /// Sent on insert and used as the required filter for listing, but not sent by the update.
        /// </summary>
        public Int64 Course_CourseGroup_Ref { get; set; }
        public String Course_Name { get; set; }
        public String Course_Image { get; set; }
        public String Course_Description { get; set; }
        public Boolean Course_Active { get; set; }
        /// <summary>
        /// Filled only by the select methods; neither the insert nor the update passes it to the
        /// database.
        /// </summary>
        public Int64 Course_Visitors { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count, or -1 if the procedure suppresses counts.
        /// Because result is assigned inside the try, the return is reached only when execution
        /// succeeded.
        /// </summary>
        public static int DeletePor_Course(Int64 Course_ID)
        {
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("DeletePor_Course", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Course_ID", Course_ID);
            int result;
            sqlcon.Open();
            try
            {
                result= sqlcom.ExecuteNonQuery();
            }
            finally
            {
                sqlcon.Close();
            }
            return result;
        }

        /// <summary>
        /// Sends the group, name, image, description and active flag; the procedure's RETURN value
        /// is converted to the new Course_ID and written into the object passed in.
        /// </summary>
        public static void InsertPor_Course(ref Por_Course course)
        {
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("InsertPor_Course", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Course_CourseGroup_Ref", course.Course_CourseGroup_Ref);
            sqlcom.Parameters.AddWithValue("@Course_Name", course.Course_Name);
            sqlcom.Parameters.AddWithValue("@Course_Image", course.Course_Image);
            sqlcom.Parameters.AddWithValue("@Course_Description", course.Course_Description);
            sqlcom.Parameters.AddWithValue("@Course_Active", course.Course_Active);
            // The return-value parameter is only populated after ExecuteNonQuery completes, which
            // is why it is read on the next line after execution.
            SqlParameter p = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            p.Direction = ParameterDirection.ReturnValue;
            sqlcom.Parameters.Add(p);
            sqlcon.Open();
            try
            {
                sqlcom.ExecuteNonQuery();
                course.Course_ID = Convert.ToInt64(p.Value);
            }
            finally
            {
                sqlcon.Close();
            }
        }

        /// <summary>
        /// Matches the row by Course_ID; the course group reference and visitor count are not among
        /// the parameters.
        /// </summary>
        public static void UpdatePor_Course(Por_Course course)
        {
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("UpdatePor_Course", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Course_ID", course.Course_ID);
            sqlcom.Parameters.AddWithValue("@Course_Name", course.Course_Name);
            sqlcom.Parameters.AddWithValue("@Course_Image", course.Course_Image);
            sqlcom.Parameters.AddWithValue("@Course_Description", course.Course_Description);
            sqlcom.Parameters.AddWithValue("@Course_Active", course.Course_Active);
            sqlcon.Open();
            try
            {
                sqlcom.ExecuteNonQuery();
            }
            finally
            {
                sqlcon.Close();
            }
        }

        public static List<Por_Course> SelectAllPor_Course(Int64 Course_CourseGroup_Ref, Boolean? Course_Active = null)
        {
            List<Por_Course> result = new List<Por_Course>();
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("SelectAllPor_Course", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;

            sqlcom.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Course_Active != null)
            {
                sqlcom.Parameters.AddWithValue("@Course_Active", Course_Active);
            }
            // Starts as null so that the finally block can tell whether ExecuteReader succeeded
            // before trying to close the reader.
            SqlDataReader reader = null;
            sqlcon.Open();
            try
            {
            reader = sqlcom.ExecuteReader();
            while (reader.Read())
            {
                Por_Course temp = new Por_Course();
                // NULL columns leave their defaults, which are false, 0 or null, and every column
                // named here must exist in the result set, because indexing a reader by a missing
                // name throws.
                if (reader["Course_Active"] != DBNull.Value)
                {
                temp.Course_Active = Convert.ToBoolean(reader["Course_Active"]);
                }
                if (reader["Course_ID"] != DBNull.Value)
                {
                temp.Course_ID = Convert.ToInt64(reader["Course_ID"]);
                }
                if (reader["Course_Visitors"] != DBNull.Value)
                {
                temp.Course_Visitors = Convert.ToInt64(reader["Course_Visitors"]);
                }
                if (reader["Course_CourseGroup_Ref"] != DBNull.Value)
                {
                temp.Course_CourseGroup_Ref = Convert.ToInt64(reader["Course_CourseGroup_Ref"]);
                }
                if (reader["Course_Name"] != DBNull.Value)
                {
                temp.Course_Name = Convert.ToString(reader["Course_Name"]);
                }
                if (reader["Course_Image"] != DBNull.Value)
                {
                temp.Course_Image = Convert.ToString(reader["Course_Image"]);
                }
                if (reader["Course_Description"] != DBNull.Value)
                {
                temp.Course_Description = Convert.ToString(reader["Course_Description"]);
                }
                result.Add(temp);
            }
            }
            finally
            {
                if (reader != null) reader.Close();
                sqlcon.Close();
            }
            return result;
        }

        /// <summary>
        /// Returns an empty object, with Course_ID 0 rather than null, when no row matches the ID.
        /// </summary>
        public static Por_Course SelectPor_Course(Int64 Course_ID)
        {
            Por_Course result = new Por_Course();
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("SelectPor_Course", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Course_ID", Course_ID);
            SqlDataReader reader = null;
            sqlcon.Open();
            try
            {
            reader = sqlcom.ExecuteReader();
            if (reader.Read())
            {
                if (reader["Course_Active"] != DBNull.Value)
                {
                    result.Course_Active = Convert.ToBoolean(reader["Course_Active"]);
                }
                if (reader["Course_ID"] != DBNull.Value)
                {
                    result.Course_ID = Convert.ToInt64(reader["Course_ID"]);
                }
                if (reader["Course_Visitors"] != DBNull.Value)
                {
                    result.Course_Visitors = Convert.ToInt64(reader["Course_Visitors"]);
                }
                if (reader["Course_CourseGroup_Ref"] != DBNull.Value)
                {
                    result.Course_CourseGroup_Ref = Convert.ToInt64(reader["Course_CourseGroup_Ref"]);
                }
                if (reader["Course_Name"] != DBNull.Value)
                {
                    result.Course_Name = Convert.ToString(reader["Course_Name"]);
                }
                if (reader["Course_Image"] != DBNull.Value)
                {
                    result.Course_Image = Convert.ToString(reader["Course_Image"]);
                }
                if (reader["Course_Description"] != DBNull.Value)
                {
                    result.Course_Description = Convert.ToString(reader["Course_Description"]);
                }
            }
            }
            finally
            {
                if (reader != null) reader.Close();
                sqlcon.Close();
            }
            return result;
        }

        /// <summary>
        /// Sends only the course ID and reads nothing back, so to see Course_Visitors after the
        /// call the caller must select the course again.
        /// </summary>
        public static void VisitPor_Course(Int64 Course_ID)
        {
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("VisitPor_Course", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Course_ID", Course_ID);
            sqlcon.Open();
            try
            {
                sqlcom.ExecuteNonQuery();
            }
            finally
            {
                sqlcon.Close();
            }
        }
    }

}
