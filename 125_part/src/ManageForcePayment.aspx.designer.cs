public partial class Admin_ManageForcePayment
{
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.TextBox txtMinSalary;
    protected global::System.Web.UI.WebControls.TextBox txtMaxSalary;
    protected global::System.Web.UI.WebControls.TextBox txtRegPerc;
    protected global::System.Web.UI.WebControls.TextBox txtWaitPerc;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
