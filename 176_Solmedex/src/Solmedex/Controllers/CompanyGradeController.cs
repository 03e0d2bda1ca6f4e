/*
 * Serves the company's grade list and each grade's class-type price rows. Every action reads the
 * company ID from the decrypted "Solmedex" cookie, using 0 when the cookie or its CompanyID entry
 * is missing. The list and delete paths, and ClassTypeRegister, pass that ID to the Pub_Grade and
 * Pub_GradeClassTypeRel selects, so the lists and ownership checks stay within one company. Index
 * renders the grades and picks the first one's ID as the starting grade, and ClassType renders the
 * chosen grade's rows as a partial. Both register actions insert when the posted ID is "0" and
 * update otherwise, and every write ends in a redirect with a TempData message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyGradeController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // These defaults are set before the try, so the view still gets an empty list and a
            // GradeID of 0 if the cookie parse or the select throws.
            var model = new List<Pub_Grade>();
            ViewBag.GradeID = 0;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                model = Pub_Grade.SelectAllPub_Grade(CompanyID);
                // Falls back to 0 when the company has no grades. For example, grades returned in
                // the order 5, 9 give 5.
                ViewBag.GradeID = (model.Count > 0) ? model.First().Grade_ID : 0;

            }
            catch (Exception ex)
            {
                // The exception text is shown on the page, and the view still renders with
                // whatever the model held at that point.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/Grade/Index.cshtml", model);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // Ownership check: the ID must be one of this company's grades. Otherwise the
                // action redirects without setting any TempData message.
                if (!Pub_Grade.SelectAllPub_Grade(GetCompanyID()).Any(g => g.Grade_ID == ID))
                    return Redirect("/Company/Grade");
                // A non-empty result names the tables that still reference the grade, and the
                // delete is then refused. Trim strips dashes and spaces from both ends, so "-Class
                // - " is shown as "Class".
                string Related_Table = Pub_Grade.CanDeleteGrade(ID);
                if (!string.IsNullOrEmpty(Related_Table))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Related_Table.Trim('-', ' ');
                }
                else
                {
                    Pub_Grade.DeletePub_Grade(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Grade");
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Grade_ID = "0", string Grade_Title = "", string Grade_Code = "", string Grade_PriceSession = "0", string Grade_PriceHour = "0", string Grade_Percent = "0")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                var model = new Pub_Grade();
                // A non-numeric ID, or an empty price or percent below, throws here, and the catch
                // reports it; nothing is saved.
                model.Grade_ID = long.Parse(Grade_ID);
                model.Grade_Company_Ref = CompanyID;
                // Title and code pass through the same two GlobalFunctions helpers as every other
                // text field in these controllers, with the number conversion applied first.
                model.Grade_Title = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Grade_Title));
                model.Grade_Code = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Grade_Code));
                // decimal.Parse and double.Parse use the current thread culture, so the expected
                // decimal separator follows the server's culture settings.
                model.Grade_PriceSession = decimal.Parse(Grade_PriceSession);
                model.Grade_PriceHour = decimal.Parse(Grade_PriceHour);
                model.Grade_Percent = double.Parse(Grade_Percent);
                // The raw string is compared, not the parsed value, so "00" parses to 0 but still
                // takes the update path.
                if (Grade_ID != "0")
                {
                    Pub_Grade.UpdatePub_Grade(model);
                }
                else
                {
                    // The model is passed by ref, but this action does not read it again after the
                    // insert.
                    Pub_Grade.InsertPub_Grade(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Grade");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult ClassType(long ID = 0)
        {
            var model = new List<Pub_GradeClassTypeRel>();
            // Set before the try so the partial knows which grade it belongs to even when loading
            // its rows fails.
            ViewBag.GradeID = ID;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                // Filtering by both company and grade keeps the rows to the chosen grade of the
                // signed-in company.
                model = Pub_GradeClassTypeRel.SelectAllPub_GradeClassTypeRel(CompanyID, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Grade/ClassType.cshtml", model);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult ClassTypeDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long CompanyID = GetCompanyID();
                // Ownership check: loads the rows of each company grade in turn until one contains
                // this row ID. Any stops at the first match, so the number of selects grows with
                // the grade count. The redirect goes to returnUrl only when it is a local URL,
                // otherwise to the grade page.
                if (!Pub_Grade.SelectAllPub_Grade(CompanyID).Any(g => Pub_GradeClassTypeRel.SelectAllPub_GradeClassTypeRel(CompanyID, g.Grade_ID).Any(r => r.GradeClassTypeRel_ID == ID)))
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Grade");
                Pub_GradeClassTypeRel.DeletePub_GradeClassTypeRel(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Grade");
        }
        [Authorize(Roles = "Company")]
        public RedirectResult ClassTypeRegister(string GradeClassTypeRel_ID="0", string GradeClassTypeRel_Grade_Ref="0", string GradeClassTypeRel_ClassType_Ref="0", string GradeClassTypeRel_PriceSession= "0", string GradeClassTypeRel_PriceHour= "0", string GradeClassTypeRel_Percent= "0")
        {
            try
            {
                var model = new Pub_GradeClassTypeRel();
                // All fields are parsed before the ownership check, so a malformed value reaches
                // the catch and redirects using the raw grade string.
                model.GradeClassTypeRel_ID = long.Parse(GradeClassTypeRel_ID);
                model.GradeClassTypeRel_Grade_Ref = long.Parse(GradeClassTypeRel_Grade_Ref);
                model.GradeClassTypeRel_ClassType_Ref = long.Parse(GradeClassTypeRel_ClassType_Ref);
                model.GradeClassTypeRel_PriceSession = decimal.Parse(GradeClassTypeRel_PriceSession);
                model.GradeClassTypeRel_PriceHour = decimal.Parse(GradeClassTypeRel_PriceHour);
                model.GradeClassTypeRel_Percent = double.Parse(GradeClassTypeRel_Percent);
                long CompanyID = GetCompanyID();
                // The grade must belong to the company, and an edit must also target a row already
                // under that grade. For example, posting row 7 with grade 3 while row 7 sits under
                // grade 4 redirects without saving. New rows need only the grade check.
                if (!Pub_Grade.SelectAllPub_Grade(CompanyID).Any(g => g.Grade_ID == model.GradeClassTypeRel_Grade_Ref)
                    || (GradeClassTypeRel_ID != "0" && !Pub_GradeClassTypeRel.SelectAllPub_GradeClassTypeRel(CompanyID, model.GradeClassTypeRel_Grade_Ref).Any(r => r.GradeClassTypeRel_ID == model.GradeClassTypeRel_ID)))
                    return Redirect("/Company/Grade/ClassType/" + GradeClassTypeRel_Grade_Ref);
                if (GradeClassTypeRel_ID != "0")
                {
                    Pub_GradeClassTypeRel.UpdatePub_GradeClassTypeRel(model);
                }
                else
                {
                    Pub_GradeClassTypeRel.InsertPub_GradeClassTypeRel(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Uses the posted string as given, so the redirect returns to the same grade that was
            // submitted.
            return Redirect("/Company/Grade/ClassType/" + GradeClassTypeRel_Grade_Ref);
        }

        /// <summary>
        /// Same cookie logic as the inline blocks above. It returns 0 when the cookie or its entry
        /// is missing, and a malformed value makes long.Parse throw into the caller's catch.
        /// </summary>
        private long GetCompanyID()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
            }
            return CompanyID;
        }
    }
}
