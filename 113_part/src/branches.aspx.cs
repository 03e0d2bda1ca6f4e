/*
 * An admin page that shows one chosen user's school links, split into branches and managers, and
 * lets an admin add or remove them. Page_Load checks the session login and an access level. On the
 * first load only, it fills two school dropdowns from the logged-in user's own schools, then binds
 * the chosen user's details, branches and managers into repeaters. The chosen username comes from
 * the query string and is kept in ViewState, so the save and delete handlers on later postbacks
 * can reuse it. Each save checks for an existing link before inserting, and each successful insert
 * or delete rebinds the matching repeater.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;

public partial class Admin_Branches : System.Web.UI.Page
{
    /// <summary>
    /// Used only for the access-level check in Page_Load.
    /// </summary>
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        // With no logged-in user, the request goes to the login page, which is given the admin
        // default page as its return target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // The session level and the constant 2 go to UserAccessPage. A false result sends the user
        // to the access-denied page before any data is loaded.
        if (!usr.UserAccessPage(LevelID, 2))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // Postbacks skip all binding. Rebinding ddlSchool or ddlSchool2 here would reset their
        // selections before btnSave_Click or btnSave2_Click reads SelectedValue, because Page_Load
        // runs before the click handlers. The repeaters keep their rows from view state.
        if (IsPostBack)
        {
            return;
        }
        SelectBranches();
        SelectManagersSchool();

        // An empty or missing query value leaves any username already held in ViewState unchanged.
        if (Request.QueryString["username"] != null && Request.QueryString["username"] != "")
        {
            this.ViewState["username"] = Request.QueryString["username"];
        }

        // Without a chosen username, only the two dropdowns are filled and no detail, branch or
        // manager list is shown.
        if (this.ViewState["username"] != null)
        {
            // Bind the rptr with the detail of users
            string CS1 = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection con1 = new SqlConnection(CS1);
            SqlCommand com1 = new SqlCommand("lookupuser", con1);
            com1.CommandType = CommandType.StoredProcedure;
            com1.Parameters.AddWithValue("@username", this.ViewState["username"]);
            con1.Open();

            // The repeater reads rows straight from the open reader during DataBind, so the reader
            // must stay open until binding finishes and is closed only afterwards.
            SqlDataReader StoreData1 = com1.ExecuteReader();
            rptr.DataSource = StoreData1;
            rptr.DataBind();
            StoreData1.Close();

            con1.Close();
            SelectUserBranches();
            SelectUserManagers();
        }
    }

    /// <summary>
    /// Fills ddlSchool with the schools returned for the logged-in session user, not the chosen
    /// user. SchoolID is the item value and SchoolName is the shown text. Any error text goes to
    /// FailureText, after a fixed prefix for SQL errors.
    /// </summary>
    protected void SelectBranches()
    {
        string CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(CS);
        
        try 
        {
            SqlCommand com = new SqlCommand("SelectUserBranches", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@username", Session["username"]);
            con.Open();

            SqlDataReader StoreData = com.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = StoreData;
            ddlSchool.DataBind();
            StoreData.Close();
            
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
            con.Close();
        }
    }

    /// <summary>
    /// Runs the same procedure with the same session parameter as SelectBranches, but fills
    /// ddlSchool2, the school list for the managers form.
    /// </summary>
    protected void SelectManagersSchool()
    {
        string CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(CS);

        try
        {
            SqlCommand com = new SqlCommand("SelectUserBranches", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@username", Session["username"]);
            con.Open();

            SqlDataReader StoreData = com.ExecuteReader();
            ddlSchool2.DataValueField = "SchoolID";
            ddlSchool2.DataTextField = "SchoolName";
            ddlSchool2.DataSource = StoreData;
            ddlSchool2.DataBind();
            StoreData.Close();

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
            con.Close();
        }
    }

    /// <summary>
    /// Uses the same procedure as the dropdown loaders, but with the chosen username from
    /// ViewState, so the repeater lists that user's branches. It is called again after each add or
    /// delete to refresh the list.
    /// </summary>
    protected void SelectUserBranches()
    {
        string CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(CS);

        try
        {
            SqlCommand com = new SqlCommand("SelectUserBranches", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@username", this.ViewState["username"]);
            con.Open();

            SqlDataReader StoreData = com.ExecuteReader();
            rptrBranches.DataSource = StoreData;
            rptrBranches.DataBind();
            StoreData.Close();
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
            con.Close();
        }
    }

    /// <summary>
    /// Binds the chosen user's manager rows into rptrManagers, passing the username from ViewState.
    /// </summary>
    protected void SelectUserManagers()
    {
        string CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(CS);

        try
        {
            SqlCommand com = new SqlCommand("SelectManagers", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@username", this.ViewState["username"]);
            con.Open();

            SqlDataReader StoreData = com.ExecuteReader();
            rptrManagers.DataSource = StoreData;
            rptrManagers.DataBind();
            StoreData.Close();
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
            con.Close();
        }
    }

    /// <summary>
    /// Returns true when the procedure returns at least one row for the chosen user and the
    /// selected ddlSchool value; the row contents are ignored. On any error, Check stays false and
    /// the message goes to FailureText.
    /// </summary>
    protected bool ExistsBranches()
    {
        bool Check = false;

        String CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(CS);
        try
        {
            SqlCommand com = new SqlCommand("ExistsBranches", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@username", this.ViewState["username"]);
            com.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            con.Open();

            SqlDataReader SD = com.ExecuteReader();
            if (SD.Read())
            {
                Check=true;
            }
            SD.Close();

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
            con.Close();
        }

        return Check;
    }

    /// <summary>
    /// Mirrors ExistsBranches for the managers form, using ddlSchool2 and reporting errors in
    /// FailureText2.
    /// </summary>
    protected bool ExistsManagers()
    {
        bool Check = false;

        String CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(CS);
        try
        {
            SqlCommand com = new SqlCommand("ExistsManagers", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@username", this.ViewState["username"]);
            com.Parameters.AddWithValue("@SchoolID", ddlSchool2.SelectedValue);
            con.Open();

            SqlDataReader SD = com.ExecuteReader();
            if (SD.Read())
            {
                Check = true;
            }
            SD.Close();

        }
        catch (SqlException ex)
        {
            FailureText2.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText2.Text = ex.Message;
        }
        finally
        {
            con.Close();
        }

        return Check;
    }

    protected void rptrBranches_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName== "delbranch")
        {
            String CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(CS);

            try
            {
                SqlCommand com = new SqlCommand("DeleteBranch", con);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@BranchID", e.CommandArgument);
                con.Open();
                if (com.ExecuteNonQuery() > 0)
                {
                    SelectUserBranches();
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            // The catch block takes every Exception, so this Close is reached whether the delete
            // succeeds or fails.
            con.Close();
        }
    }

    protected void rptrManagers_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delManager")
        {
            String CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(CS);

            try
            {
                SqlCommand com = new SqlCommand("DeleteManagers", con);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@ManagerID", e.CommandArgument);
                con.Open();
                if (com.ExecuteNonQuery() > 0)
                {
                    SelectUserManagers();
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            con.Close();
        }
    }

    /// <summary>
    /// A DropDownList reports SelectedIndex -1 only when it has no items. Clicking with an empty
    /// school list therefore does nothing, and otherwise a school is always selected.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex>-1)
        {
            // The duplicate check runs on its own connection before the insert opens another one.
            // A hit shows the already-added message and stops; if the check itself failed, it
            // returned false and the insert is still tried.
            if (ExistsBranches())
            {
                FailureText.Text = "این آموزشگاه/شعبه قبلا اضافه شده است";
                return;
            }
            String CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(CS);

            try
            {
                SqlCommand com = new SqlCommand("insertBranches", con);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@username", this.ViewState["username"]);
                com.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
                con.Open();
                // The branch list is refreshed only when the insert reports affected rows.
                if (com.ExecuteNonQuery() > 0)
                {
                    SelectUserBranches();
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            con.Close();
        }
    }

    /// <summary>
    /// The same flow as btnSave_Click for the managers form: ddlSchool2, ExistsManagers, the
    /// insertManagers procedure, and messages in FailureText2.
    /// </summary>
    protected void btnSave2_Click(object sender, EventArgs e)
    {
        if (ddlSchool2.SelectedIndex > -1)
        {
            if (ExistsManagers())
            {
                FailureText2.Text = "این آموزشگاه/شعبه قبلا اضافه شده است";
                return;
            }
            String CS = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(CS);

            try
            {
                SqlCommand com = new SqlCommand("insertManagers", con);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@username", this.ViewState["username"]);
                com.Parameters.AddWithValue("@SchoolID", ddlSchool2.SelectedValue);
                con.Open();
                if (com.ExecuteNonQuery() > 0)
                {
                    SelectUserManagers();
                }
            }
            catch (Exception ex)
            {
                FailureText2.Text = "خطای پایگاه داده:" + ex.Message;
            }
            con.Close();
        }
    }
}
