public partial class Admin_ShowMessage
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.UI.WebControls.Label lblSubject;

    protected global::System.Web.UI.WebControls.Label lblDate;

    protected global::System.Web.UI.WebControls.Label lblSender;
}
