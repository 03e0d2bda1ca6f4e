/*
 * Builds an admin report of online payments for one school, filtered by confirmation type and a
 * date range. Page_Load checks the session login and page access, then fills the school list on
 * the first request only. Pressing the button runs CalcRecordCount, which stores the total row
 * count and page index in ViewState, then calls FillData for page 1 and CalcSum for the total
 * amount. Paging_Click later reads those ViewState values to rebind another page. The shared Cnc,
 * Cmd and reader fields carry an open connection from CalcRecordCount or Paging_Click into
 * FillData.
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



public partial class Admin_OnlinePaymentsReport : System.Web.UI.Page
{
    #region Fields
    private Students std = new Students();
    private int PageSize = 25;
    private Teachers tchr = new Teachers();
    private users usr = new users();
    MyDate mdate = new MyDate();

    /// <summary>
    /// Shared with FillData, which expects Cnc to be open already when it is called.
    /// </summary>
    private SqlConnection Cnc;
    private SqlCommand Cmd;
    private SqlDataReader reader;
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        // Assumes LevelID is set whenever username is, because a missing value throws on ToString.
        // The number 102 is the page's access code for UserAccessPage.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 102))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // On postbacks the list is not rebound, so the posted school selection is kept.
        if (IsPostBack)
            return;

        FillAccessSchools();
    }

    protected void FillAccessSchools()
    {
        string StrCnc = System.Web.Configuration.WebConfigurationManager.ConnectionStrings
       ["SolmedexConnection"].ConnectionString;
        SqlConnection Cnc = new SqlConnection(StrCnc);

        try
        {
            SqlCommand Cmd = new SqlCommand("SelectUserBranches", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            // The list shows only the branches that the stored procedure returns for the logged-in
            // user.
            Cmd.Parameters.AddWithValue("@username", Session["username"]);
            Cnc.Open();
            SqlDataReader reader = Cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = reader;
            ddlSchool.DataBind();
            reader.Close();
        }
        catch (SqlException se)
        {
            FailureText.Text = "خطای پایگاه داده" + se.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        { Cnc.Close(); }
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
        CalcRecordCount();
    }

    protected void CalcRecordCount()
    {
        try
        {
            this.Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            this.Cmd = new SqlCommand("SelectAllOnlinePaymentsCount", this.Cnc);
            this.Cmd.CommandType = CommandType.StoredProcedure;
            this.Cmd.CommandTimeout = 0;

            Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            // A type of "1" asks for confirmed payments, and any other value sends false.
            Cmd.Parameters.AddWithValue("@ConfirmPayment", (ddlType.SelectedValue == "1" ? true : false));
            // An empty date box makes that bound the day after the current date. If both boxes are
            // empty, both bounds are that same date.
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
            // The label stays "0" when the procedure returns no row or a null count.
            if (reader.Read() && !reader.IsDBNull(0))
            {
                this.ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                lblCount.Text = Convert.ToInt32(this.ViewState["TotalRecords"]).ToString();
            }
            reader.Close();

            // Each new search restarts at page 1. FillData runs on the connection that is still
            // open here.
            this.ViewState["PageIndex"] = 1;
            FillData();
            CalcSum();
            // FillData's reader used CloseConnection, so Cnc is already closed by this point.
            // CalcSum opens its own connection.
            Cnc.Close();

        }
        catch (Exception exp)
        {
            Response.Write(exp.Message);
        }
        finally
        {
            if (Cnc != null) Cnc.Close();
        }
    }

    private void FillData()
    {
        Cmd = new SqlCommand("SelectAllOnlinePayments", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.CommandTimeout = 0;
        Cmd.Parameters.AddWithValue("@PageNo", this.ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@ConfirmPayment", (ddlType.SelectedValue == "1" ? true : false));
        if (pdBeginDate.Text != "")
            Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));
        if (pdEndDate.Text != "")
            Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));

        // CloseConnection closes Cnc when the reader closes, so each call needs a freshly opened
        // connection.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);

        Repeater1.DataSource = reader;
        Repeater1.DataBind();

        reader.Close();
        Cnc.Close();

        Paging1.PageSize = PageSize;
        // Convert.ToInt32 of a missing ViewState entry gives 0, which happens if no count was ever
        // stored.
        Paging1.TotalRecord = Convert.ToInt32(this.ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(this.ViewState["PageIndex"]);
        Paging1.DataLoad();
    }

    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // The pager's command argument is the page number. For example, 2 is sent as @PageNo with
        // @RowCount 25.
        this.ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);

        // TotalRecords is not recounted here. The pager reuses the count stored by the last
        // search.
        Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            Cnc.Open();
            FillData();
        }
        catch (Exception exp)
        {
            Response.Write(exp.Message);
        }
        Cnc.Close();
    }

    private void CalcSum()
    {
        // Type "2" shows a sum of 0 without running the query.
        if (ddlType.SelectedValue == "2")
        {
            lblSum.Text = "0";
            return;
        }
            
        SqlConnection Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand Cmd = new SqlCommand("SelectAllOnlinePaymentsSum", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.CommandTimeout = 0;
        Cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
        Cmd.Parameters.AddWithValue("@ConfirmPayment", (ddlType.SelectedValue == "1" ? true : false));
        if (pdBeginDate.Text != "")
            Cmd.Parameters.AddWithValue("@FromDate", pdBeginDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@FromDate", DateTime.Now.Date.AddDays(1));
        if (pdEndDate.Text != "")
            Cmd.Parameters.AddWithValue("@ToDate", pdEndDate.DateValue);
        else
            Cmd.Parameters.AddWithValue("@ToDate", DateTime.Now.Date.AddDays(1));
        Cnc.Open();
        try
        {
            reader = Cmd.ExecuteReader();
            if (reader.Read())
            {
                // Only the first row's PaymentAmount is read. If there is no row, the label keeps
                // its previous text.
                lblSum.Text = mdate.numberToMoney(reader["PaymentAmount"].ToString(), true);
            }
            reader.Close();
        }
        catch (Exception) { }
        finally
        {
            Cnc.Close();
        }
    }

   
}
