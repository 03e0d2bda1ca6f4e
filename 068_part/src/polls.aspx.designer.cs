public partial class Students_Polls
{
    protected global::System.Web.UI.WebControls.Label lblmessage;
    protected global::System.Web.UI.WebControls.Panel pnlMessage;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
}
