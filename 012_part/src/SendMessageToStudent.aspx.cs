/*
 * Guards a student-messaging admin page on each load: a session without a username gets a red
 * notice, a level refused access to page 303 gets a notice and an emptied panel, and otherwise the
 * query's schoolid is kept in ViewState.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Security.Cryptography;

public partial class Admin_SendMessageToStudent : System.Web.UI.Page
{
    protected string SchoolID;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }
        users usr = new users();
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 303))
        {
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");
            // Emptying the panel hides the page's content so only the notice shows.
            pnlAll.InnerHtml = "";
            return;
        }

        // Runs on every load that passes both checks, postbacks included, so later handlers can
        // read the value from ViewState.
        ViewState["SchoolID"] = Request.QueryString["schoolid"];
    }
}
