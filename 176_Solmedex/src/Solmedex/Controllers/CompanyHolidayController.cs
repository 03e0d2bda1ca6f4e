/*
 * Lists, adds, edits and deletes the company's holidays. Each action decrypts the "Solmedex"
 * cookie to get the company ID, using 0 by default. That ID filters Pub_Holiday's select or is
 * stamped on the saved row. Register inserts when the posted ID is "0" and updates otherwise. Both
 * write actions redirect back to the holiday page with a TempData message.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyHolidayController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            var model = new List<Pub_Holiday>();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                // Only this company's holidays are listed, and on failure the view receives the
                // empty list created above.
                model = Pub_Holiday.SelectAllPub_Holiday(CompanyID);

            }
            catch (Exception ex)
            {
                // The exception text goes to the page, and the view still renders.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/Holiday.cshtml", model);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                // The ID must be in this company's holiday list. Otherwise nothing is deleted, and
                // the redirect carries no message.
                if (Pub_Holiday.SelectAllPub_Holiday(CompanyID).Exists(h => h.Holiday_ID == ID))
                {
                    Pub_Holiday.DeletePub_Holiday(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Holiday");
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Holiday_ID = "0", string Holiday_Date = "", string Holiday_Description = "")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                var model = new Pub_Holiday();
                model.Holiday_ID = long.Parse(Holiday_ID);
                // The posted date text is stored only after GlobalFunctions.ConvertPersianDate
                // converts it.
                model.Holiday_Date = GlobalFunctions.ConvertPersianDate(Holiday_Date);
                model.Holiday_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Holiday_Description));
                // The owning company always comes from the cookie, never from the posted form.
                model.Holiday_Company_Ref = CompanyID;
                // The branch reference is always null here, so rows saved by this controller carry
                // only the company reference.
                model.Holiday_Branch_Ref = null;
                // The raw string is compared, so "00" parses to 0 yet takes the update path.
                if (Holiday_ID != "0")
                {
                    Pub_Holiday.UpdatePub_Holiday(model);
                }
                else
                {
                    Pub_Holiday.InsertPub_Holiday(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Holiday");
        }
    }
}
