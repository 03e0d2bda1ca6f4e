public partial class Admin_PollResultStudents
{
    protected global::System.Web.UI.WebControls.Label lblMessage;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlMessage;

    protected global::Pelrolor.PagingControl Paging1;

    protected global::System.Web.UI.WebControls.Repeater rptrStudents;
}
