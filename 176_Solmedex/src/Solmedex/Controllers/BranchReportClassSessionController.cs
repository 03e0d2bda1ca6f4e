/*
 * Serves a branch-scoped report of class sessions. Index renders the report page with the branch's
 * rooms, Data returns one page of filtered session rows as a partial view, and Excel returns all
 * filtered rows as a spreadsheet download. Data and Excel read the company and branch IDs from the
 * decrypted "Solmedex" cookie and turn each filter argument into a nullable value, where "0",
 * "All" or an empty string means no filter. Both pass the same ordered argument list to
 * ClassSessionsReport queries, so a new filter must be added to both actions in the same position.
 * Exceptions are caught and their message stored in TempData["Error"].
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action here requires the Branch role.
    /// </summary>
    public class BranchReportClassSessionController : Controller
    {
        /// <summary>
        /// Rows per page for Data, also used to compute the page count; Excel ignores it and asks
        /// for Int32.MaxValue rows instead.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Parses the filters, fetches one page plus the total row count, clamps the page index to
        /// the last page, and renders the Data partial with the rows and paging values in ViewBag.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1,
                                        string Class_Department_Ref = "0",
                                        string Class_Term_Ref = "0",
                                        string Course_CourseGroup_Ref = "0",
                                        string Class_Course_Ref = "0",
                                        string ClassSessions_Class_Ref = "0",
                                        string Class_ClassType_Ref = "0",
                                        string Class_Teacher_Ref = "0",
                                        string ClassSessions_Room_Ref = "0",
                                        string ClassSessions_Status = "All",
                                        string ClassSessions_DateFrom = "",
                                        string ClassSessions_DateTo = "",
                                        string ClassSessions_BeginTime = "",
                                        string ClassSessions_EndTime = "",
                                        string ClassSessions_HasDelay = "All")
        {
            // Starts as an empty list so the partial view still gets a non-null model when the
            // query or any parse step throws.
            List<ClassSessionsReport> obj = new List<ClassSessionsReport>();

            // The raw filter strings are echoed before any parsing, so the view receives them even
            // if a later parse fails.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.ClassSessions_Class_Ref = ClassSessions_Class_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.ClassSessions_Room_Ref = ClassSessions_Room_Ref;
            ViewBag.ClassSessions_Status = ClassSessions_Status;
            ViewBag.ClassSessions_DateFrom = ClassSessions_DateFrom;
            ViewBag.ClassSessions_DateTo = ClassSessions_DateTo;
            ViewBag.ClassSessions_BeginTime = ClassSessions_BeginTime;
            ViewBag.ClassSessions_EndTime = ClassSessions_EndTime;
            ViewBag.ClassSessions_HasDelay = ClassSessions_HasDelay;
            // These zeros are what the view sees when the try block throws before the real paging
            // values are set.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long companyID = 0;
                long branchID = 0;
                // With no cookie, companyID and branchID stay 0 and are passed to the query
                // unchanged.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // An empty value also leaves the ID at 0; a non-numeric value makes long.Parse
                    // throw, which the catch below turns into an error message and an empty page.
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                // "0" is the "no filter" value for every reference filter: "12" becomes 12, "0"
                // becomes null, and "abc" throws a FormatException that ends in an empty page.
                long? _Class_Department = null;
                if (Class_Department_Ref != "0")
                    _Class_Department = long.Parse(Class_Department_Ref);
                long? _Class_Term = null;
                if (Class_Term_Ref != "0")
                    _Class_Term = long.Parse(Class_Term_Ref);
                long? _Course_CourseGroup = null;
                if (Course_CourseGroup_Ref != "0")
                    _Course_CourseGroup = long.Parse(Course_CourseGroup_Ref);
                long? _Class_Course = null;
                if (Class_Course_Ref != "0")
                    _Class_Course = long.Parse(Class_Course_Ref);
                long? _ClassSessions_Class = null;
                if (ClassSessions_Class_Ref != "0")
                    _ClassSessions_Class = long.Parse(ClassSessions_Class_Ref);
                long? _Class_ClassType = null;
                if (Class_ClassType_Ref != "0")
                    _Class_ClassType = long.Parse(Class_ClassType_Ref);
                long? _Class_Teacher = null;
                if (Class_Teacher_Ref != "0")
                    _Class_Teacher = long.Parse(Class_Teacher_Ref);
                long? _ClassSessions_Room = null;
                if (ClassSessions_Room_Ref != "0")
                    _ClassSessions_Room = long.Parse(ClassSessions_Room_Ref);
                // Status uses "All" rather than "0" as its no-filter value and is parsed as an
                // int.
                int? _ClassSessions_Status = null;
                if (ClassSessions_Status != "All")
                    _ClassSessions_Status = int.Parse(ClassSessions_Status);
                // An empty date string means no lower bound; anything else is converted from a
                // Persian calendar date.
                DateTime? _ClassSessions_DateFrom = null;
                if (ClassSessions_DateFrom != "")
                    _ClassSessions_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(ClassSessions_DateFrom);
                DateTime? _ClassSessions_DateTo = null;
                // The end date is given the time 23:59:59.996, so sessions held later on the last
                // chosen day still fall inside the range.
                if (ClassSessions_DateTo != "")
                    _ClassSessions_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(ClassSessions_DateTo, 23, 59, 59, 996);
                // Begin and end times are passed on as the same strings, with an empty string
                // becoming null.
                string _ClassSessions_BeginTime = null;
                if (ClassSessions_BeginTime != "")
                    _ClassSessions_BeginTime = ClassSessions_BeginTime;
                string _ClassSessions_EndTime = null;
                if (ClassSessions_EndTime != "")
                    _ClassSessions_EndTime = ClassSessions_EndTime;
                // "All" gives null, "True" gives true, and any other value, including "False" or a
                // misspelling, gives false.
                bool? _ClassSessions_HasDelay = null;
                if (ClassSessions_HasDelay != "All")
                    _ClassSessions_HasDelay = ClassSessions_HasDelay == "True";

                // A page index of 0 or below, such as -3, is treated as page 1.
                int CurrentPageIndex = PageIndex;
                if (CurrentPageIndex <= 0)
                    CurrentPageIndex = 1;
                // The query fills RecordsCount through ref with the total number of matching rows,
                // and paging is computed from that total rather than from the rows in obj.
                int RecordsCount = 0;
                obj = QuameTia.ClassSessionsReport.SelectAllClassSessionsReport(CurrentPageIndex,
                                                            pageSize,
                                                            ref RecordsCount,
                                                            companyID,
                                                            branchID,
                                                            _Class_Department,
                                                            _Class_Term,
                                                            _Course_CourseGroup,
                                                            _Class_Course,
                                                            _ClassSessions_Class,
                                                            _Class_ClassType,
                                                            _Class_Teacher,
                                                            _ClassSessions_Room,
                                                            _ClassSessions_Status,
                                                            _ClassSessions_DateFrom,
                                                            _ClassSessions_DateTo,
                                                            _ClassSessions_BeginTime,
                                                            _ClassSessions_EndTime,
                                                            _ClassSessions_HasDelay);
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(RecordsCount, pageSize);
                // If the requested page is past the end, for example page 7 when pageCount is 3,
                // the index becomes 3 and the query runs again for that page. When pageCount is 0
                // (no matching rows), the index is left alone and the empty result stands.
                if (CurrentPageIndex > pageCount && pageCount > 0)
                {
                    CurrentPageIndex = pageCount;
                    obj = QuameTia.ClassSessionsReport.SelectAllClassSessionsReport(CurrentPageIndex,
                                                            pageSize,
                                                            ref RecordsCount,
                                                            companyID,
                                                            branchID,
                                                            _Class_Department,
                                                            _Class_Term,
                                                            _Course_CourseGroup,
                                                            _Class_Course,
                                                            _ClassSessions_Class,
                                                            _Class_ClassType,
                                                            _Class_Teacher,
                                                            _ClassSessions_Room,
                                                            _ClassSessions_Status,
                                                            _ClassSessions_DateFrom,
                                                            _ClassSessions_DateTo,
                                                            _ClassSessions_BeginTime,
                                                            _ClassSessions_EndTime,
                                                            _ClassSessions_HasDelay);
                }

                // These values replace the zeros set earlier only when every step in the try block
                // succeeded.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = CurrentPageIndex;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the partial is still rendered, with the empty list if
                // the first query threw.
                TempData["Error"] = ex.Message;
            }

            return PartialView ("~/Views/BranchReport/ClassSession/Data.cshtml", obj);
        }

        /// <summary>
        /// Renders the report page, whose model is the list of rooms for the cookie's branch;
        /// PageIndex is accepted but not used.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Stays empty if the cookie parse or the room query throws, so the view always gets a
            // list.
            List<Pub_Room> obj = new List<Pub_Room>();

            try
            {
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                // With no cookie or an empty BranchID, branchID 0 is passed to the room query.
                obj = Pub_Room.SelectAllPub_Room(branchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchReport/ClassSession/Index.cshtml", obj);
        }

        /// <summary>
        /// Uses the same filters as Data, fetches every matching row as a DataTable, adds readable
        /// columns, and returns the result as an .xlsx download.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0",
                                        string Class_Term_Ref = "0",
                                        string Course_CourseGroup_Ref = "0",
                                        string Class_Course_Ref = "0",
                                        string ClassSessions_Class_Ref = "0",
                                        string Class_ClassType_Ref = "0",
                                        string Class_Teacher_Ref = "0",
                                        string ClassSessions_Room_Ref = "0",
                                        string ClassSessions_Status = "All",
                                        string ClassSessions_DateFrom = "",
                                        string ClassSessions_DateTo = "",
                                        string ClassSessions_BeginTime = "",
                                        string ClassSessions_EndTime = "",
                                        string ClassSessions_HasDelay = "All")
        {
            // Replaced by the converter's stream on success; it is returned only on the success
            // path.
            var stream = new MemoryStream();

            try
            {
                long companyID = 0;
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                // This filter parsing repeats Data's parsing and must stay in step with it so the
                // export matches what the on-screen report shows.
                long? _Class_Department = null;
                if (Class_Department_Ref != "0")
                    _Class_Department = long.Parse(Class_Department_Ref);
                long? _Class_Term = null;
                if (Class_Term_Ref != "0")
                    _Class_Term = long.Parse(Class_Term_Ref);
                long? _Course_CourseGroup = null;
                if (Course_CourseGroup_Ref != "0")
                    _Course_CourseGroup = long.Parse(Course_CourseGroup_Ref);
                long? _Class_Course = null;
                if (Class_Course_Ref != "0")
                    _Class_Course = long.Parse(Class_Course_Ref);
                long? _ClassSessions_Class = null;
                if (ClassSessions_Class_Ref != "0")
                    _ClassSessions_Class = long.Parse(ClassSessions_Class_Ref);
                long? _Class_ClassType = null;
                if (Class_ClassType_Ref != "0")
                    _Class_ClassType = long.Parse(Class_ClassType_Ref);
                long? _Class_Teacher = null;
                if (Class_Teacher_Ref != "0")
                    _Class_Teacher = long.Parse(Class_Teacher_Ref);
                long? _ClassSessions_Room = null;
                if (ClassSessions_Room_Ref != "0")
                    _ClassSessions_Room = long.Parse(ClassSessions_Room_Ref);
                int? _ClassSessions_Status = null;
                if (ClassSessions_Status != "All")
                    _ClassSessions_Status = int.Parse(ClassSessions_Status);
                DateTime? _ClassSessions_DateFrom = null;
                if (ClassSessions_DateFrom != "")
                    _ClassSessions_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(ClassSessions_DateFrom);
                DateTime? _ClassSessions_DateTo = null;
                if (ClassSessions_DateTo != "")
                    _ClassSessions_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(ClassSessions_DateTo, 23, 59, 59, 996);
                string _ClassSessions_BeginTime = null;
                if (ClassSessions_BeginTime != "")
                    _ClassSessions_BeginTime = ClassSessions_BeginTime;
                string _ClassSessions_EndTime = null;
                if (ClassSessions_EndTime != "")
                    _ClassSessions_EndTime = ClassSessions_EndTime;
                bool? _ClassSessions_HasDelay = null;
                if (ClassSessions_HasDelay != "All")
                    _ClassSessions_HasDelay = ClassSessions_HasDelay == "True";

                // Page 1 with Int32.MaxValue as the page size puts every matching row on one page;
                // this DataTable variant takes no ref count argument.
                DataTable dt = ClassSessionsReport.SelectAllClassSessionsReportDT(1,
                                                            Int32.MaxValue,
                                                            companyID,
                                                            branchID,
                                                            _Class_Department,
                                                            _Class_Term,
                                                            _Course_CourseGroup,
                                                            _Class_Course,
                                                            _ClassSessions_Class,
                                                            _Class_ClassType,
                                                            _Class_Teacher,
                                                            _ClassSessions_Room,
                                                            _ClassSessions_Status,
                                                            _ClassSessions_DateFrom,
                                                            _ClassSessions_DateTo,
                                                            _ClassSessions_BeginTime,
                                                            _ClassSessions_EndTime,
                                                            _ClassSessions_HasDelay);

                dt.TableName = "Sessions";
                // The derived columns start empty and are filled row by row below; Duration is
                // typed Int32 and the others are strings.
                dt.Columns.Add("Date", System.Type.GetType("System.String"));
                dt.Columns.Add("Day", System.Type.GetType("System.String"));
                dt.Columns.Add("Duration", System.Type.GetType("System.Int32"));
                dt.Columns.Add("Status", System.Type.GetType("System.String"));
                dt.Columns.Add("TeacherPaymentType", System.Type.GetType("System.String"));
                foreach (DataRow dr in dt.Rows)
                {
                    // Date stays null when ClassSessions_Date is DB null, but Day and Status are
                    // converted without a null check, so a null there makes Convert.ToInt32 throw
                    // and the request redirects.
                    if (dr["ClassSessions_Date"] != DBNull.Value)
                        dr["Date"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(dr["ClassSessions_Date"]));
                    dr["Day"] = QuameTia.GlobalFunctions.GetDayOfWeek(Convert.ToInt32(dr["ClassSessions_Day"]));
                    // Minutes from begin to end, reading the hour from characters 0–1 and the
                    // minutes from 3–4 of each time string. For example, begin "09:00" and end
                    // "10:30" give 10*60+30 − (9*60+0) = 630 − 540 = 90. A time string shorter
                    // than five characters or with non-digits there throws.
                    dr["Duration"] = int.Parse(dr["ClassSessions_EndTime"].ToString().Substring(0, 2)) * 60 + int.Parse(dr["ClassSessions_EndTime"].ToString().Substring(3, 2)) - (int.Parse(dr["ClassSessions_BeginTime"].ToString().Substring(0, 2)) * 60 + int.Parse(dr["ClassSessions_BeginTime"].ToString().Substring(3, 2)));
                    dr["Status"] = QuameTia.GlobalFunctions.GetSessionStatus(Convert.ToInt32(dr["ClassSessions_Status"]));
                    // When a row has no payment type, the TeacherPaymentType cell is left empty.
                    if (dr["ClassTeacherRel_PaymentType"] != DBNull.Value)
                        dr["TeacherPaymentType"] = QuameTia.GlobalFunctions.GetTeacherPaymentType(Convert.ToInt32(dr["ClassTeacherRel_PaymentType"]));
                }

                // Pairs each DataTable column name with the Persian header text handed to
                // DataTableToExcel.Convert, in the order the entries are added.
                NameValueCollection column_mappings = new NameValueCollection();
                column_mappings.Add("ClassSessions_Class_Ref", "کد کلاس");
                column_mappings.Add("Course_Name", "دوره");
                column_mappings.Add("Teacher_FName", "نام استاد");
                column_mappings.Add("Teacher_LName", "نام خانوادگی استاد");
                column_mappings.Add("Date", "تاریخ");
                column_mappings.Add("ClassSessions_No", "نام");
                column_mappings.Add("Day", "روز");
                column_mappings.Add("Room_Name", "اتاق");
                column_mappings.Add("ClassSessions_BeginTime", "آغاز");
                column_mappings.Add("ClassSessions_EndTime", "پایان");
                column_mappings.Add("ClassSessions_Delay", "تاخیر");
                column_mappings.Add("Duration", "مدت");
                column_mappings.Add("ClassTeacherRel_Payment", "آموزانه");
                column_mappings.Add("TeacherPaymentType", "نوع پرداخت");
                column_mappings.Add("ClassTeacherRel_FinalPrice", "قابل پرداخت");
                column_mappings.Add("Status", "وضعیت");
                column_mappings.Add("ClassSessions_Description", "شرح");

                // The converter's returned stream becomes the response body.
                stream = DataTableToExcel.Convert(dt, column_mappings);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The redirect goes back to Index with the same query string, so the filter values
                // stay in the URL after the error.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // When any step above throws, the error is shown on the report page and no file
            // is sent.
            return File(stream, "application/ms-excel", "Sessions.xlsx");
        }
    }
}
