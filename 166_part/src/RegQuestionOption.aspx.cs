/*
 * Saves or deletes a question option from query string values, after the user passes a login check
 * and an access check. When both qoid and action are present, action "reg" inserts or updates the
 * option using qid and txt; any other action deletes it if that is allowed. Both paths redirect
 * back to QuestionOption.aspx for the same qid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Admin_RegQuestionOption : System.Web.UI.Page
{
    /// <summary>
    /// Stays empty unless a deletion is refused, and is then set to a message the page can show.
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
        // Access is checked for page code 501 against the session's LevelID, which must parse as
        // an integer.
        if (!usr.UserAccessPage(Convert.ToInt32(Session["LevelID"].ToString()), 501))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        if (!string.IsNullOrEmpty(Request.QueryString["qoid"]) && !string.IsNullOrEmpty(Request.QueryString["action"]))
        {
            if (Request.QueryString["action"] == "reg")
            {
                if (!string.IsNullOrEmpty(Request.QueryString["qid"]) && !string.IsNullOrEmpty(Request.QueryString["txt"]) && !string.IsNullOrEmpty(Request.QueryString["qoid"]))
                {
                    try
                    {
                        long QID = long.Parse(Request.QueryString["qid"]);
                        string Text = Request.QueryString["txt"];
                        long QoID = long.Parse(Request.QueryString["qoid"]);

                        Por_QuestionOption q = new Por_QuestionOption();

                        q.QuestionOption_ID = QoID;
                        q.QuestionOption_Text = Text;
                        q.QuestionOption_Question_Ref = QID;

                        // A qoid of zero means a new option, so qoid=0 inserts while qoid=7
                        // updates option 7.
                        if (q.QuestionOption_ID == 0)
                            Por_QuestionOption.InsertPor_QuestionOption(ref q);
                        else
                            Por_QuestionOption.UpdatePor_QuestionOption(q);

                        Response.Redirect("QuestionOption.aspx?id=" + Request.QueryString["qid"]);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                try
                {
                    // The option is deleted only when the delete check passes; otherwise it is
                    // kept and msg is set.
                    if (Por_QuestionOption.CanDeletePor_QuestionOption(long.Parse(Request.QueryString["qoid"])))
                    {
                        Por_QuestionOption.DeletePor_QuestionOption(long.Parse(Request.QueryString["qoid"]));
                        Response.Redirect("QuestionOption.aspx?id=" + Request.QueryString["qid"]);
                    }
                    else
                    {
                        this.msg = "این گزینه در نظرسنجی ها استفاده شده است";
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
