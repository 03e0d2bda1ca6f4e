public partial class Teachers_StudentsInClass
{
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater3;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
