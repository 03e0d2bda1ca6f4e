public partial class CheckCertificate
{
    protected global::System.Web.UI.HtmlControls.HtmlLink skin_color;
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::System.Web.UI.HtmlControls.HtmlImage centerLogo;
    protected global::System.Web.UI.WebControls.TextBox txtCertificate;
    protected global::System.Web.UI.WebControls.TextBox txtCaptcha;
    protected global::MSCaptcha.CaptchaControl Captcha1;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton1;
    protected global::System.Web.UI.WebControls.Button btnFindCert;
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
    protected global::System.Web.UI.WebControls.Literal lblMessage;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
