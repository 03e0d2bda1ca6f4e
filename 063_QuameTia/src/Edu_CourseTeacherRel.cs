/*
 * Maps one course-teacher link (customer, course and optional branch) and offers a static delete
 * by ID and an insert. Each opens its own DefaultConnection connection around one stored
 * procedure. Insert stores the procedure's RETURN value as the new ID on the passed object, and
 * delete later takes that ID as its key.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;



namespace QuameTia
{
    public class Edu_CourseTeacherRel
    {
        public Int64 CourseTeacherRel_ID { get; set; }

        public Int64 CourseTeacherRel_Customer_Ref { get; set; }

        public Int64 CourseTeacherRel_Course_Ref { get; set; }

        /// <summary>
        /// Nullable, so a link may have no branch.
        /// </summary>
        public Nullable<Int64> CourseTeacherRel_Branch_Ref { get; set; }



        /// <summary>
        /// Returns the ExecuteNonQuery count: the rows affected as reported, or -1 when the
        /// procedure reports none.
        /// </summary>
        public static int DeleteEdu_CourseTeacherRel(Int64 CourseTeacherRel_ID)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_CourseTeacherRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseTeacherRel_ID", CourseTeacherRel_ID);
            cn.Open();
            int result = cmd.ExecuteNonQuery();
            cn.Close();
            return result;
        }


        public static void InsertEdu_CourseTeacherRel(ref Edu_CourseTeacherRel relation)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_CourseTeacherRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseTeacherRel_Customer_Ref", relation.CourseTeacherRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CourseTeacherRel_Course_Ref", relation.CourseTeacherRel_Course_Ref);
            // A null Branch_Ref is sent as DBNull.Value, so the procedure stores NULL.
            cmd.Parameters.AddWithValue("@CourseTeacherRel_Branch_Ref", (object)relation.CourseTeacherRel_Branch_Ref ?? DBNull.Value);

            // The RETURN value is read after ExecuteNonQuery; a result of 12 sets
            // CourseTeacherRel_ID to 12, and a null converts to 0.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnValue);

            cn.Open();
            cmd.ExecuteNonQuery();
            relation.CourseTeacherRel_ID = Convert.ToInt64(returnValue.Value);
            cn.Close();
        }
        

    }

}
