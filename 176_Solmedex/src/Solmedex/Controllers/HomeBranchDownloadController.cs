/*
 * Serves a branch's public download page. Index stores the branch ID in TempData and renders the
 * outer view with the requested page index. Data builds one page of download groups for the
 * branch's company, plus the downloads of each group on that page. GetFile adds one to a
 * download's counter and redirects to the file under the configured root path. Every action
 * catches exceptions into TempData["Error"] instead of letting them reach the caller.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Mvc;
using System.Web;
using System.Web.UI;
using System.Web.Configuration;
using QuameTia;
namespace Solmedex.Controllers
{
    public class HomeBranchDownloadController : Controller
    {
        /// <summary>
        /// Number of download groups per page, used both to count pages and to fetch a page.
        /// </summary>
        int pageSize = 10;

        public ActionResult Index(long BranchID = 0, int PageIndex = 1)
        {
            TempData["BranchID"] = BranchID;
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/HomeBranch/Download/Index.cshtml");
        }
        public PartialViewResult Data(long BranchID = 0, int PageIndex = 1)
        {
            PortalDownloadDataModel model = new PortalDownloadDataModel();
            // The "/Files/" default stays only if an exception occurs before the configured
            // RootPath replaces it at the end of the try block.
            ViewBag.RootPath = "/Files/";
            ViewBag.BranchID = BranchID;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                int pageIndex = PageIndex;
                int pageCount = GlobalFunctions.GetPageCount(Por_DownloadGroup.SelectAllPor_DownloadGroupCount(CompanyID, BranchID, true), pageSize);
                // Clamps the requested page into range: PageIndex 7 with pageCount 3 becomes 3; a
                // pageCount of 0 first gives 0, which the next check raises to 1.
                if (pageIndex > pageCount)
                    pageIndex = pageCount;
                if (pageIndex <= 0)
                    pageIndex = 1;
                model.GroupList = Por_DownloadGroup.SelectAllPor_DownloadGroup(pageIndex, pageSize, CompanyID, BranchID, true);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                foreach (Por_DownloadGroup item in model.GroupList)
                {
                    // The downloads of every group on the page are appended, in group order, into
                    // one flat list.
                    model.DownloadList = model.DownloadList.Concat(Por_Download.SelectAllPor_Download(item.DownloadGroup_ID)).ToList();
                }
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/HomeBranch/Download/Data.cshtml", model);
        }
        public RedirectResult GetFile(long BranchID = 0, long ID = 0)
        {
            Por_Download model = new Por_Download();
            try
            {
                // If this lookup throws, model stays the empty Por_Download created above, and the
                // redirect still uses its Download_Path.
                model = Por_Download.SelectPor_Download(ID);
                model.Download_Count = model.Download_Count + 1;
                Por_Download.UpdatePor_Download(model);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect happens even after a caught error, so the user is sent somewhere either
            // way.
            return Redirect(WebConfigurationManager.AppSettings["RootPath"] + model.Download_Path);
        }
    }
}
