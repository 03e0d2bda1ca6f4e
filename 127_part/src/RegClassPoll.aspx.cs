/*
 * Handles admin actions on a poll-to-class assignment, chosen by the query string: "reg" updates
 * the assignment's two force flags, and any other action deletes the assignment when that is
 * allowed. Both paths return to ClassPoll.aspx with the same sid and cid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Admin_RegClassPoll : System.Web.UI.Page
{
    /// <summary>
    /// Text written to the page when a delete is refused; it stays empty otherwise.
    /// </summary>
    protected string msg = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Nothing happens unless both id and action are present.
        if (!string.IsNullOrEmpty(Request.QueryString["id"]) &&
            !string.IsNullOrEmpty(Request.QueryString["action"]))
        {
            if (Request.QueryString["action"] == "reg")
            {
                if (!string.IsNullOrEmpty(Request.QueryString["cid"]) &&
                    !string.IsNullOrEmpty(Request.QueryString["sid"]))
                {
                    Por_PollClassAssign regAsn = new Por_PollClassAssign();
                    regAsn.PollClassAssign_ID = long.Parse(Request.QueryString["id"]);
                    // A flag is set only when its value is exactly "true"; a missing or other
                    // value gives false.
                    regAsn.PollClassAssign_ForceRegister = Request.QueryString["frcReg"] == "true";
                    regAsn.PollClassAssign_ForceReportCard = Request.QueryString["frcRC"] == "true";

                    try
                    {
                        // An id of zero or less skips the update but still redirects.
                        if (regAsn.PollClassAssign_ID > 0)
                        {
                            Por_PollClassAssign.UpdatePor_PollClassAssign(regAsn);
                        }


                        Response.Redirect(
                            "ClassPoll.aspx?sid="
                            + Request.QueryString["sid"] + "&cid="
                            + Request.QueryString["cid"]
                            , true);
                    }
                    catch (Exception ex)
                    { }
                }

            }

            else if (!string.IsNullOrEmpty(Request.QueryString["cid"]) &&
           !string.IsNullOrEmpty(Request.QueryString["sid"]))
            {
               
                // Any action other than "reg" is taken as a delete request.
                try
                {
                    // The assignment is removed only when this check passes; otherwise the page
                    // stays and shows msg.
                    if (Por_PollClassAssign.CanDeletePor_PollClassAssign(long.Parse(Request.QueryString["id"])))
                    {
                        Por_PollClassAssign.DeletePor_PollClassAssign(long.Parse(Request.QueryString["id"]));


                        Response.Redirect(
                            "ClassPoll.aspx?sid="
                            + Request.QueryString["sid"] + "&cid="
                            + Request.QueryString["cid"]
                            , true);
                    }
                    else
                    {
                        msg = "به این نظرسنجی پاسخ داده شده است و امکان حذف وجود ندارد";
                    }
                }
                catch (Exception ex)
                { }
            }
        }
    }
}
