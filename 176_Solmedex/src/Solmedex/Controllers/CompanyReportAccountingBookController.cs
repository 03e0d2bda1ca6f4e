/*
 * Serves a company-role accounting book report in two forms: a paged HTML fragment of journal rows
 * and an Excel export of the same rows. Both forms are filtered by one shared set of form fields.
 * Both actions read the fiscal year from the "Solmedex" cookie and turn each posted string into a
 * nullable filter, where a "0" reference or an empty range bound becomes null, meaning no filter.
 * They then hand the full filter list to AccountingReport. The paged action first counts matching
 * rows to clamp the requested page, then fetches that page; the export fetches every row as a
 * DataTable and adds formatted text columns before converting it. Errors in either path are
 * written to TempData["Error"] instead of escaping the action.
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
    /// Holds no state besides the page size. Every request rebuilds its filters from the submitted
    /// values, so Data and Excel must receive the same field names to describe the same report.
    /// </summary>
    public class CompanyReportAccountingBookController : Controller
    {
        /// <summary>
        /// Returns one page of matching rows as a partial view. Parsing, counting and fetching all
        /// run inside one try block. Any failure, such as a non-numeric reference making long.Parse
        /// throw, leaves the model as the empty list and both page values at 0, with the message in
        /// TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1
            , string Document_Branch_Ref = "0"
            , string Class_Department_Ref = "0"
            , string Class_Term_Ref = "0"
            , string Class_ClassType_Ref = "0"
            , string Class_Course_Ref = "0"
            , string Course_CourseGroup_Ref = "0"
            , string DocumentDtl_Class_Ref = "0"
            , string DocumentDtl_ChargePlace_Ref = ""
            , string Document_NumberFrom = ""
            , string Document_NumberTo = ""
            , string Document_DateFrom = ""
            , string Document_DateTo = ""
            , string Coding_CollFrom = ""
            , string Coding_CollTo = ""
            , string Coding_MoinFrom = ""
            , string Coding_MoinTo = ""
            , string Coding_Joz1From = ""
            , string Coding_Joz1To = ""
            , string Coding_Joz2From = ""
            , string Coding_Joz2To = ""
            , string Coding_Joz3From = ""
            , string Coding_Joz3To = ""
            , string Coding_Joz4From = ""
            , string Coding_Joz4To = ""
            , string Document_Begin = ""
            , string Document_Finish = ""
            , string Sum_Coding = ""
        )
        {
            // Starts empty so the view still receives a list when the try block fails before the
            // fetch.
            List<AccountingReport> Modelitem = new List<AccountingReport>();
            // The raw strings, not the parsed values, are handed back to the view, so it sees each
            // filter exactly as submitted, including "0" and "" for unset ones.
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
            ViewBag.Sum_Coding = Sum_Coding;
            // These defaults remain if anything below throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the cookie is absent or has no YearID value, and that 0 is then
                // passed to the queries as is.
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // YearID is read only after CookieSecurityProvider decrypts the cookie. A
                    // YearID that is present but not numeric makes long.Parse throw into the
                    // catch.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                        YearID = long.Parse(cookie["YearID"]);
                }

                // For the reference filters, "0" is the "all" choice and maps to null. Any other
                // text must parse as a long.
                long? _Document_Branch_Ref = null;
                if (Document_Branch_Ref != "0")
                    _Document_Branch_Ref = long.Parse(Document_Branch_Ref);

                long? _Class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                    _Class_Department_Ref = long.Parse(Class_Department_Ref);

                long? _Class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                    _Class_Term_Ref = long.Parse(Class_Term_Ref);

                long? _Class_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                    _Class_ClassType_Ref = long.Parse(Class_ClassType_Ref);

                long? _Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                    _Class_Course_Ref = long.Parse(Class_Course_Ref);

                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? _DocumentDtl_Class_Ref = null;
                if (DocumentDtl_Class_Ref != "0")
                    _DocumentDtl_Class_Ref = long.Parse(DocumentDtl_Class_Ref);

                // Unlike the other references, the charge place is kept as text, and its "no
                // filter" value is the empty string rather than "0".
                string _DocumentDtl_ChargePlace_Ref = null;
                if (DocumentDtl_ChargePlace_Ref != "")
                    _DocumentDtl_ChargePlace_Ref = DocumentDtl_ChargePlace_Ref;

                // Document numbers parse as int, while the coding bounds below parse as long.
                int? _Document_NumberFrom = null;
                if (Document_NumberFrom != "")
                    _Document_NumberFrom = int.Parse(Document_NumberFrom);

                int? _Document_NumberTo = null;
                if (Document_NumberTo != "")
                    _Document_NumberTo = int.Parse(Document_NumberTo);

                DateTime? _Document_DateFrom = null;
                // The start date is converted from a Persian calendar string without any time
                // part.
                if (Document_DateFrom != "")
                    _Document_DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                DateTime? _Document_DateTo = null;
                // The end date gets an explicit time of 23:59:59.996, so documents later on that
                // final day still fall inside the range instead of being cut off at its midnight
                // start.
                if (Document_DateTo != "")
                    _Document_DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                // Each coding level has its own from/to pair. Either side may be left empty, which
                // gives a null, open bound on that side.
                long? _Coding_CollFrom = null;
                if (Coding_CollFrom != "")
                    _Coding_CollFrom = long.Parse(Coding_CollFrom);

                long? _Coding_CollTo = null;
                if (Coding_CollTo != "")
                    _Coding_CollTo = long.Parse(Coding_CollTo);

                long? _Coding_MoinFrom = null;
                if (Coding_MoinFrom != "")
                    _Coding_MoinFrom = long.Parse(Coding_MoinFrom);

                long? _Coding_MoinTo = null;
                if (Coding_MoinTo != "")
                    _Coding_MoinTo = long.Parse(Coding_MoinTo);

                long? _Coding_Joz1From = null;
                if (Coding_Joz1From != "")
                    _Coding_Joz1From = long.Parse(Coding_Joz1From);

                long? _Coding_Joz1To = null;
                if (Coding_Joz1To != "")
                    _Coding_Joz1To = long.Parse(Coding_Joz1To);

                long? _Coding_Joz2From = null;
                if (Coding_Joz2From != "")
                    _Coding_Joz2From = long.Parse(Coding_Joz2From);

                long? _Coding_Joz2To = null;
                if (Coding_Joz2To != "")
                    _Coding_Joz2To = long.Parse(Coding_Joz2To);

                long? _Coding_Joz3From = null;
                if (Coding_Joz3From != "")
                    _Coding_Joz3From = long.Parse(Coding_Joz3From);

                long? _Coding_Joz3To = null;
                if (Coding_Joz3To != "")
                    _Coding_Joz3To = long.Parse(Coding_Joz3To);

                long? _Coding_Joz4From = null;
                if (Coding_Joz4From != "")
                    _Coding_Joz4From = long.Parse(Coding_Joz4From);

                long? _Coding_Joz4To = null;
                if (Coding_Joz4To != "")
                    _Coding_Joz4To = long.Parse(Coding_Joz4To);

                // "on" is what a checked HTML checkbox without a value attribute posts. Any other
                // value, including the empty default, gives false.
                bool _Document_Begin = Document_Begin == "on" ? true : false;

                bool _Document_Finish = Document_Finish == "on" ? true : false;

                // Copied so the clamping below works on a local value rather than the parameter.
                int pageIndex = PageIndex;
                // The total number of matching rows becomes a page count through GetPageCount with
                // pageSize. This argument list must match the SelectAllAccountingBook call below
                // exactly; otherwise the count and the page contents describe different row sets.
                int pageCount = GlobalFunctions.GetPageCount(AccountingReport.SelectAllAccountingBookCount(YearID, _Document_Branch_Ref, _Class_Department_Ref, _Class_Term_Ref, _Class_ClassType_Ref, _Class_Course_Ref, _Course_CourseGroup_Ref, _DocumentDtl_Class_Ref, _DocumentDtl_ChargePlace_Ref
                    , _Document_NumberFrom, _Document_NumberTo, _Document_DateFrom, _Document_DateTo, _Coding_CollFrom, _Coding_CollTo, _Coding_MoinFrom, _Coding_MoinTo, _Coding_Joz1From, _Coding_Joz1To, _Coding_Joz2From, _Coding_Joz2To, _Coding_Joz3From, _Coding_Joz3To, _Coding_Joz4From, _Coding_Joz4To
                    , _Document_Begin, _Document_Finish, Sum_Coding == "on" ? true : false), pageSize);

                // Clamping runs high first, then low. With 3 pages and a request for page 7,
                // pageIndex becomes 3. With no matching rows the count is 0, so 7 drops to 0 and
                // then rises to 1, which asks for an empty first page instead of page 0.
                if (pageIndex > pageCount)
                    pageIndex = pageCount;

                if (pageIndex <= 0)
                    pageIndex = 1;
                // Fetches only the clamped page of pageSize rows, using the same filters as the
                // count.
                Modelitem = AccountingReport.SelectAllAccountingBook(pageIndex, pageSize, YearID, _Document_Branch_Ref, _Class_Department_Ref, _Class_Term_Ref, _Class_ClassType_Ref, _Class_Course_Ref, _Course_CourseGroup_Ref, _DocumentDtl_Class_Ref, _DocumentDtl_ChargePlace_Ref
                    , _Document_NumberFrom, _Document_NumberTo, _Document_DateFrom, _Document_DateTo, _Coding_CollFrom, _Coding_CollTo, _Coding_MoinFrom, _Coding_MoinTo, _Coding_Joz1From, _Coding_Joz1To, _Coding_Joz2From, _Coding_Joz2To, _Coding_Joz3From, _Coding_Joz3To, _Coding_Joz4From, _Coding_Joz4To
                    , _Document_Begin, _Document_Finish, Sum_Coding == "on" ? true : false);
                // Set only after both queries succeed, so the view sees either these values or the
                // 0 defaults.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                // The partial view is still returned below, carrying the empty starting list if
                // the fetch had not completed.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyReport/AccountingBook/Data.cshtml", Modelitem);
        }

        /// <summary>
        /// Renders the report page shell and passes the requested page index through ViewBag; it
        /// runs no query itself.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/CompanyReport/AccountingBook/Index.cshtml");
        }

        /// <summary>
        /// Rows per page for Data; Excel does not use it.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Builds the whole filtered report as an .xlsx download. Filter parsing matches Data field
        /// for field. On success the stream is returned as a file; on failure the user is
        /// redirected to Index.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Document_Branch_Ref = "0"
            , string Class_Department_Ref = "0"
            , string Class_Term_Ref = "0"
            , string Class_ClassType_Ref = "0"
            , string Class_Course_Ref = "0"
            , string Course_CourseGroup_Ref = "0"
            , string DocumentDtl_Class_Ref = "0"
            , string DocumentDtl_ChargePlace_Ref = ""
            , string Document_NumberFrom = ""
            , string Document_NumberTo = ""
            , string Document_DateFrom = ""
            , string Document_DateTo = ""
            , string Coding_CollFrom = ""
            , string Coding_CollTo = ""
            , string Coding_MoinFrom = ""
            , string Coding_MoinTo = ""
            , string Coding_Joz1From = ""
            , string Coding_Joz1To = ""
            , string Coding_Joz2From = ""
            , string Coding_Joz2To = ""
            , string Coding_Joz3From = ""
            , string Coding_Joz3To = ""
            , string Coding_Joz4From = ""
            , string Coding_Joz4To = ""
            , string Document_Begin = ""
            , string Document_Finish = ""
            , string Sum_Coding = ""
            )
        {

            // Replaced by the converter's stream on success.
            MemoryStream os = new MemoryStream();
            try
            {
                // Same year lookup as in Data, so a change to one needs copying to the other.
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                        YearID = long.Parse(cookie["YearID"]);
                }

                // Same "0" and "" to null mapping as in Data, so an export reflects the filters
                // shown on screen.
                long? _Document_Branch_Ref = null;
                if (Document_Branch_Ref != "0")
                    _Document_Branch_Ref = long.Parse(Document_Branch_Ref);

                long? _Class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                    _Class_Department_Ref = long.Parse(Class_Department_Ref);

                long? _Class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                    _Class_Term_Ref = long.Parse(Class_Term_Ref);

                long? _Class_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                    _Class_ClassType_Ref = long.Parse(Class_ClassType_Ref);

                long? _Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                    _Class_Course_Ref = long.Parse(Class_Course_Ref);

                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? _DocumentDtl_Class_Ref = null;
                if (DocumentDtl_Class_Ref != "0")
                    _DocumentDtl_Class_Ref = long.Parse(DocumentDtl_Class_Ref);

                string _DocumentDtl_ChargePlace_Ref = null;
                if (DocumentDtl_ChargePlace_Ref != "")
                    _DocumentDtl_ChargePlace_Ref = DocumentDtl_ChargePlace_Ref;

                int? _Document_NumberFrom = null;
                if (Document_NumberFrom != "")
                    _Document_NumberFrom = int.Parse(Document_NumberFrom);

                int? _Document_NumberTo = null;
                if (Document_NumberTo != "")
                    _Document_NumberTo = int.Parse(Document_NumberTo);

                DateTime? _Document_DateFrom = null;
                if (Document_DateFrom != "")
                    _Document_DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                DateTime? _Document_DateTo = null;
                if (Document_DateTo != "")
                    _Document_DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                long? _Coding_CollFrom = null;
                if (Coding_CollFrom != "")
                    _Coding_CollFrom = long.Parse(Coding_CollFrom);

                long? _Coding_CollTo = null;
                if (Coding_CollTo != "")
                    _Coding_CollTo = long.Parse(Coding_CollTo);

                long? _Coding_MoinFrom = null;
                if (Coding_MoinFrom != "")
                    _Coding_MoinFrom = long.Parse(Coding_MoinFrom);

                long? _Coding_MoinTo = null;
                if (Coding_MoinTo != "")
                    _Coding_MoinTo = long.Parse(Coding_MoinTo);

                long? _Coding_Joz1From = null;
                if (Coding_Joz1From != "")
                    _Coding_Joz1From = long.Parse(Coding_Joz1From);

                long? _Coding_Joz1To = null;
                if (Coding_Joz1To != "")
                    _Coding_Joz1To = long.Parse(Coding_Joz1To);

                long? _Coding_Joz2From = null;
                if (Coding_Joz2From != "")
                    _Coding_Joz2From = long.Parse(Coding_Joz2From);

                long? _Coding_Joz2To = null;
                if (Coding_Joz2To != "")
                    _Coding_Joz2To = long.Parse(Coding_Joz2To);

                long? _Coding_Joz3From = null;
                if (Coding_Joz3From != "")
                    _Coding_Joz3From = long.Parse(Coding_Joz3From);

                long? _Coding_Joz3To = null;
                if (Coding_Joz3To != "")
                    _Coding_Joz3To = long.Parse(Coding_Joz3To);

                long? _Coding_Joz4From = null;
                if (Coding_Joz4From != "")
                    _Coding_Joz4From = long.Parse(Coding_Joz4From);

                long? _Coding_Joz4To = null;
                if (Coding_Joz4To != "")
                    _Coding_Joz4To = long.Parse(Coding_Joz4To);

                bool _Document_Begin = Document_Begin == "on" ? true : false;

                bool _Document_Finish = Document_Finish == "on" ? true : false;

                // Requesting page 1 with int.MaxValue as the page size returns every matching row
                // in one page, so the export is not cut down to pageSize.
                DataTable dt = AccountingReport.SelectAllAccountingBookDT(1, int.MaxValue, YearID, _Document_Branch_Ref, _Class_Department_Ref, _Class_Term_Ref, _Class_ClassType_Ref, _Class_Course_Ref, _Course_CourseGroup_Ref, _DocumentDtl_Class_Ref, _DocumentDtl_ChargePlace_Ref
                    , _Document_NumberFrom, _Document_NumberTo, _Document_DateFrom, _Document_DateTo, _Coding_CollFrom, _Coding_CollTo, _Coding_MoinFrom, _Coding_MoinTo, _Coding_Joz1From, _Coding_Joz1To, _Coding_Joz2From, _Coding_Joz2To, _Coding_Joz3From, _Coding_Joz3To, _Coding_Joz4From, _Coding_Joz4To
                    , _Document_Begin, _Document_Finish, Sum_Coding == "on" ? true : false);

                dt.TableName = "Book";
                // Three text columns are appended to hold display forms of the dates and the
                // price. The source columns stay in the table.
                dt.Columns.Add("Date", Type.GetType("System.String"));
                dt.Columns.Add("DtlDate", Type.GetType("System.String"));
                dt.Columns.Add("Price", Type.GetType("System.String"));
                // Each row gets Persian-calendar date text and formatted money text. A DBNull date
                // leaves its new column null. Convert.ToDecimal on a DBNull price throws
                // InvalidCastException, which ends in the catch below.
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["Document_Date"] != DBNull.Value)
                        dr["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Document_Date"]));
                    if (dr["DocumentDtl_Date"] != DBNull.Value)
                        dr["DtlDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["DocumentDtl_Date"]));
                    dr["Price"] = GlobalFunctions.GetStringMoney(Convert.ToDecimal(dr["DocumentDtl_Price"]));
                }
                // Pairs column names with the header texts passed to DataTableToExcel.Convert. The
                // formatted Date, DtlDate and Price columns are listed here; the raw
                // Document_Date, DocumentDtl_Date and DocumentDtl_Price columns are not.
                NameValueCollection nc = new NameValueCollection();
                nc.Add("Document_Number", "شماره سند");
                nc.Add("Date", "تاریخ");
                nc.Add("Price", "مبلغ");
                nc.Add("DocumentDtl_Des", "شرح");
                nc.Add("DocumentDtl_Number", "شماره آرتیکل");
                nc.Add("DtlDate", "تاریخ آرتیکل");
                nc.Add("ChargePlace_Name", "مرکز هزینه و درآمد");
                nc.Add("Coding_CodeColl", "کل");
                nc.Add("Coding_CodeMoin", "معین");
                nc.Add("Coding_CodeJoz1", "جزء");
                nc.Add("Coding_CodeJoz2", "تفصیلی 1");
                nc.Add("Coding_CodeJoz3", "تفصیلی 2");
                nc.Add("Coding_CodeJoz4", "تفصیلی 3");
                nc.Add("Tafsily_Code", "تفصیلی 4");
                os = DataTableToExcel.Convert(dt, nc);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Request.Url.Query keeps its leading "?", so appending it sends the same filter
                // values back to Index along with the TempData message.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // If anything in the try block throws, the error is shown on the report page and
            // no file is sent.
            return File(os, "application/ms-excel", "Book.xlsx");
        }
    }
}
