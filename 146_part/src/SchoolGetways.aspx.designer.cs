public partial class Admin_SchoolGetways
{
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.DropDownList ddlHighGroups;
    protected global::System.Web.UI.WebControls.DropDownList ddlLevelGroups;
    protected global::System.Web.UI.WebControls.DropDownList ddlGetways;
    protected global::System.Web.UI.WebControls.DropDownList ddlBankAccounts;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
}
