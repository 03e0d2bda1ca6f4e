public partial class Students_RegistrationInfo
{
    protected global::System.Web.UI.WebControls.Panel Panel1;
    protected global::System.Web.UI.WebControls.TextBox txtFinalSalary;
    protected global::System.Web.UI.WebControls.Label lblminSalary;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
