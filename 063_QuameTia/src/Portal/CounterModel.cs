/*
 * Calls the App_UserBranchStatistic stored procedure with a company, a user name and an optional
 * branch, then copies the counts from the first row into a new CounterModel. Only the branch,
 * course, teacher and student counts are filled here. Every other property, Company_ID included,
 * keeps its default of zero.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia.Portal
{
    public class CounterModel
    {
        public long Company_ID { get; set; }
        public long BranchCount { get; set; }
        public long CourseCount { get; set; }
        public long TeacherCount { get; set; }
        public long StudentCount { get; set; }
        public long ClassCount { get; set; }
        public long RegisterCount { get; set; }
        public long ContactCount { get; set; }
        public long AdviceCount { get; set; }
        public long NewRegCount { get; set; }
        public long ExtendRegCount { get; set; }
        public long WaitingCount { get; set; }
        public decimal Income { get; set; }
        public decimal NewRegIncome { get; set; }

        public static CounterModel GetUserBranchStatistic(long Company_ID, string UserName, long? Branch_ID)
        {
            // Created before the query so that a valid object is returned even when the procedure
            // yields no row.
            CounterModel latmodel = new CounterModel();
            using (SqlConnection sqlconnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {

                SqlCommand sqlcmd = new SqlCommand("App_UserBranchStatistic", sqlconnection);
                sqlcmd.CommandType = CommandType.StoredProcedure;
                sqlcmd.Parameters.AddWithValue("@Company_ID", Company_ID);
                sqlcmd.Parameters.AddWithValue("@UserName", UserName);
                // A null Branch_ID leaves the parameter out of the call altogether instead of
                // sending it as a database NULL.
                if (Branch_ID.HasValue)
                {
                    sqlcmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
                }
                sqlconnection.Open();
                SqlDataReader sqlrd = sqlcmd.ExecuteReader();

                // Only the first row is read and any further rows are ignored. An empty result
                // returns the all-zero model.
                if (sqlrd.Read())
                {
                    // A NULL column is skipped, so that count stays 0 instead of making
                    // Convert.ToInt64 throw.
                    if (sqlrd["BranchCount"] != DBNull.Value)
                    {
                        latmodel.BranchCount = Convert.ToInt64(sqlrd["BranchCount"]);
                    }
                    if (sqlrd["CourseCount"] != DBNull.Value)
                    {
                        latmodel.CourseCount = Convert.ToInt64(sqlrd["CourseCount"]);
                    }
                    if (sqlrd["TeacherCount"] != DBNull.Value)
                    {
                        latmodel.TeacherCount = Convert.ToInt64(sqlrd["TeacherCount"]);
                    }
                    if (sqlrd["StudentCount"] != DBNull.Value)
                    {
                        latmodel.StudentCount = Convert.ToInt64(sqlrd["StudentCount"]);
                    }
                }
                // The using block still disposes the connection if an exception is thrown before
                // these explicit closes.
                sqlrd.Close();
                sqlconnection.Close();
            }
            return latmodel;
        }
    }
}
