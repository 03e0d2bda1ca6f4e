public partial class Students_CompleteExamReg
{
    protected global::System.Web.UI.WebControls.DropDownList ddlGetWays;
    protected global::System.Web.UI.WebControls.Label lblmessage;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBox2;
    protected global::System.Web.UI.WebControls.TextBox txtAmount;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
