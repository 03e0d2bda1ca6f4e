/*
 * Serves a company-only payment-due report as an index page, a paged partial listing, and an Excel
 * export of all matching rows. Data and Excel read the company id from the decrypted cookie, turn
 * each "0" or empty filter into null, and pass the same filter set to PaymentDue query methods.
 * Data counts matching rows, derives a page count, clamps the requested page and then fetches that
 * page. Excel fetches every row in one call, adds text columns for Persian-formatted dates and
 * hands the table and column headings to DataTableToExcel. Both actions put any exception message
 * in TempData["Error"].
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.IO;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    public class CompanyReportPaymentDueController : Controller
    {
        /// <summary>
        /// Rows per page, passed both to the page-count calculation and to the page fetch so the
        /// clamped page index matches the fetched slice.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// Returns one page of the filtered report as a partial view, with the page count and the
        /// page actually shown in ViewBag.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1,
            string Class_Branch_Ref = "0",
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0",
            string Registration_Student_Ref = "0",
            string PaymentDue_DateFrom = "",
            string PaymentDue_DateTo = "",
            string PaymentDue_Status = "")
        {
            // Starts empty so that if any step below throws, the view still gets a list, just with
            // no rows.
            List<PaymentDue> Models = new List<PaymentDue>();

            // The raw filter strings go back to the view unchanged, including "0" and empty
            // values, so the view can show the current filter.
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.PaymentDue_DateFrom = PaymentDue_DateFrom;
            ViewBag.PaymentDue_DateTo = PaymentDue_DateTo;
            ViewBag.PaymentDue_Status = PaymentDue_Status;
            // These zeros are what the view sees when the query fails; they are replaced only
            // after both queries succeed.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the cookie is missing or has no CompanyID, and the queries below
                // still run with 0.
                long Go_Company_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Go_Company_Ref = long.Parse(cookie["CompanyID"]);
                    }
                }
                long? Search_Class_Branch_Ref = null;
                // "0" means no filter and becomes null; any other value must parse as a long, so
                // an empty or non-numeric string throws and ends in the catch block.
                if (Class_Branch_Ref != "0")
                    Search_Class_Branch_Ref = long.Parse(Class_Branch_Ref);

                long? Search_Class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                    Search_Class_Department_Ref = long.Parse(Class_Department_Ref);

                long? Search_Class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                    Search_Class_Term_Ref = long.Parse(Class_Term_Ref);

                long? Search_Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    Search_Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? Search_Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                    Search_Class_Course_Ref = long.Parse(Class_Course_Ref);

                long? Search_Registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                    Search_Registration_Class_Ref = long.Parse(Registration_Class_Ref);

                long? Search_Registration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                    Search_Registration_Student_Ref = long.Parse(Registration_Student_Ref);

                DateTime? Search_PaymentDue_DateFrom = null;
                // Either an empty string or "0" means no lower date bound; otherwise the value
                // goes through the Persian-date converter.
                if (PaymentDue_DateFrom != "" && PaymentDue_DateFrom != "0")
                    Search_PaymentDue_DateFrom = GlobalFunctions.ConvertPersianDate(PaymentDue_DateFrom);

                DateTime? Search_PaymentDue_DateTo = null;
                // The upper bound is set to 23:59:59.996 on the given day, so due dates anywhere
                // on that last day still match.
                if (PaymentDue_DateTo != "" && PaymentDue_DateTo != "0")
                    Search_PaymentDue_DateTo = GlobalFunctions.ConvertPersianDateTime(PaymentDue_DateTo, 23, 59, 59, 996);

                byte? Search_PaymentDue_Status = null;
                // Unlike the other filters, only an empty string means no filter here; "0" parses
                // to status byte 0 and filters on it.
                if (PaymentDue_Status != "")
                    Search_PaymentDue_Status = byte.Parse(PaymentDue_Status);

                int _PageIndex = PageIndex;

                // The count query must get exactly the same filters as the page query below, or
                // the page count will not describe the fetched rows.
                int PageCount = GlobalFunctions.GetPageCount(PaymentDue.SelectAllPaymentDueReportCount(Go_Company_Ref,
                        Search_Class_Branch_Ref,
                        Search_Class_Department_Ref,
                        Search_Class_Term_Ref,
                        Search_Course_CourseGroup_Ref,
                        Search_Class_Course_Ref,
                        Search_Registration_Class_Ref,
                        Search_Registration_Student_Ref,
                        Search_PaymentDue_DateFrom,
                        Search_PaymentDue_DateTo,
                        Search_PaymentDue_Status),
                pageSize);

                // The order matters: clamp to the page count first, then raise to 1. For example,
                // page 5 with 3 pages gives 3; with 0 pages (no rows) it gives 0, then 1.
                if (_PageIndex > PageCount)
                    _PageIndex = PageCount;
                if (_PageIndex <= 0)
                    _PageIndex = 1;

                Models = PaymentDue.SelectAllPaymentDueReport(_PageIndex, pageSize,
                        Go_Company_Ref,
                        Search_Class_Branch_Ref,
                        Search_Class_Department_Ref,
                        Search_Class_Term_Ref,
                        Search_Course_CourseGroup_Ref,
                        Search_Class_Course_Ref,
                        Search_Registration_Class_Ref,
                        Search_Registration_Student_Ref,
                        Search_PaymentDue_DateFrom,
                        Search_PaymentDue_DateTo,
                        Search_PaymentDue_Status);

                // Set only after both queries succeed, so a failure leaves the zeros set earlier.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyReport/PaymentDue/Data.cshtml", Models);
        }

        /// <summary>
        /// Renders the report page without querying any data; only the requested page index is
        /// passed on.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;

            return View("~/Views/CompanyReport/PaymentDue/Index.cshtml");
        }

        /// <summary>
        /// Repeats the cookie and filter parsing from Data line for line, so a change to one
        /// action's filters has to be made in the other too.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(
            string Class_Branch_Ref = "0",
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0",
            string Registration_Student_Ref = "0",
            string PaymentDue_DateFrom = "",
            string PaymentDue_DateTo = "",
            string PaymentDue_Status = "")
        {
            // If the export throws, the report page shows the error and no file is sent.
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                // Same company lookup as in Data: missing cookie or empty CompanyID leaves 0.
                long Go_Company_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Go_Company_Ref = long.Parse(cookie["CompanyID"]);
                    }
                }
                // Same "0"-means-null rule as in Data; a non-numeric value throws and sends the
                // user back to the index page.
                long? Search_Class_Branch_Ref = null;
                if (Class_Branch_Ref != "0")
                    Search_Class_Branch_Ref = long.Parse(Class_Branch_Ref);

                long? Search_Class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                    Search_Class_Department_Ref = long.Parse(Class_Department_Ref);

                long? Search_Class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                    Search_Class_Term_Ref = long.Parse(Class_Term_Ref);

                long? Search_Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    Search_Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? Search_Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                    Search_Class_Course_Ref = long.Parse(Class_Course_Ref);

                long? Search_Registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                    Search_Registration_Class_Ref = long.Parse(Registration_Class_Ref);

                long? Search_Registration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                    Search_Registration_Student_Ref = long.Parse(Registration_Student_Ref);

                DateTime? Search_PaymentDue_DateFrom = null;
                if (PaymentDue_DateFrom != "" && PaymentDue_DateFrom != "0")
                    Search_PaymentDue_DateFrom = GlobalFunctions.ConvertPersianDate(PaymentDue_DateFrom);

                DateTime? Search_PaymentDue_DateTo = null;
                if (PaymentDue_DateTo != "" && PaymentDue_DateTo != "0")
                    Search_PaymentDue_DateTo = GlobalFunctions.ConvertPersianDateTime(PaymentDue_DateTo, 23, 59, 59, 996);

                // As in Data, "0" is a real status value here and only an empty string skips the
                // filter.
                byte? Search_PaymentDue_Status = null;
                if (PaymentDue_Status != "")
                    Search_PaymentDue_Status = byte.Parse(PaymentDue_Status);

                // Page 1 with int.MaxValue as the page size asks for every matching row in one
                // page, so the export ignores the screen paging.
                DataTable dt = PaymentDue.SelectAllPaymentDueReportDT(1, int.MaxValue, Go_Company_Ref,
                        Search_Class_Branch_Ref,
                        Search_Class_Department_Ref,
                        Search_Class_Term_Ref,
                        Search_Course_CourseGroup_Ref,
                        Search_Class_Course_Ref,
                        Search_Registration_Class_Ref,
                        Search_Registration_Student_Ref,
                        Search_PaymentDue_DateFrom,
                        Search_PaymentDue_DateTo,
                        Search_PaymentDue_Status);

                dt.TableName = "PaymentDue";
                // Three text columns hold Persian-formatted copies of the three date columns. A
                // null date in the database leaves its copy empty.
                dt.Columns.Add("Date", Type.GetType("System.String"));
                dt.Columns.Add("PaymentDate", Type.GetType("System.String"));
                dt.Columns.Add("LastPaymentDate", Type.GetType("System.String"));
                // The loop fills the text copies in place, row by row, before the table is
                // converted.
                foreach (DataRow row in dt.Rows)
                {
                    if (row["PaymentDue_Date"] != DBNull.Value)
                    {
                        row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["PaymentDue_Date"]));
                    }
                    if (row["PaymentDue_PaymentDate"] != DBNull.Value)
                    {
                        row["PaymentDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["PaymentDue_PaymentDate"]));
                    }
                    if (row["PaymentDue_LastPaymentDate"] != DBNull.Value)
                    {
                        row["LastPaymentDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["PaymentDue_LastPaymentDate"]));
                    }
                }

                // Maps data-table column names to Persian heading text for the sheet. The raw
                // PaymentDue_Date, PaymentDue_PaymentDate and PaymentDue_LastPaymentDate columns
                // are not listed, while their text copies Date, PaymentDate and LastPaymentDate
                // are.
                NameValueCollection titles = new NameValueCollection();
                titles.Add("Branch_Name", "شعبه");
                titles.Add("Student_Code", "کد پرونده");
                titles.Add("Student_FName", "نام");
                titles.Add("Student_LName", "نام خانوادگی");
                titles.Add("Student_NCode", "کد ملی");
                titles.Add("Term_Name", "ترم");
                titles.Add("Registration_Class_Ref", "کد کلاس");
                titles.Add("Course_Name", "دوره");
                titles.Add("Class_Title", "عنوان");
                titles.Add("Class_Property", "شناسه");
                titles.Add("PaymentDue_Amount", "مبلغ قسط");
                titles.Add("Date", "تاریخ سررسید");
                titles.Add("PaymentDate", "تاریخ پرداخت");
                titles.Add("Registration_FinalSalary", "قابل پرداخت");
                titles.Add("Registration_Remain", "مانده");
                titles.Add("LastPaymentDate", "آخرین پرداخت");
                titles.Add("Student_Phone", "تلفن");
                titles.Add("Student_Mobile", "موبایل");

                // Replaces the empty stream created before the try block with the stream the
                // converter returns.
                memoryStream = DataTableToExcel.Convert
                    (dt, titles);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The redirect carries the original query string, filters included, back to Index,
                // which reads only PageIndex from it.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream is returned as a download named PaymentDue.xlsx.
            return File(memoryStream, "application/ms-excel", "PaymentDue.xlsx");
        }
    }
}
