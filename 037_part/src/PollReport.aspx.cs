/*
 * Builds a paged admin report of class poll results, filtered by a set of cascading dropdown lists
 * and read through stored procedures. Page_Load checks the session and access level, and on the
 * first request fills the school list and puts an "all" placeholder at the top of every filter
 * list. Choosing a school or a group rebinds the lists that depend on it. The button counts the
 * matching rows, resets to page 1 and calls FillData, which binds one page into the repeater.
 * FillData uses the shared Cnc field and needs its caller to open it first, while ViewState
 * carries TotalRecords and PageIndex across postbacks.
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


public partial class Admin_PollReport : System.Web.UI.Page
{
    Students std = new Students();
    private int PageSize = 20;
    private Teachers tchr = new Teachers();
    private users usr = new users();
    /// <summary>
    /// Shared by CalcRecordCount, Paging_Click and Repeater1_ItemCommand with FillData, which runs
    /// its command on this connection but never opens it.
    /// </summary>
    private SqlConnection Cnc;
    private SqlCommand Cmd;
    private SqlDataReader reader;

    protected void Page_Load(object sender, EventArgs e)
    {
        //-----------------check access---------------------
        if (Session["username"] == null)
        {
            // Without a logged-in user, the user is sent to the login page with the admin home as
            // the Req target.
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // The session's access level is checked against the fixed code 503 before anything else
        // runs.
        Int32 LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 503))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        //------------------------------------------------
        if (IsPostBack) return;

        FillAccessSchools();

    }

    /// <summary>
    /// Binds the schools that SelectUserBranches returns for the session user, then adds the
    /// placeholders that the report procedures receive when a filter is left unset.
    /// </summary>
    protected void FillAccessSchools()
    {
        //---------------- schools
        String cs = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        //create connection object
        SqlConnection connection = new SqlConnection(cs);

        try
        {

            //specify sqlcommand properties
            SqlCommand cmd = new SqlCommand("SelectUserBranches", connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@username", Session["username"]);

            //open connection
            connection.Open();

            SqlDataReader thisReader = cmd.ExecuteReader();

            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = thisReader;
            ddlSchool.DataBind();

            thisReader.Close();

        }
        catch (SqlException sqlEx)
        {
            // Database errors are shown in the failure label after a fixed prefix. Other errors
            // show only their message.
            FailureText.Text = "خطای پایگاه داده" + sqlEx.Message;
        }
        catch (Exception ex)
        {
            // Some unknown error occurred. Show the error message string.
            FailureText.Text = ex.Message;
        }
        finally
        {
            //close connection object
            connection.Close();
        }


        // The placeholders are added after the finally block, so they appear even if binding
        // failed. The school placeholder holds Guid.Empty, so new Guid(...) in the handlers can
        // still parse it.
        ddlSchool.Items.Insert(0, new ListItem("شعب قابل دسترس شما", Guid.Empty.ToString()));
        ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));
        ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
        ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));
        ddlTeachers.Items.Insert(0, new ListItem("همه اساتید", "-1"));
        ddlClassTypes.Items.Insert(0, new ListItem("همه کلاس ها", "-1"));
        ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
        ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));

    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
       
            CalcRecordCount();
        
    }
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedValue != null)
        {

            // If the placeholder is selected, Guid.Empty is passed to every lookup below.
            Guid schoolID = new Guid(ddlSchool.SelectedValue);

            ddlHighGrp.DataSource = std.GetHighGroupsList(schoolID);
            ddlHighGrp.DataTextField = "HighGroupName";
            ddlHighGrp.DataValueField = "HighGroupID";
            ddlHighGrp.DataBind();
            ddlHighGrp.Enabled = true;
            // The placeholder is inserted after DataBind because binding replaces the list's
            // items.
            ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));

            // This reads whatever the high-group list now reports as selected. With no item
            // marked, that is the first item, the -1 placeholder.
            ddlGroup.DataSource = std.GetGroupsList(schoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));

            ddlTerms.DataSource = std.GetTermList(schoolID);
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            ddlTerms.Enabled = true;
            ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));

            ddlTeachers.DataSource = std.GetTeachersList(schoolID, "");
            ddlTeachers.DataTextField = "TeacherFullName";
            ddlTeachers.DataValueField = "TeacherCode";
            ddlTeachers.DataBind();
            ddlTeachers.Enabled = true;
            ddlTeachers.Items.Insert(0, new ListItem("همه اساتید", "-1"));

            ddlClassTypes.DataSource = std.GetClassTypes(schoolID);
            ddlClassTypes.DataValueField = "ClassTypeID";
            ddlClassTypes.DataTextField = "ClassTypeName";
            ddlClassTypes.DataBind();
            ddlClassTypes.Enabled = true;
            ddlClassTypes.Items.Insert(0, new ListItem("همه کلاس ها", "-1"));

            // The course-group and course lists depend on the high group that was just reset, so
            // they go back to holding only their placeholder.
            ddlLevelGroup.Items.Clear();
            ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
            ddlLevel.Items.Clear();
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));



        }
    }

    protected void ddlHighGrp_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlHighGrp.SelectedValue != null)
        {

            // The school is read again, because this event can fire without the school handler
            // running on the same postback.
            Guid schoolID = new Guid(ddlSchool.SelectedValue);

            ddlGroup.DataSource = std.GetGroupsList(schoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));

            // The arguments 0, false and true are passed as they stand.
            ddlLevelGroup.DataSource = std.GetLevelGroupsList(schoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), 0, false,true);
            ddlLevelGroup.DataTextField = "LevelGrpName";
            ddlLevelGroup.DataValueField = "LevelGrpID";
            ddlLevelGroup.DataBind();
            ddlLevelGroup.Enabled = true;
            ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
            // Changing the high group makes any course list bound earlier out of date, so it is
            // emptied to its placeholder.
            ddlLevel.Items.Clear();
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));



        }
    }
    protected void ddlLevelGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevelGroup.SelectedValue != null)
        {
            Guid schoolID = new Guid(ddlSchool.SelectedValue);
            Int32 LevelGrpID = Convert.ToInt32(ddlLevelGroup.SelectedValue);
            Int32 HighGrpID = Convert.ToInt32(ddlHighGrp.SelectedValue);

            // The course list is filtered by school, high group and course group together. The
            // last argument is 0.
            ddlLevel.DataSource = std.GetLevelsListWithArchive(schoolID, HighGrpID, LevelGrpID, 0);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));
        }
    }
    /// <summary>
    /// Runs the count procedure with the same filters that FillData sends, stores the total in
    /// ViewState, sets the page to 1 and binds the first page while Cnc is still open.
    /// </summary>
    protected void CalcRecordCount()
    {

        try
        {
            Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

            Cmd = new SqlCommand("ClassesPollReportCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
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

            // If the procedure returns no row or a NULL, the label stays "0" and TotalRecords is
            // not written. Later, Convert.ToInt32 on a missing entry yields 0.
            lblCount.Text = "0";

            if (reader.Read() && !reader.IsDBNull(0))
            {
                ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                lblCount.Text = Convert.ToInt32(ViewState["TotalRecords"]).ToString();
            }

            // The reader is closed before FillData runs a second command on the same connection,
            // because a connection has only one open reader unless multiple active result sets are
            // enabled.
            reader.Close();
            ViewState["PageIndex"] = 1;
            FillData();
            Cnc.Close();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            // The connection may already be closed here, since FillData's reader closes it.
            // Calling Close on a closed connection does nothing.
            if (Cnc != null) Cnc.Close();
        }
    }

    /// <summary>
    /// Requires Cnc to be open and ViewState["PageIndex"] to be set. Exceptions are handled by the
    /// caller.
    /// </summary>
    private void FillData()
    {

        Cmd = new SqlCommand("ClassesPollReport", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;

        // PageIndex counts from 1. For example, when Paging_Click receives "3", this sends @PageNo
        // 3 with @RowCount 20.
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@username", Session["username"]);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
        Cmd.Parameters.AddWithValue("@ClassTypeID", ddlClassTypes.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);



        // CloseConnection makes closing the reader close Cnc as well, so each further call to
        // FillData needs a freshly opened Cnc.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);


        Repeater1.DataSource = reader;
        Repeater1.DataBind();

        reader.Close();
        Cnc.Close();


        // The pager is given the total stored by the last count, not a new count, so it reflects
        // that count until the button is pressed again.
        Paging1.PageSize = PageSize;
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }

    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // The filters come from the dropdowns as they stand now, while the total still comes from
        // the last count.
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
        // Runs even after an exception. If Open itself failed, closing the unopened connection
        // does nothing.
        Cnc.Close();
    }
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delAnswers")
        {
            // The command argument is the poll-class-assignment reference whose answers are
            // deleted.
            Int64 PollAnswerPollClassAssignRef = Convert.ToInt64(e.CommandArgument);
            string cs = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

            //create connection object
            SqlConnection connection = new SqlConnection(cs);

            try
            {

                //specify sqlcommand properties
                SqlCommand cmd = new SqlCommand("DeletePollAnswers", connection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@PollAnswer_PollClassAssign_Ref", PollAnswerPollClassAssignRef);
                
                //open connection
                connection.Open();

                Int32 result = cmd.ExecuteNonQuery();

                // Only a positive affected-row count triggers a refresh. The current page is
                // rebound on a new Cnc, and TotalRecords and the count label keep their earlier
                // values.
                if (result > 0)
                {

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
                    Cnc.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors from the delete itself are shown with a database-error prefix. Errors
                // from the refresh are written to the response by the inner catch.
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            finally
            {
                //close connection object
                connection.Close();
            }



        }
    }

}
