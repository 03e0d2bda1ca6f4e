/*
 * Manages a teacher's time periods, each a begin and end date tied to a teacher by
 * TeacherTime_Teacher_Ref. There is one stored procedure per operation, each run on its own
 * connection from DefaultConnection. The three Customer_ properties are not sent by any method
 * here; only SelectAllEdu_TeacherTime fills them from the rows its procedure returns. Objects from
 * SelectEdu_TeacherTime or newly built ones therefore leave them null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
public class Edu_TeacherTime
{
	public Int64 TeacherTime_ID {get;set;} 
	public Int64 TeacherTime_Teacher_Ref {get;set;} 
	public DateTime TeacherTime_BeginDate {get;set;} 
	public DateTime TeacherTime_EndDate {get;set;}
  public string Customer_NCode { get; set; }
  public string Customer_FName { get; set; }
  public string Customer_LName { get; set; }

	public static int DeleteEdu_TeacherTime(Int64 TeacherTime_ID)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("DeleteEdu_TeacherTime", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@TeacherTime_ID",TeacherTime_ID);
	
		con.Open();
		int rows = cmd.ExecuteNonQuery();
		con.Close();
		
		return rows; 
	}
	
	/// <summary>
	/// Both dates must be set before calling. AddWithValue sends a DateTime as SqlDbType.DateTime,
	/// whose range starts in 1753, so an unset DateTime (year 1) makes the call throw before
	/// reaching the procedure. The new key comes back as the RETURN value into the caller's object.
	/// </summary>
	public static void InsertEdu_TeacherTime(ref Edu_TeacherTime time)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("InsertEdu_TeacherTime", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@TeacherTime_Teacher_Ref",time.TeacherTime_Teacher_Ref);
		cmd.Parameters.AddWithValue("@TeacherTime_BeginDate",time.TeacherTime_BeginDate);
		cmd.Parameters.AddWithValue("@TeacherTime_EndDate",time.TeacherTime_EndDate);

		SqlParameter parOut = new SqlParameter("@RETURN_VALUE",SqlDbType.BigInt);
		parOut.Direction = ParameterDirection.ReturnValue;
		cmd.Parameters.Add(parOut);
		
		con.Open();
    cmd.ExecuteNonQuery();
    time.TeacherTime_ID = Convert.ToInt64(parOut.Value);
    con.Close();
	}


	/// <summary>
	/// Lists every period of one teacher, or an empty list when there are none. Unlike
	/// SelectEdu_TeacherTime it also fills the Customer_ fields, so the procedure must return those
	/// columns or the reader's indexer throws.
	/// </summary>
	public static List<Edu_TeacherTime> SelectAllEdu_TeacherTime(Int64 TeacherTime_Teacher_Ref)
	{
		List<Edu_TeacherTime> edu_TeacherTimeList = new List<Edu_TeacherTime>();
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("SelectAllEdu_TeacherTime", con);
		cmd.CommandType = CommandType.StoredProcedure;
		
		cmd.Parameters.AddWithValue("@TeacherTime_Teacher_Ref", TeacherTime_Teacher_Ref);

		con.Open();
		SqlDataReader sdr = cmd.ExecuteReader();
		while(sdr.Read())
		{
			Edu_TeacherTime edu_TeacherTime = new Edu_TeacherTime();
			if (sdr["TeacherTime_BeginDate"] != DBNull.Value) edu_TeacherTime.TeacherTime_BeginDate = Convert.ToDateTime(sdr["TeacherTime_BeginDate"]);
			if (sdr["TeacherTime_EndDate"] != DBNull.Value) edu_TeacherTime.TeacherTime_EndDate = Convert.ToDateTime(sdr["TeacherTime_EndDate"]);
			if (sdr["TeacherTime_ID"] != DBNull.Value) edu_TeacherTime.TeacherTime_ID = Convert.ToInt64(sdr["TeacherTime_ID"]); 
			if (sdr["TeacherTime_Teacher_Ref"] != DBNull.Value) edu_TeacherTime.TeacherTime_Teacher_Ref = Convert.ToInt64(sdr["TeacherTime_Teacher_Ref"]);
      if (sdr["Customer_NCode"] != DBNull.Value) edu_TeacherTime.Customer_NCode = Convert.ToString(sdr["Customer_NCode"]);
      if (sdr["Customer_FName"] != DBNull.Value) edu_TeacherTime.Customer_FName = Convert.ToString(sdr["Customer_FName"]);
      if (sdr["Customer_LName"] != DBNull.Value) edu_TeacherTime.Customer_LName = Convert.ToString(sdr["Customer_LName"]);
			edu_TeacherTimeList.Add(edu_TeacherTime);
		}
    sdr.Close();
		con.Close();
		
		return edu_TeacherTimeList;
	}

  /// <summary>
  /// Reads only the first row. If none matches, it returns a new object instead of null, with
  /// TeacherTime_ID 0 and both dates at DateTime.MinValue, so callers can test TeacherTime_ID for
  /// 0.
  /// </summary>
  public static Edu_TeacherTime SelectEdu_TeacherTime(Int64 TeacherTime_ID)
  {
    Edu_TeacherTime edu_TeacherTime = new Edu_TeacherTime();
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("SelectEdu_TeacherTime", con);
    cmd.CommandType = CommandType.StoredProcedure;
    cmd.Parameters.AddWithValue("@TeacherTime_ID", TeacherTime_ID);

    con.Open();
    SqlDataReader sdr = cmd.ExecuteReader();
    if (sdr.Read())
    {
      if (sdr["TeacherTime_BeginDate"] != DBNull.Value) edu_TeacherTime.TeacherTime_BeginDate = Convert.ToDateTime(sdr["TeacherTime_BeginDate"]);
      if (sdr["TeacherTime_EndDate"] != DBNull.Value) edu_TeacherTime.TeacherTime_EndDate = Convert.ToDateTime(sdr["TeacherTime_EndDate"]);
      if (sdr["TeacherTime_ID"] != DBNull.Value) edu_TeacherTime.TeacherTime_ID = Convert.ToInt64(sdr["TeacherTime_ID"]);
      if (sdr["TeacherTime_Teacher_Ref"] != DBNull.Value) edu_TeacherTime.TeacherTime_Teacher_Ref = Convert.ToInt64(sdr["TeacherTime_Teacher_Ref"]);
    }
    sdr.Close();
    con.Close();

    return edu_TeacherTime;
  }

	/// <summary>
	/// Changes only the two dates of the period found by TeacherTime_ID, and the same 1753 lower
	/// bound on the dates applies. The teacher link stays as inserted.
	/// </summary>
	public static void UpdateEdu_TeacherTime(Edu_TeacherTime time)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("UpdateEdu_TeacherTime", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@TeacherTime_ID",time.TeacherTime_ID);
		cmd.Parameters.AddWithValue("@TeacherTime_BeginDate",time.TeacherTime_BeginDate);
		cmd.Parameters.AddWithValue("@TeacherTime_EndDate",time.TeacherTime_EndDate);
	
		con.Open();
    cmd.ExecuteNonQuery();
    con.Close();
	}

}
}
