/*
 * Shows an admin page that lists the users of a school chosen from a dropdown and lets a row's
 * delete command remove a user. Page_Load first requires a session user and an access check, then
 * on the first request fills the dropdown with the schools tied to the session user and binds the
 * repeater to the first school's users. Changing the school or deleting a user re-runs
 * SelectAllUsers for the selected school. Each database call opens its own connection to a stored
 * procedure and writes any error into FailureText.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
using System.Web.UI.WebControls;

public partial class Admin_UsersList : System.Web.UI.Page
{
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
        }
        else
        {
            // Assumes LevelID is set whenever username is; the level and the constant 2 go to the
            // users helper, whose result decides the redirect.
            int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
            Boolean hasAccess = usr.UserAccessPage(LevelID, 2);
            if (hasAccess == false)
            {
                Response.Redirect("~/Admin/AccessDenied.aspx");
            }
            else
            {
                // On postback the dropdown keeps its items and selection from view state, so
                // rebinding here would reset the chosen school before the event handlers read it.
                if (IsPostBack)
                    return;
                FillAccessSchools();
            }
        }
    }
    protected void FillAccessSchools()
    {
        string ConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection SqlConn = new SqlConnection(ConnString);
        try
        {
            SqlCommand ComSql = new SqlCommand("SelectUserBranches", SqlConn);
            ComSql.CommandType = CommandType.StoredProcedure;
            ComSql.Parameters.AddWithValue("@username", Session["username"]);
            SqlConn.Open();
            SqlDataReader Sdr = ComSql.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = Sdr;
            ddlSchool.DataBind();
            // After binding, the first school is selected, so the repeater starts with its users;
            // with no schools the repeater stays unbound.
            if (ddlSchool.Items.Count > 0)
            {
                Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                SelectAllUsers(SchoolID);
            }
            // SelectAllUsers uses its own connection, so this reader can still be open while it
            // runs.
            Sdr.Close();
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
            SqlConn.Close();
        }
    }
    protected void SelectAllUsers(Guid SchoolID)
    {
        string ConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection SqlConn = new SqlConnection(ConnString);
        try
        {
            SqlCommand ComSql = new SqlCommand("SelectAllUsers", SqlConn);
            ComSql.CommandType = CommandType.StoredProcedure;            
            ComSql.Parameters.AddWithValue("@SchoolID", SchoolID);
            SqlConn.Open();
            SqlDataReader Sdr = ComSql.ExecuteReader();
            rptr.DataSource = Sdr;
            rptr.DataBind();
            Sdr.Close();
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
            SqlConn.Close();
        }
    }

    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when the list has no selection.
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            SelectAllUsers(SchoolID);
        }
    }
    protected void rptr_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "deluser")
        {
            string ConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection SqlConn = new SqlConnection(ConnString);
            try
            {
                SqlCommand ComSql = new SqlCommand("DeleteUser", SqlConn);
                ComSql.CommandType = CommandType.StoredProcedure;
                // The repeater's command argument carries the username of the row to delete.
                ComSql.Parameters.AddWithValue("@username", e.CommandArgument);
                SqlConn.Open();
                // The list reloads only when the procedure reports at least one affected row.
                if (ComSql.ExecuteNonQuery() > 0)
                {
                    Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                    SelectAllUsers(SchoolID);
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            SqlConn.Close();
        }
    }
}
