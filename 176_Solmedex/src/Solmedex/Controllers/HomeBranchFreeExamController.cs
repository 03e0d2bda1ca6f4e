/*
 * Serves a branch's free-exam pages. Index lists the branch's exam terms and sets whether
 * registration is open from the first exam setting's date window. Sessions loads one exam and its
 * sessions. Data lists the branch's exams filtered by ID. Each action stores caught errors in
 * TempData["Error"] and still returns its view with whatever model it holds at that point.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class HomeBranchFreeExamController : Controller
    {

        public ActionResult Index(long BranchID = 0)
        {
            List<Por_FreeExamTerm> model = new List<Por_FreeExamTerm>();
            TempData["BranchID"] = BranchID;
            // Registration stays allowed when there is no setting row or when loading fails before
            // the date check.
            ViewBag.CanRegister = true;
            try
            {
                model = Por_FreeExamTerm.SelectAllPor_FreeExamTerm(BranchID);
                List<Por_FreeExamSetting> SettingObject = Por_FreeExamSetting.SelectAllPor_FreeExamSetting(BranchID);
                if (SettingObject.Count > 0)
                {
                    Por_FreeExamSetting Setting = SettingObject.First();
                    // Only the first setting counts. Registration closes when now is before the
                    // begin date or after the end date; for example, a begin date of tomorrow
                    // gives false.
                    if (Setting.FreeExamSetting_BeginDate > DateTime.Now || Setting.FreeExamSetting_EndDate < DateTime.Now)
                    {
                        ViewBag.CanRegister = false;
                    }
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/HomeBranch/FreeExam/Index.cshtml", model);
        }

        public PartialViewResult Sessions(long BranchID = 0, long ID = 0)
        {
            PortalFreeExamSessionsModel model = new PortalFreeExamSessionsModel();
            try
            {
                // The same ID selects both the exam record and its session list.
                model.Data = FreeExams.SelectFreeExams(ID);
                model.SessionList = Edu_FreeExamSession.SelectAllEdu_FreeExamSession(ID);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/HomeBranch/FreeExam/Sessions.cshtml", model);
        }

        public PartialViewResult Data(long BranchID = 0, long ID = 0)
        {
            List<FreeExams> model = new List<FreeExams>();
            try
            {
                // The last two filters are passed as null.
                model = FreeExams.SelectAllFreeExams(BranchID, ID, null, null);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/HomeBranch/FreeExam/Data.cshtml", model);
        }
    }
}
