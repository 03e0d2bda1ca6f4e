/*
 * Serves an admin payments report: after checking the session and page access, it builds cascading
 * filter lists and, on search, runs three stored procedures with the same filters to get a row
 * count, one page of rows and a payment total. Choosing a branch drives the other lists through
 * SelectedIndexChanged handlers, each rebuilding the lists below it from the Students object.
 * CalcRecordCount stores the total and page 1 in ViewState, then calls FillData and CalcSum, and
 * Paging_Click later reuses those ViewState values to fetch another page. The shared Cnc field
 * must be open before FillData runs, and FillData closes it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using System.Data.SqlClient;
using System.Security.Cryptography;


public partial class Admin_PaymentsReport : System.Web.UI.Page
{
    /// <summary>
    /// Source of the branch-dependent lists (high groups, groups, terms, payment types, course
    /// groups, courses) bound by the selection handlers.
    /// </summary>
    Students std = new Students();
    int PageSize = 25;
    Teachers tchr = new Teachers();
    users usr = new users();
    MyDate mdate = new MyDate();

    protected void Page_Load(object sender, EventArgs e)
    {
        // With no username in session the user is sent to the login page, and the return keeps the
        // access check below from reading session values that may not be set.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // Page code 102 is checked against the session's level; a false result ends the request at
        // the access-denied page.
        if (!usr.UserAccessPage(LevelID, 102))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        
        // Filter lists are filled only on the first request; on postbacks the dropdowns keep their
        // items and selections from view state, and rebinding them here would discard the user's
        // choices.
        if (IsPostBack) return;

        FillAccessSchools();

    }
    protected void FillAccessSchools()
    {
        
        
        // Binds the branches returned by SelectUserBranches for the logged-in user, then prepends
        // a header item to every filter list so each starts with a default entry at index 0.
        String conStr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(conStr);
        SqlCommand cmd; SqlDataReader reader;
        try
        {
            cmd = new SqlCommand("SelectUserBranches", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@username", Session["username"]);
            con.Open();
            reader = cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = reader;
            ddlSchool.DataBind();
            reader.Close();

        }
        catch (SqlException se)
        {
            // Database errors are prefixed with a fixed label; other errors show their message
            // alone.
            FailureText.Text = "خطای پایگاه داده" + se.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }
        // The header items are inserted after the try block, so they appear even when loading the
        // branches failed.
        ddlSchool.Items.Insert(0, new ListItem("شعب قابل دسترس شما", Guid.Empty.ToString()));

        // The -1 value on these items is what the report procedures receive when no specific entry
        // is chosen.
        ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));
        ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
        ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));
        ddlPaymentTypes.Items.Insert(0, new ListItem("همه نوع پرداخت", "-1"));
        ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
        ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));
        


    }
    /// <summary>
    /// Each search restarts at page 1 and recomputes count, rows and sum from the current filters.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        CalcRecordCount();
    }

    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedValue != null)
        {
            // Choosing a branch rebuilds the high-group, group, term and payment-type lists for
            // that branch. The course-group and course lists are reset to "all" here and refilled
            // only when a high group or course group is chosen.
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            ///// HighGroup DropDownlist 
            ddlHighGrp.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGrp.DataTextField = "HighGroupName";
            ddlHighGrp.DataValueField = "HighGroupID";
            ddlHighGrp.DataBind();
            ddlHighGrp.Enabled = true;
            ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));
            ///// Group DropDownlist 
            ddlGroup.DataSource = std.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
            ///// Term DropDownlist 
            ddlTerms.DataSource = std.GetTermList(SchoolID);
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            ddlTerms.Enabled = true;
            ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));
            ///// PaymentTypes DropDownlist 
            ddlPaymentTypes.DataSource = std.GetPaymentTypes(SchoolID);
            ddlPaymentTypes.DataValueField = "PeymentTypeCode";
            ddlPaymentTypes.DataTextField = "PaymentTypeName";
            ddlPaymentTypes.DataBind();
            ddlPaymentTypes.Enabled = true;
            ddlPaymentTypes.Items.Insert(0, new ListItem("همه نوع پرداخت", "-1"));
            // Clearing before inserting leaves exactly one entry, so a course group or course from
            // the previous branch cannot stay selected.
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
            // The branch still comes from ddlSchool, so this handler depends on a branch having
            // been chosen first.
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            ///// Group DropDownlist 

            int HighGroupID = Convert.ToInt32(ddlHighGrp.SelectedValue);

            ddlGroup.DataSource = std.GetGroupsList(SchoolID, HighGroupID);

            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
            ///// LevelGroup DropDownlist 
            ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolID, HighGroupID, 0, false, true);
            ddlLevelGroup.DataTextField = "LevelGrpName";
            ddlLevelGroup.DataValueField = "LevelGrpID";
            ddlLevelGroup.DataBind();
            ddlLevelGroup.Enabled = true;
            ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
         
        }
    }
    
    protected void ddlLevelGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevelGroup.SelectedValue != null)
        {
            // Courses depend on three selections at once: branch, high group and course group.
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            ///// Level DropDownlist 
            int LvlGrpID = Convert.ToInt32(ddlLevelGroup.SelectedValue);
            int HighGroupID = Convert.ToInt32(ddlHighGrp.SelectedValue);
            ddlLevel.DataSource = std.GetLevelsListWithArchive(SchoolID, HighGroupID, LvlGrpID, 0);

            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();

            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));
        }
    }
    #region Count PaginRecords
    /// <summary>
    /// Shared between CalcRecordCount, FillData and Paging_Click, so FillData can run on whichever
    /// connection its caller opened; CalcSum declares its own connection and command but reuses
    /// this reader field.
    /// </summary>
    SqlConnection Cnc; SqlCommand Cmd = new SqlCommand(); SqlDataReader reader;
    protected void CalcRecordCount()
    {
        try
        {
            Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("PaymentReportCount", Cnc);
            // A timeout of 0 lets the procedure run without a time limit.
            Cmd.CommandTimeout = 0;
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@username", Session["username"]);
            // All dropdown values go as strings, and the same eight filters plus two dates are
            // sent to PaymentReportCount, PaymentReport and PaymentReportSum, so the count, the
            // page and the sum describe the same rows only while these blocks stay identical.
            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
            Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            Cmd.Parameters.AddWithValue("@PaymentTypeCode", ddlPaymentTypes.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
            // An empty date box is replaced by tomorrow at midnight; for example, a search run on
            // the 10th with both boxes empty sends the 11th at 00:00 for both dates.
            if (pdBeginDate.Text != "")
                Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
            else
                Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));
            if (pdEndDate.Text != "")
                Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
            else
                Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));
            Cnc.Open();
            reader = Cmd.ExecuteReader();
            // Preset to 0 so an empty result or a null count still shows a number.
            lblCount.Text = "0";
            if (reader.Read())
                if (!reader.IsDBNull(0))
                {
                    // Saved in ViewState because Paging_Click needs the total on later postbacks
                    // without recounting.
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                    lblCount.Text = Convert.ToInt32(ViewState["TotalRecords"]).ToString();
                }
            reader.Close();
            // The page index must be set before FillData, which reads it as @PageNo.
            ViewState["PageIndex"] = 1;
            // The connection is still open here, which FillData requires; FillData closes it, and
            // CalcSum then opens its own.
            FillData();
            CalcSum();
           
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

    void FillData()
    {
        // Assumes Cnc is already open; both callers open it first.
        Cmd = new SqlCommand("PaymentReport", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.CommandTimeout = 0;
        // With PageIndex 3 and PageSize 25, the procedure receives @PageNo 3 and @RowCount 25.
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@username", Session["username"]);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@PaymentTypeCode", ddlPaymentTypes.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
        if (pdBeginDate.Text != "")
            Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));
        if (pdEndDate.Text != "")
            Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));

        // The Repeater binds straight from the live reader, so the rows are consumed during
        // DataBind before the reader and connection are closed.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);
        Repeater1.DataSource = reader; Repeater1.DataBind();
        reader.Close();
        Cnc.Close();

        Paging1.PageSize = PageSize;
        // If no total was ever stored, Convert.ToInt32 of the missing value gives 0.
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // The command argument carries the target page number, which replaces the stored index
        // before FillData reads it.
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        // A new connection is needed because the one from the search was closed when that request
        // ended.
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
    #endregion

    #region record sum

    private void CalcSum()
    {
        // Local Cnc and Cmd hide the fields of the same names, so this query uses its own
        // connection and leaves the shared ones alone.
        SqlConnection Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand Cmd = new SqlCommand("PaymentReportSum", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.CommandTimeout = 0;
        Cmd.Parameters.AddWithValue("@username", Session["username"]);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@PaymentTypeCode", ddlPaymentTypes.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
        if (pdBeginDate.Text != "")
            Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));
        if (pdEndDate.Text != "")
            Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));
       

        // Opening happens outside the try, so a failure to connect propagates to CalcRecordCount,
        // which writes its message to the response.
        Cnc.Open();
        try
        {
            reader = Cmd.ExecuteReader();
            if (reader.Read())
                lblSum.Text = mdate.numberToMoney(reader["PaymentAmount"].ToString(), true);
            reader.Close();
        }
        catch { }
        finally { Cnc.Close(); }
    }
    #endregion
}
