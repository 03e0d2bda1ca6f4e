/*
 * Code-behind page class whose load handler runs no logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Reseller_AccessDenied : System.Web.UI.Page
{
    /// <summary>
    /// Left empty, so loading the page sets no state here.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
