public partial class Admin_SendMessageToStudent
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlAll;
}
