public partial class Guest_PrintWaitReg
{
    protected global::System.Web.UI.WebControls.Image Logo;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
