public partial class Reseller_Login
{
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtNCode;
    protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtPassword;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrDiv;
    protected global::System.Web.UI.WebControls.Literal StdFailureText;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmail;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Errdiv2;
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
