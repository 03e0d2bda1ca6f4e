/*
 * Reads and writes follow-up records for contacts through stored procedures, opening a fresh
 * connection for each call and closing it before the method returns. A follow-up links a contact
 * to a contact status and optionally a user, with a description and a date. The insert and the
 * update send the same stored columns. The list reader also fills the user names and the status
 * name and type from extra columns that the list procedure returns, while the single-record reader
 * fills only the stored columns.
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
    public class Adv_Follow
    {
        public long Follow_ID { get; set; }
        public long Follow_Contact_Ref { get; set; }
        /// <summary>
        /// Nullable: a follow-up may have no user, and the readers leave this null when the column
        /// is NULL.
        /// </summary>
        public long? Follow_User_Ref { get; set; }
        public long Follow_ContactStatus_Ref { get; set; }
        public string Follow_Description { get; set; }
        public DateTime Follow_Date { get; set; }
        /// <summary>
        /// This field and the three below are filled only by SelectAllAdv_Follow. Insert and update
        /// never send them, and SelectAdv_Follow leaves them null or 0.
        /// </summary>
        public string User_FName { get; set; }
        public string User_LName { get; set; }
        public string ContactStatus_Name { get; set; }
        public short ContactStatus_Type { get; set; }
    #endregion

        #region DALFunction

        /// <summary>
        /// Returns the row count from ExecuteNonQuery, which is -1 if the procedure sets NOCOUNT
        /// on.
        /// </summary>
        public static int DeleteAdv_Follow(long Follow_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteAdv_Follow",con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Follow_ID", Follow_ID);
            con.Open();
            int RowEffected = cmd.ExecuteNonQuery();
            con.Close();
            return RowEffected;            
        }
        
        /// <summary>
        /// After the insert, the procedure's RETURN value becomes follow.Follow_ID, so the same
        /// object can be passed straight to UpdateAdv_Follow or DeleteAdv_Follow.
        /// </summary>
        public static void InsertAdv_Follow(ref Adv_Follow follow)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertAdv_Follow",con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Follow_Contact_Ref", follow.Follow_Contact_Ref);
            cmd.Parameters.AddWithValue("@Follow_User_Ref", follow.Follow_User_Ref);
            cmd.Parameters.AddWithValue("@Follow_ContactStatus_Ref", follow.Follow_ContactStatus_Ref);
            cmd.Parameters.AddWithValue("@Follow_Description", follow.Follow_Description);
            cmd.Parameters.AddWithValue("@Follow_Date", follow.Follow_Date);
            SqlParameter param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            param.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(param);
            con.Open();
            cmd.ExecuteNonQuery();
            follow.Follow_ID = Convert.ToInt64(param.Value);            
            con.Close();
        }

        /// <summary>
        /// Sends every stored column keyed by Follow_ID, so the object must carry current values
        /// for all of them. A default left in place, such as a Follow_ContactStatus_Ref of 0, is
        /// sent as it is.
        /// </summary>
        public static void UpdateAdv_Follow(Adv_Follow follow)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd= new SqlCommand("UpdateAdv_Follow",con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Follow_ID", follow.Follow_ID);
            cmd.Parameters.AddWithValue("@Follow_Contact_Ref", follow.Follow_Contact_Ref);
            cmd.Parameters.AddWithValue("@Follow_User_Ref", follow.Follow_User_Ref);
            cmd.Parameters.AddWithValue("@Follow_ContactStatus_Ref", follow.Follow_ContactStatus_Ref);
            cmd.Parameters.AddWithValue("@Follow_Description", follow.Follow_Description);
            cmd.Parameters.AddWithValue("@Follow_Date", follow.Follow_Date);
            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }
        

        public static Adv_Follow SelectAdv_Follow(long Follow_ID)
        {
            // When no row matches, this object is returned unchanged, with Follow_ID 0 rather than
            // null.
            Adv_Follow follow = new Adv_Follow();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAdv_Follow", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Follow_ID", Follow_ID);
            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
				// Only the first row is read; any further rows are ignored.
				if (reader.Read())
				{                    
			if (reader["Follow_Date"]!=DBNull.Value)
			{
				follow.Follow_Date = Convert.ToDateTime(reader["Follow_Date"]);
			}
			if (reader["Follow_ID"]!=DBNull.Value)
			{
				follow.Follow_ID = Convert.ToInt64(reader["Follow_ID"]);
			}
			if (reader["Follow_Contact_Ref"]!=DBNull.Value)
			{
				follow.Follow_Contact_Ref = Convert.ToInt64(reader["Follow_Contact_Ref"]);
			}
			if (reader["Follow_User_Ref"]!=DBNull.Value)
			{
				follow.Follow_User_Ref = Convert.ToInt64(reader["Follow_User_Ref"]);
			}
			if (reader["Follow_ContactStatus_Ref"]!=DBNull.Value)
			{
				follow.Follow_ContactStatus_Ref = Convert.ToInt64(reader["Follow_ContactStatus_Ref"]);
			}
			if (reader["Follow_Description"]!=DBNull.Value)
			{
				follow.Follow_Description = Convert.ToString(reader["Follow_Description"]);
			}
			                }
                reader.Close();
            con.Close();
            return follow;
        }
        /// <summary>
        /// Lists every follow-up for one contact in the order the procedure returns them. No rows
        /// gives an empty list.
        /// </summary>
        public static List<Adv_Follow> SelectAllAdv_Follow(long Follow_Contact_Ref)
        {
            List<Adv_Follow> List = new List<Adv_Follow>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAdv_Follow", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Follow_Contact_Ref", Follow_Contact_Ref);
            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
			while (reader.Read())
			{
                Adv_Follow follow = new Adv_Follow();                    

			if (reader["Follow_Date"]!=DBNull.Value)
			{
				follow.Follow_Date = Convert.ToDateTime(reader["Follow_Date"]);
			}
			// ContactStatus_Type and the user and status name columns below are read only here,
			// not in SelectAdv_Follow, so a record loaded on its own lacks them.
			if (reader["ContactStatus_Type"]!=DBNull.Value)
			{
				follow.ContactStatus_Type = Convert.ToInt16(reader["ContactStatus_Type"]);
			}
			if (reader["Follow_ID"]!=DBNull.Value)
			{
				follow.Follow_ID = Convert.ToInt64(reader["Follow_ID"]);
			}
			if (reader["Follow_Contact_Ref"]!=DBNull.Value)
			{
				follow.Follow_Contact_Ref = Convert.ToInt64(reader["Follow_Contact_Ref"]);
			}
			if (reader["Follow_User_Ref"]!=DBNull.Value)
			{
				follow.Follow_User_Ref = Convert.ToInt64(reader["Follow_User_Ref"]);
			}
			if (reader["Follow_ContactStatus_Ref"]!=DBNull.Value)
			{
				follow.Follow_ContactStatus_Ref = Convert.ToInt64(reader["Follow_ContactStatus_Ref"]);
			}
			if (reader["Follow_Description"]!=DBNull.Value)
			{
				follow.Follow_Description = Convert.ToString(reader["Follow_Description"]);
			}
			if (reader["User_FName"]!=DBNull.Value)
			{
				follow.User_FName = Convert.ToString(reader["User_FName"]);
			}
			if (reader["User_LName"]!=DBNull.Value)
			{
				follow.User_LName = Convert.ToString(reader["User_LName"]);
			}
			if (reader["ContactStatus_Name"]!=DBNull.Value)
			{
				follow.ContactStatus_Name = Convert.ToString(reader["ContactStatus_Name"]);
			}
			                    List.Add(follow);
            }
            reader.Close();
            con.Close();
            return List;
        }
        #endregion
    }
    
}
