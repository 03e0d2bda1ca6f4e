/*
 * A web page that, on each load, reads the "sid" query value as a Guid, fetches the matching
 * question groups, binds them to the repeater and keeps the first group's ID in view state. That
 * ID stays 0 when sid is absent or matches nothing.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class Admin_Polls_DataPolls : System.Web.UI.Page, IRequiresSessionState
{
  protected Repeater rptrPolls;

  #region Current Profile Property
  protected new DefaultProfile Profile
  {
    get
    {
      return (DefaultProfile)this.Context.Profile;
    }
  }
  #endregion

  #region Current Application Instance Property
  protected new ASP.global_asax ApplicationInstance
  {
    get
    {
      return (ASP.global_asax)this.Context.ApplicationInstance;
    }
  }
  #endregion

  protected void Page_Load(object sender, EventArgs e)
  {
    // Reset on every load, postbacks included, so no earlier ID carries over.
    ViewState["QuestionGroup_ID"] = 0;

    if (!string.IsNullOrEmpty(Request.QueryString["sid"]) )
    {
      List<Por_QuestionGroup> QuestionGroups = Por_QuestionGroup.SelectAllQuestionGroup(Guid.Parse(Request.QueryString["sid"]), null);

      if(QuestionGroups.Count > 0)
      {
        // Only the first group's ID is kept, even when several groups are returned.
        ViewState["QuestionGroup_ID"] = QuestionGroups[0].QuestionGroup_ID;
      }
      rptrPolls.DataSource = QuestionGroups;
      rptrPolls.DataBind();
    }


  }

}
