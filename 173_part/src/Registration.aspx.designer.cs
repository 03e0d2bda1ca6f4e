public partial class Students_Registration
{
    protected global::System.Web.UI.WebControls.Label lblCurrTerm;
    protected global::System.Web.UI.WebControls.DropDownList ddlTerms;
    protected global::System.Web.UI.WebControls.DropDownList ddlLevelGroup;
    protected global::System.Web.UI.WebControls.DropDownList ddlLevel;
    protected global::System.Web.UI.WebControls.Panel pnlReserve;
    protected global::System.Web.UI.WebControls.Label lblStatus;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBox;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.Repeater rptrDiscounts;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::Pelrolor.PagingControl Paging1;
}
