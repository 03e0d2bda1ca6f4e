/*
 * Runs a certificate lookup page. On the first request it copies center details from application
 * settings into view state and shows the logo if one is set, and a q value of "Logout" expires the
 * Guest cookie. When the search button is pressed, the typed text must be non-empty and pass the
 * captcha. LoadRegisterLevelsCount then checks it against NCode and, failing that, against the
 * certificate number column. A match redirects to the result page, and a miss shows a message in
 * the literal. The two methods share the input through txtCertificate and the outcome through two
 * ref strings.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Resources;
using MSCaptcha;

public partial class CheckCertificate : System.Web.UI.Page
{
    public string req = string.Empty;
    Students std = new Students();

    public string CenterName = "";
    public string StudentName = "";
    public string Brand = "سامانه جامع نمونه- <a href=\"http://www.sampleims.example\" class=\"register\" target=\"_blank\">sampleims.example </a>";

    protected void Page_Load(object sender, EventArgs e)
    {
        // View state survives postbacks, so defaults and settings are read only on the first
        // request; a postback from the search button skips this whole block.
        if (!IsPostBack)
        {
            ViewState["CenterName"] = "";
            ViewState["StudentName"] = "";
            ViewState["CenterAddress"] = "";
            ViewState["CenterPhones"] = "";
            ViewState["CenterLogo"] = "";
            ViewState["WebSite"] = "";

            ViewState["Version"] = System.Web.Configuration.WebConfigurationManager.AppSettings["Version"];

            req = "";
            // An absent or empty q leaves req empty, so only the exact value "Logout" removes the
            // cookie below.
            if (Request.QueryString["q"] != null && Request.QueryString["q"] != "")
            {
                req = Request.QueryString["q"];
            }
            if (req == "Logout")
            {
                if (Request.Cookies["Guest"] != null)
                {
                    // A new cookie with the same name and an expiry in the past replaces the
                    // browser's Guest cookie, so the browser drops it.
                    HttpCookie cookie = new HttpCookie("Guest");
                    cookie.Expires = System.DateTime.Now.AddDays(-1);
                    Response.Cookies.Add(cookie);
                }
            }

            try
            {
                // A setting missing from configuration is stored as null rather than raising an
                // exception.
                ViewState["CenterName"] = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
                ViewState["StudentName"] = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
                ViewState["CenterAddress"] = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterAddress"];
                ViewState["CenterPhones"] = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterPhones"];
                ViewState["CenterLogo"] = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterLogo"];
                ViewState["WebSite"] = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];

                // The logo is shown only for a non-empty configured path; a null or empty
                // CenterLogo leaves the image as the markup declares it.
                if ((ViewState["CenterLogo"] != null) && (ViewState["CenterLogo"].ToString() != ""))
                {
                    centerLogo.Attributes["src"] = ViewState["CenterLogo"].ToString();
                    centerLogo.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
    }

    protected void btnFindCert_Click(object sender, EventArgs e)
    {
        if (txtCertificate.Text == "")
        {
            lblMessage.Text = "لطفا کد ملی یا شماره گواهینامه را وارد نمایید";
            return;
        }

        string NCode = "";
        string CertCode = "";

        // The captcha is checked only after the empty test, so blank input returns before any
        // captcha check.
        Captcha1.ValidateCaptcha(txtCaptcha.Text.Trim());
        if (Captcha1.UserValidated)
        {
            LoadRegisterLevelsCount(ref NCode, ref CertCode);
            // Both stay empty when nothing matched; a failed lookup throws instead of reaching
            // here, so the visitor sees "not found" only for a real miss.
            if ((NCode == "")&&(CertCode == ""))
            {
                lblMessage.Text = "موردی یافت نشد";
                return;
            }
            // NCode is tested first, matching the lookup order. The redirect passes the raw typed
            // text, not the value read from the database.
            if (NCode != "")
            {
                Response.Redirect("CheckCertificateResult.aspx?ncode="+txtCertificate.Text);
                
            }
            else if (CertCode != "")
            {
                Response.Redirect("CheckCertificateResult.aspx?certcode=" + txtCertificate.Text); 
            }
            
        }
        else
        {
            lblMessage.Text = "متن تصویر اشتباه است";
        }
    }
    /// <summary>
    /// Sets exactly one of NCode or CertCode, or neither when nothing matched; a failed database
    /// call throws.
    /// </summary>
    public void LoadRegisterLevelsCount(ref string NCode, ref string CertCode)
    {
        // Outputs are reset first so values passed in by the caller never survive into the result.
        NCode = "";
        CertCode = "";

        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {

            SqlCommand cmd = new SqlCommand("Select NCode,CertificateRegRel_Number From RegisterCertificateView  where (NCode=@NCode)", myConnection);
            cmd.CommandType = CommandType.Text;
            // A timeout of zero lets ADO.NET wait without limit for the query to finish.
            cmd.CommandTimeout = 0; // Command execution time
            cmd.Parameters.AddWithValue("@NCode", txtCertificate.Text);
            myConnection.Open();


            SqlDataReader dr = cmd.ExecuteReader();

            // Only the first row is read, so several rows sharing an NCode still give one match.
            if (dr.Read())
            {
                NCode = dr["NCode"].ToString();
                CertCode = "";
            }
            else
            {
                // The first reader is closed before the second command runs on the same
                // connection, because a connection normally allows one open reader at a time.
                dr.Close();
                cmd = new SqlCommand("Select NCode,CertificateRegRel_Number From RegisterCertificateView  where (CertificateRegRel_Number=@CertCode)", myConnection);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0; // Command execution time
                cmd.Parameters.AddWithValue("@CertCode", txtCertificate.Text);
                dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    CertCode = dr["CertificateRegRel_Number"].ToString();
                    NCode = "";
                }
            }

            // After a miss on both queries, both outputs stay empty, which the caller reports as
            // not found.
            dr.Close();
        }
        catch (SqlException)
        {
            throw;
        }
        catch
        {
            throw;
        }
        finally
        {
            // Runs whether the lookup matched, missed or threw, so the connection is closed on
            // every path.
            myConnection.Close();
        }
    }



}
