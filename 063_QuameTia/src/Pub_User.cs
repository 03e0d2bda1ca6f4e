/*
 * Reads and writes user rows through stored procedures, with each static method opening and
 * closing its own connection from the DefaultConnection string. Insert and update turn null
 * strings and a null customer reference into DBNull.Value, so the database receives SQL NULL.
 * Insert then copies the procedure's return value into User_ID. SelectPub_User fills a fresh
 * object from the first matching row, found by numeric ID or by Guid. The two CanDelete methods
 * return the first value the database sends back, as text.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Pub_User
    {
        #region -----------------------------  Properties  ----------------------------

        /// <summary>
        /// Numeric key from the database. InsertPub_User sets it, and update, delete and the
        /// CanDelete checks use it to find the row.
        /// </summary>
        public long User_ID { set; get; }
        public long User_Company_Ref { set; get; }
        /// <summary>
        /// Nullable, so a user with no customer link is stored and read back as null.
        /// User_Company_Ref, by contrast, always holds a number.
        /// </summary>
        public long? User_Customer_Ref { set; get; }
        public string User_FName { set; get; }
        public string User_LName { set; get; }
        public string User_Phone { set; get; }
        public string User_Mobile { set; get; }
        public string User_Email { set; get; }
        public bool User_EmailConfirmed { set; get; }
        public bool User_MobileConfirmed { set; get; }
        public bool User_IsMain { set; get; }
        /// <summary>
        /// A second key, separate from User_ID, which SelectPub_User can also use to look a user
        /// up.
        /// </summary>
        public Guid User_UserID { set; get; }
        public string User_Permission { set; get; }

        #endregion

        
        #region ---------------------------  Methods   ----------------------------

        /// <summary>
        /// Overwrites the row with this User_ID using the object's values. The company reference is
        /// not sent, so this call offers no new value for it.
        /// </summary>
        public static void UpdatePub_User(Pub_User user)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_User", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@User_ID", user.User_ID);
            // The cast to object lets ?? swap a null for DBNull.Value, which makes the parameter
            // carry SQL NULL. For example, a customer reference of null gives NULL, and a
            // reference of 7 gives 7.
            cmd.Parameters.AddWithValue("@User_Customer_Ref", (object)user.User_Customer_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_FName", (object)user.User_FName ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_LName", (object)user.User_LName ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_Phone", (object)user.User_Phone ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_Mobile", (object)user.User_Mobile ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_Email", (object)user.User_Email ?? DBNull.Value);
            // The bool and Guid properties can never be null, so they are passed without the
            // DBNull swap.
            cmd.Parameters.AddWithValue("@User_EmailConfirmed", user.User_EmailConfirmed);
            cmd.Parameters.AddWithValue("@User_MobileConfirmed", user.User_MobileConfirmed);
            cmd.Parameters.AddWithValue("@User_IsMain", user.User_IsMain);
            cmd.Parameters.AddWithValue("@User_UserID", user.User_UserID);
            cmd.Parameters.AddWithValue("@User_Permission", (object)user.User_Permission ?? DBNull.Value);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        /// <summary>
        /// Uses the same null handling as the update, but sends the company reference instead of
        /// the ID. It then writes the procedure's RETURN value into user.User_ID.
        /// </summary>
        public static void InsertPub_User(ref Pub_User user)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_User", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@User_Company_Ref", user.User_Company_Ref);
            cmd.Parameters.AddWithValue("@User_Customer_Ref", (object)user.User_Customer_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_FName", (object)user.User_FName ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_LName", (object)user.User_LName ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_Phone", (object)user.User_Phone ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_Mobile", (object)user.User_Mobile ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_Email", (object)user.User_Email ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@User_EmailConfirmed", user.User_EmailConfirmed);
            cmd.Parameters.AddWithValue("@User_MobileConfirmed", user.User_MobileConfirmed);
            cmd.Parameters.AddWithValue("@User_IsMain", user.User_IsMain);
            cmd.Parameters.AddWithValue("@User_UserID", user.User_UserID);
            cmd.Parameters.AddWithValue("@User_Permission", (object)user.User_Permission ?? DBNull.Value);
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnValue);
            conn.Open();
            cmd.ExecuteNonQuery();
            // Read once ExecuteNonQuery has finished. A null return value would make
            // Convert.ToInt64 yield 0.
            user.User_ID = Convert.ToInt64(returnValue.Value);
            conn.Close();
        }
        /// <summary>
        /// Returns the affected-row count reported by ExecuteNonQuery, for example 1 when a row was
        /// removed and 0 when none matched.
        /// </summary>
        public static int DeletePub_User(Int64 User_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_User", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@User_ID", User_ID);
            conn.Open();
            int nr = cmd.ExecuteNonQuery();
            conn.Close();
            return nr;
        }
        /// <summary>
        /// Either key or both may be given, and only the non-null ones become parameters. With no
        /// match, the caller still gets a new object with User_ID 0 and null strings, not null.
        /// </summary>
        public static Pub_User SelectPub_User(Int64? User_ID = null, Guid? User_UserID = null)
        {
            Pub_User user = new Pub_User();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_User", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            if (User_ID != null)
            {
                cmd.Parameters.AddWithValue("@User_ID", User_ID);
            }
            if (User_UserID != null)
            {
                cmd.Parameters.AddWithValue("@User_UserID", User_UserID);
            }
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            // Only the first row is used. A NULL column leaves its property at the default, for
            // example false for the flags.
            if (rd.Read())
            {
                // Going through ToString lets Guid.Parse accept the column whether the provider
                // hands back a Guid or its text form.
                if (rd["User_UserID"] != DBNull.Value) { user.User_UserID = Guid.Parse(rd["User_UserID"].ToString()); }
                if (rd["User_EmailConfirmed"] != DBNull.Value) { user.User_EmailConfirmed = Convert.ToBoolean(rd["User_EmailConfirmed"]); }
                if (rd["User_MobileConfirmed"] != DBNull.Value) { user.User_MobileConfirmed = Convert.ToBoolean(rd["User_MobileConfirmed"]); }
                if (rd["User_IsMain"] != DBNull.Value) { user.User_IsMain = Convert.ToBoolean(rd["User_IsMain"]); }
                if (rd["User_ID"] != DBNull.Value) { user.User_ID = Convert.ToInt64(rd["User_ID"]); }
                if (rd["User_Company_Ref"] != DBNull.Value) { user.User_Company_Ref = Convert.ToInt64(rd["User_Company_Ref"]); }
                if (rd["User_Customer_Ref"] != DBNull.Value) { user.User_Customer_Ref = Convert.ToInt64(rd["User_Customer_Ref"]); }
                if (rd["User_FName"] != DBNull.Value) { user.User_FName = Convert.ToString(rd["User_FName"]); }
                if (rd["User_LName"] != DBNull.Value) { user.User_LName = Convert.ToString(rd["User_LName"]); }
                if (rd["User_Phone"] != DBNull.Value) { user.User_Phone = Convert.ToString(rd["User_Phone"]); }
                if (rd["User_Mobile"] != DBNull.Value) { user.User_Mobile = Convert.ToString(rd["User_Mobile"]); }
                if (rd["User_Email"] != DBNull.Value) { user.User_Email = Convert.ToString(rd["User_Email"]); }
                if (rd["User_Permission"] != DBNull.Value) { user.User_Permission = Convert.ToString(rd["User_Permission"]); }
            }
            rd.Close();
            conn.Close();
            return user;
        }
        /// <summary>
        /// Gives the first column of the first row as text. It returns an empty string when no row
        /// comes back or the value is NULL, and the meaning of a non-empty answer lies with the
        /// procedure.
        /// </summary>
        public static String CanDeleteUser(Int64 User_ID)
        {
            String ret = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteUser", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@User_ID", User_ID);
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                ret = Convert.ToString(rd[0]);
            }
            rd.Close();
            conn.Close();
            return ret;
        }
        /// <summary>
        /// Works like CanDeleteUser but also sends the branch ID, so the answer concerns one user
        /// within one branch.
        /// </summary>
        public static String CanDeleteUserBranch(Int64 User_ID,Int64 Branch_ID)
        {
            String ret = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteUserBranch", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@User_ID", User_ID);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            conn.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                ret = Convert.ToString(rd[0]);
            }
            rd.Close();
            conn.Close();
            return ret;
        }

        #endregion

    }
}
