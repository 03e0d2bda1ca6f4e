using System;
using System.Web.UI.WebControls;

// A poll's questions (DataQuestion.aspx?id=<poll>), where RegQuestion returns after saving or deleting one, as
// DataPolls lists the school's polls.
public class Admin_DataQuestion : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Label lblPoll;
    protected Repeater rptrQuestions;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(Request.QueryString["id"]))
        {
            Por_QuestionGroup poll = Por_QuestionGroup.SelectPor_QuestionGroup(long.Parse(Request.QueryString["id"]));
            lblPoll.Text = poll.QuestionGroup_Name;
            rptrQuestions.DataSource = Por_Question.SelectAllPor_Question(poll.QuestionGroup_ID);
            rptrQuestions.DataBind();
        }
    }
}
