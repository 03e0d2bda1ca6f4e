public partial class Admin_StudentsReport
{
    protected global::System.Web.UI.WebControls.Label Label21;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBox2;
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.DropDownList ddlHighGrp;
    protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
    protected global::System.Web.UI.WebControls.TextBox txtSearch;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.WebControls.Button btnReg;
    protected global::System.Web.UI.WebControls.Label lblCount;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::Pelrolor.PagingControl Paging1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel2;
}
