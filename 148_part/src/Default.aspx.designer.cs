public partial class _Default
{
    protected global::System.Web.UI.HtmlControls.HtmlLink skin_color;
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::System.Web.UI.HtmlControls.HtmlImage centerLogo;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.Button btnGuest;
    protected global::System.Web.UI.WebControls.Literal lblmessage;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl GuestPanel;
    protected global::System.Web.UI.WebControls.TextBox txtName;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
    protected global::System.Web.UI.WebControls.TextBox txtEmail;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator8;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
    protected global::System.Web.UI.WebControls.TextBox txtPhone;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator10;
    protected global::System.Web.UI.WebControls.TextBox txtTitle;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected global::System.Web.UI.WebControls.TextBox txtBody;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected global::System.Web.UI.WebControls.TextBox txtCaptcha;
    protected global::MSCaptcha.CaptchaControl Captcha1;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton1;
    protected global::System.Web.UI.WebControls.Button btnSendContact;
    protected global::System.Web.UI.WebControls.Label lblmessage2;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
