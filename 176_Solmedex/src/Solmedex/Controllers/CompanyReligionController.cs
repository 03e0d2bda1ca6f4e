/*
 * Manages the religions of the company named in the Solmedex cookie. Index lists them, Register
 * inserts a new one or updates an existing one, and Delete removes one unless it is in use. Update
 * and delete first confirm that the ID is in the company's own list. Otherwise they throw
 * UnauthorizedAccessException, whose message the catch places in TempData "Error" like any other
 * failure. Every action ends on /Company/Religion.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyReligionController : Controller
    {
           #region Method: Index
        /// <summary>
        /// Display Company - Religion list of data.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<Pub_Religion> list = new List<Pub_Religion>();

            try
            {
                // companyId stays 0 when the cookie or its CompanyID entry is missing. A malformed
                // value throws, and the view gets an empty list plus the error.
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }

                list = Pub_Religion.SelectAllPub_Religion(companyId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/Religion.cshtml", list);
        }
        #endregion

          #region Method: Register
        /// <summary>
        /// Insert or update one Company - Religion record.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Religion_ID = "0", string Religion_Name = "")
        {
            try
            {
                Pub_Religion religion = new Pub_Religion();
                // Parsed first, so a non-numeric ID throws into the catch before any lookup. The
                // string "0" means a new religion.
                religion.Religion_ID = long.Parse(Religion_ID);
                religion.Religion_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Religion_Name));

                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }
                // The cookie's company is stamped on both new and updated records, so the
                // ownership test below and the saved record use the same company ID.
                religion.Religion_Company_Ref = companyId;
                // Copied into a local so the lambda below captures a plain long value.
                long religionId = religion.Religion_ID;

                if (Religion_ID != "0")
                {
                    // An ID not found in the company's list throws here, so the update never runs
                    // and the access-denied text becomes the error message.
                    if (!Pub_Religion.SelectAllPub_Religion(companyId).Exists(r => r.Religion_ID == religionId))
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    Pub_Religion.UpdatePub_Religion(religion);
                }
                else
                {
                    Pub_Religion.InsertPub_Religion(ref religion);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
                return Redirect("/Company/Religion");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/Religion");
            }
        }
        #endregion

          #region Method: Delete
        /// <summary>
        /// Delete  one Record
        /// </summary>
        /// <param name="ID"> The ID Value of Company - Religion </param>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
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
                // Ownership is checked before the in-use test, so an ID from another company never
                // reaches CanDeleteReligion or DeletePub_Religion.
                if (!Pub_Religion.SelectAllPub_Religion(companyId).Exists(r => r.Religion_ID == ID))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");

                // A non-empty key means other data still uses this religion. It is shown with its
                // surrounding dashes and spaces trimmed, and the record stays.
                string deletekey = Pub_Religion.CanDeleteReligion(ID);
                if (!string.IsNullOrEmpty(deletekey))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deletekey.Trim(new char[2] { '-', ' ' });
                    return Redirect("/Company/Religion");
                }

                Pub_Religion.DeletePub_Religion(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
                return Redirect("/Company/Religion");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/Religion");
            }
        }
        #endregion
    }
}
