/*
 * Stores and reports customer attendance at branches through stored procedures. Each method opens
 * its own connection from "DefaultConnection" and closes it before returning. Insert, update and
 * delete each work on one record by Attendance_ID, and the new ID is taken from the insert
 * procedure's RETURN value. SelectAllAppAttendance lists the records for one branch and customer,
 * optionally narrowed by date and kind. The two report methods call the same report procedure with
 * the same optional filters: one maps each row into App_Attendance objects, including duration and
 * names, and the other returns the rows as a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
 
		
	namespace QuameTia
{
		#region DALProperty		
	/// <summary>
	/// Branch, customer, date and kind are the stored fields besides the ID. Duration, duration
	/// text and the customer and branch name fields only carry report columns and are never sent on
	/// insert or update.
	/// </summary>
	public class App_Attendance
		{
			public long Attendance_ID { get; set; }
			public long Attendance_Branch_Ref { get; set; }
			public long Attendance_Customer_Ref { get; set; }
			public DateTime Attendance_Date { get; set; }
			/// <summary>
			/// A byte, so Convert.ToByte in the list reader throws OverflowException if the column
			/// holds a value outside 0 to 255.
			/// </summary>
			public byte Attendance_Kind { get; set; }
			/// <summary>
			/// Filled only by SelectAllApp_AttendanceReport. As an int it reads 0 both when the
			/// column is NULL and when the duration really is zero.
			/// </summary>
			public int Attendance_Duration { get; set; }
			public String Attendance_DurationText { get; set; }
			public String Customer_FName { get; set; }
			public String Customer_LName { get; set; }
			public String Customer_NCode { get; set; }
			public String Branch_Name { get; set; }
			public String Branch_LName { get; set; }
		#endregion	
				
		#region DALFunction

			/// <summary>
			/// Sends the four stored columns and writes the procedure's RETURN value into
			/// attendance.Attendance_ID. Duration and the name fields on the object are ignored.
			/// </summary>
			public static void InsertApp_Attendance(ref App_Attendance attendance)
				{
					SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);							
					SqlCommand cmd = new SqlCommand("InsertApp_Attendance", con);
					cmd.CommandType = System.Data.CommandType.StoredProcedure; 

					cmd.Parameters.AddWithValue("@Attendance_Branch_Ref", attendance.Attendance_Branch_Ref);
					cmd.Parameters.AddWithValue("@Attendance_Customer_Ref", attendance.Attendance_Customer_Ref);
					cmd.Parameters.AddWithValue("@Attendance_Date", attendance.Attendance_Date);
					cmd.Parameters.AddWithValue("@Attendance_Kind", attendance.Attendance_Kind);

						// Declared as BigInt to match the long Attendance_ID. It is read only
						// after ExecuteNonQuery, because the return value is set only once the
						// procedure completes.
						SqlParameter param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
						param.Direction = ParameterDirection.ReturnValue;
						cmd.Parameters.Add(param);
				
					con.Open() ;

					cmd.ExecuteNonQuery();
					attendance.Attendance_ID = Convert.ToInt64(param.Value);

						con.Close();
				}		
			
			/// <summary>
			/// Rewrites branch, customer, date and kind for the given Attendance_ID. Each of the
			/// four is sent whatever it holds, so the object needs all current values, not just the
			/// changed one.
			/// </summary>
			public static void UpdateApp_Attendance(App_Attendance attendance)
				{
					SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);							
					SqlCommand cmd = new SqlCommand("UpdateApp_Attendance", con);
					cmd.CommandType = System.Data.CommandType.StoredProcedure; 

					cmd.Parameters.AddWithValue("@Attendance_ID", attendance.Attendance_ID);
					cmd.Parameters.AddWithValue("@Attendance_Branch_Ref", attendance.Attendance_Branch_Ref);
					cmd.Parameters.AddWithValue("@Attendance_Customer_Ref", attendance.Attendance_Customer_Ref);
					cmd.Parameters.AddWithValue("@Attendance_Date", attendance.Attendance_Date);
					cmd.Parameters.AddWithValue("@Attendance_Kind", attendance.Attendance_Kind);

				con.Open() ;
				
				cmd.ExecuteNonQuery();

					con.Close();
				}
			/// <summary>
			/// Returns the row count from ExecuteNonQuery, which is -1 if the procedure sets
			/// NOCOUNT on.
			/// </summary>
			public static int DeleteApp_Attendance(long Attendance_ID)
			{				
				SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);							
				SqlCommand cmd = new SqlCommand("DeleteApp_Attendance", con);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;

					cmd.Parameters.AddWithValue("@Attendance_ID", Attendance_ID);

				con.Open() ;
				
				Int32 RowEffected = cmd.ExecuteNonQuery();

				con.Close() ;

				return RowEffected;			
			}

			public static List<App_Attendance> SelectAllAppAttendance(long Attendance_Branch_Ref, long Attendance_Customer_Ref, DateTime? Attendance_Date = null,System.Byte? Attendance_Kind = null)
				{
					List<App_Attendance> List = new List<App_Attendance>();

				// create connection				
				SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                SqlCommand cmd = new SqlCommand("SelectAllAppAttendance", con);

				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				
					cmd.Parameters.AddWithValue("@Attendance_Branch_Ref", Attendance_Branch_Ref);
					cmd.Parameters.AddWithValue("@Attendance_Customer_Ref", Attendance_Customer_Ref);
					if(Attendance_Date != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_Date", Attendance_Date);
					}
					if(Attendance_Kind != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_Kind", Attendance_Kind);
					}
		
												
				con.Open();
				// execute sqlcommand and fill sqlreader

					SqlDataReader reader = cmd.ExecuteReader();

					// while sqldatareader can read
					while (reader.Read())
					{
						// define object of output parameters
						App_Attendance attendance = new App_Attendance();

					// Only the five stored columns are read here, so the duration and name fields
					// stay null or 0 in this list, unlike in the report method.
					if(reader["Attendance_Kind"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_Kind = Convert.ToByte(reader["Attendance_Kind"]);
						}
					if(reader["Attendance_Date"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_Date = Convert.ToDateTime(reader["Attendance_Date"]);
						}
					if(reader["Attendance_ID"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_ID = Convert.ToInt64(reader["Attendance_ID"]);
						}
					if(reader["Attendance_Branch_Ref"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_Branch_Ref = Convert.ToInt64(reader["Attendance_Branch_Ref"]);
						}
					if(reader["Attendance_Customer_Ref"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_Customer_Ref = Convert.ToInt64(reader["Attendance_Customer_Ref"]);
						}
						

						// add object of selected output parameters in output list
						List.Add(attendance);
					}

					// The reader is closed before the connection, because a connection with an
					// open reader cannot run another command.
					reader.Close();

				
				// close connection
				con.Close();

				// return object
				return List;			
				}

			public static List<App_Attendance> SelectAllApp_AttendanceReport(long Branch_Company_Ref, long? Attendance_Branch_Ref = null, long? Attendance_Customer_Ref = null, DateTime? Attendance_BeginDate = null, DateTime? Attendance_EndDate = null)
				{
					List<App_Attendance> List = new List<App_Attendance>();

				// create connection				
				SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                SqlCommand cmd = new SqlCommand("SelectAllApp_AttendanceReport", con);

				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				
					cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
					if(Attendance_Branch_Ref != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_Branch_Ref", Attendance_Branch_Ref);
					}
					if(Attendance_Customer_Ref != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_Customer_Ref", Attendance_Customer_Ref);
					}
					if(Attendance_BeginDate != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_BeginDate", Attendance_BeginDate);
					}
					if(Attendance_EndDate != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_EndDate", Attendance_EndDate);
					}
		
												
				con.Open();
				// execute sqlcommand and fill sqlreader

					SqlDataReader reader = cmd.ExecuteReader();

					// while sqldatareader can read
					while (reader.Read())
					{
						// define object of output parameters
						App_Attendance attendance = new App_Attendance();

					// Attendance_ID and Attendance_Kind are not read in this loop, so every report
					// object has an Attendance_ID of 0 and an Attendance_Kind of 0.
					if(reader["Attendance_Date"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_Date = Convert.ToDateTime(reader["Attendance_Date"]);
						}
					if(reader["Attendance_Duration"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_Duration = Convert.ToInt32(reader["Attendance_Duration"]);
						}
					if(reader["Attendance_Branch_Ref"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_Branch_Ref = Convert.ToInt64(reader["Attendance_Branch_Ref"]);
						}
					if(reader["Attendance_Customer_Ref"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_Customer_Ref = Convert.ToInt64(reader["Attendance_Customer_Ref"]);
						}
					// The text is taken as the procedure delivers it; this class does not derive
					// it from Attendance_Duration.
					if(reader["Attendance_DurationText"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Attendance_DurationText = Convert.ToString(reader["Attendance_DurationText"]);
						}
					if(reader["Branch_Name"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Branch_Name = Convert.ToString(reader["Branch_Name"]);
						}
					if(reader["Branch_LName"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Branch_LName = Convert.ToString(reader["Branch_LName"]);
						}
					if(reader["Customer_FName"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Customer_FName = Convert.ToString(reader["Customer_FName"]);
						}
					if(reader["Customer_LName"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Customer_LName = Convert.ToString(reader["Customer_LName"]);
						}
					if(reader["Customer_NCode"] != DBNull.Value)
						{
							// convert sqldatareader column to object of output parameter
							attendance.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
						}
						

						// add object of selected output parameters in output list
						List.Add(attendance);
					}

					reader.Close();

				
				// close connection
				con.Close();

				// return object
				return List;			
				}

				/// <summary>
				/// Uses the same procedure and the same optional filters as
				/// SelectAllApp_AttendanceReport, but the rows are not mapped. The DataTable, named
				/// after the procedure, receives whatever columns the procedure returns, with their
				/// own names and types, instead of the fixed set of properties the typed list
				/// copies.
				/// </summary>
				public static DataTable SelectAllApp_AttendanceReportDT(long Branch_Company_Ref, long? Attendance_Branch_Ref = null, long? Attendance_Customer_Ref = null, DateTime? Attendance_BeginDate = null, DateTime? Attendance_EndDate = null)
				{
					// define datatable result
					DataTable Table = new DataTable("SelectAllApp_AttendanceReport");

				// create connection				
				SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                SqlCommand cmd = new SqlCommand("SelectAllApp_AttendanceReport", con);

				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				
					cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
					if(Attendance_Branch_Ref != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_Branch_Ref", Attendance_Branch_Ref);
					}
					if(Attendance_Customer_Ref != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_Customer_Ref", Attendance_Customer_Ref);
					}
					if(Attendance_BeginDate != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_BeginDate", Attendance_BeginDate);
					}
					if(Attendance_EndDate != null)
					{
						cmd.Parameters.AddWithValue("@Attendance_EndDate", Attendance_EndDate);
					}
		
												
				// create sqldataadpater object and fill datatable
					SqlDataAdapter Adapter = new SqlDataAdapter(cmd);
					// Because the connection is opened before Fill, the adapter leaves it open
					// afterwards, and the explicit Close below releases it. If the connection were
					// closed, Fill would open and close it on its own.
					con.Open();
					// A result with no rows leaves Table without rows; the method still returns
					// the table, not null.
					Adapter.Fill(Table);
				
				// close connection 
				con.Close();

				// return object
				return Table;
				}	
				
		#endregion					
}}
