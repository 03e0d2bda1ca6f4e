public partial class Students_Scores
{
    protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
    protected global::System.Web.UI.WebControls.HyperLink HyperLink2;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Label lblClassName;
    protected global::System.Web.UI.WebControls.DropDownList ddlExams;
    protected global::System.Web.UI.WebControls.Repeater Repeater2;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart1;
}
