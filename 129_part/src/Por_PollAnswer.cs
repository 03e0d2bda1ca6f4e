/*
 * Persists one poll answer through the InsertPor_PollAnswer stored procedure and hands the
 * database-generated key back to the caller. The caller fills every property except PollAnswer_ID
 * and passes the object in. After the call returns, the caller reads PollAnswer_ID from that same
 * object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

public class Por_PollAnswer
{
    public long PollAnswer_ID { get; set; }
    public long PollAnswer_QustionGroup_Ref { get; set; }
    public Nullable<long> PollAnswer_PollClassAssign_Ref { get; set; }
    public Guid PollAnswer_SchoolID { get; set; }
    public string PollAnswer_NCode { get; set; }
    public DateTime PollAnswer_Date { get; set; }

    public static void InsertPor_PollAnswer(ref Por_PollAnswer pollAnswer)
    {
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertPor_PollAnswer", conn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@PollAnswer_QustionGroup_Ref", pollAnswer.PollAnswer_QustionGroup_Ref);
        cmd.Parameters.AddWithValue("@PollAnswer_PollClassAssign_Ref", pollAnswer.PollAnswer_PollClassAssign_Ref);
        cmd.Parameters.AddWithValue("@PollAnswer_SchoolID", pollAnswer.PollAnswer_SchoolID);
        
        cmd.Parameters.AddWithValue("@PollAnswer_NCode", pollAnswer.PollAnswer_NCode);
        cmd.Parameters.AddWithValue("@PollAnswer_Date", pollAnswer.PollAnswer_Date);

        // The procedure's return value carries the new key. It is only populated once the command
        // has executed, so the read into PollAnswer_ID must stay after ExecuteNonQuery.
        SqlParameter newIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
        newIdParam.Direction = ParameterDirection.ReturnValue;
        cmd.Parameters.Add(newIdParam);

        conn.Open();
        cmd.ExecuteNonQuery();
        pollAnswer.PollAnswer_ID = Convert.ToInt64(newIdParam.Value);
        conn.Close();
    }
}
