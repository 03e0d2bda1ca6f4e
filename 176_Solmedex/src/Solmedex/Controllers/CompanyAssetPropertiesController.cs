/*
 * Lists, deletes and saves asset properties for the signed-in company, all restricted to the
 * Company role. The company ID is read from a decrypted request cookie and drives both the listing
 * and the owner of newly inserted rows. Delete and Register always redirect back to the properties
 * page and report their outcome through TempData, so the message survives the redirect.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyAssetPropertiesController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<Ast_Properties> ResultList = new List<Ast_Properties>();

            try
            {
                // Stays 0 when the cookie is absent or has no CompanyID, and the listing then runs
                // with 0; a non-numeric value makes long.Parse throw into the catch.
                long Comp_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie CookieDecode = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecode["CompanyID"]))
                    {
                        Comp_ID = long.Parse(CookieDecode["CompanyID"]);
                    }
                }

                ResultList = Ast_Properties.SelectAllAst_Properties(Comp_ID);
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return View("~/Views/CompanyAsset/Properties.cshtml", ResultList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // A non-empty result names what still uses the property and blocks deletion; its
                // leading and trailing dashes and spaces are trimmed before it is appended to the
                // error.
                string Result = Ast_Properties.CanDeleteProperties(ID);
                if (!string.IsNullOrEmpty(Result))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Result.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Ast_Properties.DeleteAst_Properties(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;

            }

            return Redirect("/Company/Asset/Properties");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Properties_ID = "0", string Properties_Name = "", string Properties_Type = "0")
        {
            try
            {
                long Comp_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie CookieDecode = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecode["CompanyID"]))
                    {
                        Comp_ID = long.Parse(CookieDecode["CompanyID"]);
                    }
                }

                Ast_Properties objProp = new Ast_Properties();
                // A non-numeric ID, or a type outside 0 to 255, throws here, so nothing is saved
                // and the error is shown after the redirect.
                objProp.Properties_ID = long.Parse(Properties_ID);
                objProp.Properties_Name = Properties_Name;
                objProp.Properties_Type = byte.Parse(Properties_Type);

                // Only the exact string "0" selects insert; any other ID, including "00", is
                // treated as an existing row to update, and the company and branch references are
                // set only on insert.
                if (Properties_ID != "0")
                {
                    Ast_Properties.UpdateAst_Properties(objProp);
                }
                else
                {
                    objProp.Properties_Company_Ref = Comp_ID;
                    objProp.Properties_Branch_Ref = null;

                    Ast_Properties.InsertAst_Properties(ref objProp);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;

            }

            return Redirect("/Company/Asset/Properties");
        }
    }
}
