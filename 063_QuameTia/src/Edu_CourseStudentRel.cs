/*
 * Holds the four identifiers of one course-student link row and offers a static delete by ID. The
 * delete builds its own connection from the DefaultConnection string and runs a stored procedure.
 * It returns the count that ExecuteNonQuery reports.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;



namespace QuameTia
{
    public class Edu_CourseStudentRel
    {
        public Int64 CourseStudentRel_ID { set; get; }

        public Int64 CourseStudentRel_Customer_Ref { set; get; }

        public Int64 CourseStudentRel_Department_Ref { set; get; }

        public Int64 CourseStudentRel_Course_Ref { set; get; }


        public static int DeleteEdu_CourseStudentRel(Int64 CourseStudentRel_ID)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_CourseStudentRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseStudentRel_ID", CourseStudentRel_ID);
            cn.Open();
            int result = cmd.ExecuteNonQuery();
            cn.Close();
            return result;
        }



    }
}
