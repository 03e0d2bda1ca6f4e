/*
 * Guards an admin page by sending visitors without a session username to login, and sending
 * logged-in users whose level fails the access check for page 303 to the access-denied page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Admin_SendAlert : System.Web.UI.Page
{
    users usr = new users();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        // If LevelID is missing while username is set, this line throws.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // The numeric level from the session and the fixed page number 303 decide access, and a
        // false result redirects before anything else runs.
        if (!usr.UserAccessPage(LevelID, 303))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
    }
}
