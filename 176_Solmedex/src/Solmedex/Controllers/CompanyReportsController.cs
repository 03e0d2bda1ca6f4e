/*
 * Lets a signed-in company list, create, edit and delete its report definitions, each kept as a
 * Pub_Report record plus a report file under /Mrt/{companyID}. Every action reads the company ID
 * from the decrypted "Solmedex" cookie and uses 0 when the cookie or its CompanyID value is
 * missing. Actions that change an existing record first compare that ID with Report_Company_Ref.
 * Delete and Register end by redirecting to Data with a report type, so the list reloads filtered
 * to that type. Exceptions are caught and their messages passed on through TempData["Error"]
 * instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyReportsController : Controller
    {
        #region Normal

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            string type = "0";
            try
            {
                // A non-empty result lists what still uses the report; leading and trailing dashes
                // and spaces are trimmed before it is shown, and nothing is deleted.
                string result = QuameTia.Pub_Report.CanDeleteReport(ID);
                if (!string.IsNullOrEmpty(result))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + result.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    long companyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"])) { companyID = long.Parse(cookie["CompanyID"]); }
                    }

                    QuameTia.Pub_Report material = QuameTia.Pub_Report.SelectPub_Report(ID);
                    // Ownership is checked before the file or record is touched, so a mismatched
                    // company leaves both in place and only the thrown message reaches TempData.
                    if (material.Report_Company_Ref != companyID) { throw new UnauthorizedAccessException("دسترسی مجاز نیست"); }
                    // Report_File is stored starting with "/Custom/", so for company 5 and report
                    // 12 this maps "/Mrt/5/Custom/12.mrt"; a missing file is skipped rather than
                    // treated as an error.
                    if (System.IO.File.Exists(Server.MapPath("/Mrt/" + companyID + material.Report_File))) { System.IO.File.Delete(Server.MapPath("/Mrt/" + companyID + material.Report_File)); }

                    // The type is read before the record is deleted so the redirect returns to the
                    // same type's list; if anything fails earlier it stays "0" and the list shows
                    // every type.
                    type = material.Report_Type.ToString();
                    QuameTia.Pub_Report.DeletePub_Report(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception err) { TempData["Error"] = err.Message; }
            return Redirect("/Company/Reports/Data/" + type);
        }

        //اطلاعات
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(string ID = "0")
        {
            List<QuameTia.Pub_Report> material = new List<QuameTia.Pub_Report>();
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) { companyID = long.Parse(cookie["CompanyID"]); }
                }
                // An ID of "0" leaves the type filter null, so all of the company's reports are
                // returned; any other value must parse as a byte, or the list stays empty and the
                // error is recorded.
                byte? type = null; if (ID != "0") { type = byte.Parse(ID); }
                material = QuameTia.Pub_Report.SelectAllPub_Report(companyID, null, type, null);
            }
            catch (Exception err) { TempData["Error"] = err.Message; }
            return PartialView("~/Views/Company/Report/Data.cshtml", material);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            return View("~/Views/Company/Report/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Report_ID = "0", string Report_Name = "", string Report_LName = "", string Report_Type = "0", string Report_Description = "", string Report_ForBranch = "", string Report_Language = "")
        {
            try
            {
                // A Report_ID of "0" also goes through this lookup, and the returned object is
                // then filled in and inserted as a new record below.
                QuameTia.Pub_Report model = QuameTia.Pub_Report.SelectPub_Report(long.Parse(Report_ID));
                model.Report_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Report_Name));
                model.Report_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Report_LName));
                model.Report_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Report_Description));
                model.Report_Type = byte.Parse(Report_Type);
                // A checkbox posts "on" only when ticked, so an absent value means false.
                model.Report_ForBranch = (Report_ForBranch == "on");
                model.Report_Language = Report_Language;

                if (Report_ID != "0")
                {
                    long ownerID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        System.Web.HttpCookie ownerCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(ownerCookie["CompanyID"])) { ownerID = long.Parse(ownerCookie["CompanyID"]); }
                    }
                    // Edits are refused when the stored company reference differs from the
                    // cookie's company ID, which without a cookie is 0.
                    if (model.Report_Company_Ref != ownerID) { throw new UnauthorizedAccessException("دسترسی مجاز نیست"); }
                    QuameTia.Pub_Report.UpdatePub_Report(model);
                }
                else
                {
                    long companyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"])) { companyID = long.Parse(cookie["CompanyID"]); }
                    } 

                    // New reports always belong to the current company, with no branch, unlocked,
                    // and an empty file path until the new ID is known.
                    model.Report_Company_Ref = companyID;
                    model.Report_Branch_Ref = null;
                    model.Report_Locked = false;
                    model.Report_File = "";
                    // The insert takes the model by ref so Report_ID holds the new key afterwards;
                    // the file name is built from that key, which is why the record is saved a
                    // second time.
                    QuameTia.Pub_Report.InsertPub_Report(ref model);

                    model.Report_File = "/Custom/" + model.Report_ID + ".mrt";
                    Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
                    // Type "8" starts from the company's CertificateCompanyTemplate.mrt; any other
                    // type saves an empty report, e.g. report 12 of company 5 is written to
                    // ~/Mrt/5/Custom/12.mrt.
                    if (Report_Type == "8") { report.Load(Server.MapPath("~/Mrt/" + companyID + "/Custom/CertificateCompanyTemplate.mrt")); }
                    report.Save(Server.MapPath("~/Mrt/" + companyID + model.Report_File));
                    QuameTia.Pub_Report.UpdatePub_Report(model);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception err) { TempData["Error"] = err.Message; }
            // The redirect uses the posted type string, so it runs even when parsing or saving
            // failed above.
            return Redirect("/Company/Reports/Data/" + Report_Type);
        }
        #endregion

        #region Customized
        [Authorize(Roles = "Company")]
        public ActionResult Custom()
        {
            List<QuameTia.Pub_Report> model = new List<QuameTia.Pub_Report>();
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) { companyID = long.Parse(cookie["CompanyID"]); }
                }

                // Only reports of type 9 are listed here, and they are shown in a full view rather
                // than the partial Data view.
                model = QuameTia.Pub_Report.SelectAllPub_Report(companyID, null, 9, null);
            }
            catch (Exception err) { TempData["Error"] = err.Message; }
            return View("~/Views/Company/Report/Custom.cshtml", model);
        }
        #endregion
    }
}
