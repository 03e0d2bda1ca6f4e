/*
 * Serves the landing page. On the first request it copies display settings from appSettings into
 * ViewState, fills the branch drop-down and loads the terms text for the first branch. A ?q=Logout
 * request also clears the session keys and takes one user off the application-wide online counter.
 * Postbacks skip all of that, so the ViewState values and the list bound on the first render carry
 * the page from then on. The two guest buttons write a one-day "Guest" cookie for the chosen
 * branch and redirect to the guest area. The contact form checks a captcha before storing the
 * message through a stored procedure.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class _Default : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Holds the q query-string value for this request; it is reset to empty on each first load and
    /// set only when q is present and non-empty.
    /// </summary>
    public string req = string.Empty;
    /// <summary>
    /// One instance per page request, used to list the branches and to look up a branch's SchlCode
    /// for the guest cookie.
    /// </summary>
    Students std = new Students();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Postbacks return at once so the button handlers read the branch the user picked; binding
        // ddlSchool again here would reset SelectedValue to the first item before the click
        // handlers run.
        if (IsPostBack == true)
        {

            return;
        }
        // Placeholder terms text, replaced further down by GetSchoolTerms when at least one branch
        // is listed.
        ViewState["TermsCondition"] = "...";
        GetAboutUs();

        // These keys are set to empty first so they exist even if the try block below throws
        // before the configuration reads.
        ViewState["CenterName"] = "";
        ViewState["StudentName"] = "";
        ViewState["CenterAddress"] = "";
        ViewState["CenterPhones"] = "";
        ViewState["CenterLogo"] = "";
        ViewState["WebSite"] = "";
        ViewState["UserTitle"] = "";
        ViewState["GuestText"] = "";
        ViewState["Version"] = WebConfigurationManager.AppSettings["Version"];
        // Reseller falls back to "0" when the setting is missing, while Version is stored as read
        // and can be null.
        if (WebConfigurationManager.AppSettings["Reseller"] != null)
        {
            ViewState["Reseller"] = WebConfigurationManager.AppSettings["Reseller"];
        }
        else
        {
            ViewState["Reseller"] = "0";
        }

        req = "";
        if (Request.QueryString["q"] != null && Request.QueryString["q"] != "")
        {
            req = Request.QueryString["q"];
        }

        // Logout expires the Guest cookie by sending a copy dated yesterday, which the browser
        // then drops, and clears the session keys. The online_users counter is unboxed as int, so
        // it must already hold an int when this runs.
        if (req == "Logout")
        {
            if (Request.Cookies["Guest"] != null)
            {
                HttpCookie mycookie = new HttpCookie("Guest");
                mycookie.Expires = DateTime.Now.AddDays(-1d);
                Response.Cookies.Add(mycookie);
            }
            Session["Admin"] = null;
            Session["ok"] = "no";
            Session["SchoolID"] = null;
            Application["online_users"] = (int)Application["online_users"] - 1;
            Session["username"] = null;
            Session["ClassCode"] = null;
        }
        try
        {
            // Binding, the terms lookup and the config reads share one try, so any exception
            // writes its message to the response and skips the remaining steps, leaving the empty
            // defaults above.
            ddlSchool.DataSource = std.GetSchoolsList();
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataBind();
            if (ddlSchool.Items.Count > 0)
            {
                // The terms shown are those of the first listed branch; Guid.Parse throws on a
                // value that is not a GUID, and that lands in the catch below.
                Guid SchoolIDX = Guid.Parse(ddlSchool.Items[0].Value);
                GetSchoolTerms(SchoolIDX);
            }
            ViewState["CenterName"] = WebConfigurationManager.AppSettings["CenterName"];
            ViewState["StudentName"] = WebConfigurationManager.AppSettings["StudentName"];
            ViewState["CenterAddress"] = WebConfigurationManager.AppSettings["CenterAddress"];
            ViewState["CenterPhones"] = WebConfigurationManager.AppSettings["CenterPhones"];
            ViewState["CenterLogo"] = WebConfigurationManager.AppSettings["CenterLogo"];
            ViewState["WebSite"] = WebConfigurationManager.AppSettings["WebSite"];
            ViewState["UserTitle"] = WebConfigurationManager.AppSettings["UserTitle"];
            ViewState["GuestText"] = WebConfigurationManager.AppSettings["GuestText"];
            string guestActive = WebConfigurationManager.AppSettings["GuestActive"];
            // Only the exact value "0" hides the guest panel; a missing or other value leaves it
            // visible.
            if (guestActive == "0")
                GuestPanel.Visible = false;

            // The logo is shown only when a non-empty path is configured; otherwise centerLogo
            // keeps its markup visibility.
            if (ViewState["CenterLogo"] != null && ViewState["CenterLogo"].ToString() != "")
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

    /// <summary>
    /// Takes TermsText from the first row of SelectSchoolTerms for the branch, or the placeholder
    /// when no row comes back. Errors are written to the response, and the finally block closes the
    /// connection on every path.
    /// </summary>
    protected void GetSchoolTerms(Guid SchoolID)
    {
        string strConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection Conn = new SqlConnection(strConnectionString);
        try
        {
            SqlCommand cmd2 = new SqlCommand("SelectSchoolTerms", Conn);
            cmd2.CommandType = System.Data.CommandType.StoredProcedure;
            cmd2.Parameters.AddWithValue("@SchoolID", SchoolID);

            Conn.Open();
            SqlDataReader dr = cmd2.ExecuteReader();
            if (dr.Read() == true)
            {
                ViewState["TermsCondition"] = dr["TermsText"].ToString();
            }
            else
            {
                ViewState["TermsCondition"] = "...";
            }
            dr.Close();
        }
        catch (SqlException ex)
        {
            Response.Write(ex.Message);
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            Conn.Close();
        }
    }

    /// <summary>
    /// Writes a Guest cookie valid for one day, with the selected branch, empty identity fields and
    /// zeroed payment fields, then redirects. A DropDownList selects its first item by default, so
    /// SelectedIndex is -1 only when the list is empty.
    /// </summary>
    protected void btnGuest_Click(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            HttpCookie myCookies = new HttpCookie("Guest");

            myCookies["NCode"] = "";
            myCookies["SchoolID"] = ddlSchool.SelectedValue;
            myCookies["ok"] = "yes";
            myCookies["StdCode"] = "";
            myCookies["SchlCode"] = std.GetSchlCodeBySchoolID(SchoolID);
            myCookies["RegCode"] = "0";
            myCookies["Amount"] = "0";
            myCookies["PayOrderId"] = "0";
            myCookies["DueID"] = "0";
            myCookies["WebID"] = "";
            myCookies["Sx"] = "0";
            myCookies.Expires = DateTime.Now.AddDays(1d);
            Response.Cookies.Add(myCookies);
            // Redirect ends the response, so nothing after it runs in this request.
            Response.Redirect("~/Guest/Default.aspx");

        }
        else
            lblmessage.Text = "لطفا شعبه را انتخاب نمائید";
    }
    /// <summary>
    /// Binds ddlSchool straight from a data reader, showing Unit and SchoolName joined by a hyphen.
    /// DataBind reads the reader fully before it is closed, and any error is swallowed, leaving the
    /// list as it was.
    /// </summary>
    public void GetSchoolsList()
    {
        string strse = "Select SchoolID, Unit + '-' +SchoolName as SchoolName ,Logo From Schools";
        string cn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(cn);
        SqlCommand cmd = new SqlCommand(strse, conn);
        cmd.CommandType = System.Data.CommandType.Text;
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            ddlSchool.DataSource = dr;
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataBind();
            dr.Close();
        }
        catch
        {

        }
        finally
        {
            conn.Close();
        }
    }
    protected void btnSendContact_Click(object sender, EventArgs e)
    {
        // ValidateCaptcha must run before UserValidated is read, because that property reports the
        // result of this call.
        Captcha1.ValidateCaptcha(txtCaptcha.Text.Trim());
        if (Captcha1.UserValidated == true)
        {
            string strConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection Conn = new SqlConnection(strConnectionString);
            SqlCommand cmd = new SqlCommand("insertContact", Conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Name", txtName.Text);
            cmd.Parameters.AddWithValue("@Email", txtEmail.Text);
            cmd.Parameters.AddWithValue("@Phone", txtPhone.Text);
            cmd.Parameters.AddWithValue("@Title", txtTitle.Text);
            cmd.Parameters.AddWithValue("@Body", txtBody.Text);
            // Only the date part is stored, so every message sent on the same day gets the same
            // MessageDate.
            cmd.Parameters.AddWithValue("@MessageDate", DateTime.Now.Date);
            try
            {
                Conn.Open();
                // ExecuteNonQuery returns the number of affected rows. Zero, or -1 when the
                // procedure sets NOCOUNT ON, is treated as failure.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    lblmessage2.Text = "پیام شما با موفقیت ثبت شد";
                    lblmessage2.Visible = true;
                    lblmessage2.ForeColor = System.Drawing.Color.Green;
                    txtName.Text = "";
                    txtEmail.Text = "";
                    txtPhone.Text = "";
                    txtTitle.Text = "";
                    txtBody.Text = "";
                    txtCaptcha.Text = "";
                }
                else
                {
                    lblmessage2.Text = "متاسفانه پیام شما ثبت نشد";
                    lblmessage2.Visible = true;
                    lblmessage2.ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (Exception ex)
            {
                lblmessage2.Text = "متاسفانه پیام شما ثبت نشد: " + ex.Message;
                lblmessage2.Visible = true;
                lblmessage2.ForeColor = System.Drawing.Color.Red;
            }
            finally
            {
                Conn.Close();
            }

        }
        else
        {
            lblmessage2.ForeColor = System.Drawing.Color.Red;
            lblmessage2.Text = "متن تصویر اشتباه است";
            lblmessage2.Visible = true;
            // A wrong captcha clears only the captcha box, so the user retypes it while the other
            // fields keep their text.
            txtCaptcha.Text = "";
        }
    }
    /// <summary>
    /// AboutUs is set to empty first so it stays defined when the read fails. It then takes
    /// TermsText from the first row of GetAboutUs, and exceptions are swallowed.
    /// </summary>
    public void GetAboutUs()
    {
        ViewState["AboutUs"] = "";
        string strse = "GetAboutUs";
        string cn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(cn);
        SqlCommand cmd = new SqlCommand(strse, conn);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                ViewState["AboutUs"] = dr["TermsText"].ToString();
            }
            dr.Close();
        }
        catch
        {

        }
        finally
        {
            conn.Close();
        }
    }

    public string CenterName = "";
    public string StudentName = "";

    public string Brand = "سامانه جامع آموزشی- <a href=\"http://www.portal.example\" class=\"register\" target=\"_blank\">portal.example </a>";
    /// <summary>
    /// Builds the same cookie and redirect as btnGuest_Click, so any change to the guest cookie's
    /// fields has to be made in both handlers to keep them matching.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            HttpCookie myCookies = new HttpCookie("Guest");

            myCookies["NCode"] = "";
            myCookies["SchoolID"] = ddlSchool.SelectedValue;
            myCookies["ok"] = "yes";
            myCookies["StdCode"] = "";
            myCookies["SchlCode"] = std.GetSchlCodeBySchoolID(SchoolID);
            myCookies["RegCode"] = "0";
            myCookies["Amount"] = "0";
            myCookies["PayOrderId"] = "0";
            myCookies["DueID"] = "0";
            myCookies["WebID"] = "";
            myCookies["Sx"] = "0";
            myCookies.Expires = DateTime.Now.AddDays(1d);
            Response.Cookies.Add(myCookies);
            Response.Redirect("~/Guest/Default.aspx");

        }
        else
            lblmessage.Text = "لطفا شعبه را انتخاب نمائید";
    }
}
