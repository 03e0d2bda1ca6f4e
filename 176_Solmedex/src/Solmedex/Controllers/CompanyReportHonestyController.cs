/*
 * Serves a company's honesty-document report in two forms: a paged partial-view listing and a full
 * Excel download, behind a simple Index page. Both Data and Excel read the company id from the
 * decrypted "Solmedex" cookie and turn each string filter into a nullable value, where null means
 * the filter is not applied. Both then pass the same filter set to HonestyReport queries. Data
 * counts the matches first so it can clamp the requested page before fetching a page of rows.
 * Excel fetches every matching row into a DataTable, adds display columns, and hands the table
 * with column captions to DataTableToExcel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.ServiceModel;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Net.Mail;
using Stimulsoft.Report;

using Solmedex.Models;
using QuameTia;
using ZarinPal;
using RaltaNia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action is limited to users in the Company role, and every query is scoped by the
    /// CompanyID value from the cookie, so one company's filters never reach past its own records.
    /// </summary>
    public class CompanyReportHonestyController : Controller
    {
        // GET: /CompanyReportHonesty/

        private int pageSize = 10;

        /// <summary>
        /// Returns one page of the report. Filter values come in as strings so that the partial
        /// view can get them back unchanged through ViewBag. Id filters use "0" for "not set" and
        /// the other filters use an empty string. The page size is the pageSize field, 10 rows,
        /// which is used both to work out the page count and to fetch the page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Branch_Ref = "0",
            string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0",
            string Registration_Class_Ref = "0", string Registration_Student_Ref = "0",
            string HonestyDoc_DateFrom = "", string HonestyDoc_DateTo = "",
            string HonestyDoc_PriceFrom = "", string HonestyDoc_PriceTo = "",
            string HonestyDoc_ReturnDateFrom = "", string HonestyDoc_ReturnDateTo = "",
            string HonestyDoc_Status = "", string Registration_HasHonestyDoc = "")
        {
            // Starts empty, so if any step below throws, the partial view still gets a list, just
            // with no rows.
            List<HonestyReport> HonestyReports = new List<HonestyReport>();
            // Each raw filter string is echoed into ViewBag before any parsing. That way the view
            // can redisplay exactly what was submitted even when parsing later fails.
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;

            ViewBag.HonestyDoc_DateFrom = HonestyDoc_DateFrom;
            ViewBag.HonestyDoc_DateTo = HonestyDoc_DateTo;
            ViewBag.HonestyDoc_PriceFrom = HonestyDoc_PriceFrom;
            ViewBag.HonestyDoc_PriceTo = HonestyDoc_PriceTo;
            ViewBag.HonestyDoc_ReturnDateFrom = HonestyDoc_ReturnDateFrom;
            ViewBag.HonestyDoc_ReturnDateTo = HonestyDoc_ReturnDateTo;

            ViewBag.HonestyDoc_Status = HonestyDoc_Status;
            ViewBag.Registration_HasHonestyDoc = Registration_HasHonestyDoc;

            // These zero values stand until a query succeeds. After a failure the view sees a page
            // count and page index of 0 next to the error in TempData.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // Stays 0 when the cookie is missing or has no CompanyID. That 0 is then passed to
                // the queries as the company id.
                long Company_Ref = 0;

                // The cookie is decrypted before it is read. If CompanyID holds text that is not a
                // number, long.Parse throws and the catch below records the message.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Company_Ref = long.Parse(cookie["CompanyID"]);
                    }
                }

                // Each _F local carries a parsed filter. It stays null unless its input differs
                // from the "not set" marker, and null is passed through to mean no restriction.
                long? Class_Branch_Ref_F = null;
                long? Class_Department_Ref_F = null;
                long? Class_Term_Ref_F = null;
                long? Course_CourseGroup_Ref_F = null;
                long? Class_Course_Ref_F = null;

                long? Registration_Class_Ref_F = null;
                long? Registration_Student_Ref_F = null;

                DateTime? HonestyDoc_DateFrom_F = null;
                DateTime? HonestyDoc_DateTo_F = null;
                decimal? HonestyDoc_PriceFrom_F = null;
                decimal? HonestyDoc_PriceTo_F = null;
                DateTime? HonestyDoc_ReturnDateFrom_F = null;
                DateTime? HonestyDoc_ReturnDateTo_F = null;
                byte? HonestyDoc_Status_F = null;

                bool? Registration_HasHonestyDoc_F = null;

                // A value other than "0" must parse as a long, so "abc" would end the request in
                // the catch block with a FormatException message.
                if (Class_Branch_Ref != "0")
                {
                    Class_Branch_Ref_F = long.Parse(Class_Branch_Ref);
                }

                if (Class_Department_Ref != "0")
                {
                    Class_Department_Ref_F = long.Parse(Class_Department_Ref);
                }

                if (Class_Term_Ref != "0")
                {
                    Class_Term_Ref_F = long.Parse(Class_Term_Ref);
                }

                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_Ref_F = long.Parse(Course_CourseGroup_Ref);
                }

                if (Class_Course_Ref != "0")
                {
                    Class_Course_Ref_F = long.Parse(Class_Course_Ref);
                }

                if (Registration_Class_Ref != "0")
                {
                    Registration_Class_Ref_F = long.Parse(Registration_Class_Ref);
                }

                if (Registration_Student_Ref != "0")
                {
                    Registration_Student_Ref_F = long.Parse(Registration_Student_Ref);
                }

                // The date filters arrive as Persian-calendar strings and are converted with
                // GlobalFunctions before being used as DateTime bounds.
                if (HonestyDoc_DateFrom != "")
                {
                    HonestyDoc_DateFrom_F = GlobalFunctions.ConvertPersianDate(HonestyDoc_DateFrom);
                }

                if (HonestyDoc_DateTo != "")
                {
                    // The upper date bound is built with a time of 23:59:59.996 rather than
                    // midnight. A document dated later on that last day therefore still falls
                    // inside the range.
                    HonestyDoc_DateTo_F = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_DateTo, 23, 59, 59, 996);
                }

                if (HonestyDoc_PriceFrom != "")
                {
                    HonestyDoc_PriceFrom_F = decimal.Parse(HonestyDoc_PriceFrom);
                }

                if (HonestyDoc_PriceTo != "")
                {
                    HonestyDoc_PriceTo_F = decimal.Parse(HonestyDoc_PriceTo);
                }

                if (HonestyDoc_ReturnDateFrom != "")
                {
                    HonestyDoc_ReturnDateFrom_F = GlobalFunctions.ConvertPersianDate(HonestyDoc_ReturnDateFrom);
                }

                if (HonestyDoc_ReturnDateTo != "")
                {
                    HonestyDoc_ReturnDateTo_F = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_ReturnDateTo, 23, 59, 59, 996);
                }

                // The status filter must fit in a byte (0 to 255). A larger number or non-numeric
                // text throws and is caught below.
                if (HonestyDoc_Status != "")
                {
                    HonestyDoc_Status_F = byte.Parse(HonestyDoc_Status);
                }

                if (Registration_HasHonestyDoc != "")
                {
                    // Only the exact text "True" gives true. Any other non-empty text, such as
                    // "true" or "False", gives false, and only an empty string leaves the filter
                    // unset.
                    Registration_HasHonestyDoc_F = Registration_HasHonestyDoc == "True";
                }

                int PageIndexT = PageIndex;
                // The total count of matching rows comes first, with the same filters as the page
                // fetch. GetPageCount turns it into a number of pages of pageSize rows, so the
                // requested page can be checked before rows are read.
                int PageCount = GlobalFunctions.GetPageCount(HonestyReport.SelectAllHonestyReportCount(Company_Ref,
                                        Class_Branch_Ref_F, Class_Department_Ref_F, Class_Term_Ref_F, Class_Course_Ref_F, Course_CourseGroup_Ref_F,
                                        Registration_Class_Ref_F, Registration_Student_Ref_F,
                                        HonestyDoc_DateFrom_F, HonestyDoc_DateTo_F,
                                        HonestyDoc_PriceFrom_F, HonestyDoc_PriceTo_F,
                                        HonestyDoc_ReturnDateFrom_F, HonestyDoc_ReturnDateTo_F,
                                        HonestyDoc_Status_F,
                                        Registration_HasHonestyDoc_F), pageSize);

                // A request past the end is pulled back to the last page. For example, asking for
                // page 7 when there are 3 pages loads page 3.
                if (PageIndexT > PageCount)
                {
                    PageIndexT = PageCount;
                }

                // This runs after the clamp above. When the page count is 0, the first clamp gives
                // 0 and this raises it to 1, and a PageIndex of 0 or below from the query string
                // also becomes 1.
                if (PageIndexT <= 0)
                {
                    PageIndexT = 1;
                }

                // Fetches only the clamped page. It passes exactly the same filter arguments as
                // the count call, so the page and the page count describe the same result set.
                HonestyReports = HonestyReport.SelectAllHonestyReport(PageIndexT, pageSize,
                                        Company_Ref,
                                        Class_Branch_Ref_F, Class_Department_Ref_F, Class_Term_Ref_F, Class_Course_Ref_F, Course_CourseGroup_Ref_F,
                                        Registration_Class_Ref_F, Registration_Student_Ref_F,
                                        HonestyDoc_DateFrom_F, HonestyDoc_DateTo_F,
                                        HonestyDoc_PriceFrom_F, HonestyDoc_PriceTo_F,
                                        HonestyDoc_ReturnDateFrom_F, HonestyDoc_ReturnDateTo_F,
                                        HonestyDoc_Status_F,
                                        Registration_HasHonestyDoc_F);

                // The real page count and the clamped index are published only after both queries
                // succeed. The pager therefore shows the page that was actually loaded, which may
                // differ from the one requested.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndexT;

            }
            catch (Exception e)
            {
                // Failures are not rethrown. The message goes to TempData and the partial view is
                // still returned with whatever list was built, which is empty if the fetch did not
                // complete.
                TempData["Error"] = e.Message;
            }

            // An explicit view path is used because the views live under CompanyReport/Honesty,
            // not under a folder named after this controller.
            return PartialView("~/Views/CompanyReport/Honesty/Data.cshtml", HonestyReports);
        }

        /// <summary>
        /// Renders the report page and keeps the requested PageIndex in ViewBag for that view. It
        /// runs no query itself.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;

            return View("~/Views/CompanyReport/Honesty/Index.cshtml");
        }
        

        /// <summary>
        /// Takes the same filter parameters and markers as Data but no page index. The export
        /// covers every matching row for the company, not just the current page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Class_Branch_Ref = "0",
            string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0",
            string Registration_Class_Ref = "0", string Registration_Student_Ref = "0",
            string HonestyDoc_DateFrom = "", string HonestyDoc_DateTo = "",
            string HonestyDoc_PriceFrom = "", string HonestyDoc_PriceTo = "",
            string HonestyDoc_ReturnDateFrom = "", string HonestyDoc_ReturnDateTo = "",
            string HonestyDoc_Status = "", string Registration_HasHonestyDoc = "")
        {
            // Replaced by the converter's result. If anything fails, the report page shows the error and
            // no file is sent.
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                // Company id and filter parsing repeat Data step for step. A change to one
                // action's filter rules needs the same change here, or the export and the
                // on-screen list will disagree.
                long Company_Ref = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Company_Ref = long.Parse(cookie["CompanyID"]);
                    }
                }

                long? Class_Branch_Ref_F = null;
                long? Class_Department_Ref_F = null;
                long? Class_Term_Ref_F = null;
                long? Course_CourseGroup_Ref_F = null;
                long? Class_Course_Ref_F = null;

                long? Registration_Class_Ref_F = null;
                long? Registration_Student_Ref_F = null;

                DateTime? HonestyDoc_DateFrom_F = null;
                DateTime? HonestyDoc_DateTo_F = null;
                decimal? HonestyDoc_PriceFrom_F = null;
                decimal? HonestyDoc_PriceTo_F = null;
                DateTime? HonestyDoc_ReturnDateFrom_F = null;
                DateTime? HonestyDoc_ReturnDateTo_F = null;
                byte? HonestyDoc_Status_F = null;

                bool? Registration_HasHonestyDoc_F = null;

                if (Class_Branch_Ref != "0")
                {
                    Class_Branch_Ref_F = long.Parse(Class_Branch_Ref);
                }

                if (Class_Department_Ref != "0")
                {
                    Class_Department_Ref_F = long.Parse(Class_Department_Ref);
                }

                if (Class_Term_Ref != "0")
                {
                    Class_Term_Ref_F = long.Parse(Class_Term_Ref);
                }

                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_Ref_F = long.Parse(Course_CourseGroup_Ref);
                }

                if (Class_Course_Ref != "0")
                {
                    Class_Course_Ref_F = long.Parse(Class_Course_Ref);
                }

                if (Registration_Class_Ref != "0")
                {
                    Registration_Class_Ref_F = long.Parse(Registration_Class_Ref);
                }

                if (Registration_Student_Ref != "0")
                {
                    Registration_Student_Ref_F = long.Parse(Registration_Student_Ref);
                }

                if (HonestyDoc_DateFrom != "")
                {
                    HonestyDoc_DateFrom_F = GlobalFunctions.ConvertPersianDate(HonestyDoc_DateFrom);
                }

                if (HonestyDoc_DateTo != "")
                {
                    HonestyDoc_DateTo_F = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_DateTo, 23, 59, 59, 996);
                }

                if (HonestyDoc_PriceFrom != "")
                {
                    HonestyDoc_PriceFrom_F = decimal.Parse(HonestyDoc_PriceFrom);
                }

                if (HonestyDoc_PriceTo != "")
                {
                    HonestyDoc_PriceTo_F = decimal.Parse(HonestyDoc_PriceTo);
                }

                if (HonestyDoc_ReturnDateFrom != "")
                {
                    HonestyDoc_ReturnDateFrom_F = GlobalFunctions.ConvertPersianDate(HonestyDoc_ReturnDateFrom);
                }

                if (HonestyDoc_ReturnDateTo != "")
                {
                    HonestyDoc_ReturnDateTo_F = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_ReturnDateTo, 23, 59, 59, 996);
                }

                if (HonestyDoc_Status != "")
                {
                    HonestyDoc_Status_F = byte.Parse(HonestyDoc_Status);
                }

                if (Registration_HasHonestyDoc != "")
                {
                    Registration_HasHonestyDoc_F = Registration_HasHonestyDoc == "True";
                }

                // Uses page 1 with int.MaxValue as the page size, so the whole filtered result
                // comes back as one page in a DataTable.
                DataTable dt = HonestyReport.SelectAllHonestyReportDT(1, int.MaxValue, Company_Ref,
                                    Class_Branch_Ref_F, Class_Department_Ref_F, Class_Term_Ref_F, Class_Course_Ref_F, Course_CourseGroup_Ref_F,
                                    Registration_Class_Ref_F, Registration_Student_Ref_F,
                                    HonestyDoc_DateFrom_F, HonestyDoc_DateTo_F,
                                    HonestyDoc_PriceFrom_F, HonestyDoc_PriceTo_F,
                                    HonestyDoc_ReturnDateFrom_F, HonestyDoc_ReturnDateTo_F,
                                    HonestyDoc_Status_F,
                                    Registration_HasHonestyDoc_F);

                // Gives the table a fixed name before it is handed to the Excel converter.
                dt.TableName = "Honesty";

                // Three string columns are added to hold display text. The raw date and type
                // columns stay in the table, and the headers below name the new columns instead.
                dt.Columns.Add("Date", Type.GetType("System.String"));
                dt.Columns.Add("ReturnDate", Type.GetType("System.String"));
                dt.Columns.Add("Type", Type.GetType("System.String"));

                // Fills the display columns row by row. A DBNull source value leaves the matching
                // display cell empty, not set to a default date or type.
                foreach (DataRow row in dt.Rows)
                {
                    if (row["HonestyDoc_Date"] != DBNull.Value)
                    {
                        // Converts the stored DateTime into a Persian-calendar date string for the
                        // sheet.
                        row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["HonestyDoc_Date"]));
                    }

                    if (row["HonestyDoc_ReturnDate"] != DBNull.Value)
                    {
                        row["ReturnDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["HonestyDoc_ReturnDate"]));
                    }

                    if (row["HonestyDoc_Type"] != DBNull.Value)
                    {
                        // Type value 0 maps to the first label. Any other byte value, not just 1,
                        // maps to the second label.
                        row["Type"] = Convert.ToByte(row["HonestyDoc_Type"]) == 0 ? "چک" : "سفته";
                    }
                }

                // Maps table column names to the Persian captions used in the sheet. The keys must
                // match the DataTable column names exactly, including the three display columns
                // added above.
                NameValueCollection Headers = new NameValueCollection();

                Headers.Add("Branch_Name", "شعبه");
                Headers.Add("Student_Code", "کد پرونده");
                Headers.Add("Student_FName", "نام");
                Headers.Add("Student_LName", "نام خانوادگی");
                Headers.Add("Student_NCode", "کد ملی");
                Headers.Add("Term_Name", "ترم");
                Headers.Add("Course_Name", "دوره");
                Headers.Add("Registration_Class_Ref", "کد کلاس");
                Headers.Add("Class_Title", "عنوان");
                Headers.Add("Class_Property", "شناسه");
                Headers.Add("Type", "نوع");
                Headers.Add("HonestyDoc_Price", "مبلغ");
                Headers.Add("Date", "تاریخ");
                Headers.Add("Registration_FinalSalary", "قابل پرداخت");
                Headers.Add("Registration_Remain", "مانده");
                Headers.Add("ReturnDate", "تاریخ عودت");
                Headers.Add("Student_Phone", "تلفن");
                Headers.Add("Student_Mobile", "موبایل");

                // The converter's stream replaces the empty one created at the top. It becomes the
                // file content only if no exception happened before this point.
                memoryStream = DataTableToExcel.Convert(dt, Headers);
            }
            catch (Exception ex)
            {
                // On any failure, the message goes to TempData so that it outlives the redirect
                // and the next request can read it.
                TempData["Error"] = ex.Message;
                // Sends the user back to Index with the original query string appended, so the
                // filters that were sent along come back in the URL.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // Returns the stream as an attachment named Honesty.xlsx, using the content type given
            // here.
            return File(memoryStream, "application/ms-excel", "Honesty.xlsx");
        }
    }
}
