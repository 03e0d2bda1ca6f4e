/*
 * Shows a school's contact details to a student. Every request must carry a cookie holding a
 * school ID, and that ID is kept in view state. On the first request, the matching Schools row is
 * read into the labels and the link. A missing or empty ID redirects to the login page before any
 * query runs. Query errors appear in FailureText rather than being thrown.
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


public class Students_CenterInfo : System.Web.UI.Page
{
    protected Literal FailureText;
    protected Label lblSchoolName1;
    protected Label lblSchoolNameEn;
    protected Label lblManager;
    protected Label lblUnit;
    protected Label lblTel1;
    protected Label lblTel2;
    protected Label lblFax;
    protected Label lblEmail;
    protected HyperLink lblWebSite;
    protected Label lblAddress;

    /// <summary>
    /// Checks the cookie on every request, postbacks included, so view state always holds the ID
    /// from the current cookie.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        else
        {
            if (Request.Cookies["StdCookie"]["SchoolID"] == null)
            {
                Response.Redirect("~/Students/Login.aspx");
                return;
            }
            else 
            {
                if (Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
                {
                    Response.Redirect("~/Students/Login.aspx");
                    return;
                }
                else 
                {
                    ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
                }
            }
        }
        // Labels keep their text across postbacks, so the query runs only on the first load.
        if (!IsPostBack)
        {
            GetSchoolInfo();
        }
    }
    /// <summary>
    /// Reads the ID that Page_Load put in view state; if no row matches, the controls keep their
    /// markup values and no message is shown.
    /// </summary>
    protected void GetSchoolInfo()
    {
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(ConnectionString);

        try
        {
            SqlCommand cmd = new SqlCommand("Select * From Schools where (SchoolID=@SchoolID)", connection);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            connection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                lblSchoolName1.Text = dr["SchoolName"].ToString();
                lblSchoolNameEn.Text = dr["SchoolNameEn"].ToString();
                lblUnit.Text = dr["Unit"].ToString();
                lblTel1.Text = dr["Phone1"].ToString();
                lblTel2.Text = dr["Phone2"].ToString();
                lblFax.Text = dr["Fax"].ToString();
                lblEmail.Text = dr["Email"].ToString();
                lblWebSite.Text = dr["WebSite"].ToString();
                // The link targets exactly what the WebSite column holds, so an empty value leaves
                // an empty link.
                lblWebSite.NavigateUrl = lblWebSite.Text;
                lblManager.Text = dr["Manager"].ToString();
                lblAddress.Text = dr["Address"].ToString();

            }
            dr.Close();
        }
        catch (SqlException ex)
        {
            // Database errors get a prefixed message; any other exception shows its bare message.
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            // Runs on success and failure alike, so the connection is closed even when Open or the
            // reader throws.
            connection.Close();
        }

    }
}
