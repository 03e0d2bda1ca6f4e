/*
 * Maps one user-account row to a plain object and moves it to and from SQL Server through four
 * stored procedures. Each static method opens its own connection from the DefaultConnection string
 * and closes it before returning, so no method holds state between calls. Insert sends every
 * column except the key and copies the procedure's return value back into SkyUser_ID. Update sends
 * the key plus the editable columns, and delete takes only a key and returns the affected-row
 * count. Select builds the object from the first row the lookup returns, so a record it reads can
 * be edited and passed straight to UpdatePub_SkyUser.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Pub_SkyUser
    {
        #region -----------------------------  Properties  ----------------------------

        /// <summary>
        /// Key assigned by the database. InsertPub_SkyUser fills it from the procedure's return
        /// value, and UpdatePub_SkyUser and DeletePub_SkyUser use it to pick the row.
        /// </summary>
        public long SkyUser_ID { set; get; }
        public long SkyUser_Customer_Ref { set; get; }
        public long SkyUser_User_ID { set; get; }
        public string SkyUser_Username { set; get; }
        public string ShyUser_NickName { set; get; }
        public string ShyUser_FName { set; get; }
        public string ShyUser_LName { set; get; }
        public string ShyUser_Email { set; get; }
        public string SkyUser_Password { set; get; }
        public int ShyUser_Gender { set; get; }
        public int ShyUser_Status { set; get; }
        public bool ShyUser_Is_Public { set; get; }
        /// <summary>
        /// Nullable, so a NULL column read by SelectPub_SkyUser stays null instead of becoming 0.
        /// The two time counters below work the same way.
        /// </summary>
        public int? ShyUser_Time_Limit { set; get; }
        public int? SkyUser_Time_Usage { set; get; }
        public int? SkyUser_Time_Total { set; get; }
        /// <summary>
        /// Null when the column is NULL. By contrast, the non-nullable create time below stays at
        /// DateTime.MinValue when its column is NULL.
        /// </summary>
        public DateTime? SkyUser_Expiry_Date { set; get; }
        public DateTime SkyUser_Create_Time { set; get; }
        public DateTime? SkyUser_Update_Time { set; get; }
        public string SkyUser_SkyCustomerNo { set; get; }

        #endregion


        #region ---------------------------  Methods   ----------------------------

        /// <summary>
        /// Stores a new row and writes the generated key into skyUser.SkyUser_ID. The object's
        /// other fields are left as they were.
        /// </summary>
        public static void InsertPub_SkyUser(ref Pub_SkyUser skyUser)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_SkyUser", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Every property except SkyUser_ID is sent, because the key comes back from the
            // procedure instead.
            cmd.Parameters.AddWithValue("@SkyUser_Customer_Ref", skyUser.SkyUser_Customer_Ref);
            cmd.Parameters.AddWithValue("@SkyUser_User_ID", skyUser.SkyUser_User_ID);
            cmd.Parameters.AddWithValue("@SkyUser_Username", skyUser.SkyUser_Username);
            cmd.Parameters.AddWithValue("@ShyUser_NickName", skyUser.ShyUser_NickName);
            cmd.Parameters.AddWithValue("@ShyUser_FName", skyUser.ShyUser_FName);
            cmd.Parameters.AddWithValue("@ShyUser_LName", skyUser.ShyUser_LName);
            cmd.Parameters.AddWithValue("@ShyUser_Email", skyUser.ShyUser_Email);
            cmd.Parameters.AddWithValue("@SkyUser_Password", skyUser.SkyUser_Password);
            cmd.Parameters.AddWithValue("@ShyUser_Gender", skyUser.ShyUser_Gender);
            cmd.Parameters.AddWithValue("@ShyUser_Status", skyUser.ShyUser_Status);
            cmd.Parameters.AddWithValue("@ShyUser_Is_Public", skyUser.ShyUser_Is_Public);
            cmd.Parameters.AddWithValue("@ShyUser_Time_Limit", skyUser.ShyUser_Time_Limit);
            cmd.Parameters.AddWithValue("@SkyUser_Time_Usage", skyUser.SkyUser_Time_Usage);
            cmd.Parameters.AddWithValue("@SkyUser_Time_Total", skyUser.SkyUser_Time_Total);
            cmd.Parameters.AddWithValue("@SkyUser_Expiry_Date", skyUser.SkyUser_Expiry_Date);
            cmd.Parameters.AddWithValue("@SkyUser_Create_Time", skyUser.SkyUser_Create_Time);
            cmd.Parameters.AddWithValue("@SkyUser_Update_Time", skyUser.SkyUser_Update_Time);
            cmd.Parameters.AddWithValue("@SkyUser_SkyCustomerNo", skyUser.SkyUser_SkyCustomerNo);
            // Captures the procedure's RETURN status, which is how the new key comes back. For
            // example, a procedure ending with RETURN 42 leaves 42 in SkyUser_ID.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnValue);
            conn.Open();
            cmd.ExecuteNonQuery();
            // Read after ExecuteNonQuery finishes, which is when the return value is filled in. If
            // the value were still null, Convert.ToInt64 would yield 0.
            skyUser.SkyUser_ID = Convert.ToInt64(returnValue.Value);
            conn.Close();
        }
        /// <summary>
        /// Rewrites the existing row found by SkyUser_ID with the values held in the object.
        /// </summary>
        public static void UpdatePub_SkyUser(Pub_SkyUser skyUser)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_SkyUser", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The customer and user references, the two time counters and the create time are not
            // sent, so this call offers no new values for them.
            cmd.Parameters.AddWithValue("@SkyUser_ID", skyUser.SkyUser_ID);
            cmd.Parameters.AddWithValue("@SkyUser_Username", skyUser.SkyUser_Username);
            cmd.Parameters.AddWithValue("@ShyUser_NickName", skyUser.ShyUser_NickName);
            cmd.Parameters.AddWithValue("@ShyUser_FName", skyUser.ShyUser_FName);
            cmd.Parameters.AddWithValue("@ShyUser_LName", skyUser.ShyUser_LName);
            cmd.Parameters.AddWithValue("@ShyUser_Email", skyUser.ShyUser_Email);
            cmd.Parameters.AddWithValue("@SkyUser_Password", skyUser.SkyUser_Password);
            cmd.Parameters.AddWithValue("@ShyUser_Gender", skyUser.ShyUser_Gender);
            cmd.Parameters.AddWithValue("@ShyUser_Status", skyUser.ShyUser_Status);
            cmd.Parameters.AddWithValue("@ShyUser_Is_Public", skyUser.ShyUser_Is_Public);
            cmd.Parameters.AddWithValue("@ShyUser_Time_Limit", skyUser.ShyUser_Time_Limit);
            cmd.Parameters.AddWithValue("@SkyUser_Expiry_Date", skyUser.SkyUser_Expiry_Date);
            cmd.Parameters.AddWithValue("@SkyUser_Update_Time", skyUser.SkyUser_Update_Time);
            cmd.Parameters.AddWithValue("@SkyUser_SkyCustomerNo", skyUser.SkyUser_SkyCustomerNo);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        /// <summary>
        /// Returns the row count reported by ExecuteNonQuery. That is 1 for one deleted row and 0
        /// when the ID does not exist, or -1 if the procedure turns row counts off.
        /// </summary>
        public static int DeletePub_SkyUser(Int64 SkyUser_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_SkyUser", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SkyUser_ID", SkyUser_ID);
            conn.Open();
            int nr = cmd.ExecuteNonQuery();
            conn.Close();
            return nr;
        }
        /// <summary>
        /// Any mix of the three filters can be given. The result is always a fresh object, so when
        /// no row matches, the caller gets defaults such as SkyUser_ID 0 and null strings rather
        /// than null.
        /// </summary>
        public static Pub_SkyUser SelectPub_SkyUser(Int64? SkyUser_ID = null, String SkyUser_SkyCustomerNo = null, Int64? Customer_ID = null)
        {
            Pub_SkyUser skyUser = new Pub_SkyUser();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_SkyUser", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Only non-null filters are added as parameters, and omitted ones are not sent to the
            // procedure at all.
            if (SkyUser_ID != null)
            {
                cmd.Parameters.AddWithValue("@SkyUser_ID", SkyUser_ID);
            }
            if (Customer_ID != null)
            {
                cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            }
            if (SkyUser_SkyCustomerNo != null)
            {
                cmd.Parameters.AddWithValue("@SkyUser_SkyCustomerNo", SkyUser_SkyCustomerNo);
            }
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            // Only the first row is read, even if the lookup matches several.
            if (rd.Read())
            {
                // Each column is copied only when it is not NULL. A NULL leaves the property at
                // its default, for example 0 for the gender or null for the time limit.
                if(rd["ShyUser_Gender"]!= DBNull.Value) { skyUser.ShyUser_Gender = Convert.ToInt32(rd["ShyUser_Gender"]); }
                if(rd["ShyUser_Status"]!= DBNull.Value) { skyUser.ShyUser_Status = Convert.ToInt32(rd["ShyUser_Status"]); }
                if(rd["ShyUser_Time_Limit"]!= DBNull.Value) { skyUser.ShyUser_Time_Limit = Convert.ToInt32(rd["ShyUser_Time_Limit"]); }
                if(rd["SkyUser_Time_Usage"]!= DBNull.Value) { skyUser.SkyUser_Time_Usage = Convert.ToInt32(rd["SkyUser_Time_Usage"]); }
                if(rd["SkyUser_Time_Total"]!= DBNull.Value) { skyUser.SkyUser_Time_Total = Convert.ToInt32(rd["SkyUser_Time_Total"]); }
                if(rd["SkyUser_Expiry_Date"]!= DBNull.Value) { skyUser.SkyUser_Expiry_Date = Convert.ToDateTime(rd["SkyUser_Expiry_Date"]); }
                if(rd["SkyUser_Create_Time"]!= DBNull.Value) { skyUser.SkyUser_Create_Time = Convert.ToDateTime(rd["SkyUser_Create_Time"]); }
                if(rd["SkyUser_Update_Time"]!= DBNull.Value) { skyUser.SkyUser_Update_Time = Convert.ToDateTime(rd["SkyUser_Update_Time"]); }
                if(rd["ShyUser_Is_Public"]!= DBNull.Value) { skyUser.ShyUser_Is_Public = Convert.ToBoolean(rd["ShyUser_Is_Public"]); }
                if(rd["SkyUser_ID"]!= DBNull.Value) { skyUser.SkyUser_ID = Convert.ToInt64(rd["SkyUser_ID"]); }
                if(rd["SkyUser_Customer_Ref"]!= DBNull.Value) { skyUser.SkyUser_Customer_Ref = Convert.ToInt64(rd["SkyUser_Customer_Ref"]); }
                if(rd["SkyUser_User_ID"]!= DBNull.Value) { skyUser.SkyUser_User_ID = Convert.ToInt64(rd["SkyUser_User_ID"]); }
                if(rd["SkyUser_Username"]!= DBNull.Value) { skyUser.SkyUser_Username = Convert.ToString(rd["SkyUser_Username"]); }
                if(rd["ShyUser_NickName"]!= DBNull.Value) { skyUser.ShyUser_NickName = Convert.ToString(rd["ShyUser_NickName"]); }
                if(rd["ShyUser_FName"]!= DBNull.Value) { skyUser.ShyUser_FName = Convert.ToString(rd["ShyUser_FName"]); }
                if(rd["ShyUser_LName"]!= DBNull.Value) { skyUser.ShyUser_LName = Convert.ToString(rd["ShyUser_LName"]); }
                if(rd["ShyUser_Email"]!= DBNull.Value) { skyUser.ShyUser_Email = Convert.ToString(rd["ShyUser_Email"]); }
                if(rd["SkyUser_Password"]!= DBNull.Value) { skyUser.SkyUser_Password = Convert.ToString(rd["SkyUser_Password"]); }
                if(rd["SkyUser_SkyCustomerNo"]!= DBNull.Value) { skyUser.SkyUser_SkyCustomerNo = Convert.ToString(rd["SkyUser_SkyCustomerNo"]); }
            }
            // The reader is closed before the connection, and the object is returned whether or
            // not a row was read.
            rd.Close();
            conn.Close();
            return skyUser;
        }

        #endregion
    }
}
