/*
 * Gates the page on the session: with no user name it writes a re-login notice and stops;
 * otherwise it passes the session level and 305 to users.UserAccessPage and then either blanks
 * pnlAll or stores the school id.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Admin_SendMessageToTeachers : System.Web.UI.Page
{
    protected HtmlGenericControl pnlAll;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }
        users usr = new users();
        // Requires LevelID to be set and numeric whenever username is, or this line throws.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        bool RegPower = usr.UserAccessPage(LevelID, 305);
        if (RegPower == false)
        {
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");
            // Emptying the panel's markup leaves only the notice on the page.
            pnlAll.InnerHtml = "";
        }
        else
        {

            // ViewState keeps the value across postbacks; it is null when the query string has no
            // schoolid.
            ViewState["SchoolID"] = Request.QueryString["schoolid"];
        }
    }
}
