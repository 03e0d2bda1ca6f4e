/*
 * A branch user manages their public holidays here: listing them, adding or editing one, and
 * deleting one. Each action reads the company and branch IDs from the decrypted "Solmedex" cookie.
 * Those IDs then scope every query and every record written. Edits and deletes first pass through
 * OwnsHoliday, which confirms the target holiday is in that company-and-branch list. Any exception
 * becomes TempData["Error"], and the write actions always redirect back to the list.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Web.Security;
using System.Web.Configuration;
namespace Solmedex.Controllers
{
    public class BranchHolidayController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The list starts empty, so if loading fails the view still gets a list with no rows.
            List<QuameTia.Pub_Holiday> holidays = new List<Pub_Holiday>();
            try
            {
                // Both IDs stay 0 when the cookie is absent or a key is empty, and that zero pair
                // is what gets queried.
                long branchId = 0;
                long companyId = 0;
                //دریافت اطلاعات شعبه جاری
                if (Request.Cookies["Solmedex"] != null)
                {
                    //دریافت اطلاعات شعبه جاری
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        // long.Parse throws on a non-numeric value, and the catch below turns that
                        // into an error message.
                        companyId = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchId = long.Parse(authCookie["BranchID"]);
                    }
                }
                holidays = Pub_Holiday.SelectAllPub_Holiday(companyId, branchId);
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the view is still rendered with whatever list was
                // loaded.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Holiday/Index.cshtml", holidays);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyId = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchId = long.Parse(authCookie["BranchID"]);
                    }
                }
                // The holiday list is queried again for the cookie's pair. An ID not in that list
                // raises SecurityException, which is caught below, so nothing is deleted.
                if (!OwnsHoliday(companyId, branchId, ID))
                {
                    throw new SecurityException("دسترسی مجاز نیست.");
                }
                QuameTia.Pub_Holiday.DeletePub_Holiday(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The action redirects on every path, and TempData carries the message or error across
            // to the list request.
            return Redirect("/Branch/Holiday");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Holiday_ID = "0", string Holiday_Date = "", string Holiday_Description = "")
        {
            try
            {
                long branchId = 0;
                long companyId = 0;
                //دریافت اطلاعات شعبه جاری
                if (Request.Cookies["Solmedex"] != null)
                {
                    //دریافت اطلاعات شعبه جاری
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyId = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchId = long.Parse(authCookie["BranchID"]);
                    }
                }


                //ثبت اطلاعات جدید
                QuameTia.Pub_Holiday _Pub_Holiday = new Pub_Holiday();
                // int.Parse throws on non-numeric input, and the default "0" marks a new record.
                _Pub_Holiday.Holiday_ID = int.Parse(Holiday_ID);
                _Pub_Holiday.Holiday_Date = QuameTia.GlobalFunctions.ConvertPersianDate(Holiday_Date);
                _Pub_Holiday.Holiday_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Holiday_Description));
                // The company and branch come from the cookie rather than the request, so a saved
                // holiday is tied to the caller's own pair.
                _Pub_Holiday.Holiday_Company_Ref = companyId;
                _Pub_Holiday.Holiday_Branch_Ref = branchId;
                // "0" selects insert. Any other ID must already belong to the cookie's pair before
                // it can be updated.
                if (Holiday_ID != "0")
                {
                    if (!OwnsHoliday(companyId, branchId, _Pub_Holiday.Holiday_ID))
                    {
                        throw new SecurityException("دسترسی مجاز نیست.");
                    }
                    QuameTia.Pub_Holiday.UpdatePub_Holiday(_Pub_Holiday);
                }
                else
                {
                    QuameTia.Pub_Holiday.InsertPub_Holiday(ref _Pub_Holiday);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Holiday");
        }

        /// <summary>
        /// This is a linear scan that returns true at the first matching ID and false for an empty
        /// list. For example, if pair (5, 2) holds holidays 10 and 11, then holidayId 12 gives
        /// false.
        /// </summary>
        private static bool OwnsHoliday(long companyId, long branchId, long holidayId)
        {
            foreach (Pub_Holiday h in Pub_Holiday.SelectAllPub_Holiday(companyId, branchId))
            {
                if (h.Holiday_ID == holidayId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
