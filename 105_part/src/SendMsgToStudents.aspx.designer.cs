public partial class Admin_SendMsgToStudents
{
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.Literal FailureText;
    protected global::System.Web.UI.WebControls.DropDownList ddlTerms;
    protected global::System.Web.UI.WebControls.DropDownList ddlTeachers;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::Pelrolor.PagingControl Paging1;
    protected global::System.Web.UI.WebControls.Wizard Wizard1;
    protected global::System.Web.UI.WebControls.WizardStep WizardStep0;
    protected global::System.Web.UI.WebControls.WizardStep WizardStep1;
    protected global::System.Web.UI.WebControls.WizardStep WizardStep2;
    protected global::System.Web.UI.WebControls.WizardStep WizardStep3;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBox;
    protected global::System.Web.UI.WebControls.Repeater Repeater3;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBoxNoSelect;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errBox2;
    protected global::System.Web.UI.WebControls.Label lblmessage;
    protected global::System.Web.UI.WebControls.TextBox txtBody;
    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
    protected global::System.Web.UI.WebControls.TextBox txtSubject;
}
