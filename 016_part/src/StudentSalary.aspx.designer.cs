public partial class Students_StudentSalary
{
    protected global::System.Web.UI.HtmlControls.HtmlImage bpm;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Label lblClassName;
    protected global::System.Web.UI.WebControls.Label lblRemain;
    protected global::System.Web.UI.WebControls.TextBox txtPayAmount;
    protected global::System.Web.UI.WebControls.Panel pnlPay;
    protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.Repeater Repeater2;
    protected global::System.Web.UI.WebControls.Literal lblmessage;
}
