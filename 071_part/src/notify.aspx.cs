/*
 * Builds up to three notices for a guest page from the query string and session. The "st" and
 * "wait" values each choose a success or failure message and a matching alert style for div1 and
 * div2. A session message fills div3. Query values are first copied into ViewState, so a postback
 * without them still shows the earlier notices.
 */
#region

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

#endregion

public class Guest_Notify : Page
{
    protected Label lblResult;
    protected HtmlGenericControl div1;
    protected HtmlGenericControl div2;
    protected HtmlGenericControl div3;

    /// <summary>
    /// Public so the page markup can emit them; each stays empty when its condition is not met,
    /// leaving that notice blank.
    /// </summary>
    public string txtMessage1 = "", txtMessage2 = "", txtMessage3 = "";
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only a non-empty value overwrites ViewState; an absent or empty parameter keeps whatever
        // an earlier request of this page stored.
        if (Request.QueryString["st"] != "" && Request.QueryString["st"] != null)
        {
            ViewState["st"] = Request.QueryString["st"];
        }

        if (Request.QueryString["wait"] != "" && Request.QueryString["wait"] != null)
        {
            ViewState["wait"] = Request.QueryString["wait"];
        }

        #region Notice First Part

        if (ViewState["st"] != null)
        {
            // Only the exact string "0" counts as success; any other value, such as "1" or "abc",
            // gets the failure text and danger style.
            if (ViewState["st"].ToString() == "0")
            {
                txtMessage1 = "<p>تشکیل پرونده شما با موفقیت انجام شد و اطلاعات کاربری جهت ورود به سامانه به پست الکترونیکی شما ارسال شد</p>";

                div1.Attributes["class"] = "alert alert-success";
            }
            else
            {
                txtMessage1 = "<p>تشکیل پرونده شما به علت بروز خطا انجام نشد</p>";

                div1.Attributes["class"] = "alert alert-danger";
            }
        }

        #endregion

        #region Notice Second Part

        if (ViewState["wait"] != null)
        {
            if (ViewState["wait"].ToString() == "0")
            {
                // The success text adds a button linking to PrintWaitReg.aspx, opened in a new
                // tab.
                txtMessage2 = "<p>پیش ثبت نام شما در دوره انتخابی با موفقیت انجام شد</p><p><a href=\"PrintWaitReg.aspx\" target=\"_blank\" class=\"btn btn-success\">چاپ رسید</a></p>";

                div2.Attributes["class"] = "alert alert-success";
            }
            else
            {
                txtMessage2 = "<p>پیش ثبت نام شما در دوره انتخابی به علت بروز خطا انجام نشد</p>";

                div2.Attributes["class"] = "alert alert-danger";
            }
        }

        #endregion

        #region Notice Third Part

        // Hidden on every load, so div3 shows only while the session holds a non-empty message;
        // nothing here clears it, so it reappears on later loads.
        div3.Visible = false;
        if (Session["GuestMsg"] != null && Session["GuestMsg"].ToString() != "")
        {
            txtMessage3 = Session["GuestMsg"].ToString();
            div3.Visible = true;
        }

        #endregion
    }
}
