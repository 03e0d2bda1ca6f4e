/*
 * Lets a signed-in Company user list, create, edit and delete access records for their own
 * company. Every action decrypts the Solmedex cookie to read CompanyID, and uses 0 when the cookie
 * or that value is missing. Index passes that id to Pub_Access.SelectAllPub_Access. Delete and
 * Register always redirect back to /Company/Access and report the outcome through TempData Message
 * or Error. Before any existing record is changed or removed, the id is checked with IsOwnAccess
 * against the current company's list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyAccessController : Controller
    {
        #region دسترسی ها
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // The list is created before the try, so the view always gets a model; if anything
            // below throws, an empty list is shown with the error.
            List<Pub_Access> lstAccess = new List<Pub_Access>();

            try
            {
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookiesSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookiesSolmedex["CompanyID"]))
                    {
                        // long.Parse throws on a non-numeric value, and the catch turns that into
                        // TempData Error and an empty page.
                        CompanyID = long.Parse(cookiesSolmedex["CompanyID"]);
                    }
                }

                lstAccess = Pub_Access.SelectAllPub_Access(CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/Access.cshtml", lstAccess);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // An id outside this company's list, including the default 0, sends the user back
                // to the listing with no message.
                if (!IsOwnAccess(ID))
                {
                    return Redirect("/Company/Access");
                }

                // A non-empty result names what still uses the record, and blocks the delete; null
                // or empty means the record can be removed.
                string canDelete = Pub_Access.CanDeleteAccess(ID);
                if (!string.IsNullOrEmpty(canDelete))
                {
                    // Trimming spaces and dashes strips separators from both ends of the returned
                    // text, so " - A - B - " becomes "A - B".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + canDelete.Trim(' ', '-');
                }
                else
                {
                    Pub_Access.DeletePub_Access(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Access");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Access_ID = "0", string Access_Name = "", string Access_Permission = "", string Access_AttendancePrintCount = "0", string Access_RegistrationPrintCount = "0")
        {
            try
            {
                Pub_Access obj = new Pub_Access();

                // The id is parsed before the branch, so a non-numeric id throws and nothing is
                // saved.
                obj.Access_ID = long.Parse(Access_ID);
                // Digits are converted to English and Arabic letters to Persian forms, so names
                // are stored in one normalized form.
                obj.Access_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Access_Name));
                obj.Access_Permission = Access_Permission;
                // int.Parse throws on empty text, so a blank print count fails the whole
                // registration.
                obj.Access_AttendancePrintCount = int.Parse(Access_AttendancePrintCount);
                obj.Access_RegistrationPrintCount = int.Parse(Access_RegistrationPrintCount);

                // The branch tests the raw text, so only the exact string "0" creates a new
                // record; any other value is treated as an edit.
                if (Access_ID != "0")
                {
                    if (!IsOwnAccess(obj.Access_ID))
                    {
                        return Redirect("/Company/Access");
                    }

                    Pub_Access.UpdatePub_Access(obj);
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

                    obj.Access_Company_Ref = CompanyID;
                    // Records created here belong to the whole company and are tied to no branch.
                    obj.Access_Branch_Ref = null;
                    // obj is passed by ref, so the insert method can update or replace the
                    // caller's object.
                    Pub_Access.InsertPub_Access(ref obj);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Access");
        }

        /// <summary>
        /// Reads the company id the same way as the actions, then reloads the full company list and
        /// looks for a matching Access_ID.
        /// </summary>
        private bool IsOwnAccess(long ID)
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

            // The short-circuit skips the query entirely when no company id was found, and returns
            // false.
            return CompanyID != 0 && Pub_Access.SelectAllPub_Access(CompanyID).Exists(a => a.Access_ID == ID);
        }
        #endregion
    }
}
