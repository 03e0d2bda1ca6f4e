/*
 * Saves or deletes a poll question group based on the query string, after checking that a user is
 * logged in and that their level has access to page 501. With action "reg" and all fields present,
 * it builds a Por_QuestionGroup and either inserts or updates it, then redirects to DataPolls.aspx
 * for the school. Any other action deletes the group if Por_QuestionGroup allows it; otherwise it
 * sets msg.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.Common;

public partial class Admin_RegPoll : System.Web.UI.Page
{
    /// <summary>
    /// Stays empty unless a delete is refused; protected so the page's markup class can read it.
    /// </summary>
    protected string msg = "";
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a session username the user is sent to login, with the admin default page as the
        // return target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // LevelID from the session is converted to an int and checked against page code 501.
        if (!usr.UserAccessPage(Convert.ToInt32(Session["LevelID"].ToString()), 501))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        if (!string.IsNullOrEmpty(Request.QueryString["id"]) && !string.IsNullOrEmpty(Request.QueryString["action"]))
        {
            if (Request.QueryString["action"] == "reg")
            {
                if (!string.IsNullOrEmpty(Request.QueryString["txt"]) && !string.IsNullOrEmpty(Request.QueryString["io"]) && !string.IsNullOrEmpty(Request.QueryString["schlid"]) && !string.IsNullOrEmpty(Request.QueryString["ispub"]))
                {
                    Por_QuestionGroup OBJ_Por_QuestionGroup = new Por_QuestionGroup();
                    OBJ_Por_QuestionGroup.QuestionGroup_SchoolID = Guid.Parse(Request.QueryString["schlid"]);
                    OBJ_Por_QuestionGroup.QuestionGroup_Name = Request.QueryString["txt"];
                    // Only the exact lowercase text "true" gives true; "True" or "1" give false.
                    OBJ_Por_QuestionGroup.QuestionGroup_IsOpen = (Request.QueryString["io"] == "true" ? true : false);
                    OBJ_Por_QuestionGroup.QuestionGroup_IsPublic = (Request.QueryString["ispub"] == "true" ? true : false);
                    OBJ_Por_QuestionGroup.QuestionGroup_ID = long.Parse(Request.QueryString["id"]);
                    try
                    {
                        // An id of 0 inserts a new group, passed by ref so the insert can update
                        // it; an id such as 12 updates that group instead.
                        if (OBJ_Por_QuestionGroup.QuestionGroup_ID == 0)
                            Por_QuestionGroup.InsertQuestionGroup(ref OBJ_Por_QuestionGroup);
                        else
                            Por_QuestionGroup.UpdateQuestionGroup(OBJ_Por_QuestionGroup);
                        Response.Redirect("DataPolls.aspx?sid=" + Request.QueryString["schlid"]);
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                // Every action other than "reg" takes this delete path; schlid is used only for
                // the redirect.
                if (!string.IsNullOrEmpty(Request.QueryString["schlid"]))
                {
                    try
                    {
                        // A group that has already been used is kept, msg is set and the page
                        // renders instead of redirecting.
                        if (Por_QuestionGroup.CanDeletePor_QuestionGroup(long.Parse(Request.QueryString["id"])))
                        {
                            Por_QuestionGroup.DeletePor_QuestionGroup(long.Parse(Request.QueryString["id"]));
                            Response.Redirect("DataPolls.aspx?sid=" + Request.QueryString["schlid"]);
                        }
                        else
                        {
                            msg = "این نظرسنجی استفاده شده است";
                        }
                    }
                    catch (Exception) { }
                }
            }
        }
    }
}
