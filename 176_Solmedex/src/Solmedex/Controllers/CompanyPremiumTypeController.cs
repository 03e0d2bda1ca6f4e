/*
 * Manages the premium types of the company named in the Solmedex cookie. Index lists them.
 * Register builds a new record or reloads an existing one, checks its three-character calculation
 * parameter for uniqueness within the company, and then inserts the record, or updates it only
 * when no other data uses it. Delete removes an unused premium type. All writes redirect to
 * /Company/PremiumType and report through TempData "Message" or "Error".
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyPremiumTypeController : Controller
    {
           #region Method: Index

        /// <summary>
        /// Display Company - PremiumType list of data.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<Pay_PremiumType> list = new List<Pay_PremiumType>();

            try
            {
                // companyId stays 0 without the cookie or its CompanyID entry. A malformed value
                // throws, and the page shows an empty list with the error.
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }

                list = Pay_PremiumType.SelectAllPay_PremiumType(companyId, null, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/PremiumType.cshtml", list);
        }
        #endregion

          #region Method: Register

        /// <summary>
        /// Insert or update one Company - PremiumType record.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string PremiumType_ID = "0", string PremiumType_Name = "", string PremiumType_ParameterSign = "", string PremiumType_ParameterNumber = "", string PremiumType_Kind = "0", string PremiumType_Operation = "0", string PremiumType_Effect = "0", string PremiumType_IsAssure = "", string PremiumType_IsImpost = "", string PremiumType_IsSanavat = "", string PremiumType_IsHandsel = "", string PremiumType_IsPay = "")
        {
            try
            {
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }

                // For an update the stored record is loaded first, so fields the form does not
                // post keep their saved values and only the fields assigned below are overwritten.
                // If the select returns null, the next assignment throws and the catch reports it.
                Pay_PremiumType type = new Pay_PremiumType();
                if (PremiumType_ID != "0")
                {
                    type = Pay_PremiumType.SelectPay_PremiumType(long.Parse(PremiumType_ID), null, null);
                }
                // The cookie's company is stamped on both insert and update.
                type.PremiumType_Company_Ref = companyId;
                type.PremiumType_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(PremiumType_Name));
                // The parameter is the sign and the number concatenated, for example "+" and "12"
                // give "+12".
                type.PremiumType_Parameter = PremiumType_ParameterSign + PremiumType_ParameterNumber;
                type.PremiumType_Kind = int.Parse(PremiumType_Kind);
                type.PremiumType_Operation = int.Parse(PremiumType_Operation);
                type.PremiumType_Effect = int.Parse(PremiumType_Effect);
                type.PremiumType_IsAssure = PremiumType_IsAssure == "on";
                type.PremiumType_IsImpost = PremiumType_IsImpost == "on";
                type.PremiumType_IsSanavat = PremiumType_IsSanavat == "on";
                type.PremiumType_IsHandsel = PremiumType_IsHandsel == "on";
                type.PremiumType_IsPay = PremiumType_IsPay == "on";

                // Only a three-character parameter is kept. "+12" is checked against the company's
                // other premium types, while "+5" (two characters) or an empty result is stored as
                // an empty string and skips the check. The record's own ID is passed, or 0 for a
                // new one. This check runs before the in-use check below.
                if (type.PremiumType_Parameter.Length != 3)
                    type.PremiumType_Parameter = "";
                else if (Pay_PremiumType.ExistsPremiumTypeParameter(type.PremiumType_Parameter, companyId, long.Parse(PremiumType_ID)))
                {
                    TempData["Error"] = "پارامتر محاسباتی قبلاً استفاده شده است.";
                    return Redirect("/Company/PremiumType");
                }

                // An existing premium type that other data already uses cannot be edited. The same
                // in-use check as Delete blocks the update and shows the trimmed key.
                if (PremiumType_ID != "0")
                {
                    string deletekey = Pay_PremiumType.CanDeletePremiumType(type.PremiumType_ID);
                    if (!string.IsNullOrEmpty(deletekey))
                    {
                        TempData["Error"] = "امکان ویرایش اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deletekey.Trim(new char[2] { '-', ' ' });
                        return Redirect("/Company/PremiumType");
                    }

                    Pay_PremiumType.UpdatePay_PremiumType(type);
                    TempData["Message"] = "عامل حقوقی ثبت شد.";
                    return Redirect("/Company/PremiumType");
                }
                else
                {
                    // New premium types always start with type code 0.
                    type.PremiumType_TypeCode = 0;
                    Pay_PremiumType.InsertPay_PremiumType(ref type);
                    TempData["Message"] = "عامل حقوقی ثبت شد.";
                    return Redirect("/Company/PremiumType");
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/PremiumType");
            }
        }
        #endregion

          #region Method: Delete

        /// <summary>
        /// Delete  one Record
        /// </summary>
        /// <param name="ID"> The ID Value of Company - PremiumType </param>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // A non-empty key means the premium type is still used. It is appended to the
                // error with surrounding dashes and spaces trimmed, and nothing is deleted.
                string deletekey = Pay_PremiumType.CanDeletePremiumType(ID);
                if (!string.IsNullOrEmpty(deletekey))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deletekey.Trim(new char[2] { '-', ' ' });
                    return Redirect("/Company/PremiumType");
                }

                Pay_PremiumType.DeletePay_PremiumType(ID);
                TempData["Message"] = "عامل حقوقی حذف شد.";
                return Redirect("/Company/PremiumType");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/PremiumType");
            }
        }
        #endregion

    }
}
