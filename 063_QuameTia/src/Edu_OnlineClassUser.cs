/*
 * Reads and writes single rows that link a user to an online class, calling one stored procedure
 * per operation. Each static method opens its own connection from the DefaultConnection string,
 * runs one procedure and closes the connection, so calls share no connection or state. An insert
 * stores the procedure's return value as the object's ID, and update, delete and select then use
 * that ID as their key. The two nullable user refs are sent as SQL NULL when empty, and the
 * existence check leaves them out when they have no value.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Edu_OnlineClassUser
    {

        #region "Properties"
        
        public System.Int64 OnlineClassUser_ID { get; set; }
        
        /// <summary>
        /// Both user refs are nullable, so a row can point at either kind of user, both, or
        /// neither; null becomes DBNull on the way in and stays null on the way out.
        /// </summary>
        public System.Nullable<System.Int64> OnlineClassUser_SkyUser_Ref { get; set; }
        
        public System.Nullable<System.Int64> OnlineClassUser_AdobeConnectUser_Ref { get; set; }
        
        public System.Int64 OnlineClassUser_OnlineClass_Ref { get; set; }
        
        public System.Int32 OnlineClassUser_Access { get; set; }
        
        #endregion

        /// <summary>
        /// The new key comes back as the procedure's RETURN status rather than as a result set, and
        /// it is written into the passed object.
        /// </summary>
        public static void InsertEdu_OnlineClassUser(ref Edu_OnlineClassUser onlineClassUser)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_OnlineClassUser", con);
            cmd.CommandType = CommandType.StoredProcedure;
            // A null reference is sent as DBNull so that it reaches the procedure as SQL NULL.
            cmd.Parameters.AddWithValue("@OnlineClassUser_SkyUser_Ref", (object)onlineClassUser.OnlineClassUser_SkyUser_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClassUser_AdobeConnectUser_Ref", (object)onlineClassUser.OnlineClassUser_AdobeConnectUser_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClassUser_OnlineClass_Ref", onlineClassUser.OnlineClassUser_OnlineClass_Ref);
            cmd.Parameters.AddWithValue("@OnlineClassUser_Access", onlineClassUser.OnlineClassUser_Access);
            // The return value is only filled once the command has run, which is why it is read
            // after ExecuteNonQuery.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            returnValue.Direction = System.Data.ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnValue);
            con.Open();
            cmd.ExecuteNonQuery();
            // Because the object is passed by ref, the caller's variable sees the new ID; for
            // example, a procedure ending in RETURN 57 leaves OnlineClassUser_ID at 57.
            onlineClassUser.OnlineClassUser_ID = Convert.ToInt64(returnValue.Value);
            con.Close();
        }

        /// <summary>
        /// Finds the row by OnlineClassUser_ID, so the object must already carry a key, such as one
        /// set by the insert or the select.
        /// </summary>
        public static void UpdateEdu_OnlineClassUser(Edu_OnlineClassUser onlineClassUser)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_OnlineClassUser", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OnlineClassUser_ID", onlineClassUser.OnlineClassUser_ID);
            cmd.Parameters.AddWithValue("@OnlineClassUser_SkyUser_Ref", (object)onlineClassUser.OnlineClassUser_SkyUser_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClassUser_OnlineClass_Ref", onlineClassUser.OnlineClassUser_OnlineClass_Ref);
            cmd.Parameters.AddWithValue("@OnlineClassUser_Access", onlineClassUser.OnlineClassUser_Access);
            con.Open();
            cmd.ExecuteNonQuery();;
            con.Close();
        }

        /// <summary>
        /// The value returned is the row count from ExecuteNonQuery, not an ID: 1 when a matching
        /// row was removed, 0 when none matched, or -1 if the procedure turns row counts off.
        /// </summary>
        public static int DeleteEdu_OnlineClassUser(System.Int64 OnlineClassUser_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_OnlineClassUser", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OnlineClassUser_ID",OnlineClassUser_ID);
            con.Open();
            int newID = cmd.ExecuteNonQuery();;
            con.Close();
            return newID;
        }

        /// <summary>
        /// A fresh object is returned even when no row matches, so a miss yields an ID of 0, null
        /// user refs and zero access; callers can check the ID to tell a miss from a hit.
        /// </summary>
        public static Edu_OnlineClassUser SelectEdu_OnlineClassUser(System.Int64 OnlineClassUser_ID)
        {
            Edu_OnlineClassUser Edu_OnlineClassUser = new Edu_OnlineClassUser();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_OnlineClassUser", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OnlineClassUser_ID",OnlineClassUser_ID);
            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // Each column is tested for DBNull before conversion, because Convert.ToInt32 or
                // ToInt64 on DBNull would throw; a NULL column just leaves the property at its
                // default.
                if (reader["OnlineClassUser_Access"] != DBNull.Value)
                    Edu_OnlineClassUser.OnlineClassUser_Access = Convert.ToInt32(reader["OnlineClassUser_Access"]);
                if (reader["OnlineClassUser_ID"] != DBNull.Value)
                    Edu_OnlineClassUser.OnlineClassUser_ID = Convert.ToInt64(reader["OnlineClassUser_ID"]);
                if (reader["OnlineClassUser_SkyUser_Ref"] != DBNull.Value)
                    Edu_OnlineClassUser.OnlineClassUser_SkyUser_Ref = Convert.ToInt64(reader["OnlineClassUser_SkyUser_Ref"]);
                if (reader["OnlineClassUser_AdobeConnectUser_Ref"] != DBNull.Value)
                    Edu_OnlineClassUser.OnlineClassUser_AdobeConnectUser_Ref = Convert.ToInt64(reader["OnlineClassUser_AdobeConnectUser_Ref"]);
                if (reader["OnlineClassUser_OnlineClass_Ref"] != DBNull.Value)
                    Edu_OnlineClassUser.OnlineClassUser_OnlineClass_Ref = Convert.ToInt64(reader["OnlineClassUser_OnlineClass_Ref"]);
            }
            reader.Close();
            con.Close();
            return Edu_OnlineClassUser;
        }

        /// <summary>
        /// Both user refs are optional, and only refs that have a value are added as parameters, so
        /// for an omitted ref the procedure's own default for that parameter applies.
        /// </summary>
        public static bool ExistsOnlineClassUser(System.Int64 OnlineClassUser_OnlineClass_Ref, System.Nullable<System.Int64> OnlineClassUser_SkyUser_Ref = null, System.Nullable<System.Int64> OnlineClassUser_AdobeConnectUser_Ref = null)
        {
            bool flag = false;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsOnlineClassUser", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OnlineClassUser_OnlineClass_Ref", OnlineClassUser_OnlineClass_Ref);
            if (OnlineClassUser_SkyUser_Ref.HasValue)
                cmd.Parameters.AddWithValue("@OnlineClassUser_SkyUser_Ref", OnlineClassUser_SkyUser_Ref);
            if (OnlineClassUser_AdobeConnectUser_Ref.HasValue)
                cmd.Parameters.AddWithValue("@OnlineClassUser_AdobeConnectUser_Ref", OnlineClassUser_AdobeConnectUser_Ref);
            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // The first column of the first row is read as a boolean, for example 1 becomes
                // true; if the procedure returns no row, the result stays false.
                flag = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            con.Close();
            return flag;
        }
        
    }
}
