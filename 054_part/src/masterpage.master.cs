/*
 * Code-behind for an ASP.NET master page: fields bind its stylesheet link, two content
 * placeholders and the form, and two properties give typed access to the request's profile and
 * application object.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class MasterPage : System.Web.UI.MasterPage
{
    protected HtmlLink skin_color;
    protected ContentPlaceHolder head;
    protected ContentPlaceHolder ContentPlaceHolder1;
    protected HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            // A direct cast, so this throws InvalidCastException if the context's profile is
            // another type.
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
