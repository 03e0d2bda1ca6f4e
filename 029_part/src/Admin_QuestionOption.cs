/*
 * Shows a question and its options: Page_Load loads the question named by the query-string id,
 * puts its text in lblQuestion and binds its option list to rptrQuestionOption.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;

public class Admin_QuestionOption : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Label lblQuestion;
    protected Repeater rptrQuestionOption;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(Request.QueryString["id"]))
        {
            // A non-numeric or out-of-range id makes long.Parse throw.
            long Question_ID = long.Parse(Request.QueryString["id"]);

            Por_Question question = Por_Question.SelectPor_Question(Question_ID);

            // With a Question_ID of zero or less, nothing is bound.
            if (question.Question_ID > 0)
            {
                lblQuestion.Text = question.Question_Text;

                rptrQuestionOption.DataSource = Por_QuestionOption.SelectAllPor_QuestionOption(question.Question_ID);
                rptrQuestionOption.DataBind();
            }

        }
    }
}
