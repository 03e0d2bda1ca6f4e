/*
 * Serves a student's attendance pages, reading the student and branch IDs from the encrypted
 * "SolmedexPortal" cookie, where a missing cookie or an empty value leaves the ID at 0.
 * Registrations lists the student's registrations, Data shows attendance and sessions for one
 * registration, and SessionsConfirm sets a session's student confirmation flag. Each action stores
 * any exception's message in TempData["Error"] rather than failing, and then still renders its
 * view or redirects.
 */
using System;
using System.Collections.Generic;
using System.Web;

using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class StudentAttendanceController : Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return View("~/Views/Student/Attendance/Index.cshtml");
        }

        /// <summary>
        /// A filter value of "0" means no filter and is passed as null; any other text must parse
        /// as a long. For example, TermID "12" filters on term 12, while "abc" throws and the view
        /// gets an empty list.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Registrations(string TermID = "0", string DepartmentID = "0")
        {
            List<QuameTia.Registration> List = new List<QuameTia.Registration>();
            ViewBag.TermID = 0;
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"])) { Customer_ID = long.Parse(Cookie["Customer_ID"]); }
                    if (!String.IsNullOrEmpty(Cookie["Branch_ID"])) { Branch_ID = long.Parse(Cookie["Branch_ID"]); }
                }
                
                long? TermIDDB = null;
                long? DepartmentIDDB = null;

                if (TermID != "0") { TermIDDB = long.Parse(TermID); }
                if (DepartmentID != "0") { DepartmentIDDB = long.Parse(DepartmentID); }

                // Page 1 with a page size of int.MaxValue fetches every matching registration in a
                // single call.
                List = QuameTia.Registration.SelectAllRegistration(1, int.MaxValue, null, null, null, null, null, Customer_ID, TermIDDB, null, DepartmentIDDB, null, null, null, Branch_ID, null, null, null);
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return PartialView("~/Views/Student/Attendance/Registration.cshtml", List);
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Data(long ID = 0)
        {
            // If loading fails, the view still receives this model with empty or unset lists.
            StudentAttendanceModel Model = new StudentAttendanceModel();
            ViewBag.RegistrationID = ID;
            try
            {
                long Customer_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"])) { Customer_ID = long.Parse(Cookie["Customer_ID"]); }
                }
                Edu_Registration Registration = Edu_Registration.SelectEdu_Registration(ID);
                // The registration must belong to the student in the cookie; otherwise the thrown
                // message goes to TempData and no attendance is loaded.
                if (Registration.Registration_Student_Ref != Customer_ID)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // Both lists are scoped to the registration's class, and attendance is also
                // narrowed to this registration ID.
                Model.AttendanceList = QuameTia.Attendance.SelectAllAttendance(Registration.Registration_Class_Ref, null, null, null, ID);
                Model.ClassSessionList = QuameTia.ClassSessions.SelectAllClassSessions(Registration.Registration_Class_Ref, null, null, null);
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return PartialView("~/Views/Student/Attendance/Data.cshtml", Model);
        }

        [Authorize(Roles = "Student")]
        public RedirectResult SessionsConfirm(long ID = 0, string Confirmed = "False", string returnUrl = "")
        {
            try
            {
                long Customer_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"])) { Customer_ID = long.Parse(Cookie["Customer_ID"]); }
                }
                // Access is allowed only when the student has at least one registration in the
                // class that owns session ID.
                if (QuameTia.Registration.SelectAllRegistration(1, int.MaxValue, Registration_Class_Ref: Edu_ClassSessions.SelectEdu_ClassSessions(ID).ClassSessions_Class_Ref, Registration_Student_Ref: Customer_ID).Count == 0)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // The stored flag is the negation of the posted value, compared without regard to
                // case: "True" saves false, and any other text, including "False", saves true.
                bool ConfirmedValue = Confirmed.ToLower() != "true";
                Edu_ClassSessions.UpdateEdu_ClassSessions_StudentConfirmed(ID, ConfirmedValue);
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            // Only local return URLs are followed; an empty or external URL redirects to the site
            // root.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            return Redirect(returnUrl);
        }
    }
}
