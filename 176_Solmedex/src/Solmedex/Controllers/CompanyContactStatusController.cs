/*
 * Lets a company user list, add, rename, delete and archive its contact statuses. The company
 * comes from the CompanyID value in the decrypted site cookie. Register, Delete and Archive first
 * check ownership through OwnsContactStatus, which rebuilds the same company list that Index
 * shows. Every action catches any exception into TempData["Error"], so failures show as a message
 * rather than an error page. The three write actions always redirect back to the listing URL,
 * where TempData carries the message across the redirect.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Mvc;
using System.Web.Routing;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyContactStatusController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Data starts empty so the view still gets a model when the cookie read or the query
            // throws.
            List<Adv_ContactStatus> Data = new List<Adv_ContactStatus>();
            try
            {
                // خواندن تنظیمات کوکی
                long CompanyID = 0;
                // A missing cookie or an empty CompanyID leaves CompanyID at 0, and the query
                // still runs with that value. A non-numeric value makes long.Parse throw, which
                // the catch below handles.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                }
                // ورود اطلاعات اولیه
                Data = Adv_ContactStatus.SelectAllAdv_ContactStatus
                    (CompanyID, null, null);
            }
            catch (Exception ex)
            {
                // Only the message text is kept for the view, and the list passed to it stays
                // empty.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/ContactStatus.cshtml", Data);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(
           string ContactStatus_ID = "0"
           , string ContactStatus_Name = ""
           )
        {
            try
            {
                // خواندن تنظیمات کوکی
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                }
                Adv_ContactStatus Data = new Adv_ContactStatus();
                // A non-numeric ContactStatus_ID throws here, before anything is saved.
                Data.ContactStatus_ID = long.Parse(ContactStatus_ID);
                Data.ContactStatus_Name = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(ContactStatus_Name));
                // This compares the raw string, so only the default "0" takes the insert branch.
                if (ContactStatus_ID != "0")
                {
                    // An update is written only when the ID is in the caller's company list.
                    // Otherwise UnauthorizedAccessException is thrown and nothing changes.
                    if (!OwnsContactStatus(long.Parse(ContactStatus_ID)))
                        throw new UnauthorizedAccessException();
                    Adv_ContactStatus.UpdateAdv_ContactStatus(Data);
                }
                else
                {
                    // A new record takes its company from the cookie, with no branch, type 0 and
                    // not archived.
                    Data.ContactStatus_Company_Ref = CompanyID;
                    Data.ContactStatus_Branch_Ref = null;
                    Data.ContactStatus_Type = 0;
                    Data.ContactStatus_Archive = false;
                    // Data is passed by ref, so the insert is able to write values back into it.
                    Adv_ContactStatus.InsertAdv_ContactStatus(ref Data);
                }
                // نمایش پیغام
                TempData["Message"] = Messages.Message[ErrorType.SuccessRegister];
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // انتقال به صفحه مورد نظر
            return Redirect("/Company/ContactStatus");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // بازرسی امکان حذف
                if (!OwnsContactStatus(ID))
                    throw new UnauthorizedAccessException();
                // A non-empty result means the status cannot be removed. Its leading and trailing
                // dashes and spaces are trimmed before it is added to the Persian error text, so
                // "- Contacts -" becomes "Contacts".
                var CanDeleteStr = Adv_ContactStatus.CanDeleteContactStatus(ID);
                if (!string.IsNullOrEmpty(CanDeleteStr))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " +
                        CanDeleteStr.Trim(new char[] { '-', ' ' });
                else
                {
                    // حذف اطلاعات
                    Adv_ContactStatus.DeleteAdv_ContactStatus(ID);
                    // نمایش پیغام
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // انتقال به صفحه مورد نظر
            return Redirect("/Company/ContactStatus");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Archive(long ID = 0,
            string ContactStatus_Archive = "True"
            )
        {
            try
            {
                if (!OwnsContactStatus(ID))
                    throw new UnauthorizedAccessException();
                // Only the ID and the archive flag are set on the object passed to the update.
                Adv_ContactStatus.UpdateAdv_ContactStatus_Archive(new Adv_ContactStatus()
                {
                    ContactStatus_ID = ID,
                    ContactStatus_Archive = (ContactStatus_Archive == "True") ? true : false
                });
                // نمایش پیغام
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // انتقال به صفحه مورد نظر
            return Redirect("/Company/ContactStatus");
        }

        /// <summary>
        /// Returns true only when ID is among the statuses listed for the cookie's company. Each
        /// call loads that whole list again.
        /// </summary>
        private bool OwnsContactStatus(long ID)
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    CompanyID = long.Parse(Cookie["CompanyID"]);
            }
            return Adv_ContactStatus.SelectAllAdv_ContactStatus(CompanyID, null, null)
                .Exists(x => x.ContactStatus_ID == ID);
        }

    }
}
