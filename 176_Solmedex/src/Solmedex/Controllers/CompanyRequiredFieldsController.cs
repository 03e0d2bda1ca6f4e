/*
 * Lets a signed-in company list, add and delete its required fields. Each action reads the company
 * ID from the decrypted "Solmedex" cookie and falls back to 0 when the cookie or its value is
 * absent. It then calls the Pub_RequiredField data methods. Any exception's message goes into
 * TempData["Error"], and the action still renders or redirects.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyRequiredFieldsController : Controller
    {
        #region Normal
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<QuameTia.Pub_RequiredField> model = new List<QuameTia.Pub_RequiredField>();
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // long.Parse throws on a non-numeric value. The catch below then leaves the
                    // model as the empty list created above.
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) { companyID = long.Parse(cookie["CompanyID"]); }
                }

                model = QuameTia.Pub_RequiredField.SelectAllPub_RequiredField(companyID, null);
            }
            catch (Exception err) { TempData["Error"] = err.Message; }
            // On error the empty list is rendered, so the page shows no fields plus the error
            // message.
            return View("~/Views/Company/RequiredFields.cshtml", model);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string RequiredField_Type = "0", string RequiredField_Field = "")
        {
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) { companyID = long.Parse(cookie["CompanyID"]); }
                }

                QuameTia.Pub_RequiredField model = new QuameTia.Pub_RequiredField();
                model.RequiredField_Company_Ref = companyID;
                // byte.Parse accepts only 0–255. For example, "300" throws an OverflowException,
                // which is caught below, so nothing is inserted.
                model.RequiredField_Type = byte.Parse(RequiredField_Type);
                model.RequiredField_Field = RequiredField_Field;
                QuameTia.Pub_RequiredField.InsertPub_RequiredField(ref model);
            }
            catch (Exception err) { TempData["Error"] = err.Message; }
            // TempData survives this redirect, so an error set above is still available on the
            // list page's next request.
            return Redirect("/Company/RequiredFields");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) { companyID = long.Parse(cookie["CompanyID"]); }
                }

                // Deletes only an ID found among this company's own fields. Any other ID,
                // including the default 0 when no field has it, throws before anything is deleted.
                if (!QuameTia.Pub_RequiredField.SelectAllPub_RequiredField(companyID, null).Exists(f => f.RequiredField_ID == ID)) { throw new Exception("دسترسی مجاز نیست."); }
                QuameTia.Pub_RequiredField.DeletePub_RequiredField(ID);
            }
            catch (Exception err) { TempData["Error"] = err.Message; }
            return Redirect("/Company/RequiredFields");
        }
        #endregion
    }
}
