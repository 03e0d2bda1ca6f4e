/*
 * Serves a teacher's attendance pages. Index loads a class and its sessions for the customer id
 * read from the encrypted portal cookie. Data returns one session's attendance and the class
 * registrations. Register saves a JSON list of attendance records. Data and Register first call
 * IsOwnSession to confirm the session is among those listed for that class and customer id. Every
 * action catches its exceptions into TempData["Error"], so views still render with whatever the
 * model holds.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class TeacherAttendanceController : Controller
    {
        [Authorize(Roles = "Teacher")]
        public ActionResult Index(long ID = 0)
        {
            // Set before the try so the view gets the class id even when loading fails.
            ViewBag.ClassID = ID;
            TeacherAttendanceModel model = new TeacherAttendanceModel();
            try
            {
                // Stays 0 when the cookie is absent or has no Customer_ID, and the session query
                // then runs with 0.
                long _Customer_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        _Customer_ID = long.Parse(cookie["Customer_ID"]);
                }
                model.Data = Classes.SelectClasses(ID);
                model.ClassSessionList = ClassSessions.SelectAllTeacherClassSessionsNoStatus(ID, _Customer_ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Teacher/Attendance/Index.cshtml", model);
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Data(long ID = 0, string SessionID = "0")
        {
            TeacherAttendanceDataModel model = new TeacherAttendanceDataModel();
            try
            {
                // A non-numeric SessionID makes long.Parse throw, which lands in the catch with
                // both model lists unset.
                if (!IsOwnSession(ID, long.Parse(SessionID)))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                model.AttendanceList = Attendance.SelectAllAttendance(ID, long.Parse(SessionID));
                // Page 1 with int.MaxValue as the size returns every matching registration of
                // class ID in one page.
                model.RegistrationList = Registration.SelectAllRegistration(1, int.MaxValue, null, ID, true, false, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/Attendance/Data.cshtml", model);
        }

        [Authorize(Roles = "Teacher")]
        public RedirectResult Register(string AttendanceList = "")
        {
            try
            {
                // Malformed JSON makes ReadObject throw, which is caught below before anything is
                // saved.
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(AttendanceList));
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(List<Edu_Attendance>));
                List<Edu_Attendance> Items = ser.ReadObject(stream) as List<Edu_Attendance>;
                foreach (Edu_Attendance item in Items)
                {
                    // A local copy is needed because a foreach variable cannot be passed by ref to
                    // InsertEdu_Attendance.
                    Edu_Attendance Item = item;
                    // The class comes from the stored session record, not from the request.
                    long Class_ID = Edu_ClassSessions.SelectEdu_ClassSessions(Item.Attendance_ClassSessions_Ref).ClassSessions_Class_Ref;
                    // A new record (ID 0) must reference a registration of that same class. An
                    // existing record must already appear in that session's attendance.
                    if (!IsOwnSession(Class_ID, Item.Attendance_ClassSessions_Ref)
                        || (Item.Attendance_ID == 0 ? Edu_Registration.SelectEdu_Registration(Item.Attendance_Registration_Ref).Registration_Class_Ref != Class_ID
                            : !Attendance.SelectAllAttendance(Class_ID, Item.Attendance_ClassSessions_Ref).Any(x => x.Attendance_ID == Item.Attendance_ID)))
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                    if (Item.Attendance_ID == 0)
                        Edu_Attendance.InsertEdu_Attendance(ref Item);
                    else
                        Edu_Attendance.UpdateEdu_Attendance(Item);
                }
                // Reached only when every item passed its checks and was saved.
                TempData["Message"] = "حضور و غیاب ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Success and error both redirect here, with TempData telling them apart.
            return Redirect("/Teacher/Result");
        }

        private bool IsOwnSession(long Class_ID, long ClassSessions_ID)
        {
            long _Customer_ID = 0;
            if (Request.Cookies["SolmedexPortal"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                    _Customer_ID = long.Parse(cookie["Customer_ID"]);
            }
            return ClassSessions.SelectAllTeacherClassSessionsNoStatus(Class_ID, _Customer_ID).Any(x => x.ClassSessions_ID == ClassSessions_ID);
        }
    }
}
