/*
 * Serves the attendance report pages for a branch user: a filter form, a paged results table, bulk
 * SMS and in-app messages to the students in the filtered rows, and a spreadsheet export. Every
 * action except Index reads the company and branch from the decrypted "Solmedex" cookie. Each of
 * those actions turns the same request filters into nullable values and passes them to
 * AttendanceReport, so all outputs draw on the same filtered set of session rows. Index only loads
 * the lists that the form's compose area needs; the view then calls the other actions with the
 * chosen filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using ZarinPal;
using System.IO;
using System.Data;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    public class BranchReportAttendanceController : Controller
    {
        /// <summary>
        /// pageSize sets the rows per page in Data only; the other actions ask for every row.
        /// smsTypeId is passed both to Sms_Field.SelectAllSms_Field, for the placeholders offered
        /// on the form, and to Sms_Field.ReplaceFields when those placeholders are filled in, so
        /// the two uses must stay equal.
        /// </summary>
        int pageSize = 10, smsTypeId = 11;

        /// <summary>
        /// Returns one page of attendance rows as a partial view. Each reference filter uses "0" to
        /// mean "no filter", and each date filter uses "" for the same.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string ClassSessions_DateFrom = "", string ClassSessions_DateTo = "", string Attendance_Status = "0", string Registration_Suspended = "0")
        {
            List<AttendanceReport> AttendanceReportList = new List<AttendanceReport>();

            // Every filter is echoed back unchanged into ViewBag so the partial view can rebuild
            // its paging links with the same criteria.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.ClassSessions_DateFrom = ClassSessions_DateFrom;
            ViewBag.ClassSessions_DateTo = ClassSessions_DateTo;
            ViewBag.Attendance_Status = Attendance_Status;
            ViewBag.Registration_Suspended = Registration_Suspended;

            // These defaults stay in place if anything below throws, so a failed request renders
            // an empty list with no pager.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Both ids stay 0 when the cookie is missing or its entries are empty, and that 0
                // is passed to the report queries as is.
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cook["CompanyID"])) { CompanyID = long.Parse(cook["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cook["BranchID"])) { BranchID = long.Parse(cook["BranchID"]); }
                }

                // Any value other than "0" must parse as a number. A value such as "abc" throws,
                // which lands in the catch block and yields an empty list with the error message.
                long? _Class_Department_Ref = null; if (Class_Department_Ref != "0") { _Class_Department_Ref = long.Parse(Class_Department_Ref); }
                long? _Class_Term_Ref = null; if (Class_Term_Ref != "0") { _Class_Term_Ref = long.Parse(Class_Term_Ref); }
                long? _Course_CourseGroup_Ref = null; if (Course_CourseGroup_Ref != "0") { _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref); }
                long? _Class_Course_Ref = null; if (Class_Course_Ref != "0") { _Class_Course_Ref = long.Parse(Class_Course_Ref); }
                long? _Class_ClassType_Ref = null; if (Class_ClassType_Ref != "0") { _Class_ClassType_Ref = long.Parse(Class_ClassType_Ref); }
                long? _Registration_Class_Ref = null; if (Registration_Class_Ref != "0") { _Registration_Class_Ref = long.Parse(Registration_Class_Ref); }
                long? _Registration_Student_Ref = null; if (Registration_Student_Ref != "0") { _Registration_Student_Ref = long.Parse(Registration_Student_Ref); }
                long? _Class_Teacher_Ref = null; if (Class_Teacher_Ref != "0") { _Class_Teacher_Ref = long.Parse(Class_Teacher_Ref); }
                // The start date is converted from a Persian calendar string, with no time of day
                // supplied.
                DateTime? _ClassSessions_DateFrom = null; if (ClassSessions_DateFrom != "") { _ClassSessions_DateFrom = GlobalFunctions.ConvertPersianDate(ClassSessions_DateFrom); }
                // The end date is set to 23:59:59.996 on the chosen day, so sessions held at any
                // time on that last day fall inside the range.
                DateTime? _ClassSessions_DateTo = null; if (ClassSessions_DateTo != "") { _ClassSessions_DateTo = GlobalFunctions.ConvertPersianDateTime(ClassSessions_DateTo, 23, 59, 59, 996); }
                byte? _Attendance_Status = null; if (Attendance_Status != "0") { _Attendance_Status = byte.Parse(Attendance_Status); }
                // "0" leaves the suspension filter off, "true" filters for suspended
                // registrations, and any other text filters for registrations that are not
                // suspended.
                bool? _Registration_Suspended = null; if (Registration_Suspended != "0") { _Registration_Suspended = Registration_Suspended == "true" ? true : false; }

                // The count is taken with the same filters before the page is fetched, because the
                // page number has to be clamped against the real page count.
                int smCount = AttendanceReport.SelectAllAttendanceReportCount(CompanyID, BranchID, _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Class_ClassType_Ref, _Registration_Class_Ref, _Registration_Student_Ref, _Class_Teacher_Ref, _ClassSessions_DateFrom, _ClassSessions_DateTo, _Attendance_Status, _Registration_Suspended);
                int lastPage = GlobalFunctions.GetPageCount(smCount, pageSize);
                // The order of these two checks matters. With 25 matching rows and 3 pages, a
                // requested page 7 becomes 3. With no matching rows, lastPage can be 0, which
                // first sets PageIndex to 0; the second check then raises it to 1 so the query
                // never asks for page 0.
                if (PageIndex > lastPage) { PageIndex = lastPage; }
                if (PageIndex <= 0) { PageIndex = 1; }

                AttendanceReportList = AttendanceReport.SelectAllAttendanceReport(PageIndex, pageSize, CompanyID, BranchID, _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Class_ClassType_Ref, _Registration_Class_Ref, _Registration_Student_Ref, _Class_Teacher_Ref, _ClassSessions_DateFrom, _ClassSessions_DateTo, _Attendance_Status, _Registration_Suspended);

                // The paging values are written only after both queries succeed, so the pager
                // never describes a list that failed to load.
                ViewBag.PageCount = lastPage;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception ex)
            {
                // The error travels in TempData to the next rendered view; the partial view itself
                // still receives the empty list.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/Attendance/Data.cshtml", AttendanceReportList);
        }

        /// <summary>
        /// Renders the report form. Its SmsModel holds the phone types the user can pick as SMS
        /// targets and the placeholder fields available for the message text.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            SmsModel ret = new SmsModel();
            ViewBag.PageIndex = PageIndex;
            // GroupID starts at 0 for the view.
            ViewBag.GroupID = 0;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cook["CompanyID"])) { CompanyID = long.Parse(cook["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cook["BranchID"])) { long BranchID = long.Parse(cook["BranchID"]); }
                }

                // Phone types are loaded for the cookie's company. If the cookie is missing, the
                // company id is 0.
                ret.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                ret.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/Attendance/Index.cshtml", ret);
        }

        /// <summary>
        /// Sends one SMS per registration found by the filters. The message is built from Sms_Text
        /// with its placeholders filled from that registration's report rows. PhoneTypeList is a
        /// comma-separated list of phone type ids.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string ClassSessions_DateFrom = "", string ClassSessions_DateTo = "", string Attendance_Status = "0", string Registration_Suspended = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                string[] DestinationList = new string[] { };
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cook["CompanyID"])) { CompanyID = long.Parse(cook["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cook["BranchID"])) { BranchID = long.Parse(cook["BranchID"]); }
                }
                // A single Sms sender is built for the cookie's branch and reused for every text
                // sent by this request.
                Sms smsDB = new Sms(BranchID);
                // The string is split on commas, and each part is later compared as text with a
                // phone type id.
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {
                    DestinationList = PhoneTypeList.Split(new char[] { ',' });
                }

                long? _Class_Department_Ref = null; if (Class_Department_Ref != "0") { _Class_Department_Ref = long.Parse(Class_Department_Ref); }
                long? _Class_Term_Ref = null; if (Class_Term_Ref != "0") { _Class_Term_Ref = long.Parse(Class_Term_Ref); }
                long? _Course_CourseGroup_Ref = null; if (Course_CourseGroup_Ref != "0") { _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref); }
                long? _Class_Course_Ref = null; if (Class_Course_Ref != "0") { _Class_Course_Ref = long.Parse(Class_Course_Ref); }
                long? _Class_ClassType_Ref = null; if (Class_ClassType_Ref != "0") { _Class_ClassType_Ref = long.Parse(Class_ClassType_Ref); }
                long? _Registration_Class_Ref = null; if (Registration_Class_Ref != "0") { _Registration_Class_Ref = long.Parse(Registration_Class_Ref); }
                long? _Registration_Student_Ref = null; if (Registration_Student_Ref != "0") { _Registration_Student_Ref = long.Parse(Registration_Student_Ref); }
                long? _Class_Teacher_Ref = null; if (Class_Teacher_Ref != "0") { _Class_Teacher_Ref = long.Parse(Class_Teacher_Ref); }
                DateTime? _ClassSessions_DateFrom = null; if (ClassSessions_DateFrom != "") { _ClassSessions_DateFrom = GlobalFunctions.ConvertPersianDate(ClassSessions_DateFrom); }
                DateTime? _ClassSessions_DateTo = null; if (ClassSessions_DateTo != "") { _ClassSessions_DateTo = GlobalFunctions.ConvertPersianDateTime(ClassSessions_DateTo, 23, 59, 59, 996); }
                byte? _Attendance_Status = null; if (Attendance_Status != "0") { _Attendance_Status = byte.Parse(Attendance_Status); }
                bool? _Registration_Suspended = null; if (Registration_Suspended != "0") { _Registration_Suspended = Registration_Suspended == "true" ? true : false; }

                // Page 1 with int.MaxValue as the page size fetches every matching row in one
                // call. There is one row per session and registration, so one student can appear
                // many times.
                var AttendanceReportList = AttendanceReport.SelectAllAttendanceReport(1, int.MaxValue, CompanyID, BranchID, _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Class_ClassType_Ref, _Registration_Class_Ref, _Registration_Student_Ref, _Class_Teacher_Ref, _ClassSessions_DateFrom, _ClassSessions_DateTo, _Attendance_Status, _Registration_Suspended);
                // Grouping by registration gives each distinct registration once. That way each
                // student gets a single message listing all of their sessions instead of one
                // message per session.
                foreach (var regId in AttendanceReportList.GroupBy(x => x.Attendance_Registration_Ref).Select(g => g.Key).ToList())
                {
                    // The first row of the group supplies the student, class and term values used
                    // for placeholder replacement. Those values are taken to be the same across
                    // all rows of one registration.
                    var c = AttendanceReportList.Where(x => x.Attendance_Registration_Ref == regId).First();

                    string Sms_TextReplaced = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, c);

                    // Builds a block with one line per session, each holding the Persian date, a
                    // colon and the status text. With two sessions the block becomes a newline,
                    // date1, status1, a newline, date2, status2.
                    string AttendanceStates = "";
                    foreach (var m in AttendanceReportList.Where(x => x.Attendance_Registration_Ref == regId).ToList())
                    {
                        AttendanceStates = AttendanceStates + System.Environment.NewLine + GlobalFunctions.PersianDate(m.ClassSessions_Date) + ": ";
                        AttendanceStates = AttendanceStates + GlobalFunctions.GetAttendanceStatus(m.Attendance_Status);
                    }
                    // The bracketed placeholder token in the text is replaced by the session
                    // block. Text that lacks the token is sent unchanged apart from the field
                    // replacements.
                    Sms_TextReplaced = Sms_TextReplaced.Replace("[وضعیت غیبت ها]", AttendanceStates);

                    // Only phones whose type id appears in the posted list and whose SMS flag is
                    // set receive the text. A student with no matching phones is skipped silently.
                    foreach (var Destination in CustomerPhone.SelectAllCustomerPhone(c.Registration_Student_Ref))
                    {
                        if (DestinationList.Contains(Destination.CustomerPhoneRel_PhoneType_Ref.ToString()) && Destination.CustomerPhoneRel_Sms)
                        {
                            smsDB.SendSMS(Destination.CustomerPhoneRel_Phone, Sms_TextReplaced);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Texts already sent before a failure are not undone. The caller receives only the
                // exception message, as plain content.
                return Content(ex.Message);
            }

            // Returns a fixed confirmation string once the loop finishes, even if no phone
            // matched.
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Same flow as Sms, but it delivers in-app messages to the student accounts. The sender is
        /// the logged-in user, and uploaded files are attached to every message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string ClassSessions_DateFrom = "", string ClassSessions_DateTo = "", string Attendance_Status = "0", string Registration_Suspended = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long CompanyID = 0, BranchID = 0, SenderUserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cook["CompanyID"])) { CompanyID = long.Parse(cook["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cook["BranchID"])) { BranchID = long.Parse(cook["BranchID"]); }
                    // The sending user's numeric id also comes from the cookie and is used only to
                    // look up the sender's account Guid.
                    if (!string.IsNullOrEmpty(cook["UserID"])) { SenderUserID = long.Parse(cook["UserID"]); }
                }
                // The Guid lookup runs before any message is built, so a failure here stops the
                // request before anything is sent.
                Guid SenderID = Pub_User.SelectPub_User(SenderUserID, null).User_UserID;

                string Message = "";
                // The uploaded files are stored once, and the same file ids are attached to every
                // message below. Any upload problem is reported through the Message string, passed
                // by reference, rather than by throwing.
                long[] FileIDs = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref Message);
                // An upload error is recorded for the next view, but sending still goes ahead with
                // whatever file ids were returned.
                if (!string.IsNullOrEmpty(Message)) { TempData["Error"] = Message; }

                long? _Class_Department_Ref = null; if (Class_Department_Ref != "0") { _Class_Department_Ref = long.Parse(Class_Department_Ref); }
                long? _Class_Term_Ref = null; if (Class_Term_Ref != "0") { _Class_Term_Ref = long.Parse(Class_Term_Ref); }
                long? _Course_CourseGroup_Ref = null; if (Course_CourseGroup_Ref != "0") { _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref); }
                long? _Class_Course_Ref = null; if (Class_Course_Ref != "0") { _Class_Course_Ref = long.Parse(Class_Course_Ref); }
                long? _Class_ClassType_Ref = null; if (Class_ClassType_Ref != "0") { _Class_ClassType_Ref = long.Parse(Class_ClassType_Ref); }
                long? _Registration_Class_Ref = null; if (Registration_Class_Ref != "0") { _Registration_Class_Ref = long.Parse(Registration_Class_Ref); }
                long? _Registration_Student_Ref = null; if (Registration_Student_Ref != "0") { _Registration_Student_Ref = long.Parse(Registration_Student_Ref); }
                long? _Class_Teacher_Ref = null; if (Class_Teacher_Ref != "0") { _Class_Teacher_Ref = long.Parse(Class_Teacher_Ref); }
                DateTime? _ClassSessions_DateFrom = null; if (ClassSessions_DateFrom != "") { _ClassSessions_DateFrom = GlobalFunctions.ConvertPersianDate(ClassSessions_DateFrom); }
                DateTime? _ClassSessions_DateTo = null; if (ClassSessions_DateTo != "") { _ClassSessions_DateTo = GlobalFunctions.ConvertPersianDateTime(ClassSessions_DateTo, 23, 59, 59, 996); }
                byte? _Attendance_Status = null; if (Attendance_Status != "0") { _Attendance_Status = byte.Parse(Attendance_Status); }
                bool? _Registration_Suspended = null; if (Registration_Suspended != "0") { _Registration_Suspended = Registration_Suspended == "true" ? true : false; }

                // Every matching row is loaded at once, exactly as in Sms, so both channels reach
                // the same registrations for the same filters.
                var AttendanceReportList = AttendanceReport.SelectAllAttendanceReport(1, int.MaxValue, CompanyID, BranchID, _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Class_ClassType_Ref, _Registration_Class_Ref, _Registration_Student_Ref, _Class_Teacher_Ref, _ClassSessions_DateFrom, _ClassSessions_DateTo, _Attendance_Status, _Registration_Suspended);
                foreach (var regId in AttendanceReportList.GroupBy(x => x.Attendance_Registration_Ref).Select(g => g.Key).ToList())
                {
                    var c = AttendanceReportList.Where(x => x.Attendance_Registration_Ref == regId).First();
                    // Registrations whose student has no linked user account (an empty Guid)
                    // cannot receive an in-app message and are skipped.
                    if (c.Student_UserID == Guid.Empty) { continue; }

                    // The body's placeholders are filled with the same field set as the SMS, which
                    // is why smsTypeId is reused here.
                    string Message_BodyReplaced = Sms_Field.ReplaceFields(smsTypeId, Message_Body, c);

                    string AttendanceStates = "";
                    foreach (var m in AttendanceReportList.Where(x => x.Attendance_Registration_Ref == regId).ToList())
                    {
                        AttendanceStates = AttendanceStates + System.Environment.NewLine + GlobalFunctions.PersianDate(m.ClassSessions_Date) + ": ";
                        AttendanceStates = AttendanceStates + GlobalFunctions.GetAttendanceStatus(m.Attendance_Status);
                    }
                    Message_BodyReplaced = Message_BodyReplaced.Replace("[وضعیت غیبت ها]", AttendanceStates);

                    // Each message goes to the student's account with the shared subject and
                    // attachments; the body is specific to that registration.
                    Messages.SendMessage(Message_BodyReplaced, CompanyID, BranchID, Message_Subject, SenderID, c.Student_UserID, FileIDs);
                }
            }
            catch (Exception ex)
            {
                // Messages already sent before an exception stay sent, and the error text is
                // returned as content.
                return Content(ex.Message);
            }

            return Content("پیام فرستاده شد");
        }

        /// <summary>
        /// Exports every row matching the filters as an xlsx download. It uses the same filter
        /// parsing as the other actions, but the query returns a DataTable.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string ClassSessions_DateFrom = "", string ClassSessions_DateTo = "", string Attendance_Status = "0", string Registration_Suspended = "0")
        {
            // Starts as an empty stream so the variable is always assigned; it is replaced by the
            // converter's output on success.
            MemoryStream ms = new MemoryStream();
            try
            {
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cook["CompanyID"])) { CompanyID = long.Parse(cook["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cook["BranchID"])) { BranchID = long.Parse(cook["BranchID"]); }
                }

                long? _Class_Department_Ref = null; if (Class_Department_Ref != "0") { _Class_Department_Ref = long.Parse(Class_Department_Ref); }
                long? _Class_Term_Ref = null; if (Class_Term_Ref != "0") { _Class_Term_Ref = long.Parse(Class_Term_Ref); }
                long? _Course_CourseGroup_Ref = null; if (Course_CourseGroup_Ref != "0") { _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref); }
                long? _Class_Course_Ref = null; if (Class_Course_Ref != "0") { _Class_Course_Ref = long.Parse(Class_Course_Ref); }
                long? _Class_ClassType_Ref = null; if (Class_ClassType_Ref != "0") { _Class_ClassType_Ref = long.Parse(Class_ClassType_Ref); }
                long? _Registration_Class_Ref = null; if (Registration_Class_Ref != "0") { _Registration_Class_Ref = long.Parse(Registration_Class_Ref); }
                long? _Registration_Student_Ref = null; if (Registration_Student_Ref != "0") { _Registration_Student_Ref = long.Parse(Registration_Student_Ref); }
                long? _Class_Teacher_Ref = null; if (Class_Teacher_Ref != "0") { _Class_Teacher_Ref = long.Parse(Class_Teacher_Ref); }
                DateTime? _ClassSessions_DateFrom = null; if (ClassSessions_DateFrom != "") { _ClassSessions_DateFrom = GlobalFunctions.ConvertPersianDate(ClassSessions_DateFrom); }
                DateTime? _ClassSessions_DateTo = null; if (ClassSessions_DateTo != "") { _ClassSessions_DateTo = GlobalFunctions.ConvertPersianDateTime(ClassSessions_DateTo, 23, 59, 59, 996); }
                byte? _Attendance_Status = null; if (Attendance_Status != "0") { _Attendance_Status = byte.Parse(Attendance_Status); }
                bool? _Registration_Suspended = null; if (Registration_Suspended != "0") { _Registration_Suspended = Registration_Suspended == "true" ? true : false; }

                // The DataTable variant returns raw columns, so readable Date and Status columns
                // are added and filled below before export.
                DataTable dt = AttendanceReport.SelectAllAttendanceReportDT(1, int.MaxValue, CompanyID, BranchID, _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Class_ClassType_Ref, _Registration_Class_Ref, _Registration_Student_Ref, _Class_Teacher_Ref, _ClassSessions_DateFrom, _ClassSessions_DateTo, _Attendance_Status, _Registration_Suspended);
                dt.TableName = "Attendance";
                dt.Columns.Add("Date", System.Type.GetType("System.String"));
                dt.Columns.Add("Status", System.Type.GetType("System.String"));

                foreach (DataRow dr in dt.Rows)
                {
                    // Rows without a session date leave Date empty instead of failing the
                    // conversion.
                    if (dr["ClassSessions_Date"] != DBNull.Value) { dr["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["ClassSessions_Date"])); }
                    // The numeric status is turned into display text with the same helper used in
                    // the message bodies.
                    dr["Status"] = GlobalFunctions.GetAttendanceStatus(Convert.ToInt32(dr["Attendance_Status"]));
                }

                // Each entry pairs a source column name with the heading shown in the sheet. The
                // Date and Status entries point at the derived columns rather than the raw date
                // and status values.
                NameValueCollection Columns = new NameValueCollection();
                Columns.Add("Student_Code", "کد پرونده");
                Columns.Add("Student_FName", "نام");
                Columns.Add("Student_LName", "نام خانوادگی");
                Columns.Add("Student_NCode", "کد ملی");
                Columns.Add("Term_Name", "ترم");
                Columns.Add("Registration_Class_Ref", "کد کلاس");
                Columns.Add("Course_Name", "دوره");
                Columns.Add("Class_Title", "عنوان");
                Columns.Add("Class_Property", "شناسه");
                Columns.Add("Date", "تاریخ جلسه");
                Columns.Add("ClassSessions_No", "شماره جلسه");
                Columns.Add("Status", "وضعیت");

                Columns.Add("Student_Mobile", "موبایل");
                Columns.Add("Student_FatherPhone", "تلفن پدر");

                // The converter receives both the filled table and the column map, and returns the
                // workbook as a stream.
                ms = DataTableToExcel.Convert(dt, Columns);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirects to Index with the original query string, so the form reopens with the
                // same filters and shows the stored error.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // If building the sheet fails, the report page shows the error and no file is sent.
            return File(ms, "application/ms-excel", "Attendance.xlsx");
        }
    }
}
