public partial class Admin_Branches
{
    protected global::System.Web.UI.WebControls.Repeater rptr;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool2;
    protected global::System.Web.UI.WebControls.Repeater rptrBranches;
    protected global::System.Web.UI.WebControls.Repeater rptrManagers;
    protected global::System.Web.UI.WebControls.Literal FailureText2;
}
