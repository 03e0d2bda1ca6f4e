/*
 * Manages the detail rows of a teacher time period, each a day number with begin and end times
 * stored as strings, linked to a period by TeacherTimeDtl_TeacherTime_Ref. Every method opens its
 * own connection from DefaultConnection, runs one stored procedure and closes it. Insert returns
 * the new key through the procedure's RETURN value, and listing is per period.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
public class Edu_TeacherTimeDtl
{
	public Int64 TeacherTimeDtl_ID {get;set;} 
	public Int64 TeacherTimeDtl_TeacherTime_Ref {get;set;} 
	public byte TeacherTimeDtl_Day { get; set; }
	public string TeacherTimeDtl_BeginTime { get; set; }
	public string TeacherTimeDtl_EndTime { get; set; }

	public static int DeleteEdu_TeacherTimeDtl(Int64 TeacherTimeDtl_ID)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("DeleteEdu_TeacherTimeDtl", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@TeacherTimeDtl_ID",TeacherTimeDtl_ID);
	
		con.Open();
		int rows = cmd.ExecuteNonQuery();
		con.Close();
		
		return rows; 
	}
	
	/// <summary>
	/// The time strings are passed through as they are, with no format check here, and must not be
	/// null: a parameter whose value is null is not sent, so the procedure reports it as missing.
	/// TeacherTimeDtl_Day is likewise sent without a range check.
	/// </summary>
	public static void InsertEdu_TeacherTimeDtl(ref Edu_TeacherTimeDtl detail)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("InsertEdu_TeacherTimeDtl", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@TeacherTimeDtl_TeacherTime_Ref",detail.TeacherTimeDtl_TeacherTime_Ref);
		cmd.Parameters.AddWithValue("@TeacherTimeDtl_Day",detail.TeacherTimeDtl_Day);
		cmd.Parameters.AddWithValue("@TeacherTimeDtl_BeginTime",detail.TeacherTimeDtl_BeginTime);
		cmd.Parameters.AddWithValue("@TeacherTimeDtl_EndTime",detail.TeacherTimeDtl_EndTime);

		SqlParameter parOut = new SqlParameter("@RETURN_VALUE",SqlDbType.BigInt);
		parOut.Direction = ParameterDirection.ReturnValue;
		cmd.Parameters.Add(parOut);
		
		con.Open();
    cmd.ExecuteNonQuery();
    // The key is written back to the caller's object only after ExecuteNonQuery, since the return
    // value exists only once the procedure has run.
    detail.TeacherTimeDtl_ID = Convert.ToInt64(parOut.Value);
    con.Close();
	}


	/// <summary>
	/// Returns the detail rows of one period, or an empty list when there are none. A NULL column
	/// leaves 0 or null in its property.
	/// </summary>
	public static List<Edu_TeacherTimeDtl> SelectAllEdu_TeacherTimeDtl(Int64 TeacherTimeDtl_TeacherTime_Ref)
	{
		List<Edu_TeacherTimeDtl> edu_TeacherTimeDtlList = new List<Edu_TeacherTimeDtl>();
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("SelectAllEdu_TeacherTimeDtl", con);
		cmd.CommandType = CommandType.StoredProcedure;
		
		cmd.Parameters.AddWithValue("@TeacherTimeDtl_TeacherTime_Ref", TeacherTimeDtl_TeacherTime_Ref);

		con.Open();
		SqlDataReader sdr = cmd.ExecuteReader();
		while(sdr.Read())
		{
			Edu_TeacherTimeDtl edu_TeacherTimeDtl = new Edu_TeacherTimeDtl();
			if (sdr["TeacherTimeDtl_Day"] != DBNull.Value) edu_TeacherTimeDtl.TeacherTimeDtl_Day = Convert.ToByte(sdr["TeacherTimeDtl_Day"]); 
			if (sdr["TeacherTimeDtl_ID"] != DBNull.Value) edu_TeacherTimeDtl.TeacherTimeDtl_ID = Convert.ToInt64(sdr["TeacherTimeDtl_ID"]); 
			if (sdr["TeacherTimeDtl_TeacherTime_Ref"] != DBNull.Value) edu_TeacherTimeDtl.TeacherTimeDtl_TeacherTime_Ref = Convert.ToInt64(sdr["TeacherTimeDtl_TeacherTime_Ref"]);
            if (sdr["TeacherTimeDtl_BeginTime"] != DBNull.Value) edu_TeacherTimeDtl.TeacherTimeDtl_BeginTime = Convert.ToString(sdr["TeacherTimeDtl_BeginTime"]); 
            if (sdr["TeacherTimeDtl_EndTime"] != DBNull.Value) edu_TeacherTimeDtl.TeacherTimeDtl_EndTime = Convert.ToString(sdr["TeacherTimeDtl_EndTime"]);
			edu_TeacherTimeDtlList.Add(edu_TeacherTimeDtl);
		}
        sdr.Close();
		con.Close();
		
		return edu_TeacherTimeDtlList;
	}

	/// <summary>
	/// Changes the day and times of the row found by TeacherTimeDtl_ID, with the same non-null rule
	/// for the time strings. The link to the parent period is not sent, so it stays unchanged.
	/// </summary>
	public static void UpdateEdu_TeacherTimeDtl(Edu_TeacherTimeDtl detail)
	{
		SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand cmd = new SqlCommand("UpdateEdu_TeacherTimeDtl", con);
		cmd.CommandType = CommandType.StoredProcedure;

		cmd.Parameters.AddWithValue("@TeacherTimeDtl_ID",detail.TeacherTimeDtl_ID);
		cmd.Parameters.AddWithValue("@TeacherTimeDtl_Day",detail.TeacherTimeDtl_Day);
		cmd.Parameters.AddWithValue("@TeacherTimeDtl_BeginTime",detail.TeacherTimeDtl_BeginTime);
		cmd.Parameters.AddWithValue("@TeacherTimeDtl_EndTime",detail.TeacherTimeDtl_EndTime);
	
		con.Open();
        cmd.ExecuteNonQuery();
		con.Close();
	}

}
}
