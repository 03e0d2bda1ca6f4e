/*
 * Saves one answer to a poll question through a stored procedure and writes the new row ID back
 * onto the object that was passed in. Each answer links a poll answer to a question and holds
 * either an option reference, which may be null, or free text.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

public class Por_PollAnswerQuestion
{
    #region Properties.........................
    public long PollAnswerQuestion_ID { get; set; }
    public long PollAnswerQuestion_PollAnswer_Ref { get; set; }
    public long PollAnswerQuestion_Question_Ref { get; set; }
    public long? PollAnswerQuestion_QuestionOption_Ref { get; set; }
    public string PollAnswerQuestion_Text { get; set; }

    #endregion


    #region Methods
    /// <summary>
    /// Sends the two reference fields, the option reference and the text. The ID property is not
    /// sent and is overwritten afterwards.
    /// </summary>
    public static void InsertPor_PollAnswerQuestion(ref Por_PollAnswerQuestion pollAnswerQuestion)
    {
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertPor_PollAnswerQuestion", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@PollAnswerQuestion_PollAnswer_Ref", pollAnswerQuestion.PollAnswerQuestion_PollAnswer_Ref);
        cmd.Parameters.AddWithValue("@PollAnswerQuestion_Question_Ref", pollAnswerQuestion.PollAnswerQuestion_Question_Ref);
        cmd.Parameters.AddWithValue("@PollAnswerQuestion_QuestionOption_Ref", pollAnswerQuestion.PollAnswerQuestion_QuestionOption_Ref);
        cmd.Parameters.AddWithValue("@PollAnswerQuestion_Text", pollAnswerQuestion.PollAnswerQuestion_Text);
        SqlParameter prm = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
        prm.Direction = ParameterDirection.ReturnValue;
        cmd.Parameters.Add(prm);

        conn.Open();
        cmd.ExecuteNonQuery();
        // The procedure's RETURN value, declared as BigInt, becomes the new identity. The caller
        // therefore sees the ID on the same object it passed in.
        pollAnswerQuestion.PollAnswerQuestion_ID = Convert.ToInt64(prm.Value);
        conn.Close();
    }
    #endregion
}
