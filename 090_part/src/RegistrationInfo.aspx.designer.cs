public partial class Reseller_RegistrationInfo
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMessage;
    protected global::System.Web.UI.WebControls.HyperLink hpPrint;
    protected global::System.Web.UI.WebControls.Panel Panel1;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.TextBox txtPayment;
    protected global::System.Web.UI.WebControls.DropDownList ddlType;
    protected global::System.Web.UI.WebControls.TextBox txtDocNumber;
    protected global::System.Web.UI.WebControls.TextBox txtDescription;
    protected global::System.Web.UI.WebControls.Panel errBox2;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Repeater rptr;
    protected global::System.Web.UI.WebControls.TextBox txtFinalSalary;
    protected global::System.Web.UI.WebControls.Label lblminSalary;
}
