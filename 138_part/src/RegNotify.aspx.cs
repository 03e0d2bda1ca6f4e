/*
 * Shows the outcome of a guest registration on every load. Page_Load copies the Guest cookie
 * values and the st and reg query values into ViewState, then fills up to three public message
 * strings. st controls the first block, reg the second block plus an invoice link, and a session
 * message the third block.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class Guest_RegNotify  : System.Web.UI.Page
{
    protected HtmlGenericControl div1;
    protected HtmlAnchor btnResid;
    protected HtmlGenericControl div2;
    protected HtmlGenericControl div3;

    /// <summary>
    /// Each stays empty unless Page_Load finds its trigger: st, reg or a non-empty GuestMsg.
    /// </summary>
    public string txtMessage1 = "";
    public string txtMessage2 = "";
    public string txtMessage3 = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Default "0" keeps the invoice link's ID defined when no Guest cookie exists, giving
        // RegInvoice.aspx?ID=0.
        ViewState["RegCode"] = "0";
        if (Request.Cookies["Guest"] != null)
        {
            ViewState["RegCode"] = Request.Cookies["Guest"]["RegCode"];
            ViewState["NCode"] = Request.Cookies["Guest"]["NCode"];
        }
        if (Request.QueryString["st"] != "" && Request.QueryString["st"] != null)
        {
            ViewState["st"] = Request.QueryString["st"];
        }        
        if(Request.QueryString["reg"] != "" && Request.QueryString["reg"] != null)
        {
            ViewState["reg"] = Request.QueryString["reg"];
        }        
        // Only "0" means success; any other value, such as "1" or "abc", shows the danger alert.
        if(ViewState["st"] != null)
        {
            if(ViewState["st"].ToString() == "0")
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
        if(ViewState["reg"] != null)
        {
            if(ViewState["reg"].ToString() == "0")
            {
                txtMessage2 = "<p>ثبت نام شما در دوره و کلاس انتخابی با موفقیت انجام شد</p>";
                div2.Attributes["class"] = "alert alert-success";
                // ID comes from the cookie's RegCode, or the default set earlier.
                btnResid.Attributes["href"] = "RegInvoice.aspx?ID=" + ViewState["RegCode"];
                btnResid.Visible = true;
            }
            else
            {
                txtMessage2 = "<p>ثبت نام شما در دوره و کلاس انتخابی به علت بروز خطا انجام نشد</p>";
                div2.Attributes["class"] = "alert alert-danger";
            }
        }
        // Hidden first so the block appears only when a non-empty session message exists.
        div3.Visible = false;
        if(Session["GuestMsg"] != null && Session["GuestMsg"].ToString() != "")
        {
            txtMessage3 = Session["GuestMsg"].ToString();
            div3.Visible = true;
        }
    }
}
