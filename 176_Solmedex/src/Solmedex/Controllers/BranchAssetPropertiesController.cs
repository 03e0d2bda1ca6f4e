/*
 * Lists, deletes and registers asset property definitions for the signed-in branch. Each action
 * decrypts the "Solmedex" cookie to get CompanyID and BranchID, leaving either at 0 when it is
 * missing. Both IDs scope the Ast_Properties queries. Results go to TempData "Message" or "Error"
 * for the next request, and every mutating action ends by redirecting to the properties page.
 * Exceptions are caught and their message is shown instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchAssetPropertiesController : Controller
    {

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Ast_Properties> propertiesList = new List<Ast_Properties>();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie;
                    myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = (long.Parse(myCookie["CompanyID"]));
                    }
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = (long.Parse(myCookie["BranchID"]));
                    }
                }
                // If the cookie parse or the query fails, the list stays empty so the view still
                // renders.
                propertiesList = Ast_Properties.SelectAllAst_Properties(CompanyID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchAsset/Properties.cshtml", propertiesList);
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie;
                    myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = (long.Parse(myCookie["CompanyID"]));
                    }
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = (long.Parse(myCookie["BranchID"]));
                    }
                }
                // The ID must appear among this company's and branch's properties. An unknown ID,
                // including the default 0, redirects without any message.
                if (!Ast_Properties.SelectAllAst_Properties(CompanyID, BranchID).Exists(p => p.Properties_ID == ID))
                {
                    return Redirect("/Branch/Asset/Properties");
                }
                // A non-empty result blocks deletion because the property is used elsewhere. Its
                // text is stripped of leading and trailing '-' and ' ' before being appended to
                // the error shown.
                string error = Ast_Properties.CanDeleteProperties(ID);
                if (!string.IsNullOrEmpty(error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new char[] { '-', ' ' });
                }
                else
                {

                    Ast_Properties.DeleteAst_Properties(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Asset/Properties");
        }

        /// <summary>
        /// Properties_ID "0" selects insert, and any other value selects update. Each string is
        /// parsed before any database call, so bad input fails early into the catch.
        /// </summary>
        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Register(string Properties_ID = "0", string Properties_Name = "", string Properties_Type = "0")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie;
                    myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = (long.Parse(myCookie["CompanyID"]));
                    }
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = (long.Parse(myCookie["BranchID"]));
                    }
                }
                Ast_Properties pr = new Ast_Properties();
                pr.Properties_ID = long.Parse(Properties_ID);
                pr.Properties_Name = Properties_Name;
                // Properties_Type must parse as a byte (0–255). For example, "300" throws an
                // OverflowException, which is caught and shown as the error.
                pr.Properties_Type = byte.Parse(Properties_Type);

                if (Properties_ID != "0")
                {
                    // The update object carries only ID, name and type. Company and branch refs
                    // are set on the insert path alone.
                    Ast_Properties.UpdateAst_Properties(pr);
                }
                else
                {
                    // The company and branch always come from the cookie, not from request
                    // parameters.
                    pr.Properties_Company_Ref = CompanyID;
                    pr.Properties_Branch_Ref = BranchID;
                    Ast_Properties.InsertAst_Properties(ref pr);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Asset/Properties");
        }
    }
}
