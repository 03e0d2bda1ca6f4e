public partial class Admin_StudentAccessDtls
{
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.Repeater Repeater3;
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
