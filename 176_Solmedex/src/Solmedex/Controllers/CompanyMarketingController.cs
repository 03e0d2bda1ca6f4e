/*
 * Manages the company's marketing types through list, register and delete actions. Each action
 * decrypts the "Solmedex" cookie to get the company ID, using 0 when it is absent. Listing and the
 * delete ownership check go through Pub_MarketingType's company-filtered select, and Register
 * stamps the ID onto the saved row. Register inserts when the posted ID is "0" and updates
 * otherwise. Delete also asks CanDeleteMarketingType whether other tables still reference the row.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;


namespace Solmedex.Controllers
{
    public class CompanyMarketingController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            var model = new List<Pub_MarketingType>();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                // On failure the view gets the empty list created above, and the error is shown
                // through TempData.
                model = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/MarketingType.cshtml", model);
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
                // The ID must be one of this company's marketing types. Otherwise the action
                // returns with no message and no delete.
                if (!Pub_MarketingType.SelectAllPub_MarketingType(CompanyID).Exists(m => m.MarketingType_ID == ID))
                {
                    return Redirect("/Company/Marketing");
                }
                // A non-empty result lists the referencing tables, and the row is kept. Trim
                // removes dashes and spaces from both ends, so "-Customer-" is shown as
                // "Customer".
                string Related_Table = Pub_MarketingType.CanDeleteMarketingType(ID);
                if (!string.IsNullOrEmpty(Related_Table))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Related_Table.Trim('-', ' ');
                }
                else
                {
                    Pub_MarketingType.DeletePub_MarketingType(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Marketing");
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string MarketingType_ID = "0", string MarketingType_Name = "")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                var model = new Pub_MarketingType();
                // A non-numeric ID throws here, the catch reports it, and nothing is saved.
                model.MarketingType_ID = long.Parse(MarketingType_ID);
                model.MarketingType_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(MarketingType_Name));
                // The company always comes from the cookie, not the form.
                model.MarketingType_Company_Ref = CompanyID;
                // The branch reference is always null here, so saved rows are tied to the company
                // only.
                model.MarketingType_Branch_Ref = null;
                // The raw string is compared, so "00" parses to 0 yet takes the update path.
                if (MarketingType_ID != "0")
                {
                    Pub_MarketingType.UpdatePub_MarketingType(model);
                }
                else
                {
                    Pub_MarketingType.InsertPub_MarketingType(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Marketing");
        }
    }
}
