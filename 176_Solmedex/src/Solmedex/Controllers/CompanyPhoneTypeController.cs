/*
 * Manages the phone types of the company named in the Solmedex cookie. Index lists them, Register
 * inserts or updates one, and Delete removes one. Both changing paths first confirm through
 * OwnsPhoneType that an existing ID belongs to that company. Every action ends on
 * /Company/PhoneType with its result in TempData "Message" or "Error".
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyPhoneTypeController : Controller
    {
           #region Method: Index
        /// <summary>
        /// Display Company - PhoneType list of data.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<Pub_PhoneType> list = new List<Pub_PhoneType>();

            try
            {
                // companyId stays 0 when the cookie or CompanyID is missing. A malformed value
                // throws, and the view gets an empty list plus the error.
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }

                list = Pub_PhoneType.SelectAllPub_PhoneType(companyId, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/PhoneType.cshtml", list);
        }
        #endregion

          #region Method: Register
        /// <summary>
        /// Insert or update one Company - PhoneType record.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string PhoneType_ID = "0", string PhoneType_Name = "")
        {
            try
            {
                Pub_PhoneType type = new Pub_PhoneType();
                // Parsed first, so a non-numeric ID throws before any lookup. The string "0" means
                // a new record.
                type.PhoneType_ID = long.Parse(PhoneType_ID);
                type.PhoneType_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(PhoneType_Name));

                if (PhoneType_ID != "0")
                {
                    // Editing an ID outside the caller's company stops here with an access-denied
                    // error, and no update is made.
                    if (!OwnsPhoneType(type.PhoneType_ID))
                    {
                        TempData["Error"] = "دسترسی غیرمجاز.";
                        return Redirect("/Company/PhoneType");
                    }
                    Pub_PhoneType.UpdatePub_PhoneType(type);
                }
                else
                {
                    long companyId = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                            companyId = long.Parse(cookie["CompanyID"]);
                    }
                    // Only inserts stamp the company, taken from the cookie.
                    type.PhoneType_Company_Ref = companyId;
                    Pub_PhoneType.InsertPub_PhoneType(ref type);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
                return Redirect("/Company/PhoneType");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/PhoneType");
            }
        }
        #endregion

          #region Method: Delete
        /// <summary>
        /// Delete  one Record
        /// </summary>
        /// <param name="ID"> The ID Value of Company - PhoneType </param>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // The ownership test runs before the in-use test, so another company's record is
                // never checked or deleted.
                if (!OwnsPhoneType(ID))
                {
                    TempData["Error"] = "دسترسی غیرمجاز.";
                    return Redirect("/Company/PhoneType");
                }

                // A non-empty key means other data still uses this phone type. It is shown with
                // its surrounding dashes and spaces trimmed, and the record stays.
                string deletekey = Pub_PhoneType.CanDeletePhoneType(ID);
                if (!string.IsNullOrEmpty(deletekey))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deletekey.Trim(new char[2] { '-', ' ' });
                    return Redirect("/Company/PhoneType");
                }

                Pub_PhoneType.DeletePub_PhoneType(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
                return Redirect("/Company/PhoneType");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/PhoneType");
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when the ID appears in the phone type list of the cookie's company.
        /// With no usable company ID it returns false without querying, so a missing cookie blocks
        /// every update and delete. A malformed CompanyID makes long.Parse throw, and the calling
        /// action's catch reports it.
        /// </summary>
        private bool OwnsPhoneType(long id)
        {
            long companyId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    companyId = long.Parse(cookie["CompanyID"]);
            }
            if (companyId == 0)
                return false;
            return Pub_PhoneType.SelectAllPub_PhoneType(companyId, null).Exists(p => p.PhoneType_ID == id);
        }
    }
}
