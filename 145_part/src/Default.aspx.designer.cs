public partial class Login
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrDiv;
    protected global::System.Web.UI.WebControls.Literal StdFailureText;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusername;
    protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtPassword;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Errdiv2;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmail;
}
