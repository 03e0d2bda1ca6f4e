/*
 * Loads one record linking a school to a payment gateway, bank account and level group, lets a
 * signed-in user with page access change it through cascading drop-downs, and saves it with the
 * UpdateSchoolGetway procedure. On the first load, Page_Load runs three steps in a fixed order.
 * GetGetways fills the gateway list, GetSchoolGetway puts the stored values in ViewState, and
 * FillAccessSchools binds the school, account and group lists and preselects those values. The two
 * SelectedIndexChanged handlers rebuild the dependent lists on postback, and btnReg_Click writes
 * the current selections back under the same ViewState ID.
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
using System.Resources;
using System.Drawing;

public partial class Admin_EditSchoolGetway : System.Web.UI.Page
{
    /// <summary>
    /// Used for the bank-account, high-group and level-group lists of a school, both on first load
    /// and in the change handlers.
    /// </summary>
    Students std = new Students();
    /// <summary>
    /// Only used in Page_Load to check whether the session's level may open this page.
    /// </summary>
    users usr = new users();
    //*******************
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null) { Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx"); return; }
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 4)) { Response.Redirect("~/Admin/AccessDenied.aspx"); return; }
        // Postbacks stop here so the lists are not rebound, which would overwrite the user's
        // choices before the change handlers or btnReg_Click run.
        if (IsPostBack) { return; }
        // The query-string id is kept in ViewState so it stays with the page on postbacks;
        // btnReg_Click sends it as @GetID.
        if (!String.IsNullOrEmpty(Request.QueryString["id"])) { ViewState["ID"] = Request.QueryString["id"]; }
        if (ViewState["ID"] == null) { return; }

        // GetGetways must bind ddlGetways before FillAccessSchools sets its SelectedValue.
        // GetSchoolGetway must fill ViewState before FillAccessSchools reads SchoolID, GetwayID,
        // Account_Ref and LevelGrpID.
        GetGetways();
        GetSchoolGetway();
        FillAccessSchools();
    }
    protected void GetSchoolGetway()
    {
        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetSchoolGetway", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The row key comes from ViewState, not from the query string directly.
            cmd.Parameters.AddWithValue("@GetID", ViewState["ID"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first returned row is read; with no row these ViewState entries stay unset.
            if (dr.Read())
            {
                ViewState["SchoolID"] = dr["SchoolID"];
                ViewState["GetwayID"] = dr["GetwayID"];
                ViewState["Account_Ref"] = dr["Account_Ref"];
                ViewState["LevelGrpID"] = dr["LevelGrpID"];
            }
            dr.Close();
        }
        catch (SqlException ex) { FailureText.Text = "خطای پایگاه داده:" + ex.Message; }
        catch (Exception ex) { FailureText.Text = ex.Message; }
        finally { conn.Close(); }
    }
    protected void FillAccessSchools()
    {
        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connString);
        try
        {
            SqlCommand cmd = new SqlCommand("SelectUserBranches", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Only the branches returned for the session's username are offered as schools.
            cmd.Parameters.AddWithValue("@username", Session["username"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = dr;
            ddlSchool.DataBind();
            dr.Close();
            // The record's school is not among the user's branches, so ID is cleared and the
            // method stops; btnReg_Click then returns without saving.
            if (ddlSchool.Items.FindByValue(ViewState["SchoolID"].ToString()) == null) { ViewState["ID"] = null; return; }
            ddlSchool.SelectedValue = ViewState["SchoolID"].ToString();
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            ddlBankAccounts.DataSource = std.GetBankAccounts(SchoolID);
            ddlBankAccounts.DataTextField = "Account_Number";
            ddlBankAccounts.DataValueField = "Account_ID";
            ddlBankAccounts.DataBind();

            ddlHighGroups.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGroups.DataTextField = "HighGroupName";
            ddlHighGroups.DataValueField = "HighGroupID";
            ddlHighGroups.DataBind();
            // Value "0" stands for all high groups and sits at index 0, which
            // ddlHighGroups_SelectedIndexChanged treats as no specific group.
            ddlHighGroups.Items.Insert(0, new ListItem("همه گروه ها", "0"));

            ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));
            // A LevelGrpID above 0 names one level group, so its high group is looked up and that
            // group's level list is bound. Otherwise HighGroupID is 0, and both lists fall on
            // their "0" entries.
            if (Convert.ToInt32(ViewState["LevelGrpID"]) > 0)
            {
                GetHighGroupID();
                ddlLevelGroups.DataSource = std.GetLevelGroupsList(SchoolID, Convert.ToInt32(ViewState["HighGroupID"]), 0, false, true);
                ddlLevelGroups.DataTextField = "LevelGrpName";
                ddlLevelGroups.DataValueField = "LevelGrpID";
                ddlLevelGroups.DataBind();
                ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));
                ddlLevelGroups.SelectedValue = ViewState["LevelGrpID"].ToString();
            }
            else { ViewState["HighGroupID"] = 0; }
            // Set after the branch above, so HighGroupID is either the looked-up value or 0.
            ddlHighGroups.SelectedValue = ViewState["HighGroupID"].ToString();

            ddlGetways.SelectedValue = ViewState["GetwayID"].ToString();
            ddlBankAccounts.SelectedValue = ViewState["Account_Ref"].ToString();
        }
        catch (SqlException ex) { FailureText.Text = "خطای پایگاه داده" + ex.Message; }
        catch (Exception ex) { FailureText.Text = ex.Message; }
        finally { conn.Close(); }
    }
    protected void GetGetways()
    {
        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connString);
        try
        {
            SqlCommand cmd = new SqlCommand("SelectAllGetwaysType", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            ddlGetways.DataTextField = "GetwayName";
            ddlGetways.DataValueField = "GetwayID";
            ddlGetways.DataSource = dr;
            ddlGetways.DataBind();
            dr.Close();
        }
        catch (SqlException ex) { FailureText.Text = "خطای پایگاه داده:" + ex.Message; }
        catch (Exception ex) { FailureText.Text = ex.Message; }
        finally { conn.Close(); }
    }
    protected void GetHighGroupID()
    {
        // This default of 0 stays in place when the query finds no row or fails, so ddlHighGroups
        // then selects its "0" entry.
        ViewState["HighGroupID"] = 0;
        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connString);
        try
        {
            // Filtering by SchoolID as well as LevelGrpID keeps the lookup inside the record's
            // school.
            SqlCommand cmd = new SqlCommand("Select HighGroupID From LevelGroups Where LevelGrpID=@LevelGrpID And SchoolID=@SchoolID", conn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@LevelGrpID", ViewState["LevelGrpID"]);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read()) { ViewState["HighGroupID"] = dr["HighGroupID"]; }
            dr.Close();
        }
        catch (SqlException ex) { FailureText.Text = "خطای پایگاه داده:" + ex.Message; }
        catch (Exception ex) { FailureText.Text = ex.Message; }
        finally { conn.Close(); }
    }

    //**************** Methods
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 only when the list has no items, for example when the user has no
        // branches.
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid schoolID = new Guid(ddlSchool.SelectedValue);
            ddlHighGroups.DataSource = std.GetHighGroupsList(schoolID);
            ddlHighGroups.DataTextField = "HighGroupName";
            ddlHighGroups.DataValueField = "HighGroupID";
            ddlHighGroups.DataBind();
            ddlHighGroups.Items.Insert(0, new ListItem("همه گروه ها", "0"));
            // The old level groups belonged to the previous school, so they are reduced to the "0"
            // entry until a high group is chosen again.
            ddlLevelGroups.Items.Clear();
            ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));

            ddlBankAccounts.DataSource = std.GetBankAccounts(schoolID);
            ddlBankAccounts.DataTextField = "Account_Number";
            ddlBankAccounts.DataValueField = "Account_ID";
            ddlBankAccounts.DataBind();
        }
    }
    protected void ddlHighGroups_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Index 0 is the inserted "all groups" entry, so only a real high group loads its level
        // groups.
        if (ddlHighGroups.SelectedIndex > 0)
        {
            Guid schoolID = new Guid(ddlSchool.SelectedValue);
            ddlLevelGroups.DataSource = std.GetLevelGroupsList(schoolID, Convert.ToInt32(ddlHighGroups.SelectedValue), 0, false, true);
            ddlLevelGroups.DataTextField = "LevelGrpName";
            ddlLevelGroups.DataValueField = "LevelGrpID";
            ddlLevelGroups.DataBind();
            ddlLevelGroups.Enabled = true;
            ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));
        }
        else { ddlLevelGroups.Items.Clear(); ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس", "0")); }
    }
    protected void btnReg_Click(object sender, EventArgs e)
    {
        // Both guards make the click do nothing when there is no school to parse, or when
        // Page_Load or FillAccessSchools left ID unset.
        if (ddlSchool.SelectedIndex == -1) { return; }
        if (ViewState["ID"] == null) { return; }
        Guid SchoolID = new Guid(ddlSchool.SelectedValue);
        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connString);
        try
        {
            SqlCommand cmd = new SqlCommand("UpdateSchoolGetway", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GetID", ViewState["ID"]);
            cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            cmd.Parameters.AddWithValue("@GetwayID", ddlGetways.SelectedValue);
            cmd.Parameters.AddWithValue("@Account_Ref", ddlBankAccounts.SelectedValue);
            // When "all level groups" is chosen, "0" is sent as @LevelGrpID.
            cmd.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroups.SelectedValue);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            // The success message is shown only when the procedure reports at least one affected
            // row. With 0 rows no message or error text appears.
            if (result > 0) { lblMessage.Text = "درگاه با موفقیت اصلاح شد"; lblMessage.ForeColor = Color.Green; lblMessage.Visible = true; }
        }
        catch (SqlException ex) { FailureText.Text = "خطای پایگاه داده" + ex.Message; }
        catch (Exception ex) { FailureText.Text = ex.Message; }
        finally { conn.Close(); }
    }
}
