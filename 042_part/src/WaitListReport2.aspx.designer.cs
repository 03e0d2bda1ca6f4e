public partial class Admin_WaitListReport2
{
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.DropDownList ddlHighGrp;
    protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
    protected global::System.Web.UI.WebControls.DropDownList ddlTerms;
    protected global::System.Web.UI.WebControls.DropDownList ddlLevel;
    protected global::System.Web.UI.WebControls.DropDownList ddlLevelGroup;
    protected global::PersianDateControls.PersianDateTextBox pdBeginDate;
    protected global::PersianDateControls.PersianDateTextBox pdEndDate;
    protected global::System.Web.UI.WebControls.Label lblCount;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::Pelrolor.PagingControl Paging1;
}
