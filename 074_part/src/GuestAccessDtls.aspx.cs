/*
 * Lets a signed-in user whose session level passes the users.UserAccessPage check for page 9 pick
 * one of their schools and edit which information items guests can see and which guest fields are
 * shown. On first load, Page_Load fills the school list and binds both repeaters for the selected
 * school, and changing the school rebinds them. Saving deletes the school's item rows, inserts one
 * row per Repeater3 item and then saves the checkbox flags of each rptrGuestFields row. During a
 * save, lblMessage is shared by btnReg_Click and the insert helpers as the signal that an error
 * has already been shown.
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

public partial class Admin_GuestAccessDtls : System.Web.UI.Page
{
    users usr = new users();

    /// <summary>
    /// Runs the session and access checks on every request, postbacks included, before anything
    /// else happens.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            // The return stops the rest of Page_Load from running if the redirect does not end the
            // request.
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        // Expects LevelID to be stored in session together with username; if it is missing,
        // ToString throws here.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!(usr.UserAccessPage(LevelID, 9)))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // Postbacks skip rebinding, so the checkbox states the user changed survive in view state
        // until btnReg_Click reads them; rebinding here would reset them to the stored values.
        if (IsPostBack) return;

        // SelectBranches must run first because the school GUID comes from its items; with no
        // schools, SelectedIndex is -1 and neither repeater is bound.
        SelectBranches();
        if (ddlSchool.SelectedIndex > -1)
        {
            // SelectedValue holds the SchoolID column; a value that is not a GUID makes the
            // constructor throw.
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            SelectAllGuestAccessDtls(SchoolID);
            SelectGuestFields(SchoolID);
        }

    }

    /// <summary>
    /// Binds Repeater3 straight from a live reader, so the reader has to stay open through DataBind
    /// and is closed only afterwards; any error is caught and ignored, which leaves the repeater as
    /// it was.
    /// </summary>
    protected void SelectAllGuestAccessDtls(Guid SchoolID)
    {

        if (ddlSchool.SelectedIndex > -1)
        {
            try
            {
                string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                SqlConnection cnn = new SqlConnection(connectionString);

                SqlCommand cmd = new SqlCommand("SelectAllGuestAccessDtlsView", cnn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@SchoolID", SchoolID);

                cnn.Open();
                SqlDataReader DR = cmd.ExecuteReader();
                Repeater3.DataSource = DR;
                Repeater3.DataBind();
                DR.Close();
                cnn.Close();
            }
            catch
            {
            }

        }
    }

    /// <summary>
    /// Binds rptrGuestFields in the same way; each bound row carries the nine field checkboxes that
    /// btnReg_Click reads back.
    /// </summary>
    protected void SelectGuestFields(Guid SchoolID)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            try
            {
                string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                SqlConnection cnn = new SqlConnection(connectionString);

                SqlCommand cmd = new SqlCommand("SelectGuestFields", cnn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@SchoolID", SchoolID);

                cnn.Open();
                SqlDataReader DR = cmd.ExecuteReader();
                rptrGuestFields.DataSource = DR;
                rptrGuestFields.DataBind();
                DR.Close();
                cnn.Close();
            }
            catch
            {
            }

        }
    }

    /// <summary>
    /// Rebinds both repeaters for the newly chosen school, discarding any unsaved checkbox changes.
    /// </summary>
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            SelectAllGuestAccessDtls(SchoolID);
            SelectGuestFields(SchoolID);
        }
    }

    #region Select Functions

    /// <summary>
    /// Lists the schools for the session username, using SchoolID as each item's value and
    /// SchoolName as its text; the finally block closes the connection whether or not binding
    /// succeeded.
    /// </summary>
    protected void SelectBranches()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(connectionString);

        try
        {
            SqlCommand cmd = new SqlCommand("SelectUserBranches", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@username", Session["username"]);

            cnn.Open();
            SqlDataReader DR = cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = DR;
            ddlSchool.DataBind();
            DR.Close();
        }
        catch
        {
        }
        finally
        {
            cnn.Close();
        }

    }

    #endregion

    protected void chkAll_CheckedChanged(object sender, EventArgs e)
    {
        bool val = false;
        // Controls[0] is the first control in the repeater, where chkAll is looked for; if it is
        // not found, val stays false and every row is cleared.
        CheckBox chkAllAccess = (CheckBox)Repeater3.Controls[0].FindControl("chkAll");
        if (chkAllAccess != null)
        {
            val = chkAllAccess.Checked;

        }
        // For example, ticking chkAll with three rows sets chkSelect in all three rows to true;
        // nothing is saved until btnReg_Click.
        foreach (RepeaterItem item in Repeater3.Items)
        {
            CheckBox chkSelect = (CheckBox)item.FindControl("chkSelect");
            chkSelect.Checked = val;
        }

    }

    /// <summary>
    /// Saving replaces the school's settings: DeleteAll runs first, then one row per information
    /// item is inserted with its checkbox state, so unchecked items are stored as disabled rather
    /// than left out. The insert helpers swallow their own exceptions, so a failed insert does not
    /// stop the later ones, and the green success text below is shown only when no helper has set
    /// an error message.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        try
        {
            // With no school selected, SelectedValue is empty, the Guid constructor throws, and
            // the outer catch shows the red error.
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            // Hiding the label first lets the helpers below mark a failure simply by making it
            // visible.
            lblMessage.Visible = false;

            // The delete runs only when there are rows to reinsert, so an empty repeater leaves
            // the stored rows alone; DeleteAll rethrows, which skips every insert.
            if (Repeater3.Items.Count > 0)
                DeleteAll(SchoolID);

            foreach (RepeaterItem item in Repeater3.Items)
            {
                CheckBox chkSelect = (CheckBox)item.FindControl("chkSelect");
                HiddenField hdItemID = (HiddenField)item.FindControl("hiddenItemID");

                // The hidden field holds the item's ID; an empty or non-numeric value throws here,
                // and the outer catch then stops the remaining rows and the field save.
                InsertStudentAccessDtls(SchoolID, Convert.ToInt32(hdItemID.Value), chkSelect.Checked);

            }

            // Each row's nine checkbox states go to SaveGuestFields in a single call.
            foreach (RepeaterItem item in rptrGuestFields.Items)
            {
                CheckBox chkShsh = (CheckBox)item.FindControl("chkShsh");
                CheckBox chkLFName = (CheckBox)item.FindControl("chkLFName");
                CheckBox chkLLName = (CheckBox)item.FindControl("chkLLName");
                CheckBox chkFatherName = (CheckBox)item.FindControl("chkFatherName");
                CheckBox chkBLocation = (CheckBox)item.FindControl("chkBLocation");
                CheckBox chkEmail = (CheckBox)item.FindControl("chkEmail");
                CheckBox chkTel = (CheckBox)item.FindControl("chkTel");
                CheckBox chkMobil = (CheckBox)item.FindControl("chkMobil");
                CheckBox chkAddress = (CheckBox)item.FindControl("chkAddress");

                SaveGuestFields(SchoolID, chkShsh.Checked, chkLFName.Checked, chkLLName.Checked, chkFatherName.Checked, chkBLocation.Checked, chkEmail.Checked, chkTel.Checked, chkMobil.Checked, chkAddress.Checked);

            }
            if (!lblMessage.Visible)
            {
                lblMessage.Text = "تغییرات با موفقیت ذخیره شد";
                lblMessage.ForeColor = System.Drawing.Color.Green;
                lblMessage.Visible = true;
            }
        }
        catch
        {

            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است";
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Visible = true;
        }
    }

    /// <summary>
    /// Turns a bound value into a checkbox state: null gives false, and anything else goes through
    /// Convert.ToBoolean, so 1 or "True" gives true and 0 gives false.
    /// </summary>
    protected bool GetEnable(object val)
    {
        bool enable = false;
        if (val == null)
        {
            enable = false;
        }
        else
        {
            enable = Convert.ToBoolean(val);
        }
        return enable;
    }


    #region Methods
    /// <summary>
    /// Closes the connection and rethrows on failure, so btnReg_Click reaches its own catch and
    /// shows the error instead of continuing with the inserts.
    /// </summary>
    protected void DeleteAll(Guid SchoolID)
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(connectionString);

        try
        {
            SqlCommand cmd = new SqlCommand("DeleteAllGuestAccessDtls", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);

            cnn.Open();
            // The procedure's result is not read; closing the connection afterwards also ends the
            // command.
            cmd.ExecuteReader();
            cnn.Close();
        }
        catch
        {
            cnn.Close();
            throw;
        }
    }

    /// <summary>
    /// Writes one item's enabled flag; on failure it shows the save error.
    /// </summary>
    protected void InsertStudentAccessDtls(Guid SchoolID, int ItemID, bool Enable)
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(connectionString);

        try
        {
            SqlCommand cmd = new SqlCommand("InsertGuestAccessDtls", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            cmd.Parameters.AddWithValue("@ItemID", ItemID);
            cmd.Parameters.AddWithValue("@Enable", Enable);

            cnn.Open();
            cmd.ExecuteReader();
            cnn.Close();

        }
        catch
        {
            // The loop in btnReg_Click keeps going after this, and the visible label suppresses
            // the success text.
            cnn.Close();

            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است";
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Visible = true;
        }
    }

    /// <summary>
    /// All nine flags are bools matched by position, so the call site must pass the checkboxes in
    /// this exact order; swapping two would still compile and would store each flag under the
    /// other's name.
    /// </summary>
    protected void SaveGuestFields(Guid SchoolID, bool Shsh, bool LFName, bool LLName, bool FatherName, bool BLocation, bool Email, bool Tel, bool Mobil, bool Address)
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(connectionString);

        try
        {
            SqlCommand cmd = new SqlCommand("SaveGuestFields", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            cmd.Parameters.AddWithValue("@Shsh", Shsh);
            cmd.Parameters.AddWithValue("@LFName", LFName);
            cmd.Parameters.AddWithValue("@LLName", LLName);
            cmd.Parameters.AddWithValue("@FatherName", FatherName);
            cmd.Parameters.AddWithValue("@BLocation", BLocation);
            cmd.Parameters.AddWithValue("@Email", Email);
            cmd.Parameters.AddWithValue("@Tel", Tel);
            cmd.Parameters.AddWithValue("@Mobil", Mobil);
            cmd.Parameters.AddWithValue("@Address", Address);

            cnn.Open();
            cmd.ExecuteReader();
            cnn.Close();

        }
        catch
        {
            cnn.Close();

            // A separate message tells the user that the field save failed rather than the item
            // save, and it has the same suppressing effect on the success text.
            lblMessage.Text = "خطایی در ذخیره سازی فیلد ها رخ داده است";
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Visible = true;
        }
    }

    #endregion Methods
}
