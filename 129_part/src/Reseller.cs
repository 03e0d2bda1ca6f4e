/*
 * Authenticates accounts from Grp_Customer whose Customer_Kind is 4, then serves profile and group
 * lookups for the signed-in customer. On a password match, verifyPassword or verifyPasswordByEmail
 * store SchoolID and Customer_ID in the ASP.NET session, and GetFullName and GetAccountID later
 * read SchoolID back from that session to scope their queries. GetHighGroupsList and GetGroupsList
 * take school and customer explicitly and form a two-level lookup: first the high groups
 * containing any group tied to the customer, then the groups under one chosen high group. Every
 * method opens its own connection and catches database errors, returning its default value
 * instead.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;

/// <summary>
/// Summary description for Reseller
/// </summary>
public class Reseller
{
    public Reseller()
    {
    }

    /// <summary>
    /// Finds the customer by username among kind 4 rows and compares the stored password to pwd
    /// with ordinal string equality, so case and spacing must match exactly; only the first
    /// returned row is examined.
    /// </summary>
    public bool verifyPassword(string userName, string pwd)
    {
        bool IsVerify = false;

        string strCn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strCn);
        SqlCommand myCommand = new SqlCommand("Select Customer_ID,SchoolID,Customer_Password,Customer_Name From Grp_Customer where (Customer_Username=@Username) AND Customer_Kind=4", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@Username", userName);


        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                string sqlPassword = myReader["Customer_Password"].ToString();
                if (sqlPassword == pwd)
                {
                    IsVerify = true;
                    // These session values are what GetFullName and GetAccountID later rely on;
                    // they are written only on a match, so a failed attempt leaves any earlier
                    // session values unchanged.
                    HttpContext.Current.Session["SchoolID"] = myReader["SchoolID"];
                    HttpContext.Current.Session["Customer_ID"] = myReader["Customer_ID"];
                }
                else
                {
                    IsVerify = false;
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            // The finally block closes the connection even when the query throws, because the
            // empty catch lets execution continue on to the return.
            myConnection.Close();
        }

        return IsVerify;

    }

    /// <summary>
    /// Same check as verifyPassword but keyed on Customer_Email; if several kind 4 rows share an
    /// email, the first row the database returns decides.
    /// </summary>
    public bool verifyPasswordByEmail(string EMail, string pwd)
    {
        bool IsVerify = false;

        string strCn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strCn);
        SqlCommand myCommand = new SqlCommand("Select Customer_ID,SchoolID,Customer_Password,Customer_Name From Grp_Customer where (Customer_Email=@Customer_Email) And Customer_Kind=4", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@Customer_Email", EMail);


        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                string sqlPassword = myReader["Customer_Password"].ToString();
                if (sqlPassword == pwd)
                {
                    IsVerify = true;

                    HttpContext.Current.Session["SchoolID"] = myReader["SchoolID"];
                    HttpContext.Current.Session["Customer_ID"] = myReader["Customer_ID"];
                }
                else
                {
                    IsVerify = false;
                }
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }

        return IsVerify;

    }

    /// <summary>
    /// Reads the stored password and, only when it equals oldPassword, overwrites it with
    /// newPassword on the same command and open connection; this lookup has no Customer_Kind or
    /// SchoolID filter and takes its connection string from users.ConnStr.
    /// </summary>
    public bool ChangePassword(int resellerId, string oldPassword, string newPassword)
    {
        bool Succeed = false;
        string pwd = "";

        SqlConnection myConnection = new SqlConnection(users.ConnStr);
        SqlCommand myCommand = new SqlCommand("Select Customer_Password From Grp_Customer where Customer_ID=@Customer_ID", myConnection);
        myCommand.Parameters.AddWithValue("@Customer_ID", resellerId);

        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                pwd = myReader["Customer_Password"].ToString();
            }
            myReader.Close();

            if (pwd == oldPassword)
            {
                // Reusing myCommand keeps the @Customer_ID parameter already attached, so the
                // update targets the same row just read and only @Password needs adding.
                myCommand.CommandText = "update Grp_Customer Set Customer_Password=@Password where Customer_ID=@Customer_ID";
                myCommand.Parameters.AddWithValue("@Password", newPassword);
                myCommand.ExecuteNonQuery();

                // Reached only when the passwords matched and the update did not throw; an
                // exception skips this line and the method returns false.
                Succeed = true;
            }
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }

        return Succeed;
    }

    public string GetFullName(int Customer_ID)
    {
        // Default returned when no row matches or the query fails, so the caller gets display text
        // in either case.
        string FullName = "خوش آمدید";
        string strCn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strCn);
        SqlCommand myCommand = new SqlCommand("Select Customer_Name From Grp_Customer where (Customer_ID=@Customer_ID) And (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@Customer_ID", Customer_ID);
        // Scopes the lookup to the school a successful verify call stored in session, so a
        // Customer_ID belonging to another school returns the default.
        myCommand.Parameters.AddWithValue("@SchoolID", HttpContext.Current.Session["SchoolID"]);

        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // A database null in Customer_Name converts to an empty string here, replacing the
                // default text.
                FullName = myReader[0].ToString();
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }

        return FullName;

    }

    /// <summary>
    /// Returns Customer_Account_Ref for the customer within the session's school, or 0 when no row
    /// matches.
    /// </summary>
    public int GetAccountID(int Customer_ID)
    {
        int Account_ID = 0;
        string strCn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strCn);
        SqlCommand myCommand = new SqlCommand("Select Customer_Account_Ref From Grp_Customer where (Customer_ID=@Customer_ID) And (SchoolID=@SchoolID)", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@Customer_ID", Customer_ID);
        myCommand.Parameters.AddWithValue("@SchoolID", HttpContext.Current.Session["SchoolID"]);

        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // A null Customer_Account_Ref makes Convert.ToInt32 throw InvalidCastException,
                // which the catch absorbs, so the method returns 0 in that case too.
                Account_ID = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }

        return Account_ID;

    }

    /// <summary>
    /// Returns a DataSet whose first table lists HighGroupID and HighGroupName; if the query fails
    /// the DataSet comes back with no tables, so callers check Tables.Count before indexing.
    /// </summary>
    public DataSet GetHighGroupsList(Guid SchoolID, int Customer_ID)
    {
        // The innermost query collects group IDs tied to the customer in
        // Grp_OrganizationGropusRel, the middle one maps them to their HighGroupID, and the outer
        // one returns each matching HighGroups row once even when several of the customer's groups
        // share it; @SchoolID filters both the link rows and the high groups.
        string strSql1 = "Select HighGroupID,HighGroupName " +
            "From HighGroups " +
        " where(HighGroupID in (Select HighGroupID From Groups Where GroupID in " +
        " (Select[OrganizationGropusRel_Group_Ref] From[dbo].[Grp_OrganizationGropusRel] " +
        "Where[OrganizationGropusRel_Customer_Ref] = @Customer_ID AND SchoolID = @SchoolID)  )) " +
        "And(SchoolID = @SchoolID) ";
        DataSet DS = new DataSet();

        string strCn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strCn);
        SqlDataAdapter myAdapter = new SqlDataAdapter(strSql1, myConnection);
        myAdapter.SelectCommand.CommandType = CommandType.Text;
        myAdapter.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myAdapter.SelectCommand.Parameters.AddWithValue("@Customer_ID", Customer_ID);

        try
        {
            myConnection.Open();
            // Fill leaves an already opened connection open, which is why the finally block still
            // closes it.
            myAdapter.Fill(DS);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }

        return DS;
    }

    /// <summary>
    /// Second level of the lookup: given a HighGroupID, such as one from GetHighGroupsList, lists
    /// only the groups under it that are also tied to this customer in the same school.
    /// </summary>
    public DataSet GetGroupsList(Guid SchoolID, int HighGroupID, int Customer_ID)
    {
        string strSql1 = "Select GroupID,GroupName From Groups where (SchoolID=@SchoolID) and (HighGroupID=@HighGroupID) And " +
            "(GroupID in (Select OrganizationGropusRel_Group_Ref From Grp_OrganizationGropusRel Where " +
            "[OrganizationGropusRel_Customer_Ref] = @Customer_ID AND SchoolID=@SchoolID))";
        DataSet DS = new DataSet();

        string strCn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strCn);
        SqlDataAdapter myAdapter = new SqlDataAdapter(strSql1, myConnection);
        myAdapter.SelectCommand.CommandType = CommandType.Text;
        myAdapter.SelectCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        myAdapter.SelectCommand.Parameters.AddWithValue("@HighGroupID", HighGroupID);
        myAdapter.SelectCommand.Parameters.AddWithValue("@Customer_ID", Customer_ID);

        try
        {
            myConnection.Open();
            myAdapter.Fill(DS);
        }
        catch
        {

        }
        finally
        {
            myConnection.Close();
        }

        return DS;
    }


}
