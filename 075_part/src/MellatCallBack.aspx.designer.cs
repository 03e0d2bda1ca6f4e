public partial class Guest_MellatCallBack
{
    protected global::System.Web.UI.WebControls.Label lblAuthority;
    protected global::System.Web.UI.WebControls.Label lblResult;
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
