public partial class Reseller_StudentReport
{
    protected global::System.Web.UI.WebControls.DropDownList ddlHighGrp;
    protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
    protected global::System.Web.UI.WebControls.TextBox txtSearch;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::Pelrolor.PagingControl Paging1;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Label lblCount;
}
