/*
 * Runs the student class-poll queries through stored procedures, passing the same six filters to
 * the count and list procedures so their results match. Each method catches and discards every
 * exception and returns a default instead: 0, an empty DataSet, or false.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;

public class StudentPoll
{
   
    #region Methods .................
    /// <summary>
    /// Null filter values are passed through unchanged. The count is the first column of the first
    /// row, and 0 comes back both when no row is returned and when any step throws.
    /// </summary>
    public static int SelectStudentsClassPollCount(string NCode, string SchoolID, bool? ForceRegister, bool? ForceReportCard, bool? IsAnswered, int? ClassCode)
    {
        int result = 0;
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectStudentsClassPollCount", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@NCode", NCode);
        cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
        cmd.Parameters.AddWithValue("@ForceRegister", ForceRegister);
        cmd.Parameters.AddWithValue("@ForceReportCard", ForceReportCard);
        cmd.Parameters.AddWithValue("@IsAnswered", IsAnswered);
        cmd.Parameters.AddWithValue("@ClassCode", ClassCode);

        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();

            if (dr.Read())
            {
                result = Convert.ToInt32(dr[0]);
            }
            dr.Close();
        }
        catch { }
        finally { conn.Close(); }

        return result;
    }
    /// <summary>
    /// Loads one DataTable per result set the procedure returns. On failure the exception is
    /// dropped and the DataSet is still returned, so a caller can tell success only by inspecting
    /// its tables.
    /// </summary>
    public static DataSet SelectStudentsClassPoll(string NCode, string SchoolID, bool? ForceRegister, bool? ForceReportCard, bool? IsAnswered, int? ClassCode)
    {
        DataSet result = new DataSet();
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlDataAdapter da = new SqlDataAdapter("SelectStudentsClassPoll", conn);
        da.SelectCommand.CommandType = CommandType.StoredProcedure;
        da.SelectCommand.Parameters.AddWithValue("@NCode", NCode);
        da.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        da.SelectCommand.Parameters.AddWithValue("@ForceRegister", ForceRegister);
        da.SelectCommand.Parameters.AddWithValue("@ForceReportCard", ForceReportCard);
        da.SelectCommand.Parameters.AddWithValue("@IsAnswered", IsAnswered);
        da.SelectCommand.Parameters.AddWithValue("@ClassCode", ClassCode);

        try
        {
            conn.Open();
            da.Fill(result);
        }
        catch { }
        finally { conn.Close(); }

        return result;
    }
    /// <summary>
    /// True only when the first column of the first row equals 1. A 0, any other number such as 2,
    /// no row at all, or an error each yield false.
    /// </summary>
    public static bool StudentsVotedClassPoll(string NCode, string SchoolID, long PollClassAssign_ID)
    {
        bool result = false;
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("StudentsVotedClassPoll", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@NCode", NCode);
        cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
        cmd.Parameters.AddWithValue("@PollClassAssing_ID", PollClassAssign_ID);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();

            if (dr.Read())
            {
                result = Convert.ToInt32(dr[0]) == 1;
            }
            dr.Close();
        }
        catch (Exception) { }
        finally { conn.Close(); }
        return result;
    }
    #endregion
}
