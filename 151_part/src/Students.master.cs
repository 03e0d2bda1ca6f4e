/*
 * Runs the shared layout for student pages. Page_Init first sends the user to the login page when
 * the student cookie disagrees with the session, then sets up an anti-XSRF token kept in a cookie
 * and tied to the page's view state. It also hooks a PreLoad check that compares the token on
 * postbacks. Page_Load reads the cookie's NCode and SchoolID into view state, hides menu controls
 * for the school and fills the header. The logout button clears session and cookie.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.Security;
using System.Web.Configuration;

public partial class Students_MasterPage : System.Web.UI.MasterPage
{
    /// <summary>
    /// Key used for both the token cookie name and its view state entry; the second key holds the
    /// user name beside it.
    /// </summary>
    private const string AntiXsrfTokenKey = "__AntiXsrfToken";
    private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";
    private string LogoPath;
    private string _antiXsrfTokenValue;
    /// <summary>
    /// Data helper shared by Page_Load for permissions, logo and student name.
    /// </summary>
    Students std = new Students();
    public string CenterName = "";
    public string StudentName = "";
    public string Brand = "شرکت نمونه - سامانه جامع مدیریت آموزشگاه <a href=\"http://www.schoolims.example\" target=\"_blank\">schoolims.example</a>";

    protected void Page_Init(object sender, EventArgs e)
    {
        // The student is the one this session signed in, not whoever the cookie names (the content pages read the cookie before this Page_Load)
        HttpCookie stdCookie = Request.Cookies["StdCookie"];
        // Convert.ToString turns a missing session value into an empty string, so any non-empty
        // cookie value with no session fails this test.
        if (stdCookie != null && (stdCookie["NCode"] != Convert.ToString(Session["NCode"]) || stdCookie["SchoolID"] != Convert.ToString(Session["SchoolID"])))
        {
            Response.Redirect("~/Students/Login.aspx");
        }

        // The code below helps to protect against XSRF attacks
        var requestCookie = Request.Cookies[AntiXsrfTokenKey];
        Guid requestCookieGuidValue;
        // An existing cookie is reused only if it parses as a Guid; anything else gets a fresh
        // token below.
        if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
        {
            // Use the Anti-XSRF token from the cookie
            _antiXsrfTokenValue = requestCookie.Value;
            // Tying ViewStateUserKey to the token makes view state posted with another token fail
            // its check.
            Page.ViewStateUserKey = _antiXsrfTokenValue;
        }
        else
        {
            // Generate a new Anti-XSRF token and save to the cookie
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            Page.ViewStateUserKey = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            // The Secure flag is set only when forms authentication requires SSL and this request
            // came over HTTPS.
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                responseCookie.Secure = true;
            }
            Response.Cookies.Set(responseCookie);
        }

        // PreLoad runs after view state is restored, so the postback comparison sees the posted
        // values.
        Page.PreLoad += master_Page_PreLoad;
    }

    protected void master_Page_PreLoad(object sender, EventArgs e)
    {
        // A first request stores the token and user name; a postback must bring back both
        // unchanged.
        if (!IsPostBack)
        {
            // Set Anti-XSRF token
            ViewState[AntiXsrfTokenKey] = Page.ViewStateUserKey;
            ViewState[AntiXsrfUserNameKey] = Context.User.Identity.Name ?? String.Empty;
        }
        else
        {
            // Validate the Anti-XSRF token
            if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue
                || (string)ViewState[AntiXsrfUserNameKey] != ((Context.User.Identity.Name) ?? String.Empty))
            {
                throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
            }
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        if (Request.Cookies["StdCookie"] == null) { Response.Redirect("~/Students/Login.aspx"); }
        else
        {
            HttpCookie cookie = Request.Cookies["StdCookie"];

            if (cookie["NCode"] == null || cookie["SchoolID"] == null)
            {
                Response.Redirect("~/Students/Login.aspx");
            }
            else
            {
                // Response.Redirect(url) ends the response, so the lines after a redirect do not
                // run for a rejected cookie.
                if (cookie["NCode"].ToString() == "" || cookie["SchoolID"].ToString() == "") { Response.Redirect("~/Students/Login.aspx"); }

                ViewState["NCode"] = cookie["NCode"].ToString();
                ViewState["SchoolID"] = cookie["SchoolID"].ToString();
            }
        }
        // Postbacks stop here; header labels and hidden controls keep their state through view
        // state.
        if (IsPostBack) { return; }
        // A SchoolID that is not a valid Guid makes this constructor throw.
        Guid NSchoolID = new Guid(ViewState["SchoolID"].ToString());
        System.Collections.ArrayList arrayList = std.StudentAccessPermission(NSchoolID);
        for (int i = 0; i < arrayList.Count; i++)
        {
            // Each returned entry is treated as a control ID; IDs not found on the master are
            // skipped.
            if (this.FindControl(arrayList[i].ToString()) != null)
            { this.FindControl(arrayList[i].ToString()).Visible = false; }
        }
        CenterName = WebConfigurationManager.AppSettings["CenterName"];
        StudentName = WebConfigurationManager.AppSettings["StudentName"];
        lblSchoolName.Text = CenterName;
        LogoPath = std.GetSchoolLogo(NSchoolID);
        // A stored path such as "uploads/a.png" becomes "../uploads/a.png"; the default logo and
        // empty paths stay unchanged.
        if ((LogoPath != "img/logo.png") && (LogoPath != ""))
        { LogoPath = "../" + LogoPath; }
        Logo.ImageUrl = LogoPath;
        lblStudent.Text = std.GetStudentFullName(ViewState["NCode"].ToString());
    }

    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        Session["NCode"] = null;
        Session["SchoolID"] = null;
        if (Request.Cookies["StdCookie"] != null)
        {
            // A same-named cookie with blank values and an expiry in the past replaces the
            // browser's copy.
            HttpCookie cookie = new HttpCookie("StdCookie");
            cookie["NCode"] = "";
            cookie["SchoolID"] = "";
            cookie["ok"] = "";
            cookie["StdCode"] = "";
            cookie["SchlCode"] = "";
            cookie["RegCode"] = "";
            cookie["Amount"] = "";
            cookie["PayOrderId"] = "";
            cookie["DueID"] = "";
            cookie["WebID"] = "";
            cookie.Expires = DateTime.Now.AddDays(-1);
            Response.Cookies.Add(cookie);
        }
        Response.Redirect("~/Students/Login.aspx?req=Logout");
    }
}
