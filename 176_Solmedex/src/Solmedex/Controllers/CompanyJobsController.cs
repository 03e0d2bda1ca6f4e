/*
 * Manages the company's job list. Index and Delete decrypt the "Solmedex" cookie for the company
 * ID, using 0 when it is missing, and use it to filter Pub_Job's select. Register reads the cookie
 * only on the insert path to stamp the new row's owner; updates send the model with
 * Job_Company_Ref unset. Delete refuses jobs outside the company's list and jobs that CanDeleteJob
 * reports as still referenced.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyJobsController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            var model = new List<Pub_Job>();
            try
            {
                long CompanyID = 0;
              
                
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                // On failure the view gets the empty list created above, and the error is shown
                // through TempData.
                model = Pub_Job.SelectAllPub_Job(CompanyID);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/Jobs.cshtml", model);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Job_ID = "0", string Job_Name = "", string Job_LName = "")
        {
            try
            {
                var model = new Pub_Job();
                // A non-numeric ID throws here, the catch reports it, and nothing is saved.
                model.Job_ID = long.Parse(Job_ID);
                model.Job_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Job_Name));
                model.Job_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Job_LName));
                // The raw string is compared, so "00" parses to 0 but still updates.
                if (Job_ID != "0")
                {
                    Pub_Job.UpdatePub_Job(model);
                }
                else
                {
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                    }
                    
                    // Only new rows get the company reference from the cookie.
                    model.Job_Company_Ref = CompanyID;
                    Pub_Job.InsertPub_Job(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Jobs");
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieDecrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecrypt["CompanyID"])) { CompanyID = long.Parse(CookieDecrypt["CompanyID"]); }
                }
                // The company's own jobs make up the allow-list for the ID being deleted.
                List<Pub_Job> CompanyJobs = Pub_Job.SelectAllPub_Job(CompanyID);
                if (!CompanyJobs.Exists(j => j.Job_ID == ID))
                {
                    // An ID outside the list returns without a message.
                    return Redirect("/Company/Jobs");
                }
                // A non-empty result names the referencing tables, and the delete is refused.
                // Trimming removes dashes and spaces from both ends before display.
                string Related_Table = Pub_Job.CanDeleteJob(ID);
                if (!string.IsNullOrEmpty(Related_Table))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Related_Table.Trim('-', ' ');
                }
                else
                {
                    Pub_Job.DeletePub_Job(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Jobs");
        }
    }
}
