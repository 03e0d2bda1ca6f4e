/*
 * Serves a company's agency requests in the company portal. Index returns the shell view, and Data
 * renders one page of requests for the company whose ID comes from the encrypted Solmedex cookie.
 * Delete, Confirmed and Read each change a single request, but only after OwnsRequest reloads that
 * company's whole request list and finds the ID in it, so every action depends on the same cookie
 * entry. Exceptions are never rethrown. Their messages go to TempData or, for Read, into the
 * response body.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Collections.Generic;
using Stimulsoft.Report;
using QuameTia;
using Newtonsoft.Json;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyPortalRequestAgencyController : Controller
    {
        /// <summary>
        /// Rows per page in Data. The same value is handed to GetPageCount, so the page count and
        /// the page query stay in step.
        /// </summary>
        private int pageSize = 10;

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyPortal/RequestAgency/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public ActionResult Data(int PageIndex = 1)
        {
            List<Por_RequestAgency> Por_RequestAgency_List = new List<Por_RequestAgency>();
            // These defaults are set before the try so that, when the cookie or a query fails, the
            // view still gets page 1 of 0 alongside the empty list.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 1;
            try
            {
                // Stays 0 when the cookie or its CompanyID entry is missing. A CompanyID that is
                // not a number makes long.Parse throw, and its message is shown instead.
                long RequestAgency_Company_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        RequestAgency_Company_Ref = long.Parse(cookie["CompanyID"]);
                    }
                }

                int _PageIndex = PageIndex;
                int pageCount = GlobalFunctions.GetPageCount(Por_RequestAgency.SelectAllPor_RequestAgencyCount(RequestAgency_Company_Ref), pageSize);
                // The upper clamp runs first, so with no rows (pageCount 0) the index drops to 0
                // and the next line lifts it to 1. For example, PageIndex 7 with 3 pages becomes
                // 3, and PageIndex -2 becomes 1.
                if (_PageIndex > pageCount) _PageIndex = pageCount;
                if (_PageIndex <= 0) _PageIndex = 1;

                Por_RequestAgency_List = Por_RequestAgency.SelectAllPor_RequestAgency(_PageIndex, pageSize, RequestAgency_Company_Ref);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyPortal/RequestAgency/Data.cshtml", Por_RequestAgency_List);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Throwing lets the shared catch put the access message in TempData, so a request
                // not in the company's list is never deleted.
                if (!OwnsRequest(ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Por_RequestAgency.DeletePor_RequestAgency(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Only local URLs are followed; an empty or external returnUrl falls back to the
            // request list.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/RequestAgency");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Confirmed(long ID = 0, bool RequestAgency_Confirmed = false, string returnUrl = "")		
        {
            try
            {
                if (!OwnsRequest(ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // Only the ID and the new flag are filled in; the flag comes from the query and is
                // false when absent.
                Por_RequestAgency.UpdatePor_RequestAgency_Confirmed(new Por_RequestAgency { RequestAgency_ID = ID, RequestAgency_Confirmed = RequestAgency_Confirmed });
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/RequestAgency");
        }

        [Authorize(Roles = "Company")]
        public ContentResult Read(long ID = 0)
        {
            // The client gets "1" on success and the exception message otherwise, so any other
            // body means the update did not happen.
            string result = "1";
            try
            {
                if (!OwnsRequest(ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Por_RequestAgency.UpdatePor_RequestAgency_Read(new Por_RequestAgency { RequestAgency_ID = ID, RequestAgency_Read = true });
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return Content(result);
        }

        /// <summary>
        /// Returns true only when the cookie holds a CompanyID and ID is among that company's
        /// requests. A missing cookie, an empty CompanyID or zero requests all give false, and
        /// callers then throw.
        /// </summary>
        private bool OwnsRequest(long ID)
        {
            if (Request.Cookies["Solmedex"] == null) return false;
            var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
            if (string.IsNullOrEmpty(cookie["CompanyID"])) return false;
            long companyRef = long.Parse(cookie["CompanyID"]);
            int count = Convert.ToInt32(Por_RequestAgency.SelectAllPor_RequestAgencyCount(companyRef));
            if (count <= 0) return false;
            // Asking for page 1 with a page size equal to the total count loads every request of
            // the company at once; for example, 23 requests give one page of 23. The zero check
            // above avoids asking for an empty page.
            return Por_RequestAgency.SelectAllPor_RequestAgency(1, count, companyRef).Exists(x => x.RequestAgency_ID == ID);
        }
    }
}
