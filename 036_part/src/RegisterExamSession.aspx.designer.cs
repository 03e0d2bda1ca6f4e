public partial class Students_RegisterExamSession
{
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.TextBox txtCaptcha;
    protected global::MSCaptcha.CaptchaControl Captcha1;
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
