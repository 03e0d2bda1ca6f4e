/*
 * Records a teacher's daily entry and exit at their branch. Both actions take the customer and
 * branch IDs from the decrypted SolmedexPortal cookie and load that pair's attendance rows for
 * today. The kind on the last of those rows decides the state: 0 is an entry and 1 is an exit.
 * Index gives the view the branch's latitude, longitude and radius, plus a flag for whether the
 * next action is an exit. Register keeps entries and exits alternating, inserts the new row and
 * redirects back to /Teacher/EnterExit. Results are reported through TempData.
 */
#region USINGS

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Configuration;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System.ServiceModel;
using System.Web.Security;
using BotDetect.Web.Mvc;
using System.Web.WebPages;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using ClosedXML.Excel;

#endregion

namespace Solmedex.Controllers
{
    public class TeacherEnterExitController : Controller
    {
        #region Methods ::

        [AuthorizeAttribute(Roles = "Teacher")]
        public ActionResult Index()
        {
            TeacherAttendanceModel Model = new TeacherAttendanceModel();
            // These defaults stay in place if reading the cookie or loading the branch throws, so
            // on failure the view still gets Kind 0 and zero coordinates.
            this.ViewBag.Kind = 0;
            this.ViewBag.Latitude = 0;
            this.ViewBag.Longitude = 0;
            this.ViewBag.Radius = 0;
            try
            {
                // An ID stays 0 when the cookie or its key is missing, and every lookup below then
                // runs with 0.
                Int64 Customer_ID = 0;
                Int64 Branch_ID = 0;
                if (this.Request.Cookies["SolmedexPortal"] != null)
                {
                    // The IDs are stored as text, so Int64.Parse throws on non-numeric values and
                    // the request ends in the catch block with the exception message.
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(this.Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"]))
                    {
                        Customer_ID = Int64.Parse(Cookie["Customer_ID"]);
                    }
                    if (!String.IsNullOrEmpty(Cookie["Branch_ID"]))
                    {
                        Branch_ID = Int64.Parse(Cookie["Branch_ID"]);
                    }
                }
                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID);
                this.ViewBag.Latitude = Branch.Branch_Latitude;
                this.ViewBag.Longitude = Branch.Branch_Longitude;
                this.ViewBag.Radius = Branch.Branch_Radius;

                // DateTime.Now.Date is midnight in server time, so only rows for today's date are
                // considered.
                List<App_Attendance> AttendanceList = App_Attendance.SelectAllAppAttendance(Branch_ID, Customer_ID,DateTime.Now.Date);
                if (AttendanceList.Count > 0)
                {
                    // Kind 1 tells the view that an exit comes next. No rows, or a last row of any
                    // other kind, leaves Kind at 0.
                    if (AttendanceList.Last().Attendance_Kind == 0)
                    {
                        this.ViewBag.Kind                           = 1;
                    }
                }
            }
            catch (Exception Exp)
            {
                this.TempData["Error"] = Exp.Message;
            }
            return View("~/Views/Teacher/EnterExit/Index.cshtml", Model);
        }
        [AuthorizeAttribute(Roles = "Teacher")]
        public RedirectResult Register(String Attendance_Kind = "0")
        {
            try
            {
                Int64 Customer_ID = 0;
                Int64 Branch_ID = 0;
                if (this.Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(this.Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"]))
                    {
                        Customer_ID = Int64.Parse(Cookie["Customer_ID"]);
                    }
                    if (!String.IsNullOrEmpty(Cookie["Branch_ID"]))
                    {
                        Branch_ID = Int64.Parse(Cookie["Branch_ID"]);
                    }
                }
                List<App_Attendance> AttendanceList = App_Attendance.SelectAllAppAttendance(Branch_ID, Customer_ID, DateTime.Now.Date);
                // An entry is refused when the last row today is already an entry. An exit is
                // refused when the last row is an exit or when no row exists yet. Example: after a
                // single entry, a second entry is rejected and an exit is accepted.
                if (Attendance_Kind == "0")
                {
                    if (AttendanceList.Count > 0)
                    {
                        if (AttendanceList.Last().Attendance_Kind == 0)
                        {
                            this.TempData["Error"] = "شما قبلاً ورود خود را ثبت نموده اید.";
                            return Redirect("/Teacher/EnterExit");
                        }
                    }
                }
                else
                {
                    if (AttendanceList.Count > 0)
                    {
                        if (AttendanceList.Last().Attendance_Kind == 1)
                        {
                            this.TempData["Error"] = "شما قبلاً خروج خود را ثبت نموده اید.";
                            return Redirect("/Teacher/EnterExit");
                        }
                    }
                    else
                    {
                        this.TempData["Error"] = "شما ابتدا باید ورود داشته باشید تا بتوانید خروج خود را ثبت نمایید";
                        return Redirect("/Teacher/EnterExit");
                    }
                }
                // The new row's time is the current server time, and its branch and customer come
                // from the cookie, not from the request.
                App_Attendance Attendance                   = new App_Attendance();
                Attendance.Attendance_Kind                  = byte.Parse(Attendance_Kind);
                Attendance.Attendance_Date                  = DateTime.Now;
                Attendance.Attendance_Branch_Ref            = Branch_ID;
                Attendance.Attendance_Customer_Ref          = Customer_ID;
                App_Attendance.InsertApp_Attendance(ref Attendance);
                this.TempData["Message"] = (Attendance_Kind == "0" ? "ورود" : "خروج") + " ثبت شد.";
            }
            catch (Exception Exp)
            {
                this.TempData["Error"] = Exp.Message;
            }
            // Success, a refused request and an exception all redirect to the same page, so the
            // view shows only what is in TempData.
            return Redirect("/Teacher/EnterExit");
        }

        #endregion
    }
}
