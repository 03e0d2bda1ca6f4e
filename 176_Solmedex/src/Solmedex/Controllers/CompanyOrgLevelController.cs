/*
 * Lists, creates, updates and deletes the organization levels of the company identified by the
 * Solmedex cookie. Index reads the company ID and shows that company's levels. Register and Delete
 * always redirect back to /Company/OrgLevel and hand the outcome to that page through TempData
 * "Message" or "Error".
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyOrgLevelController : Controller
    {
           #region Method: Index
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<Pub_OrgLevel> list = new List<Pub_OrgLevel>();

            try
            {
                // companyId stays 0 when the cookie or its CompanyID entry is missing. A malformed
                // value throws, and the view then gets an empty list plus the error.
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }

                list = Pub_OrgLevel.SelectAllPub_OrgLevel(companyId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/OrgLevel.cshtml", list);
        }
        #endregion

          #region Method: Register
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string OrgLevel_ID = "0", string OrgLevel_Name = "")
        {
            try
            {
                Pub_OrgLevel level = new Pub_OrgLevel();
                // Parsed before the branch, so a non-numeric ID throws into the catch. The string
                // "0" selects insert.
                level.OrgLevel_ID = long.Parse(OrgLevel_ID);
                level.OrgLevel_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OrgLevel_Name));

                if (OrgLevel_ID != "0")
                {
                    // On the update path only the ID and the normalized name are filled in.
                    Pub_OrgLevel.UpdatePub_OrgLevel(level);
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
                    // New levels always get type 0, and their company comes from the cookie, or 0
                    // if the cookie lacks one.
                    level.OrgLevel_Type = 0;
                    level.OrgLevel_Company_Ref = companyId;
                    Pub_OrgLevel.InsertPub_OrgLevel(ref level);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
                return Redirect("/Company/OrgLevel");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/OrgLevel");
            }
        }
        #endregion

          #region Method: Delete
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // CanDeleteOrgLevel returns a non-empty key when the level is still in use.
                // Deletion then stops, and the key, trimmed of surrounding dashes and spaces, is
                // appended to the error text.
                string deletekey = Pub_OrgLevel.CanDeleteOrgLevel(ID);
                if (!string.IsNullOrEmpty(deletekey))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deletekey.Trim(new char[2] { '-', ' ' });
                    return Redirect("/Company/OrgLevel");
                }

                Pub_OrgLevel.DeletePub_OrgLevel(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
                return Redirect("/Company/OrgLevel");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return Redirect("/Company/OrgLevel");
            }
        }

        #endregion
    }
}
