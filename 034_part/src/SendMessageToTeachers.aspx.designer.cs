public partial class Students_SendMessageToTeachers
{
    protected global::System.Web.UI.WebControls.Literal FailureText;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBox;

    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlAll;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
