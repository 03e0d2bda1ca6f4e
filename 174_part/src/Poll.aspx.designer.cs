public partial class Students_Poll
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlMessage;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Button btnReg;
    protected global::System.Web.UI.WebControls.Repeater rptrQuestions;
}
