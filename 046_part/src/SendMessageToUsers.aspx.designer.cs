public partial class Teachers_SendMessageToUsers
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlAll;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
