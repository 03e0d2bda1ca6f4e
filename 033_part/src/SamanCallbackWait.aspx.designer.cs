public partial class Students_SamanCallbackWait
{
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Label lblAuthority;
    protected global::System.Web.UI.WebControls.Label lblResult;
}
