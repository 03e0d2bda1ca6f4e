public partial class Admin_StudentsInClass
{
    protected global::System.Web.UI.WebControls.Repeater Repeater3;
    protected global::System.Web.UI.WebControls.Literal FailureText;
}
