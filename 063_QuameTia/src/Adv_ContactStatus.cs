/*
 * Reads and writes contact status rows in SQL Server through named stored procedures. Each static
 * method builds its own connection from the "DefaultConnection" connection string, runs one
 * procedure, copies the results into Adv_ContactStatus objects or a count, and closes the
 * connection before it returns, so calls share no connection or reader state. The insert sends
 * every column at once. Later changes are split: UpdateAdv_ContactStatus renames a status and
 * UpdateAdv_ContactStatus_Archive sets its archive flag. CanDeleteContactStatus returns a text
 * answer that callers can check before DeleteAdv_ContactStatus, though neither method calls the
 * other.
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
    public class Adv_ContactStatus
    {
        public long ContactStatus_ID { get; set; }
        public long ContactStatus_Company_Ref { get; set; }
        /// <summary>
        /// Nullable, so a status can exist without a branch; both readers leave it null when the
        /// column comes back NULL.
        /// </summary>
        public long? ContactStatus_Branch_Ref { get; set; }
        public string ContactStatus_Name { get; set; }
        /// <summary>
        /// Sent only by the insert; neither update method passes it, so a type changed in memory
        /// after insert does not reach the database through this class.
        /// </summary>
        public short ContactStatus_Type { get; set; }
        public bool ContactStatus_Archive { get; set; }
    #endregion

        #region DALFunction

        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports, which is -1 whenever the procedure
        /// sets NOCOUNT on, whatever it deleted.
        /// </summary>
        public static int DeleteAdv_ContactStatus(long ContactStatus_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteAdv_ContactStatus",con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ContactStatus_ID", ContactStatus_ID);
            con.Open();
            int RowEffected = cmd.ExecuteNonQuery();
            con.Close();
            return RowEffected;            
        }
        
        /// <summary>
        /// The new key comes back as the procedure's RETURN value, not as a result set, and is
        /// written into status.ContactStatus_ID, so the caller's object holds its database ID once
        /// the call ends. Any ID set beforehand is not sent.
        /// </summary>
        public static void InsertAdv_ContactStatus(ref Adv_ContactStatus status)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertAdv_ContactStatus",con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ContactStatus_Name", status.ContactStatus_Name);
            cmd.Parameters.AddWithValue("@ContactStatus_Company_Ref", status.ContactStatus_Company_Ref);
            cmd.Parameters.AddWithValue("@ContactStatus_Branch_Ref", status.ContactStatus_Branch_Ref);
            cmd.Parameters.AddWithValue("@ContactStatus_Type", status.ContactStatus_Type);
            cmd.Parameters.AddWithValue("@ContactStatus_Archive", status.ContactStatus_Archive);
            // The ReturnValue parameter is read only after ExecuteNonQuery completes, since the
            // procedure sets it only when it finishes.
            SqlParameter param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            param.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(param);
            con.Open();
            cmd.ExecuteNonQuery();
            status.ContactStatus_ID = Convert.ToInt64(param.Value);            
            con.Close();
        }

        /// <summary>
        /// Sends only the ID and the name, so this call only renames. Company, branch, type and
        /// archive values on the object are not passed.
        /// </summary>
        public static void UpdateAdv_ContactStatus(Adv_ContactStatus status)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd= new SqlCommand("UpdateAdv_ContactStatus",con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ContactStatus_ID", status.ContactStatus_ID);
            cmd.Parameters.AddWithValue("@ContactStatus_Name", status.ContactStatus_Name);
            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }
        public static void UpdateAdv_ContactStatus_Archive(Adv_ContactStatus status)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd= new SqlCommand("UpdateAdv_ContactStatus_Archive",con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ContactStatus_ID", status.ContactStatus_ID);
            cmd.Parameters.AddWithValue("@ContactStatus_Archive", status.ContactStatus_Archive);
            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }
        

        public static Adv_ContactStatus SelectAdv_ContactStatus(long ContactStatus_ID)
        {
            // Created before the query, so when no row matches the caller still gets an object,
            // with ContactStatus_ID 0, a null name and a false archive flag, rather than null.
            Adv_ContactStatus status = new Adv_ContactStatus();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAdv_ContactStatus", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ContactStatus_ID", ContactStatus_ID);
            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
				if (reader.Read())
				{                    
			// Each column is copied only when it is not DBNull. A NULL column leaves the property
			// at its default: null for ContactStatus_Branch_Ref, and 0 or false for the
			// non-nullable fields.
			if (reader["ContactStatus_Type"]!=DBNull.Value)
			{
				status.ContactStatus_Type = Convert.ToInt16(reader["ContactStatus_Type"]);
			}
			if (reader["ContactStatus_Archive"]!=DBNull.Value)
			{
				status.ContactStatus_Archive = Convert.ToBoolean(reader["ContactStatus_Archive"]);
			}
			if (reader["ContactStatus_ID"]!=DBNull.Value)
			{
				status.ContactStatus_ID = Convert.ToInt64(reader["ContactStatus_ID"]);
			}
			if (reader["ContactStatus_Branch_Ref"]!=DBNull.Value)
			{
				status.ContactStatus_Branch_Ref = Convert.ToInt64(reader["ContactStatus_Branch_Ref"]);
			}
			if (reader["ContactStatus_Company_Ref"]!=DBNull.Value)
			{
				status.ContactStatus_Company_Ref = Convert.ToInt64(reader["ContactStatus_Company_Ref"]);
			}
			if (reader["ContactStatus_Name"]!=DBNull.Value)
			{
				status.ContactStatus_Name = Convert.ToString(reader["ContactStatus_Name"]);
			}
			                }
                reader.Close();
            con.Close();
            return status;
        }
        public static List<Adv_ContactStatus> SelectAllAdv_ContactStatus(long ContactStatus_Company_Ref,long? ContactStatus_Branch_Ref=null,bool? ContactStatus_Archive=null)
        {
            List<Adv_ContactStatus> List = new List<Adv_ContactStatus>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd  = new SqlCommand("SelectAllAdv_ContactStatus", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ContactStatus_Company_Ref", ContactStatus_Company_Ref);
            if (ContactStatus_Branch_Ref!=null)
            {                
            cmd.Parameters.AddWithValue("@ContactStatus_Branch_Ref", ContactStatus_Branch_Ref);
            }
            if (ContactStatus_Archive!=null)
            {                
            cmd.Parameters.AddWithValue("@ContactStatus_Archive", ContactStatus_Archive);
            }
            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
			while (reader.Read())
			{
                Adv_ContactStatus status = new Adv_ContactStatus();                    

			if (reader["ContactStatus_Archive"]!=DBNull.Value)
			{
				status.ContactStatus_Archive = Convert.ToBoolean(reader["ContactStatus_Archive"]);
			}
			if (reader["ContactStatus_Type"]!=DBNull.Value)
			{
				status.ContactStatus_Type = Convert.ToInt16(reader["ContactStatus_Type"]);
			}
			if (reader["ContactStatus_ID"]!=DBNull.Value)
			{
				status.ContactStatus_ID = Convert.ToInt64(reader["ContactStatus_ID"]);
			}
			if (reader["ContactStatus_Branch_Ref"]!=DBNull.Value)
			{
				status.ContactStatus_Branch_Ref = Convert.ToInt64(reader["ContactStatus_Branch_Ref"]);
			}
			if (reader["ContactStatus_Company_Ref"]!=DBNull.Value)
			{
				status.ContactStatus_Company_Ref = Convert.ToInt64(reader["ContactStatus_Company_Ref"]);
			}
			if (reader["ContactStatus_Name"]!=DBNull.Value)
			{
				status.ContactStatus_Name = Convert.ToString(reader["ContactStatus_Name"]);
			}
			                    // One new object is added per row, in the order the procedure
			                    // returns rows. No rows gives an empty list, not null.
			                    List.Add(status);
            }
            reader.Close();
            con.Close();
            return List;
        }
        /// <summary>
        /// Returns the first column of the first row as text, or "" when the procedure returns no
        /// rows. A NULL in that cell also converts to "", so an empty result cannot tell the two
        /// cases apart.
        /// </summary>
        public static String CanDeleteContactStatus(long ContactStatus_ID)
        {
            String Result = "";
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd  = new SqlCommand("CanDeleteContactStatus", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ContactStatus_ID", ContactStatus_ID);
            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                Result = Convert.ToString(reader[0]);
            }
            reader.Close();
            con.Close();
            return Result;
        }
        #endregion
    }
}
