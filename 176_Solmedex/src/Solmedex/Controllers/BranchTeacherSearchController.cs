/*
 * Provides branch lookups for a single teacher: their customer record, phone numbers, course
 * assignments and class sessions. Branch and company IDs come from the decrypted auth cookie and
 * stay 0 when it is missing. On any exception the error goes to TempData and the view still
 * renders with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchTeacherSearchController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ID = 0)
        {
            List<BranchCustomer> model = new List<BranchCustomer>();
            // TeacherID is set before the try, so the view has it even when the lookup fails.
            ViewBag.TeacherID = ID;
            try
            {
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        BranchID = long.Parse(authCookie["BranchID"]);
                    }
                }

                // The lookup is limited to the teacher customer type and the cookie's branch, so
                // an ID that is not a teacher in this branch gives an empty list.
                model = BranchCustomer.SelectBranchCustomer(ID, BranchID, (byte)enumCustomerType.Teacher);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Teacher/Search/Index.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Phone(long ID = 0)
        {
            List<CustomerPhone> model = new List<CustomerPhone>();
            try
            {
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        BranchID = long.Parse(authCookie["BranchID"]);
                    }
                }

                // Phones are loaded only when the ID resolves to a teacher in the caller's branch;
                // otherwise the view gets the empty list.
                if (BranchCustomer.SelectBranchCustomer(ID, BranchID, (byte)enumCustomerType.Teacher).Count > 0)
                {
                    model = CustomerPhone.SelectAllCustomerPhone(ID);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Teacher/Search/Phone.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Course(long ID = 0)
        {
            List<CourseTeacher> model = new List<CourseTeacher>();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        BranchID = long.Parse(authCookie["BranchID"]);
                    }
                }
                // Arguments go in the order company, teacher, branch; ID here is the teacher's
                // customer ID.
                model = CourseTeacher.SelectAllCourseTeacher(CompanyID, ID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Teacher/Search/Course.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Sessions(long ID = 0, long TeacherID = 0)
        {
            List<ClassSessions> classSessionsList = new List<ClassSessions>();
            try
            {
                // This action reads no cookie values; ID and TeacherID both come from the request,
                // with ID passed first.
                classSessionsList = ClassSessions.SelectAllTeacherClassSessionsNoStatus(ID, TeacherID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Teacher/Search/Sessions.cshtml", classSessionsList);
        }
    }
}
