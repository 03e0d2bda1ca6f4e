public partial class Students_Inbox2
{
    protected global::System.Web.UI.WebControls.Panel pnlAll;
    protected global::System.Web.UI.WebControls.Repeater rptrMessages;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
