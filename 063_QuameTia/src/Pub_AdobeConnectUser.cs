/*
 * Stores and reads user records tied to a customer through three stored procedures, and each call
 * opens its own connection from "DefaultConnection" and closes it before returning. Insert sends a
 * new record and writes the generated key back. Select finds a record by its own key or by
 * customer, and Update rewrites the editable fields of the row named by the key. The two
 * timestamps are only ever read from the database, never sent.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
namespace QuameTia
{
    public class Pub_AdobeConnectUser
    {

        public Int64 AdobeConnectUser_ID { get; set; }
        public Int64 AdobeConnectUser_Customer_Ref { get; set; }
        public string AdobeConnectUser_UserID { get; set; }
        public string AdobeConnectUser_Username { get; set; }
        public string AdobeConnectUser_Password { get; set; }
        public string AdobeConnectUser_FName { get; set; }
        public string AdobeConnectUser_LName { get; set; }
        /// <summary>
        /// Neither the insert nor the update sends this or the next timestamp, so both get values
        /// only from SelectPub_AdobeConnectUser and stay DateTime.MinValue when the column is NULL.
        /// </summary>
        public DateTime AdobeConnectUser_CreateTime { get; set; }
        public DateTime AdobeConnectUser_LastUpdateTime { get; set; }

        #region CRUD

        /// <summary>
        /// Sends the customer reference, user ID, username, password and names, then copies the
        /// procedure's return value into AdobeConnectUser_ID after the execute has finished, so the
        /// caller's object holds the new key.
        /// </summary>
        public static void InsertPub_AdobeConnectUser(ref Pub_AdobeConnectUser adobeConnectUser)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_AdobeConnectUser", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AdobeConnectUser_Customer_Ref", adobeConnectUser.AdobeConnectUser_Customer_Ref);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_UserID", adobeConnectUser.AdobeConnectUser_UserID);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_Username", adobeConnectUser.AdobeConnectUser_Username);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_Password", adobeConnectUser.AdobeConnectUser_Password);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_FName", adobeConnectUser.AdobeConnectUser_FName);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_LName", adobeConnectUser.AdobeConnectUser_LName);
            SqlParameter parameterReturnvalue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parameterReturnvalue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(parameterReturnvalue);
            conn.Open();
            cmd.ExecuteNonQuery();
            adobeConnectUser.AdobeConnectUser_ID = Convert.ToInt64(parameterReturnvalue.Value);
            conn.Close();
        }

        public static Pub_AdobeConnectUser SelectPub_AdobeConnectUser(long? AdobeConnectUser_ID = null, long? Customer_ID = null)
        {
            Pub_AdobeConnectUser _adobeConnectUser = new Pub_AdobeConnectUser();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_AdobeConnectUser", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            if (AdobeConnectUser_ID.HasValue)
                cmd.Parameters.AddWithValue("@AdobeConnectUser_ID", AdobeConnectUser_ID);
            if (Customer_ID.HasValue)
                cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first returned row is read; with no match the result is a new object with
            // ID 0, null strings and DateTime.MinValue times, not null.
            if (reader.Read())
            {
                // Every named column must be present in the result set or the indexer throws; NULL
                // columns keep the property defaults.
                if (reader["AdobeConnectUser_CreateTime"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_CreateTime = Convert.ToDateTime(reader["AdobeConnectUser_CreateTime"]);
                if (reader["AdobeConnectUser_LastUpdateTime"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_LastUpdateTime = Convert.ToDateTime(reader["AdobeConnectUser_LastUpdateTime"]);
                if (reader["AdobeConnectUser_ID"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_ID = Convert.ToInt64(reader["AdobeConnectUser_ID"]);
                if (reader["AdobeConnectUser_Customer_Ref"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_Customer_Ref = Convert.ToInt64(reader["AdobeConnectUser_Customer_Ref"]);
                if (reader["AdobeConnectUser_UserID"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_UserID = Convert.ToString(reader["AdobeConnectUser_UserID"]);
                if (reader["AdobeConnectUser_Username"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_Username = Convert.ToString(reader["AdobeConnectUser_Username"]);
                if (reader["AdobeConnectUser_Password"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_Password = Convert.ToString(reader["AdobeConnectUser_Password"]);
                if (reader["AdobeConnectUser_FName"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_FName = Convert.ToString(reader["AdobeConnectUser_FName"]);
                if (reader["AdobeConnectUser_LName"] != DBNull.Value) _adobeConnectUser.AdobeConnectUser_LName = Convert.ToString(reader["AdobeConnectUser_LName"]);
            }
            reader.Close();
            conn.Close();
            return _adobeConnectUser;
        }

        /// <summary>
        /// Picks the row by AdobeConnectUser_ID; the customer reference and timestamps are not
        /// sent, so this call cannot change them.
        /// </summary>
        public static void UpdatePub_AdobeConnectUser(Pub_AdobeConnectUser adobeConnectUser)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_AdobeConnectUser", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AdobeConnectUser_ID", adobeConnectUser.AdobeConnectUser_ID);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_UserID", adobeConnectUser.AdobeConnectUser_UserID);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_Username", adobeConnectUser.AdobeConnectUser_Username);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_Password", adobeConnectUser.AdobeConnectUser_Password);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_FName", adobeConnectUser.AdobeConnectUser_FName);
            cmd.Parameters.AddWithValue("@AdobeConnectUser_LName", adobeConnectUser.AdobeConnectUser_LName);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        #endregion

    }
}
