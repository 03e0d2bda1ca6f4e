/*
 * Serves a branch-scoped class report in three forms: a page whose model is the branch's room list
 * (Index), one page of classes matching many optional filters (Data), and an Excel download of the
 * same filtered classes without paging (Excel). Data and Excel each read the company and branch
 * ids from the decrypted "Solmedex" cookie. They then turn each string filter into a nullable
 * value, where a sentinel ("0" for selects, "" for ranges and times) means no filter, and pass the
 * filters to the Classes query methods. Data first counts the matching rows to work out the page
 * count and clamp the requested page, then fetches only that page. Every action catches exceptions
 * into TempData["Error"] and still returns a result; on failure Excel redirects to Index instead
 * of sending a file.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Keeps no state between requests except the fixed page size; every action reads the company
    /// and branch ids again from the cookie on each call, and every action requires the Branch
    /// role.
    /// </summary>
    public class BranchReportClassController : Controller
    {
        /// <summary>
        /// Rows per page for Data, used both in the page-count call and in the page fetch so the
        /// two agree; Excel ignores it and asks for every row.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Returns the partial view for one page of classes. Each filter arrives as a string:
        /// select-style filters use "0" for no filter, and range and time fields use "".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1,
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Class_Teacher_Ref = "0",
            string ClassTime_Room_Ref = "0",
            string ClassTime_Day = "0",
            string Class_BeginDateFrom = "",
            string Class_BeginDateTo = "",
            string Class_EndDateFrom = "",
            string Class_EndDateTo = "",
            string Class_ExamDateFrom = "",
            string Class_ExamDateTo = "",
            string Class_CapacityFrom = "",
            string Class_CapacityTo = "",
            string Class_SessionCountFrom = "",
            string Class_SessionCountTo = "",
            string ClassTime_BeginTime = "",
            string ClassTime_EndTime = "",
            string Class_Closed = "0",
            string Class_Suspend = "0",
            string Class_Sex = "0"
            )
        {
            // Starts as an empty list so the partial view gets an empty model, never null, when
            // anything before the fetch throws.
            List<Classes> Items = new List<Classes>();
            // Every filter is echoed into ViewBag before the try block, so the partial view can
            // show the entered criteria again even when parsing or a query fails.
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
            // These 0 defaults stay in place on failure, because only the end of the try block
            // replaces them, after both queries have succeeded.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Both ids stay 0 when the cookie or its entries are missing, and the queries then
                // run with 0 instead of stopping.
                long BranchID = 0, CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before its values are read. If Decrypt throws, or an
                    // id is not numeric and long.Parse throws, the catch below records the message
                    // and the empty model is returned.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                // "0" leaves the filter null, so a real id of 0 can never be requested. Any other
                // value must parse as a long, or the whole request fails with the parse message in
                // TempData: "12" gives 12, while "abc" throws FormatException.
                long? Class_Department_Ref_l = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_l = long.Parse(Class_Department_Ref);
                long? Class_Term_Ref_l = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_l = long.Parse(Class_Term_Ref);
                long? Course_CourseGroup_Ref_l = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_l = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course_Ref_l = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_l = long.Parse(Class_Course_Ref);
                long? Class_ClassType_Ref_l = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_l = long.Parse(Class_ClassType_Ref);
                long? Class_Teacher_Ref_l = null;
                if (Class_Teacher_Ref != "0")
                    Class_Teacher_Ref_l = long.Parse(Class_Teacher_Ref);
                long? ClassTime_Room_Ref_l = null;
                if (ClassTime_Room_Ref != "0")
                    ClassTime_Room_Ref_l = long.Parse(ClassTime_Room_Ref);
                // The day filter is parsed as a byte, so a value such as "300" or "-1" throws
                // OverflowException and fails the request, just as non-numeric text does.
                byte? ClassTime_Day_l = null;
                if (ClassTime_Day != "0")
                    ClassTime_Day_l = byte.Parse(ClassTime_Day);
                // From bounds go through ConvertPersianDate, while To bounds go through
                // ConvertPersianDateTime with the extra values 23, 59, 59, 996. When changing one
                // conversion, change its partner here and in Excel too, so every range keeps the
                // same ends on screen and in the spreadsheet.
                DateTime? Class_BeginDateFrom_dt = null;
                if (Class_BeginDateFrom != "")
                    Class_BeginDateFrom_dt = GlobalFunctions.ConvertPersianDate(Class_BeginDateFrom);
                DateTime? Class_BeginDateTo_dt = null;
                if (Class_BeginDateTo != "")
                    Class_BeginDateTo_dt = GlobalFunctions.ConvertPersianDateTime(Class_BeginDateTo, 23, 59, 59, 996);
                DateTime? Class_EndDateFrom_dt = null;
                if (Class_EndDateFrom != "")
                    Class_EndDateFrom_dt = GlobalFunctions.ConvertPersianDate(Class_EndDateFrom);
                DateTime? Class_EndDateTo_dt = null;
                if (Class_EndDateTo != "")
                    Class_EndDateTo_dt = GlobalFunctions.ConvertPersianDateTime(Class_EndDateTo, 23, 59, 59, 996);
                DateTime? Class_ExamDateFrom_dt = null;
                if (Class_ExamDateFrom != "")
                    Class_ExamDateFrom_dt = GlobalFunctions.ConvertPersianDate(Class_ExamDateFrom);
                DateTime? Class_ExamDateTo_dt = null;
                if (Class_ExamDateTo != "")
                    Class_ExamDateTo_dt = GlobalFunctions.ConvertPersianDateTime(Class_ExamDateTo, 23, 59, 59, 996);

                // Only the exact empty string means no bound. A single space or any other
                // non-numeric text is not treated as empty, so int.Parse throws and the request
                // fails.
                int? Class_CapacityFrom_int = null;
                if (Class_CapacityFrom != "")
                    Class_CapacityFrom_int = int.Parse(Class_CapacityFrom);
                int? Class_CapacityTo_int = null;
                if (Class_CapacityTo != "")
                    Class_CapacityTo_int = int.Parse(Class_CapacityTo);

                int? Class_SessionCountFrom_int = null;
                if (Class_SessionCountFrom != "")
                    Class_SessionCountFrom_int = int.Parse(Class_SessionCountFrom);
                int? Class_SessionCountTo_int = null;
                if (Class_SessionCountTo != "")
                    Class_SessionCountTo_int = int.Parse(Class_SessionCountTo);

                // Time bounds are passed on as unchecked text; only the empty string becomes null,
                // and the format is left to the query.
                string ClassTime_BeginTime_s = null;
                if (ClassTime_BeginTime != "")
                    ClassTime_BeginTime_s = ClassTime_BeginTime;

                string ClassTime_EndTime_s = null;
                if (ClassTime_EndTime != "")
                    ClassTime_EndTime_s = ClassTime_EndTime;

                // Three-state flag: "0" gives null (no filter), exactly "true" gives true, and any
                // other text, such as "false", "True" or "1", gives false, because == on strings
                // is a case-sensitive ordinal comparison.
                bool? Class_Closed_b = null;
                if (Class_Closed != "0")
                    Class_Closed_b = Class_Closed == "true";
                bool? Class_Suspend_b = null;
                if (Class_Suspend != "0")
                    Class_Suspend_b = Class_Suspend == "true";

                // As with the ids, "0" means no filter, so a sex value of 0 cannot be used as a
                // filter.
                int? Class_Sex_int = null;
                if (Class_Sex != "0")
                    Class_Sex_int = int.Parse(Class_Sex);


                int PageIndex_int = PageIndex;

                // Counts the matching rows with the same filters as the fetch below, then turns
                // the count into a page count using pageSize. Both argument lists must stay
                // identical, or the clamp works from a count that doesn't match the rows fetched.
                int PageCount_int = GlobalFunctions.GetPageCount(Classes.SelectAllClassesReportCount(
                    CompanyID,
                    BranchID,
                    Class_Department_Ref_l,
                    Class_Term_Ref_l,
                    Class_ClassType_Ref_l,
                    Class_Course_Ref_l,
                    Class_CapacityFrom: Class_CapacityFrom_int,
                    Class_CapacityTo: Class_CapacityTo_int,
                    Class_SessionCountFrom: Class_SessionCountFrom_int,
                    Class_SessionCountTo: Class_SessionCountTo_int,
                    Class_BeginDateFrom: Class_BeginDateFrom_dt,
                    Class_BeginDateTo: Class_BeginDateTo_dt,
                    Class_EndDateFrom: Class_EndDateFrom_dt,
                    Class_EndDateTo: Class_EndDateTo_dt,
                    Class_ExamDateFrom: Class_ExamDateFrom_dt,
                    Class_ExamDateTo: Class_ExamDateTo_dt,
                    CourseGroup_ID: Course_CourseGroup_Ref_l,
                    Teacher_ID: Class_Teacher_Ref_l,
                    ClassTime_Room_Ref: ClassTime_Room_Ref_l,
                    ClassTime_Day: ClassTime_Day_l,
                    ClassTime_BeginTime: ClassTime_BeginTime_s,
                    ClassTime_EndTime: ClassTime_EndTime_s,
                    Class_Closed: Class_Closed_b,
                    Class_Suspend: Class_Suspend_b,
                    Class_Sex: Class_Sex_int
                    ), pageSize);
                // Upper clamp: a page past the end drops to the last page, so PageIndex 7 with 3
                // pages gives 3. When nothing matches, PageCount is 0, so this sets 0 and the next
                // check raises it to 1.
                if (PageIndex_int > PageCount_int)
                    PageIndex_int = PageCount_int;
                // Must run after the upper clamp. It catches both a zero or negative request and
                // the zero-page case above, so the fetch always gets page 1 or higher.
                if (PageIndex_int <= 0)
                    PageIndex_int = 1;
                // Fetches only the clamped page of pageSize rows. The positional arguments come in
                // the same order as in the count call, and the named ones carry the same values.
                Items = Classes.SelectAllClassesReport(PageIndex_int, pageSize, CompanyID, BranchID,
                                                Class_Department_Ref_l,
                                                Class_Term_Ref_l,
                                                Class_ClassType_Ref_l,
                                                Class_Course_Ref_l,
                                                Class_CapacityFrom: Class_CapacityFrom_int,
                                                Class_CapacityTo: Class_CapacityTo_int,
                                                Class_SessionCountFrom: Class_SessionCountFrom_int,
                                                Class_SessionCountTo: Class_SessionCountTo_int,
                                                Class_BeginDateFrom: Class_BeginDateFrom_dt,
                                                Class_BeginDateTo: Class_BeginDateTo_dt,
                                                Class_EndDateFrom: Class_EndDateFrom_dt,
                                                Class_EndDateTo: Class_EndDateTo_dt,
                                                Class_ExamDateFrom: Class_ExamDateFrom_dt,
                                                Class_ExamDateTo: Class_ExamDateTo_dt,
                                                CourseGroup_ID: Course_CourseGroup_Ref_l,
                                                Teacher_ID: Class_Teacher_Ref_l,
                                                ClassTime_Room_Ref: ClassTime_Room_Ref_l,
                                                ClassTime_Day: ClassTime_Day_l,
                                                ClassTime_BeginTime: ClassTime_BeginTime_s,
                                                ClassTime_EndTime: ClassTime_EndTime_s,
                                                Class_Closed: Class_Closed_b,
                                                Class_Suspend: Class_Suspend_b,
                                                Class_Sex: Class_Sex_int
                                                );
                // Written only after both calls succeed; on failure the view keeps the 0 defaults
                // and can tell that no paging data is available.
                ViewBag.PageCount = PageCount_int;
                ViewBag.PageIndex = PageIndex_int;
            }
            catch (Exception exc)
            {
                // Only the message is kept for the view, and the partial view is still returned,
                // not an error page.
                TempData["Error"] = exc.Message;
            }
            // Uses an absolute view path, so the view is found no matter which controller name
            // routes here.
            return PartialView("~/Views/BranchReport/Class/Data.cshtml", Items);
        }

        /// <summary>
        /// Renders the report's full page, with the branch's rooms as the model. It reads only
        /// BranchID from the cookie, not CompanyID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1
            )
        {
            // Starts empty so the view gets an empty room list, not null, when the cookie or the
            // query fails.
            List<Pub_Room> Items = new List<Pub_Room>();
            try
            {
                // Stays 0 when the cookie or its BranchID entry is missing, and the room query
                // then runs with 0.
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                Items = Pub_Room.SelectAllPub_Room(BranchID);

            }
            catch (Exception exc)
            {
                // On failure the full view still renders, with an empty room list and the message
                // in TempData.
                TempData["Error"] = exc.Message;
            }
            return View("~/Views/BranchReport/Class/Index.cshtml", Items);
        }

        /// <summary>
        /// Builds an Excel file from the same filters as Data, without paging. Any failure shows its
        /// error on the report page instead of a file.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Class_Teacher_Ref = "0",
            string ClassTime_Room_Ref = "0",
            string ClassTime_Day = "0",
            string Class_BeginDateFrom = "",
            string Class_BeginDateTo = "",
            string Class_EndDateFrom = "",
            string Class_EndDateTo = "",
            string Class_ExamDateFrom = "",
            string Class_ExamDateTo = "",
            string Class_CapacityFrom = "",
            string Class_CapacityTo = "",
            string Class_SessionCountFrom = "",
            string Class_SessionCountTo = "",
            string ClassTime_BeginTime = "",
            string ClassTime_EndTime = "",
            string Class_Closed = "0",
            string Class_Suspend = "0",
            string Class_Sex = "0"
            )
        {
            // Replaced by the converter's result below; on any failure the report page shows the error.
            MemoryStream stream = new MemoryStream();
            // Repeats Data's cookie reading and filter parsing step for step. A change to how any
            // filter is read must be made in both actions, or the spreadsheet and the on-screen
            // pages will disagree.
            try
            {
                long BranchID = 0, CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                long? Class_Department_Ref_l = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_l = long.Parse(Class_Department_Ref);
                long? Class_Term_Ref_l = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_l = long.Parse(Class_Term_Ref);
                long? Course_CourseGroup_Ref_l = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_l = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course_Ref_l = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_l = long.Parse(Class_Course_Ref);
                long? Class_ClassType_Ref_l = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_l = long.Parse(Class_ClassType_Ref);
                long? Class_Teacher_Ref_l = null;
                if (Class_Teacher_Ref != "0")
                    Class_Teacher_Ref_l = long.Parse(Class_Teacher_Ref);
                long? ClassTime_Room_Ref_l = null;
                if (ClassTime_Room_Ref != "0")
                    ClassTime_Room_Ref_l = long.Parse(ClassTime_Room_Ref);
                byte? ClassTime_Day_l = null;
                if (ClassTime_Day != "0")
                    ClassTime_Day_l = byte.Parse(ClassTime_Day);
                DateTime? Class_BeginDateFrom_dt = null;
                if (Class_BeginDateFrom != "")
                    Class_BeginDateFrom_dt = GlobalFunctions.ConvertPersianDate(Class_BeginDateFrom);
                DateTime? Class_BeginDateTo_dt = null;
                if (Class_BeginDateTo != "")
                    Class_BeginDateTo_dt = GlobalFunctions.ConvertPersianDateTime(Class_BeginDateTo, 23, 59, 59, 996);
                DateTime? Class_EndDateFrom_dt = null;
                if (Class_EndDateFrom != "")
                    Class_EndDateFrom_dt = GlobalFunctions.ConvertPersianDate(Class_EndDateFrom);
                DateTime? Class_EndDateTo_dt = null;
                if (Class_EndDateTo != "")
                    Class_EndDateTo_dt = GlobalFunctions.ConvertPersianDateTime(Class_EndDateTo, 23, 59, 59, 996);
                DateTime? Class_ExamDateFrom_dt = null;
                if (Class_ExamDateFrom != "")
                    Class_ExamDateFrom_dt = GlobalFunctions.ConvertPersianDate(Class_ExamDateFrom);
                DateTime? Class_ExamDateTo_dt = null;
                if (Class_ExamDateTo != "")
                    Class_ExamDateTo_dt = GlobalFunctions.ConvertPersianDateTime(Class_ExamDateTo, 23, 59, 59, 996);

                int? Class_CapacityFrom_int = null;
                if (Class_CapacityFrom != "")
                    Class_CapacityFrom_int = int.Parse(Class_CapacityFrom);
                int? Class_CapacityTo_int = null;
                if (Class_CapacityTo != "")
                    Class_CapacityTo_int = int.Parse(Class_CapacityTo);

                int? Class_SessionCountFrom_int = null;
                if (Class_SessionCountFrom != "")
                    Class_SessionCountFrom_int = int.Parse(Class_SessionCountFrom);
                int? Class_SessionCountTo_int = null;
                if (Class_SessionCountTo != "")
                    Class_SessionCountTo_int = int.Parse(Class_SessionCountTo);

                string ClassTime_BeginTime_s = null;
                if (ClassTime_BeginTime != "")
                    ClassTime_BeginTime_s = ClassTime_BeginTime;

                string ClassTime_EndTime_s = null;
                if (ClassTime_EndTime != "")
                    ClassTime_EndTime_s = ClassTime_EndTime;

                bool? Class_Closed_b = null;
                if (Class_Closed != "0")
                    Class_Closed_b = Class_Closed == "true";
                bool? Class_Suspend_b = null;
                if (Class_Suspend != "0")
                    Class_Suspend_b = Class_Suspend == "true";

                int? Class_Sex_int = null;
                if (Class_Sex != "0")
                    Class_Sex_int = int.Parse(Class_Sex);

                // Asks for page 1 with int.MaxValue as the page size, so one page can hold every
                // matching row. This variant returns a DataTable instead of typed Classes objects,
                // which the column work below needs.
                DataTable dt = Classes.SelectAllClassesReportDT(1, int.MaxValue, CompanyID, BranchID,
                                                Class_Department_Ref_l,
                                                Class_Term_Ref_l,
                                                Class_ClassType_Ref_l,
                                                Class_Course_Ref_l,
                                                Class_CapacityFrom: Class_CapacityFrom_int,
                                                Class_CapacityTo: Class_CapacityTo_int,
                                                Class_SessionCountFrom: Class_SessionCountFrom_int,
                                                Class_SessionCountTo: Class_SessionCountTo_int,
                                                Class_BeginDateFrom: Class_BeginDateFrom_dt,
                                                Class_BeginDateTo: Class_BeginDateTo_dt,
                                                Class_EndDateFrom: Class_EndDateFrom_dt,
                                                Class_EndDateTo: Class_EndDateTo_dt,
                                                Class_ExamDateFrom: Class_ExamDateFrom_dt,
                                                Class_ExamDateTo: Class_ExamDateTo_dt,
                                                CourseGroup_ID: Course_CourseGroup_Ref_l,
                                                Teacher_ID: Class_Teacher_Ref_l,
                                                ClassTime_Room_Ref: ClassTime_Room_Ref_l,
                                                ClassTime_Day: ClassTime_Day_l,
                                                ClassTime_BeginTime: ClassTime_BeginTime_s,
                                                ClassTime_EndTime: ClassTime_EndTime_s,
                                                Class_Closed: Class_Closed_b,
                                                Class_Suspend: Class_Suspend_b,
                                                Class_Sex: Class_Sex_int
                                                );
                dt.TableName = "Classes";

                // Adds display columns beside the raw ones. DataColumnCollection.Add(name) creates
                // string columns, so these hold the formatted Persian dates and the sex label as
                // text.
                dt.Columns.Add("Sex");
                dt.Columns.Add("BeginDate");
                dt.Columns.Add("MidTermDate");
                dt.Columns.Add("EndDate");
                dt.Columns.Add("ExamDate");

                // Fills the added columns row by row. A raw date that is DBNull leaves its display
                // column DBNull, so that cell stays empty.
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["Class_BeginDate"] != DBNull.Value)
                        dr["BeginDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Class_BeginDate"]));

                    if (dr["Class_MidTermDate"] != DBNull.Value)
                        dr["MidTermDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Class_MidTermDate"]));

                    if (dr["Class_EndDate"] != DBNull.Value)
                        dr["EndDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Class_EndDate"]));

                    if (dr["Class_ExamDate"] != DBNull.Value)
                        dr["ExamDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Class_ExamDate"]));

                    // Unlike the dates, the sex label is set for every row, with the raw value,
                    // DBNull included, passed straight to GetClassSex.
                    dr["Sex"] = GlobalFunctions.GetClassSex(dr["Class_Sex"]);

                    // Removes any run of trailing spaces and hyphens from the joined session text,
                    // so "Sat 10:00 - Mon 12:00 - " becomes "Sat 10:00 - Mon 12:00". A DBNull
                    // value becomes the empty string here.
                    dr["Class_Times"] = dr["Class_Times"].ToString().TrimEnd(' ', '-');
                }

                // Maps column names in dt to the header text handed to the converter, kept in
                // insertion order. The raw date and sex columns are not listed, while their
                // display copies are. A key must match a column name in dt exactly.
                NameValueCollection nameValue = new NameValueCollection();
                nameValue.Add("Class_ID", "کد");
                nameValue.Add("Class_Title", "نام");
                nameValue.Add("Class_Property", "شناسه");
                nameValue.Add("Course_Name", "دوره");
                nameValue.Add("ClassType_Name", "نوع");
                nameValue.Add("BeginDate", "آغاز");
                nameValue.Add("MidTermDate", "میان ترم");
                nameValue.Add("EndDate", "پایان");
                nameValue.Add("ExamDate", "آزمون");
                nameValue.Add("Sex", "جنسیت");
                nameValue.Add("Class_Capacity", "گنجایش");
                nameValue.Add("RegisteredStudentsCount", "ثبت نامی");
                nameValue.Add("Class_SessionCount", "تعداد جلسه");
                nameValue.Add("Class_Duration", "ساعت");
                nameValue.Add("Class_Salary", "شهریه");
                nameValue.Add("Class_SessionSalary", "شهریه جلسه");
                nameValue.Add("Teacher_FName", "نام استاد");
                nameValue.Add("Teacher_LName", "نام خانوادگی استاد");
                nameValue.Add("Class_Description", "توضیحات");
                nameValue.Add("Class_Times", "جلسات");

                // This replaces the empty stream created above. If the conversion throws, the report page
                // shows the error.
                stream = DataTableToExcel.Convert(dt, nameValue);

            }
            catch (Exception ex)
            {
                // Keeps only the exception message, for the report page to show after the
                // redirect.
                TempData["Error"] = ex.Message;
                // Request.Url.Query includes its leading "?", so appending it to the Index URL
                // carries the user's filters back. For example, "?Class_Term_Ref=5" arrives at
                // Index unchanged.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Always served with the ms-excel MIME type and the name Classes.xlsx.
            return File(stream, "application/ms-excel", "Classes.xlsx");
        }
    }
}
