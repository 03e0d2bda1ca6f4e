/*
 * Serves the branch-role attendance pages for one class. It loads sessions, registrations and
 * recorded attendance for display, saves a posted batch of attendance marks, and sends each
 * registered student an attendance summary by SMS or by internal message. Every action reads its
 * company, branch or user IDs from a cookie decrypted by CookieSecurityProvider, and each ID stays
 * 0 when the cookie or key is missing. Data, Sms and Message read the same query convention: "0"
 * means an unset session or number bound, and an empty Canceled becomes false. Failures are caught
 * and reported through TempData or as returned text, never rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;
using System.Net.Mail;
using System.IO;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchAttendanceController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The model is created before the try, so the view always gets a model, even a partly
            // filled one when loading throws.
            SmsModel model = new SmsModel();
            try
            {
                long CompanyID = 0;
                // A malformed ID in the cookie makes Int64.Parse throw, and the catch below turns
                // that into an error message.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieDecrpted = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["CompanyID"]))
                        CompanyID = Int64.Parse(cookieDecrpted["CompanyID"]);
                }
                model.PhoneTypeList = QuameTia.Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                // Template number 11 is the same one passed to Sms_Field.ReplaceFields in Sms and
                // Message, so the fields offered here are the ones substituted later.
                model.FieldList = Sms_Field.SelectAllSms_Field(11);
            }
            catch (Exception exc)
            {
                TempData["Error"] = exc.Message;
            }
            return View("~/Views/Branch/Attendance/Index.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Data(long ID = 0, String SessionID = "0", String BeginNo = "0", String EndNo = "0", String Canceled="")
        {
            BranchAttendanceDataModel model = new BranchAttendanceDataModel();
            // Set before the try so the view gets a URL even on failure. The filter branches
            // further down overwrite it.
            ViewBag.DataUrl = "/Branch/Attendance/Data/"+ID;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieDecrpted = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["BranchID"]))
                        BranchID = Int64.Parse(cookieDecrpted["BranchID"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["CompanyID"]))
                        CompanyID = Int64.Parse(cookieDecrpted["CompanyID"]);
                }
                // Each filter stays null unless its string differs from "0". For example,
                // SessionID "12" gives 12, "0" gives null, and "abc" throws FormatException, which
                // the catch reports.
                long? _SessionID = null;
                int? _BeginNo = null;
                int? _EndNo = null;
                bool? _Canceled=null;
                if (SessionID != "0")
                {
                    _SessionID = Int64.Parse(SessionID);
                }
                if (BeginNo != "0")
                {
                    _BeginNo = Int32.Parse(BeginNo);
                }
                if (EndNo != "0")
                {
                    _EndNo = Int32.Parse(EndNo);
                }
                // Only an empty Canceled yields false. Any other value, such as "True", leaves it
                // null before it is passed to SelectAllRegistration.
                if (Canceled == "")
                {
                    _Canceled = false;
                }
                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
                    model.AttendanceList = Attendance.SelectAllAttendance(ID, _SessionID, _BeginNo, _EndNo);
                    model.ClassSessionList = ClassSessions.SelectAllClassSessions(ID, _SessionID, _BeginNo, _EndNo);
                    model.RegistrationList = Registration.SelectAllRegistration(1, Int32.MaxValue, null, ID, true, _Canceled,false);
                    // Orders students by last name, comparing the byte sequences from
                    // GetPersianCharOrder one position at a time, where the first differing byte
                    // decides. For example, [3,5,9] against [3,7] gives -1 at the second byte.
                    // When one sequence is a prefix of the other, the loop finds no difference and
                    // returns 0. Because List.Sort is unstable, such entries keep no guaranteed
                    // order.
                    model.RegistrationList.Sort(
                        delegate(Registration r1, Registration r2)
                        {
                            byte[] item1CharOrder = QuameTia.GlobalFunctions.GetPersianCharOrder(r1.Student_LName);
                            byte[] item2CharOrder = QuameTia.GlobalFunctions.GetPersianCharOrder(r2.Student_LName);
                            int compareResult = 0;
                            for (int i = 0; i < Math.Min(item1CharOrder.Length, item2CharOrder.Length); i++)
                            {
                                if (item1CharOrder[i] > item2CharOrder[i])
                                {
                                    compareResult = 1;
                                    break;
                                }
                                else if (item1CharOrder[i] < item2CharOrder[i])
                                {
                                    compareResult = -1;
                                    break;
                                }
                            }
                            return compareResult;
                        }
                        );

                    // Carries the active filter in the data URL so a reload repeats the same
                    // query. Canceled is appended only when it is exactly "True". The range form
                    // needs both bounds, and because it is assigned second, it wins when a session
                    // and a range are both given.
                    if (_SessionID != null)
                        ViewBag.DataUrl = "/Branch/Attendance/Data/" + ID + "?SessionID="+SessionID+(Canceled=="True"?"&Canceled=True":"");
                    if ((_BeginNo != null) && (_EndNo != null))
                        ViewBag.DataUrl = "/Branch/Attendance/Data/" + ID + "?BeginNo=" + BeginNo +"&EndNo=" + EndNo +(Canceled=="True"?"&Canceled=True":"");
            }
            catch (Exception exc)
            {
                TempData["Error"] = exc.Message;
            }
            return View("~/Views/Branch/Attendance/Data.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Sessions(long ID=0)
        {
            List<ClassSessions> model = new List<ClassSessions>();
            // Defaults make sure the view gets values even if the query throws. The session ID
            // ends up as the first returned session's ID, or 0 when the class has none.
            ViewBag.SessionID = 0;
            ViewBag.SessionCount = 0;
            try
            {
                model = QuameTia.ClassSessions.SelectAllClassSessions(ID, null, null, null);
                ViewBag.SessionID = model.Count > 0 ? model.First().ClassSessions_ID : 0;
                ViewBag.SessionCount = model.Count;
            }
            catch (Exception exc)
            {
                TempData["Error"] = exc.Message;
            }
            return View("~/Views/Branch/Attendance/Sessions.cshtml", model);
        }

        /// <summary>
        /// Receives the marks as a JSON array of Edu_Attendance in AttendanceList. Missing rows are
        /// filled in, then each row is inserted or updated. Both the anti-forgery token and the
        /// Branch role are required.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Register(string AttendanceList = "", string ClassID = "0", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieDecrpted = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["BranchID"]))
                        Int64.Parse(cookieDecrpted["BranchID"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["CompanyID"]))
                        CompanyID = Int64.Parse(cookieDecrpted["CompanyID"]);
                }

                // The company's settings decide below whether a session may be saved with only
                // some students marked.
                Pub_Company Company = Pub_Company.SelectPub_Company(CompanyID);

                // The posted JSON is turned into UTF-8 bytes and read by
                // DataContractJsonSerializer. Malformed JSON throws, so nothing is saved and the
                // catch reports the message.
                MemoryStream AttendanceListStream = new MemoryStream(Encoding.UTF8.GetBytes(AttendanceList));
                List<Edu_Attendance> AttendanceListArray = ((new DataContractJsonSerializer(typeof(List<Edu_Attendance>))).ReadObject(AttendanceListStream) as List<Edu_Attendance>);

                // ToList fixes the session groups now, before rows are appended further down, so
                // later loops see only the sessions that were actually posted.
                var groups = AttendanceListArray.GroupBy(x => x.Attendance_ClassSessions_Ref).ToList();

                // When enabled, any session whose posted rows mix status 0 with non-zero statuses
                // rejects the whole batch before anything is written. For example, session 7 with
                // statuses {1,0} fails, while {0,0} or {1,2} passes.
                if (Company.Company_AttendanceAllStudentsInSession){
                    foreach (var group in groups)
                    {
                        var sessionId = group.Key;
                        if ((AttendanceListArray.Where(x => (x.Attendance_ClassSessions_Ref == sessionId) && (x.Attendance_Status!=0)).Count() > 0)
                            && (AttendanceListArray.Where(x => (x.Attendance_ClassSessions_Ref == sessionId) && (x.Attendance_Status == 0)).Count() > 0))
                        {
                            TempData["Error"] = "وضعیت همه افراد در جلسه را مشخص کنید";
                            return RedirectToLocal(returnUrl);
                        }
                    }
                }

                // Gives every posted registration a row for every posted session by appending a
                // status-0 row wherever the pair is missing. For example, with A1, A2 and B1
                // posted, B2 is added. Each added pair was absent before, so no duplicate rows are
                // created.
                foreach (var group in AttendanceListArray.GroupBy(x => x.Attendance_Registration_Ref).ToList())
                {
                    var registrationId = group.Key;
                    foreach (var groupSessions in groups)
                    {
                        var sessionId = groupSessions.Key;
                        if (AttendanceListArray.Where(x => (x.Attendance_ClassSessions_Ref == sessionId) && (x.Attendance_Registration_Ref == registrationId)).Count() == 0)
                        {
                            // Text fields start as empty strings so the normalisation calls below
                            // receive text for these rows.
                            Edu_Attendance UnknownAttendance = new Edu_Attendance();
                            UnknownAttendance.Attendance_ClassSessions_Ref = sessionId;
                            UnknownAttendance.Attendance_Deferment = "";
                            UnknownAttendance.Attendance_Description = "";
                            UnknownAttendance.Attendance_SmallDesc = "";
                            UnknownAttendance.Attendance_Registration_Ref = registrationId;
                            UnknownAttendance.Attendance_Status =0;
                            AttendanceListArray.Add(UnknownAttendance);
                        }
                    }
                }
                // Normalises digits and letters in both text fields. A row with ID 0, including
                // every filler row, is inserted, while an existing row has only its status updated
                // through UpdateEdu_Attendance_Status.
                foreach (Edu_Attendance Attendance in AttendanceListArray)
                {
                    // Copied into a local because a foreach iteration variable cannot be passed by
                    // ref to InsertEdu_Attendance.
                    Edu_Attendance AttendanceObj = Attendance;
                    AttendanceObj.Attendance_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(AttendanceObj.Attendance_Description));
                    AttendanceObj.Attendance_SmallDesc = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(AttendanceObj.Attendance_SmallDesc));
                    if (AttendanceObj.Attendance_ID == 0)
                    {
                        QuameTia.Edu_Attendance.InsertEdu_Attendance(ref AttendanceObj);
                    }
                    else
                    {
                        QuameTia.Edu_Attendance.UpdateEdu_Attendance_Status(AttendanceObj);
                    }
                }
                // ClassID is parsed only here, after all rows are written. A non-numeric ClassID
                // therefore throws with the attendance already saved, and the success message is
                // never set.
                Edu_Registration.UpdateEdu_Registration_Salary(Int64.Parse(ClassID));
                TempData["Message"] = "اطلاعات ثبت شد.";

            }
            catch (Exception exc)
            {
                TempData["Error"] = exc.Message;
            }

            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Redirects only to URLs that Url.IsLocalUrl accepts. An empty or external returnUrl sends
        /// the user to the site root instead.
        /// </summary>
        private RedirectResult RedirectToLocal(string returnUrl)
        {
            if (Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return Redirect("~/");
        }

        /// <summary>
        /// Sends one SMS per matching phone of each registered student, using the same filters as
        /// Data, and returns plain text for the caller to show.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(long ID = 0, string SessionID = "0", string BeginNo = "0", string EndNo = "0", string Canceled = "", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // Starts empty, so no phone matches unless PhoneTypeList supplies comma-separated
                // type IDs.
                String[] CheckedPhoneTypes = new String[0];

                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieDecrpted = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["BranchID"]))
                        BranchID = Int64.Parse(cookieDecrpted["BranchID"]);
                }
                // A single sender built for the branch is reused for every message in this
                // request.
                QuameTia.Sms Sms = new QuameTia.Sms(BranchID);
                if (!String.IsNullOrEmpty(PhoneTypeList))
                {
                    CheckedPhoneTypes = PhoneTypeList.Split(new Char[] { ',' });
                }
                long? _SessionID = null;
                int? _BeginNo = null;
                int? _EndNo = null;
                bool? _Canceled = null;
                if (SessionID != "0")
                {
                    _SessionID = Int64.Parse(SessionID);
                }
                if (BeginNo != "0")
                {
                    _BeginNo = Int32.Parse(BeginNo);
                }
                if (EndNo != "0")
                {
                    _EndNo = Int32.Parse(EndNo);
                }
                if (Canceled == "")
                {
                    _Canceled = false;
                }

                List<Attendance> AttendanceList = Attendance.SelectAllAttendance(ID, _SessionID, _BeginNo, _EndNo);
                List<ClassSessions> SessionList = ClassSessions.SelectAllClassSessions(ID, _SessionID, _BeginNo, _EndNo);
                List<Registration> RegistrationList = Registration.SelectAllRegistration(1, Int32.MaxValue, null, ID, true, _Canceled, false);
                // For each registration, substitutes the template fields, then builds one line per
                // session as a newline, the session date, ": " and the status text. A session with
                // no stored row uses a new Attendance, so its status is that object's default. For
                // example, two sessions produce two such lines, which replace the bracketed
                // placeholder token.
                foreach (Registration registration in RegistrationList)
                {
                    String Sms_Text_Answer = Sms_Field.ReplaceFields(11, Sms_Text, registration);
                    string AttendanceStatus = "";
                    foreach (ClassSessions session in SessionList)
                    {
                        AttendanceStatus = AttendanceStatus + Environment.NewLine + GlobalFunctions.PersianDate(session.ClassSessions_Date) + ": ";
                        Attendance attendance = AttendanceList.Where(x => (x.Attendance_Registration_Ref == registration.Registration_ID) && (x.Attendance_ClassSessions_Ref == session.ClassSessions_ID)).FirstOrDefault();
                        if (attendance == null)
                        { attendance = new Attendance(); }
                        AttendanceStatus += GlobalFunctions.GetAttendanceStatus(attendance.Attendance_Status);
                    }
                    Sms_Text_Answer = Sms_Text_Answer.Replace("[وضعیت غیبت ها]", AttendanceStatus);
                    foreach (CustomerPhone phoneObj in CustomerPhone.SelectAllCustomerPhone(registration.Registration_Student_Ref))
                    {
                        // Sends only to phones whose type ID appears in the checked list and whose
                        // SMS flag is set. A student with two such phones gets two messages.
                        if (CheckedPhoneTypes.Contains(phoneObj.CustomerPhoneRel_PhoneType_Ref.ToString()) && phoneObj.CustomerPhoneRel_Sms)
                        {
                            Sms.SendSMS(phoneObj.CustomerPhoneRel_Phone, Sms_Text_Answer);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The first exception stops all remaining sends. Messages already sent stay sent,
                // and only the exception text is returned.
                return Content(exc.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Message(long ID = 0, string SessionID = "0", string BeginNo = "0", string EndNo = "0", string Canceled = "", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieDecrpted = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["CompanyID"]))
                        CompanyID = Int64.Parse(cookieDecrpted["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["BranchID"]))
                        BranchID = Int64.Parse(cookieDecrpted["BranchID"]);
                    if (!String.IsNullOrEmpty(cookieDecrpted["UserID"]))
                        UserID = Int64.Parse(cookieDecrpted["UserID"]);
                }
                // The sender's GUID comes from the cookie's user. If it is null, the (Guid) cast
                // at the send throws and the catch reports it.
                Guid? From_UserID = Pub_User.SelectPub_User(UserID,null).User_UserID;
                string ErrorMessage = "";
                // Uploaded files are stored once, and the same file IDs go with every message. An
                // upload error is put in TempData, but sending continues.
                long[] Files = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref ErrorMessage);
                if (!string.IsNullOrEmpty(ErrorMessage)) { 
                    TempData["Error"] = ErrorMessage;
                }

                long? _SessionID = null;
                int? _BeginNo = null;
                int? _EndNo = null;
                bool? _Canceled = null;
                if (SessionID != "0")
                {
                    _SessionID = Int64.Parse(SessionID);
                }
                if (BeginNo != "0")
                {
                    _BeginNo = Int32.Parse(BeginNo);
                }
                if (EndNo != "0")
                {
                    _EndNo = Int32.Parse(EndNo);
                }
                if (Canceled == "")
                {
                    _Canceled = false;
                }

                List<Attendance> AttendanceList = Attendance.SelectAllAttendance(ID, _SessionID, _BeginNo, _EndNo);
                List<ClassSessions> SessionList = ClassSessions.SelectAllClassSessions(ID, _SessionID, _BeginNo, _EndNo);
                List<Registration> RegistrationList = Registration.SelectAllRegistration(1, Int32.MaxValue, null, ID, true, _Canceled, false);
                foreach (Registration registration in RegistrationList)
                {
                    // Skips students without a user GUID, whether it is empty or null, because the
                    // message is addressed to that GUID.
                    if (registration.Student_UserID != Guid.Empty)
                    {
                        if (registration.Student_UserID != null)
                        {
                            String Message_Body_Answer = Sms_Field.ReplaceFields(11, Message_Body, registration);
                            string AttendanceStatus = "";
                            foreach (ClassSessions session in SessionList)
                            {
                                AttendanceStatus = AttendanceStatus + Environment.NewLine + GlobalFunctions.PersianDate(session.ClassSessions_Date) + ": ";
                                Attendance attendance = AttendanceList.Where(x => (x.Attendance_Registration_Ref == registration.Registration_ID) && (x.Attendance_ClassSessions_Ref == session.ClassSessions_ID)).FirstOrDefault();
                                if (attendance == null)
                                { attendance = new Attendance(); }
                                AttendanceStatus += GlobalFunctions.GetAttendanceStatus(attendance.Attendance_Status);
                            }
                            Message_Body_Answer = Message_Body_Answer.Replace("[وضعیت غیبت ها]", AttendanceStatus);
                            // The body is built exactly as in Sms, but it is delivered once per
                            // student rather than once per phone.
                            Messages.SendMessage(Message_Body_Answer, CompanyID, BranchID, Message_Subject, (Guid)From_UserID, (Guid)registration.Student_UserID, Files);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                return Content(exc.Message);
            }
            return Content("پیام فرستاده شد");
        }

    }
}
