/*
 * Serves the Branch-role class search screen. Index renders the page with at most two preselected
 * classes, found by class ID and/or through a registration's class reference, while Data returns
 * the filtered class list as a partial view. Data puts the first class's ID, and Sessions the
 * first session's ID, into ViewBag for the views to use. Sessions, Registration, Teacher and
 * Attendance each load details for one class by its ID. Every action catches any exception, stores
 * its message in TempData["Error"] and still renders its view with an empty or partly filled
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Newtonsoft.Json;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchClassSearchController : Controller
    {

        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ID = 0,long RegistrationID = 0)
        {
            List<Classes> _List = new List<Classes>();
            TempData["Warning"] = "";
            ViewBag.ClassID = ID;
            // Keyword echoes the class ID as text, so ID 57 gives "57" and ID 0 gives an empty
            // string.
            ViewBag.Keyword = ID == 0 ? "" : ID.ToString();
            try
            {
                if (ID > 0)
                {
                    Classes _Classes = Classes.SelectClasses(ID);
                    _List.Add(_Classes);
                }
                // Both IDs may be given, and then the list holds two entries with the ID's class
                // first, possibly the same class twice.
                if (RegistrationID > 0)
                {
                    // The registration is loaded only to read its Registration_Class_Ref.
                    Classes _Classes = Classes.SelectClasses(QuameTia.Registration.SelectRegistration(RegistrationID).Registration_Class_Ref);
                    _List.Add(_Classes);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Class/Search/Index.cshtml", _List);
        }

        
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string Keyword = "", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string CourseGroup_ID = "0", string Class_Status = "0")
        {
            List<Classes> _List = new List<Classes>();
            ViewBag.ClassID = 0;
            try
            {
                // The branch token supplies the company, user and branch IDs that scope the
                // search.
                BranchJWT _BranchJWT = JWT.GetBranchToken(Request);
                int _TotalCount = 0;
                // A null filter is passed as null to SelectAllClasses; a "0" from the request
                // leaves it null.
                long? _Class_Department_Ref = null;
                long? _Class_ClassType_Ref = null;
                long? _CourseGroup_ID = null;
                string _Class_TermCode = null;
                string _Keyword = null;
                byte? _Class_Status = null;


                if (string.IsNullOrEmpty(Keyword) == false)
                {
                    // The keyword is only set when the request gives one, and then only after both
                    // GlobalFunctions conversions have been applied.
                    _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                }
                if (Class_Department_Ref != "0")
                {
                    // long.Parse throws on non-numeric input; the catch below then returns an
                    // empty list with the error message.
                    _Class_Department_Ref = long.Parse(Class_Department_Ref);
                }
                // The term filter is a code string, so an empty value is also treated like "0" and
                // leaves the filter null.
                if (Class_Term_Ref != "0" && Class_Term_Ref != "")
                {
                    _Class_TermCode = Class_Term_Ref;
                }
                if (Class_ClassType_Ref != "0")
                {
                    _Class_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                }
                if (CourseGroup_ID != "0")
                {
                    _CourseGroup_ID = long.Parse(CourseGroup_ID);
                }
                // Unlike the other filters, status "0" is not skipped: it parses to 0 and is
                // passed on, and only a null or empty value leaves it null.
                if(string.IsNullOrEmpty(Class_Status) == false)
                {
                    _Class_Status = byte.Parse(Class_Status);
                }
                // Page 1 with a page size of int.MaxValue returns every match at once; _TotalCount
                // is filled by ref but not used afterwards.
                _List = Classes.SelectAllClasses(1, int.MaxValue, ref _TotalCount, _BranchJWT.CompanyID, _BranchJWT.UserID, _BranchJWT.BranchID, _Class_Department_Ref, _Class_TermCode, _Class_ClassType_Ref, _CourseGroup_ID, null, null, _Keyword, null, null, null, _Class_Status);
                // With no matches, ClassID stays 0.
                ViewBag.ClassID = _List.Count > 0 ? _List.First().Class_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Search/Data.cshtml", _List);
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult Sessions(long ID = 0)
        {
            List<ClassSessions> _List = new List<ClassSessions>();
            ViewBag.SessionID = 0;
            try
            {
                _List = ClassSessions.SelectAllClassSessions(ID);
                ViewBag.SessionID = _List.Count > 0 ? _List.First().ClassSessions_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Search/Sessions.cshtml", _List);
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult Registration(long ID = 0)
        {
            List<Registration> _List = new List<Registration>();
            try
            {
                // Loads every registration for the class ID in one page.
                _List = QuameTia.Registration.SelectAllRegistration(1, int.MaxValue, null, ID, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Search/Registration.cshtml", _List);
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult Teacher(long ID = 0)
        {
            List<ClassSessionTeachers> _List = new List<ClassSessionTeachers>();
            try
            {
                _List = ClassSessionTeachers.SelectAllClassSessionTeachers(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Search/Teacher.cshtml", _List);
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Attendance(long ID = 0,string SessionID="0")
        {
            BranchAttendanceDataModel _BranchAttendanceDataModel = new BranchAttendanceDataModel();
            try
            {
                // SessionID arrives as a string; a non-numeric value throws here, before
                // RegistrationList is loaded, so the view gets an empty model.
                _BranchAttendanceDataModel.AttendanceList = QuameTia.Attendance.SelectAllAttendance(ID, long.Parse(SessionID));
                // Same registration query as in Registration, with two extra false arguments.
                _BranchAttendanceDataModel.RegistrationList = QuameTia.Registration.SelectAllRegistration(1, int.MaxValue, null, ID, true, false, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Class/Search/Attendance.cshtml", _BranchAttendanceDataModel);
        }
        
    }
}
