public partial class Reseller_ChangePassword
{
    protected global::System.Web.UI.WebControls.TextBox ConfirmNewPassword;
    protected global::System.Web.UI.WebControls.TextBox NewPassword;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.TextBox CurrentPassword;
}
