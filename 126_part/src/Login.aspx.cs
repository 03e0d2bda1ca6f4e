/*
 * Runs the reseller login page. Page_Load reads the return address "req" from the query string on
 * every request, and on a "Logout" request it clears the session keys and lowers the
 * application-wide online-user counter. The login click checks the credentials through Reseller,
 * either by email or by national code, and marks the session. It then raises the counter and
 * redirects to req only when IsLocalUrl accepts it. The send-password click looks up the customer
 * by email and mails the stored login details.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Security;
using System.Security.Principal;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Expressions;

public partial class Reseller_Login : System.Web.UI.Page
{
    /// <summary>
    /// Page fields are rebuilt on each request, so req must be refilled on postbacks too, or the
    /// login click would never see the return address.
    /// </summary>
    public string req = string.Empty;
    Reseller reseller = new Reseller();
    public string CenterName = "";
    public string StudentName = "";
    public string WebSite = "";
    public string Brand = "سامانه جامع شاهوار- <a href=\"http://www.SolmedexIMS.example\" class=\"register\" target=\"_blank\">SolmedexIMS.example </a>";
    SendMessage msg = new SendMessage();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            // Page_Load runs before the button handlers, so req is ready for btnStdLogin_Click;
            // returning here keeps a postback from repeating the logout.
            req = Request.QueryString["req"] ?? "";
            return;
        }

        req = "";

        if (!string.IsNullOrEmpty(Request.QueryString["req"]))
            req = Request.QueryString["req"];       

        if (req == "Logout")
        {
            Session["Customer_ID"] = null;
            Session["ok"] = "no";
            Session["SchoolID"] = null;
            // The counter is created only by a successful login, so it is checked for null before
            // being lowered.
            if (Application["online_users"] != null)
                Application["online_users"] = (int)Application["online_users"] - 1;
        }

        CenterName = WebConfigurationManager.AppSettings["CenterName"];
        WebSite = WebConfigurationManager.AppSettings["WebSite"];
        ViewState["WebSite"] = WebSite;
    }
    protected void btnStdLogin_Click(object sender, EventArgs e)
    {
        bool CheckPassword = false;

        string p = "";

        try
        {
            if (txtNCode.Value.IndexOf("@") > 0)//چک می کند که با ایمیل وارد شده یا کد ملی
                CheckPassword = reseller.verifyPasswordByEmail(txtNCode.Value.Trim(), txtPassword.Value);
            else
                CheckPassword = reseller.verifyPassword(txtNCode.Value.Trim(), txtPassword.Value);

            if (CheckPassword) //ورود موفق
            {
                Session["ok"] = "yes";

                if (Application["online_users"] == null)
                    Application["online_users"] = 0;

                Application["online_users"] = (int)Application["online_users"] + 1;

                if (req == null || req == string.Empty || req == "Logout" || !IsLocalUrl(req)) 
                {
                    // p keeps the mapped path so that the error text in the catch below can show
                    // it.
                    p = Server.MapPath("~/Reseller/Default.aspx");
                    Response.Redirect("~/Reseller/Default.aspx", false);
                }
                else Response.Redirect(req);
            }
            else
            {
                ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
                StdFailureText.Text = "ورود ناموفق! لطفا مجدد سعی نمائید";
            }
        }
        catch (Exception e1)
        {
            ErrDiv.Attributes["class"] = "errorHandler alert alert-danger";
            StdFailureText.Text  = "خطا! " + e1.Message  + " " + p;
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
        SendInfo(txtEmail.Value);
    }
    private void SendInfo(string Email)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand command;
        SqlDataReader dr;

        string MyCommand = "Select * From Grp_Customer Where Customer_Email=@Customer_Email";
        command = new SqlCommand(MyCommand, conn);
        // The email is passed as a parameter; only the first matching row is read below.
        command.Parameters.AddWithValue("@Customer_Email", Email);

        conn.Open();
        dr = command.ExecuteReader();

        if (dr.Read())
        {
            // The HTML mail body is right-to-left and carries the customer's name, username and
            // stored password.
            string MsgV1 = "<div style=\"direction:rtl; font-family:Tahoma;\">" +
                                "با سلام و احترام<br />" +
                                "نمایندگی محترم " + dr["Customer_Name"].ToString() + " اطلاعات کاربری و رمز شما:<br />" +
                                "<ul>" +
                                "<li>نام کاربری: " + dr["Customer_Username"].ToString() + "</li>"+
                                "<li>رمز ورود: " + dr["Customer_Password"].ToString() + "</li>" +
                                "</ul><br />" +
                                " با تشکر<br /><a href=\"" + WebSite + "\"" + " target=\"_blank\" style=\"text-decoration : none;\">" + CenterName + "</div>";

            msg.SendHtmlMessage(Email , CenterName + " - اطلاعات ورود شما - " + DateTimeFunctions.PersianDate( DateTime.Now.Date) , MsgV1, false);

            Errdiv2.Attributes["class"] = "errorHandler alert alert-success";
            lblMessage.Text = "رمز به پست الکترونیک شما ارسال شد";
        }
        else
        {
            Errdiv2.Attributes["class"] = "errorHandler alert alert-danger";
            lblMessage.Text = StudentName + " با این پست الکترونیکی یافت نشد";
        }
        
        // The label is shown for both the found and the not-found outcomes.
        lblMessage.Visible = true;

        dr.Close();
        conn.Close();
    }
}
