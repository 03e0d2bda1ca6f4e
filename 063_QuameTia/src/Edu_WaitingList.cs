/*
 * Persists waiting-list entries through SQL Server stored procedures, with one instance of the
 * class carrying one entry's columns between callers and the database. Every static method opens
 * its own connection from the "DefaultConnection" connection string, runs the single procedure
 * named after the method, and closes the connection, so no connection or transaction is shared
 * between calls. Insert writes the new key back into the passed object, and the two select methods
 * build fresh instances from reader rows. The narrower writes (Cancel, Registered, Ok and the
 * registration link) touch an entry already identified by WaitingList_ID.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Data.SqlClient;


namespace QuameTia
{
	/// <summary>
	/// Data holder whose field defaults matter: a new instance has ID 0, zero amounts and counts,
	/// DateTime.MinValue dates, false flags, and null for the description and the two nullable
	/// references. The select methods leave these defaults in place for any column that comes back
	/// as DBNull.
	/// </summary>
	public class Edu_WaitingList
	{
		public Edu_WaitingList()
		{
		}


		#region clsMembers
		/// <summary>
		/// Key assigned by the database; Insert fills it from the procedure's return value, and
		/// every other write uses it to choose the row.
		/// </summary>
		long waitingList_ID;

		public long WaitingList_ID
		{
			get { return waitingList_ID; }
			set { waitingList_ID = value; }
		}

		long waitingList_Course_Ref;

		public long WaitingList_Course_Ref
		{
			get { return waitingList_Course_Ref; }
			set { waitingList_Course_Ref = value; }
		}

		/// <summary>
		/// Nullable because an entry may name no class type; a null here is sent to the
		/// procedures as DBNull.Value.
		/// </summary>
		long? waitingList_ClassType_Ref;

		public long? WaitingList_ClassType_Ref
		{
			get { return waitingList_ClassType_Ref; }
			set { waitingList_ClassType_Ref = value; }
		}

		long waitingList_Student_Ref;

		public long WaitingList_Student_Ref
		{
			get { return waitingList_Student_Ref; }
			set { waitingList_Student_Ref = value; }
		}

		long waitingList_Branch_Ref;

		public long WaitingList_Branch_Ref
		{
			get { return waitingList_Branch_Ref; }
			set { waitingList_Branch_Ref = value; }
		}

		long waitingList_Department_Ref;

		public long WaitingList_Department_Ref
		{
			get { return waitingList_Department_Ref; }
			set { waitingList_Department_Ref = value; }
		}

		long waitingList_Term_Ref;

		public long WaitingList_Term_Ref
		{
			get { return waitingList_Term_Ref; }
			set { waitingList_Term_Ref = value; }
		}

		/// <summary>
		/// Nullable like the class type reference: Insert sends null as DBNull.Value, and the
		/// select methods leave it null when the column is DBNull. UpdateEdu_WaitingList does not
		/// pass it.
		/// </summary>
		long? waitingList_Registration_Ref;

		public long? WaitingList_Registration_Ref
		{
			get { return waitingList_Registration_Ref; }
			set { waitingList_Registration_Ref = value; }
		}

		DateTime waitingList_RegDate;

		public DateTime WaitingList_RegDate
		{
			get { return waitingList_RegDate; }
			set { waitingList_RegDate = value; }
		}
	
		string waitingList_Description;

		public string WaitingList_Description
		{
			get { return waitingList_Description; }
			set { waitingList_Description = value; }
		}

		bool waitingList_Registered;

		public bool WaitingList_Registered
		{
			get { return waitingList_Registered; }
			set { waitingList_Registered = value; }
		}

		decimal waitingList_Salary;
		public decimal WaitingList_Salary
		{
			get { return waitingList_Salary; }
			set { waitingList_Salary = value; }
		}

		decimal waitingList_SessionSalary;

		public decimal WaitingList_SessionSalary
		{
			get { return waitingList_SessionSalary; }
			set { waitingList_SessionSalary = value; }
		}

		int waitingList_SessionCount;

		public int WaitingList_SessionCount
		{
			get { return waitingList_SessionCount; }
			set { waitingList_SessionCount = value; }
		}

		DateTime waitingList_Date;

		public DateTime WaitingList_Date
		{
			get { return waitingList_Date; }
			set { waitingList_Date = value; }
		}

		/// <summary>
		/// Held as a byte, so a stored value outside 0 to 255 makes Convert.ToByte in the select
		/// methods throw OverflowException.
		/// </summary>
		byte waitingList_Referral;

		public byte WaitingList_Referral
		{
			get { return waitingList_Referral; }
			set { waitingList_Referral = value; }
		}

		bool waitingList_Canceled;

		public bool WaitingList_Canceled
		{
			get { return waitingList_Canceled; }
			set { waitingList_Canceled = value; }
		}

		decimal waitingList_CancelWage;

		public decimal WaitingList_CancelWage
		{
			get { return waitingList_CancelWage; }
			set { waitingList_CancelWage = value; }
		}

		bool waitingList_Ok;

		public bool WaitingList_Ok
		{
			get { return waitingList_Ok; }
			set { waitingList_Ok = value; }
		}
		#endregion


		#region Methods
		//===================================== Delete
		public static int DeleteEdu_WaitingList(long WaitingList_ID)
		{
			// Removes the entry with the given key and returns the count from ExecuteNonQuery.
			// That count is 0 when no row matched, and can be -1 if the procedure turns row
			// counting off.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("DeleteEdu_WaitingList", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);

			dbconnection.Open();
			int RowAffected = dbcommand.ExecuteNonQuery();
			dbconnection.Close();

			return RowAffected;
		}

		//===================================== Insert
		public static void InsertEdu_WaitingList(ref Edu_WaitingList waitingList)
		{
			// Sends every column except the key, including Ok and the registration reference, then
			// reads the new key from the procedure's RETURN_VALUE into the passed instance. After
			// the call, the caller's object can go straight to UpdateEdu_WaitingList,
			// Cancel_WaitingList or the other ID-based methods.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("InsertEdu_WaitingList", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_Course_Ref", waitingList.WaitingList_Course_Ref);
			// A null ClassType or Registration reference is sent as DBNull.Value.
			dbcommand.Parameters.AddWithValue("@WaitingList_ClassType_Ref", (object)waitingList.WaitingList_ClassType_Ref ?? DBNull.Value);
			dbcommand.Parameters.AddWithValue("@WaitingList_Student_Ref", waitingList.WaitingList_Student_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_Branch_Ref", waitingList.WaitingList_Branch_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_Department_Ref", waitingList.WaitingList_Department_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_Term_Ref", waitingList.WaitingList_Term_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_RegDate", waitingList.WaitingList_RegDate);
			dbcommand.Parameters.AddWithValue("@WaitingList_Description", waitingList.WaitingList_Description);
			dbcommand.Parameters.AddWithValue("@WaitingList_Registered", waitingList.WaitingList_Registered);
			dbcommand.Parameters.AddWithValue("@WaitingList_Salary", waitingList.WaitingList_Salary);
			dbcommand.Parameters.AddWithValue("@WaitingList_SessionSalary", waitingList.WaitingList_SessionSalary);
			dbcommand.Parameters.AddWithValue("@WaitingList_SessionCount", waitingList.WaitingList_SessionCount);
			dbcommand.Parameters.AddWithValue("@WaitingList_Date", waitingList.WaitingList_Date);
			dbcommand.Parameters.AddWithValue("@WaitingList_Referral", waitingList.WaitingList_Referral);
			dbcommand.Parameters.AddWithValue("@WaitingList_Canceled", waitingList.WaitingList_Canceled);
			dbcommand.Parameters.AddWithValue("@WaitingList_CancelWage", waitingList.WaitingList_CancelWage);
			dbcommand.Parameters.AddWithValue("@WaitingList_Ok", waitingList.WaitingList_Ok);
			dbcommand.Parameters.AddWithValue("@WaitingList_Registration_Ref", (object)waitingList.WaitingList_Registration_Ref ?? DBNull.Value);

			// ParameterDirection.ReturnValue makes SqlClient fill this parameter with the
			// procedure's RETURN value, which is readable only once ExecuteNonQuery has finished.
			SqlParameter parameterID = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
			parameterID.Direction = ParameterDirection.ReturnValue;
			dbcommand.Parameters.Add(parameterID);

			dbconnection.Open();
			dbcommand.ExecuteNonQuery();
			// Example: if the procedure ends with RETURN 42, WaitingList_ID becomes 42.
			waitingList.WaitingList_ID = Convert.ToInt64(parameterID.Value);
			dbconnection.Close();

		}

		//===================================== Update
		public static void UpdateEdu_WaitingList(Edu_WaitingList waitingList)
		{
			// Rewrites the entry chosen by WaitingList_ID from the current property values.
			// Student, Branch, Ok and the registration reference are not among its parameters, so
			// this call does not pass them. The affected-row count is discarded, so the caller
			// cannot tell whether any row matched.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("UpdateEdu_WaitingList", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_ID", waitingList.WaitingList_ID);
			dbcommand.Parameters.AddWithValue("@WaitingList_Course_Ref", waitingList.WaitingList_Course_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_ClassType_Ref", (object)waitingList.WaitingList_ClassType_Ref ?? DBNull.Value);
			dbcommand.Parameters.AddWithValue("@WaitingList_Department_Ref", waitingList.WaitingList_Department_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_Term_Ref", waitingList.WaitingList_Term_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_RegDate", waitingList.WaitingList_RegDate);
			dbcommand.Parameters.AddWithValue("@WaitingList_Description", waitingList.WaitingList_Description);
			dbcommand.Parameters.AddWithValue("@WaitingList_Registered", waitingList.WaitingList_Registered);
			dbcommand.Parameters.AddWithValue("@WaitingList_Salary", waitingList.WaitingList_Salary);
			dbcommand.Parameters.AddWithValue("@WaitingList_SessionSalary", waitingList.WaitingList_SessionSalary);
			dbcommand.Parameters.AddWithValue("@WaitingList_SessionCount", waitingList.WaitingList_SessionCount);
			dbcommand.Parameters.AddWithValue("@WaitingList_Date", waitingList.WaitingList_Date);
			dbcommand.Parameters.AddWithValue("@WaitingList_Referral", waitingList.WaitingList_Referral);
			dbcommand.Parameters.AddWithValue("@WaitingList_Canceled", waitingList.WaitingList_Canceled);
			dbcommand.Parameters.AddWithValue("@WaitingList_CancelWage", waitingList.WaitingList_CancelWage);

			dbconnection.Open();
			dbcommand.ExecuteNonQuery();
			dbconnection.Close();

		}

		//===================================== Select By ID
		public static Edu_WaitingList SelectEdu_WaitingList(long WaitingList_ID)
		{
			// The instance is created before the query, so a key with no row still returns an
			// object rather than null, with WaitingList_ID 0 and every other field at its default.
			Edu_WaitingList waitingList = new Edu_WaitingList();
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("SelectEdu_WaitingList", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);

			dbconnection.Open();
			SqlDataReader dataReader = dbcommand.ExecuteReader();

			// Only the first row is read; any further rows from the procedure are ignored.
			if (dataReader.Read())
			{
			
				// Each column is read by name, so the result set must contain every one of them,
				// or the indexer throws IndexOutOfRangeException. A DBNull column is skipped and
				// its field keeps its default; for example, a null CancelWage stays 0m.
				if (dataReader["WaitingList_Canceled"] != DBNull.Value)
				{
					waitingList.WaitingList_Canceled = Convert.ToBoolean(dataReader["WaitingList_Canceled"]);
				}
				if (dataReader["WaitingList_Ok"] != DBNull.Value)
				{
					waitingList.WaitingList_Ok = Convert.ToBoolean(dataReader["WaitingList_Ok"]);
				}
				if (dataReader["WaitingList_Referral"] != DBNull.Value)
				{
					waitingList.WaitingList_Referral = Convert.ToByte(dataReader["WaitingList_Referral"]);
				}
				if (dataReader["WaitingList_RegDate"] != DBNull.Value)
				{
					waitingList.WaitingList_RegDate = Convert.ToDateTime(dataReader["WaitingList_RegDate"]);
				}
				if (dataReader["WaitingList_CancelWage"] != DBNull.Value)
				{
					waitingList.WaitingList_CancelWage = Convert.ToDecimal(dataReader["WaitingList_CancelWage"]);
				}
				if (dataReader["WaitingList_Salary"] != DBNull.Value)
				{
					waitingList.WaitingList_Salary = Convert.ToDecimal(dataReader["WaitingList_Salary"]);
				}
				if (dataReader["WaitingList_SessionSalary"] != DBNull.Value)
				{
					waitingList.WaitingList_SessionSalary = Convert.ToDecimal(dataReader["WaitingList_SessionSalary"]);
				}
				if (dataReader["WaitingList_SessionCount"] != DBNull.Value)
				{
					waitingList.WaitingList_SessionCount = Convert.ToInt32(dataReader["WaitingList_SessionCount"]);
				}
				if (dataReader["WaitingList_Registered"] != DBNull.Value)
				{
					waitingList.WaitingList_Registered = Convert.ToBoolean(dataReader["WaitingList_Registered"]);
				}

				if (dataReader["WaitingList_ID"] != DBNull.Value)
				{
					waitingList.WaitingList_ID = Convert.ToInt64(dataReader["WaitingList_ID"]);
				}
				if (dataReader["WaitingList_Course_Ref"] != DBNull.Value)
				{
					waitingList.WaitingList_Course_Ref = Convert.ToInt64(dataReader["WaitingList_Course_Ref"]);
				}
				if (dataReader["WaitingList_ClassType_Ref"] != DBNull.Value)
				{
					waitingList.WaitingList_ClassType_Ref = Convert.ToInt64(dataReader["WaitingList_ClassType_Ref"]);
				}
				if (dataReader["WaitingList_Student_Ref"] != DBNull.Value)
				{
					waitingList.WaitingList_Student_Ref = Convert.ToInt64(dataReader["WaitingList_Student_Ref"]);
				}
				if (dataReader["WaitingList_Branch_Ref"] != DBNull.Value)
				{
					waitingList.WaitingList_Branch_Ref = Convert.ToInt64(dataReader["WaitingList_Branch_Ref"]);
				}
				if (dataReader["WaitingList_Department_Ref"] != DBNull.Value)
				{
					waitingList.WaitingList_Department_Ref = Convert.ToInt64(dataReader["WaitingList_Department_Ref"]);
				}
				if (dataReader["WaitingList_Term_Ref"] != DBNull.Value)
				{
					waitingList.WaitingList_Term_Ref = Convert.ToInt64(dataReader["WaitingList_Term_Ref"]);
				}
				if (dataReader["WaitingList_Registration_Ref"] != DBNull.Value)
				{
					waitingList.WaitingList_Registration_Ref = Convert.ToInt64(dataReader["WaitingList_Registration_Ref"]);
				}
				if (dataReader["WaitingList_Date"] != DBNull.Value)
				{
					waitingList.WaitingList_Date = Convert.ToDateTime(dataReader["WaitingList_Date"]);
				}
				if (dataReader["WaitingList_Description"] != DBNull.Value)
				{
					waitingList.WaitingList_Description = Convert.ToString(dataReader["WaitingList_Description"]);
				}
			}

			dataReader.Close();
			dbconnection.Close();

			return waitingList;
		}


		//===================================== Cancel
		public static void Cancel_WaitingList(Edu_WaitingList waitingList)
		{
			// Sends only the key, the Canceled flag and CancelWage, so those must be set on the
			// instance first; its other properties are not used. Example: an entry loaded with
			// SelectEdu_WaitingList, with Canceled set to true and CancelWage to 50, writes just
			// those two values for its ID.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("Cancel_WaitingList", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_ID", waitingList.WaitingList_ID);
			dbcommand.Parameters.AddWithValue("@WaitingList_Canceled", waitingList.WaitingList_Canceled);
			dbcommand.Parameters.AddWithValue("@WaitingList_CancelWage", waitingList.WaitingList_CancelWage);

			dbconnection.Open();
			dbcommand.ExecuteNonQuery();
			dbconnection.Close();

		}


		//===================================== ExistsWaitingList
		public static bool ExistsWaitingList(long WaitingList_Student_Ref, long WaitingList_Course_Ref, long WaitingList_Branch_Ref, 
			long? WaitingList_Department_Ref = null, long? WaitingList_Term_Ref = null, long? WaitingList_ClassType_Ref = null)
		{
			// Starts false, so a procedure that returns no row counts as no matching entry.
			bool result = false;

			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("ExistsWaitingList", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);

			// The three optional filters are added only when given, so the procedure receives just
			// the parameters the caller supplied, and each omitted one needs a default in the
			// procedure for SQL Server to accept the call. Example: ExistsWaitingList(5, 7, 2)
			// sends three parameters, while adding WaitingList_Term_Ref: 9 sends four.
			if (WaitingList_Department_Ref != null) dbcommand.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
			if (WaitingList_Term_Ref != null) dbcommand.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
			if (WaitingList_ClassType_Ref != null) dbcommand.Parameters.AddWithValue("@WaitingList_ClassType_Ref", WaitingList_ClassType_Ref);

			dbconnection.Open();
			SqlDataReader dataReader = dbcommand.ExecuteReader();

			if (dataReader.Read())
			{
				// Only the first column of the first row is used. Convert.ToBoolean maps a bit or
				// number of 1 to true and 0 to false, and throws InvalidCastException on DBNull.
				result = Convert.ToBoolean(dataReader[0]);
			}

			dataReader.Close();
			dbconnection.Close();

			return result;
		}



		//===================================== UpdateEdu_WaitingList_Registered
		public static void UpdateEdu_WaitingList_Registered(long WaitingList_ID, bool WaitingList_Registered)
		{
			// Changes only the Registered flag of one entry and returns nothing.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("UpdateEdu_WaitingList_Registered", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);
			dbcommand.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);

			dbconnection.Open();
			dbcommand.ExecuteNonQuery();
			dbconnection.Close();

		}

		//===================================== UpdateEdu_WaitingList_Ok
		public static void UpdateEdu_WaitingList_Ok(long WaitingList_ID, bool WaitingList_Ok)
		{
			// Same pattern for the Ok flag, which UpdateEdu_WaitingList does not pass, so this
			// method is the way to change Ok after insert.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("UpdateEdu_WaitingList_Ok", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);
			dbcommand.Parameters.AddWithValue("@WaitingList_Ok", WaitingList_Ok);

			dbconnection.Open();
			dbcommand.ExecuteNonQuery();
			dbconnection.Close();

		}


		//===================================== UpdateWaitingListToRegistration
		public static int UpdateWaitingListToRegistration(long Registration_ID, long WaitingList_ID)
		{
			// Passes a registration ID together with the entry key to its own procedure. It
			// returns the affected-row count, which is 0 when nothing matched or -1 if row
			// counting is off.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("UpdateWaitingListToRegistration", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
			dbcommand.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);

			dbconnection.Open();
			int RowAffected = dbcommand.ExecuteNonQuery();
			dbconnection.Close();
			return RowAffected;
		}


		//===================================== Select
		public static List<Edu_WaitingList> SelectAllEdu_WaitingList(long WaitingList_Registration_Ref)
		{
			// Returns every row the procedure yields for the given registration reference, one new
			// instance per row in reader order. It returns an empty list, never null, when no row
			// matches.
			List<Edu_WaitingList> waitingList = new List<Edu_WaitingList>();
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("SelectAllEdu_WaitingList", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingList_Registration_Ref", WaitingList_Registration_Ref);

			dbconnection.Open();
			SqlDataReader dataReader = dbcommand.ExecuteReader();

			while (dataReader.Read())
			{
				Edu_WaitingList iWaitingList = new Edu_WaitingList();

				// Uses the same by-name, DBNull-skipping reads as SelectEdu_WaitingList. A DBNull
				// registration reference therefore stays null, while a DBNull Department_Ref stays
				// 0.
				if (dataReader["WaitingList_RegDate"] != DBNull.Value)
				{
					iWaitingList.WaitingList_RegDate = Convert.ToDateTime(dataReader["WaitingList_RegDate"]);
				}
				if (dataReader["WaitingList_Referral"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Referral = Convert.ToByte(dataReader["WaitingList_Referral"]);
				}
				if (dataReader["WaitingList_SessionCount"] != DBNull.Value)
				{
					iWaitingList.WaitingList_SessionCount = Convert.ToInt32(dataReader["WaitingList_SessionCount"]);
				}
				if (dataReader["WaitingList_CancelWage"] != DBNull.Value)
				{
					iWaitingList.WaitingList_CancelWage = Convert.ToDecimal(dataReader["WaitingList_CancelWage"]);
				}
				if (dataReader["WaitingList_Salary"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Salary = Convert.ToDecimal(dataReader["WaitingList_Salary"]);
				}
				if (dataReader["WaitingList_SessionSalary"] != DBNull.Value)
				{
					iWaitingList.WaitingList_SessionSalary = Convert.ToDecimal(dataReader["WaitingList_SessionSalary"]);
				}
				if (dataReader["WaitingList_Date"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Date = Convert.ToDateTime(dataReader["WaitingList_Date"]);
				}
				if (dataReader["WaitingList_Registered"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Registered = Convert.ToBoolean(dataReader["WaitingList_Registered"]);
				}
				if (dataReader["WaitingList_Canceled"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Canceled = Convert.ToBoolean(dataReader["WaitingList_Canceled"]);
				}
				if (dataReader["WaitingList_Ok"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Ok = Convert.ToBoolean(dataReader["WaitingList_Ok"]);
				}

				if (dataReader["WaitingList_ID"] != DBNull.Value)
				{
					iWaitingList.WaitingList_ID = Convert.ToInt64(dataReader["WaitingList_ID"]);
				}
				if (dataReader["WaitingList_Branch_Ref"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Branch_Ref = Convert.ToInt64(dataReader["WaitingList_Branch_Ref"]);
				}
				if (dataReader["WaitingList_Department_Ref"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Department_Ref = Convert.ToInt64(dataReader["WaitingList_Department_Ref"]);
				}
				if (dataReader["WaitingList_Term_Ref"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Term_Ref = Convert.ToInt64(dataReader["WaitingList_Term_Ref"]);
				}
				if (dataReader["WaitingList_Course_Ref"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Course_Ref = Convert.ToInt64(dataReader["WaitingList_Course_Ref"]);
				}
				if (dataReader["WaitingList_ClassType_Ref"] != DBNull.Value)
				{
					iWaitingList.WaitingList_ClassType_Ref = Convert.ToInt64(dataReader["WaitingList_ClassType_Ref"]);
				}
				if (dataReader["WaitingList_Student_Ref"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Student_Ref = Convert.ToInt64(dataReader["WaitingList_Student_Ref"]);
				}
				if (dataReader["WaitingList_Registration_Ref"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Registration_Ref = Convert.ToInt64(dataReader["WaitingList_Registration_Ref"]);
				}
				if (dataReader["WaitingList_Description"] != DBNull.Value)
				{
					iWaitingList.WaitingList_Description = Convert.ToString(dataReader["WaitingList_Description"]);
				}

				// Added only after all of its columns have been read, so each list element is
				// fully filled.
				waitingList.Add(iWaitingList);
			}

			dataReader.Close();
			dbconnection.Close();

			return waitingList;

		}
		#endregion
	}
}
