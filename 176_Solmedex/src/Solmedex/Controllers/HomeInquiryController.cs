/*
 * Serves an inquiry page that looks up records within the portal company: registrations and
 * certificates for a customer code, or certificates by issue number. The GET action renders an
 * empty model. The POST action fills the model's lists and renders the same view, passing any
 * error through TempData.
 */
using System;
using System.Web.Mvc;
using BotDetect.Web.Mvc;
using QuameTia;


namespace Solmedex.Controllers
{
    public class HomeInquiryController : Controller
    {
        public ActionResult Index()
        {
            PortalInquiryModel model = new PortalInquiryModel();
            return View("~/Views/Home/Inquiry.cshtml", model);
        }
        /// <summary>
        /// The captcha filter runs before the action body, and a failed check leaves ModelState
        /// invalid, which the else branch reports.
        /// </summary>
        [HttpPost]
        [CaptchaValidationActionFilter("SolmedexCaptchaCode", "SolmedexCaptcha", "Wrong Captcha!")]
        public ActionResult Index(string Customer_NCode = "", string CertificateIssue_Number = "")
        {
            PortalInquiryModel model = new PortalInquiryModel();
            try
            {
                if (ModelState.IsValid)
                {
                    // Every lookup below is scoped to this company ID.
                    long comID = Pub_Company.Portal_GetCompany().Company_ID;

                    // The customer code takes priority, and the certificate number is used only
                    // when the code is empty. If both are empty, the lists stay unset.
                    if (!string.IsNullOrEmpty(Customer_NCode))
                    {
                        long customerID = Pub_Customer.SelectPub_Customer(Customer_NCode, comID, null, null).Customer_ID;

                        model.RegistrationList = Registration.SelectAllRegistrationReport(1, int.MaxValue, comID, null, null, null, null, null, null, null, customerID, null, null, null, null, false, false, null, null, null, null, null, 0, null, null);

                        model.CertificateList = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(customerID, comID, null, null, null);
                    }
                    else if (!string.IsNullOrEmpty(CertificateIssue_Number))
                    {
                        model.CertificateList = Edu_CertificateIssue.SelectAllEdu_CertificateIssueByNumber(comID, CertificateIssue_Number);
                    }
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The view is returned even after an error, with whatever lists were filled before it.
            return View("~/Views/Home/Inquiry.cshtml", model);
        }

    }
}
