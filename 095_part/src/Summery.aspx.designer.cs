public partial class Students_Summery
{
    protected global::System.Web.UI.WebControls.Label lblStuffSum;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl item1;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl item2;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl item3;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl item4;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl item5;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl item6;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater2;
    protected global::System.Web.UI.WebControls.Literal PaymentFailure;
    protected global::System.Web.UI.WebControls.Repeater Repeater3;
    protected global::System.Web.UI.WebControls.Literal StuffFailure;
    protected global::System.Web.UI.WebControls.Repeater Repeater4;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.Repeater Repeater5;
    protected global::System.Web.UI.WebControls.Literal Literal2;
    protected global::System.Web.UI.WebControls.Repeater Repeater6;
    protected global::System.Web.UI.WebControls.Literal Literal3;
    protected global::System.Web.UI.WebControls.Repeater Repeater7;
    protected global::System.Web.UI.WebControls.Literal Literal4;
}
