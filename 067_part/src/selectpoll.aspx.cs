/*
 * Fills the poll drop-down with the question groups of the survey named by the sid query value,
 * and keeps the first group's ID in view state.
 */
using System;
using System.Collections.Generic;



public class Admin_SelectPoll : System.Web.UI.Page 
{
    protected System.Web.UI.WebControls.DropDownList ddlPolls;
    protected System.Web.UI.HtmlControls.HtmlForm form27;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(Request.QueryString["sid"]))
        {
            // Guid.Parse throws a FormatException if sid is not a GUID.
            List<Por_QuestionGroup> QuestionGroups = Por_QuestionGroup.SelectAllQuestionGroup(Guid.Parse(Request.QueryString["sid"]), true);
            // With no groups, the view-state key is left unset.
            if (QuestionGroups.Count > 0)
            {
                ViewState["QuestionGroup_ID"] = QuestionGroups[0].QuestionGroup_ID;
            }
            ddlPolls.DataValueField = "QuestionGroup_ID";
            ddlPolls.DataTextField = "QuestionGroup_Name";
            ddlPolls.DataSource = QuestionGroups;
            ddlPolls.DataBind();
        }
    }

}
