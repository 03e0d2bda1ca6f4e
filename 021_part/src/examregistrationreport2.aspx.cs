/*
 * Shows a paged report of exam registrations filtered by branch, term and date range, and lets the
 * user delete or confirm single registrations. Page_Load checks the session user and page access,
 * then on the first request fills the branch list; picking a branch loads its terms. The search
 * button runs CalcRecordCount, which stores the total and PageIndex 1 in ViewState and then calls
 * FillData, while paging and row commands call FillData again for the current page. FillData uses
 * the shared Cnc field and needs it already open, so each caller creates and opens it first.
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


public partial class Admin_ExamRegistrationReport2 : System.Web.UI.Page
{
    //-----------------------------------------------------------------------------------------------
    private Students std = new Students();
    //-----------------------------------------
    private int PageSize = 20;
    Teachers tchr = new Teachers();
    users usr = new users();
    //-----------------------------------------------------------------------------------------------
    protected void Page_Load(object sender, EventArgs e)
    {

        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // LevelID is expected in session alongside username; it is parsed as an integer and
        // checked against page code 407 by users.UserAccessPage.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 407))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // Lists are filled only on the first request, so postbacks keep the user's selections and
        // the items held in ViewState.
        if (IsPostBack)
            return;

        FillAccessSchools();
    }

    /// <summary>
    /// Binds ddlSchool to the rows of SelectUserBranches for the session user. If the query fails,
    /// the message goes to FailureText and the placeholder items are still inserted, because
    /// insertion follows the try block.
    /// </summary>
    protected void FillAccessSchools()
    {

        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection Conn = new SqlConnection(connString);

        try
        {
            SqlCommand Cmd = new SqlCommand("SelectUserBranches", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@username", Session["username"]);

            Conn.Open();

            SqlDataReader reader = Cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";

            // The reader is bound directly, so binding has to finish before the reader is closed.
            ddlSchool.DataSource = reader;
            ddlSchool.DataBind();
            reader.Close();
        }

        catch (SqlException innerEx)
        {
            this.FailureText.Text = "خطای پایگاه داده" + innerEx.Message;
        }
        catch (Exception innerEx)
        {
            this.FailureText.Text = innerEx.Message;
        }
        finally
        {
            Conn.Close();
        }

        // The first branch entry carries Guid.Empty as its value and the first term entry carries
        // "-1"; these values reach the report procedures unchanged when left selected.
        ddlSchool.Items.Insert(0, new ListItem("شعب قابل دسترس شما", Guid.Empty.ToString()));

        ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));
    }
    //-----------
    protected void btnReg_Click(object sender, EventArgs e)
    {
        CalcRecordCount();
    }
    //-----------
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Rebinds the term list for the chosen branch, then inserts the "-1" all-terms entry again
        // at index 0 and enables the list.
        if (ddlSchool.SelectedValue != null)
        {
            Guid SchoolId = new Guid(ddlSchool.SelectedValue.ToString());
            ddlTerms.DataSource = std.GetTermList(SchoolId);
            ddlTerms.DataTextField = "TermName";
            ddlTerms.DataValueField = "TermCode";
            ddlTerms.DataBind();
            ddlTerms.Enabled = true;
            ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));
        }
    }

    //-------------------------------------------------------- 
    SqlConnection Cnc;
    /// <summary>
    /// Cnc, Cmd and reader are shared between CalcRecordCount, FillData, Paging_Click and the row
    /// command handler, and last for one request only.
    /// </summary>
    SqlCommand Cmd;
    SqlDataReader reader;
   
    //--------------------------------------------------------
    protected void CalcRecordCount()
    {
        // Runs the count procedure with the same filters that FillData sends, so the total matches
        // the rows that are paged; errors are written to the response and the finally block closes
        // Cnc.
        try
        {
            Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("ExamRegistrationReportCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;

            Cmd.Parameters.AddWithValue("@username", Session["username"]);
            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            // @isOK is fixed at 0 in both the count call and the data call; the two parameter sets
            // must stay in step.
            Cmd.Parameters.AddWithValue("@isOK", 0);

            // An empty date box sends tomorrow at midnight: when today is day D, both bounds
            // become D+1 at 00:00.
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
            lblCount.Text = "0";

            // Only a non-null first column updates TotalRecords; otherwise the label stays at 0.
            if (reader.Read() && !reader.IsDBNull(0))
            {
                ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                lblCount.Text = Convert.ToInt32(ViewState["TotalRecords"]).ToString();
            }
            reader.Close();
            // A new search always starts at page 1. Cnc is still open here because only the count
            // reader was closed, and FillData relies on that open connection.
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
            if (Cnc != null) Cnc.Close();
        }
    }
    //--------------------------------------------------------
    private void FillData()
    {
        // Reuses Cnc, which the caller must have opened. ExecuteReader with CloseConnection closes
        // the connection together with the reader, so the later Close calls only repeat it.
        Cmd = new SqlCommand("ExamRegistrationReport", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        //---------------------
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        // For example, PageIndex 3 with PageSize 20 sends @PageNo 3 and @RowCount 20; which rows
        // that yields is decided by the procedure.
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);

        Cmd.Parameters.AddWithValue("@username", Session["username"]);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@isOK", 0);

        if (pdBeginDate.Text != "")
            Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));

        if (pdEndDate.Text != "")
            Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));

        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);

        Repeater1.DataSource = reader;
        Repeater1.DataBind();
        reader.Close();
        Cnc.Close();
        Paging1.PageSize = PageSize;

        // Size, total and current page come from fields and ViewState, so the total from the last
        // search stays in place across paging postbacks.
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }
    //-------------------------------------------------------- 
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // CommandArgument carries the page number chosen in Paging1.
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
        Cnc.Close();
    }
    //-------------------------------------------------------- 

    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        // Both commands read the row's branch from its HSchoolID hidden field and the registration
        // id from CommandArgument; a row without that field is ignored.
        if (e.CommandName == "delReg")
        {
            RepeaterItem item = e.Item;
            HiddenField lblSchoolID = (HiddenField)e.Item.FindControl("HSchoolID");
            if (lblSchoolID != null)
            {
                int RegistrationId = Convert.ToInt32(e.CommandArgument);
                string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                SqlConnection Conn = new SqlConnection(connString);

                try
                {
                    // A positive result from the delete reloads the current page over a fresh
                    // connection; TotalRecords and lblCount are not recalculated.
                    if (std.DeletePExamStudent(RegistrationId, Guid.Parse(lblSchoolID.Value)) > 0)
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
                catch (Exception innerEx)
                {
                    FailureText.Text = "خطای پایگاه داده:" + innerEx.Message;
                }

                Conn.Close();
            }
        }

        if (e.CommandName == "Confirm")
        {
            RepeaterItem item = e.Item;
            HiddenField lblSchoolID = (HiddenField)e.Item.FindControl("HSchoolID");
            if (lblSchoolID != null)
            {
                int RegistrationId = Convert.ToInt32(e.CommandArgument);
                // Confirm mirrors the delete path: a positive result from OK_ExamRegistration
                // reloads the current page with the same filters.
                if (std.OK_ExamRegistration(RegistrationId, Guid.Parse(lblSchoolID.Value)) > 0)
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

        }
    }
}
