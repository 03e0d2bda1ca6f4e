/*
 * Lets a signed-in user pick one of the schools linked to their username and edit a per-item
 * enable flag for that school. Page_Load checks the session and access level, fills ddlSchool once
 * through SelectUserBranches, and binds Repeater3 to the chosen school's rows; changing the school
 * rebinds the repeater. Saving clears the school's rows with DeleteAll and then writes one row per
 * repeater item from its hidden ID and checkbox. Results and errors appear in lblMessage.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Admin_StudentAccessDtls : System.Web.UI.Page
{
    /// <summary>
    /// Used only for the UserAccessPage check in Page_Load.
    /// </summary>
    users usr = new users();
    protected string StudentName = "هنرآموزان";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Replaces the default text on every load; if the StudentName key is missing, AppSettings
        // returns null and so does this field.
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        // With no username in session, the user is sent to login with Req pointing back into the
        // admin area, and the return stops the rest of the load.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // LevelID must be in session whenever username is; otherwise ToString on null throws.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 3))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        // Postbacks skip rebinding so the user's dropdown choice and checkbox changes survive
        // until btnReg_Click or the change handler reads them.
        if (IsPostBack)
            return;
        SelectBranches();

        // SelectedIndex is -1 when the list is empty, for example when the user has no branches,
        // so no Guid is parsed.
        if (ddlSchool.SelectedIndex > -1)
        {
            // SchoolID values must be GUID strings, or the Guid constructor throws.
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            SelectAllStudentAccessDtls(SchoolID);
        }
    }
    protected void SelectAllStudentAccessDtls(Guid SchoolID)
    {
        // The guard reads the dropdown, while the query uses the SchoolID argument.
        if (ddlSchool.SelectedIndex > -1)
        {
            try
            {
                string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                SqlConnection myConnection = new SqlConnection(connectionString);
                SqlCommand myCommand;
                myCommand = new SqlCommand("SelectAllStudentAccessDtlsView", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
                myConnection.Open();
                SqlDataReader dr = myCommand.ExecuteReader();
                // The repeater reads straight from the open reader, so DataBind must finish before
                // the reader and connection close.
                Repeater3.DataSource = dr;
                Repeater3.DataBind();
                dr.Close();
                myConnection.Close();
            }
            catch (Exception e)
            {
                lblMessage.Text = "خطایی در بارگذاری اطلاعات رخ داده است";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Visible = true;
            }
        }
    }

    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            SelectAllStudentAccessDtls(SchoolID);
        }
    }

    protected void SelectBranches()
    {
        string connectionString;
        connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand;
            myCommand = new SqlCommand("SelectUserBranches", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // SelectUserBranches limits the list to the schools tied to the signed-in username.
            myCommand.Parameters.AddWithValue("@username", Session["username"]);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            // Field names are set before DataBind so each option takes SchoolID as its value and
            // SchoolName as its text.
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = dr;
            ddlSchool.DataBind();
            dr.Close();
        }
        catch (Exception e)
        {
        }
        finally { myConnection.Close(); }
    }
    protected void chkAll_CheckedChanged(object sender, EventArgs e)
    {
        bool val = false;
        // The chkAll box is looked up in the repeater's first control. If it is not found, val
        // stays false and every row is unchecked.
        CheckBox chk = (CheckBox)Repeater3.Controls[0].FindControl("chkAll");
        if (chk != null)
        {
            val = chk.Checked;
        }
        foreach (RepeaterItem ri in Repeater3.Items)
        {
            // Each item template must contain chkSelect, or the cast leaves null and setting
            // Checked throws.
            CheckBox chkg = (CheckBox)ri.FindControl("chkSelect");
            chkg.Checked = val;
        }
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
        try
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            // All rows for the school are removed first. Then every item is inserted, checked or
            // not, so unchecked items are stored with Enable false.
            DeleteAll(SchoolID);
            foreach (RepeaterItem ri in Repeater3.Items)
            {
                CheckBox chk = (CheckBox)ri.FindControl("chkSelect");
                HiddenField hiddenItemID = (HiddenField)ri.FindControl("hiddenItemID");
                // hiddenItemID must hold an integer string, or Convert.ToInt32 throws and the
                // catch below shows the red message.
                InsertStudentAccessDtls(SchoolID, Convert.ToInt32(hiddenItemID.Value), chk.Checked);
            }
            // Reached only when DeleteAll and every insert returned without throwing.
            lblMessage.Text = "جزئیات سطح دسترسی با موفقیت ذخیره شد";
            lblMessage.ForeColor = System.Drawing.Color.Green;
            lblMessage.Visible = true;
        }
        catch (Exception ex)
        {
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است";
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Visible = true;
        }
    }
    /// <summary>
    /// The repeater markup binds the Enable column through this method. A null value, and so a row
    /// with no stored setting, shows as disabled. DBNull is not null, so it is checked alongside
    /// null.
    /// </summary>
    protected bool GetEnable(object val)
    {
        bool result = false;
        if (val == null || val == DBNull.Value)
        {
            result = false;
        }
        else
        {
            // A bit column arrives as a bool. A string such as "True" also converts.
            result = Convert.ToBoolean(val);
        }
        return result;
    }

    /// <summary>
    /// Rethrows after closing the connection, so btnReg_Click stops before any insert runs.
    /// </summary>
    protected void DeleteAll(Guid SchoolID)
    {
        string connectionString;
        connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand;
            myCommand = new SqlCommand("DeleteAllStudentAccessDtls", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myConnection.Open();
            myCommand.ExecuteReader();
            myConnection.Close();
        }
        catch (Exception ex)
        {
            myConnection.Close();
            // The caller's catch shows the error message.
            throw;
        }
    }

    /// <summary>
    /// Called once per repeater item. On failure it sets the red message and rethrows, and
    /// btnReg_Click's catch then sets the same message.
    /// </summary>
    protected void InsertStudentAccessDtls(Guid SchoolID, int ItemID,bool Enable)
    {
        string connectionString;
        connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand;
            myCommand = new SqlCommand("InsertStudentAccessDtls", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@ItemID", ItemID);
            myCommand.Parameters.AddWithValue("@Enable", Enable);
            myConnection.Open();
            myCommand.ExecuteReader();
            myConnection.Close();
        }
        catch (Exception ex)
        {
            myConnection.Close();
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است";
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Visible = true;
            throw;
        }
    }
}
