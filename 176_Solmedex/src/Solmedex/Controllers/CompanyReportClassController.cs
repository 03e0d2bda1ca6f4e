/*
 * Serves a filtered report of classes to users in the Company role, as a paged on-screen list and
 * as an Excel download. Data and Excel take the same string filters and read the company ID from
 * the encrypted "Solmedex" cookie. They turn each filter into a nullable value, where "0" or an
 * empty string means no filter, and pass the same list of values to the Classes report queries.
 * Data asks for the match count first so it can clamp the page index, then fetches one page. Excel
 * fetches every match as a DataTable, adds display columns and turns it into an xlsx stream. In
 * both actions any exception's message goes into TempData["Error"].
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using ClosedXML.Excel;
using System.Data;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action is limited to the Company role. Data and Excel repeat the same filter parsing,
    /// so a filter added to one must be added to the other in the same argument position.
    /// </summary>
    public class CompanyReportClassController : Controller
    {

        /// <summary>
        /// Rows per page for Data. It goes both to GetPageCount and to SelectAllClassesReport, so
        /// the page count and the fetched page use the same size. Excel does not use it.
        /// </summary>
        private int pageSize = 10;

        #region کارگزینی
        /// <summary>
        /// Returns the partial view with one page of matching classes. Reference filters default to
        /// "0" and date, range and time filters default to an empty string; both mean "do not
        /// filter". Every incoming filter is copied to ViewBag before parsing, so the view gets the
        /// raw values back even when parsing later throws.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Branch_Ref = "0", string Class_Department_Ref = "0",
            string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0",
            string Class_Teacher_Ref = "0", string ClassTime_Room_Ref = "0", string ClassTime_Day = "0", string Class_BeginDateFrom = "",
            string Class_BeginDateTo = "", string Class_EndDateFrom = "", string Class_EndDateTo = "", string Class_ExamDateFrom = "", string Class_ExamDateTo = "",
            string Class_CapacityFrom = "", string Class_CapacityTo = "", string Class_SessionCountFrom = "", string Class_SessionCountTo = "", string ClassTime_BeginTime = "", string ClassTime_EndTime = "",
            string Class_Closed = "0", string Class_Suspend = "0", string Class_Sex = "0")
        {
            // Starts empty, so the partial view still gets a list with no rows when the try block
            // fails.
            List<Classes> _Classes = new List<Classes>();
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.ClassTime_Room_Ref = ClassTime_Room_Ref;
            ViewBag.ClassTime_Day = ClassTime_Day;
            ViewBag.Class_BeginDateFrom = Class_BeginDateFrom;
            ViewBag.Class_BeginDateTo = Class_BeginDateTo;
            ViewBag.Class_EndDateFrom = Class_EndDateFrom;
            ViewBag.Class_EndDateTo = Class_EndDateTo;
            ViewBag.Class_ExamDateFrom = Class_ExamDateFrom;
            ViewBag.Class_ExamDateTo = Class_ExamDateTo;
            ViewBag.Class_CapacityFrom = Class_CapacityFrom;
            ViewBag.Class_CapacityTo = Class_CapacityTo;
            ViewBag.Class_SessionCountFrom = Class_SessionCountFrom;
            ViewBag.Class_SessionCountTo = Class_SessionCountTo;
            ViewBag.ClassTime_BeginTime = ClassTime_BeginTime;
            ViewBag.ClassTime_EndTime = ClassTime_EndTime;
            ViewBag.Class_Closed = Class_Closed;
            ViewBag.Class_Suspend = Class_Suspend;
            ViewBag.Class_Sex = Class_Sex;
            // Zero paging values are what the view sees on failure, because they are only replaced
            // at the end of a successful try block.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the cookie is absent or has no CompanyID value, and the queries
                // then run with CompanyID 0.
                long CompanyID = 0;
                if(Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before the CompanyID value is read from it. A value
                    // that is not a valid long makes Int64.Parse throw, and the catch block
                    // handles it.
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                long? tBranch_Ref = null;
                // Only the exact string "0" means "no branch filter". Any other text must parse as
                // a long, or the whole action falls into the catch.
                if (Class_Branch_Ref != "0")
                {
                    tBranch_Ref = Int64.Parse(Class_Branch_Ref);
                }
                long? tDepartment_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    tDepartment_Ref = Int64.Parse(Class_Department_Ref);
                }
                long? tTerm_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    tTerm_Ref = Int64.Parse(Class_Term_Ref);
                }
                long? tCourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    tCourseGroup_Ref = Int64.Parse(Course_CourseGroup_Ref);
                }
                long? tCourse_Code = null;
                if (Class_Course_Ref != "0")
                {
                    tCourse_Code = Int64.Parse(Class_Course_Ref);
                }
                long? tClass_Type = null;
                if (Class_ClassType_Ref != "0")
                {
                    tClass_Type = Int64.Parse(Class_ClassType_Ref);
                }
                long? tTeacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    tTeacher_Ref = Int64.Parse(Class_Teacher_Ref);
                }
                long? tRoom_Ref = null;
                if (ClassTime_Room_Ref != "0")
                {
                    tRoom_Ref = Int64.Parse(ClassTime_Room_Ref);
                }
                // A byte, so only values 0 to 255 parse; anything else throws.
                byte? tDay = null;
                if (ClassTime_Day != "0")
                {
                    tDay = byte.Parse(ClassTime_Day);
                }
                DateTime? tBeginDateFrom = null;
                if (Class_BeginDateFrom != "")
                {
                    // A lower date bound is converted with no time of day.
                    tBeginDateFrom = GlobalFunctions.ConvertPersianDate(Class_BeginDateFrom);
                }
                DateTime? tBeginDateTo = null;
                if (Class_BeginDateTo != "")
                {
                    // Upper date bounds get 23, 59, 59, 996 as the time parts, so the bound falls
                    // at the end of the chosen day rather than its start and classes on that day
                    // still match. The end and exam date bounds below follow the same pattern.
                    tBeginDateTo = GlobalFunctions.ConvertPersianDateTime(Class_BeginDateTo, 23, 59, 59, 996);
                }
                DateTime? tEndDateFrom = null;
                if (Class_EndDateFrom != "")
                {
                    tEndDateFrom = GlobalFunctions.ConvertPersianDate(Class_EndDateFrom);
                }
                DateTime? tEndDateTo = null;
                if (Class_EndDateTo != "")
                {
                    tEndDateTo = GlobalFunctions.ConvertPersianDateTime(Class_EndDateTo, 23, 59, 59, 996);
                }
                DateTime? tExamDateFrom = null;
                if (Class_ExamDateFrom != "")
                {
                    tExamDateFrom = GlobalFunctions.ConvertPersianDate(Class_ExamDateFrom);
                }
                DateTime? tExamDateTo = null;
                if (Class_ExamDateTo != "")
                {
                    tExamDateTo = GlobalFunctions.ConvertPersianDateTime(Class_ExamDateTo, 23, 59, 59, 996);
                }
                int? tClass_CapacityFrom = null;
                if (Class_CapacityFrom != "")
                {
                    // Capacity and session-count bounds are plain Int32 values. An empty string
                    // leaves a bound open, so a "from" with no "to" is an open-ended range.
                    tClass_CapacityFrom = Int32.Parse(Class_CapacityFrom);
                }
                int? tClass_CapacityTo = null;
                if (Class_CapacityTo != "")
                {
                    tClass_CapacityTo = Int32.Parse(Class_CapacityTo);
                }
                int? tClass_SessionCountFrom = null;
                if (Class_SessionCountFrom != "")
                {
                    tClass_SessionCountFrom = Int32.Parse(Class_SessionCountFrom);
                }
                int? tClass_SessionCountTo = null;
                if (Class_SessionCountTo != "")
                {
                    tClass_SessionCountTo = Int32.Parse(Class_SessionCountTo);
                }
                // Times are passed on as text, with no parsing here; empty becomes null.
                string tClassTime_BeginTime = null;
                if (ClassTime_BeginTime != "")
                {
                    tClassTime_BeginTime = ClassTime_BeginTime;
                }
                string tClassTime_EndTime = null;
                if (ClassTime_EndTime != "")
                {
                    tClassTime_EndTime = ClassTime_EndTime;
                }
                // A three-way filter: "0" means either state, exactly "true" gives true, and any
                // other text gives false.
                bool ? tClosed = null;
                if (Class_Closed != "0")
                {
                    tClosed = (Class_Closed == "true") ? true : false;
                }
                bool ? tSuspend = null;
                if (Class_Suspend != "0")
                {
                    tSuspend = (Class_Suspend == "true") ? true : false;
                }
                int ? tSex = null;
                if (Class_Sex != "0")
                {
                    // The sex filter is any Int32 other than 0. The numbers are passed to the
                    // query without being checked here.
                    tSex = Int32.Parse(Class_Sex);
                }

                int tPageIndex = PageIndex;
                // The count query gets the same filter values as the page query below, so the page
                // range matches the rows that can be fetched. GetPageCount turns that count and
                // pageSize into the page total that tPageIndex is compared against.
                int totalCount = QuameTia.GlobalFunctions.GetPageCount(Classes.SelectAllClassesReportCount(CompanyID, tBranch_Ref, tDepartment_Ref,
                    tTerm_Ref, tClass_Type, tCourse_Code, tClass_CapacityFrom, tClass_CapacityTo, tClass_SessionCountFrom, tClass_SessionCountTo, tBeginDateFrom, tBeginDateTo,
                    tEndDateFrom, tEndDateTo, tExamDateFrom, tExamDateTo, tCourseGroup_Ref, tTeacher_Ref, tRoom_Ref, tDay, tClassTime_BeginTime, tClassTime_EndTime,
                    tClosed, tSuspend, tSex), pageSize);
                // Clamps a requested page past the end back to the last page. For example, with a
                // total of 3 pages and PageIndex 7, tPageIndex becomes 3.
                if (tPageIndex > totalCount)
                {
                    tPageIndex = totalCount;
                }
                // Runs after the upper clamp on purpose. When nothing matches, the total can be 0,
                // which the first clamp copies into tPageIndex, and this step then raises it to 1.
                // A negative or zero PageIndex from the request also ends up as 1.
                if (tPageIndex <= 0)
                {
                    tPageIndex = 1;
                }
                // Fetches only the clamped page, with pageSize rows at most.
                _Classes = Classes.SelectAllClassesReport(tPageIndex, pageSize, CompanyID, tBranch_Ref, tDepartment_Ref,
                    tTerm_Ref, tClass_Type, tCourse_Code, tClass_CapacityFrom, tClass_CapacityTo, tClass_SessionCountFrom, tClass_SessionCountTo, tBeginDateFrom, tBeginDateTo,
                    tEndDateFrom, tEndDateTo, tExamDateFrom, tExamDateTo, tCourseGroup_Ref, tTeacher_Ref, tRoom_Ref, tDay, tClassTime_BeginTime, tClassTime_EndTime,
                    tClosed, tSuspend, tSex);
                // The clamped index goes back to the view, not the requested one, so the pager
                // shows the page that was actually returned.
                ViewBag.PageCount = totalCount;
                ViewBag.PageIndex = tPageIndex;
            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            // On an error the view still renders, with an empty list and zero paging values, while
            // the message waits in TempData.
            return PartialView("~/Views/CompanyReport/Class/Data.cshtml", _Classes);
        }

        /// <summary>
        /// Returns the report page itself with no model. The class rows come from Data as a partial
        /// view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyReport/Class/Index.cshtml");
        }

        /// <summary>
        /// Builds an xlsx file of all classes that match the same filters as Data, with no paging.
        /// On failure it redirects back to Index instead of returning a file.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Class_Branch_Ref = "0", string Class_Department_Ref = "0",
            string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0",
            string Class_Teacher_Ref = "0", string ClassTime_Room_Ref = "0", string ClassTime_Day = "0", string Class_BeginDateFrom = "",
            string Class_BeginDateTo = "", string Class_EndDateFrom = "", string Class_EndDateTo = "", string Class_ExamDateFrom = "", string Class_ExamDateTo = "",
            string Class_CapacityFrom = "", string Class_CapacityTo = "", string Class_SessionCountFrom = "", string Class_SessionCountTo = "", string ClassTime_BeginTime = "", string ClassTime_EndTime = "",
            string Class_Closed = "0", string Class_Suspend = "0", string Class_Sex = "0")
        {
            // The stream starts empty. If any step in the try block fails, the report page shows the
            // error and no file is sent.
            var stream = new MemoryStream();

            try
            {
                // Reads the company ID from the cookie the same way Data does, with 0 when the
                // cookie or its value is missing.
                long CompanyID = 0;
                if(Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                long? tBranch_Ref = null;
                if (Class_Branch_Ref != "0")
                {
                    tBranch_Ref = Int64.Parse(Class_Branch_Ref);
                }
                long? tDepartment_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    tDepartment_Ref = Int64.Parse(Class_Department_Ref);
                }
                long? tTerm_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    tTerm_Ref = Int64.Parse(Class_Term_Ref);
                }
                long? tCourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    tCourseGroup_Ref = Int64.Parse(Course_CourseGroup_Ref);
                }
                long? tCourse_Code = null;
                if (Class_Course_Ref != "0")
                {
                    tCourse_Code = Int64.Parse(Class_Course_Ref);
                }
                long? tClass_Type = null;
                if (Class_ClassType_Ref != "0")
                {
                    tClass_Type = Int64.Parse(Class_ClassType_Ref);
                }
                long? tTeacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    tTeacher_Ref = Int64.Parse(Class_Teacher_Ref);
                }
                long? tRoom_Ref = null;
                if (ClassTime_Room_Ref != "0")
                {
                    tRoom_Ref = Int64.Parse(ClassTime_Room_Ref);
                }
                byte? tDay = null;
                if (ClassTime_Day != "0")
                {
                    tDay = byte.Parse(ClassTime_Day);
                }
                DateTime? tBeginDateFrom = null;
                if (Class_BeginDateFrom != "")
                {
                    tBeginDateFrom = GlobalFunctions.ConvertPersianDate(Class_BeginDateFrom);
                }
                DateTime? tBeginDateTo = null;
                if (Class_BeginDateTo != "")
                {
                    // Upper date bounds include the whole chosen day, as in Data.
                    tBeginDateTo = GlobalFunctions.ConvertPersianDateTime(Class_BeginDateTo, 23, 59, 59, 996);
                }
                DateTime? tEndDateFrom = null;
                if (Class_EndDateFrom != "")
                {
                    tEndDateFrom = GlobalFunctions.ConvertPersianDate(Class_EndDateFrom);
                }
                DateTime? tEndDateTo = null;
                if (Class_EndDateTo != "")
                {
                    tEndDateTo = GlobalFunctions.ConvertPersianDateTime(Class_EndDateTo, 23, 59, 59, 996);
                }
                DateTime? tExamDateFrom = null;
                if (Class_ExamDateFrom != "")
                {
                    tExamDateFrom = GlobalFunctions.ConvertPersianDate(Class_ExamDateFrom);
                }
                DateTime? tExamDateTo = null;
                if (Class_ExamDateTo != "")
                {
                    tExamDateTo = GlobalFunctions.ConvertPersianDateTime(Class_ExamDateTo, 23, 59, 59, 996);
                }
                int? tClass_CapacityFrom = null;
                if (Class_CapacityFrom != "")
                {
                    tClass_CapacityFrom = Int32.Parse(Class_CapacityFrom);
                }
                int? tClass_CapacityTo = null;
                if (Class_CapacityTo != "")
                {
                    tClass_CapacityTo = Int32.Parse(Class_CapacityTo);
                }
                int? tClass_SessionCountFrom = null;
                if (Class_SessionCountFrom != "")
                {
                    tClass_SessionCountFrom = Int32.Parse(Class_SessionCountFrom);
                }
                int? tClass_SessionCountTo = null;
                if (Class_SessionCountTo != "")
                {
                    tClass_SessionCountTo = Int32.Parse(Class_SessionCountTo);
                }
                string tClassTime_BeginTime = null;
                if (ClassTime_BeginTime != "")
                {
                    tClassTime_BeginTime = ClassTime_BeginTime;
                }
                string tClassTime_EndTime = null;
                if (ClassTime_EndTime != "")
                {
                    tClassTime_EndTime = ClassTime_EndTime;
                }
                // "0" means either state, "true" gives true, and any other value gives false, as
                // in Data.
                bool ? tClosed = null;
                if (Class_Closed != "0")
                {
                    tClosed = (Class_Closed == "true") ? true : false;
                }
                bool ? tSuspend = null;
                if (Class_Suspend != "0")
                {
                    tSuspend = (Class_Suspend == "true") ? true : false;
                }
                int ? tSex = null;
                if (Class_Sex != "0")
                {
                    tSex = Int32.Parse(Class_Sex);
                }

                // Asks for page 1 with a page size of int.MaxValue, so the export is not cut down
                // to pageSize rows the way the on-screen list is.
                DataTable _datatable = Classes.SelectAllClassesReportDT(1, int.MaxValue, CompanyID, tBranch_Ref, tDepartment_Ref,
                    tTerm_Ref, tClass_Type, tCourse_Code, tClass_CapacityFrom, tClass_CapacityTo, tClass_SessionCountFrom, tClass_SessionCountTo, tBeginDateFrom, tBeginDateTo,
                    tEndDateFrom, tEndDateTo, tExamDateFrom, tExamDateTo, tCourseGroup_Ref, tTeacher_Ref, tRoom_Ref, tDay, tClassTime_BeginTime, tClassTime_EndTime,
                    tClosed, tSuspend, tSex);

                // The table name is set before the table is handed to DataTableToExcel.
                _datatable.TableName = "Classes";
                // These new string columns hold the formatted values shown in the file, while the
                // raw Class_* columns stay unchanged. They must exist before the loop writes into
                // them.
                _datatable.Columns.Add("Sex", System.Type.GetType("System.String"));
                _datatable.Columns.Add("BeginDate", System.Type.GetType("System.String"));
                _datatable.Columns.Add("MidTermDate", System.Type.GetType("System.String"));
                _datatable.Columns.Add("EndDate", System.Type.GetType("System.String"));
                _datatable.Columns.Add("ExamDate", System.Type.GetType("System.String"));
                // Each row gets its display values filled in place.
                foreach (DataRow item in _datatable.Rows)
                {
                    // A date cell holding DBNull is skipped, so its new text column keeps the
                    // default null value and the cell stays empty.
                    if(item["Class_BeginDate"] != DBNull.Value)
                    {
                        // The stored DateTime is converted with PersianDate, and the text goes
                        // into the matching added column.
                        item["BeginDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["Class_BeginDate"]));
                    }
                    if (item["Class_MidTermDate"] != DBNull.Value)
                    {
                        item["MidTermDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["Class_MidTermDate"]));
                    }
                    if (item["Class_EndDate"] != DBNull.Value)
                    {
                        item["EndDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["Class_EndDate"]));
                    }
                    if (item["Class_ExamDate"] != DBNull.Value)
                    {
                        item["ExamDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["Class_ExamDate"]));
                    }
                    // Runs on every row with no DBNull check, passing the raw cell value straight
                    // to GetClassSex.
                    item["Sex"] = GlobalFunctions.GetClassSex(item["Class_Sex"]);
                    // Removes any run of trailing dashes and spaces from the joined session times.
                    // For example, "Sat 10:00 - Mon 12:00 - " becomes "Sat 10:00 - Mon 12:00",
                    // while separators inside the text stay.
                    item["Class_Times"] = item["Class_Times"].ToString().TrimEnd(new Char[] { '-', ' ' });
                }
                // Maps exported column names to their header texts. The date and sex entries point
                // at the added text columns, not at the raw Class_* columns.
                NameValueCollection collection = new NameValueCollection();
                collection.Add("Branch_Name", "شعبه");
                collection.Add("Class_ID", "کد");
                collection.Add("Class_Title", "نام");
                collection.Add("Class_Property", "شناسه");
                collection.Add("Course_Name", "دوره");
                collection.Add("ClassType_Name", "نوع");
                collection.Add("BeginDate", "آغاز");
                collection.Add("MidTermDate", "میان ترم");
                collection.Add("EndDate", "پایان");
                collection.Add("ExamDate", "آزمون");
                collection.Add("Sex", "جنسیت");
                collection.Add("Class_Capacity", "گنجایش");
                collection.Add("RegisteredStudentsCount", "ثبت نامی");
                collection.Add("Class_SessionCount", "تعداد جلسه");
                collection.Add("Class_Duration", "ساعت");
                collection.Add("Class_Salary", "شهریه");
                collection.Add("Class_SessionSalary", "شهریه جلسه");
                collection.Add("Teacher_FName", "نام استاد");
                collection.Add("Teacher_LName", "نام خانوادگی استاد");
                collection.Add("Class_Description", "توضیحات");
                collection.Add("Class_Times", "جلسات");

                // Replaces the empty stream created at the start with the converted workbook.
                stream = DataTableToExcel.Convert(_datatable, collection);
            }
            catch (Exception ex)
            {
                // The error message is kept in TempData so the report page can show it after the
                // redirect.
                TempData["Error"] = ex.Message;
                // Adds the original query string to the Index URL, so the user lands back on the
                // report with the same filter values in the address.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // Reached only when the whole try block succeeded. The stream is sent as a download
            // named Classes.xlsx.
            return File(stream, "application/ms-excel", "Classes.xlsx");
        }
        #endregion
    }
}
