/*
 * Serves the company's education list with add, edit and delete, scoped by the company ID read
 * from the decrypted "Solmedex" cookie (0 when absent). EnsureCompanyEducation runs before any
 * edit or delete of an existing ID and throws unless the ID is in the company's list. Every
 * exception becomes TempData["Error"], and the action still renders or redirects.
 */
using BotDetect.Web.Mvc;
using Solmedex.Models;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyEducationController : Controller
    {
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Index()
        {
            // Stays empty if loading throws, so the view still receives a list with no rows.
            List<Pub_Education> educationList = new List<Pub_Education>();
            try
            {
                //-----------------------------------------
                long companyID = 0;
                //-----------------------------------------
                if (Request.Cookies["Solmedex"] != null)
                {
                    // Decrypted before reading. A non-numeric CompanyID makes long.Parse throw,
                    // and the catch below handles it.
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                //-----------------------------------------
                educationList = Pub_Education.SelectAllPub_Education(companyID);
                //-----------------------------------------
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Education.cshtml", educationList);
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Register(string Education_ID = "0", string Education_Name = "", string Education_LName = "")
        {
            try
            {
                Pub_Education education = new Pub_Education();
                // A non-numeric ID throws here, before anything is saved.
                education.Education_ID = long.Parse(Education_ID);
                // Both names are normalized, digits first and then letters, before they are
                // stored.
                education.Education_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Education_Name));
                education.Education_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Education_LName));
                // Only the exact string "0" inserts. "00" parses to 0 but still takes the update
                // path and its ownership check.
                if (Education_ID != "0")
                {
                    EnsureCompanyEducation(education.Education_ID);
                    Pub_Education.UpdatePub_Education(education);
                }
                else
                {
                    long companyID = 0;
                    //-----------------------------------------
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        {
                            companyID = long.Parse(ck["CompanyID"]);
                        }
                    }
                    // The company reference is set only for new rows; the update path leaves it
                    // unset on the object.
                    education.Education_Company_Ref = companyID;
                    //-----------------------------------------
                    Pub_Education.InsertPub_Education(ref education);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Education");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // An ID outside the company's list throws the not-found message before the usage
                // check or delete.
                EnsureCompanyEducation(ID);
                var exists = Pub_Education.CanDeleteEducation(ID);
                // Non-empty text means the education is still in use, so only the error is set and
                // the row stays.
                if (!string.IsNullOrEmpty(exists))
                {
                    // Only leading and trailing dashes and spaces are trimmed, so "- X -" is shown
                    // as "X".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + exists.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Pub_Education.DeletePub_Education(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Success and failure both return to the list, which shows the TempData message that
            // was set.
            return Redirect("/Company/Education");
        }

        /// <summary>
        /// Uses the same cookie logic as the inline copies and returns 0 when no CompanyID is
        /// stored.
        /// </summary>
        private long GetCompanyID()
        {
            long companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(ck["CompanyID"]))
                {
                    companyID = long.Parse(ck["CompanyID"]);
                }
            }
            return companyID;
        }

        private void EnsureCompanyEducation(long id)
        {
            // Loads the company's whole education list and matches the ID in memory. It throws
            // InvalidOperationException when the ID is absent.
            if (!Pub_Education.SelectAllPub_Education(GetCompanyID()).Any(e => e.Education_ID == id))
            {
                throw new InvalidOperationException("اطلاعات یافت نشد.");
            }
        }
    }
}
