public partial class Students_PlacementRegister
{
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Label lblCurrTerm;
    protected global::System.Web.UI.WebControls.DropDownList ddlTerms;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
}
