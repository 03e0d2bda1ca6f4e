/*
 * Reads online class room membership data through two stored procedures on the DefaultConnection
 * database. SelectAllSkyClassRoomUsers maps each row of its procedure into a typed
 * SkyClassRoomUsers object, copying each non-NULL column into the property of the same name.
 * SelectAllClassRoomUsersDT runs SelectAllClassRoomUsers with up to five optional filters and
 * returns the raw rows in a DataTable whose columns come from the result set. Both methods open a
 * new connection per call and share no state.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
public class SkyClassRoomUsers
{

	/// <summary>
	/// Property names must match result column names letter for letter, including the ShyUser_ and
	/// SkyUser_ prefixes as spelled here. The mapping looks columns up by these names, so renaming
	/// either side without the other makes the lookup throw.
	/// </summary>
	public System.Int32 ShyUser_Gender { get; set; }
	public System.Int32 ShyUser_Status { get; set; }
	/// <summary>
	/// Nullable ints and dates stay null when their column is NULL. Non-nullable ones such as
	/// ShyUser_Gender or SkyUser_Create_Time keep 0 or DateTime.MinValue instead.
	/// </summary>
	public System.Int32? ShyUser_Time_Limit { get; set; }
	public System.Int32? SkyUser_Time_Usage { get; set; }
	public System.Int32? SkyUser_Time_Total { get; set; }
	public System.Int32 OnlineClass_Status { get; set; }
	public System.Int32 OnlineClass_MaxUsers { get; set; }
	public System.Int32? OnlineClass_SessionDuration { get; set; }
	public System.Int32? OnlineClass_TimeLimit { get; set; }
	public System.DateTime? SkyUser_Expiry_Date { get; set; }
	public System.DateTime SkyUser_Create_Time { get; set; }
	public System.DateTime? SkyUser_Update_Time { get; set; }
	public System.DateTime OnlineClass_CreateTime { get; set; }
	public System.Boolean ShyUser_Is_Public { get; set; }
	public System.Boolean OnlineClass_GuestLogin { get; set; }
	public System.Boolean OnlineClass_OpLoginFirst { get; set; }
	public System.Int64 SkyUser_ID { get; set; }
	public System.Int64 SkyUser_Customer_Ref { get; set; }
	public System.Int64 SkyUser_User_ID { get; set; }
	public System.Int64 OnlineClassUser_ID { get; set; }
	public System.Int64 OnlineClassUser_SkyUser_Ref { get; set; }
	public System.Int64 OnlineClassUser_OnlineClass_Ref { get; set; }
	public System.Int64 OnlineClass_ID { get; set; }
	public System.Int64 OnlineClass_Class_Ref { get; set; }
	public System.Int64 OnlineClass_SkyRoom_ID { get; set; }
	public System.String SkyUser_Username { get; set; }
	public System.String ShyUser_NickName { get; set; }
	public System.String ShyUser_FName { get; set; }
	public System.String ShyUser_LName { get; set; }
	public System.String ShyUser_Email { get; set; }
	public System.String SkyUser_Password { get; set; }
	public System.String SkyUser_SkyCustomerNo { get; set; }
	public System.String OnlineClass_Title { get; set; }
	public System.String OnlineClass_Name { get; set; }
	public System.String OnlineClass_Url { get; set; }
	public System.String OnlineClass_Description { get; set; }
	public System.String Student_Code { get; set; }
	/// <summary>
	/// Declared and read last, but mapping is by column name, so its position in either list does
	/// not matter.
	/// </summary>
	public System.Int32 OnlineClassUser_Access { get; set; }


	public static List<SkyClassRoomUsers> SelectAllSkyClassRoomUsers(System.Int64? OnlineClass_ID = null)
	{
		List<SkyClassRoomUsers> returnValue = new List<SkyClassRoomUsers>();
		// The connection string is read from configuration on each call; a missing
		// DefaultConnection entry makes this line throw.
		SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand myCommand = new SqlCommand("SelectAllSkyClassRoomUsers", myConnection);
		myCommand.CommandType = CommandType.StoredProcedure;

		myCommand.Parameters.AddWithValue("@OnlineClass_ID", OnlineClass_ID);

		// Opened before ExecuteReader, which needs an open connection; the reader and connection
		// are closed after the loop.
		myConnection.Open();
		SqlDataReader myReader = myCommand.ExecuteReader();
		while (myReader.Read())
		{
			SkyClassRoomUsers returnItem = new SkyClassRoomUsers();

			// Each lookup by name throws IndexOutOfRangeException if the procedure does not return
			// that column; the DBNull test covers only NULL values.
			if (myReader["ShyUser_Gender"] != DBNull.Value)
				returnItem.ShyUser_Gender = Convert.ToInt32(myReader["ShyUser_Gender"]);
			if (myReader["ShyUser_Status"] != DBNull.Value)
				returnItem.ShyUser_Status = Convert.ToInt32(myReader["ShyUser_Status"]);
			if (myReader["ShyUser_Time_Limit"] != DBNull.Value)
				returnItem.ShyUser_Time_Limit = Convert.ToInt32(myReader["ShyUser_Time_Limit"]);
			if (myReader["SkyUser_Time_Usage"] != DBNull.Value)
				returnItem.SkyUser_Time_Usage = Convert.ToInt32(myReader["SkyUser_Time_Usage"]);
			if (myReader["SkyUser_Time_Total"] != DBNull.Value)
				returnItem.SkyUser_Time_Total = Convert.ToInt32(myReader["SkyUser_Time_Total"]);
			if (myReader["OnlineClass_Status"] != DBNull.Value)
				returnItem.OnlineClass_Status = Convert.ToInt32(myReader["OnlineClass_Status"]);
			if (myReader["OnlineClass_MaxUsers"] != DBNull.Value)
				returnItem.OnlineClass_MaxUsers = Convert.ToInt32(myReader["OnlineClass_MaxUsers"]);
			if (myReader["OnlineClass_SessionDuration"] != DBNull.Value)
				returnItem.OnlineClass_SessionDuration = Convert.ToInt32(myReader["OnlineClass_SessionDuration"]);
			if (myReader["OnlineClass_TimeLimit"] != DBNull.Value)
				returnItem.OnlineClass_TimeLimit = Convert.ToInt32(myReader["OnlineClass_TimeLimit"]);
			if (myReader["SkyUser_Expiry_Date"] != DBNull.Value)
				returnItem.SkyUser_Expiry_Date = Convert.ToDateTime(myReader["SkyUser_Expiry_Date"]);
			if (myReader["SkyUser_Create_Time"] != DBNull.Value)
				returnItem.SkyUser_Create_Time = Convert.ToDateTime(myReader["SkyUser_Create_Time"]);
			if (myReader["SkyUser_Update_Time"] != DBNull.Value)
				returnItem.SkyUser_Update_Time = Convert.ToDateTime(myReader["SkyUser_Update_Time"]);
			if (myReader["OnlineClass_CreateTime"] != DBNull.Value)
				returnItem.OnlineClass_CreateTime = Convert.ToDateTime(myReader["OnlineClass_CreateTime"]);
			if (myReader["ShyUser_Is_Public"] != DBNull.Value)
				returnItem.ShyUser_Is_Public = Convert.ToBoolean(myReader["ShyUser_Is_Public"]);
			if (myReader["OnlineClass_GuestLogin"] != DBNull.Value)
				returnItem.OnlineClass_GuestLogin = Convert.ToBoolean(myReader["OnlineClass_GuestLogin"]);
			if (myReader["OnlineClass_OpLoginFirst"] != DBNull.Value)
				returnItem.OnlineClass_OpLoginFirst = Convert.ToBoolean(myReader["OnlineClass_OpLoginFirst"]);
			if (myReader["SkyUser_ID"] != DBNull.Value)
				returnItem.SkyUser_ID = Convert.ToInt64(myReader["SkyUser_ID"]);
			if (myReader["SkyUser_Customer_Ref"] != DBNull.Value)
				returnItem.SkyUser_Customer_Ref = Convert.ToInt64(myReader["SkyUser_Customer_Ref"]);
			if (myReader["SkyUser_User_ID"] != DBNull.Value)
				returnItem.SkyUser_User_ID = Convert.ToInt64(myReader["SkyUser_User_ID"]);
			if (myReader["OnlineClassUser_ID"] != DBNull.Value)
				returnItem.OnlineClassUser_ID = Convert.ToInt64(myReader["OnlineClassUser_ID"]);
			if (myReader["OnlineClassUser_SkyUser_Ref"] != DBNull.Value)
				returnItem.OnlineClassUser_SkyUser_Ref = Convert.ToInt64(myReader["OnlineClassUser_SkyUser_Ref"]);
			if (myReader["OnlineClassUser_OnlineClass_Ref"] != DBNull.Value)
				returnItem.OnlineClassUser_OnlineClass_Ref = Convert.ToInt64(myReader["OnlineClassUser_OnlineClass_Ref"]);
			if (myReader["OnlineClass_ID"] != DBNull.Value)
				returnItem.OnlineClass_ID = Convert.ToInt64(myReader["OnlineClass_ID"]);
			if (myReader["OnlineClass_Class_Ref"] != DBNull.Value)
				returnItem.OnlineClass_Class_Ref = Convert.ToInt64(myReader["OnlineClass_Class_Ref"]);
			if (myReader["OnlineClass_SkyRoom_ID"] != DBNull.Value)
				returnItem.OnlineClass_SkyRoom_ID = Convert.ToInt64(myReader["OnlineClass_SkyRoom_ID"]);
			if (myReader["SkyUser_Username"] != DBNull.Value)
				returnItem.SkyUser_Username = Convert.ToString(myReader["SkyUser_Username"]);
			if (myReader["ShyUser_NickName"] != DBNull.Value)
				returnItem.ShyUser_NickName = Convert.ToString(myReader["ShyUser_NickName"]);
			if (myReader["ShyUser_FName"] != DBNull.Value)
				returnItem.ShyUser_FName = Convert.ToString(myReader["ShyUser_FName"]);
			if (myReader["ShyUser_LName"] != DBNull.Value)
				returnItem.ShyUser_LName = Convert.ToString(myReader["ShyUser_LName"]);
			if (myReader["ShyUser_Email"] != DBNull.Value)
				returnItem.ShyUser_Email = Convert.ToString(myReader["ShyUser_Email"]);
			if (myReader["SkyUser_Password"] != DBNull.Value)
				returnItem.SkyUser_Password = Convert.ToString(myReader["SkyUser_Password"]);
			if (myReader["OnlineClass_Title"] != DBNull.Value)
				returnItem.OnlineClass_Title = Convert.ToString(myReader["OnlineClass_Title"]);
			if (myReader["OnlineClass_Name"] != DBNull.Value)
				returnItem.OnlineClass_Name = Convert.ToString(myReader["OnlineClass_Name"]);
			if (myReader["OnlineClass_Url"] != DBNull.Value)
				returnItem.OnlineClass_Url = Convert.ToString(myReader["OnlineClass_Url"]);
			if (myReader["OnlineClass_Description"] != DBNull.Value)
				returnItem.OnlineClass_Description = Convert.ToString(myReader["OnlineClass_Description"]);
			if (myReader["Student_Code"] != DBNull.Value)
				returnItem.Student_Code = Convert.ToString(myReader["Student_Code"]);
			// Read as Int32, so a stored value outside the int range makes Convert.ToInt32 throw
			// OverflowException.
			if (myReader["OnlineClassUser_Access"] != DBNull.Value)
				returnItem.OnlineClassUser_Access = Convert.ToInt32(myReader["OnlineClassUser_Access"]);

			// Added only after every column converts, so a failed conversion aborts the whole call
			// with no partial list.
			returnValue.Add(returnItem);
		}
		myReader.Close();
		myConnection.Close();


		return returnValue;
	}

	public static DataTable SelectAllClassRoomUsersDT(System.Int64? OnlineClass_ID = null, System.Int64? SkyUser_Customer_Ref = null, System.Int64? OnlineClass_Class_Ref = null, System.Int64? OnlineClass_SkyRoom_ID = null, System.Int64? SkyUser_User_ID = null)
	{
		// The table name is fixed; Fill creates its columns and their types from the result set
		// schema.
		DataTable dataTable = new DataTable("SelectAllClassRoomUsers");
		SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
		SqlCommand myCommand = new SqlCommand("SelectAllClassRoomUsers", myConnection);
		myCommand.CommandType = CommandType.StoredProcedure;

		if (OnlineClass_ID.HasValue)
			myCommand.Parameters.AddWithValue("@OnlineClass_ID", OnlineClass_ID);
		if (SkyUser_Customer_Ref.HasValue)
			myCommand.Parameters.AddWithValue("@SkyUser_Customer_Ref", SkyUser_Customer_Ref);
		if (OnlineClass_Class_Ref.HasValue)
			myCommand.Parameters.AddWithValue("@OnlineClass_Class_Ref", OnlineClass_Class_Ref);
		if (OnlineClass_SkyRoom_ID.HasValue)
			myCommand.Parameters.AddWithValue("@OnlineClass_SkyRoom_ID", OnlineClass_SkyRoom_ID);
		if (SkyUser_User_ID.HasValue)
			myCommand.Parameters.AddWithValue("@SkyUser_User_ID", SkyUser_User_ID);

		// The adapter uses myCommand, with its filters already attached, as its select command.
		SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand);

		// Fill would open and close a closed connection by itself. Because the connection is
		// opened here first, Fill leaves it open, and the explicit Close below is what releases
		// it.
		myConnection.Open();
		myAdapter.Fill(dataTable);
		myConnection.Close();

		// An empty result still gives a table with the result columns and zero rows, so callers
		// can check Rows.Count rather than null.
		return dataTable;
	}

}
}
