/*
 * Backs the public downloads area. Index renders the page shell with the requested page number.
 * Data fills it with one page of the company's download groups plus the downloads of each group on
 * that page, and GetFile increments a download's counter before redirecting the browser to the
 * file. The pageSize of 10 is used for both the page count and the page query. Errors are reported
 * through TempData, as in the course controller.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class HomeDownloadController : Controller
    {
        private int pageSize = 10;
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/Home/Download/Index.cshtml");
        }
        public PartialViewResult Data(int PageIndex = 1)
        {
            PortalDownloadDataModel model = new PortalDownloadDataModel();
            ViewBag.RootPath = "/Files/";

            // The view receives these zero page values if anything below fails before the real
            // values are set.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = QuameTia.Pub_Company.Portal_GetCompany().Company_ID;

                int tmpPageIndex;
                int tmpPageCount;

                tmpPageIndex = PageIndex;
                tmpPageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Por_DownloadGroup.SelectAllPor_DownloadGroupCount(CompanyID, null, true), pageSize);

                // Clamps the requested page into range. With a count of 3, PageIndex 7 becomes 3.
                // With a count of 0, the first step gives 0 and the second raises it to 1, so the
                // query always asks for a page of at least 1.
                if (tmpPageIndex > tmpPageCount)
                {
                    tmpPageIndex = tmpPageCount;
                }
                if (tmpPageIndex <= 0)
                {
                    tmpPageIndex = 1;
                }

                model.GroupList = QuameTia.Por_DownloadGroup.SelectAllPor_DownloadGroup(tmpPageIndex, pageSize, CompanyID, null, true);
                ViewBag.PageCount = tmpPageCount;
                ViewBag.PageIndex = tmpPageIndex;

                foreach (var item in model.GroupList)
                {
                    // Each group's downloads are appended in group order, so the model ends up
                    // with one flat list rather than one list per group.
                    model.DownloadList = model.DownloadList.Concat(QuameTia.Por_Download.SelectAllPor_Download(item.DownloadGroup_ID)).ToList();
                }

                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Home/Download/Data.cshtml", model);
        }
        /// <summary>
        /// Reads the download record, adds one to Download_Count and writes the record back before
        /// redirecting.
        /// </summary>
        public RedirectResult GetFile(long BranchID = 0, long ID = 0)
        {
            QuameTia.Por_Download model = new QuameTia.Por_Download();
            try
            {                                
                model = QuameTia.Por_Download.SelectPor_Download(ID);
                model.Download_Count += 1;
                QuameTia.Por_Download.UpdatePor_Download(model);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect target is RootPath followed by the stored Download_Path. It is built
            // even after an error, from whatever the model holds at that point.
            return Redirect(WebConfigurationManager.AppSettings["RootPath"] + model.Download_Path);
        }
    }
}
