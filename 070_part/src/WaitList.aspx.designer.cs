public partial class Students_WaitList
{
    protected global::System.Web.UI.WebControls.Image bpm;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Label lblCurrTerm;
    protected global::System.Web.UI.WebControls.DropDownList cmbLevelGroups;
    protected global::System.Web.UI.WebControls.DropDownList cmbLevel;
    protected global::System.Web.UI.WebControls.TextBox txtSalary;
    protected global::System.Web.UI.WebControls.Label lblMinSalary;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.DropDownList cmbTerm;
    protected global::System.Web.UI.WebControls.Literal Literal1;
}
