/*
 * Runs a login page that checks a username and password, stores the user and their level in
 * session state, and keeps an application-wide count of online users. Page_Load runs first on
 * every request. It captures the "req" query value and loads display settings from configuration,
 * and click handlers then read both. A "req" value of Logout clears the session and lowers the
 * count. A successful login raises the count and redirects to "req" only if IsLocalUrl accepts it.
 * A second path looks up an account by email, forces a new six-digit password and emails it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Login : System.Web.UI.Page
{
    
    /// <summary>
    /// Reset on every request in Page_Load. btnLogin_Click reads it both as a redirect target and
    /// as the logout marker.
    /// </summary>
    public string req = string.Empty;
    private Students std = new Students();

    //************* read from web.config ***************
    public string CenterName = "";
    public string StudentName = "";
    public string WebSite = "";
    public string Brand = "سامانه جامع شاهوار- <a href=\"http://www.SolmedexIMS.example\" class=\"register\" target=\"_blank\">SolmedexIMS.example </a>";
    //****************************************
    SendMessage msg = new SendMessage();
    users usr = new users();
    MyDate date = new MyDate();
    protected void Page_Load(object sender, EventArgs e)
    {
        req = "";
        // A missing or empty value leaves req empty, which btnLogin_Click treats as a request for
        // the default admin page.
        if (Request.QueryString["req"] != null && Request.QueryString["req"] != "")
        {
            req = Request.QueryString["req"];
        }
        if (req == "Logout")
        {
            Session["SchoolID"] = null;
            Session["username"] = null;
            // This is the shared counter that btnLogin_Click raises by one on each successful
            // login.
            Application["online_users"] = Convert.ToInt32(Application["online_users"]) - 1;
        }

        CenterName = WebConfigurationManager.AppSettings["CenterName"];
        StudentName = WebConfigurationManager.AppSettings["StudentName"];
        WebSite = WebConfigurationManager.AppSettings["WebSite"];
        ViewState["WebSite"] = WebSite;
        ViewState["Version"] = WebConfigurationManager.AppSettings["Version"];
    }
    //************************************************************
    protected void btnLogin_Click(object sender, EventArgs e)
    {
        bool isOk = false;
        try
        {
            // Only the username is trimmed, so leading or trailing spaces in the password are part
            // of what is checked.
            isOk = usr.verifypassword(txtusername.Value.Trim(), txtPassword.Value);
            if (isOk)
            {
                Session["username"] = txtusername.Value.Trim();
                // Session["username"] is set before this call, which looks up the level code and
                // stores it in Session["LevelID"].
                GetUserLevelID(txtusername.Value.Trim());
            }
        }
        catch (Exception ex)
        {
            // If GetUserLevelID throws, isOk is already true, so the error text is set but the
            // login still continues to the redirect below.
            ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
            StdFailureText.Text = "خطایی رخ داده است! : " + ex.Message;
        }
        if (isOk)
        {
            // The first login after the application starts finds no counter, so it is set to 0 and
            // the increment makes it 1.
            if(Application["online_users"] == null)
            {
                Application["online_users"] = 0;
            }
            Session["ok"] = "yes";
            Application["online_users"] = Convert.ToInt32(Application["online_users"]) + 1;
            // Logout, empty or non-local values all go to the admin home, so a login never
            // redirects off-site through req.
            if (req == "Logout" || req == "" || !IsLocalUrl(req))
            {
                Response.Redirect("~/Admin/Default.aspx");
            }
            else
            {
                Response.Redirect(req);

            }
        }
        else
        {
            ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
            StdFailureText.Text = "ورود ناموفق! لطفا مجدد سعی نمائید";
        }
    }

    private static bool IsLocalUrl(string url)
    {
        // Strings containing control characters are rejected outright. A leading "~/" becomes "/",
        // so "~/Admin/Reports.aspx" is checked as "/Admin/Reports.aspx" and passes.
        if (string.IsNullOrEmpty(url) || url.Any(char.IsControl))
            return false;
        if (url.StartsWith("~/"))
            url = url.Substring(1);
        // These prefixes can be read as a host reference, for example "//host/page", even though
        // they parse as relative.
        if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
            return false;
        Uri uri;
        return Uri.TryCreate(url, UriKind.Relative, out uri);
    }

    protected void btnCreateUser_Click(object sender, EventArgs e)
    {
    }

    protected void btnSendPass_Click(object sender, EventArgs e)
    {
        SendUserInfo(txtEmail.Value);
    }
    private void SendUserInfo(string Email)
    {
        byte[] rnd = new byte[4];
        using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            rng.GetBytes(rnd);
        }
        // The four random bytes are read as an unsigned integer and reduced modulo 1000000, then
        // zero-padded to six digits. For example, 1234567890 gives "234567" and 42 gives "000042".
        string code = (BitConverter.ToUInt32(rnd, 0) % 1000000).ToString("D6");
        string ConnStr;
        ConnStr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(ConnStr);
        System.Data.SqlClient.SqlCommand cm = new System.Data.SqlClient.SqlCommand("SelectUserByEmail", cn);
        cm.CommandType = CommandType.StoredProcedure;
        cm.Parameters.AddWithValue("@EMail", Email);
        cn.Open();
        System.Data.SqlClient.SqlDataReader dr = cm.ExecuteReader();
        // Only the first matching row is used. If ChangePasswordForce returns false, no email is
        // sent and the label is shown with whatever text it already had.
        if (dr.Read())
        {
            if (usr.ChangePasswordForce(dr["username"].ToString(), code))
            {
                string body = "<div style=\"direction:rtl; font-family:Tahoma;\">" +
                     @"با سلام و احترام<br />" +
                     @"کاربر محترم " + @dr["FullName"] + " اطلاعات کاربری و رمز شما:<br />" +
                     @"<ul><li>نام کاربری: " + @dr["username"] +
                     @"</li><li>رمز ورود: " + @code + @"</li></ul><br /> با تشکر";
                // WebSite and CenterName are filled in by Page_Load, which runs before this click
                // handler.
                body += @"<br /><a href=""" + WebSite + @""" target=""_blank"" style=""text-decoration : none;"">" + CenterName + @"</div>";
                msg.SendHtmlMessage(Email, CenterName + " - " + "اطلاعات ورود شما" + " - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), body, false);

                Errdiv2.Attributes["class"] = "errorHandler alert alert-success";
                lblMessage.Text = "رمز به پست الکترونیک شما ارسال شد";
            }
        }
        else
        {
            Errdiv2.Attributes["class"] = "errorHandler alert alert-danger";
            lblMessage.Text = "کاربری با این پست الکترونیکی یافت نشد";
        }

        lblMessage.Visible = true;
        dr.Close();
        cn.Close();

    }

    protected void GetUserLevelID(string username)
    {

        string ConnStr;
        ConnStr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(ConnStr);
        System.Data.SqlClient.SqlCommand cm = new System.Data.SqlClient.SqlCommand("lookupuser", cn);
        cm.CommandType = CommandType.StoredProcedure;
        cm.Parameters.AddWithValue("@username", username);
        cn.Open();
        System.Data.SqlClient.SqlDataReader dr = cm.ExecuteReader();
        // When no row matches, Session["LevelID"] keeps whatever value it held before.
        if (dr.Read())
            Session["LevelID"] = dr["LevelCode"].ToString();
        dr.Close();
        cn.Close();

    }

}
