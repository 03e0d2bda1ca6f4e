public partial class Students_RegInvoice
{
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Image Logo;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.Label lbl1;
    protected global::System.Web.UI.WebControls.Label lbl01;
    protected global::System.Web.UI.WebControls.Label lbl2;
    protected global::System.Web.UI.WebControls.Label lbl02;
    protected global::System.Web.UI.WebControls.Label lbl3;
    protected global::System.Web.UI.WebControls.Label lbl03;
    protected global::System.Web.UI.WebControls.Label lbl4;
    protected global::System.Web.UI.WebControls.Label lbl04;
    protected global::System.Web.UI.WebControls.Label lbl5;
    protected global::System.Web.UI.WebControls.Label lbl05;
    protected global::System.Web.UI.WebControls.Label lbl6;
    protected global::System.Web.UI.WebControls.Label lbl06;
    protected global::System.Web.UI.WebControls.Label lbl7;
    protected global::System.Web.UI.WebControls.Label lbl07;
    protected global::System.Web.UI.WebControls.Repeater rptrPayments;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
