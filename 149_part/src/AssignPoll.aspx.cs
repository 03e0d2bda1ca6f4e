/*
 * Assigns a poll to school classes named in the query string, for a logged-in user whose access
 * level passes check 502. For each class in the comma-separated list it inserts a poll–class
 * assignment unless one already exists. It then counts the successful inserts into the message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Admin_AssignPoll : System.Web.UI.Page
{
    /// <summary>
    /// Stays empty unless all three query parameters are present.
    /// </summary>
    protected string message = "";
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        if (!usr.UserAccessPage(Convert.ToInt32(Session["LevelID"].ToString()), 502))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        int i = 0;
        // If sid, clsList or pid is missing, nothing is inserted.
        if (!String.IsNullOrEmpty(Request.QueryString["sid"]) && !String.IsNullOrEmpty(Request.QueryString["clsList"]) && !String.IsNullOrEmpty(Request.QueryString["pid"]))
        {
            string[] classes = Request.QueryString["clsList"].Split(',');
            foreach (string cls in classes)
            {
                // Existing assignments are skipped, so repeating the request adds no duplicates.
                if (!Por_PollClassAssign.ExistsPor_PollClassAssign(long.Parse(Request.QueryString["pid"]), int.Parse(cls), Request.QueryString["sid"]))
                {
                    Por_PollClassAssign cc = new Por_PollClassAssign();
                    cc.PollClassAssign_Class_Ref = int.Parse(cls);
                    cc.PollClassAssign_ID = 0;

                    cc.PollClassAssign_SchoolID = Guid.Parse(Request.QueryString["sid"]);
                    cc.PollClassAssign_Poll_Ref = long.Parse(Request.QueryString["pid"]);
                    // Only the exact lowercase "true" sets a flag; a missing or other value gives
                    // false.
                    cc.PollClassAssign_ForceRegister = Request.QueryString["frcReg"] == "true";
                    cc.PollClassAssign_ForceReportCard = Request.QueryString["frcRc"] == "true";

                    Por_PollClassAssign.InsertPor_PollClassAssign(ref cc);
                    // InsertPor_PollClassAssign takes the record by ref, so a positive ID here
                    // marks a created row.
                    if (cc.PollClassAssign_ID > 0)
                        i++;
                }
            }
            // i counts only inserts, e.g. clsList "3,4,5" with class 4 already assigned gives 2.
            message = "نظرسنجی به "+i.ToString()+" تخصیص داده شد";
        }
    }
}
