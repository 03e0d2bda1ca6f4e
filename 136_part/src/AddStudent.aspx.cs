/*
 * Serves a reseller page that registers a new student under the school and customer held in
 * session, and sends anyone without those session values to the login page. On first load it
 * decides how the new student's password is chosen, reads which personal fields the school
 * requires, and fills the two group lists. The high group list drives the contents of the group
 * list, both on first load and on every selection change. Registration checks for an existing
 * student, builds the password, inserts the record and clears the text boxes.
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

public partial class Reseller_AddStudent : System.Web.UI.Page
{
    /// <summary>
    /// Supplies the high group and group lists for the school and customer.
    /// </summary>
    Reseller reseller = new Reseller();
    /// <summary>
    /// Checks whether a student already exists, generates the random password and inserts the new
    /// student.
    /// </summary>
    Students std = new Students();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Customer_ID"] == null)
        {
            Response.Redirect("~/Reseller/Login.aspx");
            return;
        }
        // Setup runs only on the first request; postbacks rely on the values it stores in
        // ViewState.
        if (IsPostBack) return;
        // GuestPass selects the password source used at registration: 2 uses the national code, 3
        // the phone, 4 the mobile, and anything else a random number. A missing setting is treated
        // as 1.
        ViewState["GuestPass"] = System.Web.Configuration.WebConfigurationManager.AppSettings["GuestPass"];
        if (ViewState["GuestPass"] == null)
        {
            ViewState["GuestPass"] = "1";
            ViewState["GuestPassText"] = "رمزی تصادفی";
        }
        else
        {
            if(ViewState["GuestPass"].ToString()=="1")
                ViewState["GuestPassText"] = "رمزی تصادفی";
            if (ViewState["GuestPass"].ToString() == "2")
                ViewState["GuestPassText"] = "کد ملی";
            if (ViewState["GuestPass"].ToString() == "3")
                ViewState["GuestPassText"] = "شماره تلفن";
            if (ViewState["GuestPass"].ToString() == "4")
                ViewState["GuestPassText"] = "شماره همراه";
        }
        // SchoolID must be in ViewState before SelectGuestFields runs, because it is that
        // procedure's parameter.
        if (Session["SchoolID"] == null)
        {
            Response.Redirect("~/Reseller/Login.aspx");
            return;
        }
        Guid SchoolID = (Guid)Session["SchoolID"];
        ViewState["SchoolID"] = SchoolID;
        SelectGuestFields();
        ddlHighGroups.DataSource = reseller.GetHighGroupsList(SchoolID,int.Parse(Session["Customer_ID"].ToString()));
        ddlHighGroups.DataBind();
        if (ddlHighGroups.Items.Count > 0)
        {
            // After binding, the first high group is selected, so the group list initially shows
            // that group's groups.
            ddlGroups.DataSource = reseller.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue), int.Parse(Session["Customer_ID"].ToString()));
            ddlGroups.DataBind();
        }
    }
    public void SelectGuestFields()
    {
        // Every field starts as required. The first row from the procedure overrides these flags,
        // and with no row or any exception all of them stay required.
        ViewState["ShSh"] = true;
        ViewState["LFName"] = true;
        ViewState["LLName"] = true;
        ViewState["FatherName"] = true;
        ViewState["BLocation"] = true;
        ViewState["Email"] = true;
        ViewState["Tel"] = true;
        ViewState["Mobil"] = true;
        ViewState["Address"] = true;
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("SelectGuestFields", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        // A timeout of zero lets the command wait without limit.
        cmd.CommandTimeout = 0;
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                ViewState["ShSh"] = Convert.ToBoolean(dr["ShSh"]);
                ViewState["LFName"] = Convert.ToBoolean(dr["LFName"]);
                ViewState["LLName"] = Convert.ToBoolean(dr["LLName"]);
                ViewState["FatherName"] = Convert.ToBoolean(dr["FatherName"]);
                ViewState["BLocation"] = Convert.ToBoolean(dr["BLocation"]);
                ViewState["Email"] = Convert.ToBoolean(dr["Email"]);
                ViewState["Tel"] = Convert.ToBoolean(dr["Tel"]);
                ViewState["Mobil"] = Convert.ToBoolean(dr["Mobil"]);
                ViewState["Address"] = Convert.ToBoolean(dr["Address"]);
            }
            dr.Close();
        }
        catch { }
        finally
        {
            cnn.Close();
        }
        // Each validator follows its field's flag, and the email flag drives both email
        // validators.
        ShshValidator.Enabled = Convert.ToBoolean(ViewState["ShSh"]);
        LFNameValidator.Enabled = Convert.ToBoolean(ViewState["LFName"]);
        LLNameValidator.Enabled = Convert.ToBoolean(ViewState["LLName"]);
        FatherNameValidator.Enabled = Convert.ToBoolean(ViewState["FatherName"]);
        BLocationValidator.Enabled = Convert.ToBoolean(ViewState["BLocation"]);
        EmailValidator1.Enabled = Convert.ToBoolean(ViewState["Email"]);
        EmailValidator2.Enabled = Convert.ToBoolean(ViewState["Email"]);
        TelValidator.Enabled = Convert.ToBoolean(ViewState["Tel"]);
        MobilValidator.Enabled = Convert.ToBoolean(ViewState["Mobil"]);
        AddressValidator.Enabled = Convert.ToBoolean(ViewState["Address"]);
    }
    protected void btnRegister_Click(object sender, EventArgs e)
    {
        string StdUserID = "";
        // A match on the national code, or on the email when email is required, shows the
        // existing-student box and stops the insert.
        if (std.isStudentExists(txtNCode.Text, txtEmail.Text, Convert.ToBoolean(ViewState["Email"]), out StdUserID))
        {
            errBoxStdExist.Visible = true;
            return;
        }
        bool AllowViewSoal;
        // This four-digit number is the password unless GuestPass names a field. For example, with
        // GuestPass "3" the trimmed phone text replaces it.
        int rn = std.RandomNumber(1000, 9999);
        string szPass = rn.ToString();
        if (ViewState["GuestPass"].ToString() == "2")
            szPass = txtNCode.Text.Trim();
        if (ViewState["GuestPass"].ToString() == "3")
            szPass = txtTel.Text.Trim();
        if (ViewState["GuestPass"].ToString() == "4")
            szPass = txtMobil.Text.Trim();
        Guid StdClassID = Guid.Empty;

        Guid SchoolID = (Guid)Session["SchoolID"];
        int Customer_ID = (int)Session["Customer_ID"];

        // Only the first and last names have the Persian yeh and kaf replaced by their Arabic
        // forms; the other text fields are only trimmed.
        std.insertStudentsReseller(Customer_ID,SchoolID,txtNCode.Text.Trim(), txtFName.Text.Trim().Replace('ی', 'ي').Replace("ک", "ك")
            , txtLName.Text.Trim().Replace('ی', 'ي').Replace("ک", "ك"), ddlSex.SelectedValue, txtTel.Text.Trim(), txtMobil.Text.Trim(),
            txtEmail.Text.Trim(), szPass, int.Parse(ddlHighGroups.SelectedValue), int.Parse(ddlGroups.SelectedValue),
            txtAddress.Text.Trim(), txtFatherName.Text.Trim(), txtLFName.Text.Trim(), txtLLName.Text.Trim(),
            txtShsh.Text.Trim(), txtBLocation.Text.Trim(), out AllowViewSoal, out StdClassID);

        // Only the text boxes are cleared, so the sex and group selections carry over to the next
        // student.
        resetForm();

        divSuccess.Visible = true;
    }
    protected void ddlHighGroups_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Skips reloading when no high group is selected, which would make the value conversion
        // fail.
        if (ddlHighGroups.SelectedIndex > -1)
        {
            Guid SchoolID = (Guid)Session["SchoolID"];
            ddlGroups.DataSource = reseller.GetGroupsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue), int.Parse(Session["Customer_ID"].ToString()));
            ddlGroups.DataBind();
        }
    }
    private void resetForm()
    {
        txtAddress.Text = "";
        txtBLocation.Text = "";
        txtEmail.Text = "";
        txtFatherName.Text = "";
        txtFName.Text = "";
        txtLFName.Text = "";
        txtLLName.Text = "";
        txtLName.Text = "";
        txtMobil.Text = "";
        txtNCode.Text = "";
        txtShsh.Text = "";
        txtTel.Text = "";
    }
}
