/*
 * Serves a branch's teacher pages. Index only renders the page shell and keeps the branch id in
 * TempData. Data returns a partial view with one page of the branch's teachers. Details loads one
 * teacher with their courses and education history. Data and Details both look up the branch's
 * company id before querying. Any exception is reported through TempData["Error"], and the view is
 * still returned with whatever was loaded before the failure.
 */
using Solmedex.Models;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class HomeBranchTeacherController : Controller
    {
        /// <summary>
        /// Rows per page, used by both of Data's queries and by its page count.
        /// </summary>
        int pageSize = 6;

        public ActionResult Index(long BranchID = 0, int PageIndex = 1)
        {
            TempData["BranchID"] = BranchID;
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/HomeBranch/Teacher/Index.cshtml");
        }
        public PartialViewResult Data(long BranchID = 0, int PageIndex = 1)
        {
            List<BranchCustomer> Products = new List<BranchCustomer>();
            ViewBag.BranchID = BranchID;
            ViewBag.RootPath = "/Files/";
            ViewBag.PageIndex = PageIndex;
            ViewBag.PageCount = 0;
            // Overrides the PageIndex set above, so a failed lookup leaves the view with page 0 of
            // 0.
            ViewBag.PageIndex = 0;
            try
            {
                long companyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                int pageIndex = PageIndex;
                if (pageIndex <= 0)
                    pageIndex = 1;
                int allCount = 0;
                Products = BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref allCount, companyID, BranchID, CustomerBranchRel_Ok: true, CustomerBranchRel_Kind: "2", OrgLevel_Type: (byte)OrgLevelType.Teacher);
                int pageCount = GlobalFunctions.GetPageCount(allCount, pageSize);
                // A page past the last one is re-queried as the last page. When there are no rows,
                // pageCount is 0 and the requested page is kept.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    Products = BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref allCount, companyID, BranchID, CustomerBranchRel_Ok: true, CustomerBranchRel_Kind: "2", OrgLevel_Type: (byte)OrgLevelType.Teacher);
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The configured root path replaces "/Files/" only when every query succeeded.
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (System.Data.SqlClient.SqlException)
            {
                // SQL failures get a fixed message, while other exceptions pass their own message
                // to the view.
                TempData["Error"] = "Database Error";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return PartialView("~/Views/HomeBranch/Teacher/Data.cshtml", Products);
        }
        public ActionResult Details(long BranchID = 0, long ID = 0)
        {
            PortalTeacherModel model = new PortalTeacherModel();
            TempData["BranchID"] = BranchID;
            ViewBag.RootPath = "/Files/";
            try
            {
                long companyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                List<BranchCustomer> teachers = BranchCustomer.SelectBranchCustomer(ID, BranchID, 2);
                // With no matching row, model.Data keeps its default, but courses and history are
                // still loaded.
                if (teachers.Count > 0)
                    model.Data = teachers.First();
                model.CourseList = CourseTeacher.SelectAllCourseTeacher(companyID, ID, BranchID);
                model.EducationHistoryList = Pub_EducationHistory.SelectAllPub_EducationHistory(ID);
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return View("~/Views/HomeBranch/Teacher/Details.cshtml", model);
        }
    }
}
