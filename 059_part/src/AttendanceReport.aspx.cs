/*
 * Builds a filtered, paged admin report of present/absent records and a class picker for it.
 * Page_Load checks the session and page access, then fills the school list on first load. Each
 * dropdown handler refills the lists below it and reloads the class repeater, so selections narrow
 * from school to class. The button counts matching rows and then shows page 1, and Paging_Click
 * reloads another page. The fields Cnc, Cmd and reader and the ViewState keys TotalRecords and
 * PageIndex pass state between these methods, and FillData needs a connection its caller has
 * already opened.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Configuration;

public partial class Admin_AttendanceReport : System.Web.UI.Page
{
    Students std = new Students();
    int PageSize = 20;
    Teachers tchr = new Teachers();
    users usr = new users();
    /// <summary>
    /// Shared by GetClasses, CalcRecordCount, FillData and Paging_Click; FillData builds its
    /// command on whatever connection was last assigned here.
    /// </summary>
    private SqlConnection Cnc;
    private SqlCommand Cmd;
    private SqlDataReader reader;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            // Sends anonymous visitors to the login page with a return target, and stops the rest
            // of Page_Load.
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // Sends users whose level fails the check for this page's id to the access-denied page.
        if (!usr.UserAccessPage(LevelID, 105))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // On postbacks the lists keep their view-state contents and selections, so they are filled
        // only on the first request.
        if (Page.IsPostBack)
            return;

        FillAccessSchools();
    }


    /// <summary>
    /// Binds the schools returned for the current username. It then fills the high group and term
    /// lists, and the group and lesson-group lists beneath them, from whatever item is selected
    /// first after binding.
    /// </summary>
    protected void FillAccessSchools()
    {
        string connStr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection Cnc = new SqlConnection(connStr);

        try
        {
            SqlCommand SqlCmd = new SqlCommand("SelectUserBranches", Cnc);
            SqlCmd.CommandType = CommandType.StoredProcedure;
            SqlCmd.Parameters.AddWithValue("@username", Session["username"]);

            Cnc.Open();
            SqlDataReader DtrAccessedSchools = SqlCmd.ExecuteReader();

            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = DtrAccessedSchools;
            ddlSchool.DataBind();
            // The reader is closed before the finally block closes the connection.
            DtrAccessedSchools.Close();

        }
        catch (SqlException ex)
        {
            // Database errors get a fixed label in front of the message, and other exceptions show
            // the bare message; the page still renders.
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            Cnc.Close();
        }

        // Skipped when the user has no schools, which leaves the dependent lists empty and
        // disabled.
        if (!string.IsNullOrEmpty(ddlSchool.SelectedValue))
        {

            // School values are Guids; a value that is not a Guid makes this constructor throw.
            Guid SchoolId = new Guid(ddlSchool.SelectedValue);

            ddlHighGrp.DataSource = std.GetHighGroupsList(SchoolId);
            ddlHighGrp.DataTextField = "HighGroupName";
            ddlHighGrp.DataValueField = "HighGroupID";
            ddlHighGrp.DataBind();
            ddlHighGrp.Enabled = true;

            ddlTerms.DataSource = std.GetTermList(SchoolId);
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            ddlTerms.Enabled = true;

            if (!string.IsNullOrEmpty(ddlHighGrp.SelectedValue))
            {
                ddlGroup.DataSource = std.GetGroupsList(SchoolId, Convert.ToInt32(ddlHighGrp.SelectedValue));
                ddlGroup.DataTextField = "GroupName";
                ddlGroup.DataValueField = "GroupID";
                ddlGroup.DataBind();
                ddlGroup.Enabled = true;

                ddlLevelGroup.Items.Clear();
                ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolId, Convert.ToInt32(ddlHighGrp.SelectedValue), 0, false, true);
                ddlLevelGroup.DataTextField = "LevelGrpName";
                ddlLevelGroup.DataValueField = "LevelGrpID";
                ddlLevelGroup.DataBind();
                ddlLevelGroup.Enabled = true;
            }
        }

        // Runs even with no schools, so both lists always start with an "all" entry whose value is
        // "0".
        ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));
        // ddlLevel is not bound here, so on first load it holds only this "all" entry.
        ddlLevel.Items.Insert(0, new ListItem("همه دروس", "0"));
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
        // Counting also loads page 1 of the results.
        CalcRecordCount();
    }

    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedValue != null)
        {
            Guid SchoolId = new Guid(ddlSchool.SelectedValue);

            ddlHighGrp.DataSource = std.GetHighGroupsList(SchoolId);
            ddlHighGrp.DataTextField = "HighGroupName";
            ddlHighGrp.DataValueField = "HighGroupID";
            ddlHighGrp.DataBind();
            ddlHighGrp.Enabled = true;

            ddlTerms.DataSource = std.GetTermList(SchoolId);
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            ddlTerms.Enabled = true;

            if (!string.IsNullOrEmpty(ddlHighGrp.SelectedValue))
            {
                ddlGroup.DataSource = std.GetGroupsList(SchoolId, Convert.ToInt32(ddlHighGrp.SelectedValue));
                ddlGroup.DataTextField = "GroupName";
                ddlGroup.DataValueField = "GroupID";
                ddlGroup.DataBind();
                ddlGroup.Enabled = true;

                // Cleared first and given its "all" item after binding, so the "all" item sits at
                // index 0 above the bound rows.
                ddlLevelGroup.Items.Clear();
                ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolId, Convert.ToInt32(ddlHighGrp.SelectedValue), 0, false, true);
                ddlLevelGroup.DataTextField = "LevelGrpName";
                ddlLevelGroup.DataValueField = "LevelGrpID";
                ddlLevelGroup.DataBind();
                ddlLevelGroup.Enabled = true;
                ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));
            }

            // A new school invalidates any lesson chosen before, so the lesson list drops back to
            // just "0".
            ddlLevel.Items.Clear();
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "0"));
        }
    }

    protected void ddlHighGrp_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlHighGrp.SelectedValue != null)
        {

            // The school comes from the current school selection, which the high groups were
            // loaded for.
            Guid SchoolId = new Guid(ddlSchool.SelectedValue);

            ddlGroup.DataSource = std.GetGroupsList(SchoolId, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;

            ddlLevelGroup.Items.Clear();
            ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolId, Convert.ToInt32(ddlHighGrp.SelectedValue), 0, false, true);
            ddlLevelGroup.DataTextField = "LevelGrpName";
            ddlLevelGroup.DataValueField = "LevelGrpID";
            ddlLevelGroup.DataBind();
            ddlLevelGroup.Enabled = true;
            ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));

            // Resetting the lesson list here means the GetClasses call below sends @LevelCode "0".
            ddlLevel.Items.Clear();
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "0"));

            GetClasses();
        }
    }

    protected void ddlLevelGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevelGroup.SelectedValue != null)
        {

            Guid SchoolId = new Guid(ddlSchool.SelectedValue);
            // Picking the "all" entry passes 0 as the lesson-group id.
            int LevelGrpId = Convert.ToInt32(ddlLevelGroup.SelectedValue);
            int HighGrpId = Convert.ToInt32(ddlHighGrp.SelectedValue);
            ddlLevel.DataSource = std.GetLevelsListWithArchive(SchoolId, HighGrpId, LevelGrpId, 0);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
            // Re-added after DataBind so "all" stays at index 0.
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "0"));
            GetClasses();
        }
    }

    /// <summary>
    /// Loads the classes for the selected school, term and lesson into the radio-button repeater.
    /// </summary>
    protected void GetClasses()
    {
        try
        {
            Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("SelectAllClassesForAttend", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);

            Cnc.Open();
            reader = Cmd.ExecuteReader();

            // Resets the shown count, because results from an earlier search no longer match the
            // new class list.
            lblCount.Text = "0";

            rptrClasses.DataSource = reader;
            rptrClasses.DataBind();
            reader.Close();
            Cnc.Close();
        }
        catch (Exception ex)
        {
            // Errors are written into the response instead of being raised.
            Response.Write(ex.Message);
        }
    }

    /// <summary>
    /// Counts the rows for the current filters and stores the total in ViewState, then resets to
    /// page 1 and loads it.
    /// </summary>
    protected void CalcRecordCount()
    {
        int ClassCode = 0;

        try
        {
            // Scans the repeater for the checked class radio button; the last checked one wins,
            // and 0 is sent when none is checked.
            foreach (RepeaterItem itm in rptrClasses.Items)
            {
                RadioButton rb = (RadioButton)itm.FindControl("rbClass");
                if (rb != null && rb.Checked)
                {
                    Label lblId = (Label)itm.FindControl("lblClassCode");
                    if (lblId != null)
                    {
                        ClassCode = Convert.ToInt32(lblId.Text);
                    }
                }
            }

            Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("SelectAllPresentAbsentCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
            Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
            Cmd.Parameters.AddWithValue("@ClassCode", ClassCode);
            Cmd.Parameters.AddWithValue("@IsAbsent", chkAbsents.Checked ? 1 : 0);
            // An empty date box sends tomorrow's date, so a search with both boxes empty on day D
            // sends D+1 for both @FromDate and @ToDate.
            if (pdBeginDate.Text != "")
            {
                Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
            }
            else
            {
                Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));
            }
            if (pdEndDate.Text != "")
            {
                Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
            }
            else
            {
                Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));
            }

            Cnc.Open();
            reader = Cmd.ExecuteReader();

            lblCount.Text = "0";
            if (reader.Read())
            {
                // The total is kept in ViewState so page clicks can rebuild the pager without
                // counting again. If no row or a NULL comes back, the old value stays; when there
                // was none, Convert.ToInt32(null) later yields 0.
                if (!reader.IsDBNull(0))
                {
                    this.ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                    lblCount.Text = Convert.ToInt32(this.ViewState["TotalRecords"]).ToString();
                }
            }

            reader.Close();
            // A new search always starts at the first page.
            this.ViewState["PageIndex"] = 1;
            // Called while Cnc is still open, because FillData does not open a connection itself.
            FillData();
            Cnc.Close();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            if (Cnc != null) Cnc.Close();
        }
    }

    private void FillData()
    {
        int ClassCode = 0;
        // The class scan is repeated because Paging_Click calls this method without going through
        // CalcRecordCount.
        foreach (RepeaterItem itm in rptrClasses.Items)
        {
            RadioButton rb = (RadioButton)itm.FindControl("rbClass");
            if (rb != null && rb.Checked)
            {
                Label lblId = (Label)itm.FindControl("lblClassCode");
                if (lblId != null)
                {
                    ClassCode = Convert.ToInt32(lblId.Text);
                }
            }
        }
        Cmd = new SqlCommand("SelectAllPresentAbsent", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@PageNo", this.ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
        Cmd.Parameters.AddWithValue("@ClassCode", ClassCode);
        Cmd.Parameters.AddWithValue("@IsAbsent", chkAbsents.Checked ? 1 : 0);
        if (pdBeginDate.Text != "")
        {
            Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
        }
        else
        {
            Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));
        }
        if (pdEndDate.Text != "")
        {
            Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
        }
        else
        {
            Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));
        }

        // CloseConnection makes closing the reader close Cnc too.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);

        Repeater1.DataSource = reader;
        Repeater1.DataBind();
        reader.Close();
        Cnc.Close();

        // The pager gets its size, total and current page, and DataLoad redraws it.
        Paging1.PageSize = PageSize;
        Paging1.TotalRecord = Convert.ToInt32(this.ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(this.ViewState["PageIndex"]);
        Paging1.DataLoad();
    }

    /// <summary>
    /// The pager's CommandArgument is the requested page number. Filters are read fresh from the
    /// controls, but the total still comes from the last count.
    /// </summary>
    protected void Paging_Click(Object sender, CommandEventArgs e)
    {
        this.ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);

        Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            // FillData expects an open connection, so it is opened here first.
            Cnc.Open();
            FillData();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        Cnc.Close();
    }

    protected void ddlLevel_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A class reload happens only when a term is selected and a specific lesson group is
        // chosen; index 0 is the "all" entry.
        if (ddlTerms.SelectedIndex > -1 && ddlLevelGroup.SelectedIndex > 0)
        {
            GetClasses();
        }
    }

    protected void ddlTerms_SelectedIndexChanged(object sender, EventArgs e)
    {
        GetClasses();
    }
}
