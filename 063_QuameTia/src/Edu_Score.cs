/*
 * Reads and writes score records through SQL Server stored procedures. Each static method builds
 * its own connection from the DefaultConnection connection string, runs one procedure and closes
 * the connection, so calls share no state beyond that configuration. InsertEdu_Score writes the
 * new key back into the caller's object. UpdateEdu_Score and Calculate_Score both find a score by
 * that key, so a record must be inserted or loaded before either is used on it. The two read
 * methods take the same optional filters and differ only in returning typed objects or a raw
 * DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
public class Edu_Score
{
	public Int64 Score_ID {get;set;} 
	public Int64 Score_Registration_Ref {get;set;} 
	public Int64 Score_Exam_Ref {get;set;} 
  public Int64 Score_ExamScore_Ref { get; set; }
	public double Score_Score {get;set;}
  public byte ExamScore_Type {get;set;}
  public bool ExamScore_FinalScore { get; set; }

  /// <summary>
  /// Deletes by class and exam rather than by Score_ID, so one call can remove many score rows. The
  /// returned number is what ExecuteNonQuery reports, which depends on the procedure's NOCOUNT
  /// setting and can be -1.
  /// </summary>
  public static int DeleteEdu_Score(Int64 Class_ID , Int64 Exam_ID)
  {
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("DeleteEdu_Score", con);
    cmd.CommandType = CommandType.StoredProcedure;

    cmd.Parameters.AddWithValue("@Class_ID", Class_ID);
    cmd.Parameters.AddWithValue("@Exam_ID", Exam_ID);

    con.Open();
    int rows = cmd.ExecuteNonQuery();
    con.Close();

    return rows;
  }


	/// <summary>
	/// The ref parameter lets the caller's variable see the new Score_ID once the call returns.
	/// Only the three reference keys and the score value are sent, so the other properties have no
	/// effect here.
	/// </summary>
	public static void InsertEdu_Score(ref Edu_Score score)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("InsertEdu_Score", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@Score_Registration_Ref",score.Score_Registration_Ref);
	  cmd.Parameters.AddWithValue("@Score_Exam_Ref",score.Score_Exam_Ref);
    cmd.Parameters.AddWithValue("@Score_ExamScore_Ref", score.Score_ExamScore_Ref);
    cmd.Parameters.AddWithValue("@Score_Score", score.Score_Score);

		// The key comes back as the procedure's RETURN value, not as a result set. A procedure
		// that ends without RETURN yields 0, which would then be stored as the ID.
		SqlParameter parOut = new SqlParameter("@RETURN_VALUE",SqlDbType.BigInt);
		parOut.Direction = ParameterDirection.ReturnValue;
		cmd.Parameters.Add(parOut);
		
		con.Open();
    cmd.ExecuteNonQuery();
    // The return-value parameter is filled only after ExecuteNonQuery completes, so this read must
    // stay after the call.
    score.Score_ID = Convert.ToInt64(parOut.Value);
    con.Close();
	}

	/// <summary>
	/// Changes only the score value of the row found by Score_ID. The reference keys on the object
	/// are not sent, so a score cannot be moved to another registration or exam through this
	/// method.
	/// </summary>
	public static void UpdateEdu_Score(Edu_Score score)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("UpdateEdu_Score", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@Score_ID", score.Score_ID);
		cmd.Parameters.AddWithValue("@Score_Score", score.Score_Score);
	
		con.Open();
    cmd.ExecuteNonQuery();
    con.Close();
	}


	public static List<Edu_Score> SelectAllEdu_Score(Int64? Score_Exam_Ref = null , 
    Int64? Score_ExamScore_Ref = null, Int64? Score_Registration_Ref = null,
    Int64? Registration_Class_Ref = null, Int64? Registration_Student_Ref = null,
    Int64? Class_Term_Ref = null, bool? ExamScore_FinalScore = null)
	{
		List<Edu_Score> edu_ScoreList = new List<Edu_Score>();
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("SelectAllEdu_Score", con);
    cmd.CommandType = CommandType.StoredProcedure;

    if (Score_Exam_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Score_Exam_Ref", Score_Exam_Ref);
    if (Score_ExamScore_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Score_ExamScore_Ref", Score_ExamScore_Ref);
    if (Score_Registration_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Score_Registration_Ref", Score_Registration_Ref);
    if (Registration_Class_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
    if (Registration_Student_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
    if (Class_Term_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
    if (ExamScore_FinalScore.HasValue)
      cmd.Parameters.AddWithValue("@ExamScore_FinalScore", ExamScore_FinalScore);
		
		con.Open();
		SqlDataReader sdr = cmd.ExecuteReader();
		while(sdr.Read())
		{
			Edu_Score edu_Score = new Edu_Score();
			// A NULL column is skipped and the property stays at 0, so 0 cannot be told apart from
			// a missing value.
			if (sdr["Score_Score"] != DBNull.Value) edu_Score.Score_Score = Convert.ToSingle(sdr["Score_Score"]);
			if (sdr["Score_ID"] != DBNull.Value) edu_Score.Score_ID = Convert.ToInt64(sdr["Score_ID"]);
			if (sdr["Score_Registration_Ref"] != DBNull.Value) edu_Score.Score_Registration_Ref = Convert.ToInt64(sdr["Score_Registration_Ref"]);
			if (sdr["Score_Exam_Ref"] != DBNull.Value) edu_Score.Score_Exam_Ref = Convert.ToInt64(sdr["Score_Exam_Ref"]);
      if (sdr["Score_ExamScore_Ref"] != DBNull.Value) edu_Score.Score_ExamScore_Ref = Convert.ToInt64(sdr["Score_ExamScore_Ref"]);
			edu_ScoreList.Add(edu_Score);
		}
    sdr.Close();
    con.Close();

		return edu_ScoreList;
	}

  /// <summary>
  /// Runs the same procedure with the same filter rules as SelectAllEdu_Score. It returns every
  /// column the procedure yields, including any the typed list does not map, in a table named after
  /// the procedure.
  /// </summary>
  public static DataTable SelectAllEdu_ScoreDT(Int64? Score_Exam_Ref = null ,
    Int64? Score_ExamScore_Ref = null, Int64? Score_Registration_Ref = null, 
    Int64? Registration_Class_Ref = null, Int64? Registration_Student_Ref = null, 
    Int64? Class_Term_Ref = null, bool? ExamScore_FinalScore = null)
  {
    DataTable dtbl = new DataTable("SelectAllEdu_Score");
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("SelectAllEdu_Score", con);
    cmd.CommandType = CommandType.StoredProcedure;

    if (Score_Exam_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Score_Exam_Ref", Score_Exam_Ref);
    if (Score_ExamScore_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Score_ExamScore_Ref", Score_ExamScore_Ref);
    if (Score_Registration_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Score_Registration_Ref", Score_Registration_Ref);
    if (Registration_Class_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
    if (Registration_Student_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
    if (Class_Term_Ref.HasValue)
      cmd.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
    if (ExamScore_FinalScore.HasValue)
      cmd.Parameters.AddWithValue("@ExamScore_FinalScore", ExamScore_FinalScore);

    SqlDataAdapter sda = new SqlDataAdapter(cmd);
    con.Open();
    sda.Fill(dtbl);
    con.Close();

    return dtbl;
  }


  /// <summary>
  /// Runs the Calculate_Score procedure for one score key and returns the row count ExecuteNonQuery
  /// reports. Nothing is read back into an Edu_Score object, so callers must reload the row to see
  /// any effect.
  /// </summary>
  public static int Calculate_Score(Int64 Score_ID)
  {
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("Calculate_Score", con);
    cmd.CommandType = CommandType.StoredProcedure;

    cmd.Parameters.AddWithValue("@Score_ID", Score_ID);

    con.Open();
    int rows = cmd.ExecuteNonQuery();
    con.Close();

    return rows;
  }



}
}
