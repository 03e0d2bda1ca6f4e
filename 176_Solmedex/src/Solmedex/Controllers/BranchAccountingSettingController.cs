/*
 * Serves a branch user's accounting settings page and saves edits posted from it. Both actions
 * take the company and branch IDs from the decrypted "Solmedex" cookie, so they read and write the
 * record for whichever company and branch that cookie names. Index loads the record with
 * SelectAccountingSetting and renders it. Register builds a new AccountingSetting from 28 optional
 * string fields, passes it to UpdateAccountingSetting and redirects back to the settings URL.
 * Errors in either action are caught and reported through TempData["Error"].
 */
using System;
using System.Diagnostics.Contracts;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Both actions require the "Branch" role, so users outside it are refused before either method
    /// runs.
    /// </summary>
    public class BranchAccountingSettingController : Controller
    {
        // GET: BranchAccountingSetting
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Created first so the view still gets a model if the lookup below throws.
            AccountingSetting AccountingSetting = new AccountingSetting();
            try
            {
                // Both IDs stay 0 when the cookie is absent or lacks a key, and that 0 is passed
                // on unchanged.
                Int64 CompanyID = 0; Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // A cookie value that is present but not a whole number in Int64 range makes
                    // Int64.Parse throw, which lands in the catch below.
                    HttpCookie AuthCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]); 
                    if (!String.IsNullOrEmpty(AuthCookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(AuthCookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(AuthCookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(AuthCookie["BranchID"]);
                    }
                }

                // The model is replaced only when this call returns, so a failure here leaves the
                // empty instance from above for the view.
                AccountingSetting = AccountingSetting.SelectAccountingSetting(CompanyID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchAccounting/Setting.cshtml", AccountingSetting); 
        }
        /// <summary>
        /// Needs a POST carrying a valid anti-forgery token. For each of the 28 fields, an empty
        /// string leaves that property at the new object's default, and any other text goes through
        /// Int64.Parse. For example, GainLoss_Coll = "1101" sets 1101, while "11a" throws
        /// FormatException, which skips every later assignment and the update.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Register(string GainLoss_Coll = "", string GainLoss_Moin = "", string GainLoss_Joz = "", string GainLoss_T1 = "", string GainLoss_T2 = "", string GainLoss_T3 = "", string GainLoss_T4 = "",
            string Tumped_Coll = "", string Tumped_Moin = "", string Tumped_Joz = "", string Tumped_T1 = "", string Tumped_T2 = "", string Tumped_T3 = "", string Tumped_T4 = "",
            string Storage_Coll = "", string Storage_Moin = "", string Storage_Joz = "", string Storage_T1 = "", string Storage_T2 = "", string Storage_T3 = "", string Storage_T4 = "",
            string CostOf_Coll = "", string CostOf_Moin = "", string CostOf_Joz = "", string CostOf_T1 = "", string CostOf_T2 = "", string CostOf_T3 = "", string CostOf_T4 = ""
            )
        {
            try
            {


                // The cookie is handled as in Index, so a request without it saves under company 0
                // and branch 0.
                Int64 CompanyID = 0; Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]); 
                    if (!String.IsNullOrEmpty(AuthCookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(AuthCookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(AuthCookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(AuthCookie["BranchID"]);
                    }
                } 
                // A fresh object is filled instead of loading the stored record, so the update
                // receives only the two IDs plus the non-empty fields.
                AccountingSetting AccountingSetting = new AccountingSetting();
                AccountingSetting.Setting_Company_Ref = CompanyID;
                AccountingSetting.Setting_Branch_Ref = BranchID;

                // Only "" is skipped; whitespace such as " " still reaches Int64.Parse and throws.
                if(GainLoss_Coll!="")
                {
                    AccountingSetting.GainLoss_Coll = Int64.Parse(GainLoss_Coll);
                }
                if (GainLoss_Moin != "")
                {
                    AccountingSetting.GainLoss_Moin = Int64.Parse(GainLoss_Moin);
                }
                if (GainLoss_Joz != "")
                {
                    AccountingSetting.GainLoss_Joz = Int64.Parse(GainLoss_Joz);
                }
                if (GainLoss_T1 != "")
                {
                    AccountingSetting.GainLoss_T1 = Int64.Parse(GainLoss_T1);
                }
                if (GainLoss_T2 != "")
                {
                    AccountingSetting.GainLoss_T2 = Int64.Parse(GainLoss_T2);
                }
                if (GainLoss_T3 != "")
                {
                    AccountingSetting.GainLoss_T3 = Int64.Parse(GainLoss_T3);
                }
                if (GainLoss_T4 != "")
                {
                    AccountingSetting.GainLoss_T4 = Int64.Parse(GainLoss_T4);
                }

                // The Tumped, Storage and CostOf groups repeat the same seven-field pattern with
                // the suffixes Coll, Moin, Joz and T1 to T4.
                if (Tumped_Coll != "")
                {
                    AccountingSetting.Tumped_Coll = Int64.Parse(Tumped_Coll);
                }
                if (Tumped_Moin != "")
                {
                    AccountingSetting.Tumped_Moin = Int64.Parse(Tumped_Moin);
                }
                if (Tumped_Joz != "")
                {
                    AccountingSetting.Tumped_Joz = Int64.Parse(Tumped_Joz);
                }
                if (Tumped_T1 != "")
                {
                    AccountingSetting.Tumped_T1 = Int64.Parse(Tumped_T1);
                }
                if (Tumped_T2 != "")
                {
                    AccountingSetting.Tumped_T2 = Int64.Parse(Tumped_T2);
                }
                if (Tumped_T3 != "")
                {
                    AccountingSetting.Tumped_T3 = Int64.Parse(Tumped_T3);
                }
                if (Tumped_T4 != "")
                {
                    AccountingSetting.Tumped_T4 = Int64.Parse(Tumped_T4);
                }

                if (Storage_Coll != "")
                {
                    AccountingSetting.Storage_Coll = Int64.Parse(Storage_Coll);
                }
                if (Storage_Moin != "")
                {
                    AccountingSetting.Storage_Moin = Int64.Parse(Storage_Moin);
                }
                if (Storage_Joz != "")
                {
                    AccountingSetting.Storage_Joz = Int64.Parse(Storage_Joz);
                }
                if (Storage_T1 != "")
                {
                    AccountingSetting.Storage_T1 = Int64.Parse(Storage_T1);
                }
                if (Storage_T2 != "")
                {
                    AccountingSetting.Storage_T2 = Int64.Parse(Storage_T2);
                }
                if (Storage_T3 != "")
                {
                    AccountingSetting.Storage_T3 = Int64.Parse(Storage_T3);
                }
                if (Storage_T4 != "")
                {
                    AccountingSetting.Storage_T4 = Int64.Parse(Storage_T4);
                }


                if (CostOf_Coll != "")
                {
                    AccountingSetting.CostOf_Coll = Int64.Parse(CostOf_Coll);
                }
                if (CostOf_Moin != "")
                {
                    AccountingSetting.CostOf_Moin = Int64.Parse(CostOf_Moin);
                }
                if (CostOf_Joz != "")
                {
                    AccountingSetting.CostOf_Joz = Int64.Parse(CostOf_Joz);
                }
                if (CostOf_T1 != "")
                {
                    AccountingSetting.CostOf_T1 = Int64.Parse(CostOf_T1);
                }
                if (CostOf_T2 != "")
                {
                    AccountingSetting.CostOf_T2 = Int64.Parse(CostOf_T2);
                }
                if (CostOf_T3 != "")
                {
                    AccountingSetting.CostOf_T3 = Int64.Parse(CostOf_T3);
                }
                if (CostOf_T4 != "")
                {
                    AccountingSetting.CostOf_T4 = Int64.Parse(CostOf_T4);
                }

                // This is reached only when every non-empty field has parsed, so one bad field
                // means nothing is sent to the update.
                AccountingSetting.UpdateAccountingSetting(AccountingSetting);
                // Set only after the update returns without throwing; TempData keeps it across the
                // redirect below.
                TempData["Message"] = "تنظیمات ذخیره شد";

            }
            catch (Exception ex)
            {
                // Parse and update failures both end here, and this message appears after the
                // redirect in place of the success text.
                TempData["Error"] = ex.Message;
            }
            // Redirects to a fixed URL whether the save succeeded or failed, so refreshing the
            // browser repeats the GET instead of the POST.
            return Redirect("/Branch/Accounting/Setting");

        }
    }
}
