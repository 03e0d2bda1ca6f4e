/*
 * Gates the page on a logged-in session and on page access code 304 for the user's level, writing
 * a red notice and stopping if either check fails. For allowed users it keeps the schoolid query
 * value in ViewState. On the first load only, it fills the term list, preselects the current term,
 * and fills the teacher list from the Students object.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Admin_SendMessageToStudents : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }
        //بررسی وضعیت مجوز دسترسی به صفحه
        users usr = new users();
        // Assumes LevelID is in session whenever username is; if it is missing, ToString throws.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (usr.UserAccessPage(LevelID, 304) == false)
        {
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");
            // Emptying pnlAll hides the page content from users without access.
            pnlAll.InnerHtml = "";
            return;
        }
        // This runs on postbacks too, and the Guid parsing below fails if schoolid is missing or
        // not a GUID.
        ViewState["SchoolID"] = Request.QueryString["schoolid"];

        if (!IsPostBack)
        {
            Guid schoolid = new Guid(ViewState["SchoolID"].ToString());
            GetTerms(schoolid);
            // The count includes the placeholder that GetTerms inserts, so it is at least one
            // here.
            if (ddlTerms.Items.Count > 0)
            {
                termcode = std.GetCurrentTermCode(Guid.Parse(ViewState["SchoolID"].ToString()));
                ddlTerms.SelectedValue = termcode.ToString();
            }
            //-------------Set Teachers DropDownList----------------
            ddlTeachers.DataSource = std.GetTeachersList(Guid.Parse(ViewState["SchoolID"].ToString()), "");
            ddlTeachers.DataTextField = "TeacherFullName";
            ddlTeachers.DataValueField = "TeacherCode";
            ddlTeachers.DataBind();
            ddlTeachers.Enabled = true;
            // The empty value at index 0 stands for all teachers.
            ddlTeachers.Items.Insert(0, new ListItem("همه اساتید", ""));
            //-------------Set Teachers DropDownList----------------
        }
    }
    protected void GetTerms(Guid schoolid)
    {
        ddlTerms.DataSource = std.GetTermList(schoolid);
        ddlTerms.DataTextField = "TermName";
        ddlTerms.DataValueField = "TermCode";
        ddlTerms.DataBind();
        // The placeholder is inserted after DataBind so that it stays first, and its value "0"
        // marks that no term is chosen.
        ddlTerms.Items.Insert(0, new ListItem("انتخاب ترم", "0"));
    }
    protected int termcode;
    private Teachers tchr = new Teachers();
    private Students std = new Students();
    protected MyDate mdate = new MyDate();
    protected string TeacherCode = "";
    private DateTime BeginDate = DateTime.MinValue;
}
