public partial class Admin_Settings
{
    protected global::System.Web.UI.WebControls.TextBox txtCenterName;
    protected global::System.Web.UI.WebControls.TextBox txtCenterAddress;
    protected global::System.Web.UI.WebControls.TextBox txtCenterPhones;
    protected global::System.Web.UI.WebControls.TextBox txtWebSite;
    protected global::System.Web.UI.WebControls.TextBox txtStudentName;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.CheckBox chkRepCardFa;
    protected global::System.Web.UI.WebControls.CheckBox chkRepCardEn;
    protected global::System.Web.UI.WebControls.CheckBox chkGuestActive;
    protected global::System.Web.UI.WebControls.DropDownList ddlGuestPass;
    protected global::System.Web.UI.WebControls.TextBox txtFromEmail;
    protected global::System.Web.UI.WebControls.TextBox txtPassword;
    protected global::System.Web.UI.WebControls.TextBox txtHost;
    protected global::System.Web.UI.WebControls.TextBox txtEmailName;
    protected global::System.Web.UI.WebControls.TextBox txtEmailPort;
    protected global::System.Web.UI.WebControls.CheckBox chkNeedConfirmMessages;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
}
