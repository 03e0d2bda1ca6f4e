/*
 * An MVC controller, open only to users in the Branch role, that shows attendance and description
 * data for the given ID, lists its class sessions, and saves edited attendance records. Data
 * gathers attendance, sessions and registrations into one model, optionally filtered by a session
 * or a numbered range. Registrations are sorted by student last name, and the filter is recorded
 * in ViewBag.DataUrl. Register reads a JSON array, normalizes its text fields, then inserts or
 * updates each record before redirecting. Every action catches exceptions and puts the message in
 * TempData["Error"], so the view is still rendered or the redirect still happens.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web.Mvc;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Web.Security;
using System.Xml.Serialization;
using ClosedXML.Excel;
using System.Data;
using Newtonsoft.Json;
using RaltaNia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchEducationDescController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/Branch/EducationDesc/Index.cshtml");
        }

        /// <summary>
        /// The string "0" means no filter for SessionID, BeginNo and EndNo. A non-numeric value
        /// makes Parse throw, and the catch then returns the view with whatever parts of the model
        /// were already filled.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Data(long ID = 0, string SessionID = "0", string BeginNo = "0", string EndNo = "0")
        {
            BranchAttendanceDataModel date = new BranchAttendanceDataModel();
            ViewBag.DataUrl = "/Branch/EducationDesc/Data/" + ID.ToString();
            try
            {
                long? sessid = null;
                if (SessionID != "0")
                {
                    sessid = long.Parse(SessionID);
                }
                int? begin = null;
                if (BeginNo != "0")
                {
                    begin = int.Parse(BeginNo);
                }
                int? end = null;
                if (EndNo != "0")
                {
                    end = int.Parse(EndNo);
                }


                // All three queries receive the same ID, so the lists match. For example, BeginNo
                // "3" and EndNo "7" pass begin 3 and end 7 to the first two queries.
                date.AttendanceList = Attendance.SelectAllAttendance(ID, sessid, begin, end, null);

                date.ClassSessionList = ClassSessions.SelectAllClassSessions(ID, sessid, begin, end);

                // Page 1 with Int32.MaxValue as the size appears to request every registration in
                // one call.
                date.RegistrationList = Registration.SelectAllRegistration(1, Int32.MaxValue, null, ID, true, false, false, null, null, null, null, null, null, null, null, null, null, null);
                // Each last name is mapped to a byte array of character order values. The arrays
                // are compared element by element up to the shorter length. If one name's array is
                // a prefix of the other's, the comparison returns 0 and the two names sort as
                // equal.
                date.RegistrationList.Sort(delegate (Registration r1, Registration r2)
                {
                    byte[] firstchar = GlobalFunctions.GetPersianCharOrder(r1.Student_LName);
                    byte[] secchar = GlobalFunctions.GetPersianCharOrder(r2.Student_LName);

                    int res = 0;
                    for (int i = 0; i < Math.Min(firstchar.Length, secchar.Length); i++)
                    {
                        if (firstchar[i] > secchar[i])
                        {
                            res = 1;
                            break;
                        }
                        else if (firstchar[i] < secchar[i])
                        {
                            res = -1;
                            break;
                        }
                    }

                    return res;
                });

                if (sessid != null)
                {
                    ViewBag.DataUrl = "/Branch/EducationDesc/Data/" + ID.ToString() + "?SessionID=" + SessionID;
                }
                // Because this assignment comes after the session one, a begin/end range replaces
                // the session URL when both filters are given.
                if (begin != null && end != null)
                {
                    ViewBag.DataUrl = "/Branch/EducationDesc/Data/" + ID.ToString() + "?BeginNo=" + BeginNo + "&EndNo=" + EndNo;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/EducationDesc/Data.cshtml", date);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Sessions(long ID = 0)
        {
            List<ClassSessions> sessions = new List<ClassSessions>();
            ViewBag.SessionID = 0; ViewBag.SessionCount = 0;
            try
            {
                sessions = ClassSessions.SelectAllClassSessions(ID);
                // Stores the first session's ID, or 0 when the list is empty, next to the session
                // count.
                ViewBag.SessionID = sessions.Count > 0 ? sessions.First().ClassSessions_ID : 0;
                ViewBag.SessionCount = sessions.Count;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/EducationDesc/Sessions.cshtml", sessions);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string AttendanceList = "", string returnUrl = "")
        {
            try
            {
                // The whole request string is decoded as UTF-8 and deserialized as a list of
                // Edu_Attendance. Malformed JSON throws and ends up in TempData["Error"].
                MemoryStream stream1 = new MemoryStream(Encoding.UTF8.GetBytes(AttendanceList));
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(List<Edu_Attendance>));
                List<Edu_Attendance> attlist = ser.ReadObject(stream1) as List<Edu_Attendance>;

                foreach (Edu_Attendance att in attlist)
                {
                    Edu_Attendance newAtt = att;
                    // Numbers are converted before characters in both text fields. Each record is
                    // processed on its own, so an exception partway through leaves earlier records
                    // saved.
                    newAtt.Attendance_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(newAtt.Attendance_Description));
                    newAtt.Attendance_SmallDesc = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(newAtt.Attendance_SmallDesc));

                    // An Attendance_ID of 0 marks a new record, which is inserted by reference.
                    // Any other ID goes through the update call.
                    if (newAtt.Attendance_ID == 0)
                    {
                        Edu_Attendance.InsertEdu_Attendance(ref newAtt);
                    }
                    else
                    {
                        Edu_Attendance.UpdateEdu_Attendance_SmallDesc(newAtt);
                    }
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // An empty or non-local returnUrl is replaced with the Index action's URL, so the
            // redirect always stays within this site.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = Url.Action("Index");
            }
            return Redirect(returnUrl);
        }

    }
}
