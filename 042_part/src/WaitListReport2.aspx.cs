/*
 * Shows a paged report of wait-list entries and lets the user confirm or delete each one.
 * Page_Load checks the session and page access, then fills the school list once. Picking a school,
 * high group or level group cascades into the dependent filter lists. The search button counts
 * matching rows and loads page one. Paging and row commands reload the current page through the
 * shared connection field, which every caller opens before calling FillData.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Admin_WaitListReport2 : System.Web.UI.Page
{
    /// <summary>
    /// Helper whose list, delete and confirm calls feed the filters and row commands; usr does the
    /// page access check, and tchr is never read here.
    /// </summary>
    Students std = new Students();
    users usr = new users();
    /// <summary>
    /// Rows per page, sent both to the report procedure and to the Paging1 control so the two
    /// agree.
    /// </summary>
    int PageSize = 20;
    /// <summary>
    /// Shared by CalcRecordCount, Paging_Click and the row commands, which each create and open it
    /// before FillData runs a command on it.
    /// </summary>
    SqlConnection Cnc;
    SqlCommand Cmd;
    Teachers tchr = new Teachers();
    SqlDataReader reader;
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing session sends the user to login with a return address; return stops the rest
        // of the load once the redirect is issued.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());

        // Users whose level lacks access to page 402 are sent to the access-denied page.
        if (!usr.UserAccessPage(LevelID, 402))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        // Filters are filled only on the first request; postbacks keep the lists and selections
        // from view state.
        if (IsPostBack)
            return;
        FillAccessSchools();
    }

    /// <summary>
    /// Binds the schools this user may access straight from a data reader, then puts an all-items
    /// entry first in every filter list.
    /// </summary>
    protected void FillAccessSchools()
    {
        string strCnn = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection Cnn = new SqlConnection(strCnn);
        SqlCommand cmd;
        SqlDataReader reader;
        try
        {
            cmd = new SqlCommand("SelectUserBranches", Cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@username", Session["username"]);

            Cnn.Open();

            reader = cmd.ExecuteReader();


            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = reader;
            ddlSchool.DataBind();
            reader.Close();
        }
        catch (System.Data.SqlClient.SqlException sqlExc)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlExc.Message;

        }
        catch (Exception excep)
        {
            FailureText.Text = excep.Message;

        }
        finally
        {
            // Runs even when the query fails, so the connection is closed and the fallback entries
            // below are still added.
            Cnn.Close();
        }

        // The school entry carries Guid.Empty so ddlSchool_SelectedIndexChanged can still parse it
        // as a Guid, while the other filters use -1 as their all-items value.
        ddlSchool.Items.Insert(0, new ListItem("شعب قابل دسترس شما", Guid.Empty.ToString()));
        ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));
        ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
        ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));
        ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
        ddlLevel.Items.Insert(0, new ListItem("همه دروس", "-1"));
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
         CalcRecordCount();
    }

    /// <summary>
    /// Rebuilds the high group, group and term lists for the chosen school, adding the -1 all-items
    /// entry to each after binding.
    /// </summary>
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
            // Groups are filtered by whatever ddlHighGrp reports as selected right after its
            // rebuild, not by the user's earlier choice.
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
            ddlTerms.Items.Insert(0, new ListItem("همه ترم ها", "-1"));
        }
    }


    /// <summary>
    /// Refreshes groups and level groups for the chosen school and high group; the remaining
    /// arguments of GetLevelGroupsList are fixed here.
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

            ddlLevelGroup.DataSource = std.GetLevelGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), 0, false, true);
            ddlLevelGroup.DataTextField = "LevelGrpName";
            ddlLevelGroup.DataValueField = "LevelGrpID";
            ddlLevelGroup.DataBind();
            ddlLevelGroup.Enabled = true;
            ddlLevelGroup.Items.Insert(0, new ListItem("همه گروه های دروس", "-1"));
        }
    }

    /// <summary>
    /// Loads levels, archive included, for the chosen school, high group and level group.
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
    /// Runs the count procedure with the current filters, stores the total in view state, resets to
    /// page 1 and loads that page while the connection is still open.
    /// </summary>
    protected void CalcRecordCount()
    {
        try
        {
            Cnc = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("WaitListReportCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@username", Session["username"]);
            Cmd.Parameters.AddWithValue("@SchoolID",ddlSchool.SelectedValue);
            Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
            Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
            Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
            Cmd.Parameters.AddWithValue("@isOK", 0);
            // A blank date box makes the value default to tomorrow's date; both bounds use the
            // same default, so two blank boxes pass equal From and To dates.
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
            // Shows 0 unless the first column of the first row holds a non-null value; in that
            // case TotalRecords keeps whatever an earlier search stored.
            lblCount.Text = "0";
            if (reader.Read() && !reader.IsDBNull(0))
            {
                ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                lblCount.Text = Convert.ToInt32(ViewState["TotalRecords"]).ToString();
            }
            reader.Close();
            // A new search always starts on page 1, whatever page the user was on.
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
            // The connection is closed even when the count or page load throws; the error text has
            // already been written into the response.
            if (Cnc != null) Cnc.Close();
        }
    }

    /// <summary>
    /// Precondition: Cnc must already be open. It sends the same filters as the count procedure,
    /// plus the page number and page size, and binds the result to Repeater1.
    /// </summary>
    private void FillData()
    {
        Cmd = new SqlCommand("WaitListReport", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@username", Session["username"]);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroup.SelectedValue);
        Cmd.Parameters.AddWithValue("@LevelCode", ddlLevel.SelectedValue);
        Cmd.Parameters.AddWithValue("@isOK", 0);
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
        // CloseConnection makes closing the reader also close Cnc, so the connection is released
        // once the repeater has been bound.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);
        Repeater1.DataSource = reader;
        Repeater1.DataBind();
        reader.Close();
        Cnc.Close();
        Paging1.PageSize = PageSize;
        // The pager is rebuilt from the stored total and page index; for example, with
        // TotalRecords 45 and PageIndex 2 it receives 45, page 2 and size 20.
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();

    }

    /// <summary>
    /// The pager button's argument becomes the new page index, and that page is loaded on a new
    /// connection with the filters currently selected.
    /// </summary>
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        Cnc = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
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

    /// <summary>
    /// Handles the delete and confirm buttons; the argument is the wait-list ID, and the row's
    /// hidden fields supply the school and student details.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delReg")
        {
            RepeaterItem item = (RepeaterItem)e.Item;
            HiddenField HSchoolID = (HiddenField)e.Item.FindControl("HSchoolID");
            if (HSchoolID != null)
            {
                int intWaitListID = Convert.ToInt32(e.CommandArgument);
                string strCnn = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                SqlConnection Cnn = new SqlConnection(strCnn);
                
                try
                {
                    // The page is reloaded only when the delete reports at least one affected row;
                    // otherwise the list is left as it was.
                    if (std.DeleteWait(intWaitListID, Guid.Parse(HSchoolID.Value)) > 0)
                    {
                        Cnc = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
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
                catch (Exception sqlExc)
                {
                    FailureText.Text = "خطای پایگاه داده:" + sqlExc.Message;
                }
                Cnn.Close();

            }
        }
        if (e.CommandName == "Confirm")
        {
            RepeaterItem item = (RepeaterItem)e.Item;
            HiddenField HSchoolID = (HiddenField)e.Item.FindControl("HSchoolID");
            HiddenField hStdCode = (HiddenField)e.Item.FindControl("hStdCode");
            HiddenField hGroupID = (HiddenField)e.Item.FindControl("hGroupID");
            if (HSchoolID != null)
            {
                int intWaitListID = Convert.ToInt32(e.CommandArgument);
                // The student is confirmed only after the wait-list entry reports an update, using
                // the row's student code, group ID and school.
                if (std.OK_WaitList(intWaitListID, Guid.Parse(HSchoolID.Value)) > 0)
                {
                    std.OK_Students(hStdCode.Value, int.Parse(hGroupID.Value), Guid.Parse(HSchoolID.Value));

                    Cnc = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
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
