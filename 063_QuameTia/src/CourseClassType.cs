/*
 * Reads the course-to-class-type rows of one company through the SelectAllCourseClassType stored
 * procedure and turns each row into a CourseClassType object. The company is always sent, while
 * the branch, department and course filters are sent only when the caller supplies them. Each
 * object carries the row's salary, per-session salary, session and capacity limits and multiply
 * flag, along with the course and class-type names and a course group ID from the same row. The
 * method opens its own connection from the DefaultConnection setting and closes the reader and
 * then the connection after the last row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
namespace QuameTia
{
    public class CourseClassType
    {
        public long CourseClassTypeRel_ID { get; set; }
        /// <summary>
        /// Nullable, unlike the other reference IDs: it stays null when the column is DBNull, so
        /// callers can tell a row with no branch from a row whose branch value is 0.
        /// </summary>
        public long? CourseClassTypeRel_Branch_Ref { get; set; }
        public long CourseClassTypeRel_Course_Ref { get; set; }
        public long CourseClassTypeRel_ClassType_Ref { get; set; }
        public decimal CourseClassTypeRel_Salary { get; set; }
        public decimal CourseClassTypeRel_SalaryPerSession { get; set; }
        public int CourseClassTypeRel_SessionCount { get; set; }
        public int CourseClassTypeRel_Capacity { get; set; }
        public int CourseClassTypeRel_MinCapacity { get; set; }
        public int CourseClassTypeRel_MinSessionCount { get; set; }
        public int CourseClassTypeRel_MaxSessionCount { get; set; }
        public bool CourseClassTypeRel_Multiply { get; set; }
        public string ClassType_Name { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public long CourseGroup_ID { get; set; }
        public static List<CourseClassType> SelectAllCourseClassType(long Company_ID, long? Branch_ID = null, long? Course_Department_Ref = null, long? CourseClassTypeRel_Course_Ref = null)
        {
            List<CourseClassType> i = new List<CourseClassType>();
            SqlConnection my_sql_connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand my_command = new SqlCommand("SelectAllCourseClassType", my_sql_connection);
            my_command.CommandType = CommandType.StoredProcedure;
            my_command.Parameters.AddWithValue("@Company_ID", Company_ID);
            // Each null filter is omitted rather than sent as DBNull, so only the supplied filters
            // reach the procedure; calling with just Company_ID sends a single parameter.
            if (Branch_ID != null)
            {
                my_command.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            if (Course_Department_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Course_Department_Ref", Course_Department_Ref);
            }
            if (CourseClassTypeRel_Course_Ref != null)
            {
                my_command.Parameters.AddWithValue("@CourseClassTypeRel_Course_Ref", CourseClassTypeRel_Course_Ref);
            }
            my_sql_connection.Open();
            SqlDataReader my_reader;
            my_reader = my_command.ExecuteReader();
            // Every row produces a new object, added in reader order; an empty result returns an
            // empty list, never null.
            while (my_reader.Read())
            {
                CourseClassType x = new CourseClassType();
                // A DBNull column is skipped, leaving the default: 0 for counts, IDs and amounts,
                // and false for the flag.
                if (my_reader["CourseClassTypeRel_Multiply"] != DBNull.Value) { x.CourseClassTypeRel_Multiply = Convert.ToBoolean(my_reader["CourseClassTypeRel_Multiply"]); }
                if (my_reader["CourseClassTypeRel_Capacity"] != DBNull.Value) { x.CourseClassTypeRel_Capacity = Convert.ToInt32(my_reader["CourseClassTypeRel_Capacity"]); }
                if (my_reader["CourseClassTypeRel_MinCapacity"] != DBNull.Value) { x.CourseClassTypeRel_MinCapacity = Convert.ToInt32(my_reader["CourseClassTypeRel_MinCapacity"]); }
                if (my_reader["CourseClassTypeRel_MinSessionCount"] != DBNull.Value) { x.CourseClassTypeRel_MinSessionCount = Convert.ToInt32(my_reader["CourseClassTypeRel_MinSessionCount"]); }
                if (my_reader["CourseClassTypeRel_MaxSessionCount"] != DBNull.Value) { x.CourseClassTypeRel_MaxSessionCount = Convert.ToInt32(my_reader["CourseClassTypeRel_MaxSessionCount"]); }
                if (my_reader["CourseClassTypeRel_SessionCount"] != DBNull.Value) { x.CourseClassTypeRel_SessionCount = Convert.ToInt32(my_reader["CourseClassTypeRel_SessionCount"]); }
                // Salaries are read as decimal, so amounts keep their exact scale from the
                // database instead of passing through floating point.
                if (my_reader["CourseClassTypeRel_Salary"] != DBNull.Value) { x.CourseClassTypeRel_Salary = Convert.ToDecimal(my_reader["CourseClassTypeRel_Salary"]); }
                if (my_reader["CourseClassTypeRel_SalaryPerSession"] != DBNull.Value) { x.CourseClassTypeRel_SalaryPerSession = Convert.ToDecimal(my_reader["CourseClassTypeRel_SalaryPerSession"]); }
                if (my_reader["CourseClassTypeRel_ID"] != DBNull.Value) { x.CourseClassTypeRel_ID = Convert.ToInt64(my_reader["CourseClassTypeRel_ID"]); }
                if (my_reader["CourseClassTypeRel_Branch_Ref"] != DBNull.Value) { x.CourseClassTypeRel_Branch_Ref = Convert.ToInt64(my_reader["CourseClassTypeRel_Branch_Ref"]); }
                if (my_reader["CourseClassTypeRel_Course_Ref"] != DBNull.Value) { x.CourseClassTypeRel_Course_Ref = Convert.ToInt64(my_reader["CourseClassTypeRel_Course_Ref"]); }
                if (my_reader["CourseClassTypeRel_ClassType_Ref"] != DBNull.Value) { x.CourseClassTypeRel_ClassType_Ref = Convert.ToInt64(my_reader["CourseClassTypeRel_ClassType_Ref"]); }
                // Name columns that are DBNull leave the string properties null, not empty, so a
                // missing name reaches callers as null.
                if (my_reader["ClassType_Name"] != DBNull.Value) { x.ClassType_Name = Convert.ToString(my_reader["ClassType_Name"]); }
                if (my_reader["CourseGroup_ID"] != DBNull.Value) { x.CourseGroup_ID = Convert.ToInt64(my_reader["CourseGroup_ID"]); }
                if (my_reader["Course_Name"] != DBNull.Value) { x.Course_Name = Convert.ToString(my_reader["Course_Name"]); }
                if (my_reader["Course_LName"] != DBNull.Value) { x.Course_LName = Convert.ToString(my_reader["Course_LName"]); }
                i.Add(x);
            }
            // Reached only when the loop ends normally; the reader is closed before the connection
            // it runs on.
            my_reader.Close();
            my_sql_connection.Close();
            return i;
        }
    }
}
