/*
 * Updates and reads links between a teacher customer and a course through SQL Server stored
 * procedures. Each method opens and closes its own connection from "DefaultConnection". The select
 * method returns the links with their course, branch and department details, and the update method
 * writes one link back by its id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class CourseTeacher
    {
        public long CourseTeacherRel_ID { get; set; }
        public long CourseTeacherRel_Customer_Ref { get; set; }
        public long CourseTeacherRel_Course_Ref { get; set; }
        /// <summary>
        /// These fields and Department_ID are nullable, so a NULL column stays null here instead of
        /// becoming 0.
        /// </summary>
        public long? CourseTeacherRel_Branch_Ref { get; set; }
        public long? Course_Branch_Ref { get; set; }
        public long Course_CourseGroup_Ref { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public long? Department_ID { get; set; }
        public string Department_Name { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public bool isNew { get; set; }

        /// <summary>
        /// Sends only the id, customer and course. Branch and the other descriptive fields of the
        /// object are not written.
        /// </summary>
        public static void UpdateEdu_CourseTeacherRel(CourseTeacher relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_CourseTeacherRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CourseTeacherRel_ID", relation.CourseTeacherRel_ID);
            cmd.Parameters.AddWithValue("@CourseTeacherRel_Customer_Ref", relation.CourseTeacherRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CourseTeacherRel_Course_Ref", relation.CourseTeacherRel_Course_Ref);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        /// <summary>
        /// Company and customer are always sent. Branch is sent only when given, and otherwise the
        /// procedure's default applies. Parameters are bound by name, so adding Branch_ID before
        /// Customer_ID is harmless.
        /// </summary>
        public static List<CourseTeacher> SelectAllCourseTeacher(long Company_ID, long Customer_ID,long? Branch_ID=null)
         {
             List<CourseTeacher> list = new List<CourseTeacher>();
             SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
             SqlCommand cmd = new SqlCommand("SelectAllCourseTeacher", conn);
             cmd.CommandType = CommandType.StoredProcedure;
             cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
             if (Branch_ID != null)
             {
                 cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
             }
             cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
             conn.Open();
             SqlDataReader drd = cmd.ExecuteReader();
             while (drd.Read())
             {
                 CourseTeacher item = new CourseTeacher();
                 if (drd["CourseTeacherRel_ID"] != DBNull.Value)
                 {
                     item.CourseTeacherRel_ID = Convert.ToInt64(drd["CourseTeacherRel_ID"]);
                 }
                 if (drd["CourseTeacherRel_Customer_Ref"] != DBNull.Value)
                 {
                     item.CourseTeacherRel_Customer_Ref = Convert.ToInt64(drd["CourseTeacherRel_Customer_Ref"]);
                 }
                 if (drd["CourseTeacherRel_Course_Ref"] != DBNull.Value)
                 {
                     item.CourseTeacherRel_Course_Ref = Convert.ToInt64(drd["CourseTeacherRel_Course_Ref"]);
                 }
                 // Only a non-NULL value is stored, so the nullable properties keep null for NULL
                 // columns.
                 if (drd["CourseTeacherRel_Branch_Ref"] != DBNull.Value)
                 {
                     item.CourseTeacherRel_Branch_Ref = Convert.ToInt64(drd["CourseTeacherRel_Branch_Ref"]);
                 }
                 if (drd["Course_Branch_Ref"] != DBNull.Value)
                 {
                     item.Course_Branch_Ref = Convert.ToInt64(drd["Course_Branch_Ref"]);
                 }
                 if (drd["Course_CourseGroup_Ref"] != DBNull.Value)
                 {
                     item.Course_CourseGroup_Ref = Convert.ToInt64(drd["Course_CourseGroup_Ref"]);
                 }
                 if (drd["Course_Name"] != DBNull.Value)
                 {
                     item.Course_Name = Convert.ToString(drd["Course_Name"]);
                 }
                 if (drd["Course_LName"] != DBNull.Value)
                 {
                     item.Course_LName = Convert.ToString(drd["Course_LName"]);
                 }
                 if (drd["Department_ID"] != DBNull.Value)
                 {
                     item.Department_ID = Convert.ToInt64(drd["Department_ID"]);
                 }
                 if (drd["Department_Name"] != DBNull.Value)
                 {
                     item.Department_Name = Convert.ToString(drd["Department_Name"]);
                 }
                 // Loaded rows are marked not new. A fresh instance also starts as false.
                 item.isNew = false;
                 list.Add(item);
             }
             drd.Close();
             conn.Close();
             return list;
        }
    }
}
