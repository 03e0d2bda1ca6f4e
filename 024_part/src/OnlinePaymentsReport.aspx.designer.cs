public partial class Admin_OnlinePaymentsReport
{
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.DropDownList ddlType;
    protected global::PersianDateControls.PersianDateTextBox pdBeginDate;
    protected global::PersianDateControls.PersianDateTextBox pdEndDate;
    protected global::System.Web.UI.WebControls.Label lblCount;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::Pelrolor.PagingControl Paging1;
    protected global::System.Web.UI.WebControls.Label lblSum;
}
