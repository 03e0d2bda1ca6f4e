public partial class Admin_EditSchoolGetway
{
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.DropDownList ddlHighGroups;
    protected global::System.Web.UI.WebControls.DropDownList ddlLevelGroups;
    protected global::System.Web.UI.WebControls.DropDownList ddlGetways;
    protected global::System.Web.UI.WebControls.DropDownList ddlBankAccounts;
    protected global::System.Web.UI.WebControls.Button btnReg;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
}
