/*
 * Saves or deletes a question based only on query string values, after checking that a user is
 * logged in and that their level may open page 501. With action "reg" and pid, txt and typ
 * present, it builds a Por_Question and inserts it when id is 0 or updates it otherwise. Any other
 * action deletes question id if Por_Question permits. A successful operation redirects to
 * DataQuestion.aspx for group pid, and a refused delete sets msg instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;

public partial class Admin_RegQuestion : System.Web.UI.Page
{
    /// <summary>
    /// Stays empty unless a delete is refused because the question is in use.
    /// </summary>
    protected string msg = "";
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // Assumes LevelID is in session whenever username is, since a missing LevelID throws here
        // before any check.
        if (!usr.UserAccessPage(Convert.ToInt32(Session["LevelID"].ToString()), 501))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        // Both id and action must be present; otherwise the page only renders.
        if (!string.IsNullOrEmpty(Request.QueryString["id"]) 
            && !string.IsNullOrEmpty(Request.QueryString["action"]))
        {
            if (Request.QueryString["action"] == "reg")
            {
                if (!string.IsNullOrEmpty(Request.QueryString["pid"])
                    && !string.IsNullOrEmpty(Request.QueryString["txt"])
                    && !string.IsNullOrEmpty(Request.QueryString["typ"]))
                {
                    try
                    {
                        long pid = long.Parse(Request.QueryString["pid"]);
                        string txt = Request.QueryString["txt"];
                        int typ = int.Parse(Request.QueryString["typ"]);
                        Por_Question model = new Por_Question();
                        model.Question_ID = long.Parse(Request.QueryString["id"]);
                        model.Question_Text = txt;
                        model.Question_QuestionGroup_Ref = pid;
                        model.Question_QuestionType = typ;
                        // An id of 0 marks a new question, so ?id=0&pid=5&txt=a&typ=1 inserts into
                        // group 5, while id=12 overwrites question 12.
                        if (model.Question_ID == 0)
                        {
                            Por_Question.InsertPor_Question(ref model);
                        }
                        else
                        {
                            Por_Question.UpdatePor_Question(model);
                        }
                        // Passing true ends the response, and the ThreadAbortException it raises
                        // still leaves the empty catch because the runtime re-raises it.
                        Response.Redirect("DataQuestion.aspx?id=" + Request.QueryString["pid"],true);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                // Any action other than "reg" is treated as a delete, and pid is not checked, so
                // the redirect may carry an empty id.
                try
                {
                    if (Por_Question.CanDeletePor_Question(long.Parse(Request.QueryString["id"])))
                    {
                        Por_Question.DeletePor_Question(long.Parse(Request.QueryString["id"]));
                        Response.Redirect("DataQuestion.aspx?id=" + Request.QueryString["pid"], true);
                    }
                    else
                    {
                        msg = "این سوال در نظرسنجی ها استفاده شده است";                        
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
