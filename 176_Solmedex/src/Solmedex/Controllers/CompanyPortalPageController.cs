/*
 * Lets a logged-in company list, create, edit and delete its own portal pages. The company ID
 * comes from the encrypted "Solmedex" cookie; Index filters the list by it, and Delete and
 * Register check ownership with it before they write anything. Every action catches exceptions and
 * puts the message in TempData["Error"]. Delete and Register always end with a redirect back to
 * the page list.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    // صفحات ثابت در پنل شرکت
    public class CompanyPortalPageController : Controller
    {
        //صفحات ثابت
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // The list starts empty, so the view still gets a model when the lookup throws.
            List<Por_Page> Lst = new List<Por_Page>();
            try
            {
                long CompanyID = 0;
                #region Get Login
                // With no cookie or an empty CompanyID, CompanyID stays 0. A non-numeric value
                // makes long.Parse throw, and the catch block shows its message.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);

                    }
                }
                #endregion

                Lst = Por_Page.SelectAllPor_Page(CompanyID, null, null, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The view is named by full path, and it is returned on both the success and the error
            // path.
            return View("~/Views/CompanyPortal/Page.cshtml", Lst);
        }

        // حذف صفحات ثابت
        [Authorize(Roles = "Company")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                Por_Page Page = Por_Page.SelectPor_Page(ID);
                // The page must exist and belong to the cookie's company. If not, the action
                // redirects without deleting and sets no message.
                if (Page == null || Page.Page_Company_Ref != GetLoginCompanyID())
                {
                    return Redirect("/Company/Portal/Page");
                }

                Por_Page.DeletePor_Page(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Portal/Page");
        }

        // ثبت صفحات ثابت
        [ValidateInput(false)]
        [Authorize(Roles = "Company")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Register(string Page_ID = "0", string Page_Title = "", string Page_MetaDescription = "", string Page_MetaKeyword = "", string Page_Body = "", string Page_Active = "")
        {

            try
            {
                Por_Page page = new Por_Page();
                // "0" marks a new page. Any other value must parse as a long, or the catch block
                // reports the error.
                if (Page_ID != "0")
                {
                    page = Por_Page.SelectPor_Page(long.Parse(Page_ID));
                    if (page == null || page.Page_Company_Ref != GetLoginCompanyID())
                    {
                        return Redirect("/Company/Portal/Page");
                    }

                }

                page.Page_Title = Page_Title;
                page.Page_MetaDescription = Page_MetaDescription;
                page.Page_MetaKeyword = Page_MetaKeyword;
                page.Page_Body = Page_Body;
                // An HTML checkbox posts "on" only when it is checked. When unchecked it sends
                // nothing, so the default "" gives false.
                page.Page_Active = Page_Active == "on";


                if (Page_ID != "0")
                {
                    Por_Page.UpdatePor_Page(page);
                }
                else
                {
                    long CompanyID = 0;
                    #region Get Login
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookie["CompanyID"]);

                        }
                    }
                    #endregion

                    // These fields are set only on insert. An update keeps the stored alias,
                    // static flag, branch, company and visit count.
                    page.Page_Alias = "";
                    page.Page_IsStatic = false;
                    page.Page_Company_Ref = CompanyID;
                    page.Page_Branch_Ref = null;
                    page.Page_Visit = 0;
                    // The page is passed by ref, so InsertPor_Page can change or replace the
                    // caller's object.
                    Por_Page.InsertPor_Page(ref page);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Portal/Page");
        }

        /// <summary>
        /// Returns 0 when the cookie or its CompanyID value is missing or empty. The ownership
        /// checks compare this value with Page_Company_Ref.
        /// </summary>
        private long GetLoginCompanyID()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
            }
            return CompanyID;
        }
    }
}
