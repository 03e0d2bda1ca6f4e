/*
 * Runs a paged student report for the reseller whose ID is in session, filtered by school, high
 * group, group and search text. Page_Load fills the two filter dropdowns on the first request, and
 * choosing a high group reloads the group list. The button calls CalcRecordCount, which fetches
 * the total into ViewState and resets PageIndex to 1. It then calls FillData on the connection it
 * has already opened. Paging_Click opens a new connection and calls FillData again, which reads
 * the filters still held in the controls.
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
using System.Data.OleDb;

public partial class Reseller_StudentReport : System.Web.UI.Page
{
 Students std = new Students();
    protected MyDate mydate1 = new MyDate();
    int PageSize = 20;
	Teachers tchr = new Teachers();
	 users usr = new users();
	 Reseller reseller=new Reseller();
    /// <summary>
    /// Shared between the click handlers and FillData; the caller creates and opens it before
    /// FillData runs.
    /// </summary>
    private SqlConnection Cnc;
    private SqlCommand Cmd;
    private SqlDataReader reader;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Customer_ID"] == null)
         {
             Response.Redirect("~/Reseller/Login.aspx");
             return;
         }

        // Returns on postbacks so that rebinding does not reset the user's dropdown selections.
        if (IsPostBack)
        {
            return;
        }
        // The unboxing cast throws if the session has no SchoolID.
        Guid SchoolID =(Guid) Session["SchoolID"];

        //fill highgroup dropdown and bind it
        ddlHighGrp.DataSource = reseller.GetHighGroupsList(SchoolID,int.Parse(Session["Customer_ID"].ToString()));
        ddlHighGrp.DataTextField = "HighGroupName";
        ddlHighGrp.DataValueField = "HighGroupID";
        ddlHighGrp.DataBind();
        ddlHighGrp.Enabled = true;

        //add ( همه گروه ها ) option
        ddlHighGrp.Items.Insert(0, new ListItem("همه گروه ها", "-1"));
       
     
        //fill group dropdown list depending on selected highgroup item and bind it
        ddlGroup.DataSource = reseller.GetGroupsList(SchoolID,Convert.ToInt32(ddlHighGrp.SelectedValue),int.Parse(Session["Customer_ID"].ToString()));
        ddlGroup.DataTextField = "GroupName";
        ddlGroup.DataValueField = "GroupID";
        ddlGroup.DataBind();
        ddlGroup.Enabled = true;

        //add ( همه مقاطع ) option
        ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
    
        }
    protected void btnReg_Click(object sender, EventArgs e)
    {
       CalcRecordCount();
    }
    protected void ddlHighGrp_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlHighGrp.SelectedValue != null)
        {
            Guid SchoolID = (Guid)Session["SchoolID"];
            // Reloading the groups drops the previous group choice, so the selection returns to
            // the -1 entry inserted below.
            ddlGroup.DataSource = reseller.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGrp.SelectedValue), int.Parse(Session["Customer_ID"].ToString()));
            ddlGroup.DataTextField = "GroupName";
            ddlGroup.DataValueField = "GroupID";
            ddlGroup.DataBind();
            ddlGroup.Enabled = true;

            //add ( همه مقاطع ) option
            ddlGroup.Items.Insert(0, new ListItem("همه مقاطع", "-1"));
        }
    }
    private void FillData()
    {
        // Requires Cnc to be open already; both callers open it first.
        Cmd = new SqlCommand("Reseller_StudentsProfileReport", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        // PageIndex comes from ViewState: CalcRecordCount sets it to 1, and Paging_Click sets it
        // from the pager's argument.
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@Agency_Ref", Session["Customer_ID"]);
        Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
        // Replaces the Persian yeh and kaf with their Arabic forms before the text is passed as a
        // parameter.
        Cmd.Parameters.AddWithValue("@SearchText", this.txtSearch.Text.Replace('ی', 'ي').Replace("ک", "ك"));
        Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
        Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
      

        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);

        Repeater1.DataSource = reader;
        Repeater1.DataBind();
        reader.Close();
        Cnc.Close();

        Paging1.PageSize = PageSize;
        // If the count query returned no row or NULL, TotalRecords was never set, and the null
        // converts to 0.
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // The pager sends the target page number as its command argument, for example "3", which
        // is stored here for FillData.
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);

        Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

        try
        {
            Cnc.Open();

            FillData();
        }
        catch (Exception ex)
        {
            lblMessage.Visible = true;
            lblMessage.Text = ex.Message;
        }

        Cnc.Close();
    }
    protected void CalcRecordCount()
    {
        try
        {
            Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

            Cmd = new SqlCommand("Reseller_StudentsProfileCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Agency_Ref", Session["Customer_ID"]);
            Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
            Cmd.Parameters.AddWithValue("@SearchText", this.txtSearch.Text.Replace('ی', 'ي').Replace("ک", "ك"));
            Cmd.Parameters.AddWithValue("@HighGroupID", ddlHighGrp.SelectedValue);
            Cmd.Parameters.AddWithValue("@GroupID", ddlGroup.SelectedValue);
           
            Cnc.Open();

            reader = Cmd.ExecuteReader();
            // Preset to 0 so the label shows zero when the count query returns no row or NULL.
            lblCount.Text = "0";

            if (reader.Read() && !reader.IsDBNull(0))
            {
                ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                lblCount.Text = (Convert.ToInt32(ViewState["TotalRecords"]).ToString());
            }

            reader.Close();
         
            // A new search always starts from the first page.
            ViewState["PageIndex"] = 1;
            FillData();

            Cnc.Close();
        }
        catch (Exception ex)
        {
            // Query and connection errors appear in the label instead of ending the request.
            lblMessage.Visible = true;
            lblMessage.Text = ex.Message;
        }
        finally
        {
            if (Cnc != null) Cnc.Close();
        }
    }
}
