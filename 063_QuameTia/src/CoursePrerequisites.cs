/*
 * Loads the prerequisite links of one course through the SelectAllCoursePrerequisites stored
 * procedure, turning each returned row into a CoursePrerequisites object with the link ID, both
 * course references and the course names. Every loaded object is marked as not new, and an empty
 * result gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
namespace QuameTia
{
    public class CoursePrerequisites
    {
        public long CoursePrerequisite_ID { get; set; }
        public long CoursePrerequisite_Course_Ref { get; set; }
        public long CoursePrerequisite_Prerequisite_Ref { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        /// <summary>
        /// Not read from the database; every object this class loads has it set to false, and a
        /// newly constructed object also starts false until some code sets it.
        /// </summary>
        public bool isNew { get; set; }
        public static List<CoursePrerequisites> SelectAllCoursePrerequisites(long CoursePrerequisite_Course_Ref)
        {
            List<CoursePrerequisites> i = new List<CoursePrerequisites>();
            SqlConnection my_sql_connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand my_command = new SqlCommand("SelectAllCoursePrerequisites", my_sql_connection) { CommandType = CommandType.StoredProcedure };
            my_command.Parameters.AddWithValue("@CoursePrerequisite_Course_Ref", CoursePrerequisite_Course_Ref);
            my_sql_connection.Open();
            SqlDataReader my_reader;
            my_reader = my_command.ExecuteReader();
            while (my_reader.Read())
            {
                CoursePrerequisites x = new CoursePrerequisites();
                if (my_reader["CoursePrerequisite_ID"] != DBNull.Value) { x.CoursePrerequisite_ID = Convert.ToInt64(my_reader["CoursePrerequisite_ID"]); }
                if (my_reader["CoursePrerequisite_Course_Ref"] != DBNull.Value) { x.CoursePrerequisite_Course_Ref = Convert.ToInt64(my_reader["CoursePrerequisite_Course_Ref"]); }
                if (my_reader["CoursePrerequisite_Prerequisite_Ref"] != DBNull.Value) { x.CoursePrerequisite_Prerequisite_Ref = Convert.ToInt64(my_reader["CoursePrerequisite_Prerequisite_Ref"]); }
                if (my_reader["Course_Name"] != DBNull.Value) { x.Course_Name = Convert.ToString(my_reader["Course_Name"]); }
                if (my_reader["Course_LName"] != DBNull.Value) { x.Course_LName = Convert.ToString(my_reader["Course_LName"]); }
                // Assigned for every loaded row although false is already the default, which keeps
                // loaded rows marked not new no matter how the property is initialised.
                x.isNew = false;
                i.Add(x);
            }
            my_reader.Close();
            my_sql_connection.Close();
            return i;
        }
    }
}
