using System;
using System.Web.UI.WebControls;

// An exam with sessions (RegPlacementExamWithSession.aspx?ID=<exam>&TCode=<term>): the exam and its sessions, each
// opening RegisterExamSession.aspx, where the student registers in it.
public class Students_RegPlacementExamWithSession : Students_RegPlacementExam
{
    protected Repeater Repeater2;

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        if (IsPostBack || ViewState["SchoolID"] == null) return;
        Repeater2.DataSource = Select("SelectAllExamSession", "@PlacementExamCode", ViewState["PlcCode"]);
        Repeater2.DataBind();
    }

    protected void Repeater2_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "SelectExam")
            Response.Redirect("~/Students/RegisterExamSession.aspx?ID=" + e.CommandArgument);
    }
}
