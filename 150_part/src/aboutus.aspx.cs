/*
 * Admin page that loads a stored about-us text into a rich-text editor and saves it back through
 * stored procedures. Page_Load checks the session login and access level before any data work. It
 * fills the editor only on the first request, and the save button writes the editor's current text
 * and reports the outcome in lblMessage.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;


public class Admin_AboutUs : System.Web.UI.Page
{
    protected Literal FailureText;
    protected Syrinx.Gui.AspNet.CkEditor editor1;
    protected Button btnSave;
    protected Label lblMessage;

    #region fields
    Students std = new Students();
    users usr = new users();
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // Assumes LevelID is set whenever username is; a missing value throws here.
        int LevelId = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelId, 14))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        
        // Skipping the reload on postback keeps the user's edits in editor1, so SaveAboutUs reads
        // them rather than the stored copy.
        if (IsPostBack == true)
            return;
        
        GetAboutUs();
    }
    
    public void GetAboutUs()
    {
        string spName = "GetAboutUs";
        string connectionString = WebConfigurationManager .ConnectionStrings["SolmedexConnection"].ConnectionString;
        
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand comm = new SqlCommand(spName, conn);
        comm.CommandType = CommandType.StoredProcedure;

        try
        {
            conn.Open();
            SqlDataReader rd = comm.ExecuteReader();

            // Only the first row's TermsText is used; with no rows the editor keeps its current
            // text.
            if (rd.Read() == true)
            {
                editor1.Text = rd["TermsText"].ToString();
            }
            rd.Close();
        }
        catch 
        {
        }
        finally
        {
            conn.Close();
        }
    }

    public void SaveAboutUs()
    {
        SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        try
        {
            SqlCommand comm = new SqlCommand("SaveAboutUs", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@TermsText", editor1.Text);
            conn.Open();
            
            // Zero affected rows shows no new message, though the label is still made visible.
            if (comm.ExecuteNonQuery() > 0)
            {
                lblMessage.ForeColor = Color.Green;
                lblMessage.Text = "با موفقیت ذخیره شد";
            }
            conn.Close();
        }
        catch (Exception ex)
        {
            lblMessage.ForeColor = Color.Red;
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است!" + ex.Message;
        }
        lblMessage.Visible = true;
        // Closing again here covers the exception path, where the close inside try was skipped.
        conn.Close();
    }

    protected void btnSave_Click( object sender, EventArgs e )
    {
        SaveAboutUs();
    }
}
