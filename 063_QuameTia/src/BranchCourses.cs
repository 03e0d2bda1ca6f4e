/*
 * Reads and inserts branch–course access rows through two stored procedures on the
 * DefaultConnection database. SelectAllBranchCourses sends up to three optional filters and maps
 * each returned row to a BranchCourses object, leaving NULL columns at their defaults.
 * InsertEdu_BranchCourseAccessRel sends a branch and course pair and writes the procedure's return
 * value back into the caller's object as its ID. Each method opens its own connection and closes
 * it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class BranchCourses
    {
        public long BranchCourseAccessRel_ID { get; set; }
        public long BranchCourseAccessRel_Branch_Ref { get; set; }
        public long BranchCourseAccessRel_Course_Ref { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// Neither method here reads or sets isNew, so objects from SelectAllBranchCourses keep
        /// false.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// Each filter is added only when it is non-null. With all three null, the procedure is
        /// called with no parameters at all.
        /// </summary>
        public static List<BranchCourses> SelectAllBranchCourses(long? BranchCourseAccessRel_Course_Ref = null, long? BranchCourseAccessRel_Branch_Ref = null, long? Course_CourseGroup_Ref = null)
        {
            List<BranchCourses> values = new List<BranchCourses>();
            SqlConnection myConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllBranchCourses", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            if (BranchCourseAccessRel_Course_Ref != null)
                myCommand.Parameters.AddWithValue("@BranchCourseAccessRel_Course_Ref", BranchCourseAccessRel_Course_Ref);
            if (BranchCourseAccessRel_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@BranchCourseAccessRel_Branch_Ref", BranchCourseAccessRel_Branch_Ref);
            if (Course_CourseGroup_Ref != null)
                myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            // The reader and connection are closed even if anything from here on throws.
            SqlDataReader myReader = null;
            try
            {
            myConnection.Open();
            myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                BranchCourses branchCourses = new BranchCourses();
                // A NULL column leaves the long at 0 and the string properties at null.
                if (myReader["BranchCourseAccessRel_ID"] != DBNull.Value)
                    branchCourses.BranchCourseAccessRel_ID = Convert.ToInt64(myReader["BranchCourseAccessRel_ID"]);
                if (myReader["BranchCourseAccessRel_Branch_Ref"] != DBNull.Value)
                    branchCourses.BranchCourseAccessRel_Branch_Ref = Convert.ToInt64(myReader["BranchCourseAccessRel_Branch_Ref"]);
                if (myReader["BranchCourseAccessRel_Course_Ref"] != DBNull.Value)
                    branchCourses.BranchCourseAccessRel_Course_Ref = Convert.ToInt64(myReader["BranchCourseAccessRel_Course_Ref"]);
                if (myReader["Branch_Name"] != DBNull.Value)
                    branchCourses.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                if (myReader["Branch_LName"] != DBNull.Value)
                    branchCourses.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                values.Add(branchCourses);
            }
            }
            finally
            {
                if (myReader != null)
                    myReader.Close();
                myConnection.Close();
            }
            // The list is empty when no rows match.
            return values;
        }

        /// <summary>
        /// Only BranchCourseAccessRel_Branch_Ref and BranchCourseAccessRel_Course_Ref are sent.
        /// BranchCourseAccessRel_ID is overwritten afterwards with the procedure's return value.
        /// </summary>
        public static void InsertEdu_BranchCourseAccessRel(ref BranchCourses branchCourse)
        {
            // Create Instance of Connection and Command Object
            SqlConnection myConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertEdu_BranchCourseAccessRel", myConnection);
            // Mark the Command as a SPROC
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;


            // Add Parameters to SPROC
            myCommand.Parameters.AddWithValue("@BranchCourseAccessRel_Branch_Ref", branchCourse.BranchCourseAccessRel_Branch_Ref);
            myCommand.Parameters.AddWithValue("@BranchCourseAccessRel_Course_Ref", branchCourse.BranchCourseAccessRel_Course_Ref);

            // The ReturnValue direction captures the integer the procedure RETURNs. It is not an
            // output column, so the procedure must return the new ID through its return statement.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            returnValue.Direction = System.Data.ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnValue);

            try
            {
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The return value is only available after execution finishes. If ExecuteNonQuery
            // throws, the caller's ID is left unchanged.
            branchCourse.BranchCourseAccessRel_ID = Convert.ToInt64(returnValue.Value);
            }
            finally
            {
                // The connection is closed whether or not the insert succeeded.
                myConnection.Close();
            }
        }

    }
}
