public partial class CheckCertificateResult
{
    protected global::System.Web.UI.WebControls.Repeater Repeater2;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
}
