/*
 * Master page that, on the first load of a request, fills header labels from app settings and the
 * session and hides each control whose ID is returned by usr.UserAccessPermission for the
 * session's LevelID; its sign-out handler clears session keys and redirects to the login page.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;

public partial class Admin_MasterPage : System.Web.UI.MasterPage
{
    private Students std = new Students();
    private users usr = new users();
    private const string AntiXsrfTokenKey = "__AntiXsrfToken";
    private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";

    public string CenterName = "";
    public string StudentName = "";
    public string Brand = "شرکت نمونه - سامانه جامع مدیریت آموزشگاه شاهوار <a href=\"http://www.vendor.example\" target=\"_blank\">SolmedexIMS</a>";

    protected void Page_Load(object sender, EventArgs e)
    {
       // These run before the IsPostBack return, so CenterName and StudentName are set on
       // postbacks too.
       CenterName = System.Web.Configuration.WebConfigurationManager.AppSettings["CenterName"];
       StudentName = System.Web.Configuration.WebConfigurationManager.AppSettings["StudentName"];       
        if (IsPostBack)
            return;
        // Convert.ToInt32 turns a missing LevelID (null) into 0, so level 0 is queried.
        int level = Convert.ToInt32(Session["LevelID"]);
        ArrayList list =  usr.UserAccessPermission(level);
        for (int i = 0; i < list.Count; i++)
        {
            // IDs with no matching control are skipped.
            if (FindControl(list[i].ToString()) != null)
                FindControl(list[i].ToString()).Visible = false;

        }


        lblSchoolName.Text = CenterName;
        if (Session["username"] != null)
        {
            lblStudent.Text = Session["username"].ToString();
        }

        else
        {
            lblStudent.Text = "User!";
        }

    }
   
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        // The signed-in administrator is Session["username"]: clearing it signs out.
        Session["username"] = null;
        // SchoolID is cleared alongside username before leaving.
        Session["SchoolID"] = null;
        Response.Redirect("~/Login.aspx");
    }
}
