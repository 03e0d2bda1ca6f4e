public partial class Students_CustomRepCardEn
{
    protected global::System.Web.UI.WebControls.Image Logo;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater2;
}
