/*
 * Manages the payment types of the company named in the Solmedex cookie. Index lists them.
 * Register maps the posted form strings onto a Pub_PaymentType and inserts or updates it. Delete
 * removes a payment type unless it is still in use. Each write redirects back to
 * /Company/PaymentType and reports its outcome through TempData "Message" or "Error".
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyPaymentTypeController : Controller
    {
           #region Method: Index
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<Pub_PaymentType> list = new List<Pub_PaymentType>();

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

                list = Pub_PaymentType.SelectAllPub_PaymentType(companyId, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/PaymentType.cshtml", list);
        }
        #endregion

          #region Method: Register
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string PaymentType_ID = "0", string PaymentType_Name = "", string PaymentType_Type = "1", string PaymentType_Kind = "0", string PaymentType_HasDate = "", string PaymentType_ImportType = "", string PaymentType_ExportType = "", string PaymentType_EPayment = "", string PaymentType_Archive = "")
        {
            try
            {
                // The company is read first because both the insert and the update paths stamp it
                // onto the record.
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }

                Pub_PaymentType paymentType = new Pub_PaymentType();
                paymentType.PaymentType_ID = long.Parse(PaymentType_ID);
                paymentType.PaymentType_Company_Ref = companyId;
                paymentType.PaymentType_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(PaymentType_Name));
                // byte.Parse and short.Parse throw on text or on out-of-range values, such as a
                // type of 300. The catch turns that into the error message.
                paymentType.PaymentType_Type = byte.Parse(PaymentType_Type);
                paymentType.PaymentType_Kind = short.Parse(PaymentType_Kind);
                // Checkbox fields arrive as "on" when ticked and are absent otherwise, so the
                // empty default reads as false.
                paymentType.PaymentType_HasDate = PaymentType_HasDate == "on";
                paymentType.PaymentType_EPayment = PaymentType_EPayment == "on";
                paymentType.PaymentType_Archive = PaymentType_Archive == "on";
                // Import and export types are two-way choices: only the exact value "Cash" gives
                // true, and anything else, including an empty value, gives false.
                paymentType.PaymentType_ExportType = (PaymentType_ExportType == "Cash") ? true : false;
                paymentType.PaymentType_ImportType = (PaymentType_ImportType == "Cash") ? true : false;

                // The raw ID string picks the path: "0" inserts and any other value updates.
                if (PaymentType_ID != "0")
                {
                    Pub_PaymentType.UpdatePub_PaymentType(paymentType);
                }
                else
                {
                    // Only new payment types are explicitly marked unlocked before insert.
                    paymentType.PaymentType_Locked = false;
                    Pub_PaymentType.InsertPub_PaymentType(ref paymentType);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
                return Redirect("/Company/PaymentType");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/PaymentType");
            }
        }
        #endregion

          #region Method: Delete
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // A non-empty key means the payment type is still used elsewhere. The key, with
                // surrounding dashes and spaces trimmed, is appended to the error, and nothing is
                // deleted.
                string deletekey = Pub_PaymentType.CanDeletePaymentType(ID);
                if (!string.IsNullOrEmpty(deletekey))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deletekey.Trim(new char[2] { '-', ' ' });
                    return Redirect("/Company/PaymentType");
                }

                Pub_PaymentType.DeletePub_PaymentType(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
                return Redirect("/Company/PaymentType");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/PaymentType");
            }
        }
        #endregion
    }
}
