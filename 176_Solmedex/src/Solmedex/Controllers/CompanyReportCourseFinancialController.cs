/*
 * Serves a company's course financial report as a paged partial view and as a spreadsheet
 * download, with a plain Index action that returns the page shell. Data and Excel each read the
 * company ID from the encrypted cookie, turn the string filters into nullable IDs and dates, and
 * pass them to CourseFinancial queries. Data first counts the matching rows to get a page count,
 * clamps the requested page, and then fetches that page. Excel fetches every row into a DataTable
 * and converts it with a column-to-header map.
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
    /// Both the paged view and the spreadsheet apply one filter set, with the company taken from
    /// the Solmedex cookie. Each reference filter uses "0" to mean no filter and each date uses an
    /// empty string, so both actions must parse them the same way.
    /// </summary>
    public class CompanyReportCourseFinancialController : Controller
    {
        /// <summary>
        /// Rows per page for Data; Excel does not use it and fetches all rows.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "")
        {
            // Starts empty, so if anything in the try throws, the partial view still receives an
            // empty list.
            List<CourseFinancial> Items = new List<CourseFinancial>();
            // The raw filter strings go into ViewBag before any parsing, so they are set even when
            // parsing later fails.
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_RegDateFrom = Registration_RegDateFrom;
            ViewBag.Registration_RegDateTo = Registration_RegDateTo;
            // Zero for both values is what the view receives when the try block fails before the
            // real values are assigned.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the cookie is absent or its CompanyID entry is empty; a non-numeric
                // entry makes long.Parse throw, and the request ends in the catch.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var encodedValue = Request.Cookies["Solmedex"];
                    var decodedValue = CookieSecurityProvider.Decrypt(encodedValue);
                    if (!string.IsNullOrEmpty(decodedValue["CompanyID"])) CompanyID = long.Parse(decodedValue["CompanyID"]);
                }

                long? Class_Branch_RefID = null;
                // A value other than "0" must be numeric; an empty string or text throws here and
                // the request yields no rows, only an error message.
                if (Class_Branch_Ref != "0") Class_Branch_RefID = long.Parse(Class_Branch_Ref);

                long? Class_Department_RefID = null;
                if (Class_Department_Ref != "0") Class_Department_RefID = long.Parse(Class_Department_Ref);

                long? Class_Term_RefID = null;
                if (Class_Term_Ref != "0") Class_Term_RefID = long.Parse(Class_Term_Ref);

                long? Course_CourseGroup_RefID = null;
                if (Course_CourseGroup_Ref != "0") Course_CourseGroup_RefID = long.Parse(Course_CourseGroup_Ref);

                long? Class_Course_RefID = null;
                if (Class_Course_Ref != "0") Class_Course_RefID = long.Parse(Class_Course_Ref);

                long? Class_ClassType_RefID = null;
                if (Class_ClassType_Ref != "0") Class_ClassType_RefID = long.Parse(Class_ClassType_Ref);

                DateTime? Registration_RegDateFrom_DateTime = null;
                // Only the From date goes through ConvertPersianDate with no time arguments.
                if (Registration_RegDateFrom != "") Registration_RegDateFrom_DateTime = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? Registration_RegDateTo_DateTime = null;
                // The To date is set to the last moment of its day, so registrations made during
                // that day still fall inside the range.
                if (Registration_RegDateTo != "") Registration_RegDateTo_DateTime = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                // The count uses the same filters as the page query, so the page count matches the
                // rows that can be fetched.
                int PluginTotal = CourseFinancial.SelectAllCourseFinancialReportCount(CompanyID, Class_Branch_RefID, Class_Department_RefID, Class_Term_RefID, Course_CourseGroup_RefID, Class_Course_RefID, Class_ClassType_RefID, Registration_RegDateFrom_DateTime, Registration_RegDateTo_DateTime);
                int PageCount = GlobalFunctions.GetPageCount(PluginTotal, pageSize);

                int CurrentPageIndex = PageIndex;
                // The order of these two checks matters: with PageCount 0, a request for page 5 is
                // first lowered to 0 and then raised to 1, which leaves a valid index. With
                // PageCount 3, page 7 becomes 3.
                if (CurrentPageIndex > PageCount) CurrentPageIndex = PageCount;
                if (CurrentPageIndex <= 0) CurrentPageIndex = 1;

                Items = CourseFinancial.SelectAllCourseFinancialReport(CurrentPageIndex, pageSize, CompanyID, Class_Branch_RefID, Class_Department_RefID, Class_Term_RefID, Course_CourseGroup_RefID, Class_Course_RefID, Class_ClassType_RefID, Registration_RegDateFrom_DateTime, Registration_RegDateTo_DateTime);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = CurrentPageIndex;
            }
            catch (Exception ex)
            {
                // Only the message is kept, and Items stays empty.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyReport/CourseFinancial/Data.cshtml", Items);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Returns the shell view without querying; the filtered rows come from Data.
            return View("~/Views/CompanyReport/CourseFinancial/Index.cshtml");
        }
        
        [Authorize(Roles = "Company")]
        public FileResult Excel(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "")
        {
            // Set on both paths, so File always gets a stream.
            Stream theStream;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var encodedValue = Request.Cookies["Solmedex"];
                    var decodedValue = CookieSecurityProvider.Decrypt(encodedValue);
                    if (!string.IsNullOrEmpty(decodedValue["CompanyID"])) CompanyID = long.Parse(decodedValue["CompanyID"]);
                }

                long? Class_Branch_RefID = null;
                if (Class_Branch_Ref != "0") Class_Branch_RefID = long.Parse(Class_Branch_Ref);

                long? Class_Department_RefID = null;
                if (Class_Department_Ref != "0") Class_Department_RefID = long.Parse(Class_Department_Ref);

                long? Class_Term_RefID = null;
                if (Class_Term_Ref != "0") Class_Term_RefID = long.Parse(Class_Term_Ref);

                long? Course_CourseGroup_RefID = null;
                if (Course_CourseGroup_Ref != "0") Course_CourseGroup_RefID = long.Parse(Course_CourseGroup_Ref);

                long? Class_Course_RefID = null;
                if (Class_Course_Ref != "0") Class_Course_RefID = long.Parse(Class_Course_Ref);

                long? Class_ClassType_RefID = null;
                if (Class_ClassType_Ref != "0") Class_ClassType_RefID = long.Parse(Class_ClassType_Ref);

                DateTime? Registration_RegDateFrom_DateTime = null;
                if (Registration_RegDateFrom != "") Registration_RegDateFrom_DateTime = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? Registration_RegDateTo_DateTime = null;
                if (Registration_RegDateTo != "") Registration_RegDateTo_DateTime = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                // Page 1 with a page size of int.MaxValue puts every matching row on one page, and
                // the result comes back as a DataTable, not a list.
                DataTable dt = CourseFinancial.SelectAllCourseFinancialReportDT(1, int.MaxValue, CompanyID, Class_Branch_RefID, Class_Department_RefID, Class_Term_RefID, Course_CourseGroup_RefID, Class_Course_RefID, Class_ClassType_RefID, Registration_RegDateFrom_DateTime, Registration_RegDateTo_DateTime);
                dt.TableName = "Course";

                // Maps each result column name to the header text shown in the spreadsheet.
                NameValueCollection columnsMap = new NameValueCollection();

                columnsMap.Add("Course_Name", "دوره");
                columnsMap.Add("Student_Count", "ثبت نامی");
                columnsMap.Add("Registration_Salary", "شهریه");

                columnsMap.Add("Tax", "مالیات ارزش افزوده");
                columnsMap.Add("ForceTax", "مالیات تکلیفی");

                columnsMap.Add("Registration_Stuff", "اقلام آموزشی");
                columnsMap.Add("Registration_Discount", "تخفیف");
                columnsMap.Add("Registration_FinalSalary", "قابل پرداخت");
                columnsMap.Add("Registration_Paid", "دریافتی");
                columnsMap.Add("Registration_Remain", "مانده");
                columnsMap.Add("Registration_Return", "پرداختی");

                columnsMap.Add("Canceled_Count", "انصرافی");
                columnsMap.Add("Debtor_Count", "بدهکاران");

                theStream = DataTableToExcel.Convert(dt, columnsMap);
            }
            catch
            {
                // On any failure the user still downloads Course.xlsx, but it is an empty stream,
                // and unlike Data no error message is recorded.
                theStream = new MemoryStream();
            }
            // The file name is fixed, so every export downloads under the same name whatever
            // filters were used.
            return File(theStream, "application/ms-excel", "Course.xlsx");
        }
    }
}
