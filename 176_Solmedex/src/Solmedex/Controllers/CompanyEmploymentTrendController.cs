/*
 * Lets a company-role user view employment trends and register, delete and reorder them, scoped to
 * the company ID read from the encrypted "Solmedex" cookie. Index loads the company's trends and
 * organisation levels for the page. Each changing action first confirms the target trend is in
 * that company's list, then calls Pub_EmploymentTrend and redirects to /Company/EmploymentTrend.
 * Results go through TempData, with "Message" on success and "Error" holding the exception text on
 * failure.
 */
using Solmedex.Models;
using QuameTia;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyEmploymentTrendController : Controller
    {
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Index()
        {
            // The model is created before the try, so the view still gets an instance, with any
            // lists already loaded, when the cookie or database step throws.
            CompanyEmploymentTrend model = new CompanyEmploymentTrend();
            try
            {
                //-----------------------------------------
                long companyID = 0;
                //-----------------------------------------
                if (Request.Cookies["Solmedex"] != null)
                {
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        // A non-numeric value makes long.Parse throw, which leaves both lists
                        // unset.
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                //-----------------------------------------
                model.EmploymentTrendList = Pub_EmploymentTrend.SelectAllPub_EmploymentTrend(companyID);
                model.OrgLevelList = Pub_OrgLevel.SelectAllPub_OrgLevel(companyID);
                //-----------------------------------------
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Renders the shared company view by its explicit path instead of a view named after
            // this action.
            return View("~/Views/Company/EmploymentTrend.cshtml", model);
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // Throws before the delete when ID is not among the current company's trends, so
                // the default ID 0 or another company's row never reaches the delete call.
                EnsureCompanyEmploymentTrend(ID);
                Pub_EmploymentTrend.DeletePub_EmploymentTrend(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/EmploymentTrend");
        }
        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult IncreaseOrder(long ID = 0)
        {
            try
            {
                EnsureCompanyEmploymentTrend(ID);
                // The order change runs only after the ownership check passes.
                Pub_EmploymentTrend.IncreasePub_EmploymentTrendOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/EmploymentTrend");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult DecreaseOrder(long ID = 0)
        {
            try
            {
                EnsureCompanyEmploymentTrend(ID);
                Pub_EmploymentTrend.DecreasePub_EmploymentTrendOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/EmploymentTrend");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Register(string EmploymentTrend_ID = "0", string EmploymentTrend_OrgLevel_Ref = "0", string EmploymentTrend_Title = "", string EmploymentTrend_Archive = "")
        {
            try
            {
                Pub_EmploymentTrend employmentTrend = new Pub_EmploymentTrend();
                // IDs arrive as strings, so non-numeric input throws FormatException here and is
                // reported through TempData["Error"].
                employmentTrend.EmploymentTrend_ID = long.Parse(EmploymentTrend_ID);
                employmentTrend.EmploymentTrend_OrgLevel_Ref = long.Parse(EmploymentTrend_OrgLevel_Ref);
                employmentTrend.EmploymentTrend_Title = EmploymentTrend_Title;
                // A ticked checkbox posts "on", so any other value, including the empty default,
                // means not archived.
                employmentTrend.EmploymentTrend_Archive = EmploymentTrend_Archive == "on";
                // The chosen level must belong to the current company; for example, level 5 when
                // the company has levels 3 and 4 stops before anything is saved.
                if (!Pub_OrgLevel.SelectAllPub_OrgLevel(GetCompanyID()).Any(l => l.OrgLevel_ID == employmentTrend.EmploymentTrend_OrgLevel_Ref))
                {
                    throw new InvalidOperationException("اطلاعات یافت نشد.");
                }
                // This compares the raw string, so "0" inserts a new record, while any other value
                // updates an existing trend after the ownership check.
                if (EmploymentTrend_ID == "0")
                {
                    // Passed by ref, so the insert method can replace the caller's object.
                    Pub_EmploymentTrend.InsertPub_EmploymentTrend(ref employmentTrend);
                }
                else
                {
                    EnsureCompanyEmploymentTrend(employmentTrend.EmploymentTrend_ID);
                    Pub_EmploymentTrend.UpdatePub_EmploymentTrend(employmentTrend);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/EmploymentTrend");
        }

        private long GetCompanyID()
        {
            long companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(ck["CompanyID"]))
                {
                    companyID = long.Parse(ck["CompanyID"]);
                }
            }
            return companyID;
        }

        /// <summary>
        /// Loads the company's full trend list on each call and throws when id is absent; callers
        /// depend on that exception reaching their catch to skip the change.
        /// </summary>
        private void EnsureCompanyEmploymentTrend(long id)
        {
            if (!Pub_EmploymentTrend.SelectAllPub_EmploymentTrend(GetCompanyID()).Any(t => t.EmploymentTrend_ID == id))
            {
                throw new InvalidOperationException("اطلاعات یافت نشد.");
            }
        }

    }
}
