/*
 * Serves the public course pages for the company returned by Pub_Company.Portal_GetCompany. Index
 * renders the filter page, and Data, Details and the term and class actions return the lists and
 * records it shows, mostly as partial views. Every action first builds an empty default model and
 * then fills it inside a try block. On failure it stores a message in TempData and still renders
 * its view with whatever model it holds. Database failures get the fixed text "Database Error",
 * while other exceptions pass their own message through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class HomeCourseController : Controller
    {
        // GET: HomeCourse
        public ActionResult Index(long DepartmentID = 0, long GroupID = 0)
        {
            PortalCourseModel model = new PortalCourseModel();
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.CourseGroupID = GroupID;
            try
            {
                long CompanyID = QuameTia.Pub_Company.Portal_GetCompany().Company_ID;
                model.DepartmentList = QuameTia.Pub_Department.SelectAllPub_Department(CompanyID, null, null, false, true);
                model.CourseGroupList = QuameTia.Edu_CourseGroup.SelectAllEdu_CourseGroupForCompany(CompanyID);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Home/Course/Index.cshtml", model);
        }
        /// <summary>
        /// A value of 0 for either ID means no filter, because it is turned into null before the
        /// query. For example, DepartmentID 5 with GroupID 0 lists the courses of every group in
        /// department 5.
        /// </summary>
        public PartialViewResult Data(long DepartmentID = 0, long GroupID = 0)
        {
            List<QuameTia.Edu_Course> model = new List<QuameTia.Edu_Course>();
            // This is the fallback root for file links. It is replaced by the RootPath app setting
            // only after the query succeeds, so an error leaves "/Files/" in place.
            ViewBag.RootPath = "/Files/";
            try
            {
                long CompanyID = QuameTia.Pub_Company.Portal_GetCompany().Company_ID;
                long? uDepartmentID = null;
                long? uGroupID = null;
                if (DepartmentID != 0)
                {
                    uDepartmentID = DepartmentID;
                }
                if (GroupID != 0)
                {
                    uGroupID = GroupID;
                }
                model = QuameTia.Edu_Course.SelectAllEdu_CourseForCompany(CompanyID, uDepartmentID, uGroupID);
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
            return PartialView("~/Views/Home/Course/Data.cshtml", model);
        }

        /// <summary>
        /// Loads one course by ID together with its branch rows, and also exposes the portal
        /// company ID to the view.
        /// </summary>
        public ActionResult Details(long ID = 0)
        {
            CompanyPortalCourseDetailsModel model = new CompanyPortalCourseDetailsModel();
            ViewBag.RootPath = "/Files/";
            try
            {
                long CompanyID = QuameTia.Pub_Company.Portal_GetCompany().Company_ID;
                ViewBag.CompanyID = CompanyID;
                model.Data = QuameTia.Edu_Course.SelectEdu_Course(ID);
                model.BranchList = QuameTia.BranchCourses.SelectAllBranchCourses(ID, null, null);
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
            return View("~/Views/Home/Course/Details.cshtml", model);
        }
        /// <summary>
        /// Lists the registration terms of a course only while its registration window is open.
        /// Otherwise, or when no setting row exists, the view gets an empty list.
        /// </summary>
        public PartialViewResult RegistrationTerm(long ID = 0)
        {
            List<QuameTia.Por_RegistrationTerm> model = new List<QuameTia.Por_RegistrationTerm>();
            try
            {
                List<QuameTia.Por_RegSetting> regSetting = QuameTia.Por_RegSetting.SelectAllPor_RegSetting(ID);
                if (regSetting.Count > 0)
                {                    
                    // Only the first setting row is consulted, even when several come back.
                    QuameTia.Por_RegSetting item = regSetting.First();
                    // Both bounds are inclusive, so a window whose end equals the current moment
                    // still counts as open. DateTime.Now is read separately for each comparison.
                    if (item.RegSetting_BeginDate <= DateTime.Now && item.RegSetting_EndDate >= DateTime.Now)
                    {                        
                        model = QuameTia.Por_RegistrationTerm.SelectAllPor_RegistrationTerm(ID);
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Home/Course/RegistrationTerm.cshtml", model);
        }
        /// <summary>
        /// Applies the same open-window gate as RegistrationTerm, using the waiting-list setting
        /// and the waiting terms.
        /// </summary>
        public PartialViewResult WaitingTerm(long ID = 0)
        {
            List<QuameTia.Por_WaitingTerm> model = new List<QuameTia.Por_WaitingTerm>();
            try
            {
                List<QuameTia.Por_WaitSetting> waitSetting = QuameTia.Por_WaitSetting.SelectAllPor_WaitSetting(ID);
                if (waitSetting.Count > 0)
                {
                    QuameTia.Por_WaitSetting item = waitSetting.First();
                    if (item.WaitSetting_BeginDate <= DateTime.Now && item.WaitSetting_EndDate >= DateTime.Now)
                    {
                        model = QuameTia.Por_WaitingTerm.SelectAllPor_WaitingTerm(ID);
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Home/Course/WaitingTerm.cshtml", model);
        }
        /// <summary>
        /// The IDs arrive as strings, and only DepartmentID treats "0" as no filter. TermID,
        /// CourseID and BranchID are parsed and passed as they are, so "0" reaches the query as the
        /// number 0. A non-numeric value makes long.Parse throw, which lands in the general catch
        /// and puts the parse message into TempData.
        /// </summary>
        public PartialViewResult ClassData(string BranchID = "0", string DepartmentID = "0", string CourseID = "0", string TermID = "0")
        {

            List<QuameTia.Classes> model = new List<QuameTia.Classes>();
            try
            {
                long? uDepartmentID = null;
                if (DepartmentID != "0")
                {
                    uDepartmentID = long.Parse(DepartmentID);
                }                
                // The first two arguments, 1 and Int32.MaxValue, sit in the same positions where
                // the download controller passes a page index and a page size.
                model = QuameTia.Classes.Portal_SelectAllClasses(1, Int32.MaxValue, uDepartmentID, long.Parse(TermID), null, long.Parse(CourseID), null, long.Parse(BranchID), null, null, null, true, false, false, null, null);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Home/Course/Class/Data.cshtml", model);
        }
        /// <summary>
        /// Returns the schedule rows of a single class, or an empty list if the lookup throws.
        /// </summary>
        public PartialViewResult ClassTime(long ID = 0)
        {
            List<QuameTia.ClassTimes> model = new List<QuameTia.ClassTimes>();
            try
            {
                model = QuameTia.ClassTimes.SelectAllClassTimes(ID);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Home/Course/Class/Time.cshtml", model);
        }
        /// <summary>
        /// If the lookup throws, the view receives the freshly constructed, unfilled Classes
        /// object.
        /// </summary>
        public PartialViewResult ClassInfo(long ID = 0)
        {
            QuameTia.Classes model = new QuameTia.Classes();
            try
            {
                model = QuameTia.Classes.SelectClasses(ID);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Home/Course/Class/Info.cshtml", model);
        }
    }
}
