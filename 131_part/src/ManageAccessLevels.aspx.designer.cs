public partial class Admin_ManageAccessLevels
{
    protected global::System.Web.UI.WebControls.TextBox txtlevelName;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
