/*
 * Serves the company portal's FAQ pages. Index returns the page shell, Data returns one page of
 * the signed-in company's FAQ entries, and Delete and Register change entries and then redirect.
 * The company is the CompanyID value of the decrypted "Solmedex" cookie, or 0 when the cookie or
 * value is absent. Delete, and updates through Register, first check through OwnsFaq that the
 * stored entry's company reference equals that value; new entries are stamped with it instead.
 * Exceptions are caught and their message placed in TempData["Error"], so every action still
 * returns a view or a redirect.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyPortalFaqController : Controller
    {
        /// <summary>
        /// Rows per page, used both for the page-count calculation and for the paged select in
        /// Data.
        /// </summary>
        private int pageSize = 10;
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Returns the view without a model; the entry list is produced by Data.
            return View("~/Views/CompanyPortal/Faq/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public ActionResult Data(int PageIndex = 1, string Confirmed = "0")
        {
            List<Por_Faq> lst = new List<Por_Faq>();
            // These defaults are what the view receives if the try block fails before paging is
            // worked out.
            ViewBag.Confirmed = Confirmed;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long para = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        para = Convert.ToInt64(myCookie["CompanyID"]);
                    }
                }

                bool? ConfirmedPara = null;
                // A Confirmed value of "0" means no filter (null). "true" selects confirmed
                // entries, and any other value selects unconfirmed ones.
                if (Confirmed != "0")
                {
                    ConfirmedPara = (Confirmed == "true" ? true : false);
                }

                int RecordCount = Por_Faq.SelectAllPor_FaqCount(para, null, ConfirmedPara);
                int PageCount = GlobalFunctions.GetPageCount(RecordCount, pageSize);
                // This keeps PageIndex within 1..PageCount. For example, with 3 pages a PageIndex
                // of 7 becomes 3. If PageCount is 0, this step gives 0 and the next one lifts it
                // to 1.
                if (PageIndex > PageCount)
                {
                    PageIndex = PageCount;
                }

                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }

                lst = Por_Faq.SelectAllPor_Faq(PageIndex, pageSize, para, null, ConfirmedPara);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyPortal/Faq/Data.cshtml", lst);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                if (!OwnsFaq(ID))
                {
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                }
                Por_Faq.DeletePor_Faq(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Only local return URLs are followed; anything else goes to the FAQ list route.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Faq");
        }

        [ValidateInput(false)]
        [Authorize(Roles = "Company")]
        public RedirectResult Register(
            string Faq_ID = "0", string Faq_Question = "", string Faq_Answer = "",
            string Faq_Confirmed = "", string Faq_Date = "",
            string Faq_Email = "",
            string returnUrl = "")
        {
            try
            {
                Por_Faq model = new Por_Faq();
                model.Faq_ID = Convert.ToInt64(Faq_ID);
                model.Faq_Question = Faq_Question;
                model.Faq_Answer = Faq_Answer;
                model.Faq_Date = GlobalFunctions.ConvertPersianDate(Faq_Date);
                // A ticked checkbox posts "on"; any other value, including empty, stores false.
                model.Faq_Confirmed = Faq_Confirmed == "on";
                model.Faq_Email = Faq_Email;
                // An id of "0" inserts a new entry, and any other id updates one after the
                // ownership check. A non-numeric id already throws in Convert.ToInt64 above and
                // ends up as the error message.
                if (Faq_ID != "0")
                {
                    if (!OwnsFaq(model.Faq_ID))
                    {
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    }
                    Por_Faq.UpdatePor_Faq(model);
                }
                else
                {
                    long para = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        {
                            para = Convert.ToInt64(myCookie["CompanyID"]);
                        }
                    }

                    // New entries take their company from the cookie, never from the form.
                    model.Faq_Company_Ref = para;
                    model.Faq_FullName = "";
                    Por_Faq.InsertPor_Faq(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Faq");
        }

        /// <summary>
        /// Compares the stored entry's company reference with the cookie's company id, which is 0
        /// when the cookie or value is missing.
        /// </summary>
        private bool OwnsFaq(long id)
        {
            long company = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    company = Convert.ToInt64(myCookie["CompanyID"]);
                }
            }
            return Por_Faq.SelectPor_Faq(id).Faq_Company_Ref == company;
        }
    }
}
