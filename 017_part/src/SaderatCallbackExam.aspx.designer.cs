public partial class Guest_SaderatCallbackExam
{
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Label lblAuthority;
    protected global::System.Web.UI.WebControls.Label lblResult;
}
