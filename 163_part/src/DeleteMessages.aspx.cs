/*
 * Deletes a comma-separated list of messages for the signed-in user, then redirects. Page_Load
 * requires a session username and checks each ID with OwnMessage, against the recipient column
 * when sent=0 and against the sender column otherwise. Only owned IDs reach one of three
 * stored-procedure wrappers: RealDelMessagee when del=1, DelMessagee for other received messages,
 * or DelSentMessage. Every database helper opens its own connection per ID and swallows
 * exceptions, so a failed check counts as not owned and a failed delete goes unnoticed. The return
 * address is kept only if it resolves to the current host over http or https.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Admin_DeleteMessages : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a session username the ownership query has no user to match, so the request goes
        // to login first; return keeps the rest of the method from running.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=" + "~/Admin/Default.aspx");
            return;
        }

        // Request.Params also searches form fields, cookies and server variables, so IDList and
        // ReturnURL may arrive by post; sent and del are read only from the query string.
        String ID = Request.Params["IDList"];

        string ReturnURL = Request.Params["ReturnURL"];

        string sent = Request.QueryString["sent"];

        string deleteFlag = Request.QueryString["del"];

        if (!string.IsNullOrEmpty(ID))
        {
            // For example, "12,15" yields two IDs that are checked and deleted one at a time;
            // every entry must parse as an integer.
            var messagesIDs = ID.Split(',');

            for (int i = 0; i < messagesIDs.Length; i++)
            {
                // Any sent value other than "0", including a missing one, checks the sender
                // column; IDs not owned by the user are skipped without notice.
                if (!OwnMessage(Int32.Parse(messagesIDs[i]), sent == "0" ? "RecipientCode" : "SenderCode"))
                    continue;
                if (sent == "0")
                {
                    if (deleteFlag == "1")
                    {
                        RealDelMessagee(Int32.Parse(messagesIDs[i]));
                    }
                    else
                    {
                        DelMessagee(Int32.Parse(messagesIDs[i]));
                    }
                }
                else
                {
                    DelSentMessage(Int32.Parse(messagesIDs[i]));
                }

            }
        }
        // Redirect back.
        if (!string.IsNullOrEmpty(ReturnURL) && !IsLocalUrl(ReturnURL))
        {
            // An absolute or protocol-relative address to another host is replaced by the site
            // root; relative paths resolve to the current host and are kept.
            ReturnURL = "~/";
        }
        Response.Redirect(ReturnURL);
    }
    private bool IsLocalUrl(string url)
    {
        Uri target;
        // The url is resolved against Request.Url, so "Inbox.aspx" takes the current scheme and
        // host, while "//other.host/x" resolves to other.host and fails the host comparison below.
        if (!Uri.TryCreate(Request.Url, url, out target))
        {
            return false;
        }
        return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
            && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
    }
    // The message is the signed-in administrator's: received by them (RecipientCode) or sent by them (SenderCode).
    private bool OwnMessage(int ID, string owner)
    {
        string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        bool own = false;
        try
        {
            // owner is always one of two fixed column names chosen in Page_Load; the ID and
            // username go in as parameters, and a count above zero means this user is in that
            // column.
            SqlCommand myCommand = new SqlCommand("SELECT COUNT(*) FROM Messages WHERE MessageID=@MessageID AND " + owner + "=@username", myConnection);
            myCommand.Parameters.AddWithValue("@MessageID", ID);
            myCommand.Parameters.AddWithValue("@username", Session["username"]);
            myConnection.Open();
            own = Convert.ToInt32(myCommand.ExecuteScalar()) > 0;
        }
        catch (Exception)
        {

        }
        // Runs after success or a caught exception, so the connection is closed either way and own
        // stays false on error.
        myConnection.Close();
        return own;
    }
    private void DelMessagee(int ID)
    {
        string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            // Used for received messages when del is anything but "1".
            SqlCommand myCommand = new SqlCommand("DeleteMessages", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@MessageID", ID);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
        }
        catch (Exception)
        {

        }
        myConnection.Close();
    }
    private void RealDelMessagee(int ID)
    {
        string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            // Called only for received messages with del=1.
            SqlCommand myCommand = new SqlCommand("RealDeleteMessage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@MessageID", ID);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
        }
        catch (Exception)
        {

        }
        myConnection.Close();
    }
    private void DelSentMessage(int ID)
    {
        string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            // Called for every owned ID when sent is not "0".
            SqlCommand myCommand = new SqlCommand("DeleteSentMessage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@MessageID", ID);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
        }
        catch (Exception)
        {

        }
        myConnection.Close();
    }
}
