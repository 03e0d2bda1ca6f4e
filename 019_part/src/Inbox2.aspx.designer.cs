public partial class Admin_Inbox2
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlAll;
    protected global::System.Web.UI.WebControls.Repeater rptrMessages;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
