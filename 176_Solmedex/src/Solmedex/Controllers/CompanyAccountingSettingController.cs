/*
 * Lets a company view and save its accounting settings. Index reads the company ID from the
 * encrypted "Solmedex" cookie and renders the Setting view with the record that
 * SelectAccountingSetting returns for that company and a null branch. Register takes 28 string
 * form values in four groups: GainLoss, Tumped, Storage and CostOf. Each group has the same seven
 * parts: Coll, Moin, Joz and T1 to T4. It parses every non-empty value into the matching long
 * field of a new AccountingSetting, stamps the company ID and a null branch on it, and saves it
 * with one UpdateAccountingSetting call. Both actions parse the cookie on their own, and both
 * report exceptions through TempData["Error"].
 */
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyAccountingSettingController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // This empty instance is what the view receives when SelectAccountingSetting throws.
            // Otherwise it is replaced by whatever that call returns.
            AccountingSetting model = new AccountingSetting();

            try
            {
                // CompanyID stays 0 when the cookie is missing or has no CompanyID entry.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                // The branch argument is null here, which matches the null Setting_Branch_Ref that
                // Register saves.
                model = AccountingSetting.SelectAccountingSetting(CompanyID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View(@"~/Views/CompanyAccounting/Setting.cshtml", model);
        }
        /// <summary>
        /// Every parameter defaults to "", so a field missing from the request counts the same as
        /// one left blank.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string GainLoss_Coll = "", string GainLoss_Moin = "", string GainLoss_Joz = "", string GainLoss_T1 = "", string GainLoss_T2 = "", string GainLoss_T3 = "", string GainLoss_T4 = ""
            , string Tumped_Coll = "", string Tumped_Moin = "", string Tumped_Joz = "", string Tumped_T1 = "", string Tumped_T2 = "", string Tumped_T3 = "", string Tumped_T4 = ""
            , string Storage_Coll = "", string Storage_Moin = "", string Storage_Joz = "", string Storage_T1 = "", string Storage_T2 = "", string Storage_T3 = "", string Storage_T4 = ""
            , string CostOf_Coll = "", string CostOf_Moin = "", string CostOf_Joz = "", string CostOf_T1 = "", string CostOf_T2 = "", string CostOf_T3 = "", string CostOf_T4 = "")
        {
            try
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

                // A fresh object is built rather than loading the stored one. Any field whose
                // input is empty keeps the default it has on a new AccountingSetting when it is
                // passed to UpdateAccountingSetting.
                AccountingSetting item = new AccountingSetting();
                // The company comes only from the cookie, never from the form, so the record saved
                // belongs to the same company that Index reads.
                item.Setting_Company_Ref = CompanyID;
                item.Setting_Branch_Ref = null;
                // Each value is parsed with long.Parse. For example, "1101" becomes 1101, "" is
                // skipped, and "11a" throws a FormatException that the catch below turns into an
                // error message. Because every value is parsed before the single update call, one
                // bad value means nothing is saved.
                if (GainLoss_Coll != "")
                {
                    item.GainLoss_Coll = long.Parse(GainLoss_Coll);
                }
                if (GainLoss_Moin != "")
                {
                    item.GainLoss_Moin = long.Parse(GainLoss_Moin);
                }
                if (GainLoss_Joz != "")
                {
                    item.GainLoss_Joz = long.Parse(GainLoss_Joz);
                }
                if (GainLoss_T1 != "")
                {
                    item.GainLoss_T1 = long.Parse(GainLoss_T1);
                }
                if (GainLoss_T2 != "")
                {
                    item.GainLoss_T2 = long.Parse(GainLoss_T2);
                }
                if (GainLoss_T3 != "")
                {
                    item.GainLoss_T3 = long.Parse(GainLoss_T3);
                }
                if (GainLoss_T4 != "")
                {
                    item.GainLoss_T4 = long.Parse(GainLoss_T4);
                }

                // The Tumped group follows the same rule as GainLoss: only non-empty values are
                // parsed and set.
                if (Tumped_Coll != "")
                {
                    item.Tumped_Coll = long.Parse(Tumped_Coll);
                }
                if (Tumped_Moin != "")
                {
                    item.Tumped_Moin = long.Parse(Tumped_Moin);
                }
                if (Tumped_Joz != "")
                {
                    item.Tumped_Joz = long.Parse(Tumped_Joz);
                }
                if (Tumped_T1 != "")
                {
                    item.Tumped_T1 = long.Parse(Tumped_T1);
                }
                if (Tumped_T2 != "")
                {
                    item.Tumped_T2 = long.Parse(Tumped_T2);
                }
                if (Tumped_T3 != "")
                {
                    item.Tumped_T3 = long.Parse(Tumped_T3);
                }
                if (Tumped_T4 != "")
                {
                    item.Tumped_T4 = long.Parse(Tumped_T4);
                }

                // The Storage group is parsed the same way.
                if (Storage_Coll != "")
                {
                    item.Storage_Coll = long.Parse(Storage_Coll);
                }
                if (Storage_Moin != "")
                {
                    item.Storage_Moin = long.Parse(Storage_Moin);
                }
                if (Storage_Joz != "")
                {
                    item.Storage_Joz = long.Parse(Storage_Joz);
                }
                if (Storage_T1 != "")
                {
                    item.Storage_T1 = long.Parse(Storage_T1);
                }
                if (Storage_T2 != "")
                {
                    item.Storage_T2 = long.Parse(Storage_T2);
                }
                if (Storage_T3 != "")
                {
                    item.Storage_T3 = long.Parse(Storage_T3);
                }
                if (Storage_T4 != "")
                {
                    item.Storage_T4 = long.Parse(Storage_T4);
                }

                // The CostOf group is the last of the four, and it is also parsed before anything
                // is written.
                if (CostOf_Coll != "")
                {
                    item.CostOf_Coll = long.Parse(CostOf_Coll);
                }
                if (CostOf_Moin != "")
                {
                    item.CostOf_Moin = long.Parse(CostOf_Moin);
                }
                if (CostOf_Joz != "")
                {
                    item.CostOf_Joz = long.Parse(CostOf_Joz);
                }
                if (CostOf_T1 != "")
                {
                    item.CostOf_T1 = long.Parse(CostOf_T1);
                }
                if (CostOf_T2 != "")
                {
                    item.CostOf_T2 = long.Parse(CostOf_T2);
                }
                if (CostOf_T3 != "")
                {
                    item.CostOf_T3 = long.Parse(CostOf_T3);
                }
                if (CostOf_T4 != "")
                {
                    item.CostOf_T4 = long.Parse(CostOf_T4);
                }

                // This is the only write in the method. It runs once, after all 28 inputs have
                // been checked.
                AccountingSetting.UpdateAccountingSetting(item);
                TempData["Message"] = "تنظیمات ذخیره شد";
            }
            catch (Exception ex)
            {
                // On a parse or save failure, the exception message replaces the success message
                // for the next request.
                TempData["Error"] = ex.Message;
            }

            // The redirect happens on both success and failure, so the message in TempData is
            // shown on the Setting page.
            return Redirect("/Company/Accounting/Setting");
        }
    }
}
