using System;
using System.Web.Configuration;

// The print of a reseller's registration (RegInvoice.aspx?ID=<RegisterCode>, RegistrationInfo's print link): the
// student's invoice, for the reseller's school.
public class Reseller_RegInvoice : Students_RegInvoice
{
    protected new void Page_Load(object sender, EventArgs e)
    {
        if (Session["Customer_ID"] == null)
        {
            Response.Redirect("~/Reseller/Login.aspx");
            return;
        }
        ViewState["RegCode"] = Request.QueryString["ID"];
        ViewState["NCode"] = Registration.GetNCodeByRegCode(ViewState["RegCode"]);
        ViewState["SchoolID"] = Session["SchoolID"].ToString();
        CenterName = WebConfigurationManager.AppSettings["CenterName"];
        StudentName = WebConfigurationManager.AppSettings["StudentName"];
        GetStudentInfo();
        GetWaitRegInfo();
        GetSchoolInfo();
    }
}
