/*
 * Lets a signed-in student set a new password. Page_Load requires the StdCookie cookie to hold
 * nonempty NCode and SchoolID values, copies them into ViewState, and asks
 * Students.StudentAccessPage whether that school may open this page with the value 24. Failing
 * either check redirects to the login or access-denied page and stops. Button3_Click compares the
 * two text boxes and calls ChangeStudentPass, reporting the result through Literal1 or
 * FailureText.
 */
#region Using

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

#endregion

public class Students_ChangePassword : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected UpdateProgress UpdateProgress1;
    protected TextBox TextBox1;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected TextBox TextBox2;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected Button Button3;
    protected Literal FailureText;
    protected Literal Literal1;
    protected ValidationSummary ValidationSummary1;
    protected UpdatePanel UpdatePanel1;

    /// <summary>
    /// One Students instance per request, used by both the access check and the password change.
    /// </summary>
    Students std = new Students();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        // A cookie that exists but lacks either key also sends the student back to login.
        if (Request.Cookies["StdCookie"]["NCode"] == null ||
            Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" ||
            Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        // The cookie's SchoolID text is parsed into a Guid because StudentAccessPage takes a Guid.
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
        if (!std.StudentAccessPage(SchoolID, 24))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }
        // Boxes are cleared only on first load, so typed values survive postbacks.
        if (!IsPostBack)
        {
            TextBox1.Text = "";
            TextBox2.Text = "";
        }
    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        bool Bl = false;
        // Both message literals are reset first so only this click's outcome is shown.
        Literal1.Text = "";
        FailureText.Text = "";
        // On a mismatch the method returns before ChangeStudentPass is called.
        if (TextBox1.Text != TextBox2.Text)
        {
            FailureText.Text = "رمز و تکرار آن همخوانی ندارد";
            return;
        }
        try
        {
            Bl = std.ChangeStudentPass(TextBox1.Text);
            if (Bl == true)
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
            // Any exception from ChangeStudentPass is caught here and shown as a generic error
            // instead of failing the page.
            FailureText.Text = "خطایی در تغییر رمز وجود دارد!";
        }
    }
}
