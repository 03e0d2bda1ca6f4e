public partial class Students_Reserve
{
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Label lblCurrTerm;
    protected global::System.Web.UI.WebControls.DropDownList cmbTerm;
    protected global::System.Web.UI.WebControls.Label lblTermName;
    protected global::System.Web.UI.WebControls.DropDownList cmbLevelGroups;
    protected global::System.Web.UI.WebControls.Label lblLevelGrpName;
    protected global::System.Web.UI.WebControls.DropDownList cmbLevel;
    protected global::System.Web.UI.WebControls.Label lblLevelName;
    protected global::System.Web.UI.WebControls.TextBox txtSalary;
    protected global::System.Web.UI.WebControls.Label lblMinSalary;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
