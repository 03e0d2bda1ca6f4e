public partial class Admin_ConfirmMessages
{
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.CheckBox chkConfirmed;
    protected global::System.Web.UI.WebControls.CheckBox chkDeleted;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::Pelrolor.PagingControl Paging1;
}
