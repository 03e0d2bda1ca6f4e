/*
 * Lists a student's class polls after checking that a "StdCookie" cookie carries a non-empty NCode
 * and SchoolID. On the first load, the optional clsCode and freg query values are kept in
 * ViewState, and the repeater is bound to StudentPoll.SelectStudentsClassPoll.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Students_Polls : System.Web.UI.Page
{
    Students std = new Students();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Any missing or empty cookie value sends the student to the login page, and the return
        // stops the rest of the load.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }

        // These are copied on every request, postbacks included, before the IsPostBack exit.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        if (IsPostBack)
            return;

        // Query values are read only on the first load. ViewState carries them across postbacks.
        if (!string.IsNullOrEmpty(Request.QueryString["clsCode"]))
        {
            ViewState["ClassCode"] = Request.QueryString["clsCode"];
        }
        if (!string.IsNullOrEmpty(Request.QueryString["freg"]))
        {
            ViewState["ForceReg"] = Request.QueryString["freg"];
        }

        SelectStudentsClassPoll();
    }

    public void SelectStudentsClassPoll()
    {
      
        int? ClassCode = null;
        bool? ForceReg = null;

        if (ViewState["ClassCode"] != null)
        {
            // clsCode must be numeric, or Convert.ToInt32 throws.
            ClassCode = Convert.ToInt32(ViewState["ClassCode"]);
        }
        if (ViewState["ForceReg"] != null)
        {
            // Only "1" gives true. For example, freg=0 gives false, but the message panel is still
            // shown.
            ForceReg = ViewState["ForceReg"].ToString() == "1" ? true : false;
            lblmessage.Text = "جهت ثبت نام قعطی در کلاس ها و دوره های جدید می بایست در نظرسنجی های زیر شرکت نمایید";
            pnlMessage.Visible = true;
        }

        // If a query value was absent, null is passed for ClassCode or ForceReg.
        Repeater1.DataSource = StudentPoll.SelectStudentsClassPoll(ViewState["NCode"].ToString(), ViewState["SchoolID"].ToString(), ForceReg, null, false, ClassCode);
        Repeater1.DataBind();
    }
}
