public partial class Guest_RegisterExamSession
{
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::MSCaptcha.CaptchaControl Captcha1;
    protected global::System.Web.UI.WebControls.TextBox txtCaptcha;
    protected global::System.Web.UI.WebControls.TextBox txtNCode;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.TextBox txtFName;
    protected global::System.Web.UI.WebControls.TextBox txtLname;
    protected global::System.Web.UI.WebControls.TextBox txtTel;
    protected global::System.Web.UI.WebControls.TextBox txtMobile;
}
