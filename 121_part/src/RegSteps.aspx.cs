using System;

// The reseller's steps after Registration.aspx picks a class for its student (RegSteps.aspx?NCode=…&ClassCode=…): the
// student's steps, for the reseller's school; the registration's info is the reseller's RegistrationInfo.aspx.
public class Reseller_RegSteps : Students_RegSteps
{
    protected override void Page_Load(object sender, EventArgs e)
    {
        if (Session["Customer_ID"] == null)
        {
            Response.Redirect("~/Reseller/Login.aspx");
            return;
        }
        if (IsPostBack) return;
        ViewState["NCode"] = Request.QueryString["NCode"];
        ViewState["SchoolID"] = Session["SchoolID"].ToString();
        LoadClass(Request.QueryString["ClassCode"]);
    }
}
