/*
 * Persists per-branch exam-setting rows through four SQL Server stored procedures, one per static
 * method, each opening its own connection from the DefaultConnection connection string and closing
 * it before returning. Objects of this class carry a row's values in both directions: Insert and
 * Update copy their properties into parameters, and SelectAll builds new objects from reader rows.
 * The methods share no state apart from that configuration entry, so they can be called in any
 * order, though Update and Delete need an ID that Insert or SelectAll has supplied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
	public class Por_FreeExamSetting
	{
		/// <summary>
		/// Stays 0 on a new object until InsertPor_FreeExamSetting copies the database-generated
		/// key into it, or SelectAll reads it from a row.
		/// </summary>
		public long FreeExamSetting_ID {get;set;}
		public long FreeExamSetting_Branch_Ref {get;set;}
		/// <summary>
		/// When the column is NULL, SelectAll leaves this at DateTime.MinValue, as it does for the
		/// end date.
		/// </summary>
		public DateTime FreeExamSetting_BeginDate {get;set;}
		public DateTime FreeExamSetting_EndDate {get;set;}
		public bool FreeExamSetting_ManualPayment {get;set;}
		public bool FreeExamSetting_FileUpload {get;set;}
		public bool FreeExamSetting_SendPicture {get;set;}
		public bool FreeExamSetting_PreventDebtor {get;set;}

	
		public Por_FreeExamSetting()
	    {
		}

	    /// <summary>
	    /// Returns ExecuteNonQuery's count of rows affected, so 0 means no row had this ID; ADO.NET
	    /// reports -1 instead when the procedure turns row counts off.
	    /// </summary>
	    public static int DeletePor_FreeExamSetting(long FreeExamSetting_ID){
			SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new SqlCommand("DeletePor_FreeExamSetting", con);
			cmd.CommandType=CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@FreeExamSetting_ID",FreeExamSetting_ID);
			con.Open();
			int result =cmd.ExecuteNonQuery();
			con.Close();
			return result;
		}
		
		/// <summary>
		/// Sends every field except the ID, then writes the procedure's RETURN value back into
		/// setting.FreeExamSetting_ID, so the caller's object holds the new key afterwards.
		/// </summary>
		public static void InsertPor_FreeExamSetting(ref Por_FreeExamSetting setting){
			SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new SqlCommand("InsertPor_FreeExamSetting", con);
			cmd.CommandType=CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@FreeExamSetting_Branch_Ref", setting.FreeExamSetting_Branch_Ref);
			cmd.Parameters.AddWithValue("@FreeExamSetting_BeginDate", setting.FreeExamSetting_BeginDate);
			cmd.Parameters.AddWithValue("@FreeExamSetting_EndDate", setting.FreeExamSetting_EndDate);
			cmd.Parameters.AddWithValue("@FreeExamSetting_ManualPayment", setting.FreeExamSetting_ManualPayment);
			cmd.Parameters.AddWithValue("@FreeExamSetting_FileUpload", setting.FreeExamSetting_FileUpload);
			cmd.Parameters.AddWithValue("@FreeExamSetting_SendPicture", setting.FreeExamSetting_SendPicture);
			cmd.Parameters.AddWithValue("@FreeExamSetting_PreventDebtor", setting.FreeExamSetting_PreventDebtor);
			// Declared as BigInt with ReturnValue direction so the procedure's RETURN value lands
			// in this parameter instead of in a result set.
			SqlParameter returnParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
			returnParam.Direction = ParameterDirection.ReturnValue;
			cmd.Parameters.Add(returnParam);
			con.Open();
			cmd.ExecuteNonQuery();
			// The return parameter is only filled once ExecuteNonQuery has run, so this read has
			// to stay after it.
			setting.FreeExamSetting_ID = Convert.ToInt64(returnParam.Value);
			con.Close();
		}
		
		/// <summary>
		/// Matches the row by ID; the branch reference is not among the parameters, so changing it
		/// on the object has no effect through this call.
		/// </summary>
		public static void UpdatePor_FreeExamSetting(Por_FreeExamSetting setting){
			SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new SqlCommand("UpdatePor_FreeExamSetting", con);
			cmd.CommandType=CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@FreeExamSetting_ID", setting.FreeExamSetting_ID);
			cmd.Parameters.AddWithValue("@FreeExamSetting_BeginDate", setting.FreeExamSetting_BeginDate);
			cmd.Parameters.AddWithValue("@FreeExamSetting_EndDate", setting.FreeExamSetting_EndDate);
			cmd.Parameters.AddWithValue("@FreeExamSetting_ManualPayment", setting.FreeExamSetting_ManualPayment);
			cmd.Parameters.AddWithValue("@FreeExamSetting_FileUpload", setting.FreeExamSetting_FileUpload);
			cmd.Parameters.AddWithValue("@FreeExamSetting_SendPicture", setting.FreeExamSetting_SendPicture);
			cmd.Parameters.AddWithValue("@FreeExamSetting_PreventDebtor", setting.FreeExamSetting_PreventDebtor);
			con.Open();
			cmd.ExecuteNonQuery();
			con.Close();
		}
		
		/// <summary>
		/// Returns one object per row the procedure yields for the given branch, and an empty list,
		/// not null, when it yields none.
		/// </summary>
		public static List<Por_FreeExamSetting> SelectAllPor_FreeExamSetting(long FreeExamSetting_Branch_Ref){
			List<Por_FreeExamSetting> result = new List<Por_FreeExamSetting>();
			SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new SqlCommand("SelectAllPor_FreeExamSetting", con);
			cmd.CommandType=CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@FreeExamSetting_Branch_Ref",FreeExamSetting_Branch_Ref);
			con.Open();
			SqlDataReader reader =cmd.ExecuteReader();
			while(reader.Read()){
				Por_FreeExamSetting item = new Por_FreeExamSetting();
				// Each NULL column is skipped, leaving the property at its default:
				// DateTime.MinValue for dates, false for the flags and 0 for the IDs.
				if(reader["FreeExamSetting_BeginDate"]!=DBNull.Value){
					item.FreeExamSetting_BeginDate=Convert.ToDateTime(reader["FreeExamSetting_BeginDate"]);
				}
				if(reader["FreeExamSetting_EndDate"]!=DBNull.Value){
					item.FreeExamSetting_EndDate=Convert.ToDateTime(reader["FreeExamSetting_EndDate"]);
				}
				if(reader["FreeExamSetting_ManualPayment"]!=DBNull.Value){
					item.FreeExamSetting_ManualPayment=Convert.ToBoolean(reader["FreeExamSetting_ManualPayment"]);
				}
				if(reader["FreeExamSetting_FileUpload"]!=DBNull.Value){
					item.FreeExamSetting_FileUpload=Convert.ToBoolean(reader["FreeExamSetting_FileUpload"]);
				}
				if(reader["FreeExamSetting_SendPicture"]!=DBNull.Value){
					item.FreeExamSetting_SendPicture=Convert.ToBoolean(reader["FreeExamSetting_SendPicture"]);
				}
				if(reader["FreeExamSetting_PreventDebtor"]!=DBNull.Value){
					item.FreeExamSetting_PreventDebtor=Convert.ToBoolean(reader["FreeExamSetting_PreventDebtor"]);
				}
				if(reader["FreeExamSetting_ID"]!=DBNull.Value){
					item.FreeExamSetting_ID=Convert.ToInt64(reader["FreeExamSetting_ID"]);
				}
				if(reader["FreeExamSetting_Branch_Ref"]!=DBNull.Value){
					item.FreeExamSetting_Branch_Ref=Convert.ToInt64(reader["FreeExamSetting_Branch_Ref"]);
				}
				result.Add(item);
			}
			// The reader is closed before the connection it reads from.
			reader.Close();
			con.Close();
			return result;
		}
	}
}
