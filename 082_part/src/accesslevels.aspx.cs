/*
 * Admin page that lists access levels in a repeater and deletes one on request. Page_Load first
 * checks that the session holds a username and that the session's level may open this page, then
 * binds the list on the first request only. A "delLevel" command refuses the delete while
 * UseLevelID finds users holding that level. Otherwise it runs the same stored procedure in delete
 * mode, and when rows were affected it removes the level's detail rows and rebinds the list.
 * Database errors are shown in FailureText instead of being thrown.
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

public class Admin_AccessLevels : System.Web.UI.Page
{
    protected Literal FailureText;
    protected Repeater rptr;

    /// <summary>
    /// Used only for the page permission check in Page_Load.
    /// </summary>
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // Assumes LevelID was stored in the session together with username; if it is missing,
        // ToString throws.
        Int32 LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // A false answer for this level and page 1 sends the user to the access-denied page before
        // anything is bound.
        if (!usr.UserAccessPage(LevelID, 1))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }


        // Binding only on the first request lets postbacks keep the repeater's items, so
        // rptr_ItemCommand can still fire.
        if (!IsPostBack)
        {
            LoadLevels();

        }
    }

    public void LoadLevels()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection sqlConn = new SqlConnection(ConnectionString);


        try
        {

            SqlCommand cmd = new SqlCommand("SelDelAccessLevels", sqlConn);

            cmd.CommandType = CommandType.StoredProcedure;
            // A timeout of 0 makes the command wait without limit.
            cmd.CommandTimeout = 0;
            // The same procedure serves listing here with LevelID 0 and Mode 1, and deleting in
            // rptr_ItemCommand with Mode 3.
            cmd.Parameters.AddWithValue("@LevelID", 0);
            cmd.Parameters.AddWithValue("@Mode", 1);
            cmd.Parameters.AddWithValue("@username", Session["username"]);

            sqlConn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            // The repeater reads the open reader during DataBind, so the reader is closed only
            // after binding.
            rptr.DataSource = sdr;
            rptr.DataBind();

            sdr.Close();

        }
        catch (SqlException SqlErr)
        {
            FailureText.Text = "خطای پایگاه داده" + SqlErr.Message;

        }
        catch (Exception e)
        {
            FailureText.Text = "خطا1: " + e.Message;

        }
        finally
        {
            sqlConn.Close();
        }
    }

    protected void rptr_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delLevel")
        {
            int LevelID = Convert.ToInt32(e.CommandArgument);
            // While any user holds the level, the page shows a message and returns, so nothing is
            // deleted.
            if (UseLevelID(LevelID))
            {
                FailureText.Text = "این سطح دسترسی به کاربر یا کاربرانی اختصاص داده شده است";
                return;
            }
            string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection sqlConn = new SqlConnection(ConnectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("SelDelAccessLevels", sqlConn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@LevelID", e.CommandArgument);
                cmd.Parameters.AddWithValue("@Mode", 3);
                cmd.Parameters.AddWithValue("@username", Session["username"]);
                sqlConn.Open();
                // Affected rows gate the cleanup: a result of 1 deletes the details and reloads
                // the list, while 0 or -1 leaves the page unchanged.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    DeleteAllDetails(LevelID);
                    LoadLevels();
                }
            }
            catch (Exception SqlErr)
            {
                FailureText.Text = "خطای پایگاه داده:" + SqlErr.Message;
            }
            // The catch above does not rethrow, so this close runs after errors as well.
            sqlConn.Close();
        }
    }

    /// <summary>
    /// Returns true only when the first row's UserCount is above 0. No row, a count of 0, or an
    /// error all return false, and an error leaves its message in FailureText.
    /// </summary>
    protected bool UseLevelID(int LevelID)
    {
        bool ret = false;
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection sqlConn = new SqlConnection(ConnectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("UseLevelID", sqlConn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@LevelID", LevelID);
            sqlConn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            if (sdr.Read())
            {
                Int32 count = Convert.ToInt32(sdr["UserCount"]);
                if (count > 0)
                {
                    ret = true;

                }
            }
        }
        catch (Exception SqlErr)
        {
            FailureText.Text = "خطای پایگاه داده:" + SqlErr.Message;
        }
        sqlConn.Close();
        return ret;
    }
    /// <summary>
    /// Closes the connection on every path but swallows any exception, so the caller cannot tell
    /// whether the details were removed.
    /// </summary>
    protected void DeleteAllDetails(int LevelID)
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection sqlConn = new SqlConnection(ConnectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("DeleteAllAccessLevelDtls", sqlConn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@LevelID", LevelID);
            sqlConn.Open();
            cmd.ExecuteReader();
            sqlConn.Close();
        }
        catch
        {
            sqlConn.Close();
        }

    }

}
