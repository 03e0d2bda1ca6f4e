/*
 * Moves discount type records between callers and SQL Server stored procedures, each static method
 * opening its own DefaultConnection connection for a single call. Two list queries build objects
 * from result rows: SelectAllPub_DiscountType filters by company and optional branch, user and
 * active flag, and SelectUser_Discounts filters by user name and branch. SelectPub_DiscountType
 * reads one record by key. Inserts, updates and deletes go through their own procedures, and
 * CanDeleteDiscountType returns text a caller can check before deleting. Nullable properties and
 * parameters map to SQL NULL or to omitted procedure arguments.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Holds one discount type row plus UserDiscountRel_ID, a value from a related table that only
    /// one of the read methods fills in.
    /// </summary>
    public class Pub_DiscountType
    {
        public Int64 DiscountType_ID { get; set; }

        public Int64 DiscountType_Company_Ref { get; set; }

        /// <summary>
        /// Nullable so a discount type can have no branch; a null is sent as DBNull on insert and
        /// stays null when the read column is NULL.
        /// </summary>
        public Int64? DiscountType_Branch_Ref { get; set; }

        public string DiscountType_Name { get; set; }

        public int DiscountType_Type { get; set; }

        public float DiscountType_Amount { get; set; }

        public string DiscountType_Description { get; set; }

        public string DiscountType_Code { get; set; }

        public Boolean DiscountType_Active { get; set; }

        
        /// <summary>
        /// Set only by SelectAllPub_DiscountType from its UserDiscountRel_ID column; the other read
        /// methods leave it null, and insert and update never send it.
        /// </summary>
        public Int64? UserDiscountRel_ID { get; set; }
        
        /// <summary>
        /// Returns the row count ExecuteNonQuery reports for the delete procedure; the number
        /// depends on the procedure, 0 when no row matched the key.
        /// </summary>
        public static int DeletePub_DiscountType(Int64 DiscountType_ID)
        {
            // A missing DefaultConnection entry makes ConnectionStrings return null, so this line
            // throws NullReferenceException.
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("DeletePub_DiscountType", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@DiscountType_ID", DiscountType_ID); 


            con.Open();
            int rowAffected = com.ExecuteNonQuery();
            con.Close();

            return rowAffected;            
        }


        /// <summary>
        /// Sends every column except the key and UserDiscountRel_ID; the procedure's return value
        /// becomes the new key and is written into the passed object's DiscountType_ID.
        /// </summary>
        public static void InsertPub_DiscountType(ref Pub_DiscountType  type)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("InsertPub_DiscountType", con);
            com.CommandType = CommandType.StoredProcedure;


            com.Parameters.AddWithValue("@DiscountType_Company_Ref",type. DiscountType_Company_Ref); 

            com.Parameters.AddWithValue("@DiscountType_Branch_Ref",(object)type. DiscountType_Branch_Ref ?? DBNull.Value); 

            com.Parameters.AddWithValue("@DiscountType_Name",type. DiscountType_Name); 

            com.Parameters.AddWithValue("@DiscountType_Type",type. DiscountType_Type); 

            com.Parameters.AddWithValue("@DiscountType_Amount",type. DiscountType_Amount); 

            com.Parameters.AddWithValue("@DiscountType_Description",(object)type. DiscountType_Description ?? DBNull.Value); 

            com.Parameters.AddWithValue("@DiscountType_Code",type. DiscountType_Code); 

            com.Parameters.AddWithValue("@DiscountType_Active",type. DiscountType_Active); 

            SqlParameter _resulta = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            _resulta.Direction = ParameterDirection.ReturnValue;
            com.Parameters.Add(_resulta);

            con.Open();
            com.ExecuteNonQuery();
            type.DiscountType_ID = Convert.ToInt64(_resulta.Value);

            con.Close();
        }


        public static void UpdatePub_DiscountType( Pub_DiscountType type)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("UpdatePub_DiscountType", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@DiscountType_ID", type.DiscountType_ID);

            com.Parameters.AddWithValue("@DiscountType_Name", type.DiscountType_Name);

            com.Parameters.AddWithValue("@DiscountType_Type", type.DiscountType_Type);

            com.Parameters.AddWithValue("@DiscountType_Amount", type.DiscountType_Amount);

            com.Parameters.AddWithValue("@DiscountType_Description", (object)type.DiscountType_Description ?? DBNull.Value);

            com.Parameters.AddWithValue("@DiscountType_Code", type.DiscountType_Code);

            com.Parameters.AddWithValue("@DiscountType_Active", type.DiscountType_Active);


            con.Open();
            com.ExecuteNonQuery();
            con.Close();
        }


		/// <summary>
		/// Only the company key is required; each of the other three filters is sent only when a
		/// value is given, so a call with just a company key lets the procedure apply its own
		/// defaults for branch, user and active flag.
		/// </summary>
		public static List<Pub_DiscountType> SelectAllPub_DiscountType(Int64 DiscountType_Company_Ref,Int64? DiscountType_Branch_Ref = null,Int64? UserDiscountRel_User_Ref = null,bool? DiscountType_Active = null )
		{
			List<Pub_DiscountType> Records = new List<Pub_DiscountType>();
			string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
			SqlConnection con = new SqlConnection(connectionString);

			SqlCommand com = new SqlCommand("SelectAllPub_DiscountType", con);
			com.CommandType = CommandType.StoredProcedure;
			com.Parameters.AddWithValue("@DiscountType_Company_Ref",DiscountType_Company_Ref);
			// Leaving a null filter out of the parameter list, rather than sending DBNull, means
			// the procedure receives its declared default for that argument, not an explicit NULL.
			if(DiscountType_Branch_Ref != null)
			{
				com.Parameters.AddWithValue("@DiscountType_Branch_Ref",DiscountType_Branch_Ref);
			}
			if(UserDiscountRel_User_Ref != null)
			{
				com.Parameters.AddWithValue("@UserDiscountRel_User_Ref",UserDiscountRel_User_Ref);
			}
			if(DiscountType_Active != null)
			{
				com.Parameters.AddWithValue("@DiscountType_Active",DiscountType_Active);
			}

			con.Open();

			SqlDataReader reader = com.ExecuteReader();

			// Every column read below must be present in the result set, including
			// UserDiscountRel_ID; a missing column makes the indexer throw
			// IndexOutOfRangeException. A NULL column leaves the property at its default.
			while (reader.Read())
			{
				Pub_DiscountType type = new Pub_DiscountType();

				if (reader["DiscountType_Active"] != DBNull.Value)
				{
					type.DiscountType_Active = Convert.ToBoolean(reader["DiscountType_Active"]);
				}

				if (reader["DiscountType_Type"] != DBNull.Value)
				{
					type.DiscountType_Type = Convert.ToInt32(reader["DiscountType_Type"]);
				}

				if (reader["DiscountType_Amount"] != DBNull.Value)
				{
					// Convert.ToSingle narrows whatever numeric type the column holds to float;
					// for example a stored 12.5 stays 12.5, but values needing more digits than
					// float keeps are rounded.
					type.DiscountType_Amount = Convert.ToSingle(reader["DiscountType_Amount"]);
				}

				if (reader["DiscountType_ID"] != DBNull.Value)
				{
					type.DiscountType_ID = Convert.ToInt64(reader["DiscountType_ID"]);
				}

				if (reader["DiscountType_Company_Ref"] != DBNull.Value)
				{
					type.DiscountType_Company_Ref = Convert.ToInt64(reader["DiscountType_Company_Ref"]);
				}

				if (reader["DiscountType_Branch_Ref"] != DBNull.Value)
				{
					type.DiscountType_Branch_Ref = Convert.ToInt64(reader["DiscountType_Branch_Ref"]);
				}

				if (reader["DiscountType_Name"] != DBNull.Value)
				{
					type.DiscountType_Name = Convert.ToString(reader["DiscountType_Name"]);
				}

				if (reader["DiscountType_Description"] != DBNull.Value)
				{
					type.DiscountType_Description = Convert.ToString(reader["DiscountType_Description"]);
				}

				if (reader["DiscountType_Code"] != DBNull.Value)
				{
					type.DiscountType_Code = Convert.ToString(reader["DiscountType_Code"]);
				}

				// A NULL here leaves UserDiscountRel_ID null, so a caller can tell rows with no
				// related user record apart from those with one.
				if(reader["UserDiscountRel_ID"] != DBNull.Value)
				{
					type.UserDiscountRel_ID = Convert.ToInt64(reader["UserDiscountRel_ID"]);
				}
		
			  Records.Add(type);

			}
			reader.Close();
			con.Close();
			return Records;
		}


        public static List<Pub_DiscountType> SelectUser_Discounts(Int64 DiscountType_Company_Ref, Int64 UserDiscountRel_Branch_Ref, string UserName, bool? DiscountType_Active = null)
        {
            List<Pub_DiscountType> Records = new List<Pub_DiscountType>();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("SelectUser_Discounts", con);
            com.CommandType = CommandType.StoredProcedure;
            // Unlike SelectAllPub_DiscountType, the branch is a required argument here, sent as
            // @UserDiscountRel_Branch_Ref.
            if (UserName != null)
                com.Parameters.AddWithValue("@UserName", UserName);
            com.Parameters.AddWithValue("@DiscountType_Company_Ref", DiscountType_Company_Ref);
            com.Parameters.AddWithValue("@UserDiscountRel_Branch_Ref", UserDiscountRel_Branch_Ref);
            if (DiscountType_Active != null)
                com.Parameters.AddWithValue("@DiscountType_Active", DiscountType_Active);


            con.Open();

            SqlDataReader reader = com.ExecuteReader();

            while (reader.Read())
            {
                Pub_DiscountType type = new Pub_DiscountType();

                if (reader["DiscountType_Active"] != DBNull.Value)
                {
                    type.DiscountType_Active = Convert.ToBoolean(reader["DiscountType_Active"]);
                }

                if (reader["DiscountType_Type"] != DBNull.Value)
                {
                    type.DiscountType_Type = Convert.ToInt32(reader["DiscountType_Type"]);
                }

                if (reader["DiscountType_Amount"] != DBNull.Value)
                {
                    type.DiscountType_Amount = Convert.ToSingle(reader["DiscountType_Amount"]);
                }

                if (reader["DiscountType_ID"] != DBNull.Value)
                {
                    type.DiscountType_ID = Convert.ToInt64(reader["DiscountType_ID"]);
                }

                if (reader["DiscountType_Company_Ref"] != DBNull.Value)
                {
                    type.DiscountType_Company_Ref = Convert.ToInt64(reader["DiscountType_Company_Ref"]);
                }

                if (reader["DiscountType_Branch_Ref"] != DBNull.Value)
                {
                    type.DiscountType_Branch_Ref = Convert.ToInt64(reader["DiscountType_Branch_Ref"]);
                }

                if (reader["DiscountType_Name"] != DBNull.Value)
                {
                    type.DiscountType_Name = Convert.ToString(reader["DiscountType_Name"]);
                }

                if (reader["DiscountType_Description"] != DBNull.Value)
                {
                    type.DiscountType_Description = Convert.ToString(reader["DiscountType_Description"]);
                }

                if (reader["DiscountType_Code"] != DBNull.Value)
                {
                    type.DiscountType_Code = Convert.ToString(reader["DiscountType_Code"]);
                }

                Records.Add(type);

            }
            reader.Close();
            con.Close();
            return Records;
        }


		/// <summary>
		/// Reads one discount type by key and returns a newly built object in every case. When no
		/// row matches, the caller gets an object with DiscountType_ID 0 and null strings rather
		/// than null, so a caller must test the key to detect a miss.
		/// </summary>
		public static Pub_DiscountType SelectPub_DiscountType(Int64 DiscountType_ID)
		{
			Pub_DiscountType type = new Pub_DiscountType();
			string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
			SqlConnection con = new SqlConnection(connectionString);

			SqlCommand com = new SqlCommand("SelectPub_DiscountType", con);
			com.CommandType = CommandType.StoredProcedure;

			com.Parameters.AddWithValue("@DiscountType_ID", DiscountType_ID);

			con.Open();

			SqlDataReader reader = com.ExecuteReader();

			// Only the first row is read; any further rows the procedure returns are ignored.
			if (reader.Read())
			{
				if (reader["DiscountType_Active"] != DBNull.Value)
				{
					type.DiscountType_Active = Convert.ToBoolean(reader["DiscountType_Active"]);
				}

				if (reader["DiscountType_Type"] != DBNull.Value)
				{
					type.DiscountType_Type = Convert.ToInt32(reader["DiscountType_Type"]);
				}

				if (reader["DiscountType_Amount"] != DBNull.Value)
				{
					type.DiscountType_Amount = Convert.ToSingle(reader["DiscountType_Amount"]);
				}

				if (reader["DiscountType_ID"] != DBNull.Value)
				{
					type.DiscountType_ID = Convert.ToInt64(reader["DiscountType_ID"]);
				}

				if (reader["DiscountType_Company_Ref"] != DBNull.Value)
				{
					type.DiscountType_Company_Ref = Convert.ToInt64(reader["DiscountType_Company_Ref"]);
				}

				if (reader["DiscountType_Branch_Ref"] != DBNull.Value)
				{
					type.DiscountType_Branch_Ref = Convert.ToInt64(reader["DiscountType_Branch_Ref"]);
				}

				if (reader["DiscountType_Name"] != DBNull.Value)
				{
					type.DiscountType_Name = Convert.ToString(reader["DiscountType_Name"]);
				}

				if (reader["DiscountType_Description"] != DBNull.Value)
				{
					type.DiscountType_Description = Convert.ToString(reader["DiscountType_Description"]);
				}

				if (reader["DiscountType_Code"] != DBNull.Value)
				{
					type.DiscountType_Code = Convert.ToString(reader["DiscountType_Code"]);
				}

			}

			reader.Close();
			con.Close();
			return type;
		}


        /// <summary>
        /// Returns the first column of the first row as text, or an empty string when no row is
        /// returned or that value is NULL; what the text means is set by the procedure.
        /// </summary>
        public static string CanDeleteDiscountType(Int64 DiscountType_ID)
        {
            string Res = "";
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("CanDeleteDiscountType", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@DiscountType_ID", DiscountType_ID);

            con.Open();

            SqlDataReader reader = com.ExecuteReader();

            if (reader.Read())
            {
                Res = Convert.ToString(reader[0]);
            }

            reader.Close();
            con.Close();
            return Res;
        }


    }
}
