/*
 * Serves an accounting balance report to users in the Company role, either as a paged HTML
 * fragment or as an Excel download. Data and Excel take the same set of string filters. They turn
 * "0" or empty strings into null and parse the rest into numbers, dates and flags, and both read
 * YearID from the decrypted Solmedex cookie. Data first asks AccountingReport for a row count to
 * get the page count, clamps the requested page into range and then fetches that page. Excel
 * fetches every matching row as a DataTable, splits the signed price into Debt and Demand columns
 * and converts the table to a spreadsheet. Failures in either path become a message in
 * TempData["Error"] instead of an unhandled exception.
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
    /// The controller keeps no per-request state in fields, so each action rebuilds all of its
    /// filters from the request.
    /// </summary>
    public class CompanyReportAccountingBalanceController : Controller
    {
        /// <summary>
        /// Rows per page for Data. It goes both to the page-count calculation and to the fetch, so
        /// the two agree; Excel does not use it and asks for int.MaxValue rows instead.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Returns one page of the balance report as a partial view. Dropdown-style filters use "0"
        /// for no selection, text filters use "", and the Begin/Finish flags are checkbox strings.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Document_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0",
            string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0",
            string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "",
            string Coding_CollFrom = "", string Coding_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "",
            string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Report_Plan = "0")
        {

            // Starts as an empty list, so if anything below throws the partial view still renders,
            // with zero rows rather than a null model.
            List<AccountingReport> model = new List<AccountingReport>();

            // Every raw input goes back to the view unchanged before any parsing. The view
            // therefore still gets what the user entered even when parsing later fails.
            ViewBag.Document_Branch_Ref = Document_Branch_Ref;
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
            ViewBag.Report_Plan = Report_Plan;
            // Zeros are the fallback paging values. They are replaced only after both the count
            // and the fetch succeed.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // YearID stays 0 when the cookie is missing or holds no YearID. A non-numeric
                // value makes long.Parse throw, which the catch below turns into an error message.
                long _YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie objCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(objCookie["YearID"]))
                        _YearID = long.Parse(objCookie["YearID"]);
                }

                // The seven id filters use "0" to mean no filter, which becomes null. Any other
                // text must parse as a long, or a FormatException ends the request with an empty
                // model.
                long? Document_Branch_Ref_Fild = null;
                if (Document_Branch_Ref != "0")
                    Document_Branch_Ref_Fild = long.Parse(Document_Branch_Ref);

                long? Class_Department_Ref_Fild = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_Fild = long.Parse(Class_Department_Ref);

                long? Class_Term_Ref_Fild = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_Fild = long.Parse(Class_Term_Ref);

                long? Class_ClassType_Ref_Fild = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_Fild = long.Parse(Class_ClassType_Ref);

                long? Class_Course_Ref_Fild = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_Fild = long.Parse(Class_Course_Ref);

                long? Course_CourseGroup_Ref_Fild = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_Fild = long.Parse(Course_CourseGroup_Ref);

                long? DocumentDtl_Class_Ref_Fild = null;
                if (DocumentDtl_Class_Ref != "0")
                    DocumentDtl_Class_Ref_Fild = long.Parse(DocumentDtl_Class_Ref);

                // The charge place filter is passed on as a string, with no parsing. Only the
                // empty string maps to null.
                string DocumentDtl_ChargePlace_Ref_Fild = null;
                if (DocumentDtl_ChargePlace_Ref != "")
                    DocumentDtl_ChargePlace_Ref_Fild = DocumentDtl_ChargePlace_Ref;

                // Document numbers parse as int, unlike the coding bounds below, which parse as
                // long. A value over int.MaxValue throws an OverflowException here.
                int? Document_NumberFrom_Fild = null;
                if (Document_NumberFrom != "")
                    Document_NumberFrom_Fild = int.Parse(Document_NumberFrom);

                int? Document_NumberTo_Fild = null;
                if (Document_NumberTo != "")
                    Document_NumberTo_Fild = int.Parse(Document_NumberTo);

                // The From date goes through the date-only converter. The To date further down
                // gets a time of 23:59:59.996, so documents anywhere on the final day still fall
                // within the range.
                DateTime? Document_DateFrom_Fild = null;
                if (Document_DateFrom != "")
                    Document_DateFrom_Fild = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                DateTime? Document_DateTo_Fild = null;
                if (Document_DateTo != "")
                    Document_DateTo_Fild = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                // Each coding level has its own from/to pair, and each bound is parsed separately.
                // An empty bound is passed as null while its partner may still carry a value.
                long? Coding_CollFrom_Fild = null;
                if (Coding_CollFrom != "")
                    Coding_CollFrom_Fild = long.Parse(Coding_CollFrom);

                long? Coding_CollTo_Fild = null;
                if (Coding_CollTo != "")
                    Coding_CollTo_Fild = long.Parse(Coding_CollTo);

                long? Coding_MoinFrom_Fild = null;
                if (Coding_MoinFrom != "")
                    Coding_MoinFrom_Fild = long.Parse(Coding_MoinFrom);

                long? Coding_MoinTo_Fild = null;
                if (Coding_MoinTo != "")
                    Coding_MoinTo_Fild = long.Parse(Coding_MoinTo);

                long? Coding_Joz1From_Fild = null;
                if (Coding_Joz1From != "")
                    Coding_Joz1From_Fild = long.Parse(Coding_Joz1From);

                long? Coding_Joz1To_Fild = null;
                if (Coding_Joz1To != "")
                    Coding_Joz1To_Fild = long.Parse(Coding_Joz1To);

                long? Coding_Joz2From_Fild = null;
                if (Coding_Joz2From != "")
                    Coding_Joz2From_Fild = long.Parse(Coding_Joz2From);

                long? Coding_Joz2To_Fild = null;
                if (Coding_Joz2To != "")
                    Coding_Joz2To_Fild = long.Parse(Coding_Joz2To);

                long? Coding_Joz3From_Fild = null;
                if (Coding_Joz3From != "")
                    Coding_Joz3From_Fild = long.Parse(Coding_Joz3From);

                long? Coding_Joz3To_Fild = null;
                if (Coding_Joz3To != "")
                    Coding_Joz3To_Fild = long.Parse(Coding_Joz3To);

                long? Coding_Joz4From_Fild = null;
                if (Coding_Joz4From != "")
                    Coding_Joz4From_Fild = long.Parse(Coding_Joz4From);

                long? Coding_Joz4To_Fild = null;
                if (Coding_Joz4To != "")
                    Coding_Joz4To_Fild = long.Parse(Coding_Joz4To);

                // Browsers submit "on" for a checked checkbox that has no value attribute. Any
                // other text, including the default empty string, gives false.
                bool Document_Begin_Fild = Document_Begin == "on";
                bool Document_Finish_Fild = Document_Finish == "on";

                int _PageIndex = PageIndex;
                // The count query gets exactly the same filter arguments as the fetch below. If a
                // filter is added to one call but not the other, the page count will stop matching
                // the rows actually returned.
                int _PageCount = GlobalFunctions.GetPageCount(AccountingReport.SelectAllAccountingBalanceCount(_YearID,
                    Document_Branch_Ref_Fild, Class_Department_Ref_Fild, Class_Term_Ref_Fild, Class_ClassType_Ref_Fild, Class_Course_Ref_Fild, Course_CourseGroup_Ref_Fild, DocumentDtl_Class_Ref_Fild,
                    DocumentDtl_ChargePlace_Ref_Fild, Document_NumberFrom_Fild, Document_NumberTo_Fild, Document_DateFrom_Fild, Document_DateTo_Fild,
                    Coding_CollFrom_Fild, Coding_CollTo_Fild, Coding_MoinFrom_Fild, Coding_MoinTo_Fild, Coding_Joz1From_Fild, Coding_Joz1To_Fild, Coding_Joz2From_Fild, Coding_Joz2To_Fild,
                    Coding_Joz3From_Fild, Coding_Joz3To_Fild, Coding_Joz4From_Fild, Coding_Joz4To_Fild, Document_Begin_Fild, Document_Finish_Fild), pageSize);
                // Clamps the page into 1..PageCount. For example, PageIndex 9 with 4 pages becomes
                // 4. With 0 pages the first check drops the index to 0 and the second lifts it to
                // 1, so page 1 is still requested.
                if (_PageIndex > _PageCount)
                    _PageIndex = _PageCount;
                if (_PageIndex <= 0)
                    _PageIndex = 1;

                // Fetches only the clamped page, pageSize rows at most, using the same YearID and
                // filters as the count.
                model = AccountingReport.SelectAllAccountingBalance(_PageIndex, pageSize, _YearID,
                    Document_Branch_Ref_Fild, Class_Department_Ref_Fild, Class_Term_Ref_Fild, Class_ClassType_Ref_Fild, Class_Course_Ref_Fild, Course_CourseGroup_Ref_Fild, DocumentDtl_Class_Ref_Fild,
                    DocumentDtl_ChargePlace_Ref_Fild, Document_NumberFrom_Fild, Document_NumberTo_Fild, Document_DateFrom_Fild, Document_DateTo_Fild,
                    Coding_CollFrom_Fild, Coding_CollTo_Fild, Coding_MoinFrom_Fild, Coding_MoinTo_Fild, Coding_Joz1From_Fild, Coding_Joz1To_Fild, Coding_Joz2From_Fild, Coding_Joz2To_Fild,
                    Coding_Joz3From_Fild, Coding_Joz3To_Fild, Coding_Joz4From_Fild, Coding_Joz4To_Fild, Document_Begin_Fild, Document_Finish_Fild);

                // Set only when both queries succeed. Otherwise the view keeps the zeros set
                // earlier.
                ViewBag.PageCount = _PageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                // Only the message is kept. Execution falls through, so the partial view is still
                // returned with whatever model was assigned, normally the empty list.
                TempData["Error"] = ex.Message;
            }

            // The full view path is needed because the views live under
            // CompanyReport/AccountingBalance. The MVC naming convention would search a folder
            // named after this controller instead.
            return PartialView("~/Views/CompanyReport/AccountingBalance/Data.cshtml", model);
        }

        /// <summary>
        /// Renders the report page shell without loading any data. Only the requested page number
        /// is passed to the view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/CompanyReport/AccountingBalance/Index.cshtml");

        }

        /// <summary>
        /// Builds the same filters as Data with the same parsing rules, so any change to filter
        /// handling must be made in both actions. Report_Plan is accepted here but not passed to
        /// the query.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Document_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0",
            string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0",
            string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "",
            string Coding_CollFrom = "", string Coding_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "",
            string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Report_Plan = "0")
        {
            // The stream starts empty. If anything in the try block throws, the error is shown
            // on the report page and no file is returned.
            MemoryStream ms = new MemoryStream();
            try
            {

                // Same cookie rule as in Data: a missing cookie or an empty YearID leaves 0.
                long _YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie objCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(objCookie["YearID"]))
                        _YearID = long.Parse(objCookie["YearID"]);
                }

                // Same "0" means no filter convention as Data. A parse failure sends the user back
                // to Index with the error.
                long? Document_Branch_Ref_Fild = null;
                if (Document_Branch_Ref != "0")
                    Document_Branch_Ref_Fild = long.Parse(Document_Branch_Ref);

                long? Class_Department_Ref_Fild = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_Fild = long.Parse(Class_Department_Ref);

                long? Class_Term_Ref_Fild = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_Fild = long.Parse(Class_Term_Ref);

                long? Class_ClassType_Ref_Fild = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_Fild = long.Parse(Class_ClassType_Ref);

                long? Class_Course_Ref_Fild = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_Fild = long.Parse(Class_Course_Ref);

                long? Course_CourseGroup_Ref_Fild = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_Fild = long.Parse(Course_CourseGroup_Ref);

                long? DocumentDtl_Class_Ref_Fild = null;
                if (DocumentDtl_Class_Ref != "0")
                    DocumentDtl_Class_Ref_Fild = long.Parse(DocumentDtl_Class_Ref);

                string DocumentDtl_ChargePlace_Ref_Fild = null;
                if (DocumentDtl_ChargePlace_Ref != "")
                    DocumentDtl_ChargePlace_Ref_Fild = DocumentDtl_ChargePlace_Ref;

                int? Document_NumberFrom_Fild = null;
                if (Document_NumberFrom != "")
                    Document_NumberFrom_Fild = int.Parse(Document_NumberFrom);

                int? Document_NumberTo_Fild = null;
                if (Document_NumberTo != "")
                    Document_NumberTo_Fild = int.Parse(Document_NumberTo);

                DateTime? Document_DateFrom_Fild = null;
                if (Document_DateFrom != "")
                    Document_DateFrom_Fild = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                DateTime? Document_DateTo_Fild = null;
                // As in Data, the To date is pushed to 23:59:59.996 so the whole last day is
                // included.
                if (Document_DateTo != "")
                    Document_DateTo_Fild = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                long? Coding_CollFrom_Fild = null;
                if (Coding_CollFrom != "")
                    Coding_CollFrom_Fild = long.Parse(Coding_CollFrom);

                long? Coding_CollTo_Fild = null;
                if (Coding_CollTo != "")
                    Coding_CollTo_Fild = long.Parse(Coding_CollTo);

                long? Coding_MoinFrom_Fild = null;
                if (Coding_MoinFrom != "")
                    Coding_MoinFrom_Fild = long.Parse(Coding_MoinFrom);

                long? Coding_MoinTo_Fild = null;
                if (Coding_MoinTo != "")
                    Coding_MoinTo_Fild = long.Parse(Coding_MoinTo);

                long? Coding_Joz1From_Fild = null;
                if (Coding_Joz1From != "")
                    Coding_Joz1From_Fild = long.Parse(Coding_Joz1From);

                long? Coding_Joz1To_Fild = null;
                if (Coding_Joz1To != "")
                    Coding_Joz1To_Fild = long.Parse(Coding_Joz1To);

                long? Coding_Joz2From_Fild = null;
                if (Coding_Joz2From != "")
                    Coding_Joz2From_Fild = long.Parse(Coding_Joz2From);

                long? Coding_Joz2To_Fild = null;
                if (Coding_Joz2To != "")
                    Coding_Joz2To_Fild = long.Parse(Coding_Joz2To);

                long? Coding_Joz3From_Fild = null;
                if (Coding_Joz3From != "")
                    Coding_Joz3From_Fild = long.Parse(Coding_Joz3From);

                long? Coding_Joz3To_Fild = null;
                if (Coding_Joz3To != "")
                    Coding_Joz3To_Fild = long.Parse(Coding_Joz3To);

                long? Coding_Joz4From_Fild = null;
                if (Coding_Joz4From != "")
                    Coding_Joz4From_Fild = long.Parse(Coding_Joz4From);

                long? Coding_Joz4To_Fild = null;
                if (Coding_Joz4To != "")
                    Coding_Joz4To_Fild = long.Parse(Coding_Joz4To);

                bool Document_Begin_Fild = Document_Begin == "on";
                bool Document_Finish_Fild = Document_Finish == "on";

                // Requests page 1 with int.MaxValue as the page size to get every matching row in
                // one call. Because there is no paging, no count query is needed.
                DataTable dt = AccountingReport.SelectAllAccountingBalanceDT(1, int.MaxValue, _YearID,
                    Document_Branch_Ref_Fild, Class_Department_Ref_Fild, Class_Term_Ref_Fild, Class_ClassType_Ref_Fild, Class_Course_Ref_Fild, Course_CourseGroup_Ref_Fild, DocumentDtl_Class_Ref_Fild,
                    DocumentDtl_ChargePlace_Ref_Fild, Document_NumberFrom_Fild, Document_NumberTo_Fild, Document_DateFrom_Fild, Document_DateTo_Fild,
                    Coding_CollFrom_Fild, Coding_CollTo_Fild, Coding_MoinFrom_Fild, Coding_MoinTo_Fild, Coding_Joz1From_Fild, Coding_Joz1To_Fild, Coding_Joz2From_Fild, Coding_Joz2To_Fild,
                    Coding_Joz3From_Fild, Coding_Joz3To_Fild, Coding_Joz4From_Fild, Coding_Joz4To_Fild, Document_Begin_Fild, Document_Finish_Fild);
                dt.TableName = "Balance";
                // Two decimal columns are appended after the columns the query returned. They are
                // filled row by row below from DocumentDtl_Price.
                dt.Columns.Add("Debt", Type.GetType("System.Decimal"));
                dt.Columns.Add("Demand", Type.GetType("System.Decimal"));
                // Splits each signed price into two non-negative amounts. For example, 1500 gives
                // Debt 1500 and Demand 0, -200 gives Debt 0 and Demand 200, and 0 gives both 0. A
                // DBNull price makes Convert.ToDecimal throw, which redirects with the error.
                foreach (DataRow row in dt.Rows)
                {
                    row["Debt"] = Convert.ToDecimal(row["DocumentDtl_Price"]) > 0 ? Convert.ToDecimal(row["DocumentDtl_Price"]) : 0;
                    row["Demand"] = Convert.ToDecimal(row["DocumentDtl_Price"]) < 0 ? Convert.ToDecimal(row["DocumentDtl_Price"]) * -1 : 0;
                }

                // Maps nine column names to the display captions passed to the spreadsheet
                // converter. Keys must match the DataTable column names exactly, including the two
                // columns added above.
                NameValueCollection headers = new NameValueCollection();
                headers.Add("Debt", "بدهکار");
                headers.Add("Demand", "بستانکار");
                headers.Add("Coding_CodeColl", "کل");
                headers.Add("Coding_CodeMoin", "معین");
                headers.Add("Coding_CodeJoz1", "جزء");
                headers.Add("Coding_CodeJoz2", "تفصیلی 1");
                headers.Add("Coding_CodeJoz3", "تفصیلی 2");
                headers.Add("Coding_CodeJoz4", "تفصیلی 3");
                headers.Add("Tafsily_Code", "تفصیلی 4");

                // Replaces the initial empty stream with the converter's output. This happens only
                // if every earlier step succeeded.
                ms = DataTableToExcel.Convert(dt, headers);
            }
            catch (Exception ex)
            {
                // TempData survives one redirect, so Index can show the message. Appending
                // Request.Url.Query, which includes its leading "?", keeps the user's filters in
                // the address.
                TempData["Error"] = ex.Message;
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // Passing a download name makes the browser save the response as an attachment called
            // Balance.xlsx instead of displaying it.
            return File(ms, "application/ms-excel", "Balance.xlsx");
        }
    }
}
