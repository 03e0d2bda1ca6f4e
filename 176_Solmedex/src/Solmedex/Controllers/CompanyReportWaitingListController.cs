/*
 * Builds a waiting-list report limited to the signed-in company, both as a paged partial view and
 * as a full Excel download. Each action reads the company id from the encrypted "Solmedex" cookie
 * and turns the string filters into nullable values, where "0" or "" means "no filter". It then
 * hands the same filter set to the WaitingList queries. Data first asks for a row count to clamp
 * the page number and then fetches one page. Excel fetches every row and converts the table to a
 * spreadsheet. Failures are reported through TempData["Error"] rather than thrown.
 */
using ClosedXML.Excel;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Text;
using System.Data;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Only the Company role can reach the actions. Data and Excel repeat the same cookie and
    /// filter parsing, so a change to one filter's meaning has to be made in both.
    /// </summary>
    public class CompanyReportWaitingListController : Controller
    {
        //تعداد ردیف در هر صفحه
        int pageSize = 10;
        /// <summary>
        /// Returns one page of the filtered report as a partial view. It runs the count query first
        /// so the requested PageIndex can be clamped before the page query runs. A parse or query
        /// failure still returns the partial view, with an empty list, and puts the message in
        /// TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string WaitingList_Branch_Ref = "0", string Class_Department_Ref = "0", string WaitingList_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0", string WaitingList_Course_Ref = "0", string WaitingList_ClassType_Ref = "0",
            string WaitingList_Student_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0",
            string WaitingList_Referral = "", string CustomerBranchRel_MarketingType_Ref = "0", string WaitingList_RegDateFrom = "", string WaitingList_RegDateTo = "",
            string WaitingList_DateFrom = "", string WaitingList_DateTo = "", string WaitingList_Registered = "0")
        {
            // Starts as an empty list so the partial view always gets a non-null model, even when
            // an exception skips the page query.
            List<WaitingList> x = new List<WaitingList>();
            // The raw filter strings go back to the view as they arrived. They are set before the
            // try block, so they are present even when a value later fails to parse.
            ViewBag.WaitingList_Branch_Ref = WaitingList_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.WaitingList_Term_Ref = WaitingList_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.WaitingList_Course_Ref = WaitingList_Course_Ref;
            ViewBag.WaitingList_ClassType_Ref = WaitingList_ClassType_Ref;
            ViewBag.WaitingList_Student_Ref = WaitingList_Student_Ref;
            ViewBag.CustomerBranchRel_Reagent_Ref = CustomerBranchRel_Reagent_Ref;
            ViewBag.CustomerBranchRel_Visitor_Ref = CustomerBranchRel_Visitor_Ref;
            ViewBag.WaitingList_Referral = WaitingList_Referral;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.WaitingList_RegDateFrom = WaitingList_RegDateFrom;
            ViewBag.WaitingList_RegDateTo = WaitingList_RegDateTo;
            ViewBag.WaitingList_DateFrom = WaitingList_DateFrom;
            ViewBag.WaitingList_DateTo = WaitingList_DateTo;
            ViewBag.WaitingList_Registered = WaitingList_Registered;
            // On failure these zeros stay in place, and the view sees zero pages and page zero
            // instead of values left over from a partial run.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Without the cookie, or with an empty CompanyID entry, the id stays 0 and that
                // value is still passed to the queries. A non-numeric entry makes long.Parse
                // throw, which lands in the catch below.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                // Each id filter follows the same pattern: the sentinel "0" becomes null, meaning
                // the filter is not applied, and any other text goes through long.Parse. For
                // example, "12" becomes 12. An empty string does not match the sentinel, so it
                // reaches long.Parse and throws.
                long? WaitingList_Branch_ID = null;
                if (WaitingList_Branch_Ref != "0")
                {
                    WaitingList_Branch_ID = long.Parse(WaitingList_Branch_Ref);
                }
                long? Class_Department_ID = null;
                if (Class_Department_Ref != "0")
                {
                    Class_Department_ID = long.Parse(Class_Department_Ref);
                }
                long? WaitingList_Term_Ref_ID = null;
                if (WaitingList_Term_Ref != "0")
                {
                    WaitingList_Term_Ref_ID = long.Parse(WaitingList_Term_Ref);
                }
                long? Course_CourseGroup_ID = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_ID = long.Parse(Course_CourseGroup_Ref);
                }
                long? WaitingList_Course_ID = null;
                if (WaitingList_Course_Ref != "0")
                {
                    WaitingList_Course_ID = long.Parse(WaitingList_Course_Ref);
                }
                long? WaitingList_ClassType_ID = null;
                if (WaitingList_ClassType_Ref != "0")
                {
                    WaitingList_ClassType_ID = long.Parse(WaitingList_ClassType_Ref);
                }
                long? WaitingList_Student_ID = null;
                if (WaitingList_Student_Ref != "0")
                {
                    WaitingList_Student_ID = long.Parse(WaitingList_Student_Ref);
                }
                long? CustomerBranchRel_Reagent_ID = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                {
                    CustomerBranchRel_Reagent_ID = long.Parse(CustomerBranchRel_Reagent_Ref);
                }
                long? CustomerBranchRel_Visitor_ID = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                {
                    CustomerBranchRel_Visitor_ID = long.Parse(CustomerBranchRel_Visitor_Ref);
                }
                // Referral uses the empty string as its "no filter" sentinel instead of "0", so
                // "0" here is a real value. Because it is parsed as a byte, anything outside 0–255
                // throws an OverflowException and ends up in the catch.
                byte? WaitingList_Referral_ID = null;
                if (WaitingList_Referral != "")
                {
                    WaitingList_Referral_ID = byte.Parse(WaitingList_Referral);
                }
                long? CustomerBranchRel_MarketingType_ID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    CustomerBranchRel_MarketingType_ID = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                // The from-dates go through the date-only converter, while the matching to-dates
                // use the date-time converter.
                DateTime? WaitingList_RegDateFrom_Date = null;
                if (WaitingList_RegDateFrom != "")
                {
                    WaitingList_RegDateFrom_Date = GlobalFunctions.ConvertPersianDate(WaitingList_RegDateFrom);
                }
                // The upper bound is converted with 23, 59, 59, 996 as extra arguments, so the end
                // of the range sits late in the chosen day rather than at its start. A "to" date
                // then still matches that day's records.
                DateTime? WaitingList_RegDateTo_Date = null;
                if (WaitingList_RegDateTo != "")
                {
                    WaitingList_RegDateTo_Date = GlobalFunctions.ConvertPersianDateTime(WaitingList_RegDateTo, 23, 59, 59, 996);
                }
                DateTime? WaitingList_Date_Date_From = null;
                if (WaitingList_DateFrom != "")
                {
                    WaitingList_Date_Date_From = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                }
                DateTime? WaitingList_Date_Date_To = null;
                if (WaitingList_DateTo != "")
                {
                    WaitingList_Date_Date_To = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                }
                // "0" leaves the filter unset. Exactly "true" filters on true, and every other
                // string, such as "false" or "yes", filters on false.
                bool? WaitingList_Registered_Boolean = null;
                if (WaitingList_Registered != "0")
                {
                    WaitingList_Registered_Boolean = WaitingList_Registered == "true";
                }
                int pageIndex = PageIndex;
                // The count query takes the same filter arguments as the page query, in the same
                // order. The page count it produces must describe the same rows, so both calls
                // must be changed together.
                int pageCount = GlobalFunctions.GetPageCount(WaitingList.SelectAllWaitingListReportCount(CompanyID, WaitingList_Branch_ID,
                    Class_Department_ID, WaitingList_Term_Ref_ID, Course_CourseGroup_ID, WaitingList_Course_ID,
                    WaitingList_ClassType_ID, WaitingList_Student_ID, CustomerBranchRel_Reagent_ID, CustomerBranchRel_Visitor_ID,
                    WaitingList_Referral_ID, CustomerBranchRel_MarketingType_ID, WaitingList_RegDateFrom_Date, WaitingList_RegDateTo_Date,
                    WaitingList_Date_Date_From, WaitingList_Date_Date_To, WaitingList_Registered_Boolean), pageSize);

                //تنظیم شماره صفحه
                if (pageIndex > pageCount) pageIndex = pageCount;
                // Clamping down runs before clamping up. With pageCount 3, a request for page 7
                // becomes 3. When nothing matches and pageCount is 0, the first step gives 0 and
                // this step raises it to 1, so the page query never gets a page index below 1.
                if (pageIndex < 1) pageIndex = 1;

                // This call uses the clamped pageIndex and the shared pageSize of 10, so each call
                // returns at most one page of rows.
                x = WaitingList.SelectAllWaitingListReport(pageIndex, pageSize, CompanyID, WaitingList_Branch_ID,
                    Class_Department_ID, WaitingList_Term_Ref_ID, Course_CourseGroup_ID, WaitingList_Course_ID,
                    WaitingList_ClassType_ID, WaitingList_Student_ID, CustomerBranchRel_Reagent_ID, CustomerBranchRel_Visitor_ID,
                    WaitingList_Referral_ID, CustomerBranchRel_MarketingType_ID, WaitingList_RegDateFrom_Date, WaitingList_RegDateTo_Date,
                    WaitingList_Date_Date_From, WaitingList_Date_Date_To, WaitingList_Registered_Boolean);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                // Only the message is kept. The exception is not rethrown, so the caller still
                // gets a normal partial view with whatever model and ViewBag values were set
                // before the failure.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyReport/WaitingList/Data.cshtml", x);
        }
        /// <summary>
        /// Renders the report shell page and only carries the requested page number to it. All
        /// filtering and data loading happen in Data and Excel.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/CompanyReport/WaitingList/Index.cshtml");
        }
        /// <summary>
        /// Builds an .xlsx file of every matching row, with no paging. The parameters mirror
        /// Data's, except that the department filter is read from WaitingList_Department_Ref rather
        /// than Class_Department_Ref. A caller must therefore send that name for the filter to
        /// apply here.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string WaitingList_Branch_Ref = "0", string WaitingList_Department_Ref = "0", string WaitingList_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0", string WaitingList_Course_Ref = "0", string WaitingList_ClassType_Ref = "0",
            string WaitingList_Student_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0",
            string WaitingList_Referral = "", string CustomerBranchRel_MarketingType_Ref = "0", string WaitingList_RegDateFrom = "", string WaitingList_RegDateTo = "",
            string WaitingList_DateFrom = "", string WaitingList_DateTo = "", string WaitingList_Registered = "0")
        {
            // If anything below fails, the report page shows the error instead of a download.
            MemoryStream ms = new MemoryStream();
            try
            {
                // This company id and the filter parsing below follow exactly the rules described
                // for Data, including the "0" and "" sentinels and the exceptions on bad input.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                long? WaitingList_Branch_ID = null;
                if (WaitingList_Branch_Ref != "0")
                {
                    WaitingList_Branch_ID = long.Parse(WaitingList_Branch_Ref);
                }
                long? Class_Department_ID = null;
                if (WaitingList_Department_Ref != "0")
                {
                    Class_Department_ID = long.Parse(WaitingList_Department_Ref);
                }
                long? WaitingList_Term_Ref_ID = null;
                if (WaitingList_Term_Ref != "0")
                {
                    WaitingList_Term_Ref_ID = long.Parse(WaitingList_Term_Ref);
                }
                long? Course_CourseGroup_ID = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_ID = long.Parse(Course_CourseGroup_Ref);
                }
                long? WaitingList_Course_ID = null;
                if (WaitingList_Course_Ref != "0")
                {
                    WaitingList_Course_ID = long.Parse(WaitingList_Course_Ref);
                }
                long? WaitingList_ClassType_ID = null;
                if (WaitingList_ClassType_Ref != "0")
                {
                    WaitingList_ClassType_ID = long.Parse(WaitingList_ClassType_Ref);
                }
                long? WaitingList_Student_ID = null;
                if (WaitingList_Student_Ref != "0")
                {
                    WaitingList_Student_ID = long.Parse(WaitingList_Student_Ref);
                }
                long? CustomerBranchRel_Reagent_ID = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                {
                    CustomerBranchRel_Reagent_ID = long.Parse(CustomerBranchRel_Reagent_Ref);
                }
                long? CustomerBranchRel_Visitor_ID = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                {
                    CustomerBranchRel_Visitor_ID = long.Parse(CustomerBranchRel_Visitor_Ref);
                }
                byte? WaitingList_Referral_ID = null;
                if (WaitingList_Referral != "")
                {
                    WaitingList_Referral_ID = byte.Parse(WaitingList_Referral);
                }
                long? CustomerBranchRel_MarketingType_ID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    CustomerBranchRel_MarketingType_ID = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                DateTime? WaitingList_RegDateFrom_Date = null;
                if (WaitingList_RegDateFrom != "")
                {
                    WaitingList_RegDateFrom_Date = GlobalFunctions.ConvertPersianDate(WaitingList_RegDateFrom);
                }
                DateTime? WaitingList_RegDateTo_Date = null;
                if (WaitingList_RegDateTo != "")
                {
                    WaitingList_RegDateTo_Date = GlobalFunctions.ConvertPersianDateTime(WaitingList_RegDateTo, 23, 59, 59, 996);
                }
                DateTime? WaitingList_Date_Date_From = null;
                if (WaitingList_DateFrom != "")
                {
                    WaitingList_Date_Date_From = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                }
                DateTime? WaitingList_Date_Date_To = null;
                if (WaitingList_DateTo != "")
                {
                    WaitingList_Date_Date_To = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                }
                bool? WaitingList_Registered_Boolean = null;
                if (WaitingList_Registered != "0")
                {
                    WaitingList_Registered_Boolean = WaitingList_Registered == "true";
                }

                // Asks for page 1 with int.MaxValue as the page size, so one page holds every
                // matching row, and gets the result as a DataTable rather than a list. The table
                // name set next is the name given to the table passed to the Excel converter.
                var dt = WaitingList.SelectAllWaitingListReportDT(1, int.MaxValue, CompanyID, WaitingList_Branch_ID, Class_Department_ID,
                    WaitingList_Term_Ref_ID, Course_CourseGroup_ID, WaitingList_Course_ID, WaitingList_ClassType_ID, WaitingList_Student_ID, CustomerBranchRel_Reagent_ID, CustomerBranchRel_Visitor_ID,
                    WaitingList_Referral_ID, CustomerBranchRel_MarketingType_ID, WaitingList_RegDateFrom_Date, WaitingList_RegDateTo_Date, WaitingList_Date_Date_From, WaitingList_Date_Date_To, WaitingList_Registered_Boolean);
                dt.TableName = "WaitingList";

                // Adds a string column holding the Persian-calendar text of WaitingList_Date. Rows
                // with a null date are skipped, so their "Date" cell stays empty instead of making
                // Convert.ToDateTime fail.
                dt.Columns.Add("Date", typeof(string));
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["WaitingList_Date"] != System.DBNull.Value)
                    {
                        dr["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["WaitingList_Date"]));
                    }
                }

                //تبدیل به NameValueCollection
                System.Collections.Specialized.NameValueCollection columnMappings = new System.Collections.Specialized.NameValueCollection();
                // Each entry pairs a DataTable column name with a Persian header for the sheet.
                // The derived "Date" column is listed, and the raw WaitingList_Date column is not.
                columnMappings.Add("Branch_Name", "شعبه");
                columnMappings.Add("Customer_FName", "نام");
                columnMappings.Add("Customer_LName", "نام خانوادگی");
                columnMappings.Add("Customer_NCode", "کد ملی");
                columnMappings.Add("Course_Name", "دوره");
                columnMappings.Add("Date", "تاریخ");
                columnMappings.Add("WaitingList_Salary", "شهریه");
                columnMappings.Add("WaitingList_Discount", "تخفیف");
                columnMappings.Add("WaitingList_Stuff", "اقلام");
                columnMappings.Add("WaitingList_FinalSalary", "قابل پرداخت");
                columnMappings.Add("WaitingList_Remain", "مانده");
                columnMappings.Add("Term_Name", "ترم");
                columnMappings.Add("WaitingList_Description", "شرح");
                // The stream created above is replaced by the one DataTableToExcel builds from the
                // table and the mappings.
                ms = DataTableToExcel.Convert(dt, columnMappings);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The current query string is appended to the Index URL so the report page reopens
                // with the same parameters. The error message survives the redirect because
                // TempData is kept for the next request.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream is returned with the "application/ms-excel" content type and the download
            // name WaitingList.xlsx.
            return File(ms, "application/ms-excel", "WaitingList.xlsx");
        }
    }
}
