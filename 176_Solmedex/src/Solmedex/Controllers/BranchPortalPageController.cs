/*
 * Lists, creates, edits and deletes portal pages for a user in the Branch role. Each action scopes
 * its work to the company and branch IDs read from the decrypted "Solmedex" cookie. Index loads
 * the matching pages and renders a fixed view. Delete and Register first check an existing page
 * with IsOwnPage, then redirect back to the list and pass the outcome through TempData. Any
 * exception is caught, and its message is stored in TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchPortalPageController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts as an empty list so the view still gets a model when reading the cookie or
            // running the query throws.
            List<QuameTia.Por_Page> Pages = new List<QuameTia.Por_Page>();
            try
            {
                // Both IDs stay 0 when the cookie or one of its keys is missing or empty, and the
                // query then runs with those zeros.
                long CompanyVal = 0;
                long BranchVal = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie DecryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(DecryptedCookie["CompanyID"]))
                    {
                        // Int64.Parse throws on non-numeric text, and the catch below turns that
                        // into the error shown to the user.
                        CompanyVal = Int64.Parse(DecryptedCookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(DecryptedCookie["BranchID"]))
                    {
                        BranchVal = Int64.Parse(DecryptedCookie["BranchID"]);
                    }
                }

                // Only the company and branch filters are given here, and the three trailing
                // arguments are passed as null.
                Pages = QuameTia.Por_Page.SelectAllPor_Page(CompanyVal, BranchVal, null, null, null);
            }
            catch (Exception exc)
            {
                TempData["Error"] = exc.Message;
            }
            // The view path is given in full, so the view does not depend on the controller or
            // action name.
            return View("~/Views/BranchPortal/Page.cshtml", Pages);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(Int64 ID = 0)
        {
            try
            {
                // IsOwnPage returns false when the page is null, so a null lookup result takes the
                // same error path as another branch's page.
                if (!IsOwnPage(QuameTia.Por_Page.SelectPor_Page(ID)))
                {
                    TempData["Error"] = "اطلاعات یافت نشد.";
                    return Redirect("/Branch/Portal/Page");
                }
                QuameTia.Por_Page.DeletePor_Page(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception exc)
            {
                TempData["Error"] = exc.Message;
            }
            return Redirect("/Branch/Portal/Page");
        }

        [Authorize(Roles = "Branch")]
        [ValidateInput(false)]
        public RedirectResult Register(
            string Page_ID = "0",
            string Page_Title = "",
            string Page_MetaDescription = "",
            string Page_MetaKeyword = "",
            string Page_Body = "",
            string Page_Active = ""
        )
        {
            try
            {
                QuameTia.Por_Page page = new QuameTia.Por_Page();
                // "0" marks a new page. Any other value must parse as Int64, or the catch reports
                // the parse error.
                if (Page_ID != "0")
                {
                    page = QuameTia.Por_Page.SelectPor_Page(Int64.Parse(Page_ID));
                    if (!IsOwnPage(page))
                    {
                        TempData["Error"] = "اطلاعات یافت نشد.";
                        return Redirect("/Branch/Portal/Page");
                    }
                }

                page.Page_Title = Page_Title;
                page.Page_MetaDescription = Page_MetaDescription;
                page.Page_MetaKeyword = Page_MetaKeyword;
                page.Page_Body = Page_Body;
                // A checked HTML checkbox posts "on" by default and an unchecked one posts
                // nothing, so any other value saves the page as inactive.
                page.Page_Active = Page_Active == "on" ? true : false;

                if (Page_ID != "0")
                {
                    QuameTia.Por_Page.UpdatePor_Page(page);
                }
                else
                {
                    // A new page takes its company and branch from the cookie, not the form, so
                    // its owner IDs match what IsOwnPage compares on later edits.
                    long CompanyVal = 0;
                    long BranchVal = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie DecryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!String.IsNullOrEmpty(DecryptedCookie["CompanyID"]))
                        {
                            CompanyVal = Int64.Parse(DecryptedCookie["CompanyID"]);
                        }
                        if (!String.IsNullOrEmpty(DecryptedCookie["BranchID"]))
                        {
                            BranchVal = Int64.Parse(DecryptedCookie["BranchID"]);
                        }
                    }

                    page.Page_Alias = "";
                    page.Page_IsStatic = false;
                    page.Page_Company_Ref = CompanyVal;
                    page.Page_Branch_Ref = BranchVal;
                    page.Page_Visit = 0;

                    QuameTia.Por_Page.InsertPor_Page(ref page);

                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exc)
            {
                TempData["Error"] = exc.Message;
            }
            return Redirect("/Branch/Portal/Page");
        }

        private bool IsOwnPage(QuameTia.Por_Page page)
        {
            long CompanyVal = 0;
            long BranchVal = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie DecryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(DecryptedCookie["CompanyID"]))
                {
                    CompanyVal = Int64.Parse(DecryptedCookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(DecryptedCookie["BranchID"]))
                {
                    BranchVal = Int64.Parse(DecryptedCookie["BranchID"]);
                }
            }

            // Both IDs must match. For example, cookie company 5 and branch 2 against a page with
            // company 5 and branch 3 gives false.
            return page != null && page.Page_Company_Ref == CompanyVal && page.Page_Branch_Ref == BranchVal;
        }
    }
}
