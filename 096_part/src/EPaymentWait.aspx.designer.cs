public partial class Students_EPaymentWait
{
    protected global::System.Web.UI.WebControls.TextBox txtAmount;
    protected global::System.Web.UI.WebControls.Label lblMinSalary;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Label lblmessage;
    protected global::System.Web.UI.WebControls.DropDownList ddlGetWays;
}
