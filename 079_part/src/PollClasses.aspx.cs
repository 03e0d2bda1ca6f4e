/*
 * Runs an admin report page that filters classes by school, high group, group, term, teacher,
 * class type, level group and level, then counts and lists the matching classes through stored
 * procedures. Page_Load checks the session login and page access, then fills the cascading
 * drop-downs only on the first request. Change handlers rebind the lists that depend on the
 * changed selection. The register button runs the count query and then calls FillData to bind the
 * repeater. The shared fields Cnc, Cmd and reader carry one open connection from the caller into
 * FillData, so FillData needs Cnc already open.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Collections.Generic;

public class Admin_PollClasses : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Label Label21;
    protected HtmlGenericControl errBox2;
    protected UpdateProgress UpdateProgress1;
    protected DropDownList ddlSchool;
    protected DropDownList ddlHighGrp;
    protected DropDownList ddlGroup;
    protected DropDownList ddlTeachers;
    protected DropDownList ddlTerms;
    protected DropDownList ddlClassTypes;
    protected DropDownList ddlLevelGroup;
    protected DropDownList ddlLevel;
    protected UpdatePanel UpdatePanel1;
    protected Button btnReg;
    protected Label lblCount;
    protected Label lblMessage;
    protected Literal FailureText;
    protected Repeater Repeater1;
    protected UpdatePanel UpdatePanel2;
    protected DropDownList ddlPolls;

    /// <summary>
    /// Helper objects created anew with each page instance, so each request gets its own.
    /// </summary>
    Students std = new Students();
    Teachers tchr = new Teachers();
    users usr = new users();



    protected void Page_Load(object sender, EventArgs e)
    {

        // Requests with no username in session go to the login page, which is given the admin
        // default page as the return target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        // Assumes the session holds LevelID whenever it holds username; it is converted through
        // its string form.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // Access is checked against the numeric page id 502; users without it are sent to the
        // access-denied page.
        if (!usr.UserAccessPage(LevelID, 502))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // Drop-down contents survive postbacks in view state, so binding again here would reset
        // the user's selections.
        if (IsPostBack) return;

        FillAccessSchools();
    }



    /// <summary>
    /// Loads the schools that the SelectUserBranches procedure returns for the session user. If
    /// there is at least one, it binds every dependent list for the first school.
    /// </summary>
    protected void FillAccessSchools()
    {
        string connStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connStr);
        try
        {
            SqlCommand sqlComm = new SqlCommand("SelectUserBranches", conn);
            sqlComm.CommandType = System.Data.CommandType.StoredProcedure;
            sqlComm.Parameters.AddWithValue("@username", Session["username"]);
            conn.Open();
            SqlDataReader reader = sqlComm.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = reader;
            ddlSchool.DataBind();
            reader.Close();
        }
        catch (System.Data.SqlClient.SqlException SQLexc)
        {
            // Errors are shown in FailureText and the method goes on; with no schools bound, the
            // dependent lists stay empty.
            FailureText.Text = "خطای پایگاه داده" + SQLexc.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }

        if (ddlSchool.Items.Count > 0)
        {

            // Right after binding, SelectedValue is the first school's value, which must parse as
            // a GUID.
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);

            ddlHighGrp.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGrp.DataTextField = "HighGroupName";
            ddlHighGrp.DataValueField = "HighGroupID";
            ddlHighGrp.DataBind();
            ddlHighGrp.Enabled = true;
            // The catch-all item with value -1 is inserted after DataBind, because DataBind would
            // otherwise clear it.
            ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));

            // Nothing is selected yet, so SelectedValue reads the first item. After the insert
            // above, that is the -1 entry, so groups are requested for -1.
            ddlGroup.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));

            // Terms get no catch-all entry, so a concrete term code is always sent to the report
            // procedures.
            ddlTerms.DataSource = std.GetTermList(SchoolID);
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            ddlTerms.Enabled = true;

            ddlTeachers.DataSource = std.GetTeachersList(SchoolID, "");
            ddlTeachers.DataTextField = "TeacherFullName";
            ddlTeachers.DataValueField = "TeacherCode";
            ddlTeachers.DataBind();
            ddlTeachers.Enabled = true;
            ddlTeachers.Items.Insert(0, new ListItem("همه اساتید", "-1"));

            ddlClassTypes.DataSource = std.GetClassTypes(SchoolID);
            ddlClassTypes.DataValueField = "ClassTypeID";
            ddlClassTypes.DataTextField = "ClassTypeName";
            ddlClassTypes.DataBind();
            ddlClassTypes.Enabled = true;
            ddlClassTypes.Items.Insert(0, new ListItem("همه کلاس ها", "-1"));

            // Level groups and levels get only their catch-all entries here. They are filled later
            // by the high-group and level-group change handlers.
            ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));

            // Binds the poll list for the selected school, keyed by question group id.
            List<Por_QuestionGroup> qgs = Por_QuestionGroup.SelectAllQuestionGroup(Guid.Parse(ddlSchool.SelectedValue), true);
            ddlPolls.DataValueField = "QuestionGroup_ID";
            ddlPolls.DataTextField = "QuestionGroup_Name";
            ddlPolls.DataSource = qgs;
            ddlPolls.DataBind();
        }
    }



    protected void btnReg_Click(object sender, EventArgs e)
    {
        CalcRecordCount();
    }



    /// <summary>
    /// Rebinds the poll list and every school-dependent list for the newly selected school, each
    /// with its -1 catch-all entry where one is used.
    /// </summary>
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {

        if (ddlSchool.SelectedValue != null)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);

            List<Por_QuestionGroup> qgs = Por_QuestionGroup.SelectAllQuestionGroup(SchoolID, true);
            ddlPolls.DataValueField = "QuestionGroup_ID";
            ddlPolls.DataTextField = "QuestionGroup_Name";
            ddlPolls.DataSource = qgs;
            ddlPolls.DataBind();

            ddlHighGrp.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGrp.DataTextField = "HighGroupName";
            ddlHighGrp.DataValueField = "HighGroupID";
            ddlHighGrp.DataBind();
            ddlHighGrp.Enabled = true;
            ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));

            ddlGroup.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));

            ddlTerms.DataSource = std.GetTermList(SchoolID);
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            ddlTerms.Enabled = true;

            ddlTeachers.DataSource = std.GetTeachersList(SchoolID, "");
            ddlTeachers.DataTextField = "TeacherFullName";
            ddlTeachers.DataValueField = "TeacherCode";
            ddlTeachers.DataBind();
            ddlTeachers.Enabled = true;
            ddlTeachers.Items.Insert(0, new ListItem("همه اساتید", "-1"));

            ddlClassTypes.DataSource = std.GetClassTypes(SchoolID);
            ddlClassTypes.DataValueField = "ClassTypeID";
            ddlClassTypes.DataTextField = "ClassTypeName";
            ddlClassTypes.DataBind();
            ddlClassTypes.Enabled = true;
            ddlClassTypes.Items.Insert(0, new ListItem("همه کلاس ها", "-1"));
        }

    }



    /// <summary>
    /// Rebinds groups and level groups for the chosen high group. When the catch-all is chosen, -1
    /// is passed as the integer id.
    /// </summary>
    protected void ddlHighGrp_SelectedIndexChanged(object sender, EventArgs e)
    {

        if (ddlHighGrp.SelectedValue != null)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);

            ddlGroup.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));

            // The level group list is bound only here, so it stays at the catch-all entry until a
            // high group is chosen.
            ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), 0, false, true);
            ddlLevelGroup.DataTextField = "LevelGrpName";
            ddlLevelGroup.DataValueField = "LevelGrpID";
            ddlLevelGroup.DataBind();
            ddlLevelGroup.Enabled = true;
            ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
        }

    }



    /// <summary>
    /// Fills the level list from the selected high group and level group, both converted to
    /// integers, so the -1 catch-all values are passed as -1.
    /// </summary>
    protected void ddlLevelGroup_SelectedIndexChanged(object sender, EventArgs e)
    {

        if (ddlLevelGroup.SelectedValue != null)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            int LevelGrpID = Convert.ToInt32(ddlLevelGroup.SelectedValue);
            int HighGrpID = Convert.ToInt32(ddlHighGrp.SelectedValue);

            ddlLevel.DataSource = std.GetLevelsListWithArchive(SchoolID, HighGrpID, LevelGrpID, 0);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));
        }

    }



    /// <summary>
    /// Request-scoped fields shared by CalcRecordCount, FillData and Paging_Click; the caller sets
    /// Cnc and FillData uses it.
    /// </summary>
    SqlConnection Cnc;
    SqlCommand Cmd;
    SqlDataReader reader;
    /// <summary>
    /// Sends every filter's SelectedValue as a string parameter to the count procedure. The count
    /// is stored in ViewState so it lasts across postbacks. For example, a first column of 37 shows
    /// "37" in lblCount.
    /// </summary>
    protected void CalcRecordCount()
    {

        try
        {
            Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("ClassesReportCount", Cnc);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@username", Session["username"]);
            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
            Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            Cmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
            Cmd.Parameters.AddWithValue("@ClassTypeID", ddlClassTypes.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
            Cnc.Open();
            reader = Cmd.ExecuteReader();
            // Set before reading so that an empty result or a NULL count still shows "0".
            lblCount.Text = "0";
            if (reader.Read() && !reader.IsDBNull(0))
            {
                ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                lblCount.Text = Convert.ToInt32(ViewState["TotalRecords"]).ToString();
            }
            reader.Close();
            // Each new search starts again at page 1.
            ViewState["PageIndex"] = 1;

            // Must run while Cnc is still open, because FillData runs its command on this same
            // connection.
            FillData();

            Cnc.Close();
        }
        catch (Exception ex)
        {
            // Errors are written straight into the response. The finally block closes the
            // connection even when FillData throws.
            Response.Write(ex.Message);
        }
        finally
        {
            if (Cnc != null) Cnc.Close();
        }
    }



    /// <summary>
    /// Runs the listing procedure with the same filters as the count, asking for page 1 with a row
    /// count of 1000000, so a single page can hold up to a million rows.
    /// </summary>
    private void FillData()
    {
        Cmd = new SqlCommand("ClassesReport", Cnc);
        Cmd.CommandType = System.Data.CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@PageNo", 1);
        Cmd.Parameters.AddWithValue("@RowCount", 1000000);
        Cmd.Parameters.AddWithValue("@username", Session["username"]);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
        Cmd.Parameters.AddWithValue("@ClassTypeID", ddlClassTypes.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
        // CloseConnection makes closing the reader close Cnc as well, so the Close below acts on a
        // connection that is already closed.
        reader = Cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
        Repeater1.DataSource = reader;
        Repeater1.DataBind();
        reader.Close();

        Cnc.Close();
    }



    /// <summary>
    /// Stores the command argument as an integer page index in ViewState, then opens a new
    /// connection and lists again with the current filter selections.
    /// </summary>
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

        try
        {
            Cnc.Open();

            FillData();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }

        // Runs after the catch as well, so the connection is closed whether or not the listing
        // failed.
        Cnc.Close();
    }



}
