/*
 * An admin page that lets a signed-in user with enough access pick one of their schools and view,
 * edit and save that school's terms text. Page_Load checks the session's username and LevelID,
 * then on first load fills ddlSchool from SelectUserBranches and loads the first school's terms
 * into editor1 through SelectSchoolTerms. Changing the dropdown reloads the terms for the new
 * school. btnSave_Click writes editor1's text back through SaveSchoolTerms and reloads it on
 * success.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Configuration;
using Syrinx.Gui.AspNet;

public partial class Admin_SchoolTerms : System.Web.UI.Page
{
    /// <summary>
    /// Used only for the page access check in Page_Load.
    /// </summary>
    users usr = new users();
    Students std = new Students();

    protected void Page_Load(object sender, EventArgs e)
    {
        //محدودسازی دسترسی به پنل فقط به مدیر سیستم
        if (Session["username"] == null)
        {
            // The return stops Page_Load, so nothing below runs for an anonymous request.
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // Assumes LevelID is set whenever username is; a missing LevelID makes ToString throw
        // here.
        int level = Convert.ToInt32(Session["LevelID"].ToString());
        // UserAccessPage decides whether this level may open the page; a false result redirects
        // the user away.
        if (!usr.UserAccessPage(level, 10))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // Nothing is reloaded on postback, so the dropdown keeps its items and the text typed into
        // editor1 reaches btnSave_Click instead of being replaced by the stored terms.
        if (IsPostBack)
        {
        }
        else
        {
            FillAccessSchools();
            // If the user has no schools, SelectedIndex stays -1 and no terms are loaded.
            if (ddlSchool.Items.Count > 0)
            {
                ddlSchool.SelectedIndex = 0;
            }
            if (ddlSchool.SelectedIndex > -1)
            {
                // SelectedValue holds the SchoolID column bound below; a value that is not a GUID
                // makes this constructor throw.
                Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                GetSchoolTerms(SchoolID);
            }
        }

    }
    protected void FillAccessSchools()
    {

        String Connect = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection objSqlConnection = new SqlConnection(Connect);

        try
        {
            SqlCommand objSqlCommand = new SqlCommand("SelectUserBranches", objSqlConnection);
            objSqlCommand.CommandType = CommandType.StoredProcedure;
            // The procedure is filtered by the signed-in user, so the dropdown lists only schools
            // this user can reach.
            objSqlCommand.Parameters.AddWithValue("@username", Session["username"]);
            objSqlConnection.Open();

            SqlDataReader dr = objSqlCommand.ExecuteReader();


            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            // DataBind reads every row from the open reader, so the reader must be closed only
            // after it.
            ddlSchool.DataSource = dr;
            ddlSchool.DataBind();
            dr.Close();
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
            // The finally block closes the connection even when the query or binding fails.
            objSqlConnection.Close();
        }
    }
    protected void GetSchoolTerms(Guid SchoolID)
    {
        String Connect = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection objSqlConnection = new SqlConnection(Connect);
        
        try
        {
            SqlCommand objSqlCommand = new SqlCommand("SelectSchoolTerms", objSqlConnection);
            objSqlCommand.CommandType = CommandType.StoredProcedure;
            
            objSqlCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            objSqlConnection.Open();

            SqlDataReader dr = objSqlCommand.ExecuteReader();

            // Only the first row is used; if the school has no terms row, the editor is
            // cleared.
            if (dr.Read())
            {
                // A database NULL in TermsText becomes an empty string through ToString.
                editor1.Text = dr["TermsText"].ToString();
            }
            else
            {
                editor1.Text = "";
            }
           dr.Close();
            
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
            objSqlConnection.Close();
        }
    }

   
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            GetSchoolTerms(SchoolID);
        }
    }
    /// <summary>
    /// SaveChoolTerms sends the selected SchoolID as a string and the editor text. Success means at
    /// least one row was affected. The terms are then read back so the editor shows what was
    /// stored. If no row is affected, no message is set.
    /// </summary>
    public void SaveChoolTerms()
    {
        SqlConnection objSqlConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);

        try
        {
            SqlCommand objSqlCommand = new SqlCommand("SaveSchoolTerms", objSqlConnection);
            objSqlCommand.CommandType = CommandType.StoredProcedure;
            objSqlCommand.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            objSqlCommand.Parameters.AddWithValue("@TermsText", editor1.Text);
            objSqlConnection.Open();
            if (objSqlCommand.ExecuteNonQuery() > 0)
            {
                lblMessage.ForeColor = System.Drawing.Color.Green;
                lblMessage.Text = "با موفقیت ذخیره شد";
                Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                GetSchoolTerms(SchoolID);

            }
            objSqlConnection.Close();

        }
        catch (Exception ex)
        {
            // Any failure, including database errors, is reported in red on lblMessage rather than
            // FailureText.
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است!" + ex.Message;
        }
        // The label is made visible after both success and failure.
        lblMessage.Visible = true;
        objSqlConnection.Close();
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        SaveChoolTerms();
    }
}
