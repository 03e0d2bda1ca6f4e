/*
 * Lists a branch user's marketing types and deletes or saves them, each limited to the company and
 * branch IDs read from the encrypted "Solmedex" cookie. Each action decrypts the cookie and reads
 * both IDs, which stay 0 when the cookie or a key is absent. Delete, and Register when editing,
 * first check that the given ID is in the list for that company and branch. Exceptions are caught
 * and their message put in TempData["Error"]. Delete and Register then redirect to
 * /Branch/Marketing, where Index shows the list.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchMarketingController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Pub_MarketingType> marketings = new List<Pub_MarketingType>();

            try
            {
                // With no cookie or keys, the list is requested for company 0 and branch 0.
                long branchId = 0, companyId = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"]))
                        branchId = Convert.ToInt64(authTicket["BranchID"]);
                    if (!string.IsNullOrEmpty(authTicket["CompanyID"]))
                        companyId = Convert.ToInt64(authTicket["CompanyID"]);
                }

                marketings = Pub_MarketingType.SelectAllPub_MarketingType(
                    companyId, branchId);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            // The view is returned even after an exception, with the empty list created above.
            return View("~/Views/Branch/Marketing/Index.cshtml",marketings);
        }

        [Authorize(Roles = "Branch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long branchId = 0, companyId = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"]))
                        branchId = Convert.ToInt64(authTicket["BranchID"]);
                    if (!string.IsNullOrEmpty(authTicket["CompanyID"]))
                        companyId = Convert.ToInt64(authTicket["CompanyID"]);
                }

                // An ID outside this company and branch raises an access-denied exception, which
                // the catch below turns into an error message, so nothing is deleted.
                if (!Pub_MarketingType.SelectAllPub_MarketingType(companyId, branchId).Exists(m => m.MarketingType_ID == ID))
                    throw new Exception("دسترسی مجاز نیست.");
                // A non-empty result names what still uses this type, so the row is kept. Dashes
                // and spaces at its ends are trimmed before it is shown.
                string CanDelete = Pub_MarketingType.CanDeleteMarketingType(ID);
                if (!string.IsNullOrEmpty(CanDelete))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanDelete.Trim(new char[] { '-', ' ' });
                else
                {
                    Pub_MarketingType.DeletePub_MarketingType(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Marketing");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string MarketingType_ID = "0", string MarketingType_Name = "")
        {
            try
            {
                long branchId = 0, companyId = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["CompanyID"]))
                        companyId = Convert.ToInt64(authTicket["CompanyID"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"]))
                        branchId = Convert.ToInt64(authTicket["BranchID"]);
                }

                var marketing = new Pub_MarketingType();
                // "0" selects insert. A non-numeric ID throws here and is reported through
                // TempData["Error"].
                marketing.MarketingType_ID = Convert.ToInt64(MarketingType_ID);
                // Digits are converted to English and Arabic letters to Persian, then commas and
                // spaces at both ends are trimmed.
                marketing.MarketingType_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(MarketingType_Name)).Trim(new char[] { ',', ' ' });
                marketing.MarketingType_Company_Ref = companyId;
                marketing.MarketingType_Branch_Ref = branchId;

                // Only edits are checked for ownership. Inserts take the company and branch from
                // the cookie.
                if (MarketingType_ID != "0" && !Pub_MarketingType.SelectAllPub_MarketingType(companyId, branchId).Exists(m => m.MarketingType_ID == marketing.MarketingType_ID))
                    throw new Exception("دسترسی مجاز نیست.");
                if (MarketingType_ID != "0")
                    Pub_MarketingType.UpdatePub_MarketingType(marketing);
                else
                    Pub_MarketingType.InsertPub_MarketingType(ref marketing);

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Marketing");
        }
    }
}
