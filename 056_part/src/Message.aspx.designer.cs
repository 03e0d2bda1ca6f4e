public partial class Teachers_Message
{
    protected global::System.Web.UI.WebControls.Label lblSubject;
    protected global::System.Web.UI.WebControls.Label lblDate;
    protected global::System.Web.UI.WebControls.Label lblSender;
    protected global::System.Web.UI.WebControls.Label lblSender2;
}
