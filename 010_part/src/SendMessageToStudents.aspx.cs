/*
 * Code-behind for a teacher page that checks access and fills a term drop-down. Page_Load sends
 * the user to the login page when the session lacks a teacher or school, then runs a page-access
 * check for the school. On the first request only, it binds the school's terms through GetTerms
 * and preselects the current term.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Teachers_SendMessageToStudents : System.Web.UI.Page
{
    protected Literal FailureText;
    protected HtmlGenericControl errBox;
    protected DropDownList ddlTerms;
    protected HtmlGenericControl pnlAll;
    protected HtmlForm form1;

    private Teachers tchr = new Teachers();
    private Students std = new Students();
    protected MyDate mdate = new MyDate();
    protected int termcode;
    private DateTime BeginDate = DateTime.MinValue;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }

        Guid schoolid = new Guid(Session["SchoolID"].ToString());

        // On denial, an inline message is written and pnlAll is emptied so its content does not
        // render; returning skips the term binding.
        if (!tchr.TeacherAccessPage(schoolid, 7))
        {
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");
            pnlAll.InnerHtml = "";
            return;
        }

        // Postbacks keep the bound items and the user's choice from view state; binding again here
        // would reset that choice.
        if (IsPostBack)
            return;

        Guid schoolID = new Guid(Session["SchoolID"].ToString());
        GetTerms(schoolID);

        if (ddlTerms.Items.Count > 0)
        {
            termcode = std.GetCurrentTermCode((Guid)Session["SchoolID"]);
            ddlTerms.SelectedValue = termcode.ToString();
        }
    }

    protected void GetTerms(Guid schoolid)
    {
        ddlTerms.DataSource = std.GetTermList(schoolid);
        ddlTerms.DataTextField = "TermName";
        ddlTerms.DataValueField = "TermCode";
        ddlTerms.DataBind();
        // The placeholder is inserted after DataBind so the binding does not clear it; it sits at
        // index 0 with value "0".
        ddlTerms.Items.Insert(0, new ListItem("انتخاب ترم", "0"));
    }
}
