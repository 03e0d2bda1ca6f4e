/*
 * Lets an admin link payment gateways to a school, each link tied to a bank account and a lesson
 * level group, and list or delete the existing links. Page_Load checks the session and access
 * level, then on first load fills the school and gateway lists, picks the first school, and loads
 * that school's links into Repeater1 and its bank accounts. Changing the school reloads the
 * dependent lists. Changing the high group reloads the level groups, whose index 0 is always a
 * placeholder with value 0. Each database call opens its own connection and closes it in the same
 * method.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Data;
using System.Data.SqlClient;

public partial class Admin_SchoolGetways : System.Web.UI.Page 
{
    Students std = new Students();
    users usr = new users();


    /// <summary>
    /// The session and access checks run on every request, postbacks included, so each event
    /// handler is only reached by a logged-in user whose level passes page check 4.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        // A missing LevelID in the session throws here, since only the username was checked above.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 4))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;

        }

        // On postback, the lists come back from view state, so rebinding here would overwrite the
        // user's selections before the event handlers run.
        if (IsPostBack)
            return;

        // FillAccessSchools must run first, because the lines below read the school list it binds.
        FillAccessSchools();
        GetGetways();

        if (ddlSchool.Items.Count > 0)
            ddlSchool.SelectedIndex = 0;

        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            GetSchoolGetways(SchoolID);

            ddlBankAccounts.DataSource = std.GetBankAccounts(SchoolID);
            ddlBankAccounts.DataTextField = "Account_Number";
            ddlBankAccounts.DataValueField = "Account_ID";
            ddlBankAccounts.DataBind();
        }
    }

    /// <summary>
    /// Binds only the schools returned for the session's username, so an admin never sees schools
    /// outside that set.
    /// </summary>
    protected void FillAccessSchools()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        try
        {
            SqlCommand command = new SqlCommand("SelectUserBranches", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@username", Session["username"]);

            conn.Open();

            SqlDataReader reader = command.ExecuteReader();

            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            // DataBind reads the whole reader while the connection is still open, so the reader
            // can be closed right after it.
            ddlSchool.DataSource = reader;
            ddlSchool.DataBind();
            reader.Close();


        }
        catch (SqlException ex)
        {
            // Database errors go to FailureText with a prefix, and the page still renders. An
            // empty school list then skips the dependent lists below.
            FailureText.Text = "خطای پایگاه داده" + ex.Message;

        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }

        // Runs only when the school list has a selection, so an empty list leaves the group lists
        // unbound.
        if (ddlSchool.SelectedIndex > -1)
        {


            Guid SchoolID = new Guid(ddlSchool.SelectedValue);

            ddlHighGroups.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGroups.DataTextField = "HighGroupName";
            ddlHighGroups.DataValueField = "HighGroupID";
            ddlHighGroups.DataBind();
            // DataBind replaces all items, so the placeholder with value 0 is inserted afterwards
            // to keep it at index 0.
            ddlHighGroups.Items.Insert(0, new ListItem("همه گروه ها","0"));
            ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));
        }

    }

    /// <summary>
    /// Fills Repeater1 with the gateway links of one school. It is called again after every insert
    /// or delete to keep the list current.
    /// </summary>
    protected void GetSchoolGetways(Guid SchoolID)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        try
        {
            SqlCommand command = new SqlCommand("Admin_GetSchoolGetways", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@SchoolID", SchoolID);
            command.Parameters.AddWithValue("@All", 1);
            conn.Open();

            SqlDataReader reader = command.ExecuteReader();

            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();

        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            

        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }

    }

    /// <summary>
    /// Binds every gateway type. It is independent of the selected school, so it runs only on first
    /// load.
    /// </summary>
    protected void GetGetways()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        try
        {
            SqlCommand command = new SqlCommand("SelectAllGetwaysType", conn);
            command.CommandType = CommandType.StoredProcedure;
            conn.Open();

            SqlDataReader reader = command.ExecuteReader();

            ddlGetways.DataTextField = "GetwayName";
            ddlGetways.DataValueField = "GetwayID";
            ddlGetways.DataSource = reader;
            ddlGetways.DataBind();

            reader.Close();

        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }

    }

    /// <summary>
    /// The high groups and bank accounts depend on the school. The level groups depend on the high
    /// group, so they are cleared to just the placeholder instead of keeping the old school's
    /// entries.
    /// </summary>
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            ddlHighGroups.DataSource = std.GetHighGroupsList(SchoolID);
            ddlHighGroups.DataTextField = "HighGroupName";
            ddlHighGroups.DataValueField = "HighGroupID";
            ddlHighGroups.DataBind();
            ddlHighGroups.Items.Insert(0, new ListItem("همه گروه ها", "0"));
            ddlLevelGroups.Items.Clear();
            ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));
            GetSchoolGetways(SchoolID);

            ddlBankAccounts.DataSource = std.GetBankAccounts(SchoolID);
            ddlBankAccounts.DataTextField = "Account_Number";
            ddlBankAccounts.DataValueField = "Account_ID";
            ddlBankAccounts.DataBind();
        }

    }
    
    /// <summary>
    /// Submits the four selected values as strings and lets the stored procedure convert them. If
    /// the level group placeholder is selected, the value sent is 0.
    /// </summary>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex == -1)
            return;

        Guid SchoolID = new Guid(ddlSchool.SelectedValue);

    
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        try
        {
            SqlCommand command = new SqlCommand("InsertSchoolGetway", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            command.Parameters.AddWithValue("@GetwayID", ddlGetways.SelectedValue);
            command.Parameters.AddWithValue("@Account_Ref", ddlBankAccounts.SelectedValue);
            command.Parameters.AddWithValue("@LevelGrpID", ddlLevelGroups.SelectedValue);
   

            conn.Open();
            // The list is refreshed only when the insert reports affected rows, so a call that
            // changes nothing leaves the repeater as it was.
            if (command.ExecuteNonQuery() > 0)
            {
                GetSchoolGetways(Guid.Parse(ddlSchool.SelectedValue));
            }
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
            conn.Close();
        }


            
    }

    /// <summary>
    /// Only a command named exactly "delete" is handled. Its CommandArgument is passed as the
    /// link's identifier.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delete")
        {
            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(connectionString);

            try
            {
                SqlCommand command = new SqlCommand("DeleteSchoolGetway", conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@GetID", e.CommandArgument);
                conn.Open();
                command.ExecuteNonQuery();

                // After a delete, the repeater is rebound for the current school so the removed
                // row disappears in the same response.
                if (ddlSchool.SelectedIndex > -1)
                {
                    Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                    GetSchoolGetways(SchoolID);
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }

            conn.Close();
        }
    }
    protected void ddlHighGroups_SelectedIndexChanged(object sender, EventArgs e)
    {

        // The check is greater than 0, not greater than -1, because index 0 is the placeholder.
        // Choosing it clears the level groups instead of querying with group 0.
        if (ddlHighGroups.SelectedIndex > 0)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            // The level groups are filtered by both the school and the chosen high group, so a
            // high group ID from one school is always paired with that school's ID.
            ddlLevelGroups.DataSource = std.GetLevelGroupsList(SchoolID, Convert.ToInt32(ddlHighGroups.SelectedValue), 0, false, true);
            ddlLevelGroups.DataTextField = "LevelGrpName";
            ddlLevelGroups.DataValueField = "LevelGrpID";
            ddlLevelGroups.DataBind();
            ddlLevelGroups.Enabled = true;
            ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس", "0"));

        }
        else
        {
            ddlLevelGroups.Items.Clear();
            ddlLevelGroups.Items.Insert(0, new ListItem("همه گروه های دروس","0"));

        }

    }
}
