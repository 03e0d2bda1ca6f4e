/*
 * Writes one audit row through the InsertEdu_FreeExamDtlLog stored procedure on the
 * DefaultConnection database. Each call opens its own connection and closes it when the command
 * finishes.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// A log line of what was done to a free-exam registration (Edu_FreeExamDtl), by whom and from where.
    /// </summary>
    public class Edu_FreeExamDtlLog
    {
        public static void InsertEdu_FreeExamDtlLog(long FreeExamDtlLog_FreeExamDtl_Ref, int FreeExamDtlLog_Type, string FreeExamDtlLog_Title, string FreeExamDtlLog_Description,
            long? FreeExamDtlLog_Customer_Ref, long? FreeExamDtlLog_User_Ref, string FreeExamDtlLog_Source, string FreeExamDtlLog_Page, string FreeExamDtlLog_IP)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_FreeExamDtlLog", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtlLog_FreeExamDtl_Ref", FreeExamDtlLog_FreeExamDtl_Ref);
            cmd.Parameters.AddWithValue("@FreeExamDtlLog_Type", FreeExamDtlLog_Type);
            cmd.Parameters.AddWithValue("@FreeExamDtlLog_Title", FreeExamDtlLog_Title);
            cmd.Parameters.AddWithValue("@FreeExamDtlLog_Description", FreeExamDtlLog_Description);
            // A null customer or user reference is left out of the call entirely rather than sent
            // as a NULL parameter, so the stored procedure decides what an absent reference means.
            // Every other argument is always sent.
            if (FreeExamDtlLog_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@FreeExamDtlLog_Customer_Ref", FreeExamDtlLog_Customer_Ref);
            if (FreeExamDtlLog_User_Ref != null)
                cmd.Parameters.AddWithValue("@FreeExamDtlLog_User_Ref", FreeExamDtlLog_User_Ref);
            cmd.Parameters.AddWithValue("@FreeExamDtlLog_Source", FreeExamDtlLog_Source);
            cmd.Parameters.AddWithValue("@FreeExamDtlLog_Page", FreeExamDtlLog_Page);
            cmd.Parameters.AddWithValue("@FreeExamDtlLog_IP", FreeExamDtlLog_IP);
            // The connection is opened only after every parameter is set. The row is written by
            // one ExecuteNonQuery whose affected-row count is discarded, so a caller gets no sign
            // of what the procedure changed.
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
    }
}
