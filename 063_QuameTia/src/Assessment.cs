/*
 * Supplies a paged list of assessment rows for one branch, together with a separate total count,
 * both from stored procedures filtered by the same branch and optional keyword. A caller can pair
 * SelectAllAssessmentCount with SelectAllAssessment to size a pager and then fetch one page. Each
 * method opens its own connection, reads with a forward-only reader and closes it before
 * returning. No state is shared between calls.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public class Assessment
    {
        public long Customer_ID { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_NCode { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Supervisor_FName { get; set; }
        public string Supervisor_LName { get; set; }
        public DateTime? Assessment_AssessmentDate { get; set; }
        public long? Assessment_Course_Ref { get; set; }
        public long? Assessment_Supervisor_Ref { get; set; }


        /// <summary>
        /// Reads the first column of the first row returned by the count procedure. If the
        /// procedure returns no rows, the method returns 0.
        /// </summary>
        public static int SelectAllAssessmentCount(long Branch_ID, string Keyword)
        {
            int Assessment_TotalCount = 0;

            SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAssessmentCount", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            // An empty Keyword means the @Keyword parameter is not sent at all, and the procedure
            // handles that missing parameter its own way. A non-empty Keyword is passed through
            // unchanged.
            if (Keyword != string.Empty) cmd.Parameters.AddWithValue("@Keyword", Keyword);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            cn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only one row is expected. If more rows are returned, they are ignored.
            if (reader.Read())
            {
                Assessment_TotalCount = Convert.ToInt32(reader[0]);
            }
            reader.Close();
            cn.Close();
            return Assessment_TotalCount;
        }

        /// <summary>
        /// Passes PageNo and RowCount to the procedure unchanged; how they select the page is
        /// decided inside the procedure. The same Keyword rule as in the count method applies.
        /// </summary>
        public static List<Assessment> SelectAllAssessment(int PageNo, int RowCount, long Branch_ID, string Keyword)
        {
            List<Assessment> Assessments = new List<Assessment>();

            SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAssessment", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            if (Keyword != string.Empty) cmd.Parameters.AddWithValue("@Keyword", Keyword);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            cn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Assessment Assessment = new Assessment();
                // The date and the two reference IDs are nullable, so NULL columns stay null.
                // Customer_ID is a plain long and falls back to 0 on NULL.
                if (reader["Assessment_AssessmentDate"] != DBNull.Value) Assessment.Assessment_AssessmentDate = Convert.ToDateTime(reader["Assessment_AssessmentDate"]);
                if (reader["Assessment_Course_Ref"] != DBNull.Value) Assessment.Assessment_Course_Ref = Convert.ToInt64(reader["Assessment_Course_Ref"]);
                if (reader["Assessment_Supervisor_Ref"] != DBNull.Value) Assessment.Assessment_Supervisor_Ref = Convert.ToInt64(reader["Assessment_Supervisor_Ref"]);
                if (reader["Customer_ID"] != DBNull.Value) Assessment.Customer_ID = Convert.ToInt64(reader["Customer_ID"]);
                if (reader["Customer_FName"] != DBNull.Value) Assessment.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                if (reader["Customer_LName"] != DBNull.Value) Assessment.Customer_LName = Convert.ToString(reader["Customer_LName"]);
                if (reader["Customer_NCode"] != DBNull.Value) Assessment.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
                if (reader["Course_Name"] != DBNull.Value) Assessment.Course_Name = Convert.ToString(reader["Course_Name"]);
                if (reader["Course_LName"] != DBNull.Value) Assessment.Course_LName = Convert.ToString(reader["Course_LName"]);
                if (reader["Supervisor_FName"] != DBNull.Value) Assessment.Supervisor_FName = Convert.ToString(reader["Supervisor_FName"]);
                if (reader["Supervisor_LName"] != DBNull.Value) Assessment.Supervisor_LName = Convert.ToString(reader["Supervisor_LName"]);
                Assessments.Add(Assessment);
            }
            reader.Close();
            cn.Close();

            return Assessments;
        }
    }
}
