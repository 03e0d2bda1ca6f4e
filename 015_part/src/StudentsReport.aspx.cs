/*
 * Shows a paged student report filtered by branch, high group, group and search text. Page_Load
 * sends visitors without a session login to the login page and checks page access 101 before
 * filling the branch list once. Changing the branch rebuilds both group lists, and changing the
 * high group rebuilds the group list. The button runs a count query, stores the total in ViewState
 * and loads page one, while the paging control reloads other pages. FillData needs the shared Cnc
 * field already opened by CalcRecordCount or Paging_Click.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;

public partial class Admin_StudentsReport : Page
{
    // بانک اطلاعاتی
    private Students std = new Students();
    private int PageSize = 20;
    private Teachers tchr = new Teachers();
    private users usr = new users();

    /// <summary>
    /// Shared so that CalcRecordCount and Paging_Click can open the connection that FillData then
    /// queries and closes.
    /// </summary>
    private SqlConnection Cnc;
    private SqlCommand Cmd;
    private SqlDataReader reader;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a login, the user is redirected to the login page, which is asked to return to
        // the admin default page.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID , 101))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        // Lists are filled only on first load, so postbacks do not rebind them and reset the
        // user's choices.
        if (IsPostBack) return;
        FillAccessSchools();
    }
    //**********************************************************************
    protected void FillAccessSchools()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(ConnectionString);

        try
        {
            SqlCommand command = new SqlCommand("SelectUserBranches", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@username", Session["username"]);

            connection.Open();
            SqlDataReader reader = command.ExecuteReader();

            // The open reader is bound directly, so it must stay open until DataBind has read it
            // and is closed afterwards.
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = reader;
            ddlSchool.DataBind();

            reader.Close();
        }
        catch (SqlException sqlException)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlException.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }

        finally
        {
            connection.Close();
        }

        // Inserted after binding, so each placeholder sits at index 0 above the bound rows. This
        // runs even if the query failed, leaving only the placeholders.
        ddlSchool.Items.Insert(0, new ListItem("شعب قابل دسترس شما", Guid.Empty.ToString()));
        // "-1" stands for all entries; the selection handlers and queries pass it through
        // Convert.ToInt32 or as a parameter.
        ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));
        ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
    }
    //**************************************************
    protected void btnReg_Click(object sender, EventArgs e)
    {
        CalcRecordCount();
    }

    //**************************************************
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {

        if (ddlSchool.SelectedValue != null)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);

            ddlHighGrp.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGrp.DataTextField = "HighGroupName";
            ddlHighGrp.DataValueField = "HighGroupID";
            ddlHighGrp.DataBind();
            ddlHighGrp.Enabled = true;
            ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));


            // Filters groups by the high group list that was just rebound, so both lists refresh
            // from one branch change.
            ddlGroup.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));

        }
    }
    //**************************************************
    protected void ddlHighGrp_SelectedIndexChanged(object sender, EventArgs e)
    {

        // Only the group list is rebuilt here; the branch value is read again from ddlSchool.
        if (ddlHighGrp.SelectedValue != null)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);

            ddlGroup.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
        }
    }
    //********************************************************
    protected void CalcRecordCount()
    {
        try
        {
            Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

            Cmd = new SqlCommand("StudentsProfileCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;

            Cmd.Parameters.AddWithValue("@username", Session["username"]);
            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            // Replaces the Persian yeh with the Arabic yeh. FillData does the same, so the count
            // and the page rows use identical search text.
            Cmd.Parameters.AddWithValue("@SearchText", txtSearch.Text.Replace('ی', 'ي'));
            Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
            Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@isOK", 1);

            Cnc.Open();
            reader = Cmd.ExecuteReader();



            // Shows zero when no row or a null count comes back.
            lblCount.Text = "0";

            if (reader.Read())
            {
                if (!reader.IsDBNull(0))
                {
                    // FillData gives this total to Paging1. On a null count, the earlier ViewState
                    // value stays.
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                    lblCount.Text = Convert.ToInt32(ViewState["TotalRecords"]).ToString();
                }
            }
            reader.Close();

            // Every new search restarts at page one.
            ViewState["PageIndex"] = 1;

            // Runs while Cnc is still open from above; FillData closes it through
            // CommandBehavior.CloseConnection.
            FillData();

            Cnc.Close();

        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            // Closes the connection even when the count or FillData throws.
            if (Cnc != null) Cnc.Close();
        }
    }
    //**************************************************
    private void FillData()
    {
        // Needs an open Cnc; both callers open it first.
        Cmd = new SqlCommand("StudentsProfileReport", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;

        // Page numbers start at 1, matching the value CalcRecordCount stores.
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);

        Cmd.Parameters.AddWithValue("@username", Session["username"]);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@SearchText", txtSearch.Text.Replace('ی', 'ي'));
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@isOK", 1);


        // CloseConnection closes Cnc as soon as the reader is closed after binding.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);

        Repeater1.DataSource = reader;
        Repeater1.DataBind();

        reader.Close();
        Cnc.Close();

        // The pager is rebuilt from ViewState on every page load, so it reflects the current page
        // and the last stored total.
        Paging1.PageSize = PageSize;
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }

    //************************************************
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // The pager's command argument carries the target page number, which is kept so later
        // clicks and FillData see it.
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            Cnc.Open();
            FillData();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        // FillData has usually closed the connection already, and calling Close on a closed
        // SqlConnection does nothing.
        Cnc.Close();
    }
}
