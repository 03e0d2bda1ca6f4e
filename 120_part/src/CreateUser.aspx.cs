/*
 * Admin page for creating a new user account or editing an existing one. On the first load it
 * checks the login and access level, fills the school list for the signed-in user, and fills the
 * access levels for the selected school. If a username came in the query string, it keeps it in
 * ViewState and loads that user's record into the form. ViewState["username"] is the state every
 * handler shares: when it is null the page is in create mode, otherwise in edit mode.
 * btnSave_Click validates the form and checks that the username is free, then calls SaveUser,
 * which either inserts or updates the row.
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
public partial class Admin_CreateUser : System.Web.UI.Page
{
    #region System Instance Variable Defining
    /// <summary>
    /// Used for the page-level access check in Page_Load and for the duplicate-username checks in
    /// btnSave_Click.
    /// </summary>
    users usr = new users();
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing session username means nobody is logged in, so the request goes to the login
        // page with the admin home as its return path.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        //   CONDITION OF Page AccessLevel 
        int LevelID = System.Convert.ToInt32(Session["LevelID"].ToString());

        // UserAccessPage decides from the session's level whether this page may be opened; a false
        // result ends the request at the access-denied page.
        if (!usr.UserAccessPage(LevelID, 2))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }


        // On postback the controls keep their state, so the lists are not rebound here; rebinding
        // would reset the school and level the user just chose.
        if (IsPostBack) { return; }

        // Must run before the lookup below, because the lookup selects the user's school among the
        // items this call binds into ddlSchool.
        FillAccessSchools();

        if ((Request.QueryString["username"] != null) && (Request.QueryString["username"] != ""))
        {
            // The query string is read only on the first load; ViewState carries the username
            // through later postbacks, and an empty value leaves the page in create mode.
            ViewState["username"] = Request.QueryString["username"];
        }

        if (ViewState["username"] != null)
        {
            string connectionStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection cn = new SqlConnection(connectionStr);
            SqlCommand cmd = new SqlCommand("lookupuser", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@username", ViewState["username"]);
            cn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // The school is selected first and its access levels bound next, so that the
                // user's LevelCode can then be selected among that school's LevelID values.
                ddlSchool.SelectedValue = reader["SchoolID"].ToString();
                System.Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                SelectAllAccessLevels(SchoolID);
                txtFullName.Text = reader["FullName"].ToString();
                txtEmail.Text = reader["E_Mail"].ToString();
                txtUserName.Text = reader["username"].ToString();
                txtFullName.Text = reader["FullName"].ToString();
                ddlAccessLevel.SelectedValue = reader["LevelCode"].ToString();
            }
            // If lookupuser returns no row, the form keeps the defaults set by FillAccessSchools.
            reader.Close();
            cn.Close();
        }
    }
    /// <summary>
    /// Binds the schools that the session user may use into ddlSchool, then loads the access levels
    /// for the item selected after binding. Database errors are shown in FailureText, and the
    /// connection is closed in finally.
    /// </summary>
    protected void FillAccessSchools()
    {
        string connectionStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cn = new SqlConnection(connectionStr);

        try
        {
            SqlCommand cmd = new SqlCommand("SelectUserBranches", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@username", Session["username"]);
            cn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = reader;
            ddlSchool.DataBind();
            // With no schools there is no selected value to parse into a Guid, so the access-level
            // list is left unbound.
            if (ddlSchool.Items.Count > 0)
            {
                System.Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                SelectAllAccessLevels(SchoolID);
            }
            reader.Close();
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده" + ex.Message;

        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;

        }
        finally
        {
            cn.Close();
        }
    }
    /// <summary>
    /// Rebinds ddlAccessLevel for one school, filtered by the session username as well. It is
    /// called from Page_Load, FillAccessSchools and the school-change handler, so the level list
    /// always follows the chosen school.
    /// </summary>
    protected void SelectAllAccessLevels(System.Guid SchoolID)
    {
        string connectionStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cn = new SqlConnection(connectionStr);

        try
        {
            SqlCommand cmd = new SqlCommand("SelectAllAccessLevels", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            cmd.Parameters.AddWithValue("@username", Session["username"]);
            cn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            ddlAccessLevel.DataValueField = "LevelID";
            ddlAccessLevel.DataTextField = "LevelName";
            ddlAccessLevel.DataSource = reader;
            ddlAccessLevel.DataBind();
            reader.Close();
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;

        }
        finally
        {
            cn.Close();
        }
    }
    /// <summary>
    /// Reloads the access levels whenever a different school is picked; an index of -1 means no
    /// school is selected and nothing is loaded.
    /// </summary>
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            System.Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            SelectAllAccessLevels(SchoolID);

        }
        
    }
    #region SaveUser
    /// <summary>
    /// Inserts when ViewState has no username and updates otherwise. It relies on btnSave_Click
    /// having already validated the fields and checked the username.
    /// </summary>
    protected void SaveUser()
    {
        
        string connectionStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cn = new SqlConnection(connectionStr);
        MyDate dt = new MyDate();
        try
        {
            if (ViewState["username"] == null)
            {
                // A fresh salt is made for the new user and the password is stored only as its
                // hash with that salt.
                string salt = users.CreateSalt(5);
                string passwordHash = users.CreatePasswordHash(txtPass.Text, salt);
                SqlCommand cmd = new SqlCommand("insert_users", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@username", txtUserName.Text.Trim());
                cmd.Parameters.AddWithValue("@LevelID", ddlAccessLevel.SelectedValue);
                cmd.Parameters.AddWithValue("@FullName", txtFullName.Text);
                cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
                cmd.Parameters.AddWithValue("@password", passwordHash);
                cmd.Parameters.AddWithValue("@salt", salt);
                cmd.Parameters.AddWithValue("@E_mail", txtEmail.Text.Trim());
                // The registration date value comes from MyDate.miladi2shamsi(1).
                cmd.Parameters.AddWithValue("@reg_date", dt.miladi2shamsi(1));
                cn.Open();
                // If no row is affected, the message label keeps its previous text, but it is
                // still made visible at the end.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    lblMessage.ForeColor = System.Drawing.Color.Green;
                    lblMessage.Text = "کاربر با موفقیت افزوده شد";
                }
            }
            else
            {
                // The salt and hash are computed even when the password box is blank; they are
                // only used in the else branch below.
                string salt = users.CreateSalt(5);
                string passwordHash = users.CreatePasswordHash(txtPass.Text, salt);
                SqlCommand cmd = new SqlCommand("update_users", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@username", txtUserName.Text.Trim());
                // The row is found by its old username, because the edit form may rename the user.
                cmd.Parameters.AddWithValue("@oldusername", ViewState["username"]);
                cmd.Parameters.AddWithValue("@LevelID", ddlAccessLevel.SelectedValue);
                cmd.Parameters.AddWithValue("@FullName", txtFullName.Text);
                cmd.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
                cmd.Parameters.AddWithValue("@E_mail", txtEmail.Text.Trim());
                // A blank password in edit mode keeps the stored hash and salt by reading them
                // back and passing them unchanged; if no row is found, both parameters stay null.
                if (txtPass.Text == "")
                {
                    object currentPassword = null;
                    object currentSalt = null;
                    SqlCommand lookup = new SqlCommand("lookupuser", cn);
                    lookup.CommandType = CommandType.StoredProcedure;
                    lookup.Parameters.AddWithValue("@username", ViewState["username"]);
                    cn.Open();
                    SqlDataReader reader = lookup.ExecuteReader();
                    if (reader.Read())
                    {
                        currentPassword = reader["Password"].ToString();
                        currentSalt = reader["Salt"].ToString();
                    }
                    reader.Close();
                    // Closed here because the same connection is opened again for the update, and
                    // calling Open on an already open SqlConnection throws.
                    cn.Close();
                    cmd.Parameters.AddWithValue("@password", currentPassword);
                    cmd.Parameters.AddWithValue("@salt", currentSalt);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@password", passwordHash);
                    cmd.Parameters.AddWithValue("@salt", salt);
                }
                cn.Open();
                if (cmd.ExecuteNonQuery() > 0)
                {
                    lblMessage.ForeColor = System.Drawing.Color.Green;
                    lblMessage.Text = "اطلاعات کاربر با موفقیت ذخیره شد";
                }
            }
            cn.Close();
        }
        catch (Exception ex)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است!" + ex.Message;
        }
        lblMessage.Visible = true;
        // Closing an already closed SqlConnection does nothing, so this second close is harmless
        // after a successful save.
        cn.Close();

    }
    #endregion
    /// <summary>
    /// The checks run in order: required fields, password confirmation, then whether the username
    /// is taken. Any failure shows a red message and returns before SaveUser.
    /// </summary>
    protected void btnSave_Click(object sender, System.EventArgs e)
    {

        if (ViewState["username"] == null)
        {
            // In create mode both password boxes are required as well as every other field.
            if ((txtUserName.Text == ""
                || txtFullName.Text == ""
                || txtEmail.Text == ""
                || txtPass.Text == ""
                || txtConfirmPass.Text == ""
                || ddlSchool.SelectedIndex < 0
                || ddlAccessLevel.SelectedIndex < 0))
            {
                this.lblMessage.Text = "ورود تمام گزینه ها الزامی است ";
                this.lblMessage.ForeColor = System.Drawing.Color.Red;
                this.lblMessage.Visible = true;
                return;
            }
        }
        else
        {
            // In edit mode the password may be left blank, which keeps the stored password; every
            // other field is still required.
            if ((txtUserName.Text == ""
                || txtFullName.Text == ""
                || txtEmail.Text == ""
                || ddlSchool.SelectedIndex < 0
                || ddlAccessLevel.SelectedIndex < 0))
            {
                this.lblMessage.Text = "رمز در حالت ویرایش اختیاری است ولی گزینه های دیگر الزامی است ";
                this.lblMessage.ForeColor = System.Drawing.Color.Red;
                this.lblMessage.Visible = true;
                return;
            }
        
        }
        // The match is checked only when a password was typed, so a blank password with text in
        // the confirmation box passes in edit mode.
        if ((txtPass.Text != "") && (txtPass.Text != txtConfirmPass.Text))
        {
            this.lblMessage.Text = "رمز و تکرار آن همخوانی ندارد";
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            this.lblMessage.Visible = true;
            return;

        }

        bool existuser = false;
        if (ViewState["username"] != null)
        {
            // The existence check runs only when the name changed, so saving a user under their
            // own unchanged name is not reported as a duplicate.
            if (ViewState["username"].ToString() != txtUserName.Text)
            {
                existuser = usr.isexistuser(txtUserName.Text.Trim());
                if (existuser)
                {
                    this.lblMessage.Text = "کاربری با این نام کاربری وجود دارد";
                    this.lblMessage.ForeColor = System.Drawing.Color.Red;
                    this.lblMessage.Visible = true;
                    return;
                }
            }
        }
        else
        {
            // In create mode the username is always checked before the insert.
            existuser = usr.isexistuser(txtUserName.Text.Trim());
            if (existuser)
            {
                this.lblMessage.Text = "کاربری با این نام کاربری وجود دارد";
                this.lblMessage.ForeColor = System.Drawing.Color.Red;
                this.lblMessage.Visible = true;
                return;
            }
        }
        SaveUser();

    }
}
