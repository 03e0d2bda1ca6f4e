using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Admin_SendMessageToStudents
{
    protected Literal FailureText;
    protected HtmlGenericControl errBox;
    protected DropDownList ddlTerms;
    protected DropDownList ddlTeachers;
    protected HtmlGenericControl pnlAll;
    protected HtmlForm form1;
}
