public partial class Students_SendMessageToStudents
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlAll;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
}
