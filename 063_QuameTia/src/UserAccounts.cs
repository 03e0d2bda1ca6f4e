/*
 * Reads and writes the links between a user, an account and a branch through stored procedures,
 * opening one fresh connection per call. Insert sends the three references and stores the
 * procedure's return value on the passed object as the new link ID. Update rewrites the row picked
 * by that ID. The list loader filters by any mix of user, branch and bank, and the existence check
 * asks whether one exact user, account and branch link is stored. The loader and the check close
 * the reader before the connection in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Each object pairs the link's own columns with the linked account's branch, bank and name,
    /// which only the loader fills.
    /// </summary>
    public class UserAccounts
    {
        public Int64 UserAccountRel_ID { get; set; }
        public Int64 UserAccountRel_User_Ref { get; set; }
        public Int64 UserAccountRel_Account_Ref { get; set; }
        public Int64 UserAccountRel_Branch_Ref { get; set; }
        public Int64 Account_Branch_Ref { get; set; }
        /// <summary>
        /// Nullable, so a NULL bank column stays null here instead of 0.
        /// </summary>
        public Nullable<Int64> Account_Bank_Ref { get; set; }
        public string Account_Name { get; set; }

        /// <summary>
        /// Set to false for each loaded row and never set to true in this class, so a newly
        /// constructed object also reads false until a caller sets it.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// Only UserAccountRel_ID is written back to the passed object; the three references are
        /// only read.
        /// </summary>
        public static void InsertPub_UserAccountRel(ref UserAccounts userAccount)
        {
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("InsertPub_UserAccountRel", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_User_Ref", userAccount.UserAccountRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_Account_Ref", userAccount.UserAccountRel_Account_Ref);
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_Branch_Ref", userAccount.UserAccountRel_Branch_Ref);
            // This parameter receives whatever the procedure passes to RETURN, which SQL Server
            // limits to an int. A procedure that ends without RETURN yields 0, and that 0 becomes
            // the stored ID.
            SqlParameter parameter = new SqlParameter();
            parameter.ParameterName = "@RETURN_VALUE";
            parameter.SqlDbType = SqlDbType.BigInt;
            parameter.Direction = ParameterDirection.ReturnValue;
            sqlCmd.Parameters.Add(parameter);
            sqlCon.Open();
            try
            {
                sqlCmd.ExecuteNonQuery();
                // Read only after ExecuteNonQuery has finished, when the return value is filled
                // in. Inside the try, so a failing call leaves the object's ID unchanged and the
                // exception surfaces after the connection closes.
                userAccount.UserAccountRel_ID = Convert.ToInt64(parameter.Value);
            }
            finally
            {
                sqlCon.Close();
            }
        }

        /// <summary>
        /// UserAccountRel_ID picks the row. All three references are sent as the object holds them,
        /// including any that were left at 0.
        /// </summary>
        public static void UpdatePub_UserAccountRel(UserAccounts userAccount)
        {
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("UpdatePub_UserAccountRel", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_ID", userAccount.UserAccountRel_ID);
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_User_Ref", userAccount.UserAccountRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_Account_Ref", userAccount.UserAccountRel_Account_Ref);
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_Branch_Ref", userAccount.UserAccountRel_Branch_Ref);
            sqlCon.Open();
            sqlCmd.ExecuteNonQuery();
            sqlCon.Close();
        }

        /// <summary>
        /// Each filter left null is not sent at all, so the procedure's own default applies to it.
        /// With all three null, the procedure is called with no parameters.
        /// </summary>
        public static List<UserAccounts> SelectAllUserAccounts(Nullable<Int64> UserAccountRel_User_Ref = null, Nullable<Int64> UserAccountRel_Branch_Ref = null, Nullable<Int64> Account_Bank_Ref = null)
        {
            List<UserAccounts> UserAccountList = new List<UserAccounts>();
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("SelectAllUserAccounts", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            if (UserAccountRel_User_Ref != null) { sqlCmd.Parameters.AddWithValue("@UserAccountRel_User_Ref", UserAccountRel_User_Ref); }
            if (UserAccountRel_Branch_Ref != null) { sqlCmd.Parameters.AddWithValue("@UserAccountRel_Branch_Ref", UserAccountRel_Branch_Ref); }
            if (Account_Bank_Ref != null) { sqlCmd.Parameters.AddWithValue("@Account_Bank_Ref", Account_Bank_Ref); }
            sqlCon.Open();
            // Declared outside the try so the finally block can close it. It stays null if
            // ExecuteReader throws, which is why the null check is there.
            SqlDataReader dr = null;
            try
            {
                dr = sqlCmd.ExecuteReader();
                while (dr.Read())
                {
                    UserAccounts s = new UserAccounts();
                    if (dr["UserAccountRel_ID"] != DBNull.Value) { s.UserAccountRel_ID = Convert.ToInt64(dr["UserAccountRel_ID"]); };
                    if (dr["UserAccountRel_User_Ref"] != DBNull.Value) { s.UserAccountRel_User_Ref = Convert.ToInt64(dr["UserAccountRel_User_Ref"]); };
                    if (dr["UserAccountRel_Account_Ref"] != DBNull.Value) { s.UserAccountRel_Account_Ref = Convert.ToInt64(dr["UserAccountRel_Account_Ref"]); };
                    if (dr["UserAccountRel_Branch_Ref"] != DBNull.Value) { s.UserAccountRel_Branch_Ref = Convert.ToInt64(dr["UserAccountRel_Branch_Ref"]); };
                    if (dr["Account_Branch_Ref"] != DBNull.Value) { s.Account_Branch_Ref = Convert.ToInt64(dr["Account_Branch_Ref"]); };
                    if (dr["Account_Bank_Ref"] != DBNull.Value) { s.Account_Bank_Ref = Convert.ToInt64(dr["Account_Bank_Ref"]); };
                    if (dr["Account_Name"] != DBNull.Value) { s.Account_Name = Convert.ToString(dr["Account_Name"]); };
                    s.isNew = false;
                    UserAccountList.Add(s);
                }
            }
            finally
            {
                if (dr != null) { dr.Close(); }
                sqlCon.Close();
            }
            return UserAccountList;
        }

        public static bool ExistsUserAccount(Int64 UserAccountRel_User_Ref, Int64 UserAccountRel_Account_Ref, Int64 UserAccountRel_Branch_Ref)
        {
            bool result = false;
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("ExistsUserAccount", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_User_Ref", UserAccountRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_Account_Ref", UserAccountRel_Account_Ref);
            sqlCmd.Parameters.AddWithValue("@UserAccountRel_Branch_Ref", UserAccountRel_Branch_Ref);
            sqlCon.Open();
            SqlDataReader dr = null;
            try
            {
                dr = sqlCmd.ExecuteReader();
                if (dr.Read())
                {
                    // Only the first column of the first row counts. No row gives false, 1 gives
                    // true and 0 gives false, while NULL makes Convert.ToBoolean throw
                    // InvalidCastException.
                    result = Convert.ToBoolean(dr[0]);
                }
            }
            finally
            {
                if (dr != null) { dr.Close(); }
                sqlCon.Close();
            }
            return result;
        }
    }
}
