/*
 * Handles a branch's inquiry page. The GET action renders an empty form. The captcha-checked POST
 * looks up a customer by Customer_NCode and loads their registrations and certificates, or looks
 * up certificates by CertificateIssue_Number. It returns the same view as a partial view, with
 * errors kept in TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Mvc;
using BotDetect.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class HomeBranchInquiryController : Controller
    {

        public ActionResult Index(long BranchID = 0)
        {
            PortalInquiryModel model = new PortalInquiryModel();
            TempData["BranchID"] = BranchID;
            return View("~/Views/HomeBranch/Inquiry.cshtml", model);
        }

        /// <summary>
        /// The BotDetect filter runs before the action and adds a model error when the captcha
        /// answer is wrong, which sends the action to the else branch below.
        /// </summary>
        [CaptchaValidationActionFilter("SolmedexCaptchaCode", "SolmedexCaptcha", "Wrong Captcha!")]
        [HttpPost]
        public ActionResult Index(long BranchID = 0, string Customer_NCode = "", string CertificateIssue_Number = "")
        {
            PortalInquiryModel model = new PortalInquiryModel();
            TempData["BranchID"] = BranchID;
            try
            {
                if (ModelState.IsValid)
                {
                    long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                    // Customer_NCode takes precedence: when both values are given, the certificate
                    // number is ignored.
                    if (!string.IsNullOrEmpty(Customer_NCode))
                    {
                        List<BranchCustomer> list = BranchCustomer.SelectBranchCustomerByNCode(Customer_NCode, null, BranchID, 1);
                        // Only the first matching customer is used. With no match, both lists keep
                        // whatever PortalInquiryModel starts with.
                        if (list.Count > 0)
                        {
                            long CustomerID = list.First().Customer_ID;
                            // Page 1 with a page size of int.MaxValue returns all of the
                            // customer's registrations in one page.
                            model.RegistrationList = Registration.SelectAllRegistrationReport(1, int.MaxValue, CompanyID, BranchID, null, null, null, null, null, null, CustomerID, null, null, null, null, false, false, null, null, null, null, null, 0, null, null);
                            model.CertificateList = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(CustomerID, CompanyID, BranchID, null, null);
                        }
                    }
                    else if (!string.IsNullOrEmpty(CertificateIssue_Number))
                    {
                        model.CertificateList = Edu_CertificateIssue.SelectAllEdu_CertificateIssueByNumber(CompanyID, CertificateIssue_Number);
                    }
                }
                else
                {
                    // Shown when the captcha check fails.
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/HomeBranch/Inquiry.cshtml", model);
        }
    }
}
