/*
 * Teacher-only MVC actions that return partial views of classes, class times, sessions,
 * registrations and work records, and let a teacher toggle a session's confirmation or edit its
 * description. The signed-in teacher's ids come from the encrypted "SolmedexPortal" cookie; a
 * missing cookie or empty value leaves an id at 0. Each action catches any exception, puts its
 * message in TempData["Error"] and still renders its view, with an empty list for the data views.
 * Both update actions first check through IsOwnSession that the session belongs to the teacher,
 * then redirect only to a URL that IsOwnUrl accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using QuameTia;

namespace Solmedex.Controllers
{
    public class TeacherClassController : Controller
    {
        [Authorize(Roles = "Teacher")]
        public ActionResult Index()
        {
            return View("~/Views/Teacher/Class/Index.cshtml");
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Data(string TermID = "0", string DepartmentID = "0", string Status = "")
        {
            // Starts empty so a parse or query failure below still renders the view with no rows.
            List<Classes> Data = new List<Classes>();

            ViewBag.TermID = 0;

            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                long Company_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!string.IsNullOrEmpty(Cookie["Customer_ID"]))
                    {
                        Customer_ID = Int64.Parse(Cookie["Customer_ID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["Branch_ID"]))
                    {
                        Branch_ID = Int64.Parse(Cookie["Branch_ID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["Company_ID"]))
                    {
                        Company_ID = Int64.Parse(Cookie["Company_ID"]);
                    }
                }

                int Count = 0;
                long? Department_ID = null;
                string OptionalDate = null;
                byte? Status_ID = null;

                // A term value other than "0" or empty is passed through unchanged as the optional
                // date filter.
                if (TermID != "0" && TermID != "")
                {
                    OptionalDate = TermID;
                }

                // Only "0" means no department; an empty DepartmentID reaches Int64.Parse, throws
                // FormatException, and the catch shows its message.
                if (DepartmentID != "0")
                {
                    Department_ID = Int64.Parse(DepartmentID);
                }

                // Status "3" becomes 3; a value above 255 such as "300" overflows a byte and ends
                // in the catch.
                if (Status != "")
                {
                    Status_ID = Byte.Parse(Status);
                }

                // Page 1 with Int32.MaxValue as page size asks for every matching class in a
                // single page.
                Data = Classes.SelectAllClasses(1, Int32.MaxValue, ref Count, Company_ID, null, Branch_ID, Department_ID, OptionalDate, null, null, null, Customer_ID, null, null, null, null, Status_ID);
            }
            catch (Exception ex)
            {
                // TempData keeps the message for the next request that reads it, and the partial
                // view is still returned.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/Class/Data.cshtml", Data);
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Time(long ID = 0)
        {
            List<ClassTimes> Data = new List<ClassTimes>();

            try
            {
                // An ID of 0 is passed to the query as is; no check rejects it here.
                Data = ClassTimes.SelectAllClassTimes(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/Class/Time.cshtml", Data);
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Sessions(long ID = 0)
        {
            List<ClassSessions> Data = new List<ClassSessions>();

            // Set before the query so the view gets the class id even when loading the sessions
            // fails.
            ViewBag.ClassID = ID;

            try
            {
                Data = ClassSessions.SelectAllClassSessions(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/Class/Sessions.cshtml", Data);
        }

        [Authorize(Roles = "Teacher")]
        public RedirectResult SessionsConfirm(long ID = 0, string Confirmed = "False", string returnUrl = "")
        {
            try
            {
                // The ownership check runs before any write, so a session of another teacher is
                // never updated and the exception message is shown instead.
                if (!IsOwnSession(ID))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                // Stores the opposite of Confirmed, compared without regard to case: "True" stores
                // false, and any other value, "False" included, stores true, so posting the
                // current state flips it.
                bool TeacherConfirmed = Confirmed.ToLower() == "true"? false: true;

                Edu_ClassSessions.UpdateEdu_ClassSessions_TeacherConfirmed(ID, TeacherConfirmed);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // An empty or foreign returnUrl falls back to the Index action.
            return Redirect(IsOwnUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        [Authorize(Roles = "Teacher")]
        public RedirectResult SessionsDescription(long ClassSessions_ID = 0, string ClassSessions_Description = "", string returnUrl = "")
        {
            try
            {
                if (!IsOwnSession(ClassSessions_ID))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                Edu_ClassSessions.UpdateEdu_ClassSessions_Description(ClassSessions_ID, ClassSessions_Description);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(IsOwnUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        /// <summary>
        /// Looks up the session's class, then checks whether that class's sessions for this teacher
        /// contain the id. With no cookie the teacher id stays 0. Any exception from the lookups
        /// goes to the calling action's catch.
        /// </summary>
        private bool IsOwnSession(long ClassSessions_ID)
        {
            long _Customer_ID = 0;
            if (Request.Cookies["SolmedexPortal"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                    _Customer_ID = long.Parse(cookie["Customer_ID"]);
            }
            long Class_ID = Edu_ClassSessions.SelectEdu_ClassSessions(ClassSessions_ID).ClassSessions_Class_Ref;
            return ClassSessions.SelectAllTeacherClassSessionsNoStatus(Class_ID, _Customer_ID).Any(x => x.ClassSessions_ID == ClassSessions_ID);
        }

        /// <summary>
        /// Accepts a local path, or an absolute URL whose scheme and host (with port) match the
        /// current request, compared case-insensitively: a host that differs only in letter case
        /// matches, a different scheme does not.
        /// </summary>
        private bool IsOwnUrl(string url)
        {
            if (Url.IsLocalUrl(url))
            {
                return true;
            }

            Uri target;
            // An empty or relative non-local value fails TryCreate and returns false.
            return Request.Url != null
                && Uri.TryCreate(url, UriKind.Absolute, out target)
                && Uri.Compare(target, Request.Url, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Registrations(long ID = 0)
        {
            List<Registration> Data = new List<Registration>();

            try
            {
                // Loads every registration of class ID in one page of Int32.MaxValue rows.
                Data = Registration.SelectAllRegistration(1, Int32.MaxValue, null, ID, true, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/Class/Registrations.cshtml", Data);
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Work(long ID = 0)
        {
            List<TeacherWorks> Data = new List<TeacherWorks>();

            try
            {
                long Customer_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!string.IsNullOrEmpty(Cookie["Customer_ID"]))
                    {
                        Customer_ID = Int64.Parse(Cookie["Customer_ID"]);
                    }
                }

                // Filters the work records by both the class ID and the teacher id from the
                // cookie, which stays 0 when the cookie is missing.
                Data = TeacherWorks.SelectAllTeacherWorks(ID, Customer_ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/Class/Work.cshtml", Data);
        }
    }
}
