public partial class Teachers_UsersMessages
{
    protected global::System.Web.UI.WebControls.Repeater rptr;
    protected global::Pelrolor.PagingControl Paging1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
