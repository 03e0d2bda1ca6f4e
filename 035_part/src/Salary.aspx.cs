/*
 * Guards a teacher page: each load sends visitors lacking a teacher code or school ID in session
 * to login, then denies entry when the school's access check fails.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Teachers_Salary : System.Web.UI.Page
{
    Teachers tchr = new Teachers();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            // Keeps the SchoolID parse below from running on a missing session value.
            return;
        }

        Guid sid = new Guid(Session["SchoolID"].ToString());
        if (!tchr.TeacherAccessPage(sid, 5))
        {
            Response.Redirect("~/Teachers/AccessDenied.aspx");
        }
    }
}
