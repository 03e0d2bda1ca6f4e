/*
 * Stores discounts attached to a waiting-list entry through stored procedures, with each method
 * opening and closing its own "DefaultConnection" connection. A discount points to its entry
 * through WaitingListDiscount_WaitingList_Ref. Insert writes the new key back into the passed
 * instance, and SelectAll lists the discounts of one entry. CanInsertEdu_WaitingListDiscount
 * returns the database's yes/no answer for a proposed discount, and Delete passes a discount key,
 * an entry reference, or both.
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
	/// Holds one discount row; a new instance has zero keys and value and a null description, and
	/// SelectAll keeps those defaults for DBNull columns.
	/// </summary>
	public class Edu_WaitingListDiscount
	{
		public Edu_WaitingListDiscount()
		{
		}

		#region clsMembers
		long waitingListDiscount_ID;

		public long WaitingListDiscount_ID
		{
			get { return waitingListDiscount_ID; }
			set { waitingListDiscount_ID = value; }
		}

		long waitingListDiscount_WaitingList_Ref;

		public long WaitingListDiscount_WaitingList_Ref
		{
			get { return waitingListDiscount_WaitingList_Ref; }
			set { waitingListDiscount_WaitingList_Ref = value; }
		}

		long waitingListDiscount_DiscountType_Ref;

		public long WaitingListDiscount_DiscountType_Ref
		{
			get { return waitingListDiscount_DiscountType_Ref; }
			set { waitingListDiscount_DiscountType_Ref = value; }
		}

		decimal waitingListDiscount_Value;

		public decimal WaitingListDiscount_Value
		{
			get { return waitingListDiscount_Value; }
			set { waitingListDiscount_Value = value; }
		}

		string waitingListDiscount_Desc;

		public string WaitingListDiscount_Desc
		{
			get { return waitingListDiscount_Desc; }
			set { waitingListDiscount_Desc = value; }
		}

		#endregion


		#region Methods
		//===================================== Delete

		public static int DeleteEdu_WaitingListDiscount(long? WaitingListDiscount_ID = null,
			long? WaitingListDiscount_WaitingList_Ref = null)
		{
			// Both arguments are optional, and both are always added as parameters whether or not
			// they were given. Returns the count from ExecuteNonQuery, which is 0 when nothing
			// matched.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("DeleteEdu_WaitingListDiscount", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_ID", WaitingListDiscount_ID);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_WaitingList_Ref", WaitingListDiscount_WaitingList_Ref);

			dbconnection.Open();
			int RowAffected = dbcommand.ExecuteNonQuery();
			dbconnection.Close();

			return RowAffected;
		}

		//===================================== Insert
		public static void InsertEdu_WaitingListDiscount(ref Edu_WaitingListDiscount discount)
		{
			// Sends the entry reference, discount type, value and description, then sets
			// WaitingListDiscount_ID on the passed instance from the procedure's RETURN_VALUE. For
			// example, RETURN 12 leaves the caller's object with ID 12.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("InsertEdu_WaitingListDiscount", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_WaitingList_Ref", discount.WaitingListDiscount_WaitingList_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_DiscountType_Ref", discount.WaitingListDiscount_DiscountType_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_Value", discount.WaitingListDiscount_Value);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_Desc", discount.WaitingListDiscount_Desc);

			SqlParameter parameterID = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
			parameterID.Direction = ParameterDirection.ReturnValue;
			dbcommand.Parameters.Add(parameterID);

			dbconnection.Open();
			dbcommand.ExecuteNonQuery();
			discount.WaitingListDiscount_ID = Convert.ToInt64(parameterID.Value);
			dbconnection.Close();
		}

		//===================================== Update
		public static void UpdateEdu_WaitingListDiscount(Edu_WaitingListDiscount discount)
		{
			// Chooses the row by WaitingListDiscount_ID and sends type, value and description. The
			// entry reference is not passed, and the affected-row count is discarded.
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("UpdateEdu_WaitingListDiscount", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_ID", discount.WaitingListDiscount_ID);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_DiscountType_Ref", discount.WaitingListDiscount_DiscountType_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_Value", discount.WaitingListDiscount_Value);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_Desc", discount.WaitingListDiscount_Desc);

			dbconnection.Open();
			dbcommand.ExecuteNonQuery();
			dbconnection.Close();

		}


		//===================================== Select
		public static List<Edu_WaitingListDiscount> SelectAllEdu_WaitingListDiscount(long WaitingListDiscount_WaitingList_Ref)
		{
			// Builds one instance per row, returning an empty list when the entry has no
			// discounts. Columns are read by name with DBNull ones skipped, so the result set must
			// include all five columns, or the indexer throws IndexOutOfRangeException.
			List<Edu_WaitingListDiscount> discount = new List<Edu_WaitingListDiscount>();
			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("SelectAllEdu_WaitingListDiscount", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_WaitingList_Ref", WaitingListDiscount_WaitingList_Ref);

			dbconnection.Open();
			SqlDataReader dataReader = dbcommand.ExecuteReader();

			while (dataReader.Read())
			{
				Edu_WaitingListDiscount iDiscount = new Edu_WaitingListDiscount();

				if (dataReader["WaitingListDiscount_Value"] != DBNull.Value)
				{
					iDiscount.WaitingListDiscount_Value = Convert.ToDecimal(dataReader["WaitingListDiscount_Value"]);
				}

				if (dataReader["WaitingListDiscount_ID"] != DBNull.Value)
				{
					iDiscount.WaitingListDiscount_ID = Convert.ToInt64(dataReader["WaitingListDiscount_ID"]);
				}
				if (dataReader["WaitingListDiscount_WaitingList_Ref"] != DBNull.Value)
				{
					iDiscount.WaitingListDiscount_WaitingList_Ref = Convert.ToInt64(dataReader["WaitingListDiscount_WaitingList_Ref"]);
				}
				if (dataReader["WaitingListDiscount_DiscountType_Ref"] != DBNull.Value)
				{
					iDiscount.WaitingListDiscount_DiscountType_Ref = Convert.ToInt64(dataReader["WaitingListDiscount_DiscountType_Ref"]);
				}
				if (dataReader["WaitingListDiscount_Desc"] != DBNull.Value)
				{
					iDiscount.WaitingListDiscount_Desc = Convert.ToString(dataReader["WaitingListDiscount_Desc"]);
				}

				discount.Add(iDiscount);
			}

			dataReader.Close();
			dbconnection.Close();

			return discount;

		}



		//=====================================CanInsertEdu_WaitingListDiscount
		public static bool CanInsertEdu_WaitingListDiscount(long WaitingListDiscount_WaitingList_Ref,
			long WaitingListDiscount_DiscountType_Ref, decimal WaitingListDiscount_Value, long WaitingListDiscount_ID)
		{
			// Starts true, so the answer is yes when the procedure returns no row; otherwise the
			// first column of the first row decides through Convert.ToBoolean.
			bool result = true;

			SqlConnection dbconnection = new SqlConnection(ConfigurationManager.
				ConnectionStrings["DefaultConnection"].ConnectionString);

			SqlCommand dbcommand = new SqlCommand("CanInsertEdu_WaitingListDiscount", dbconnection);
			dbcommand.CommandType = CommandType.StoredProcedure;

			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_WaitingList_Ref", WaitingListDiscount_WaitingList_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_DiscountType_Ref", WaitingListDiscount_DiscountType_Ref);
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_Value", WaitingListDiscount_Value);
			// The discount's own ID is sent alongside the proposed entry, type and value, so the
			// procedure receives all four values for its check.
			dbcommand.Parameters.AddWithValue("@WaitingListDiscount_ID", WaitingListDiscount_ID);

			dbconnection.Open();
			SqlDataReader dataReader = dbcommand.ExecuteReader();

			if (dataReader.Read())
			{
				result = Convert.ToBoolean(dataReader[0]);
			}

			dataReader.Close();
			dbconnection.Close();

			return result;
		}

		#endregion
	}
}
