/*
 * Serves a reseller's paged report of registrations filtered by school, groups, term, teacher,
 * class type, lesson group, lesson, name and date range, and lets a row be deleted. The first load
 * fills the filter lists and copies the school ID from Session into ViewState, which every later
 * postback reads. The search button counts matching rows, stores the total and page 1 in
 * ViewState, and then binds the first page. Paging and delete handlers open a fresh connection in
 * the shared Cnc field and call FillData, which reuses the stored total and page index.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Reseller_RegisterReport : System.Web.UI.Page
{
    protected MyDate mydate1 = new MyDate();
    protected Students std = new Students();
    /// <summary>
    /// Cnc, Cmd and reader are shared between CalcRecordCount and FillData; FillData builds its
    /// command on whatever Cnc holds, so every caller must assign and open Cnc first.
    /// </summary>
    System.Data.SqlClient.SqlConnection Cnc;
    System.Data.SqlClient.SqlCommand Cmd;
    System.Data.SqlClient.SqlDataReader reader;
    private int PageSize = 20;
    Teachers tchr = new Teachers();
    users usr = new users();
    Reseller reseller = new Reseller();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A request without Customer_ID in Session is sent to the login page before any list or
        // query reads that value.
        if (Session["Customer_ID"] == null)
        {
            Response.Redirect("~/Reseller/Login.aspx");
            return;
        }
        if (IsPostBack)
            return;

        // Done only on the first load, so later postbacks take the school from ViewState; every
        // handler casts it to Guid, so the Session value must be a Guid.
        ViewState["SchoolID"] = Session["SchoolID"];

        FillList();
    }
    protected void FillList()
    {
        Guid SchoolID = (Guid)(ViewState["SchoolID"]);


        // Each list gets a "-1" item inserted at index 0 after binding, which is the value passed
        // to the procedures when the user leaves that filter unchosen.
        ddlHighGrp.DataSource = reseller.GetHighGroupsList(SchoolID, int.Parse(Session["Customer_ID"].ToString()));

        ddlHighGrp.DataTextField = "HighGroupName";
        ddlHighGrp.DataValueField = "HighGroupID";
        ddlHighGrp.DataBind();
        ddlHighGrp.Enabled = true;
        ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));

        // Nothing is chosen yet, so the DropDownList reports its first item and this call receives
        // the -1 entry just inserted above.
        ddlGroup.DataSource = reseller.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), int.Parse(Session["Customer_ID"].ToString()));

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
        ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));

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

        // Lesson groups and lessons are not bound here; they get only the -1 entry until a high
        // group and then a lesson group are chosen.
        ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
        ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {

        // Recounts and rebinds from page 1 using the filters currently on the form.
        CalcRecordCount();

    }
    /// <summary>
    /// Rebinds the group and lesson-group lists for the chosen high group, putting the -1 entry
    /// back at the top of each.
    /// </summary>
    protected void ddlHighGrp_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlHighGrp.SelectedValue != null)
        {
            Guid SchoolID = (Guid)(ViewState["SchoolID"]);
            ddlGroup.DataSource = reseller.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), int.Parse(Session["Customer_ID"].ToString()));

            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));

            // The literal 0, false and true are passed through unchanged to the library method.
            ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), 0, false, true);
            ddlLevelGroup.DataTextField = "LevelGrpName";
            ddlLevelGroup.DataValueField = "LevelGrpID";
            ddlLevelGroup.DataBind();
            ddlLevelGroup.Enabled = true;
            ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));


        }
    }
    /// <summary>
    /// Loads the lessons for the chosen lesson group, also passing the high group's value as the
    /// second argument.
    /// </summary>
    protected void ddlLevelGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlLevelGroup.SelectedValue != null)
        {

            Guid SchoolID = (Guid)(ViewState["SchoolID"]);
            int LvlGrp = Convert.ToInt32(ddlLevelGroup.SelectedValue);
            int PrsCode = Convert.ToInt32(ddlHighGrp.SelectedValue);
            ddlLevel.DataSource = std.GetLevelsListWithArchive(SchoolID, PrsCode, LvlGrp, 0);
            ddlLevel.DataTextField = "LevelName";
            ddlLevel.DataValueField = "LevelID";
            ddlLevel.DataBind();
            ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));
        }
    }

    /// <summary>
    /// Runs the count procedure with the same filters FillData sends, saves the total in ViewState,
    /// resets to page 1 and binds that page while the connection is still open.
    /// </summary>
    protected void CalcRecordCount()
    {

        try
        {
            Cnc = new System.Data.SqlClient.SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new System.Data.SqlClient.SqlCommand("Reseller_RegisterReportCount", Cnc);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;

            Cmd.Parameters.AddWithValue("@Agency_Ref", Session["Customer_ID"]);
            Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
            Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            Cmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
            Cmd.Parameters.AddWithValue("@ClassTypeID", ddlClassTypes.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);

            // Replaces the Persian forms of Yeh and Keheh with the Arabic Yeh and Kaf in both name
            // filters; FillData does the same, so the count and the page are run on the same text.
            Cmd.Parameters.AddWithValue("@FName", txtSearchFname.Text.Replace('ی', 'ي').Replace("ک", "ك"));
            Cmd.Parameters.AddWithValue("@LName", txtSearchLname.Text.Replace('ی', 'ي').Replace("ک", "ك"));
            // An empty date box sends tomorrow's date instead: on a day D with both boxes empty,
            // @FromDate and @ToDate are both D+1.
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
            // Shown as 0 when the procedure returns no row or a NULL count.
            lblCount.Text = "0";
            if (reader.Read())
            {
                if (!reader.IsDBNull(0))
                {
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                    lblCount.Text = Convert.ToInt32(ViewState["TotalRecords"]).ToString();
                }
            }
            reader.Close();
            ViewState["PageIndex"] = 1;
            // Called before Close, because FillData runs its command on this same open connection.
            FillData();
            Cnc.Close();
        }
        catch (Exception ex)
        {
            // Any failure from the open, the count or the first page shows only the exception
            // message.
            FailureText.Text = ex.Message;
            return;
        }
        finally
        {
            if (Cnc != null) Cnc.Close();
        }
    }
    /// <summary>
    /// Binds one page to the repeater from ViewState's PageIndex and PageSize, then sets up the
    /// pager from the saved total; the caller must have opened Cnc, and CloseConnection closes it
    /// once the reader is closed.
    /// </summary>
    void FillData()
    {

        Cmd = new System.Data.SqlClient.SqlCommand("Reseller_RegisterReport", Cnc);
        Cmd.CommandType = System.Data.CommandType.StoredProcedure;
        // Both PageIndex and TotalRecords must already be in ViewState, which CalcRecordCount
        // sets; the pager uses them to draw its links.
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@Agency_Ref", Session["Customer_ID"]);
        Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@TeacherCode", ddlTeachers.SelectedValue);
        Cmd.Parameters.AddWithValue("@ClassTypeID", ddlClassTypes.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);

        Cmd.Parameters.AddWithValue("@FName", txtSearchFname.Text.Replace('ی', 'ي').Replace("ک", "ك"));
        Cmd.Parameters.AddWithValue("@LName", txtSearchLname.Text.Replace('ی', 'ي').Replace("ک", "ك"));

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

        reader = Cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
        // The repeater reads straight from the live reader, so binding has to finish before the
        // reader and connection are closed just below.
        Repeater1.DataSource = reader;
        Repeater1.DataBind();
        reader.Close();
        Cnc.Close();
        Paging1.PageSize = PageSize;
        // For example, with a stored total of 45 and a PageSize of 20, the pager is given
        // TotalRecord 45, PageSize 20 and the current page number.
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);

        Paging1.DataLoad();
    }

    /// <summary>
    /// The page number in the command argument replaces PageIndex, and the current filter values on
    /// the form are sent again with it.
    /// </summary>
    protected void Paging_Click(object sender, CommandEventArgs e)
    {

        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);

        Cnc = new System.Data.SqlClient.SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            Cnc.Open();
            FillData();
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        Cnc.Close();
    } 
    /// <summary>
    /// Only the "delReg" command is handled; its argument is the registration code, used both for
    /// the delete and for the cleanup that follows.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delReg")
        {
            int RegCode = Convert.ToInt32(e.CommandArgument);
            string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            System.Data.SqlClient.SqlConnection Conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
            try
            {
                System.Data.SqlClient.SqlCommand Comm;
                Comm = new System.Data.SqlClient.SqlCommand("DeleteRegistration", Conn);
                Comm.CommandType = System.Data.CommandType.StoredProcedure;
                Comm.Parameters.AddWithValue("@RegisterCode", e.CommandArgument);
                Comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                Conn.Open();
                // Related documents and discounts are removed only when the procedure reports that
                // it affected at least one row.
                if (Comm.ExecuteNonQuery() > 0)
                {
                    DeleteDocuments(RegCode);
                    std.DeleteDiscounts(RegCode, Guid.Parse(ViewState["SchoolID"].ToString()));
                    // FillData needs its own open connection on Cnc; Conn stays open for the
                    // delete until the end of this handler.
                    Cnc = new System.Data.SqlClient.SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

                    Cnc.Open();
                    // Rebinds the current page with the total that is already stored, since the
                    // count is not run again here.
                    FillData();
                    Cnc.Close();
                }

            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            Conn.Close();
        }
    }
    /// <summary>
    /// Deletes the documents for one registration code within the stored school on its own
    /// connection; an error shows a database-error message and is not passed on to the caller.
    /// </summary>
    protected void DeleteDocuments(int RegCode)
    {
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection Conn = new System.Data.SqlClient.SqlConnection(ConnectionString);
        try
        {
            System.Data.SqlClient.SqlCommand Comm;
            Comm = new System.Data.SqlClient.SqlCommand("DeleteDocumentByRegCode", Conn);
            Comm.CommandType = System.Data.CommandType.StoredProcedure;
            Comm.Parameters.AddWithValue("@RegisterCode", RegCode);
            Comm.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            Conn.Open();
            
            Comm.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
        }

        Conn.Close();
    }

}
