/*
 * Serves as a guest landing page for one school. A SchoolID from the query string, in either
 * spelling, is passed to std.SetNewGuestCookie. The page then requires a non-empty SchoolID in the
 * "Guest" request cookie and redirects to the site root otherwise. That cookie value is stored in
 * ViewState and used from then on. On first load only, usr.GuestAccessPage decides whether the two
 * guest buttons are shown, and GetSchoolInfo fills the contact labels from the matching Schools
 * row, reporting errors in FailureText instead of throwing.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Configuration;

public partial class Guest_Default : System.Web.UI.Page
{
    users usr = new users();
    Students std = new Students(); 
  
    protected void Page_Load(object sender, EventArgs e)
    {
        if ((Request.QueryString["SchoolID"] != null) || (Request.QueryString["schoolid"] != null))
        {
            string SchoolID = "";
            if (Request.QueryString["SchoolID"] != null)
            {
                SchoolID = Request.QueryString["SchoolID"];
            }
            else if (Request.QueryString["schoolid"] != null)
            {
                SchoolID = Request.QueryString["schoolid"];
            }
            // The Guid constructor throws on a value that is not a GUID, so a malformed SchoolID
            // stops the request here before any cookie is written.
            Guid gSchoolID = new Guid(SchoolID);
            ViewState["SchoolID"] = gSchoolID;
            std.SetNewGuestCookie("", gSchoolID.ToString(), "yes", "", "", "", "", "", "", "", "", "");
        }

        if (Request.Cookies["Guest"] == null)
        {
            Response.Redirect("~/Default.aspx");
            return;
        }

        if (Request.Cookies["Guest"]["SchoolID"] == null)
        {
            Response.Redirect("~/Default.aspx");
            return;
        }

        if (Request.Cookies["Guest"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Default.aspx");
            return;
        }

        // Replaces the Guid stored above with the cookie's string, so later code parses or passes
        // the ID as text.
        ViewState["SchoolID"] = Request.Cookies["Guest"]["SchoolID"].ToString();

        // Postbacks stop here, so the labels and button visibility set on first load are carried
        // by view state.
        if (IsPostBack) return;

        Guid schoolId = Guid.Parse(ViewState["SchoolID"].ToString()); 
        // Access check 1 governs btnWait and check 2 governs btnReg; a false result hides that
        // anchor.
        if (!usr.GuestAccessPage(schoolId, 1))
        {
            btnWait.Visible = false;
        }

        if (!usr.GuestAccessPage(schoolId, 2))
        {
            btnReg.Visible = false;
        }


        this.Page.Title = WebConfigurationManager.AppSettings["CenterName"];
            GetSchoolInfo();
    }

    protected void GetSchoolInfo()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            String SQLSelect = "Select * From Schools where (SchoolID=@SchoolID)";
            SqlCommand cmd = new SqlCommand(SQLSelect, conn);
            cmd.CommandType = CommandType.Text;
            // The ID is passed as the string taken from the cookie.
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first matching row is read; with no match the labels keep their markup
            // defaults.
            if (dr.Read())
            {
                lblSchoolName1.Text = dr["SchoolName"].ToString();
                lblSchoolNameEn.Text = dr["SchoolNameEn"].ToString();
                lblUnit.Text = dr["Unit"].ToString();
                lblTel1.Text = dr["Phone1"].ToString();
                lblTel2.Text = dr["Phone2"].ToString();
                lblFax.Text = dr["Fax"].ToString();
                lblEmail.Text = dr["Email"].ToString();
                lblWebSite.Text= dr["WebSite"].ToString();
                // The stored website text is also used as the link target.
                lblWebSite.NavigateUrl = lblWebSite.Text;
                lblManager.Text = dr["Manager"].ToString();
                lblAddress.Text = dr["Address"].ToString();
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
            // Runs after success and after either caught error, so the connection is closed on
            // every path.
            conn.Close();
        }
    }
}
