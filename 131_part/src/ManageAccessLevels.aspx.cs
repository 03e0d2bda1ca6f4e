/*
 * Creates or edits an access level made of a name and a school. Page_Load first requires a session
 * username and a passing access check. On the first request it then fills the school list and,
 * when an ID is in the query string, keeps that ID in ViewState and loads the level's name and
 * school. SaveLevel later uses that ViewState ID to choose between insert and update.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using System.Data.SqlClient;
using System.Web.Configuration;

public partial class Admin_ManageAccessLevels : System.Web.UI.Page
{
    Students std = new Students();
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {

        // With no username the user is sent to the login page with a return path, and the handler
        // stops there.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // The session's own level is checked with the constant 1, and a false result redirects to
        // the access-denied page.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        bool UDFlag = usr.UserAccessPage(LevelID, 1);
        if (UDFlag == false)
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // On postbacks the controls keep their values from view state, so loading runs only on the
        // first request.
        if (Page.IsPostBack)
            return;
        // The list is bound before the record loads so that the SelectedValue set below can match
        // an existing item.
        SelectBranches();
        if (Request.QueryString["ID"] != null && Request.QueryString["ID"] != "")
        {
                // An empty ID is ignored, so the page opens in insert mode.
                this.ViewState["ID"] =Request.QueryString["ID"];
            
        }
        if (this.ViewState["ID"] !=null)
        {
            string Connection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection conn = new SqlConnection(Connection);
            SqlCommand command = new SqlCommand("SelDelAccessLevels", conn);
            command.CommandType = System.Data.CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@LevelID", this.ViewState["ID"]);
            // Mode 2 returns the level row, and only the first row is read.
            command.Parameters.AddWithValue("@Mode", 2);
            command.Parameters.AddWithValue("@username", Session["username"]);
            conn.Open();
            SqlDataReader dr = command.ExecuteReader();
            if (dr.Read())
            {
                txtlevelName.Text = dr["LevelName"].ToString();
                ddlSchool.SelectedValue = dr["SchoolID"].ToString();

            }
            dr.Close();
            conn.Close();
        }
    }
   
    
    /// <summary>
    /// Fills ddlSchool from the rows returned for the session user, with SchoolID as the value and
    /// SchoolName as the text; on any error the list stays unbound, and the connection is closed in
    /// finally.
    /// </summary>
    protected void SelectBranches()
    {

        string Connection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(Connection);
        try
        {
            SqlCommand command = new SqlCommand("SelectUserBranches", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@username", Session["username"]);
            conn.Open();
            SqlDataReader dr = command.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = dr;
            ddlSchool.DataBind();
            dr.Close();


        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
    }

    public void SaveLevel()
    {
        string Connection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(Connection);
        try
        {
            // A null ID means a new record, sent with LevelID 0 and Mode 1; otherwise the stored
            // ID is sent with Mode 2.
            if (this.ViewState["ID"]==null)
            {


                SqlCommand command = new SqlCommand("SaveAccessLevels", conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@LevelID", 0);
                command.Parameters.AddWithValue("@LevelName", txtlevelName.Text);
                command.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
                command.Parameters.AddWithValue("@Mode", 1);
                conn.Open();
                // The green message appears only when rows were affected; with zero rows the label
                // keeps its previous text.
                if (command.ExecuteNonQuery() > 0)
                {
                    lblMessage.ForeColor = Color.Green;
                    lblMessage.Text = "با موفقیت افزوده شد";

                }
            }
            else
            {
                SqlCommand command = new SqlCommand("SaveAccessLevels", conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@LevelID", this.ViewState["ID"]);
                command.Parameters.AddWithValue("@LevelName", txtlevelName.Text);
                command.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
                command.Parameters.AddWithValue("@Mode", 2);
                conn.Open();
                if (command.ExecuteNonQuery() > 0)
                {
                    lblMessage.ForeColor = Color.Green;
                    lblMessage.Text = "با موفقیت ذخیره شد";

                }
            }
            conn.Close();
        }
        catch (Exception ex)
        {
            lblMessage.ForeColor = Color.Red;
            // The red message has the exception text appended.
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است!" +ex.Message;
        }
        // The label is made visible whichever branch ran.
        lblMessage.Visible = true;
        conn.Close();
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        SaveLevel();
    }
}
