public partial class Admin_SchoolTerms
{
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::Syrinx.Gui.AspNet.CkEditor editor1;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
