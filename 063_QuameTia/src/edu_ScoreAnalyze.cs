/*
 * Stores and looks up score bands for an exam score: each row holds a From and To range, two text
 * fields and a star count, linked to one exam score by ScoreAnalyze_ExamScore_Ref. Each static
 * method opens its own connection from DefaultConnection, runs one stored procedure and closes it.
 * Bands are listed per exam score. SelectScoreAnalyze asks the database for the band that applies
 * to a given score and returns a partly filled object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
public class Edu_ScoreAnalyze
{
	public Int64 ScoreAnalyze_ID {get;set;} 
	public Int64 ScoreAnalyze_ExamScore_Ref {get;set;}
  public double ScoreAnalyze_From { get; set; }
  public double ScoreAnalyze_To { get; set; }
  public string ScoreAnalyze_FaText { get; set; }
  public string ScoreAnalyze_EnText { get; set; }
  public int ScoreAnalyze_Star { get; set; }
	
	public static int DeleteEdu_ScoreAnalyze(Int64 ScoreAnalyze_ID)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("DeleteEdu_ScoreAnalyze", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@ScoreAnalyze_ID",ScoreAnalyze_ID);
	
		con.Open();
		int rows = cmd.ExecuteNonQuery();
		con.Close();
		
		return rows; 
	}
	
	/// <summary>
	/// The new key is read from the procedure's RETURN value into the caller's object. The From and
	/// To bounds are sent as given, with no check here that From is not above To.
	/// </summary>
	public static void InsertEdu_ScoreAnalyze(ref Edu_ScoreAnalyze analyze)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("InsertEdu_ScoreAnalyze", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@ScoreAnalyze_ExamScore_Ref",analyze.ScoreAnalyze_ExamScore_Ref);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_From", analyze.ScoreAnalyze_From);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_To", analyze.ScoreAnalyze_To);
    // A null text property is sent as DBNull, because AddWithValue with null would send no
    // value at all.
    cmd.Parameters.AddWithValue("@ScoreAnalyze_FaText", (object)analyze.ScoreAnalyze_FaText ?? DBNull.Value);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_EnText", (object)analyze.ScoreAnalyze_EnText ?? DBNull.Value);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_Star", analyze.ScoreAnalyze_Star);

		SqlParameter parOut = new SqlParameter("@RETURN_VALUE",SqlDbType.BigInt);
		parOut.Direction = ParameterDirection.ReturnValue;
		cmd.Parameters.Add(parOut);
		
		con.Open();
    cmd.ExecuteNonQuery();
    analyze.ScoreAnalyze_ID = Convert.ToInt64(parOut.Value);
    con.Close();
	}
	
	/// <summary>
	/// Rewrites the bounds, texts and star count of the band found by ScoreAnalyze_ID. The
	/// exam-score link is not sent, so a band stays attached to the exam score it was inserted
	/// under.
	/// </summary>
	public static void UpdateEdu_ScoreAnalyze(Edu_ScoreAnalyze analyze)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("UpdateEdu_ScoreAnalyze", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@ScoreAnalyze_ID",analyze.ScoreAnalyze_ID);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_From", analyze.ScoreAnalyze_From);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_To", analyze.ScoreAnalyze_To);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_FaText", (object)analyze.ScoreAnalyze_FaText ?? DBNull.Value);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_EnText", (object)analyze.ScoreAnalyze_EnText ?? DBNull.Value);
    cmd.Parameters.AddWithValue("@ScoreAnalyze_Star", analyze.ScoreAnalyze_Star);
	
		con.Open();
    cmd.ExecuteNonQuery();
    con.Close();
	}


	/// <summary>
	/// Returns all bands of one exam score, or an empty list when there are none. A NULL column
	/// leaves its property at 0 or null.
	/// </summary>
	public static List<Edu_ScoreAnalyze> SelectAllEdu_ScoreAnalyze(Int64 ScoreAnalyze_ExamScore_Ref)
	{
		List<Edu_ScoreAnalyze> edu_ScoreAnalyzeList = new List<Edu_ScoreAnalyze>();
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("SelectAllEdu_ScoreAnalyze", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@ScoreAnalyze_ExamScore_Ref", ScoreAnalyze_ExamScore_Ref);
		
		con.Open();
		SqlDataReader sdr = cmd.ExecuteReader();
		while(sdr.Read())
		{
			Edu_ScoreAnalyze edu_ScoreAnalyze = new Edu_ScoreAnalyze();
			if (sdr["ScoreAnalyze_Star"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_Star = Convert.ToInt32(sdr["ScoreAnalyze_Star"]);
			if (sdr["ScoreAnalyze_From"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_From = Convert.ToSingle(sdr["ScoreAnalyze_From"]);
			if (sdr["ScoreAnalyze_To"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_To = Convert.ToSingle(sdr["ScoreAnalyze_To"]);
			if (sdr["ScoreAnalyze_ID"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_ID = Convert.ToInt64(sdr["ScoreAnalyze_ID"]); 
			if (sdr["ScoreAnalyze_ExamScore_Ref"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_ExamScore_Ref = Convert.ToInt64(sdr["ScoreAnalyze_ExamScore_Ref"]);
      if (sdr["ScoreAnalyze_FaText"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_FaText = Convert.ToString(sdr["ScoreAnalyze_FaText"]);
      if (sdr["ScoreAnalyze_EnText"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_EnText = Convert.ToString(sdr["ScoreAnalyze_EnText"]);
			edu_ScoreAnalyzeList.Add(edu_ScoreAnalyze);
		}
    sdr.Close();
    con.Close();
		
		return edu_ScoreAnalyzeList;
	}

  /// <summary>
  /// The procedure receives the score and decides which band applies; only the first row it returns
  /// is read. When no row comes back, the method still returns a new object rather than null, with
  /// Star 0 and both texts null, so callers must test those fields instead of the reference.
  /// </summary>
  public static Edu_ScoreAnalyze SelectScoreAnalyze(Int64 ScoreAnalyze_ExamScore_Ref, double Score)
  {
    Edu_ScoreAnalyze edu_ScoreAnalyze = new Edu_ScoreAnalyze();
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("SelectScoreAnalyze", con);
    cmd.CommandType = CommandType.StoredProcedure;

    cmd.Parameters.AddWithValue("@ScoreAnalyze_ExamScore_Ref", ScoreAnalyze_ExamScore_Ref);
    cmd.Parameters.AddWithValue("@Score", Score);

    con.Open();
    SqlDataReader sdr = cmd.ExecuteReader();
    if (sdr.Read())
    {
      if (sdr["ScoreAnalyze_Star"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_Star = Convert.ToInt32(sdr["ScoreAnalyze_Star"]);
      // The exam-score link is read from the column ExamScore_ID, not ScoreAnalyze_ExamScore_Ref
      // as in the list method. ScoreAnalyze_ID, From and To are not read here and stay 0.
      if (sdr["ExamScore_ID"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_ExamScore_Ref = Convert.ToInt64(sdr["ExamScore_ID"]);
      if (sdr["ScoreAnalyze_FaText"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_FaText = Convert.ToString(sdr["ScoreAnalyze_FaText"]);
      if (sdr["ScoreAnalyze_EnText"] != DBNull.Value) edu_ScoreAnalyze.ScoreAnalyze_EnText = Convert.ToString(sdr["ScoreAnalyze_EnText"]);
    }
    sdr.Close();
    con.Close();

    return edu_ScoreAnalyze;
  }

}
}
