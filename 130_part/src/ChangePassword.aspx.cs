/*
 * Page where a signed-in teacher changes their password. Page_Load sends visitors without both
 * session keys to login, and those failing TeacherAccessPage for the school to AccessDenied.
 * Button3_Click checks that the two entries match, calls ChangeTeacherPass, and reports the
 * outcome through Literal1 or FailureText.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Teachers_ChangePassword : System.Web.UI.Page
{
    private Teachers tchr = new Teachers();
    protected void Page_Load(object sender, EventArgs e)
    {

        // The Req query value tells the login page which page asked for the redirect.
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx?Req=~/Teachers/ChangePassword.aspx");
        }
        else
        {
            // new Guid throws FormatException if the stored SchoolID is not Guid-formatted.
            Guid _collID = new Guid(Session["SchoolID"].ToString());
            if (!tchr.TeacherAccessPage(_collID, 10))
            {
                Response.Redirect("~/Teachers/AccessDenied.aspx");
            }
            else
            {
                // Clearing only on first load keeps typed values across postbacks.
                if (!IsPostBack)
                {
                    this.TextBox1.Text = "";
                    this.TextBox2.Text = "";
                }
            }
        }
    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        bool result = false;
        Literal1.Text = "";
        FailureText.Text = "";
        // This is an exact, case-sensitive comparison; on mismatch ChangeTeacherPass is never
        // called.
        if (TextBox1.Text != TextBox2.Text)
        {
            FailureText.Text = "رمز و تکرار آن همخوانی ندارد";
            return;
        }
        try
        {
            result = tchr.ChangeTeacherPass(TextBox1.Text);
            if (result)
            {
                Literal1.Text = "تغییر رمز با موفقیت انجام شد";
            }
            else
            {
                FailureText.Text = "متاسفانه رمز تغییر نکرد";
            }
        }
        catch
        {
            FailureText.Text = "خطایی در تغییر رمز وجود دارد!";
        }
    }
}
