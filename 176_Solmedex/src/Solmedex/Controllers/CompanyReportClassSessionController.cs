/*
 * Serves a company-scoped report of class sessions in three forms: a page view, a paged partial
 * table and an Excel export. Data and Excel take the same fifteen filter strings and turn the
 * sentinel values "0", "All" or empty into null, meaning no filter. Both read the company id from
 * the encrypted "Solmedex" cookie and pass it with the filters to ClassSessionsReport. Data
 * fetches one page and uses the returned row count to clamp the page number. Excel fetches every
 * matching row as a DataTable, adds readable columns and converts the table to a workbook.
 * Exceptions in either action are stored in TempData["Error"] rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using QuameTia;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models;
using BotDetect.Web.Mvc;
using System.Web.Security;
using System.Text;
using System.Drawing.Imaging;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the "Company" role, and the report is narrowed to the company id taken
    /// from the cookie.
    /// </summary>
    public class CompanyReportClassSessionController : Controller
    {
        /// <summary>
        /// Rows per page for Data, used both for the query and for the page-count calculation;
        /// Excel ignores it.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Returns one page of sessions to the Data partial view. Every filter value is echoed back
        /// in ViewBag so the view can show or resend the current selection.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, String Class_Branch_Ref = "0", String Class_Department_Ref = "0",
            String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0", String Class_Course_Ref = "0", String ClassSessions_Class_Ref = "0",
            String Class_ClassType_Ref = "0", String Class_Teacher_Ref = "0", String ClassSessions_Room_Ref = "0",
            String ClassSessions_Status = "All", String ClassSessions_DateFrom = "", String ClassSessions_DateTo = "",
            String ClassSessions_BeginTime = "", String ClassSessions_EndTime = "", String ClassSessions_HasDelay = "All")
        {
            List<ClassSessionsReport> Sessions = new List<ClassSessionsReport>();
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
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
            // These are set before the try so the view still gets numeric paging values when
            // parsing or the query fails.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // If the cookie or its CompanyID entry is missing, 0 is sent as the company id. A
                // non-numeric entry throws and ends up in TempData["Error"].
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                // Each id filter uses "0" as "any", which becomes null. Any other text must parse
                // as Int64; otherwise the whole request falls into the catch and an empty list is
                // rendered.
                Int64? BranchID = null;
                if (Class_Branch_Ref != "0")
                {
                    BranchID = Int64.Parse(Class_Branch_Ref);
                }
                Int64? DepartmentID = null;
                if (Class_Department_Ref != "0")
                {
                    DepartmentID = Int64.Parse(Class_Department_Ref);
                }
                Int64? TermID = null;
                if (Class_Term_Ref != "0")
                {
                    TermID = Int64.Parse(Class_Term_Ref);
                }
                Int64? CourseGroupID = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    CourseGroupID = Int64.Parse(Course_CourseGroup_Ref);
                }
                Int64? CourseID = null;
                if (Class_Course_Ref != "0")
                {
                    CourseID = Int64.Parse(Class_Course_Ref);
                }
                Int64? ClassID = null;
                if (ClassSessions_Class_Ref != "0")
                {
                    ClassID = Int64.Parse(ClassSessions_Class_Ref);
                }
                Int64? ClassTypeID = null;
                if (Class_ClassType_Ref != "0")
                {
                    ClassTypeID = Int64.Parse(Class_ClassType_Ref);
                }
                Int64? TeacherID = null;
                if (Class_Teacher_Ref != "0")
                {
                    TeacherID = Int64.Parse(Class_Teacher_Ref);
                }
                Int64? RoomID = null;
                if (ClassSessions_Room_Ref != "0")
                {
                    RoomID = Int64.Parse(ClassSessions_Room_Ref);
                }
                // Status uses "All" as its "any" marker instead of "0", so a value of "0" is a
                // real status filter.
                Int32? Status = null;
                if (ClassSessions_Status != "All")
                {
                    Status = Int32.Parse(ClassSessions_Status);
                }
                // Dates arrive as Persian calendar text and are converted to DateTime; an empty
                // string leaves that end of the range open.
                DateTime? fromDate = null;
                if (ClassSessions_DateFrom != "")
                {
                    fromDate = GlobalFunctions.ConvertPersianDate(ClassSessions_DateFrom);
                }
                DateTime? toDate = null;
                if (ClassSessions_DateTo != "")
                {
                    // The upper date is moved to 23:59:59.996 of the chosen day so sessions later
                    // on that day still fall inside the range.
                    toDate = GlobalFunctions.ConvertPersianDateTime(ClassSessions_DateTo, 23, 59, 59, 996);
                }
                // Time bounds are passed through as text, with no parsing or format check here.
                String timeFrom = null;
                if (ClassSessions_BeginTime != "")
                {
                    timeFrom = ClassSessions_BeginTime;
                }
                String timeTo = null;
                if (ClassSessions_EndTime != "")
                {
                    timeTo = ClassSessions_EndTime;
                }
                Boolean? HasDelay = null;
                // Anything other than "All" becomes a filter, and only the exact text "True"
                // counts as true. Data and Excel both default to "All", so a call without this
                // field does not filter on delay.
                if (ClassSessions_HasDelay != "All")
                {
                    HasDelay = ClassSessions_HasDelay == "True";
                }
                int currentPage = PageIndex;
                // Zero or negative page requests are treated as page 1.
                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                int rowCount = 0;
                // rowCount is filled by reference with the total number of matching rows across
                // all pages, not just the rows returned for this page.
                Sessions = ClassSessionsReport.SelectAllClassSessionsReport(currentPage, pageSize, ref rowCount,
                    CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, TeacherID, RoomID,
                    Status, fromDate, toDate, timeFrom, timeTo, HasDelay);
                int pageCount = GlobalFunctions.GetPageCount(rowCount, pageSize);
                // A requested page past the end, for example after narrowing the filters, is
                // replaced by the last page and queried again. For instance, if pageCount comes
                // back as 3 and page 5 was asked for, the second query fetches page 3. When
                // nothing matches, pageCount is 0 and the first, empty result is kept.
                if (currentPage > pageCount && pageCount > 0)
                {
                    currentPage = pageCount;
                    Sessions = ClassSessionsReport.SelectAllClassSessionsReport(currentPage, pageSize, ref rowCount,
                    CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, TeacherID, RoomID,
                    Status, fromDate, toDate, timeFrom, timeTo, HasDelay);
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = currentPage;
            }
            catch (Exception ex)
            {
                // Only the message is kept. Sessions stays as it was before the failure, usually
                // the empty list, and PageCount and PageIndex stay 0 unless the failure came
                // later.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyReport/ClassSession/Data.cshtml", Sessions);
        }
        /// <summary>
        /// Returns the report page view with no model. The PageIndex parameter is not read.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyReport/ClassSession/Index.cshtml");
        }
        /// <summary>
        /// Builds an .xlsx of every session matching the same filters as Data. The parsing block
        /// below repeats the one in Data, so a change to one filter's meaning has to be made in
        /// both places.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(String Class_Branch_Ref = "0", String Class_Department_Ref = "0",
            String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0", String Class_Course_Ref = "0", String ClassSessions_Class_Ref = "0",
            String Class_ClassType_Ref = "0", String Class_Teacher_Ref = "0", String ClassSessions_Room_Ref = "0",
            String ClassSessions_Status = "All", String ClassSessions_DateFrom = "", String ClassSessions_DateTo = "",
            String ClassSessions_BeginTime = "", String ClassSessions_EndTime = "", String ClassSessions_HasDelay = "All")
        {
            // If anything below throws, the error is shown on the report page and no file is
            // sent.
            MemoryStream stream = new MemoryStream();
            try
            {
                // Company id and filter conversion follow the same rules as in Data.
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                Int64? BranchID = null;
                if (Class_Branch_Ref != "0")
                {
                    BranchID = Int64.Parse(Class_Branch_Ref);
                }
                Int64? DepartmentID = null;
                if (Class_Department_Ref != "0")
                {
                    DepartmentID = Int64.Parse(Class_Department_Ref);
                }
                Int64? TermID = null;
                if (Class_Term_Ref != "0")
                {
                    TermID = Int64.Parse(Class_Term_Ref);
                }
                Int64? CourseGroupID = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    CourseGroupID = Int64.Parse(Course_CourseGroup_Ref);
                }
                Int64? CourseID = null;
                if (Class_Course_Ref != "0")
                {
                    CourseID = Int64.Parse(Class_Course_Ref);
                }
                Int64? ClassID = null;
                if (ClassSessions_Class_Ref != "0")
                {
                    ClassID = Int64.Parse(ClassSessions_Class_Ref);
                }
                Int64? ClassTypeID = null;
                if (Class_ClassType_Ref != "0")
                {
                    ClassTypeID = Int64.Parse(Class_ClassType_Ref);
                }
                Int64? TeacherID = null;
                if (Class_Teacher_Ref != "0")
                {
                    TeacherID = Int64.Parse(Class_Teacher_Ref);
                }
                Int64? RoomID = null;
                if (ClassSessions_Room_Ref != "0")
                {
                    RoomID = Int64.Parse(ClassSessions_Room_Ref);
                }
                Int32? Status = null;
                if (ClassSessions_Status != "All")
                {
                    Status = Int32.Parse(ClassSessions_Status);
                }
                DateTime? fromDate = null;
                if (ClassSessions_DateFrom != "")
                {
                    fromDate = GlobalFunctions.ConvertPersianDate(ClassSessions_DateFrom);
                }
                DateTime? toDate = null;
                if (ClassSessions_DateTo != "")
                {
                    toDate = GlobalFunctions.ConvertPersianDateTime(ClassSessions_DateTo, 23, 59, 59, 996);
                }
                String timeFrom = null;
                if (ClassSessions_BeginTime != "")
                {
                    timeFrom = ClassSessions_BeginTime;
                }
                String timeTo = null;
                if (ClassSessions_EndTime != "")
                {
                    timeTo = ClassSessions_EndTime;
                }
                Boolean? HasDelay = null;
                if (ClassSessions_HasDelay != "All")
                {
                    HasDelay = ClassSessions_HasDelay == "True";
                }
                // Asks for page 1 with int.MaxValue as the page size so all matching rows come
                // back in one table; no row count is needed here.
                DataTable dt = ClassSessionsReport.SelectAllClassSessionsReportDT(1, int.MaxValue,
                    CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, TeacherID, RoomID,
                    Status, fromDate, toDate, timeFrom, timeTo, HasDelay);
                // The five added columns hold display text or computed values derived from the raw
                // query columns.
                dt.TableName = "Sessions";
                dt.Columns.Add("Date", Type.GetType("System.String"));
                dt.Columns.Add("Day", Type.GetType("System.String"));
                dt.Columns.Add("Duration", Type.GetType("System.Int32"));
                dt.Columns.Add("Status", Type.GetType("System.String"));
                dt.Columns.Add("TeacherPaymentType", Type.GetType("System.String"));
                foreach (DataRow row in dt.Rows)
                {
                    // Only the session date is null-checked. ClassSessions_Day,
                    // ClassSessions_Status and both time columns must hold values, or the
                    // conversions below throw and the export redirects with the error.
                    if (row["ClassSessions_Date"] != DBNull.Value)
                    {
                        row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["ClassSessions_Date"]));
                    }
                    row["Day"] = GlobalFunctions.GetDayOfWeek(Convert.ToInt32(row["ClassSessions_Day"]));
                    // Duration in minutes, read from times in "HH:mm" form, with characters 0–1 as
                    // hours and 3–4 as minutes. For example, a session from "08:30" to "10:15"
                    // gives (10*60+15) − (8*60+30) = 615 − 510 = 105. A value shorter than five
                    // characters makes Substring throw.
                    row["Duration"] = (int.Parse(row["ClassSessions_EndTime"].ToString().Substring(0, 2)) * 60 + int.Parse(row["ClassSessions_EndTime"].ToString().Substring(3, 2))) - (int.Parse(row["ClassSessions_BeginTime"].ToString().Substring(0, 2)) * 60 + int.Parse(row["ClassSessions_BeginTime"].ToString().Substring(3, 2)));
                    row["Status"] = GlobalFunctions.GetSessionStatus(Convert.ToInt32(row["ClassSessions_Status"]));
                    // The payment type column can be null, and in that case TeacherPaymentType is
                    // left as DBNull.
                    if (row["ClassTeacherRel_PaymentType"] != DBNull.Value)
                    {
                        row["TeacherPaymentType"] = GlobalFunctions.GetTeacherPaymentType(Convert.ToInt32(row["ClassTeacherRel_PaymentType"]));
                    }
                }
                // Each key is a column of dt, either from the query or one of the columns added
                // above, paired with the header text shown for it in the workbook.
                NameValueCollection mappings = new NameValueCollection();
                mappings.Add("Branch_Name", "شعبه");
                mappings.Add("ClassSessions_Class_Ref", "کد کلاس");
                mappings.Add("Course_Name", "دوره");
                mappings.Add("Teacher_FName", "نام استاد");
                mappings.Add("Teacher_LName", "نام خانوادگی استاد");
                mappings.Add("Date", "تاریخ");
                mappings.Add("ClassSessions_No", "نام");
                mappings.Add("Day", "روز");
                mappings.Add("Room_Name", "اتاق");
                mappings.Add("ClassSessions_BeginTime", "آغاز");
                mappings.Add("ClassSessions_EndTime", "پایان");
                mappings.Add("ClassSessions_Delay", "تاخیر");
                mappings.Add("Duration", "مدت");
                mappings.Add("ClassTeacherRel_Payment", "آموزانه");
                mappings.Add("TeacherPaymentType", "نوع پرداخت");
                mappings.Add("ClassTeacherRel_FinalPrice", "قابل پرداخت");
                mappings.Add("Status", "وضعیت");
                mappings.Add("ClassSessions_Description", "شرح");
                // The freshly created stream from the start is replaced by the one
                // DataTableToExcel.Convert returns, and that stream is the one sent.
                stream = DataTableToExcel.Convert(dt, mappings);
            }
            catch (Exception ex)
            {
                // TempData keeps the message through the redirect to the next request.
                TempData["Error"] = ex.Message;
                // Appending the current query string sends the same filter values back to the
                // Index URL.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Sends the workbook as a download named Sessions.xlsx.
            return File(stream, "application/ms-excel", "Sessions.xlsx");
        }
    }
}
