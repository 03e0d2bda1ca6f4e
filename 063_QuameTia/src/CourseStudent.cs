/*
 * Stores and reads links between a student customer, a department and a course through SQL Server
 * stored procedures. Each method opens its own connection from "DefaultConnection", runs one
 * procedure and closes it. An insert writes the database id back into the passed object. Later
 * updates need that id to identify the row. The select method loads a customer's existing links,
 * with course and department names, for one company and branch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Holds one link row. The three *_Ref ids are what the insert and update methods write.
    /// Course_CourseGroup_Ref, the names and isNew are filled only by SelectAllCourseStudent.
    /// </summary>
    public class CourseStudent
    {
        public long CourseStudentRel_ID { get; set; }
        public long CourseStudentRel_Customer_Ref { get; set; }
        public long CourseStudentRel_Department_Ref { get; set; }
        public long CourseStudentRel_Course_Ref { get; set; }
        public long Course_CourseGroup_Ref { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Department_Name { get; set; }
        /// <summary>
        /// Every row loaded by SelectAllCourseStudent sets this to false. A newly constructed
        /// instance also defaults to false, so it differs only if a caller sets it to true.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// Inserts the link and stores the procedure's return value in
        /// relation.CourseStudentRel_ID. That id is the one UpdateEdu_CourseStudentRel later sends
        /// back. CourseStudentRel_ID on input is never sent.
        /// </summary>
        public static void InsertEdu_CourseStudentRel(ref CourseStudent relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_CourseStudentRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CourseStudentRel_Customer_Ref", relation.CourseStudentRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CourseStudentRel_Department_Ref", relation.CourseStudentRel_Department_Ref);
            cmd.Parameters.AddWithValue("@CourseStudentRel_Course_Ref", relation.CourseStudentRel_Course_Ref);
            // A ReturnValue parameter captures the value of the procedure's RETURN statement and
            // is read as a 64-bit integer.
            SqlParameter prm_1 = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            prm_1.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(prm_1);
            conn.Open();
            cmd.ExecuteNonQuery();
            // A return value is only filled in after the command finishes, so it is read after
            // ExecuteNonQuery and before the connection closes.
            relation.CourseStudentRel_ID = Convert.ToInt64(prm_1.Value);
            conn.Close();
        }
        /// <summary>
        /// Sends the id together with the three current refs. The procedure uses the id to find the
        /// row, so an instance that was never inserted or loaded still has id 0.
        /// </summary>
        public static void UpdateEdu_CourseStudentRel(CourseStudent relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_CourseStudentRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CourseStudentRel_ID", relation.CourseStudentRel_ID);
            cmd.Parameters.AddWithValue("@CourseStudentRel_Customer_Ref", relation.CourseStudentRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CourseStudentRel_Department_Ref", relation.CourseStudentRel_Department_Ref);
            cmd.Parameters.AddWithValue("@CourseStudentRel_Course_Ref", relation.CourseStudentRel_Course_Ref);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        /// <summary>
        /// Company, branch and customer are always sent. Department is sent only when given, so
        /// otherwise the procedure's own default for it applies. Returns an empty list when nothing
        /// matches.
        /// </summary>
        public static List<CourseStudent> SelectAllCourseStudent(long Company_ID, long Branch_ID, long Customer_ID, long? Department_ID = null)
        {
            List<CourseStudent> _list = new List<CourseStudent>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCourseStudent", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            if (Department_ID != null)
            {
                cmd.Parameters.AddWithValue("@Department_ID", Department_ID);
            }
            conn.Open();
            SqlDataReader drd = cmd.ExecuteReader();
            while (drd.Read())
            {
                CourseStudent ret = new CourseStudent();
                // Each column is checked for NULL before conversion. A NULL leaves the property at
                // 0 or null.
                if (drd["CourseStudentRel_ID"] != DBNull.Value)
                {
                    ret.CourseStudentRel_ID = Convert.ToInt64(drd["CourseStudentRel_ID"]);
                }
                if (drd["CourseStudentRel_Customer_Ref"] != DBNull.Value)
                {
                    ret.CourseStudentRel_Customer_Ref = Convert.ToInt64(drd["CourseStudentRel_Customer_Ref"]);
                }
                if (drd["CourseStudentRel_Department_Ref"] != DBNull.Value)
                {
                    ret.CourseStudentRel_Department_Ref = Convert.ToInt64(drd["CourseStudentRel_Department_Ref"]);
                }
                if (drd["CourseStudentRel_Course_Ref"] != DBNull.Value)
                {
                    ret.CourseStudentRel_Course_Ref = Convert.ToInt64(drd["CourseStudentRel_Course_Ref"]);
                }
                if (drd["Course_CourseGroup_Ref"] != DBNull.Value)
                {
                    ret.Course_CourseGroup_Ref = Convert.ToInt64(drd["Course_CourseGroup_Ref"]);
                }
                if (drd["Course_Name"] != DBNull.Value)
                {
                    ret.Course_Name = Convert.ToString(drd["Course_Name"]);
                }
                if (drd["Course_LName"] != DBNull.Value)
                {
                    ret.Course_LName = Convert.ToString(drd["Course_LName"]);
                }
                if (drd["Department_Name"] != DBNull.Value)
                {
                    ret.Department_Name = Convert.ToString(drd["Department_Name"]);
                }
                // Rows from the database are marked not new before they are added.
                ret.isNew = false;
                _list.Add(ret);
            }
            drd.Close();
            conn.Close();
            return _list;
        }
    }
}
