/*
 * Stores links that pair a course key with a prerequisite key, through two stored procedures: one
 * deletes a link by its key, and the other inserts a link and reports the new key. Each method
 * opens and closes its own connection from the "DefaultConnection" connection string.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Edu_CoursePrerequisite
    {
        public long CoursePrerequisite_ID { get; set; }
        public long CoursePrerequisite_Course_Ref { get; set; }
        public long CoursePrerequisite_Prerequisite_Ref { get; set; }

        public static int DeleteEdu_CoursePrerequisite(long CoursePrerequisite_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("DeleteEdu_CoursePrerequisite", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CoursePrerequisite_ID", CoursePrerequisite_ID);

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }
        /// <summary>
        /// Sends the two reference keys and writes the procedure's RETURN value into
        /// prerequisite.CoursePrerequisite_ID, so the caller's object carries the new key
        /// afterwards.
        /// </summary>
        public static void InsertEdu_CoursePrerequisite(ref Edu_CoursePrerequisite prerequisite)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("InsertEdu_CoursePrerequisite", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@CoursePrerequisite_Course_Ref", prerequisite.CoursePrerequisite_Course_Ref);
            myCommand.Parameters.AddWithValue("@CoursePrerequisite_Prerequisite_Ref", prerequisite.CoursePrerequisite_Prerequisite_Ref);

            SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnParameter);

            myConnection.Open();
            // The finally block closes the connection even when the execute or the Int64
            // conversion throws, and the exception still reaches the caller.
            try
            {
                myCommand.ExecuteNonQuery();
                prerequisite.CoursePrerequisite_ID = System.Convert.ToInt64(returnParameter.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }
    }
}
