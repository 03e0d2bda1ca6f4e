public partial class Guest_SamanCallbackExam
{
    protected global::System.Web.UI.WebControls.Literal FailureText;

    protected global::System.Web.UI.WebControls.Label lblMessage;

    protected global::System.Web.UI.WebControls.Label lblResult;

    protected global::System.Web.UI.WebControls.Label lblAuthority;

    protected global::System.Web.UI.WebControls.Label lblID;

    protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
}
