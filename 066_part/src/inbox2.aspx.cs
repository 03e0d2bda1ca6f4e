/*
 * Lists a student's messages one page at a time in a repeater, either sent messages or received
 * ones filtered by type and deleted flag, and lets each row be deleted. Page_Load checks the
 * student cookie and an access check, copies query-string options into ViewState, then on first
 * load gets the total count from a stored procedure, derives the current page's From and To row
 * numbers, and calls FillData. FillData picks the sent or received listing from the same ViewState
 * keys and binds its reader to the repeater. rptr_ItemCommand calls FillData again after a
 * successful delete so the list refreshes.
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
using System.Web.Security;
using System.Web.Configuration;
using System.Web.UI.WebControls;


public partial class Students_Inbox2 : System.Web.UI.Page
{
    /// <summary>
    /// Shared by Page_Load, FillData and rptr_ItemCommand; FillData closes whatever connection is
    /// held here before replacing it.
    /// </summary>
    private SqlConnection Cnc;
    private SqlCommand Cmd;
    private SqlDataReader reader;
    Students std = new Students();
    private int PageSize = 15;
 
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without this cookie nothing else runs, because NCode and SchoolID are read from it
        // below.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }

        // Query-string options are kept in ViewState so that FillData and the postback handlers
        // read them from one place across postbacks.
        if (Request.QueryString["pageindex"] != null)
            ViewState["PageIndex"] = Request.QueryString["pageindex"];
        if (Request.QueryString["typ"] != null)
            ViewState["typ"] = Request.QueryString["typ"];
        if (Request.QueryString["del"] != null)
            ViewState["del"] = Request.QueryString["del"];
        if (Request.QueryString["sent"] != null)
            ViewState["sent"] = Request.QueryString["sent"];
        
            ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();

            ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        bool access;
        // The cookie's SchoolID must be a GUID string, or the Guid constructor throws here.
        Guid SchoolIdentifier = new Guid(ViewState["SchoolID"].ToString());
        // This check comes before the IsPostBack return, so it runs on every request, postbacks
        // included.
        access = std.StudentAccessPage(SchoolIdentifier, 16);
        if (access == false)
        {
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");
            pnlAll.Visible = false;
            return;
        }
        // Postbacks skip the count and the first bind; a delete rebinds through rptr_ItemCommand
        // instead.
        if (IsPostBack)
            return;

        ViewState["From"] = 0;
        ViewState["To"] = 0;
        
        // sent=1 selects the sent-message procedures, which get a fixed message type of 0 and no
        // deleted flag; any other value, or none, uses the received listing filtered by typ and
        // del.
        if (ViewState["sent"] != null && (ViewState["sent"].ToString()=="1"))
        {
            try
            {
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                Cmd = new SqlCommand("SelectAllSentStudentMessagesCount", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@MessageType", 0);
                Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                Cnc.Open();
                reader = Cmd.ExecuteReader();

                // A missing or null count leaves TotalRecords unset and From/To at zero, but
                // FillData still runs.
                if (reader.Read() && !reader.IsDBNull(0))
                {
                    int From, To;
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                    if (ViewState["TotalRecords"].ToString() == "0")
                    {
                        From = 0;
                        To = 0;
                    }
                    else
                    {
                        // Example: PageIndex 3 with 40 records gives From = 15*2+1 = 31 and To =
                        // 45, which the next check caps at 40.
                        From = PageSize * (Convert.ToInt32(ViewState["PageIndex"]) - 1) + 1;
                        To = PageSize * (Convert.ToInt32(ViewState["PageIndex"]));
                        if (To > Convert.ToInt32(ViewState["TotalRecords"]))
                        {
                            To = Convert.ToInt32(ViewState["TotalRecords"]);
                        }

                        ViewState["From"] = From;
                        ViewState["To"] = To;

                    }

                }
                reader.Close();
                FillData();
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
                // Same count and range steps as the sent branch, but filtered by the deleted flag
                // and message type from the query string.
                Cmd = new SqlCommand("SelectAllStudentMessagesCount", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@Deleted", ViewState["del"]);
                Cmd.Parameters.AddWithValue("@MessageType", ViewState["typ"]);
                Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                Cnc.Open();
                reader = Cmd.ExecuteReader();

                if (reader.Read() && !reader.IsDBNull(0))
                {
                    int From, To;
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                    if (ViewState["TotalRecords"].ToString() == "0")
                    {
                        From = 0;
                        To = 0;
                    }
                    else
                    {
                        From = PageSize * (Convert.ToInt32(ViewState["PageIndex"]) - 1) + 1;
                        To = PageSize * (Convert.ToInt32(ViewState["PageIndex"]));
                        if (To > Convert.ToInt32(ViewState["TotalRecords"]))
                        {
                            To = Convert.ToInt32(ViewState["TotalRecords"]);
                        }

                        ViewState["From"] = From;
                        ViewState["To"] = To;

                    }

                }
                reader.Close();
                FillData();
                Cnc.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
    
    }

    private void FillData()
    {
        if (ViewState["sent"] != null && (ViewState["sent"].ToString() == "1"))
        {
            try
            {
                // Closes any connection left in the shared field, such as the one rptr_ItemCommand
                // opens just before calling here.
                if (Cnc != null)
                    Cnc.Close();
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                Cmd = new SqlCommand("SelectAllSentStudentMessages", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@MessageType", 0);
                Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"]);
                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
                Cmd.Parameters.AddWithValue("@RowCount", PageSize);
                Cnc.Open();
                reader = Cmd.ExecuteReader();
                // The repeater reads rows straight from the open reader during DataBind, so the
                // connection can be closed only after binding.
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
            if (Cnc != null)
                Cnc.Close();
            Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("SelectAllStudentMessages", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Deleted", ViewState["del"]);
            Cmd.Parameters.AddWithValue("@MessageType", ViewState["typ"]);
            Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"]);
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
    protected void rptr_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delMsg")
        {
            int i = Convert.ToInt32(e.CommandArgument);

            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);

            try
            {
                SqlCommand myCommand = new SqlCommand("DeleteMessages", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@MessageID", e.CommandArgument);

                myConnection.Open();
                int result = myCommand.ExecuteNonQuery();
                // The list is rebound only when the procedure reports affected rows; FillData
                // reuses the options kept in ViewState.
                if (result > 0)
                {
                    Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                    Cnc.Open();

                    FillData();
                }
            }
            catch (Exception Ex)
            {

                // Database errors go to FailureText here, while Page_Load and FillData write them
                // into the response.
                FailureText.Text = "خطای پایگاه داده:" + Ex.Message;
            }
            // Reached after success and after a caught error alike, so the delete connection is
            // closed either way.
            myConnection.Close();


        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {


    }
   }
