/*
 * Serves the branch user's document pages. Index renders only a shell view, while Data pages
 * through documents filtered by the branch and year read from the encrypted "Solmedex" cookie.
 * Delete and Ok each change one document and then redirect through LocalReturnUrl. Info loads one
 * document with its detail lines and totals. Every action catches exceptions and passes the
 * message to the view in TempData instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchPortalDocumentController : Controller
    {
        /// <summary>
        /// The same page size is passed to both the count query and the page query, so the page
        /// count always matches the rows actually returned.
        /// </summary>
        int pageSize = 10;
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchPortal/Document/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1)
        {
            List<Documents> _DocumentList = new List<Documents>();
            // Defaults are set before the try block, so the view still gets values if anything
            // below throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.DocumentID = 0;
            try
            {
                // Both IDs stay 0 when the cookie or its values are absent, and 0 is then passed
                // to the queries as the filter.
                long BranchID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // long.Parse throws on a non-numeric value, and the catch turns that into an
                    // error message.
                    if (!string.IsNullOrEmpty(ck["BranchID"])) BranchID = long.Parse(ck["BranchID"]);
                    if (!string.IsNullOrEmpty(ck["YearID"])) YearID = long.Parse(ck["YearID"]);
                }
                var currPageIndex = PageIndex;
                var recordCount = Documents.SelectAllDocumentsCount(BranchID, false, null, YearID, null, null, null, null, null);
                var pageCount = GlobalFunctions.GetPageCount(recordCount, pageSize);
                // The index is clamped to the valid range. For example, with pageCount 3 and
                // PageIndex 7 the index becomes 3. With no records, pageCount 0 first sets it to
                // 0, and the next line raises it to 1.
                if (currPageIndex > pageCount) currPageIndex = pageCount;
                if (currPageIndex <= 0) currPageIndex = 1;
                _DocumentList = Documents.SelectAllDocuments(currPageIndex, pageSize, BranchID, false, null, YearID, null, null, null, null, null);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = currPageIndex;
                ViewBag.DocumentID = _DocumentList.Count > 0 ? _DocumentList.First().Document_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchPortal/Document/Data.cshtml", _DocumentList);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // A non-empty result is the reason deletion is blocked. Its leading and trailing
                // dashes and spaces are trimmed before it is shown.
                var _Str = Str_Document.CanDeleteStr_Document(ID);
                if (!string.IsNullOrEmpty(_Str))
                {
                    TempData["Error"] = "امکان حذف وجود ندارد:" + _Str.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Str_Document.DeleteStr_Document(ID);
                    TempData["Message"] = "اطلاعات حذف شد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Ok(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The flag is set to true without any check, unlike Delete.
                Str_Document.UpdateStr_Document_Ok(ID, true);
                TempData["Message"] = "فاکتور تائید شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        private string LocalReturnUrl(string returnUrl)
        {
            // Only a non-empty local URL is honoured; anything else falls back to Index, so the
            // redirect never leaves the site.
            if (!string.IsNullOrEmpty(returnUrl) && Url.IsLocalUrl(returnUrl)) return returnUrl;
            return Url.Action("Index");
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Info(long ID = 0)
        {
            var _Res = new BranchInvoiceUpdateModel();
            ViewBag.Price = 0;
            ViewBag.Tax = 0;
            try
            {
                _Res.Document = Str_Document.SelectStr_Document(ID);
                _Res.DocumentDetailList = DocumentDetails.SelectAllDocumentDetails(ID);
                // The discount is subtracted once per line, not per unit. For example, count 2,
                // unit price 50 and discount 10 give 90.
                ViewBag.Price = _Res.DocumentDetailList.Sum(x => (decimal)x.DocumentDtl_Count * x.DocumentDtl_UnitPrice - x.DocumentDtl_Discount);
                // Tax is computed on the undiscounted amount. For example, count 2, unit price 50
                // and tax 9 give 9.
                ViewBag.Tax = _Res.DocumentDetailList.Sum(x => (decimal)x.DocumentDtl_Count * (x.DocumentDtl_UnitPrice * (decimal)x.DocumentDtl_AddedTax / 100));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchPortal/Document/Info.cshtml", _Res);
        }
    }
}
