/*
 * Binds the attachments selected by the cid and sid query values to a repeater on each page load.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class Teachers_DataAttachment : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Repeater rptrAttachment;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Reset to 0 on every load, postbacks included, before the query check.
        ViewState["ClassAttachment_ID"] = 0;

        if (!string.IsNullOrEmpty(Request.QueryString["cid"]) && !string.IsNullOrEmpty(Request.QueryString["sid"]))
        {
            try
            {
                // A non-numeric cid or malformed sid throws while parsing, the empty catch absorbs
                // it, and the repeater stays unbound.
                rptrAttachment.DataSource = ClassAttachment.SelectAllClassAttachment(int.Parse(Request.QueryString["cid"]), Guid.Parse(Request.QueryString["sid"]), null);
                rptrAttachment.DataBind();
            }
            catch
            {
            }
        }
    }
}
