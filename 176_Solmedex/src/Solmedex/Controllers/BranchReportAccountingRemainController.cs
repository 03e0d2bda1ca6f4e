/*
 * Serves a branch-scoped accounting remain report in two forms: a paged partial view and an Excel
 * download. Data and Excel each read the branch and year ids from the encrypted "Solmedex" cookie.
 * Each then turns every filter string into a nullable value, where "0" or an empty string means no
 * filter, and passes the same filter set to AccountingReport. Data counts matching rows, clamps
 * the requested page into range and fetches that page, while Excel fetches all rows into a
 * DataTable, adds a formatted price column and converts it. Both catch any exception and put its
 * message in TempData["Error"].
 */
namespace Solmedex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Web;
    using System.Web.Mvc;
    using QuameTia;

    /// <summary>
    /// All three actions require the Branch role, and the only state the class holds is pageSize,
    /// which Data reads for both its count and its page query.
    /// </summary>
    public class BranchReportAccountingRemainController : Controller
    {
        /// <summary>
        /// Every filter argument is copied into ViewBag before any parsing, so the view can refill
        /// the filter form even when parsing or a query throws. In that case the view receives the
        /// empty list created just below.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "", string Coding_CollFrom = "", string Coding_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Remain_Status = "0", string Report_Plan = "0")
        {
            List<AccountingReport> AccountingRemainTable = new List<AccountingReport>();
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.DocumentDtl_Class_Ref = DocumentDtl_Class_Ref;
            ViewBag.DocumentDtl_ChargePlace_Ref = DocumentDtl_ChargePlace_Ref;
            ViewBag.Document_NumberFrom = Document_NumberFrom;
            ViewBag.Document_NumberTo = Document_NumberTo;
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            ViewBag.Coding_CollFrom = Coding_CollFrom;
            ViewBag.Coding_CollTo = Coding_CollTo;
            ViewBag.Coding_MoinFrom = Coding_MoinFrom;
            ViewBag.Coding_MoinTo = Coding_MoinTo;
            ViewBag.Coding_Joz1From = Coding_Joz1From;
            ViewBag.Coding_Joz1To = Coding_Joz1To;
            ViewBag.Coding_Joz2From = Coding_Joz2From;
            ViewBag.Coding_Joz2To = Coding_Joz2To;
            ViewBag.Coding_Joz3From = Coding_Joz3From;
            ViewBag.Coding_Joz3To = Coding_Joz3To;
            ViewBag.Coding_Joz4From = Coding_Joz4From;
            ViewBag.Coding_Joz4To = Coding_Joz4To;
            ViewBag.Document_Begin = Document_Begin;
            ViewBag.Document_Finish = Document_Finish;
            ViewBag.Remain_Status = Remain_Status;
            ViewBag.Report_Plan = Report_Plan;
            // Both paging values start at 0 and are overwritten only after the count and page
            // queries succeed, so after a failure the view sees 0 for both.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Without the cookie, or with empty entries in it, both ids stay 0 and are still
                // passed to the queries.
                long BranchID = 0;
                long SanadYearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // A non-numeric BranchID or YearID entry makes long.Parse throw, which lands
                    // in the catch and yields an empty report.
                    HttpCookie TheCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(TheCookie["BranchID"])) BranchID = long.Parse(TheCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(TheCookie["YearID"])) SanadYearID = long.Parse(TheCookie["YearID"]);
                }

                // For the select-style filters "0" means no filter and becomes null; any other
                // text must parse as a long or the request ends in the catch. For example,
                // Class_Term_Ref "12" becomes 12 and "0" becomes null.
                long? Class_Department_ID = null;
                if (Class_Department_Ref != "0") Class_Department_ID = long.Parse(Class_Department_Ref);
                long? Class_Term_ID = null;
                if (Class_Term_Ref != "0") Class_Term_ID = long.Parse(Class_Term_Ref);
                long? Class_ClassType_ID = null;
                if (Class_ClassType_Ref != "0") Class_ClassType_ID = long.Parse(Class_ClassType_Ref);
                long? Class_Course_ID = null;
                if (Class_Course_Ref != "0") Class_Course_ID = long.Parse(Class_Course_Ref);
                long? Course_CourseGroup_ID = null;
                if (Course_CourseGroup_Ref != "0") Course_CourseGroup_ID = long.Parse(Course_CourseGroup_Ref);

                long? DocumentDTL_ClassID = null;
                if (DocumentDtl_Class_Ref != "0") DocumentDTL_ClassID = long.Parse(DocumentDtl_Class_Ref);

                // Charge place stays as text; only the empty string turns it into a null filter.
                string DocumentDtl_Chargplace = null;
                if (DocumentDtl_ChargePlace_Ref != "") DocumentDtl_Chargplace = DocumentDtl_ChargePlace_Ref;

                // Number and coding bounds treat the empty string as no bound, and each From and
                // To is set on its own. So NumberFrom "100" with NumberTo "" gives a From of 100
                // and a To of null.
                int? Document_FromNumber = null;
                if (Document_NumberFrom != "") Document_FromNumber = int.Parse(Document_NumberFrom);
                int? Document_ToNumber = null;
                if (Document_NumberTo != "") Document_ToNumber = int.Parse(Document_NumberTo);

                DateTime? Document_FromDate = null;
                if (Document_DateFrom != "") Document_FromDate = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                DateTime? Document_ToDate = null;
                // The To date is set to 23:59:59.996 of the given day, while the From date is
                // converted with no time of day.
                if (Document_DateTo != "") Document_ToDate = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                long? Coding_FromCOLL = null;
                if (Coding_CollFrom != "") Coding_FromCOLL = long.Parse(Coding_CollFrom);
                long? Coding_ToCOLL = null;
                if (Coding_CollTo != "") Coding_ToCOLL = long.Parse(Coding_CollTo);

                long? Coding_FromMOIN = null;
                if (Coding_MoinFrom != "") Coding_FromMOIN = long.Parse(Coding_MoinFrom);
                long? Coding_ToMOIN = null;
                if (Coding_MoinTo != "") Coding_ToMOIN = long.Parse(Coding_MoinTo);

                long? Coding_FromJoz1 = null;
                if (Coding_Joz1From != "") Coding_FromJoz1 = long.Parse(Coding_Joz1From);
                long? Coding_ToJoz1 = null;
                if (Coding_Joz1To != "") Coding_ToJoz1 = long.Parse(Coding_Joz1To);

                long? Coding_FromJoz2 = null;
                if (Coding_Joz2From != "") Coding_FromJoz2 = long.Parse(Coding_Joz2From);
                long? Coding_ToJoz2 = null;
                if (Coding_Joz2To != "") Coding_ToJoz2 = long.Parse(Coding_Joz2To);

                long? Coding_FromJoz3 = null;
                if (Coding_Joz3From != "") Coding_FromJoz3 = long.Parse(Coding_Joz3From);
                long? Coding_ToJoz3 = null;
                if (Coding_Joz3To != "") Coding_ToJoz3 = long.Parse(Coding_Joz3To);

                long? Coding_FromJoz4 = null;
                if (Coding_Joz4From != "") Coding_FromJoz4 = long.Parse(Coding_Joz4From);
                long? Coding_ToJoz4 = null;
                if (Coding_Joz4To != "") Coding_ToJoz4 = long.Parse(Coding_Joz4To);

                // Only the exact string "on", which an HTML checkbox posts by default when
                // checked, counts as true; a missing or different value is false.
                bool IsByBeginTime = (Document_Begin == "on");
                bool IsByEndTime = (Document_Finish == "on");

                int tmpPageIndex = PageIndex;
                // The count query gets exactly the same filters as the page query below, so the
                // page count matches the rows that can be fetched. Remain_Status goes through
                // byte.Parse, so text that is not a number from 0 to 255 throws into the catch.
                int pageCount = GlobalFunctions.GetPageCount(AccountingReport.SelectAllAccountingRemainCount(SanadYearID, BranchID, Class_Department_ID, Class_Term_ID, Class_ClassType_ID, Class_Course_ID, Course_CourseGroup_ID, DocumentDTL_ClassID, DocumentDtl_Chargplace, Document_FromNumber, Document_ToNumber, Document_FromDate, Document_ToDate, Coding_FromCOLL, Coding_ToCOLL, Coding_FromMOIN, Coding_ToMOIN, Coding_FromJoz1, Coding_ToJoz1, Coding_FromJoz2, Coding_ToJoz2, Coding_FromJoz3, Coding_ToJoz3, Coding_FromJoz4, Coding_ToJoz4, IsByBeginTime, IsByEndTime, byte.Parse(Remain_Status)), pageSize);
                // The page is clamped in two steps. A page past the end falls back to the last
                // page, and a page of 0 or less becomes 1. For example, PageIndex 7 with pageCount
                // 3 becomes 3, and PageIndex -2 becomes 1. The second check also lifts the result
                // to 1 if pageCount itself comes back as 0.
                if (tmpPageIndex > pageCount) tmpPageIndex = pageCount;
                if (tmpPageIndex <= 0) tmpPageIndex = 1;

                // Only the clamped page is fetched, with pageSize rows per page.
                AccountingRemainTable = AccountingReport.SelectAllAccountingRemain(tmpPageIndex, pageSize, SanadYearID, BranchID, Class_Department_ID, Class_Term_ID, Class_ClassType_ID, Class_Course_ID, Course_CourseGroup_ID, DocumentDTL_ClassID, DocumentDtl_Chargplace, Document_FromNumber, Document_ToNumber, Document_FromDate, Document_ToDate, Coding_FromCOLL, Coding_ToCOLL, Coding_FromMOIN, Coding_ToMOIN, Coding_FromJoz1, Coding_ToJoz1, Coding_FromJoz2, Coding_ToJoz2, Coding_FromJoz3, Coding_ToJoz3, Coding_FromJoz4, Coding_ToJoz4, IsByBeginTime, IsByEndTime, byte.Parse(Remain_Status));

                ViewBag.PageCount = pageCount;
                // The view gets the clamped index, not the requested one, so it reflects the page
                // actually returned.
                ViewBag.PageIndex = tmpPageIndex;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown. The partial view is still returned, with the
                // empty list, because AccountingRemainTable is replaced only after a successful
                // fetch.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/AccountingRemain/Data.cshtml", AccountingRemainTable);
        }

        /// <summary>
        /// Renders the report's Index view. Only PageIndex is forwarded through ViewBag; the filter
        /// values are not.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/BranchReport/AccountingRemain/Index.cshtml");
        }

        /// <summary>
        /// Parses the same filters as Data, but it neither copies them into ViewBag nor pages the
        /// results. On success it returns an .xlsx file built from every matching row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "", string Coding_CollFrom = "", string Coding_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Remain_Status = "0", string Report_Plan = "0")
        {
            // The stream starts out empty; a failure anywhere below is shown on the report page
            // instead of a file.
            MemoryStream stream = new MemoryStream();
            try
            {
                long BranchID = 0;
                long SanadYearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie TheCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(TheCookie["BranchID"])) BranchID = long.Parse(TheCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(TheCookie["YearID"])) SanadYearID = long.Parse(TheCookie["YearID"]);
                }

                long? Class_Department_ID = null;
                if (Class_Department_Ref != "0") Class_Department_ID = long.Parse(Class_Department_Ref);
                long? Class_Term_ID = null;
                if (Class_Term_Ref != "0") Class_Term_ID = long.Parse(Class_Term_Ref);
                long? Class_ClassType_ID = null;
                if (Class_ClassType_Ref != "0") Class_ClassType_ID = long.Parse(Class_ClassType_Ref);
                long? Class_Course_ID = null;
                if (Class_Course_Ref != "0") Class_Course_ID = long.Parse(Class_Course_Ref);
                long? Course_CourseGroup_ID = null;
                if (Course_CourseGroup_Ref != "0") Course_CourseGroup_ID = long.Parse(Course_CourseGroup_Ref);
                long? DocumentDTL_ClassID = null;
                if (DocumentDtl_Class_Ref != "0") DocumentDTL_ClassID = long.Parse(DocumentDtl_Class_Ref);
                string DocumentDtl_Chargplace = null;
                if (DocumentDtl_ChargePlace_Ref != "") DocumentDtl_Chargplace = DocumentDtl_ChargePlace_Ref;
                int? Document_FromNumber = null;
                if (Document_NumberFrom != "") Document_FromNumber = int.Parse(Document_NumberFrom);
                int? Document_ToNumber = null;
                if (Document_NumberTo != "") Document_ToNumber = int.Parse(Document_NumberTo);
                DateTime? Document_FromDate = null;
                if (Document_DateFrom != "") Document_FromDate = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                DateTime? Document_ToDate = null;
                if (Document_DateTo != "") Document_ToDate = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                long? Coding_FromCOLL = null;
                if (Coding_CollFrom != "") Coding_FromCOLL = long.Parse(Coding_CollFrom);
                long? Coding_ToCOLL = null;
                if (Coding_CollTo != "") Coding_ToCOLL = long.Parse(Coding_CollTo);
                long? Coding_FromMOIN = null;
                if (Coding_MoinFrom != "") Coding_FromMOIN = long.Parse(Coding_MoinFrom);
                long? Coding_ToMOIN = null;
                if (Coding_MoinTo != "") Coding_ToMOIN = long.Parse(Coding_MoinTo);
                long? Coding_FromJoz1 = null;
                if (Coding_Joz1From != "") Coding_FromJoz1 = long.Parse(Coding_Joz1From);
                long? Coding_ToJoz1 = null;
                if (Coding_Joz1To != "") Coding_ToJoz1 = long.Parse(Coding_Joz1To);
                long? Coding_FromJoz2 = null;
                if (Coding_Joz2From != "") Coding_FromJoz2 = long.Parse(Coding_Joz2From);
                long? Coding_ToJoz2 = null;
                if (Coding_Joz2To != "") Coding_ToJoz2 = long.Parse(Coding_Joz2To);
                long? Coding_FromJoz3 = null;
                if (Coding_Joz3From != "") Coding_FromJoz3 = long.Parse(Coding_Joz3From);
                long? Coding_ToJoz3 = null;
                if (Coding_Joz3To != "") Coding_ToJoz3 = long.Parse(Coding_Joz3To);
                long? Coding_FromJoz4 = null;
                if (Coding_Joz4From != "") Coding_FromJoz4 = long.Parse(Coding_Joz4From);
                long? Coding_ToJoz4 = null;
                if (Coding_Joz4To != "") Coding_ToJoz4 = long.Parse(Coding_Joz4To);

                bool IsByBeginTime = (Document_Begin == "on");
                bool IsByEndTime = (Document_Finish == "on");

                // Asking for page 1 with int.MaxValue as the page size requests all matching rows
                // in a single page.
                DataTable excelTable = AccountingReport.SelectAllAccountingRemainDT(1, int.MaxValue, SanadYearID, BranchID, Class_Department_ID, Class_Term_ID, Class_ClassType_ID, Class_Course_ID, Course_CourseGroup_ID, DocumentDTL_ClassID, DocumentDtl_Chargplace, Document_FromNumber, Document_ToNumber, Document_FromDate, Document_ToDate, Coding_FromCOLL, Coding_ToCOLL, Coding_FromMOIN, Coding_ToMOIN, Coding_FromJoz1, Coding_ToJoz1, Coding_FromJoz2, Coding_ToJoz2, Coding_FromJoz3, Coding_ToJoz3, Coding_FromJoz4, Coding_ToJoz4, IsByBeginTime, IsByEndTime, byte.Parse(Remain_Status));
                // Names the DataTable "Remain", before it is passed to DataTableToExcel.Convert.
                excelTable.TableName = "Remain";
                // Price is added as a string column and filled from DocumentDtl_Price through
                // GetStringMoney, so the sheet holds formatted money text rather than the raw
                // decimal.
                excelTable.Columns.Add("Price", Type.GetType("System.String"));
                foreach (DataRow dr in excelTable.Rows)
                {
                    // This assumes every row has a DocumentDtl_Price that converts to decimal. A
                    // DBNull or a non-numeric value throws and falls into the catch.
                    dr["Price"] = GlobalFunctions.GetStringMoney(Convert.ToDecimal(dr["DocumentDtl_Price"]));
                }

                // Pairs source column names with the Persian header labels, and this collection is
                // passed to DataTableToExcel.Convert together with the table.
                System.Collections.Specialized.NameValueCollection excelColumns = new System.Collections.Specialized.NameValueCollection();
                excelColumns.Add("Price", "مبلغ");
                excelColumns.Add("Coding_CodeColl", "کل");
                excelColumns.Add("Coding_CodeMoin", "معین");
                excelColumns.Add("Coding_CodeJoz1", "جزء");
                excelColumns.Add("Coding_CodeJoz2", "تفصیلی 1");
                excelColumns.Add("Coding_CodeJoz3", "تفصیلی 2");
                excelColumns.Add("Coding_CodeJoz4", "تفصیلی 3");
                excelColumns.Add("Tafsily_Code", "تفصیلی 4");
                // Convert's result replaces the empty stream created at the top, and that result
                // is what File returns below.
                stream = DataTableToExcel.Convert(excelTable, excelColumns);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Request.Url.Query already starts with "?", so appending it sends the user back
                // to Index with the same query string, while TempData carries the error message
                // across the redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The download is always named "Remain.xlsx" and sent with the application/ms-excel
            // content type.
            return File(stream, "application/ms-excel", "Remain.xlsx");
        }

        /// <summary>
        /// Changing this value changes how Data both counts pages and slices rows, keeping the two
        /// in step. Excel ignores it and always requests everything.
        /// </summary>
        private int pageSize = 10;
    }
}
