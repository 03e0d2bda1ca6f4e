/*
 * Serves a branch's public course pages. Index loads the department and course-group filter lists.
 * Data returns the matching courses as a partial view. Details shows one course along with whether
 * registration and the waiting list are open. The Class actions return a course's classes, one
 * class's times and one class's info. Each action records any exception as a message in
 * TempData["Error"] and still renders its view with whatever model it has built so far.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class HomeBranchCourseController : Controller
    {
        public ActionResult Index(long BranchID = 0, long DepartmentID = 0, long GroupID = 0)
        {
            PortalCourseModel Model = new PortalCourseModel();
            TempData["BranchID"] = BranchID;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.CourseGroupID = GroupID;

            try
            {
                // The company is resolved from the branch first because both list queries are
                // scoped by company and branch; if this lookup throws, neither list is loaded.
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                Model.DepartmentList = Pub_Department.SelectAllPub_Department(CompanyID, BranchID, null, false, true);
                Model.CourseGroupList = Edu_CourseGroup.SelectAllEdu_CourseGroupForBranch(CompanyID, BranchID);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                // SQL errors get a fixed message instead of the exception text; this catch has to
                // stay before the general one, since SqlException is also an Exception.
                TempData["Error"] = "Database Error";
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }

            return View("~/Views/HomeBranch/Course/Index.cshtml", Model);
        }

        public PartialViewResult Data(long BranchID = 0, long DepartmentID = 0, long GroupID = 0)
        {
            List<Edu_Course> List = new List<Edu_Course>();
            // "/Files/" is only a fallback; it is replaced by the RootPath app setting after the
            // query succeeds, so after an error the view still gets a path prefix.
            ViewBag.RootPath = "/Files/";
            TempData["BranchID"] = BranchID;
            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                long? DepartmentRef = null;
                long? CourseGroupRef = null;
                // A zero filter is turned into null before the query, e.g. DepartmentID 0 and
                // GroupID 5 pass null and 5.
                if (DepartmentID != 0)
                {
                    DepartmentRef = DepartmentID;
                }
                if (GroupID != 0)
                {
                    CourseGroupRef = GroupID;
                }

                List = Edu_Course.SelectAllEdu_CourseForBranch(CompanyID, BranchID, DepartmentRef, CourseGroupRef);
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }
            return PartialView("~/Views/HomeBranch/Course/Data.cshtml", List);
        }

        public ActionResult Details(long BranchID = 0, long ID = 0)
        {
            BranchPortalCourseDetailsModel Model = new BranchPortalCourseDetailsModel();

            ViewBag.RootPath = "/Files/";
            TempData["BranchID"] = BranchID;

            // Both flags start true, so they stay enabled when no setting rows exist or when an
            // earlier call throws before the checks run.
            ViewBag.RegistrationEnabled = true;
            ViewBag.WaitingListEnabled = true;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                ViewBag.CompanyID = CompanyID;
                Model.Data = Edu_Course.SelectEdu_Course(ID);
                Model.WaitingTermList = Por_WaitingTerm.SelectAllPor_WaitingTerm(BranchID);
                Model.RegistrationTermList = Por_RegistrationTerm.SelectAllPor_RegistrationTerm(BranchID);
                List<Por_RegSetting> RegSettingList = Por_RegSetting.SelectAllPor_RegSetting(BranchID);
                if (RegSettingList.Count > 0)
                {
                    Por_RegSetting Data = RegSettingList.First();
                    // Only the first setting row is checked; registration is disabled when the
                    // current time is before its begin date or after its end date, so both bounds
                    // themselves still count as open.
                    if (Data.RegSetting_BeginDate > DateTime.Now || Data.RegSetting_EndDate < DateTime.Now)
                    {
                        ViewBag.RegistrationEnabled = false;
                    }
                }
                List<Por_WaitSetting> WaitSettingList = Por_WaitSetting.SelectAllPor_WaitSetting(BranchID);
                if (WaitSettingList.Count > 0)
                {
                    Por_WaitSetting Data = WaitSettingList.First();
                    // Same window rule as registration, applied to the first waiting-list setting
                    // row.
                    if (Data.WaitSetting_BeginDate > DateTime.Now || Data.WaitSetting_EndDate < DateTime.Now)
                    {
                        ViewBag.WaitingListEnabled = false;
                    }
                }


                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }
            return View("~/Views/HomeBranch/Course/Details.cshtml", Model);
        }

        public PartialViewResult ClassData(long BranchID = 0, string DepartmentID = "0", string CourseID = "0", string TermID = "0")
        {
            List<Classes> List = new List<Classes>();
            try
            {
                long? DepartmentRef = null;
                // The IDs arrive as strings, and only the department treats "0" as no filter.
                // TermID and CourseID are always passed through long.Parse, so a non-numeric value
                // throws a FormatException that the general catch turns into the error message,
                // leaving the list empty.
                if (DepartmentID != "0")
                {
                    DepartmentRef = long.Parse(DepartmentID);
                }
                List = Classes.Portal_SelectAllClasses(1, int.MaxValue, DepartmentRef, long.Parse(TermID), null, long.Parse(CourseID), null, BranchID, null, null, null, true, false, false, null, null);

            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }
            return PartialView("~/Views/HomeBranch/Course/Class/Data.cshtml", List);
        }

        public PartialViewResult ClassTime(long BranchID = 0, long ID = 0)
        {
            List<ClassTimes> List = new List<ClassTimes>();
            try
            {
                // BranchID is not used here; the times are selected by ID alone, and an empty list
                // is rendered on error.
                List = ClassTimes.SelectAllClassTimes(ID);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }
            return PartialView("~/Views/HomeBranch/Course/Class/Time.cshtml", List);
        }

        public PartialViewResult ClassInfo(long BranchID = 0, long ID = 0)
        {
            // Starting with a new instance means the partial still receives a model when
            // SelectClasses throws.
            Classes Data = new Classes();
            try
            {
                Data = Classes.SelectClasses(ID);

            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }
            return PartialView("~/Views/HomeBranch/Course/Class/Info.cshtml", Data);
        }
    }
}
