/*
 * Serves a balance report for users in the Branch role. Index returns the page shell, Data returns
 * one page of filtered rows as a partial view, and Excel exports every matching row as a
 * spreadsheet download. Data and Excel take the same filter parameters, turn their "no filter"
 * values ("0" or empty) into nulls, read the branch and year IDs from the encrypted cookie, and
 * pass everything to QuameTia.AccountingReport queries. Data first gets the matching row count to
 * work out and clamp the page number, then loads that page. Both actions report errors through
 * TempData["Error"] instead of letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Holds no per-request state apart from the page size, so each action recomputes its filters
    /// from the request alone.
    /// </summary>
    public class BranchReportAccountingBalanceController : Controller
    {
        /// <summary>
        /// Number of rows per page used by Data for both the page-count call and the page query.
        /// Excel ignores it and asks for all rows instead.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Id-style filters use "0" to mean "no filter", and range and text filters use an empty
        /// string. Both sentinels become null before querying, so the report layer gets null for
        /// every filter the user left untouched.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0",
            string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "",
            string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "",
            string Coding_CollFrom = "", string Coding_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "",
            string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "",
            string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "",
            string Document_Begin = "", string Document_Finish = "", string Report_Plan = "0")
        {
            // Starts as an empty list so the partial view still gets a model when anything in the
            // try block throws.
            List<QuameTia.AccountingReport> lst = new List<QuameTia.AccountingReport>();
            // Every submitted filter is copied to ViewBag unchanged, before any parsing. The view
            // therefore gets the raw values even when parsing later fails.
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
            // Zero defaults reach the view when the try block fails before the real paging values
            // are assigned at the end.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long intBranchID = 0;
                long intYearID = 0;
                // Branch and year come only from the decrypted cookie, never from the request
                // parameters. A missing cookie, or an empty entry in it, leaves the ID at 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // A non-numeric cookie value makes long.Parse throw. The catch below turns
                    // that into an error message.
                    if (!String.IsNullOrEmpty(myCookie["BranchID"])) intBranchID = long.Parse(myCookie["BranchID"]);
                    if (!String.IsNullOrEmpty(myCookie["YearID"])) intYearID = long.Parse(myCookie["YearID"]);
                }

                // Any filter that is neither its sentinel nor a valid number makes Parse throw.
                // The rest of the try block is then skipped, and the view gets the empty list with
                // the error in TempData.
                long? _class_Department_Ref = null;
                if (Class_Department_Ref != "0") _class_Department_Ref = long.Parse(Class_Department_Ref);
                long? _class_Term_Ref = null;
                if (Class_Term_Ref != "0") _class_Term_Ref = long.Parse(Class_Term_Ref);
                long? _class_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0") _class_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                long? _class_Course_Ref = null;
                if (Class_Course_Ref != "0") _class_Course_Ref = long.Parse(Class_Course_Ref);

                long? _course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0") _course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? _documentDtl_Class_Ref = null;
                if (DocumentDtl_Class_Ref != "0") _documentDtl_Class_Ref = long.Parse(DocumentDtl_Class_Ref);
                // The charge-place filter stays a string. Only the empty sentinel is mapped to
                // null, and any other text is passed through as typed.
                string _documentDtl_ChargePlace_Ref = null;
                if (DocumentDtl_ChargePlace_Ref != "") _documentDtl_ChargePlace_Ref = DocumentDtl_ChargePlace_Ref;
                int? _document_NumberFrom = null;
                if (Document_NumberFrom != "") _document_NumberFrom = int.Parse(Document_NumberFrom);
                int? _document_NumberTo = null;
                if (Document_NumberTo != "") _document_NumberTo = int.Parse(Document_NumberTo);
                DateTime? _document_DateFrom = null;
                // Both date bounds arrive as Persian-calendar strings and are converted to
                // DateTime before being used as filters.
                if (Document_DateFrom != "") _document_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                DateTime? _document_DateTo = null;
                // The upper bound gets an explicit time of 23:59:59.996 so that documents dated
                // later in the day of Document_DateTo still fall inside the range.
                if (Document_DateTo != "") _document_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                long? _coding_CollFrom = null;
                if (Coding_CollFrom != "") _coding_CollFrom = long.Parse(Coding_CollFrom);
                long? _coding_CollTo = null;
                if (Coding_CollTo != "") _coding_CollTo = long.Parse(Coding_CollTo);
                long? _coding_MoinFrom = null;
                if (Coding_MoinFrom != "") _coding_MoinFrom = long.Parse(Coding_MoinFrom);
                long? _coding_MoinTo = null;
                if (Coding_MoinTo != "") _coding_MoinTo = long.Parse(Coding_MoinTo);
                long? _coding_Joz1From = null;
                if (Coding_Joz1From != "") _coding_Joz1From = long.Parse(Coding_Joz1From);
                long? _coding_Joz1To = null;
                if (Coding_Joz1To != "") _coding_Joz1To = long.Parse(Coding_Joz1To);
                long? _coding_Joz2From = null;
                if (Coding_Joz2From != "") _coding_Joz2From = long.Parse(Coding_Joz2From);
                long? _coding_Joz2To = null;
                if (Coding_Joz2To != "") _coding_Joz2To = long.Parse(Coding_Joz2To);
                long? _coding_Joz3From = null;
                if (Coding_Joz3From != "") _coding_Joz3From = long.Parse(Coding_Joz3From);
                long? _coding_Joz3To = null;
                if (Coding_Joz3To != "") _coding_Joz3To = long.Parse(Coding_Joz3To);
                long? _coding_Joz4From = null;
                if (Coding_Joz4From != "") _coding_Joz4From = long.Parse(Coding_Joz4From);
                long? _coding_Joz4To = null;
                if (Coding_Joz4To != "") _coding_Joz4To = long.Parse(Coding_Joz4To);

                // Checkbox inputs post "on" when ticked and send nothing when unticked, which
                // leaves the default "". Only the exact text "on" counts as true.
                bool _document_Begin = Document_Begin == "on";
                bool _document_Finish = Document_Finish == "on";

                int pageIndex = PageIndex;
                // The count query takes exactly the same filters as the page query below. If the
                // two argument lists ever differ, the page count will not match the rows shown.
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.AccountingReport.SelectAllAccountingBalanceCount(
                     intYearID, intBranchID
                     , _class_Department_Ref, _class_Term_Ref, _class_ClassType_Ref, _class_Course_Ref, _course_CourseGroup_Ref
                     , _documentDtl_Class_Ref, _documentDtl_ChargePlace_Ref, _document_NumberFrom, _document_NumberTo, _document_DateFrom, _document_DateTo
                     , _coding_CollFrom, _coding_CollTo, _coding_MoinFrom, _coding_MoinTo, _coding_Joz1From, _coding_Joz1To, _coding_Joz2From, _coding_Joz2To, _coding_Joz3From, _coding_Joz3To, _coding_Joz4From, _coding_Joz4To
                     , _document_Begin, _document_Finish), pageSize);
                // Clamps a requested page past the end to the last page. For example, PageIndex 7
                // with pageCount 3 becomes 3.
                if (pageIndex > pageCount) pageIndex = pageCount;
                // Runs after the upper clamp so that a pageCount of 0 (pageIndex just set to 0) or
                // a negative request still ends on page 1.
                if (pageIndex <= 0) pageIndex = 1;
                // Loads only the rows of the clamped page, pageSize of them at most.
                lst = QuameTia.AccountingReport.SelectAllAccountingBalance(pageIndex, pageSize, intYearID, intBranchID
                     , _class_Department_Ref, _class_Term_Ref, _class_ClassType_Ref, _class_Course_Ref, _course_CourseGroup_Ref
                     , _documentDtl_Class_Ref, _documentDtl_ChargePlace_Ref, _document_NumberFrom, _document_NumberTo, _document_DateFrom, _document_DateTo
                     , _coding_CollFrom, _coding_CollTo, _coding_MoinFrom, _coding_MoinTo, _coding_Joz1From, _coding_Joz1To, _coding_Joz2From, _coding_Joz2To, _coding_Joz3From, _coding_Joz3To, _coding_Joz4From, _coding_Joz4To
                     , _document_Begin, _document_Finish);
                // Paging values are written only after both queries succeed. On failure the view
                // keeps the zeros set earlier.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                // Only the exception message is kept. The partial view is still returned below
                // with whatever lst holds.
                TempData["Error"] = ex.Message;
            }

            // Uses an explicit view path because the view folder does not follow this controller's
            // name.
            return PartialView("~/Views/BranchReport/AccountingBalance/Data.cshtml", lst);
        }



        /// <summary>
        /// Returns only the page shell. The requested page number is handed to the view through
        /// ViewBag, and no data is loaded here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/BranchReport/AccountingBalance/Index.cshtml");
        }

        /// <summary>
        /// Takes the same filters as Data but no page index, because it exports every matching row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0",
                string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "",
                string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "",
                string Coding_CollFrom = "", string Coding_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "",
                string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "",
                string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "",
                string Document_Begin = "", string Document_Finish = "", string Report_Plan = "0")
        {
            // Created before the try so a value exists for the final return. It is replaced by the
            // converter's stream on success.
            MemoryStream dataStream = new MemoryStream();
            try
            {
                long intBranchID = 0;
                long intYearID = 0;
                // Same cookie handling as in Data. The reading order of YearID and BranchID has no
                // effect.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookie["YearID"])) intYearID = long.Parse(myCookie["YearID"]);
                    if (!String.IsNullOrEmpty(myCookie["BranchID"])) intBranchID = long.Parse(myCookie["BranchID"]);
                }

                // Parses the filters with the same sentinels and conversions as Data, so the same
                // request yields the same filtered rows.
                long? _class_Department_Ref = null;
                if (Class_Department_Ref != "0") _class_Department_Ref = long.Parse(Class_Department_Ref);
                long? _class_Term_Ref = null;
                if (Class_Term_Ref != "0") _class_Term_Ref = long.Parse(Class_Term_Ref);
                long? _class_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0") _class_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                long? _class_Course_Ref = null;
                if (Class_Course_Ref != "0") _class_Course_Ref = long.Parse(Class_Course_Ref);

                long? _course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0") _course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? _documentDtl_Class_Ref = null;
                if (DocumentDtl_Class_Ref != "0") _documentDtl_Class_Ref = long.Parse(DocumentDtl_Class_Ref);
                string _documentDtl_ChargePlace_Ref = null;
                if (DocumentDtl_ChargePlace_Ref != "") _documentDtl_ChargePlace_Ref = DocumentDtl_ChargePlace_Ref;
                int? _document_NumberFrom = null;
                if (Document_NumberFrom != "") _document_NumberFrom = int.Parse(Document_NumberFrom);
                int? _document_NumberTo = null;
                if (Document_NumberTo != "") _document_NumberTo = int.Parse(Document_NumberTo);
                DateTime? _document_DateFrom = null;
                if (Document_DateFrom != "") _document_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                DateTime? _document_DateTo = null;
                if (Document_DateTo != "") _document_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                long? _coding_CollFrom = null;
                if (Coding_CollFrom != "") _coding_CollFrom = long.Parse(Coding_CollFrom);
                long? _coding_CollTo = null;
                if (Coding_CollTo != "") _coding_CollTo = long.Parse(Coding_CollTo);
                long? _coding_MoinFrom = null;
                if (Coding_MoinFrom != "") _coding_MoinFrom = long.Parse(Coding_MoinFrom);
                long? _coding_MoinTo = null;
                if (Coding_MoinTo != "") _coding_MoinTo = long.Parse(Coding_MoinTo);
                long? _coding_Joz1From = null;
                if (Coding_Joz1From != "") _coding_Joz1From = long.Parse(Coding_Joz1From);
                long? _coding_Joz1To = null;
                if (Coding_Joz1To != "") _coding_Joz1To = long.Parse(Coding_Joz1To);
                long? _coding_Joz2From = null;
                if (Coding_Joz2From != "") _coding_Joz2From = long.Parse(Coding_Joz2From);
                long? _coding_Joz2To = null;
                if (Coding_Joz2To != "") _coding_Joz2To = long.Parse(Coding_Joz2To);
                long? _coding_Joz3From = null;
                if (Coding_Joz3From != "") _coding_Joz3From = long.Parse(Coding_Joz3From);
                long? _coding_Joz3To = null;
                if (Coding_Joz3To != "") _coding_Joz3To = long.Parse(Coding_Joz3To);
                long? _coding_Joz4From = null;
                if (Coding_Joz4From != "") _coding_Joz4From = long.Parse(Coding_Joz4From);
                long? _coding_Joz4To = null;
                if (Coding_Joz4To != "") _coding_Joz4To = long.Parse(Coding_Joz4To);

                bool _document_Begin = Document_Begin == "on";
                bool _document_Finish = Document_Finish == "on";

                DataTable dt;             

                    // Asks for page 1 with int.MaxValue as the page size, which puts every
                    // matching row on a single page. The rows come back as a DataTable, so columns
                    // can be added before export.
                    dt = QuameTia.AccountingReport.SelectAllAccountingBalanceDT(1, int.MaxValue
                        , intYearID, intBranchID
                                    , _class_Department_Ref, _class_Term_Ref, _class_ClassType_Ref, _class_Course_Ref, _course_CourseGroup_Ref
                                     , _documentDtl_Class_Ref, _documentDtl_ChargePlace_Ref, _document_NumberFrom, _document_NumberTo, _document_DateFrom, _document_DateTo
                                     , _coding_CollFrom, _coding_CollTo, _coding_MoinFrom, _coding_MoinTo, _coding_Joz1From, _coding_Joz1To, _coding_Joz2From, _coding_Joz2To, _coding_Joz3From, _coding_Joz3To, _coding_Joz4From, _coding_Joz4To
                                     , _document_Begin, _document_Finish);
                    // Names the table before it is handed to the Excel converter.
                    dt.TableName = "Balance";





                    // Debt and Demand are added as decimal columns and filled per row below from
                    // the signed DocumentDtl_Price.
                    dt.Columns.Add("Debt", System.Type.GetType("System.Decimal"));
                    dt.Columns.Add("Demand", System.Type.GetType("System.Decimal"));

                    foreach (DataRow dr in dt.Rows)
                    {
                        // Splits the signed price into two non-negative columns. A price of 400
                        // gives Debt 400 and Demand 0, a price of -250 gives Debt 0 and Demand
                        // 250, and 0 gives 0 in both. A DBNull price makes Convert.ToDecimal
                        // throw, which ends the export through the catch.
                        dr["Debt"] = Convert.ToDecimal(dr["DocumentDtl_Price"]) > 0 ? Convert.ToDecimal(dr["DocumentDtl_Price"]) : 0;
                        dr["Demand"] = Convert.ToDecimal(dr["DocumentDtl_Price"]) < 0 ? Convert.ToDecimal(dr["DocumentDtl_Price"]) * (-1) : 0;
                    }

                    // Pairs column names in the table with Persian captions and passes them to the
                    // converter together with the data. The column names must match those produced
                    // by SelectAllAccountingBalanceDT and the two columns added above.
                    System.Collections.Specialized.NameValueCollection expLst = new System.Collections.Specialized.NameValueCollection();
                    expLst.Add("Debt", "بدهکار");
                    expLst.Add("Demand", "بستانکار");
                    expLst.Add("Coding_CodeColl", "کل");
                    expLst.Add("Coding_CodeMoin", "معین");
                    expLst.Add("Coding_CodeJoz1", "جزء");
                    expLst.Add("Coding_CodeJoz2", "تفصیلی 1");
                    expLst.Add("Coding_CodeJoz3", "تفصیلی 2");
                    expLst.Add("Coding_CodeJoz4", "تفصیلی 3");
                    expLst.Add("Tafsily_Code", "تفصیلی 4");


                    // Replaces the empty stream created earlier with the converter's result, which
                    // is what the download returns.
                    dataStream = DataTableToExcel.Convert(dt, expLst);
                
            }
            catch (Exception ex)
            {
                // On failure nothing is downloaded. The message is kept in TempData so it is
                // available after the redirect.
                TempData["Error"] = ex.Message;
                // Appends the original query string so the same filter parameters reach Index.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Any failure in the try block is shown on the report page, so the download happens
            // only when the conversion finished.
            return File(dataStream, "application/ms-excel", "Balance.xlsx");
        }
    }
}
