public partial class Admin_PollResult
{
    protected global::System.Web.UI.WebControls.Label lblMessage;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlMessage;

    protected global::System.Web.UI.WebControls.Repeater rptrQuestions;
}
