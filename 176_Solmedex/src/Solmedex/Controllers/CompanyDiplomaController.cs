/*
 * Serves the company's diploma list with add, edit and delete, all tied to the company ID read
 * from the decrypted "Solmedex" cookie (0 when absent). Edits and deletes go through
 * EnsureCompanyDiploma first, so only IDs in that company's list are changed. Any exception
 * becomes TempData["Error"], and the action still renders or redirects.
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
    public class CompanyDiplomaController : Controller
    {
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Index()
        {
            // Stays empty when loading fails, so the view renders with no rows beside the error.
            List<Pub_Diploma> diplomaList = new List<Pub_Diploma>();
            try
            {
                //-----------------------------------------
                long companyID = 0;
                //-----------------------------------------
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted first. A non-numeric CompanyID makes long.Parse
                    // throw, and the catch below handles it.
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                //-----------------------------------------
                diplomaList = Pub_Diploma.SelectAllPub_Diploma(companyID);
                //-----------------------------------------
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Diploma.cshtml", diplomaList);
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Register(string Diploma_ID = "0", string Diploma_Name = "", string Diploma_LName = "")
        {
            try
            {
                Pub_Diploma diploma = new Pub_Diploma();
                // A non-numeric ID throws here, before any lookup or save.
                diploma.Diploma_ID = long.Parse(Diploma_ID);
                // Both names go through the same two-step normalization, digits first and then
                // letters, before they are stored.
                diploma.Diploma_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Diploma_Name));
                diploma.Diploma_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Diploma_LName));
                // Only the exact string "0" inserts. Any other text, even "00", takes the update
                // path and its ownership check.
                if (Diploma_ID != "0")
                {
                    EnsureCompanyDiploma(diploma.Diploma_ID);
                    Pub_Diploma.UpdatePub_Diploma(diploma);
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
                    // Only new rows get a company reference; on the update path the object's
                    // reference is left unset.
                    diploma.Diploma_Company_Ref = companyID;
                    //-----------------------------------------
                    Pub_Diploma.InsertPub_Diploma(ref diploma);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Diploma");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // The ownership check runs first. An ID outside the company's list throws the
                // not-found message before any usage check or delete.
                EnsureCompanyDiploma(ID);
                var exists = Pub_Diploma.CanDeleteDiploma(ID);
                // Non-empty text means the diploma is still in use, so only the error is set and
                // the row stays.
                if (!string.IsNullOrEmpty(exists))
                {
                    // Only leading and trailing dashes and spaces are trimmed, so "- X -" is shown
                    // as "X".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + exists.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Pub_Diploma.DeletePub_Diploma(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Success and failure both return to the list, which shows whichever TempData message
            // was set.
            return Redirect("/Company/Diploma");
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

        private void EnsureCompanyDiploma(long id)
        {
            // Loads all of the company's diplomas and matches the ID in memory. It throws
            // InvalidOperationException when the ID is absent.
            if (!Pub_Diploma.SelectAllPub_Diploma(GetCompanyID()).Any(d => d.Diploma_ID == id))
            {
                throw new InvalidOperationException("اطلاعات یافت نشد.");
            }
        }
    }
}
