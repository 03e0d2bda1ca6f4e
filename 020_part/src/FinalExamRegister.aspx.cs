/*
 * Code-behind for a guest final exam registration page, holding one Literal control field and a
 * Load handler with an empty body.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;

//-------------------------------------------------------------------//
//-------- 	Final Exam Registration Page	---------//
//-------------------------------------------------------------------//
public partial class Guest_FinalExamRegister : System.Web.UI.Page
{
    protected Literal FailureText;

    /// <summary>
    /// ASP.NET calls this during the page's Load stage on every request, postbacks included.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
}
