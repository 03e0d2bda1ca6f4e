/*
 * Lists the messages of one chosen school that wait for confirmation, filtered by the confirmed
 * and deleted checkboxes and shown twenty to a page, and lets the admin confirm or delete them one
 * at a time or in bulk. Each search counts the matching rows, keeps the total and the page number
 * in ViewState, and then binds the page through FillData. The methods share the Cnc, Cmd and
 * reader fields. FillData expects its caller to have opened Cnc, and it closes Cnc itself. After
 * each confirm or delete, the current page is bound again without counting the rows again.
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


public partial class Admin_ConfirmMessages : System.Web.UI.Page
{
    Students std = new Students();
    int PageSize = 20;
    Teachers tchr = new Teachers();
    users usr = new users();
    SqlConnection Cnc;
    SqlCommand Cmd;
    SqlDataReader reader;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Visitors with no username in session are sent to the login page, with a return address.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // The school list is filled only on first load, so a postback keeps the school the user
        // selected.
        if (IsPostBack)
        {
            return;
        }
        FillAccessSchools();
    }
    protected void FillAccessSchools()
    {
        string strcon = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(strcon);
        SqlCommand cmdSearchBranch;
        SqlDataReader readerBranch;

        try
        {
            cmdSearchBranch = new SqlCommand("SelectUserBranches", conn);
            cmdSearchBranch.CommandType = CommandType.StoredProcedure;
            // The branch procedure is filtered by the logged-in username, so the list holds only
            // schools open to that user.
            cmdSearchBranch.Parameters.AddWithValue("@username", Session["username"]);
            conn.Open();
            readerBranch = cmdSearchBranch.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = readerBranch;
            ddlSchool.DataBind();
            readerBranch.Close();
        }
        catch (SqlException sqlErr)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlErr.Message;
        }
        catch (Exception err)
        {
            FailureText.Text = err.Message;
        }
        finally
        {
            conn.Close();
        }
        // The placeholder is inserted after binding so that it lands at index 0, and it is added
        // even when the query failed. Its value is Guid.Empty, so a search with the placeholder
        // selected sends that value as @SchoolID.
        ddlSchool.Items.Insert(0, new ListItem("شعب قابل دسترس شما", Guid.Empty.ToString()));
    }

    #region "FormEvent"

    protected void btnReg_Click(object sender, EventArgs e)
    {
        CalcRecordCount();
    }

    #endregion


    protected void CalcRecordCount()
        {
            try
            {
                Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                Cmd = new SqlCommand("SelectAllMessageForConfirmCount", Cnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
                Cmd.Parameters.AddWithValue("@Confirmed", chkConfirmed.Checked);
                Cmd.Parameters.AddWithValue("@Deleted", chkDeleted.Checked);
                Cnc.Open();
                reader = Cmd.ExecuteReader();
                // If the count query returns no row or NULL, TotalRecords keeps its earlier
                // ViewState value. When there is none, Convert.ToInt32(null) in FillData gives 0.
                if (reader.Read() && !reader.IsDBNull(0))
                {
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                }
                reader.Close();
                // A new search always starts at page 1, whatever page was shown before.
                ViewState["PageIndex"] = 1;

                // FillData reuses the connection that is still open from the count query. It
                // closes that connection when it is done.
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

        void FillData()
        {

            Cmd = new SqlCommand("SelectAllMessageForConfirm", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            // The page number comes from ViewState, so paging and refreshes after confirm or
            // delete keep the page the user was on.
            Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
            Cmd.Parameters.AddWithValue("@RowCount", PageSize);
            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            Cmd.Parameters.AddWithValue("@Confirmed", chkConfirmed.Checked);
            Cmd.Parameters.AddWithValue("@Deleted", chkDeleted.Checked);

            reader = Cmd.ExecuteReader();

            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();
            Cnc.Close();

            // The pager gets the page size, the stored total and the current page. For example, 45
            // records at 20 per page on page 2 pass 20, 45 and 2.
            Paging1.PageSize = PageSize;
            Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
            Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
            Paging1.DataLoad();

        }


    protected void Paging_Click(Object sender, CommandEventArgs e)
    {
        // CommandArgument carries the target page number. A new connection is made because the one
        // from the last request does not carry over.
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

    protected void btnConfirmAll_Click(object sender, EventArgs e)
    {
        // Only rows whose chkSelect box is ticked and that have a hMessageID hidden field are
        // confirmed. Each call opens and closes its own connection.
        foreach (RepeaterItem rItem in Repeater1.Items)
        {
            CheckBox chk = (CheckBox)rItem.FindControl("chkSelect");
            if (chk != null)
                if (chk.Checked == true)
                {
                    HiddenField MessageID = (HiddenField)rItem.FindControl("hMessageID");
                    if (MessageID != null)
                    ConfirmMessage(int.Parse(MessageID.Value));
                }
        }
        // ConfirmMessage has replaced Cnc with its own closed connection, so a new one is opened
        // here to rebind the page.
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
    /// <summary>
    /// Errors are written to the response and not rethrown, so a failing message does not stop a
    /// bulk confirm loop.
    /// </summary>
    void ConfirmMessage(int MessageID)
    {
        Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        Cmd = new SqlCommand("ConfirmMessages", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@MessageID", MessageID);
        try
        {
            Cnc.Open();
            Cmd.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }

        Cnc.Close();

    }

    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "goConfirm")
        {
            // After ConfirmMessage, Cnc refers to that method's closed connection, which is
            // reopened here for FillData.
            int MessageID = Convert.ToInt32(e.CommandArgument);
            ConfirmMessage(MessageID);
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
        if (e.CommandName == "goDel")
        {
            int MessageID = Convert.ToInt32(e.CommandArgument);
            // The list is rebound only when the delete procedure reports at least one affected
            // row.
            if (DeleteMessage(MessageID) > 0)
            {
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

    /// <summary>
    /// Returns the number of rows the delete procedure reports as affected. It returns 0 when the
    /// call throws, because the error is only written to the response.
    /// </summary>
    private int DeleteMessage(int MessageID)
    {
        int result = 0;
        Cnc = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        Cmd = new SqlCommand("RealDeleteMessage", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@MessageID", MessageID);
        try
        {
            Cnc.Open();
            result = Cmd.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        Cnc.Close();

        return result;

    }
    protected void btnDeleteAll_Click(object sender, EventArgs e)
    {
        // Sums the affected rows of all selected deletes. For example, three deletes that report
        // 1, 0 and 1 give 2, so the page is rebound.
        int result = 0;
        foreach (RepeaterItem rItem in Repeater1.Items)
        {
            CheckBox chk = (CheckBox)rItem.FindControl("chkSelect");
            if (chk != null)
                if (chk.Checked == true)
                {
                    HiddenField MessageID = (HiddenField)rItem.FindControl("hMessageID");
                    if (MessageID != null)
                    result+= DeleteMessage(int.Parse(MessageID.Value));
                }
        }
        try
        {
            if (result > 0)
            {
                // Cnc is the connection left by the last DeleteMessage call, reopened here for the
                // rebind.
                Cnc.Open();
                FillData();
                Cnc.Close();
            }
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
    }
}
