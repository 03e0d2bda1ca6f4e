using System;
using System.Collections;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Guest_Guest : System.Web.UI.MasterPage
{
    Students std = new Students();
    public string CenterName = "";
    public string StudentName = "";
    public string WebSite = "";
    public string Brand = "نوآوران فناوری - سامانه جامع مدیریت آموزشگاه آرمان <a href=\"http://www.ArmanIMS.example\" target=\"_blank\">ArmanIMS.example</a>";

    users usr = new users();

    /// <summary>
    /// Built in Page_Load from the school's stored logo path, then assigned to Logo.ImageUrl.
    /// </summary>
    string LogoPath;

    protected void Page_Load(object sender, EventArgs e)
    {

        // The three checks run in this order so that each cookie lookup happens only after the
        // previous one succeeded; a missing cookie, a missing SchoolID or an empty SchoolID all
        // redirect.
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

        // Stored on every request, postbacks included, because it is saved before the postback
        // return below.
        ViewState["SchoolID"] = Request.Cookies["Guest"]["SchoolID"].ToString();

        if (IsPostBack)
            return;

        // Guid.Parse throws if the cookie value is not a valid GUID.
        Guid SchoolID = Guid.Parse(ViewState["SchoolID"].ToString());

        ArrayList aL = usr.GuestAccessPermission(SchoolID);

        // Each returned entry is used as a control ID on this master page; matching controls are
        // hidden and IDs with no match are skipped.
        for (int i = 0; i < aL.Count; i++)
        {
            if (this.FindControl(aL[i].ToString()) != null)
            {
                this.FindControl(aL[i].ToString()).Visible = false;
            }

        }

        WebSite = System.Web.Configuration.WebConfigurationManager.AppSettings["WebSite"];
        ViewState["WebSite"] = WebSite;
    
        lblSchoolName.Text = std.GetSchoolName(SchoolID);
        LogoPath = std.GetSchoolLogo(SchoolID);

        // Example: "uploads/a.png" becomes "../uploads/a.png", the default "img/logo.png" becomes
        // "../Students/img/logo.png", and an empty path stays empty.
        if (LogoPath != "img/logo.png" && LogoPath != "")
        {
            LogoPath = "../" + LogoPath;

        }

        if (LogoPath== "img/logo.png" )
        {
            LogoPath = "../Students/" + LogoPath;
        }

        Logo.ImageUrl =LogoPath;

        lblStudent.Text = "میهمان گرامی";
    }
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        Response.Redirect("~/Default.aspx?q=Logout");
    }
}
