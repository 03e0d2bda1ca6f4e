public partial class Teachers_StudentsScores
{
    protected global::System.Web.UI.WebControls.DropDownList ddlExams;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Repeater Repeater3;
}
