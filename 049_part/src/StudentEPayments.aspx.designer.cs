public partial class Students_StudentEPayments
{
    protected global::System.Web.UI.WebControls.Repeater Repeater2;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
