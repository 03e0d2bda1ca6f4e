/*
 * Runs the App_RegisterStatisticsReport stored procedure for a company, a user, a date range and
 * an optional branch. Each returned row becomes one RegisterDateCount holding a date and a count,
 * and the items keep the order in which the rows arrive.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia.Portal
{
    public class RegisterDateCount
    {
        public DateTime RegDate { get; set; }
        public int RegCount { get; set; }

        public static List<RegisterDateCount> GetRegisterStatisticsReport(long Company_ID, string UserName, DateTime FromDate, DateTime ToDate, long? Branch_ID)
        {
            List<RegisterDateCount> latlstRegisterStatistics = new List<RegisterDateCount>();
            using (SqlConnection sqlconnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                SqlCommand sqlcmd = new SqlCommand("App_RegisterStatisticsReport", sqlconnection);
                sqlcmd.CommandType = CommandType.StoredProcedure;
                // The company and branch are passed under names that differ from those
                // App_UserBranchStatistic takes: @Branch_Company_Ref, and @Class_Branch_Ref only
                // when Branch_ID has a value.
                sqlcmd.Parameters.AddWithValue("@Branch_Company_Ref", Company_ID);
                sqlcmd.Parameters.AddWithValue("@UserName", UserName);
                sqlcmd.Parameters.AddWithValue("@Registration_RegDateFrom", FromDate);
                sqlcmd.Parameters.AddWithValue("@Registration_RegDateTo", ToDate);
                if (Branch_ID.HasValue)
                {
                    sqlcmd.Parameters.AddWithValue("@Class_Branch_Ref", Branch_ID);
                }
                sqlconnection.Open();
                SqlDataReader sqlrd = sqlcmd.ExecuteReader();
                // Each row adds one item even if both columns are NULL, which gives RegDate
                // DateTime.MinValue and RegCount 0. A result with no rows yields an empty list,
                // not null.
                while (sqlrd.Read())
                {
                    RegisterDateCount latmodel = new RegisterDateCount();
                    if (sqlrd["RegDate"] != DBNull.Value)
                    {
                        latmodel.RegDate = Convert.ToDateTime(sqlrd["RegDate"]);
                    }
                    if (sqlrd["RegCount"] != DBNull.Value)
                    {
                        // Convert.ToInt32 throws OverflowException if the column holds a value
                        // outside the int range.
                        latmodel.RegCount = Convert.ToInt32(sqlrd["RegCount"]);
                    }
                    latlstRegisterStatistics.Add(latmodel);
                }


                sqlrd.Close();
                sqlconnection.Close();
            }
            return latlstRegisterStatistics;
        }
    }
}
