public partial class Admin_CallBack
{
    protected System.Web.UI.WebControls.Literal FailureText;
    protected System.Web.UI.WebControls.Label lblMessage;
    protected System.Web.UI.WebControls.Label lblResult;
    protected System.Web.UI.WebControls.Label lblAuthority;
    protected System.Web.UI.WebControls.Label lblID;
}
