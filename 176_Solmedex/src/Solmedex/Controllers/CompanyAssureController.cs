/*
 * Lets Company users maintain their company's insurance types, each with a name and two
 * percentage-like values. Index reads CompanyID from the encrypted Solmedex cookie and shows that
 * company's Pay_Assure list. Register inserts or updates a record, and Delete removes one only if
 * nothing else uses it. Both of these redirect to /Company/Assure with the result in TempData.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyAssureController : Controller
    {
        #region انواع بیمه
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // The list exists before the try, so a failed cookie parse or query still renders the
            // page with an empty list.
            List<Pay_Assure> lstAssure = new List<Pay_Assure>();

            try
            {
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookiesSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookiesSolmedex["CompanyID"]))
                    {
                        // A CompanyID that is not a number throws here, and the error ends up in
                        // TempData.
                        CompanyID = long.Parse(cookiesSolmedex["CompanyID"]);
                    }
                }

                lstAssure = Pay_Assure.SelectAllPay_Assure(CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/Assure.cshtml", lstAssure);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // The returned text names where the record is in use; only an empty or null result
                // allows the delete.
                string canDelete = Pay_Assure.CanDeleteAssure(ID);
                if (!string.IsNullOrEmpty(canDelete))
                {
                    // Trim strips leading and trailing spaces and dashes from that list before it
                    // is shown.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + canDelete.Trim(' ', '-');
                }
                else
                {
                    Pay_Assure.DeletePay_Assure(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Assure");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Assure_ID = "0", string Assure_Name = "", string Assure_Cent1 = "0", string Assure_Cent2 = "0")
        {
            try
            {
                Pay_Assure obj = new Pay_Assure();

                obj.Assure_ID = long.Parse(Assure_ID);
                // The name is normalized to English digits and Persian letters before saving.
                obj.Assure_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Assure_Name));
                // double.Parse throws on blank or non-numeric input, so nothing is saved and the
                // error is shown.
                obj.Assure_Cent1 = double.Parse(Assure_Cent1);
                obj.Assure_Cent2 = double.Parse(Assure_Cent2);

                // The exact string "0" means a new record; any other id is passed straight to the
                // update.
                if (Assure_ID != "0")
                {
                    Pay_Assure.UpdatePay_Assure(obj);
                }
                else
                {
                    long CompanyID = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookiesSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookiesSolmedex["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookiesSolmedex["CompanyID"]);
                        }
                    }

                    // New records take the company from the cookie, and take 0 if it is absent.
                    obj.Assure_Company_Ref = CompanyID;
                    // The object is passed by ref, so the insert can hand values back through obj.
                    Pay_Assure.InsertPay_Assure(ref obj);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The redirect runs after both success and failure, so the listing always shows the
            // outcome.
            return Redirect("/Company/Assure");
        }
        #endregion
    }
}
