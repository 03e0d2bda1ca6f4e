/*
 * Master page for reseller pages: on each load it looks up the signed-in reseller's full name from
 * Session["Customer_ID"] for display, and its sign-out handler clears the session keys and
 * redirects to the login page.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class Reseller_MasterPage : System.Web.UI.MasterPage
{
    private const string AntiXsrfTokenKey = "__AntiXsrfToken";
    private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";

    public string CenterName = "";
    public string StudentName = "";
    public string Brand = "شرکت نمونه - سامانه جامع مدیریت آموزشگاه <a href=\"http://www.vendor.example\" target=\"_blank\">SampleIMS</a>";
    private Students std;
    private Reseller reseller;
    private users usr;

    public Reseller_MasterPage()
    {
        std = new Students();
        reseller = new Reseller();
        usr = new users();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, so CenterName is always filled for the
        // markup; Convert.ToInt32 turns a missing session value into 0.
        CenterName = reseller.GetFullName(Convert.ToInt32(Session["Customer_ID"]));
        StudentName = WebConfigurationManager.AppSettings["StudentName"];
        // The label is filled only on the first load of the page, not on postbacks.
        if (IsPostBack)
            return;
        lblSchoolName.Text = CenterName;
    }


    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        // The signed-in reseller is Session["Customer_ID"]: clearing it signs out.
        Session["Customer_ID"] = null;
        // Clearing SchoolID as well leaves no school selection in the session after sign-out.
        Session["SchoolID"] = null;
        // Response.Redirect with its default endResponse ends this response and sends the browser
        // to the reseller login page.
        Response.Redirect("~/Reseller/Login.aspx");
    }  
}
