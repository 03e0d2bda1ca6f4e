/*
 * Serves a branch user's FAQ pages. Index returns an empty shell view, and Data renders one page
 * of FAQ rows filtered by the company and branch IDs decrypted from the site cookie. Delete and
 * Register change rows and then redirect. Before touching an existing row, they call
 * BranchOwnsFaq, which reads the same cookie again and searches the branch's rows. Every outcome,
 * good or bad, is put in TempData so the page reached by the redirect can show it.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace Solmedex.Controllers
{
    public class BranchPortalFaqController : Controller
    {
        /// <summary>
        /// Number of rows per page; Data passes it to both the page-count calculation and the row
        /// fetch so the two agree.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchPortal/Faq/Index.cshtml");
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1, string Confirmed = "0")
        {
            List<Por_Faq> Rows = new List<Por_Faq>();
            // These defaults are set before the try so the view still gets values when any step
            // below throws.
            ViewBag.Confirmed = Confirmed;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // The IDs stay 0 when the cookie or a key is missing; a non-numeric value makes
                // Int64.Parse throw, and the catch turns that into an error message.
                Int64 CompanyID = 0;
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["CompanyID"])) { CompanyID = Int64.Parse(cookies["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = Int64.Parse(cookies["BranchID"]); }
                }
                bool? _Confirmed = null;
                // "0" means no filter (null); "true" selects confirmed rows, and any other value
                // selects unconfirmed ones.
                if (Confirmed != "0") { _Confirmed = Confirmed == "true"; }

                int _PageIndex = PageIndex;
                int PageCount = GlobalFunctions.GetPageCount(Por_Faq.SelectAllPor_FaqCount(CompanyID, BranchID, _Confirmed), pageSize);
                // The page is clamped down to PageCount first and then raised to at least 1, so a
                // count of 0 still ends on page 1. For example, PageIndex 7 with 3 pages becomes
                // 3.
                if (_PageIndex > PageCount) { _PageIndex = PageCount; }
                if (_PageIndex <= 0) { _PageIndex = 1; }
                Rows = Por_Faq.SelectAllPor_Faq(_PageIndex, pageSize, CompanyID, BranchID, _Confirmed);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                // On failure the view still receives the empty list created above.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/Faq/Data.cshtml", Rows);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // Throwing sends control to the catch, so the row is not deleted and the exception
                // message becomes the error shown.
                if (!BranchOwnsFaq(ID)) { throw new UnauthorizedAccessException(); }
                Por_Faq.DeletePor_Faq(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }
        [Authorize(Roles = "Branch")]
        [ValidateInput(false)]
        public RedirectResult Register(string Faq_ID = "0", string Faq_Question = "", string Faq_Answer = "", string Faq_Confirmed = "", string Faq_Date = "", string Faq_Email = "", string returnUrl = "")
        {
            try
            {
                Por_Faq newRow = new Por_Faq();
                newRow.Faq_ID = Int64.Parse(Faq_ID);
                newRow.Faq_Question = Faq_Question;
                newRow.Faq_Answer = Faq_Answer;
                newRow.Faq_Date = GlobalFunctions.ConvertPersianDate(Faq_Date);
                // A ticked checkbox posts "on"; an unticked one posts nothing, which leaves the
                // default "" and gives false.
                newRow.Faq_Confirmed = Faq_Confirmed == "on";
                newRow.Faq_Email = Faq_Email;

                // A non-zero ID edits an existing row and must pass the ownership check. A zero ID
                // inserts a new row whose company and branch come from the cookie, never from the
                // form.
                if (Faq_ID != "0")
                {
                    if (!BranchOwnsFaq(newRow.Faq_ID)) { throw new UnauthorizedAccessException(); }
                    Por_Faq.UpdatePor_Faq(newRow);
                }
                else
                {
                    Int64 CompanyID = 0;
                    Int64 BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookies["CompanyID"])) { CompanyID = Int64.Parse(cookies["CompanyID"]); }
                        if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = Int64.Parse(cookies["BranchID"]); }
                    }

                    newRow.Faq_Company_Ref = CompanyID;
                    newRow.Faq_Branch_Ref = BranchID;
                    newRow.Faq_FullName = "";
                    Por_Faq.InsertPor_Faq(ref newRow);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        private string LocalReturnUrl(string returnUrl)
        {
            // Url.IsLocalUrl rejects absolute URLs to other hosts and empty strings, so those fall
            // back to this controller's Index.
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }

        private bool BranchOwnsFaq(Int64 ID)
        {
            Int64 CompanyID = 0;
            Int64 BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookies["CompanyID"])) { CompanyID = Int64.Parse(cookies["CompanyID"]); }
                if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = Int64.Parse(cookies["BranchID"]); }
            }
            // Asks for the branch's total count and then fetches one page of exactly that size, so
            // every row of the branch is scanned in a single call. With no rows, the method
            // returns false at once.
            int count = Convert.ToInt32(Por_Faq.SelectAllPor_FaqCount(CompanyID, BranchID, null));
            if (count <= 0) { return false; }
            foreach (Por_Faq row in Por_Faq.SelectAllPor_Faq(1, count, CompanyID, BranchID, null))
            {
                if (row.Faq_ID == ID) { return true; }
            }
            return false;
        }
    }
}
