/*
 * Runs the student sign-in page. Every load checks cookie support, reads the req query value and,
 * when req is Logout, expires StdCookie, clears session keys and lowers the application-wide
 * online counter. The login button checks credentials through the Students helper, then raises
 * that counter and redirects either to req, if IsLocalUrl accepts it, or to the students' default
 * page. The send-password button finds the student by e-mail through a stored procedure and mails
 * the stored sign-in details. Page_Load runs before either click handler, so req and the
 * configuration strings they read are already set.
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
using System.Web.SessionState;
public class Students_Login : System.Web.UI.Page, IRequiresSessionState
{
    protected HtmlLink skin_color;
    protected Literal StdFailureText;
    protected HtmlGenericControl ErrDiv;
    protected HtmlInputText txtNCode;
    protected HtmlInputPassword txtPassword;
    protected Button btnStdLogin;
    protected Label lblMessage;
    protected HtmlGenericControl Errdiv2;
    protected HtmlInputText txtEmail;
    protected Button btnSendPass;
    protected HtmlGenericControl form2;
    protected HtmlForm form1;

    /// <summary>
    /// Holds the return address from the query string. Page_Load sets it again on every request,
    /// including postbacks, so btnStdLogin_Click sees the current value.
    /// </summary>
    public string req = string.Empty;
    Students std = new Students();
    public string CenterName = "";
    public string StudentName = "";
    public string WebSite = "";
    public string Brand = "سامانه جامع نمونه- <a href=\"http://www.portal-ims.example\" class=\"register\" target=\"_blank\">portal-ims.example </a>";
    SendMessage msg = new SendMessage();

    protected void Page_Load(object sender, EventArgs e)
    {
        #region check cookies
        if (!Request.Browser.Cookies)
        {
            ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
            StdFailureText.Text = "کوکی روی مرورگر شما فعال نمی باشد لطفا آن را فعال نمایید";
        }
        #endregion

        req = "";
        // If the parameter is missing or empty, req stays empty and a later login goes to the
        // default page.
        if (Request.QueryString["req"] != null && Request.QueryString["req"] != "")
        {
            req = Request.QueryString["req"];
        }

        if (req == "Logout")
        {
            // A new cookie with the same name and a past expiry makes the browser discard the
            // stored StdCookie.
            if (Request.Cookies["StdCookie"] != null)
            {
                HttpCookie StdCookie = new HttpCookie("StdCookie");
                StdCookie.Expires = DateTime.Now.AddDays(-1);
                Response.Cookies.Add(StdCookie);
            }

            Session["NCode"] = null;
            Session["ok"] = "no";
            Session["SchoolID"] = null;

            // The counter is only lowered when it exists, because it is created on the first
            // successful login.
            if (Application["online_users"] != null)
            {
                Application["online_users"] = (int)Application["online_users"] - 1;
            }
        }

        #region WebSite
        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];
        // Stores the site address in ViewState so it travels with the page across postbacks.
        ViewState["WebSite"] = WebSite; 
        #endregion
    }

    protected void btnStdLogin_Click(object sender, EventArgs e)
    {
        Boolean Forwarded;
        Boolean ret;
        bool IsActive = true;
        string MapPath = "";
        try
        {
            // A position greater than zero picks the e-mail check. For example, "a@b" has '@' at
            // index 1, while "@x" has it at index 0 and takes the national-code path.
            if (txtNCode.Value.IndexOf("@") > 0)
            {
                // IsActive is passed by ref, so the Students helper can report a disabled account
                // even when the password matches.
                ret = std.verifyStudentPasswordByEmail(txtNCode.Value.Trim(), txtPassword.Value, ref IsActive);
            }
            else
            {
                ret = std.verifyStudentPassword(txtNCode.Value.Trim(), txtPassword.Value, ref IsActive);
            }

            if (ret)
            {
                if (IsActive)
                {
                    if (Application["online_users"] == null)
                    {
                        Application["online_users"] = 0;
                    }

                    Application["online_users"] = (int)Application["online_users"] + 1;

                    // A req of Logout is not used as a target. Otherwise sign-in would send the
                    // user straight back to the logout request.
                    if (req == null || req == string.Empty || req == "Logout" || !IsLocalUrl(req))
                    {
                        MapPath = Server.MapPath("~/Students/Default.aspx");
                        Forwarded = false;
                        // Passing false lets the request finish normally instead of ending at the
                        // redirect.
                        Response.Redirect("~/Students/Default.aspx", Forwarded);
                    }
                    else
                        Response.Redirect(req);
                }
                else
                {
                    // For an inactive account, expires StdCookie with blank or zero values so the
                    // browser drops any earlier sign-in data.
                    HttpCookie StdCookie = new HttpCookie("StdCookie");
                    StdCookie["NCode"] = "";
                    StdCookie["SchoolID"] = "";
                    StdCookie["ok"] = "no";
                    StdCookie["StdCode"] = "";
                    StdCookie["SchlCode"] = "";
                    StdCookie["RegCode"] = "0";
                    StdCookie["Amount"] = "0";
                    StdCookie["PayOrderId"] = "0";
                    StdCookie["DueID"] = "0";
                    StdCookie["WebID"] = "";
                    StdCookie["Sx"] = "";
                    StdCookie.Expires = DateTime.Now.AddDays(-1);
                    HttpContext.Current.Response.Cookies.Add(StdCookie);

                    ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
                    StdFailureText.Text = "حساب کاربری شما غیر فعال است";
                }
            }
            else
            {
                ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
                StdFailureText.Text = "ورود ناموفق! لطفا مجدد سعی نمائید";
            }
        }
        catch (Exception ee)
        {
            ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
            StdFailureText.Text = "خطا! " + ee.Message + " " + MapPath;
        }
    }

    protected void btnSendPass_Click(object sender, EventArgs e)
    {
        SendStudentsInfo(txtEmail.Value);
    }

    private static bool IsLocalUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
            return false;
        foreach (char c in url)
        {
            if (char.IsControl(c) || c == '\\')
                return false;
        }
        // A leading "//" would be read by browsers as a link to another host, so it is rejected
        // before the relative-URI parse.
        if (url.StartsWith("//"))
            return false;
        Uri parsed;
        return Uri.TryCreate(url, UriKind.Relative, out parsed);
    }

    private void SendStudentsInfo(string Email)
    {
        bool res = false;
        string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(ConnStr);
        SqlCommand comm = new SqlCommand("SelectStudentByEmail", conn);
        comm.CommandType = CommandType.StoredProcedure;
        comm.Parameters.AddWithValue("@EMail", Email);

        conn.Open();
        SqlDataReader dr = comm.ExecuteReader();
        // Only the first matching row is used. If no row matches, the same not-found message is
        // shown as when sending fails.
        if (dr.Read())
        {
            string Body = "<div style=\"direction:rtl; font-family:Tahoma;\">با سلام و احترام<br />" + StudentName + " محترم " + dr["FName"].ToString() + " " + dr["LName"].ToString() + " اطلاعات کاربری و رمز شما:<br />" + "<ul><li>کد ملی: " + dr["NCode"].ToString() + "</li>" + "<li>رمز ورود: " + dr["Password"].ToString() + "</li></ul>" + "<br /> با تشکر<br /><a href=\"" + WebSite + "\" target=\"_blank\" style=\"text-decoration : none;\">" + CenterName + "</div>";

            // The subject joins the center name with today's date, formatted by
            // DateTimeFunctions.PersianDate.
            res = msg.SendHtmlMessage(Email, CenterName + " - اطلاعات ورود شما" + " - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), Body, false);

            // res is false when SendHtmlMessage reports failure. That case shows the same
            // not-found text as a missing row.
            if (res)
            {
                Errdiv2.Attributes["class"] = "errorHandler alert alert-success";
                lblMessage.Text = "رمز به پست الکترونیک شما ارسال شد";
            }
            else
            {
                Errdiv2.Attributes["class"] = "errorHandler alert alert-danger";
                lblMessage.Text = StudentName + " با این پست الکترونیکی یافت نشد";
            }
        }
        else
        {
            Errdiv2.Attributes["class"] = "errorHandler alert alert-danger";
            lblMessage.Text = StudentName + " با این پست الکترونیکی یافت نشد";
        }
        lblMessage.Visible = true;
        // Closes the reader before the connection it was reading from.
        dr.Close();
        conn.Close();
    }
}
