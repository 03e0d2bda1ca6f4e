/*
 * Data access for teacher accounts: sending a message to a teacher, looking up a name, checking a
 * password by code or email, changing the password, and reading which view items are enabled for a
 * school. Each method opens its own connection from the shared connection string and closes it
 * before returning. The password checks store SchoolID in the session, and GetTeacherFullName and
 * ChangeTeacherPass read it back from there, so a successful check must come first.
 * ChangeTeacherPass also needs TeacherCode already in the session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Collections;

public class Teachers
{ 
    public Teachers()
    {
    }
    /// <summary>
    /// Does nothing when TeacherCode or MessageText is an empty string, so an empty message is
    /// dropped silently. Database errors are rethrown after the connection is closed in finally.
    /// </summary>
    public void insertTchrMessage(string TeacherCode,string SenderStdCode,string SenderTeacher,string MessageText,string FilePath)
    {
        if (TeacherCode != "" && MessageText != "")
        {
            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(connectionString);

            SqlCommand cmd = new SqlCommand("insert_TeacherMessages", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@TeacherCode", TeacherCode);
            cmd.Parameters.AddWithValue("@SenderStdCode", SenderStdCode);
            cmd.Parameters.AddWithValue("@SenderTeacher", SenderTeacher);
            cmd.Parameters.AddWithValue("@MessageText", MessageText);
            cmd.Parameters.AddWithValue("@FilePath", FilePath);
            try
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conn.Close();
            }
        }
    }


    public string GetTeacherFullName(string TeacherCode)
    {
        // Returned unchanged when no teacher matches or the query fails, so callers always get
        // displayable text and never null.
        string out_TchrName = "خوش آمدید";
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        SqlCommand cmd = new SqlCommand("Select TeacherFName+' '+TeacherLName as FullName From Teachers where (TeacherCode=@TeacherCode) And (SchoolID=@SchoolID)", conn);

        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@TeacherCode", TeacherCode);
        // SchoolID comes from the session value set by a successful password check. If it was
        // never set, the query returns no name and the default stays.
        cmd.Parameters.AddWithValue("@SchoolID",HttpContext.Current.Session["SchoolID"]);

        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                out_TchrName = dr["FullName"].ToString();
            }
            dr.Close();
        }
        catch
        {
        }
        finally
        {
            conn.Close();

        }

        return out_TchrName;
    }

    public bool verifyTeacherPassword(string TeacherCode, string pwd, Guid SchoolID)
    {
        bool retVal = false;

        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        SqlCommand cmd = new SqlCommand("Select TeacherCode,Password,TeacherFname,TeacherLName From Teachers where (TeacherCode=@TeacherCode) And (SchoolID=@SchoolID)", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@TeacherCode", TeacherCode);
        cmd.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // Reads the password by position, so Password must stay the second column of the
                // SELECT. A NULL password makes GetString throw, which the empty catch turns into
                // a false result.
                string pass = dr.GetString(1);
                if (pass == pwd)
                {
                    retVal = true;
                    // Storing SchoolID here is what the session-based methods later depend on.
                    HttpContext.Current.Session["SchoolID"] = SchoolID;
                }
                else
                {
                    retVal = false;
                }
            }
            dr.Close();
        }
        catch
        {
        }
        finally
        {
            conn.Close();

        }

        return retVal;
    }
    /// <summary>
    /// Same check as verifyTeacherPassword but keyed by Email. If several rows share the email
    /// within a school, only the first row read is compared.
    /// </summary>
    public bool verifyTeacherPasswordByEmail(string EMail, string pwd, Guid SchoolID)
    {
        bool retVal = false;

        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        SqlCommand cmd = new SqlCommand("Select TeacherCode,Password,TeacherFname,TeacherLName From Teachers where (Email=@Email) And (SchoolID=@SchoolID)", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@Email", EMail);
        cmd.Parameters.AddWithValue("@SchoolID", SchoolID);

        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                string pass = dr.GetString(1);
                if (pass == pwd)
                {
                    retVal = true;
                    HttpContext.Current.Session["SchoolID"] = SchoolID;
                }
                else
                {
                    retVal = false;
                }
            }
            dr.Close();
        }
        catch
        {
        }
        finally
        {
            conn.Close();

        }

        return retVal;
    }


    public bool ChangeTeacherPass(string Newpass)
    {
        bool retVal = false;
        HttpContext context = HttpContext.Current;

        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        // Sent is set to 3 together with the new password. Both the teacher code and the school
        // must match for a row to change.
        SqlCommand cmd = new SqlCommand("Update Teachers Set Password=@Password,Sent=3 where TeacherCode=@TeacherCode And SchoolID=@SchoolID", conn);
        cmd.CommandType = CommandType.Text;
        // Built before the try block, so a missing TeacherCode in the session raises
        // NullReferenceException to the caller instead of returning false.
        cmd.Parameters.AddWithValue("@TeacherCode", context.Session["TeacherCode"].ToString());
        cmd.Parameters.AddWithValue("@Password", Newpass);
        cmd.Parameters.AddWithValue("@SchoolID", context.Session["SchoolID"]);

        try
        {
            conn.Open();
            // Returns true when at least one row was updated. No matching row returns false, as
            // does any database error.
            if (cmd.ExecuteNonQuery() > 0)
            {
                retVal = true;
            }
        }
        catch
        {
            retVal = false;
        }
        finally
        {
            conn.Close();
        }

        return retVal;       
    }

    public ArrayList TeacherAccessPermission(Guid SchoolID)
    {
        ArrayList out_List = new ArrayList();

        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("SelectAllTeacherViewItems", conn);

            cmd.CommandType = CommandType.StoredProcedure;
            // A timeout of 0 lets the procedure run without a time limit.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);           
            // ItemID is passed as 0 here, and every row the procedure returns is scanned.
            cmd.Parameters.AddWithValue("@ItemID", 0);

            conn.Open();
           SqlDataReader dr= cmd.ExecuteReader();
           while (dr.Read())
           {
               // Only disabled items are collected, each as "item" plus its ID: a row with ItemID
               // 7 and Enable false adds "item7". A DBNull Enable makes Convert.ToBoolean throw,
               // which closes the connection and rethrows.
               if (!Convert.ToBoolean(dr["Enable"]))
               {
                   out_List.Add("item"+dr["ItemID"]);
               }
           }
           
        }
        catch
        {
            conn.Close();
            throw;
        }
        conn.Close();

        return out_List;
    }

    public bool TeacherAccessPage(Guid SchoolID ,int ItemID)
    {
        // Access defaults to true, so an item with no row for the school is allowed. Only a
        // returned row with Enable false, or any error, denies it, and only the first row is read.
        bool retVal = true;

        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("SelectAllTeacherViewItems", conn);

            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@ItemID", ItemID);
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
           {
               retVal = Convert.ToBoolean(dr["Enable"]);
           }

        }
        catch
        {
            retVal = false;
        }
        conn.Close();

        return retVal;
    }
}
