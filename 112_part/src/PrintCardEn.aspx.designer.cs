public partial class Students_PrintCardEn
{
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.Image Logo;
    protected global::System.Web.UI.WebControls.Image imgStatus;
    protected global::System.Web.UI.WebControls.Repeater Repeater2;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart1;
    protected global::System.Web.UI.WebControls.Label lblStatus;
}
