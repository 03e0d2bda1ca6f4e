public partial class Teachers_ChangePassword
{
    protected System.Web.UI.UpdateProgress UpdateProgress1;
    protected System.Web.UI.WebControls.TextBox TextBox1;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.TextBox TextBox2;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected System.Web.UI.WebControls.Button Button3;
    protected System.Web.UI.WebControls.Literal FailureText;
    protected System.Web.UI.WebControls.Literal Literal1;
    protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    protected System.Web.UI.UpdatePanel UpdatePanel1;
}
