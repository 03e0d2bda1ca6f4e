/*
 * Deletes a branch-to-course access link by its ID through a stored procedure, opening and closing
 * a connection from "DefaultConnection" for that single call.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Edu_BranchCourseAccessRel
    {
        #region [ Properties ]

        public Int64 BranchCourseAccessRel_ID { get; set; }
        public Int64 BranchCourseAccessRel_Branch_Ref { get; set; }
        public Int64 BranchCourseAccessRel_Course_Ref { get; set; }

        #endregion

        #region [ CRUD Methods ]

        /// <summary>
        /// Returns the affected-row count, so 0 means no link had that ID, unless the procedure
        /// suppresses counts and -1 comes back.
        /// </summary>
        public static int DeleteEdu_BranchCourseAccessRel(Int64 BranchCourseAccessRel_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_BranchCourseAccessRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@BranchCourseAccessRel_ID", BranchCourseAccessRel_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }

        #endregion
    }
}
