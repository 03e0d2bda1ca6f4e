/*
 * Manages a company's assessments and the detail rows under each one, for users in the Company
 * role. Index lists the company's assessments, which are found through the CompanyID in the
 * encrypted Solmedex cookie. It also stores the first assessment's id in ViewBag.AssessmentID, so
 * the page has an assessment to show details for. DetailsData renders the detail rows of one
 * assessment as a partial view. DetailsRegister and DetailsDelete change those rows and then
 * redirect to a caller-supplied returnUrl, but only when it is local. Edits and deletes of
 * assessments pass through IsOwnAssessment first, and every outcome is reported through TempData
 * Message or Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyAssessmentController : Controller
    {
        #region ارزیابی ها
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // This is set before the try, so the view has a value even when loading fails.
            ViewBag.AssessmentID = 0;
            List<Pay_Assessment> lstAssessment = new List<Pay_Assessment>();

            try
            {
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookiesSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookiesSolmedex["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookiesSolmedex["CompanyID"]);
                    }
                }

                lstAssessment = Pay_Assessment.SelectAllPay_Assessment(CompanyID);

                // If the list holds ids 7 then 9, this gives 7; the order is whatever
                // SelectAllPay_Assessment returns, and an empty list gives 0.
                ViewBag.AssessmentID = lstAssessment.Count > 0 ? lstAssessment.First().Assessment_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/Assessment/Index.cshtml", lstAssessment);
        }

        /// <summary>
        /// Loads the full assessment list for the cookie's company and uses Any to check whether
        /// the id is in it; with no cookie, 0 is passed to the query.
        /// </summary>
        private bool IsOwnAssessment(long id)
        {
            long CompanyID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookiesSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookiesSolmedex["CompanyID"]))
                {
                    CompanyID = long.Parse(cookiesSolmedex["CompanyID"]);
                }
            }

            return Pay_Assessment.SelectAllPay_Assessment(CompanyID).Any(a => a.Assessment_ID == id);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                if (!IsOwnAssessment(ID))
                {
                    // Ids that belong to another company, or that do not exist, get a not-found
                    // message rather than a silent redirect.
                    TempData["Error"] = "اطلاعات یافت نشد.";
                    return Redirect("/Company/Assessment");
                }

                // A non-empty result lists what still uses the assessment, and the delete is
                // refused with that text.
                string canDelete = Pay_Assessment.CanDeleteAssessment(ID);
                if (!string.IsNullOrEmpty(canDelete))
                {
                    // Trim removes the spaces and dashes around the returned list before it is
                    // appended to the message.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + canDelete.Trim(' ', '-');
                }
                else
                {
                    Pay_Assessment.DeletePay_Assessment(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Assessment");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Assessment_ID = "0", string Assessment_Name = "")
        {
            try
            {
                Pay_Assessment obj = new Pay_Assessment();

                obj.Assessment_ID = long.Parse(Assessment_ID);
                obj.Assessment_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Assessment_Name));

                // Only the exact text "0" creates a new record; any other id goes through the
                // ownership check and then an update.
                if (Assessment_ID != "0")
                {
                    if (!IsOwnAssessment(obj.Assessment_ID))
                    {
                        TempData["Error"] = "اطلاعات یافت نشد.";
                        return Redirect("/Company/Assessment");
                    }

                    // Update receives only the id and name, because only those two fields are set
                    // on obj.
                    Pay_Assessment.UpdatePay_Assessment(obj);
                }
                else
                {
                    long CompanyID = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookiesSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookiesSolmedex["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookiesSolmedex["CompanyID"]);
                        }
                    }

                    // A new assessment is tied to the cookie's company, or to 0 when no CompanyID
                    // could be read.
                    obj.Assessment_Company_Ref = CompanyID;
                    Pay_Assessment.InsertPay_Assessment(ref obj);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Assessment");
        }
        #endregion

        #region ارزیابی ها - جزئیات
        [Authorize(Roles = "Company")]
        public RedirectResult DetailsDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The row is deleted by id alone, and any failure is kept in TempData Error for
                // the next page.
                Pay_AssessmentDtl.DeletePay_AssessmentDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Url.IsLocalUrl accepts only paths within this site, so an empty or absolute external
            // returnUrl falls back to the assessment page.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Assessment");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult DetailsData(long ID = 0)
        {
            List<Pay_AssessmentDtl> lstAssessmentDetails = new List<Pay_AssessmentDtl>();

            // Set before loading, so the partial knows its assessment even when the query fails
            // and the list is empty.
            ViewBag.AssessmentID = ID;

            try
            {
                lstAssessmentDetails = Pay_AssessmentDtl.SelectAllPay_AssessmentDtl(ID);
            }
            catch (Exception ex)
            {
                // The partial view does not read this; the message stays in TempData until a later
                // request reads it.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Assessment/Details.cshtml", lstAssessmentDetails);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult DetailsRegister(string AssessmentDtl_ID = "0", string AssessmentDtl_Assessment_Ref = "0", string AssessmentDtl_Amount1 = "0", string AssessmentDtl_Amount2 = "0", string AssessmentDtl_Cent = "0", string returnUrl = "/Company/Assessment/Details/Data")
        {
            try
            {
                Pay_AssessmentDtl obj = new Pay_AssessmentDtl();

                obj.AssessmentDtl_ID = long.Parse(AssessmentDtl_ID);
                obj.AssessmentDtl_Assessment_Ref = long.Parse(AssessmentDtl_Assessment_Ref);
                // decimal.Parse and double.Parse use the server's current culture for separators,
                // and they throw on empty or non-numeric text, which is reported through TempData
                // Error.
                obj.AssessmentDtl_Amount1 = decimal.Parse(AssessmentDtl_Amount1);
                obj.AssessmentDtl_Amount2 = decimal.Parse(AssessmentDtl_Amount2);
                obj.AssessmentDtl_Cent = double.Parse(AssessmentDtl_Cent);

                // As with assessments, only the exact string "0" inserts a new row; any other id
                // updates an existing one.
                if (AssessmentDtl_ID != "0")
                {
                    Pay_AssessmentDtl.UpdatePay_AssessmentDtl(obj);
                }
                else
                {
                    Pay_AssessmentDtl.InsertPay_AssessmentDtl(ref obj);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The default returnUrl is already local, so the fallback is used only when the caller
            // supplies a non-local value.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Assessment/Details/Data");
        }
        #endregion
    }
}
