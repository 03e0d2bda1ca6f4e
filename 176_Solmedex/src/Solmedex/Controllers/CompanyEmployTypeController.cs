/*
 * Lets a user in the Company role manage employment types and the premiums attached to each type.
 * Index reads the company ID from the encrypted Solmedex cookie and loads that company's
 * employment and premium types. Register and Delete change one employment type, then redirect back
 * to the list. PremiumsData renders the premiums of one type as a partial view, while
 * PremiumsRegister and PremiumsDelete change a single premium and redirect to a caller-supplied
 * URL that LocalUrlOrDefault checks first. Every action catches exceptions and passes the outcome
 * to the next request through TempData under Error or Message.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyEmployTypeController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            CompanyEmployTypeModel model = new CompanyEmployTypeModel();
            // Set before the try so the view still gets a type ID of 0 when loading fails.
            ViewBag.TypeID = 0;
            try
            {
                // Stays 0 when the cookie or its CompanyID entry is absent, so both lists are then
                // queried with company 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }
                model.EmployTypeList = Pay_EmployType.SelectAllPay_EmployType(CompanyID);
                model.PremiumTypeList = Pay_PremiumType.SelectAllPay_PremiumType(CompanyID);
                // Preselects the first employment type: with types 7 and 9 loaded, TypeID becomes
                // 7, and an empty list gives 0.
                ViewBag.TypeID = model.EmployTypeList.Count > 0 ? model.EmployTypeList.First().EmployType_ID : 0;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            // The model is returned even after an exception, holding whichever lists were filled
            // before the failure.
            return View("~/Views/Company/EmployType/Index.cshtml", model);
        }

        /// <summary>
        /// Every value arrives as a string and is parsed below, so a bad number or time ends in the
        /// catch and only sets the Error message.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string EmployType_ID = "0", string EmployType_Name = "", string EmployType_Time = "00:00", string EmployType_VacationCount = "0", string EmployType_ImpostKind = "true", string EmployType_ImpostCent = "0")
        {
            try
            {
                Pay_EmployType EmployType = new Pay_EmployType();
                EmployType.EmployType_ID = long.Parse(EmployType_ID);
                // Digits are converted to English first, and ArabicToPersian is then applied to
                // that result.
                EmployType.EmployType_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(EmployType_Name));
                // The time must have the HH:mm shape: for 08:30 the hour comes from positions 0–1
                // and the minute from positions 3–4, and a string shorter than five characters
                // makes Substring throw.
                EmployType.EmployType_Hour = int.Parse(EmployType_Time.Substring(0, 2));
                EmployType.EmployType_Minute = int.Parse(EmployType_Time.Substring(3, 2));
                EmployType.EmployType_VacationCount = double.Parse(EmployType_VacationCount);
                EmployType.EmployType_ImpostCent = double.Parse(EmployType_ImpostCent);
                // Only the exact text true sets the flag; any other value, including True, gives
                // false.
                EmployType.EmployType_ImpostKind = EmployType_ImpostKind == "true";

                // The raw string is compared, so only the exact text 0 takes the insert branch.
                if (EmployType_ID != "0")
                {
                    Pay_EmployType.UpdatePay_EmployType(EmployType);
                }
                else
                {
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookie["CompanyID"]);
                        }
                    }
                    // Only a new record gets the company from the cookie; the update branch sends
                    // the object without setting it.
                    EmployType.EmployType_Company_Ref = CompanyID;
                    // Passed by ref so the call can fill in or replace the object it is given.
                    Pay_EmployType.InsertPay_EmployType(ref EmployType);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/EmployType");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // A non-empty result blocks the delete, and its text is shown to the user.
                var Message = Pay_EmployType.CanDeleteEmployType(ID);
                if (!string.IsNullOrEmpty(Message))
                {
                    // Dashes and spaces are trimmed from both ends of the returned text before it
                    // is appended.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Message.Trim('-', ' ');
                }
                else
                {
                    Pay_EmployType.DeletePay_EmployType(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/EmployType");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult PremiumsDelete(long ID = 0, string returnUrl = "")
        {
            // Only a local URL is kept; an absolute URL or an empty string falls back to the list
            // page.
            returnUrl = LocalUrlOrDefault(returnUrl, "/Company/EmployType");
            try
            {
                // A successful delete sets no Message, so only a failure shows anything after the
                // redirect.
                Pay_EmployPremium.DeletePay_EmployPremium(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult PremiumsData(long ID = 0)
        {
            List<EmployPremiums> Premiums = new List<EmployPremiums>();
            // The type ID reaches the partial view even when loading fails and the list stays
            // empty.
            ViewBag.TypeID = ID;
            try
            {
                Premiums = EmployPremiums.SelectAllEmployPremiums(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return PartialView("~/Views/Company/EmployType/Premiums.cshtml", Premiums);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult PremiumsRegister(string EmployPremium_ID = "0", string EmployPremium_EmployType_Ref = "0", string EmployPremium_PremiumType_Ref = "0", string EmployPremium_Formula = "", string EmployPremium_FormulaDes = "", string EmployPremium_IsImpost = "", string EmployPremium_IsAssure = "", string EmployPremium_IsSanavat = "", string EmployPremium_IsHandsel = "", string returnUrl = "/Company/EmployType/Premiums/Data")
        {
            returnUrl = LocalUrlOrDefault(returnUrl, "/Company/EmployType/Premiums/Data");
            try
            {
                // Looks for a match on the type and premium type, also passing the current ID;
                // when a match is found, the action returns early and saves nothing.
                if (Pay_EmployPremium.ExistsEmployPremium(long.Parse(EmployPremium_EmployType_Ref), long.Parse(EmployPremium_PremiumType_Ref), long.Parse(EmployPremium_ID)))
                {
                    TempData["Error"] = "عامل قبلاً افزوده شده است";
                    return Redirect(returnUrl);
                }

                Pay_PremiumType PremiumType = Pay_PremiumType.SelectPay_PremiumType(long.Parse(EmployPremium_PremiumType_Ref));
                Pay_EmployPremium EmployPremium = new Pay_EmployPremium();
                EmployPremium.EmployPremium_ID = long.Parse(EmployPremium_ID);
                EmployPremium.EmployPremium_EmployType_Ref = long.Parse(EmployPremium_EmployType_Ref);
                EmployPremium.EmployPremium_PremiumType_Ref = long.Parse(EmployPremium_PremiumType_Ref);
                // A ticked checkbox posts on and an unticked one posts nothing, so the empty
                // defaults mean false.
                EmployPremium.EmployPremium_IsImpost = EmployPremium_IsImpost == "on";
                EmployPremium.EmployPremium_IsAssure = EmployPremium_IsAssure == "on";
                EmployPremium.EmployPremium_IsSanavat = EmployPremium_IsSanavat == "on";
                EmployPremium.EmployPremium_IsHandsel = EmployPremium_IsHandsel == "on";
                EmployPremium.EmployPremium_Formula = EmployPremium_Formula;
                EmployPremium.EmployPremium_FormulaDes = EmployPremium_FormulaDes;
                // Time type and kind come from the stored premium type, not the form: a kind of 2
                // makes EmployPremium_Type false, and any other kind makes it true.
                EmployPremium.EmployPremium_TimeType = PremiumType.PremiumType_Operation;
                EmployPremium.EmployPremium_Type = !(PremiumType.PremiumType_Kind == 2);

                if (EmployPremium_ID != "0")
                {
                    Pay_EmployPremium.UpdatePay_EmployPremium(EmployPremium);
                }
                else
                {
                    Pay_EmployPremium.InsertPay_EmployPremium(ref EmployPremium);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        private string LocalUrlOrDefault(string returnUrl, string fallback)
        {
            // Url.IsLocalUrl returns false for empty or absolute URLs, so in those cases the
            // fallback is used.
            return Url.IsLocalUrl(returnUrl) ? returnUrl : fallback;
        }
    }
}
