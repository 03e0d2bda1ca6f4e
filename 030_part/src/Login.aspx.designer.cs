public partial class Teachers_Login
{
    protected global::System.Web.UI.HtmlControls.HtmlLink skin_color;
    protected global::System.Web.UI.WebControls.Literal StdFailureText;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrDiv;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtNCode;
    protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtPassword;
    protected global::System.Web.UI.WebControls.Button btnStdLogin;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Errdiv2;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool2;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmail;
    protected global::System.Web.UI.WebControls.Button btnSendPass;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl form2;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
