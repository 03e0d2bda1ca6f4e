/*
 * Shows a paged list of a user's messages for one school, either sent messages or received ones
 * filtered by type and deleted flag, and lets each listed message be deleted. Page_Load checks the
 * session and access level, copies query-string options into ViewState, and on first load asks a
 * count procedure for the total so it can store the From/To row range. FillData then runs the
 * matching list procedure for the requested page and binds its reader straight to the repeater.
 * The delete handler calls FillData again on postback, relying on ViewState values that Page_Load
 * refreshes before its postback check.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Configuration;

public partial class Admin_Inbox2 : System.Web.UI.Page
{
    #region

    private int PageSize = 15;

    /// <summary>
    /// Shared by Page_Load and FillData; FillData replaces Cnc, Cmd and reader with its own, so
    /// after it returns these fields refer to FillData's objects.
    /// </summary>
    private SqlConnection Cnc = null;
    private SqlCommand Cmd = null;
    private SqlDataReader reader = null;
    private Students std = new Students();

    #endregion

    #region Event Handler


    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a username the page writes a red notice and stops, so no ViewState values are
        // set and nothing is bound.
        if (Session["username"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }
        users usr = new users();
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // UserAccessPage decides from the session level whether this page may be shown; on refusal
        // the whole panel is hidden.
        if (usr.UserAccessPage(LevelID, 301) == false)
        {
            Response.Write("<span style='color:red;'>شما دسترسی به مشاهده پیام ها را ندارید</span>");
            pnlAll.Visible = false;
            return;
        }
     
        // schoolid must be a GUID string; the Guid constructor throws otherwise, and this line is
        // outside any try block.
        Guid SchoolID = new Guid(Request.QueryString["schoolid"]);

        // Each option is copied only when present in the query string, so an absent one keeps
        // whatever ViewState already holds.
        if (Request.QueryString["pageindex"] != null)
            ViewState["PageIndex"] = Request.QueryString["pageindex"];

        if (Request.QueryString["typ"] != null)
            ViewState["typ"] = Request.QueryString["typ"];

        if (Request.QueryString["del"] != null)
            ViewState["del"] = Request.QueryString["del"];

        if (Request.QueryString["sent"] != null)
            ViewState["sent"] = Request.QueryString["sent"];

        // These assignments come before the IsPostBack check so that FillData, when called from
        // the delete handler on postback, still finds the school and user.
        ViewState["SchoolID"] = SchoolID;
        ViewState["username"] = Session["username"];

        if (IsPostBack)
            return;

        // Default range; it stays 0 to 0 when the count query returns no row, a NULL, or zero.
        ViewState["From"] = 0;
        ViewState["To"] = 0;

        // sent=1 selects the sent-message procedures, which take a fixed message type of 0 and
        // ignore typ and del.
        if (ViewState["sent"] != null && ViewState["sent"].ToString() == "1")
        {
            try
            {
                //Get Records Count
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

                Cmd = new SqlCommand("SelectAllSentUserMessagesCount", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@MessageType", 0);
                Cmd.Parameters.AddWithValue("@UserCode", ViewState["username"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

                Cnc.Open();

                reader = Cmd.ExecuteReader();
                //Record Exist
                if (reader.Read() && !reader.IsDBNull(0))
                {
                    int From = 0;
                    int To = 0;
                    //Get Total Records Count
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);

                    // Example with PageSize 15: page 2 gives From 16 and To 30; with 20 records To
                    // is clipped to 20, so the range reads 16 to 20.
                    if (ViewState["TotalRecords"].ToString() == "0")
                    {
                        From = 0;
                        To = 0;
                    }
                    else
                    {
                        From = PageSize * (Convert.ToInt32(ViewState["PageIndex"]) - 1) + 1;
                        To = PageSize * Convert.ToInt32(ViewState["PageIndex"]);

                        if (To > Convert.ToInt32(ViewState["TotalRecords"]))
                            To = Convert.ToInt32(ViewState["TotalRecords"]);

                        ViewState["From"] = From;
                        ViewState["To"] = To;
                    }
                }



                // The count reader and its connection are closed before FillData opens a
                // connection of its own.
                reader.Close();
                Cnc.Close();

                FillData();

                // Closes whichever connection FillData left in Cnc, which is still open if
                // FillData's query failed before reaching its own Close.
                Cnc.Close();
            }
            catch (Exception ex)
            {
                // Errors are written into the response rather than rethrown, so the rest of the
                // page still renders.
                Response.Write(ex.Message);
            }
        }

        else
        {
            // Received-message branch: del and typ from ViewState become @Deleted and @MessageType
            // exactly as they were stored.
            try
            {
                //Get Records Count
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

                Cmd = new SqlCommand("SelectAllUserMessagesCount", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@Deleted", ViewState["del"]);
                Cmd.Parameters.AddWithValue("@MessageType", ViewState["typ"]);
                Cmd.Parameters.AddWithValue("@UserCode", ViewState["username"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

                Cnc.Open();

                reader = Cmd.ExecuteReader();
                //Record Exist
                if (reader.Read() && !reader.IsDBNull(0))
                {
                    int From = 0;
                    int To = 0;
                    //Get Total Records Count
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);

                    if (ViewState["TotalRecords"].ToString() == "0")
                    {
                        From = 0;
                        To = 0;
                    }
                    else
                    {
                        From = PageSize * (Convert.ToInt32(ViewState["PageIndex"]) - 1) + 1;
                        To = PageSize * Convert.ToInt32(ViewState["PageIndex"]);

                        if (To > Convert.ToInt32(ViewState["TotalRecords"]))
                            To = Convert.ToInt32(ViewState["TotalRecords"]);

                        ViewState["From"] = From;
                        ViewState["To"] = To;
                    }
                }



                reader.Close();
                Cnc.Close();

                FillData();

                Cnc.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
    }

    #endregion


    #region Private

    /// <summary>
    /// Runs the list procedure matching the sent flag for page PageIndex with PageSize rows and
    /// binds the repeater; it does not touch From, To or TotalRecords, so after a delete those keep
    /// the values set on first load.
    /// </summary>
    private void FillData()
    {

        //Get user messages from database

        if (ViewState["sent"] != null && ViewState["sent"].ToString() == "1")
        {
            try
            {
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

                Cmd = new SqlCommand("SelectAllSentUserMessages", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@MessageType", 0);
                Cmd.Parameters.AddWithValue("@UserCode", ViewState["username"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
                Cmd.Parameters.AddWithValue("@RowCount", PageSize);

                Cnc.Open();

                reader = Cmd.ExecuteReader();

                // The repeater reads the open reader during DataBind, so binding must finish
                // before the connection is closed below.
                rptrMessages.DataSource = reader;
                rptrMessages.DataBind();

                Cnc.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
        else
        {
            try
            {
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

                Cmd = new SqlCommand("SelectAllUserMessages", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@Deleted", ViewState["del"]);
                Cmd.Parameters.AddWithValue("@MessageType", ViewState["typ"]);
                Cmd.Parameters.AddWithValue("@UserCode", ViewState["username"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
                Cmd.Parameters.AddWithValue("@RowCount", PageSize);

                Cnc.Open();
                reader = Cmd.ExecuteReader();

                rptrMessages.DataSource = reader;
                rptrMessages.DataBind();

                Cnc.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
    }

    #endregion

    // Delete user messages

    protected void rptr_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        // Only the delMsg command is handled; any other command from the repeater does nothing.
        if (e.CommandName == "delMsg")
        {
            int selectedID = Convert.ToInt32(e.CommandArgument);
            string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection dbConnection = new SqlConnection(ConnectionString);
            try
            {
                SqlCommand Cmd = new SqlCommand("DeleteMessages", dbConnection);
                Cmd.CommandType = CommandType.StoredProcedure;
                // The raw command argument is sent as the message ID.
                Cmd.Parameters.AddWithValue("@MessageID", e.CommandArgument);

                dbConnection.Open();

                // The list is rebound only when the procedure reports an affected row; if nothing
                // matched, no rebinding happens.
                if (Cmd.ExecuteNonQuery() > 0)
                {
                    FillData();
                }

            }
            catch (Exception ex)
            {
                // Database errors go into the FailureText label instead of the response stream.
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            // Runs after both success and a caught error, since the catch does not rethrow.
            dbConnection.Close();
        }
    }

    protected void Button1_Click(object sender, EventArgs e)
    {

    }
}
