/*
 * Handles user accounts against the database named by the SolmedexConnection connection string:
 * salted SHA1 password hashes, credential checks, profile reads and updates, counters, and
 * per-level and per-school item permissions. Every method opens its own connection, runs one
 * command and closes it, so calls share no state beyond the database. A stored password is the
 * hash of the plain password followed by a per-user salt. CreateSalt and CreatePasswordHash build
 * that pair on write, and verifypassword and ChangePassword rebuild the same concatenation to
 * check it. Most methods swallow errors and return false, 0 or an empty value.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
using System.Collections;

public class users
{
    //اين متد ها براي ايجاد رمز عبور استفاده مي شود
    public static string CreateSalt(int size)
    {
        //Generate a cryptographic random number.
        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
        // The salt length follows from size, because base64 gives 4 characters per 3 bytes,
        // rounded up. The CreateSalt(5) calls below therefore yield 8 characters ending in one
        // '='; a size of 0 gives an empty string.
        byte[] buff = new byte[size];
        rng.GetBytes(buff);

        // Return a Base64 string representation of the random number.
        return Convert.ToBase64String(buff);
    }

    public static string CreatePasswordHash(string pwd, string salt)
    {
        // The password comes first and the salt second. verifypassword and ChangePassword rebuild
        // the string in this order, so changing it here would make every stored hash fail to
        // match.
        string saltAndPwd = pwd + salt;


        // The SHA1 result comes back as a 40-character upper-case hex string. That is the form
        // written to the password column and the form the case-sensitive Equals checks below
        // compare against.
        string hashedPwd =
                 System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(saltAndPwd, "SHA1");
        return hashedPwd;
    }

    public static string ProviderName
    {

        get
        {

            // Returns the connection string itself, the same value as ConnStr, re-read from
            // configuration on each access.
            string webConfigConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            return webConfigConnectionString;
        }
    }
    public static string ConnStr
    {
        get
        {
            string webConfigConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            return webConfigConnectionString;
        }
    }

    public bool verifypassword(string un, string pwd)
    {
        bool verified = false;

        String cs = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(cs);
        // lookupuser must return username, hash and salt as the first three columns, all non-NULL
        // strings, because they are read by position with GetString.
        SqlCommand cmd = new SqlCommand("lookupuser", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@username", un);
        try
        {
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                String username = reader.GetString(0);
                String userpassword = reader.GetString(1);
                String salt = reader.GetString(2);
                reader.Close();
                string passwordAndSalt = pwd + salt;

                String hashedPasswordAndSalt =
                     System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(passwordAndSalt, "SHA1");
                // Example: with pwd "abc" and a stored salt "Xy12Ab3=", the string "abcXy12Ab3="
                // is hashed, and the result is true only if that hex string equals the stored
                // value exactly. No row, a NULL column or any exception leaves verified false.
                verified = hashedPasswordAndSalt.Equals(userpassword);
            }
        }
        catch (Exception ex)
        {
            HttpContext.Current.Response.Write(ex.Message);
        }
        finally
        {

            conn.Close();
        }
        return verified;
    }
    public bool isexistuser(string username)
    {
        bool exist = false;
        SqlConnection conn = new SqlConnection(ConnStr);
        // Any returned row counts, so the result is true as soon as one user row with that name
        // exists; errors give false.
        SqlCommand cmd = new SqlCommand("select username from users where username=@username", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@username", username);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            { exist = true; }
            dr.Close();

        }
        catch
        {
        }
        finally
        {

            conn.Close();
        }
        conn = null;
        cmd = null;
        return exist;
    }

    public string GetUserEmail(string username)
    {
        string email = string.Empty;
        SqlConnection conn = new SqlConnection(ConnStr);
        SqlCommand cmd = new SqlCommand("SELECT [E_mail] FROM [users] WHERE [username] = @username", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@username", username);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // A NULL e-mail makes GetString throw. The catch turns that into an empty string, the
            // same result as an unknown user.
            if (dr.Read())
            { email = dr.GetString(0); }
            else
            { email = string.Empty; }
            dr.Close();
            conn.Close();
        }
        catch
        {
            email = string.Empty;
        }
        conn = null;
        cmd = null;
        return email;
    }
    public string FindUsernameByEmail(string email)
    {
        string username = string.Empty;
        SqlConnection conn = new SqlConnection(ConnStr);
        SqlCommand cmd = new SqlCommand("SELECT [username] FROM [users] WHERE [E_mail] = @E_mail", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@E_mail", email);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // The query has no ORDER BY, so when several users share the address, whichever row
            // the database returns first is the one reported.
            if (dr.Read())
            { username = dr.GetString(0); }
            else
            { username = string.Empty; }
            dr.Close();
            conn.Close();
        }
        catch
        {
            username = string.Empty;
        }
        conn = null;
        cmd = null;
        return username;
    }

    public string GetPassword(string username)
    {
        string password = string.Empty;
        SqlConnection conn = new SqlConnection(ConnStr);
        // Returns the column as stored. ChangePassword and ChangePasswordForce fill it with a
        // salted hash rather than the plain password.
        SqlCommand cmd = new SqlCommand("SELECT [password] FROM [users] WHERE [username] = @username", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@username", username);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            { password = Convert.ToString(dr[0]); }
            else
            { password = string.Empty; }
            dr.Close();
            conn.Close();
        }
        catch
        {
            password = string.Empty;
        }
        conn = null;
        cmd = null;
        return password;
    }
    public bool ValidateUser(string username, string password)
    {
        bool isvalid = false;
        SqlConnection conn = new SqlConnection(ConnStr);
        // The argument is compared with the password column without hashing or salting. True comes
        // back only when the caller passes the stored value itself; verifypassword is the method
        // that accepts a plain password.
        SqlCommand cmd = new SqlCommand("SELECT [username], [password] FROM [users] WHERE [username] = @username And [password] = @password", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@username", username);
        cmd.Parameters.AddWithValue("@password", password);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            { isvalid = true; }
            dr.Close();
            conn.Close();
        }
        catch
        {
            isvalid = false;
        }
        conn = null;
        cmd = null;
        return isvalid;
    }
    public bool ChangePassword(string username, string oldPassword, string newPassword)
    {
        // IsInValid ends up true when the old password matched, and only then is the update
        // attempted; isValid is the value returned.
        bool isValid = false, IsInValid = false;
        string password, passwordoriginal = string.Empty;

        SqlConnection conn = new SqlConnection(ConnStr);
        SqlCommand cmd = new SqlCommand("lookupuser", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@username", username);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // The result of Read is not checked. For an unknown user, the column access that
            // follows throws, the catch leaves IsInValid false, and the method returns false
            // without touching any row.
            dr.Read();
            String name = dr["username"].ToString();
            // Columns are read by name here, so lookupuser must expose username, Password and Salt
            // under those names, as well as in the order verifypassword relies on.
            passwordoriginal = dr["Password"].ToString();
            String salt = dr["Salt"].ToString();
            dr.Close();

            string passwordAndSalt = oldPassword + salt;

            password =
                     System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(passwordAndSalt, "SHA1");
            IsInValid = password.Equals(passwordoriginal);
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
        if (IsInValid)
        {
            // A fresh salt is drawn for every change, so the old salt is discarded along with the
            // old hash.
            string salt = CreateSalt(5);
            string hashedNewPassword = CreatePasswordHash(newPassword, salt);

            // Reuses the connection object that was closed in the finally above. The WHERE clause
            // matches the old hash as well as the username, so the update applies only if the
            // stored hash is still the one just verified. If the hash changed in between, no row
            // is updated and the method returns false.
            SqlCommand cmd2 = new SqlCommand("UPDATE [users] SET [password] = @passwordnew,salt=@salt WHERE [username] = @username And [password] = @password", conn);
            cmd2.CommandType = CommandType.Text;
            cmd2.Parameters.AddWithValue("@passwordnew", hashedNewPassword);
            cmd2.Parameters.AddWithValue("@salt", salt);
            cmd2.Parameters.AddWithValue("@username", username);
            cmd2.Parameters.AddWithValue("@password", passwordoriginal);
            int n = 0;
            try
            {
                conn.Open();
                n = cmd2.ExecuteNonQuery();
                isValid = n > 0;
                conn.Close();
            }
            catch
            {
                isValid = false;
            }
        }
        conn = null;
        return isValid;
    }

    /// <summary>
    /// Sets a new salted hash without checking the old password. Returns true when at least one row
    /// with that username was updated, and false for an unknown username or any error.
    /// </summary>
    public bool ChangePasswordForce(string username, string newPassword)
    {
        bool isValid = false;

        SqlConnection conn = new SqlConnection(ConnStr);

        SqlCommand cmd = new SqlCommand("UPDATE [users] SET [password] = @passwordnew,salt=@salt WHERE [username] = @username ", conn);
        try
        {
            string salt = CreateSalt(5);
            string hashedNewPassword = CreatePasswordHash(newPassword, salt);

            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@passwordnew", hashedNewPassword);
            cmd.Parameters.AddWithValue("@salt", salt);
            cmd.Parameters.AddWithValue("@username", username);

            int n = 0;
            try
            {
                conn.Open();
                n = cmd.ExecuteNonQuery();
                isValid = n > 0;
                conn.Close();
            }
            catch
            {
                isValid = false;
            }
        }
        catch
        {

        }
        finally
        {
            conn.Close();
        }

        return isValid;
    }



    public bool updateuser(string username, string nfullname, string ncountry_city, string ndegree, string ne_mail)
    {
        bool isValid = false;

        SqlConnection conn = new SqlConnection(ConnStr);
        SqlCommand cmd = new SqlCommand("update_users", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@username", username);
        cmd.Parameters.AddWithValue("@fullname", nfullname);
        cmd.Parameters.AddWithValue("@E_mail", ne_mail);
        int n = 0;
        try
        {
            conn.Open();
            n = cmd.ExecuteNonQuery();
            // True only when ExecuteNonQuery reports affected rows. If update_users runs with
            // NOCOUNT on, ExecuteNonQuery gives -1, and this returns false even after a successful
            // update.
            isValid = n > 0;
            conn.Close();
        }
        catch
        {
            isValid = false;
        }
        conn = null;
        return isValid;
    }
    public DataSet showdetailswithoutpass(string username)
    {
        SqlConnection conn = new SqlConnection(ConnStr);
        // select * returns every column of the row, the password and salt columns included.
        SqlDataAdapter da = new SqlDataAdapter("select * from users where username=@username", conn);
        da.SelectCommand.Parameters.AddWithValue("@username", username);
        DataSet ds = new DataSet();
        try
        {
            // The connection is opened before Fill, and Fill leaves an already open connection
            // open, which is why the finally closes it. A failed query can leave the returned
            // DataSet without any table, so Tables[0] is not guaranteed.
            conn.Open();
            da.Fill(ds);
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
        return ds;

    }
    public DataSet showdetailswithpass(string username, string password)
    {
        bool isvalid = false;
        DataSet ds = new DataSet();

        // Rows are loaded only after verifypassword accepts the plain password; a wrong password
        // returns a DataSet with no tables.
        isvalid = verifypassword(username, password);
        if (isvalid)
        {
            SqlConnection conn = new SqlConnection(ConnStr);
            SqlDataAdapter da = new SqlDataAdapter("select * from users where username=@username", conn);
            da.SelectCommand.Parameters.AddWithValue("@username", username);

            try
            {
                conn.Open();
                da.Fill(ds);
            }
            catch
            {
            }
            finally
            {
                conn.Close();
            }
        }
        return ds;

    }
    public int getcount()
    {
        int n = 0;
        SqlConnection conn = new SqlConnection(ConnStr);
        // Count(*) returns an int in SQL Server, matching the GetInt32 read below. Any failure
        // yields 0, the same value as an empty table.
        SqlCommand cmd = new SqlCommand("select Count(*) from users", conn);
        cmd.CommandType = CommandType.Text;
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                n = dr.GetInt32(0);
            }
            dr.Close();
        }
        catch
        {
            n = 0;
        }
        finally
        {
            conn.Close();
        }
        return n;
    }
    public void UpdateVisit()
    {
        // Unlike the other methods, this one has no catch, so a failure of the UpdateVisit
        // procedure reaches the caller; the finally still closes the connection.
        SqlConnection conn = new SqlConnection(ConnStr);
        SqlCommand cmd = new SqlCommand("UpdateVisit", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        try
        {
            conn.Open();
            cmd.ExecuteNonQuery();
        }
        finally
        {
            conn.Close();
        }
    }
    public int GetVisit()
    {
        int n = 0;
        SqlConnection conn = new SqlConnection(ConnStr);
        // Reads the Visit column of the first row only, with no ordering. The column must be int
        // for GetInt32, and any failure gives 0.
        SqlCommand cmd = new SqlCommand("select Visit from Visit", conn);
        cmd.CommandType = CommandType.Text;
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                n = dr.GetInt32(0);
            }
            dr.Close();
        }
        catch
        {
            n = 0;
        }
        finally
        {
            conn.Close();
        }
        return n;
    }
    /// <summary>
    /// Collects the keys of disabled items for a level. Each row whose Enable is false adds "item"
    /// plus its ItemID, so ItemID 7 becomes "item7"; enabled rows add nothing.
    /// </summary>
    public ArrayList UserAccessPermission(int LevelID)
    {
        ArrayList arrUser = new ArrayList();

        string webConfigConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(webConfigConnectionString);
        try
        {

            SqlCommand cmd = new SqlCommand("SelectUserAccessPermissions", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            // ItemID is sent as 0 here, while UserAccessPage sends a real ItemID to the same
            // procedure.
            cmd.Parameters.AddWithValue("@ItemID", 0);
            cmd.Parameters.AddWithValue("@LevelID", LevelID);

            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // A NULL Enable makes Convert.ToBoolean throw. The catch then ends the loop, and
                // the list keeps the keys gathered so far.
                if (!Convert.ToBoolean(dr["Enable"]))
                {
                    arrUser.Add("item" + dr["ItemID"].ToString());
                }
            }
        }
        catch
        {
        }
        con.Close();
        return arrUser;
    }
    /// <summary>
    /// Returns the Enable value of the first row for this level and item. result starts false, so
    /// no row or a failed query gives false.
    /// </summary>
    public bool UserAccessPage(int LevelID, int ItemID)
    {
        bool result = false;
        string webConfigConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(webConfigConnectionString);
        try
        {

            SqlCommand cmd = new SqlCommand("SelectUserAccessPermissions", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@LevelID", LevelID);
            cmd.Parameters.AddWithValue("@ItemID", ItemID);
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                result = Convert.ToBoolean(dr["Enable"]);
            }
        }
        catch
        {
        }
        con.Close();
        return result;
    }
    /// <summary>
    /// Same shape as UserAccessPermission, but the rows come from SelectAllGuestItems for one
    /// school, with ItemID sent as 0. Each disabled item adds "item" plus its ItemID.
    /// </summary>
    public ArrayList GuestAccessPermission(Guid SchoolID)
    {
        ArrayList arrUser = new ArrayList();

        string webConfigConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(webConfigConnectionString);
        try
        {

            SqlCommand cmd = new SqlCommand("SelectAllGuestItems", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            cmd.Parameters.AddWithValue("@ItemID", 0);

            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                if (!Convert.ToBoolean(dr["Enable"]))
                {
                    arrUser.Add("item" + dr["ItemID"].ToString());
                }
            }
        }
        catch
        {
        }
        con.Close();
        return arrUser;
    }
    /// <summary>
    /// Reads Enable from the first row for this school and item. result starts true rather than
    /// false as in UserAccessPage, and it keeps that value when no row is read.
    /// </summary>
    public bool GuestAccessPage(Guid SchoolID, int ItemID)
    {
        bool result = true;
        string webConfigConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(webConfigConnectionString);
        try
        {

            SqlCommand cmd = new SqlCommand("SelectAllGuestItems", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@ItemID", ItemID);
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                result = Convert.ToBoolean(dr["Enable"]);
            }
        }
        catch
        {
        }
        con.Close();
        return result;
    }

}
