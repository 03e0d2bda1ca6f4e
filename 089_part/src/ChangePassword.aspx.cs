/*
 * Handles a reseller's password-change form. Page_Load redirects every request: to the login page
 * when the session has no Customer_ID, and to the access-denied page otherwise. The button handler
 * checks that the new password matches its confirmation. It then passes the session's customer id
 * and both passwords to the Reseller object and shows the outcome in a green or red label.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;



public partial class Reseller_ChangePassword : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    Reseller reseller = new Reseller();



    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Customer_ID"] == null)
            Response.Redirect("~/Reseller/Login.aspx");
        else
            Response.Redirect("~/Reseller/AccessDenied.aspx");
    }


    protected void btnReg_Click(object sender, EventArgs e)
    {
        // A mismatch is reported here, so ChangePassword is only called once the new password is
        // confirmed.
        if (this.ConfirmNewPassword.Text != this.NewPassword.Text)
        {
            this.lblMessage.Text = "رمز جدید و تکرار آن با هم برابر نیستند.";
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            this.lblMessage.Visible = true;
        }
        else
        {
            // Convert.ToInt32 turns a null session value into 0; the bool that comes back chooses
            // the success or error message.
            if (reseller.ChangePassword(Convert.ToInt32(Session["Customer_ID"]), this.CurrentPassword.Text, this.NewPassword.Text))
            {
                this.lblMessage.Text = "رمز شما با موفقیت تغییر یافت";
                this.lblMessage.ForeColor = System.Drawing.Color.Green;
                this.lblMessage.Visible = true;
            }
            else
            {
                this.lblMessage.Text = "خطایی در تغییر رمز رخ داده است.";
                this.lblMessage.ForeColor = System.Drawing.Color.Red;
                this.lblMessage.Visible = true;
            }
        }
    }
}
