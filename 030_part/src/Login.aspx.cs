/*
 * Handles teacher sign-in and emails forgotten sign-in details for a school picked from a list. On
 * first load, Page_Load reads the optional req query value. A "Logout" value clears the session
 * and decrements an application-wide online counter. It then loads display settings and fills both
 * school drop-downs. On postback it only restores req, so the login handler can redirect back to
 * it. The login handler checks the credentials against the selected school, marks the session,
 * increments the counter and redirects; the send-password handler looks the teacher up by email
 * and mails the details.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Teachers_Login : System.Web.UI.Page
{
    /// <summary>
    /// The return address taken from the query string; page fields are rebuilt on every request,
    /// which is why Page_Load assigns it in both branches.
    /// </summary>
    public string req = string.Empty;
    Students std = new Students();
    Teachers tchr = new Teachers();
    public string CenterName = "";
    public string StudentName = "";
    public string WebSite = "";
    public String Brand = "سامانه جامع شاهوار- <a href=\"http://www.SolmedexIMS.example\" class=\"register\" target=\"_blank\">SolmedexIMS.example </a>";
    SendMessage msg = new SendMessage();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            // The early return skips reading settings and rebinding the schools, so on postback
            // the drop-downs keep their items only through control state.
            req = Request.QueryString["req"] ?? "";
            return;
        }
        req = "";
        if (Request.QueryString["req"] != null && Request.QueryString["req"] != "") req = Request.QueryString["req"];
        if (req == "Logout")
        {
            Session["TeacherCode"] = null;
            Session["ok"] = "no";
            Session["SchoolID"] = null;
            // Application state is shared by all sessions; the counter is created on the first
            // successful login.
            if (Application["online_users"] != null)
                Application["online_users"] = (int)(Application["online_users"]) - 1;
        }

        CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
        StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];
        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];
        ViewState["WebSite"] = WebSite;
        
        // An exception from either school-list load is swallowed, and the page still renders with
        // whatever was bound before it.
        try
        {
            ddlSchool.DataSource = std.GetSchoolsList();
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataBind();

            ddlSchool2.DataSource = std.GetSchoolsList();
            ddlSchool2.DataTextField = "SchoolName";
            ddlSchool2.DataValueField = "SchoolID";
            ddlSchool2.DataBind();
        }
        catch
        {
        }
        
    }
    protected void btnStdLogin_Click(object sender, EventArgs e)
    {
        bool isValid = false;
        // SelectedValue must parse as a Guid; this line is outside the try, so an empty or
        // malformed value throws here.
        System.Guid guid = new System.Guid(ddlSchool.SelectedValue);
        string defaultPagePath = "";
        try
        {
            if (txtNCode.Value.IndexOf("@") > 0)
            {
                isValid = tchr.verifyTeacherPasswordByEmail(txtNCode.Value.Trim(), txtPassword.Value, guid);
            }
            else
            {
                isValid = tchr.verifyTeacherPassword(txtNCode.Value.Trim(), txtPassword.Value, guid);
            }


            if (isValid == true)
            {
                Session["TeacherCode"] = txtNCode.Value.Trim();
                Session["ok"] = "yes";

                if (Application["online_users"] == null) Application["online_users"] = 0;
                Application["online_users"] = (int)(Application["online_users"]) + 1;

                // Only a non-empty, non-Logout local address in req is followed, so the logout
                // link never sends a user back to logout; anything else goes to the teachers'
                // default page.
                if (req == null || req == string.Empty || req == "Logout" || !IsLocalUrl(req))
                {
                    // Passing false does not end the response, and defaultPagePath is only used in
                    // the error text below.
                    defaultPagePath = Server.MapPath("~/Teachers/Default.aspx"); Response.Redirect("~/Teachers/Default.aspx",false);
                }
                else
                    Response.Redirect(req);
            }
            else
            {
                ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
                StdFailureText.Text = "ورود ناموفق! لطفا مجدد سعی نمائید";
            }
        }
        catch (Exception ex)
        {
            ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
            StdFailureText.Text = "خطا! " + ex.Message + " " + defaultPagePath;
        }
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
        if (url.StartsWith("//"))
            return false;
        Uri parsed;
        return Uri.TryCreate(url, UriKind.Relative, out parsed);
    }
    protected void btnSendPass_Click(object sender, EventArgs e)
    {
        // The same Guid rule applies: an unparsable school value throws before any lookup.
        System.Guid guid = new System.Guid(ddlSchool2.SelectedValue);
        SendTeacherInfo(txtEmail.Value, guid);
    }
    void SendTeacherInfo(string Email, Guid SchoolID)
    {
        // The teacher is looked up by email and school through a stored procedure.
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("SelectTeacherByEmail", con);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EMail", Email);
        cmd.Parameters.AddWithValue("@SchoolID", SchoolID);

        con.Open();
        SqlDataReader rd = cmd.ExecuteReader();
        // Only the first matching row is read, and the mail body is built from its name, code and
        // password columns.
        if (rd.Read())
        {
            string BodyContent = "<div style=\"direction:rtl; font-family:Tahoma;\">" +
            "با سلام و احترام<br />" +
            "استاد محترم " + rd["TeacherFName"].ToString() + " " + rd["TeacherLName"].ToString() + " اطلاعات کاربری و رمز شما:" +
            "<br /><ul><li>کد پرسنلی: " + rd["TeacherCode"].ToString() + "</li>" +
            "<li>رمز ورود: " + rd["Password"].ToString() + "</li></ul>" +
            "<br /> با تشکر<br />" +
            "<a href=\"" + WebSite + "\" target=\"_blank\" style=\"text-decoration : none;\">" + CenterName + "</div>";
            // The subject joins the center name with the text DateTimeFunctions.PersianDate
            // returns for today.
            msg.SendHtmlMessage(Email, CenterName + " - اطلاعات ورود شما - " + DateTimeFunctions.PersianDate(DateTime.Now.Date), BodyContent, false);
            Errdiv2.Attributes["class"] = "errorHandler alert alert-success";
            lblMessage.Text = "رمز به پست الکترونیک شما ارسال شد";
        }
        else
        {
            Errdiv2.Attributes["class"] = "errorHandler alert alert-danger";
            lblMessage.Text = StudentName + " با این پست الکترونیکی یافت نشد";
        }
        // The label is shown for both outcomes; the reader and connection are closed only when no
        // exception occurred above.
        lblMessage.Visible = true;
        rd.Close();
        con.Close();
    }
}
