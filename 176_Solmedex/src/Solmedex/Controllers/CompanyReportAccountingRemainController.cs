/*
 * Serves one accounting report, filtered by many optional criteria, to users in the Company role:
 * as a paged HTML fragment through Data and as a spreadsheet download through Excel. Both actions
 * take the same filter strings and turn their "no filter" values into nulls: "0" for reference
 * ids, empty for free-text and range fields, anything but "on" for the two checkboxes. They read
 * the fiscal year id from the encrypted "Solmedex" cookie and pass everything to AccountingReport
 * query methods in a fixed argument order. Data counts matching rows, turns the count into a page
 * count, clamps the requested page and then fetches it. Excel fetches every row as a DataTable and
 * builds a workbook stream from it. Any exception is caught: its message goes to
 * TempData["Error"], Data then renders an empty list and Excel redirects to Index.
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
    /// Holds no state across requests other than pageSize, because MVC creates a new controller
    /// instance for each request.
    /// </summary>
    public class CompanyReportAccountingRemainController : Controller
    {
        /// <summary>
        /// Rows per page for Data, used both to turn the row count into a page count and as the
        /// fetch size, so the two calls stay consistent. Excel ignores it.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// Only authenticated users in the Company role reach this action; others get MVC's
        /// unauthorized result.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Document_Branch_Ref = "0", string Class_Department_Ref = "0",
                                      string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0",
                                      string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "",
                                      string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "",
                                      string Document_DateTo = "", string Coding_CollFrom = "", string Coding_CollTo = "", string Coding_MoinFrom = "",
                                      string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "",
                                      string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "",
                                      string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "",
                                      string Document_Begin = "", string Document_Finish = "", string Remain_Status = "0", string Report_Plan = "0")
        {
            // Starts empty so that the view still gets a non-null model when anything inside the
            // try block throws.
            List<AccountingReport> AccountingReportList = new List<AccountingReport>();
            // Every raw filter string is copied to ViewBag before the try block, so the view can
            // show the user's criteria even if parsing them fails.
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
            ViewBag.Remain_Status = Remain_Status;
            ViewBag.Report_Plan = Report_Plan;
            // Zero defaults are what the view receives on failure; on success they are replaced
            // after the page query.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the cookie is absent or its YearID entry is empty. A YearID that is
                // present but not numeric makes long.Parse throw, and the catch block handles it.
                long Year_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["YearID"]))
                        Year_ID = long.Parse(myCookie["YearID"]);
                }

                // Dropdown-style references use "0" as "any": for example "0" becomes null (no
                // filter), while "12" becomes 12. A non-numeric value throws FormatException and
                // ends up in TempData["Error"].
                long? Document_Branch_Ref_s = null;
                if (Document_Branch_Ref != "0")
                    Document_Branch_Ref_s = long.Parse(Document_Branch_Ref);

                long? Class_Department_Ref_s = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_s = long.Parse(Class_Department_Ref);

                long? Class_Term_Ref_s = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_s = long.Parse(Class_Term_Ref);

                long? Class_ClassType_Ref_s = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_s = long.Parse(Class_ClassType_Ref);

                long? Class_Course_Ref_s = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_s = long.Parse(Class_Course_Ref);

                long? Course_CourseGroup_Ref_s = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_s = long.Parse(Course_CourseGroup_Ref);

                long? DocumentDtl_Class_Ref_s = null;
                if (DocumentDtl_Class_Ref != "0")
                    DocumentDtl_Class_Ref_s = long.Parse(DocumentDtl_Class_Ref);

                // The charge-place reference stays a string and uses empty rather than "0" as its
                // "any" value, unlike the numeric references above.
                string DocumentDtl_ChargePlace_Ref_s = null;
                if (DocumentDtl_ChargePlace_Ref != "")
                    DocumentDtl_ChargePlace_Ref_s = DocumentDtl_ChargePlace_Ref;

                // Document number bounds are int, not long, so values above int.MaxValue throw
                // OverflowException and are reported through the catch block.
                int? Document_NumberFrom_s = null;
                if (Document_NumberFrom != "")
                    Document_NumberFrom_s = int.Parse(Document_NumberFrom);

                int? Document_NumberTo_s = null;
                if (Document_NumberTo != "")
                    Document_NumberTo_s = int.Parse(Document_NumberTo);

                // The start date is converted from a Persian (Solar Hijri) calendar string to a
                // DateTime at the start of that day.
                DateTime? Document_DateFrom_s = null;
                if (Document_DateFrom != "")
                    Document_DateFrom_s = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                // The end date is pushed to 23:59:59.996 of the given day, so documents timed any
                // time on that day fall inside the range.
                DateTime? Document_DateTo_s = null;
                if (Document_DateTo != "")
                    Document_DateTo_s = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                // Each code level (Coll, Moin, Joz1 to Joz4) has an optional From and To bound,
                // parsed the same way: empty means unbounded on that side.
                long? Coding_CollFrom_s = null;
                if (Coding_CollFrom != "")
                    Coding_CollFrom_s = long.Parse(Coding_CollFrom);

                long? Coding_CollTo_s = null;
                if (Coding_CollTo != "")
                    Coding_CollTo_s = long.Parse(Coding_CollTo);

                long? Coding_MoinFrom_s = null;
                if (Coding_MoinFrom != "")
                    Coding_MoinFrom_s = long.Parse(Coding_MoinFrom);

                long? Coding_MoinTo_s = null;
                if (Coding_MoinTo != "")
                    Coding_MoinTo_s = long.Parse(Coding_MoinTo);

                long? Coding_Joz1From_s = null;
                if (Coding_Joz1From != "")
                    Coding_Joz1From_s = long.Parse(Coding_Joz1From);

                long? Coding_Joz1To_s = null;
                if (Coding_Joz1To != "")
                    Coding_Joz1To_s = long.Parse(Coding_Joz1To);

                long? Coding_Joz2From_s = null;
                if (Coding_Joz2From != "")
                    Coding_Joz2From_s = long.Parse(Coding_Joz2From);

                long? Coding_Joz2To_s = null;
                if (Coding_Joz2To != "")
                    Coding_Joz2To_s = long.Parse(Coding_Joz2To);

                long? Coding_Joz3From_s = null;
                if (Coding_Joz3From != "")
                    Coding_Joz3From_s = long.Parse(Coding_Joz3From);

                long? Coding_Joz3To_s = null;
                if (Coding_Joz3To != "")
                    Coding_Joz3To_s = long.Parse(Coding_Joz3To);

                long? Coding_Joz4From_s = null;
                if (Coding_Joz4From != "")
                    Coding_Joz4From_s = long.Parse(Coding_Joz4From);

                long? Coding_Joz4To_s = null;
                if (Coding_Joz4To != "")
                    Coding_Joz4To_s = long.Parse(Coding_Joz4To);

                // HTML checkboxes submit "on" when ticked and nothing when not, so any other
                // value, including the default empty string, means false.
                bool Document_Begin_s = Document_Begin == "on";
                bool Document_Finish_s = Document_Finish == "on";
                // Copied so that the clamped page can differ from the requested PageIndex.
                int _PageIndex = PageIndex;
                // Remain_Status is parsed as a byte inside the call, so a value outside 0..255 or
                // non-numeric throws here. This count call and the fetch below must receive
                // identical filters, or the page count will not match the rows actually returned.
                int PageIndexMax = GlobalFunctions.GetPageCount(AccountingReport.SelectAllAccountingRemainCount(Year_ID, Document_Branch_Ref_s,
                                                                          Class_Department_Ref_s, Class_Term_Ref_s,
                                                                          Class_ClassType_Ref_s, Class_Course_Ref_s,
                                                                          Course_CourseGroup_Ref_s, DocumentDtl_Class_Ref_s,
                                                                          DocumentDtl_ChargePlace_Ref_s, Document_NumberFrom_s,
                                                                          Document_NumberTo_s, Document_DateFrom_s,
                                                                          Document_DateTo_s, Coding_CollFrom_s,
                                                                          Coding_CollTo_s, Coding_MoinFrom_s,
                                                                          Coding_MoinTo_s, Coding_Joz1From_s,
                                                                          Coding_Joz1To_s, Coding_Joz2From_s,
                                                                          Coding_Joz2To_s, Coding_Joz3From_s,
                                                                          Coding_Joz3To_s, Coding_Joz4From_s,
                                                                          Coding_Joz4To_s, Document_Begin_s,
                                                                          Document_Finish_s, byte.Parse(Remain_Status)), pageSize);
                // A request past the end is moved to the last page: with PageIndex 7 and 4 pages,
                // page 4 is fetched.
                if (_PageIndex > PageIndexMax)
                    _PageIndex = PageIndexMax;
                // This check runs after the upper clamp, so when there are 0 pages the index first
                // becomes 0 and is then raised to 1. A zero or negative request also becomes 1.
                if (_PageIndex <= 0)
                    _PageIndex = 1;
                // Fetches only the rows for the clamped page, pageSize at a time, using the same
                // filter values as the count call.
                AccountingReportList = AccountingReport.SelectAllAccountingRemain(_PageIndex, pageSize, Year_ID, Document_Branch_Ref_s,
                                                                          Class_Department_Ref_s, Class_Term_Ref_s,
                                                                          Class_ClassType_Ref_s, Class_Course_Ref_s,
                                                                          Course_CourseGroup_Ref_s, DocumentDtl_Class_Ref_s,
                                                                          DocumentDtl_ChargePlace_Ref_s, Document_NumberFrom_s,
                                                                          Document_NumberTo_s, Document_DateFrom_s,
                                                                          Document_DateTo_s, Coding_CollFrom_s,
                                                                          Coding_CollTo_s, Coding_MoinFrom_s,
                                                                          Coding_MoinTo_s, Coding_Joz1From_s,
                                                                          Coding_Joz1To_s, Coding_Joz2From_s,
                                                                          Coding_Joz2To_s, Coding_Joz3From_s,
                                                                          Coding_Joz3To_s, Coding_Joz4From_s,
                                                                          Coding_Joz4To_s, Document_Begin_s,
                                                                          Document_Finish_s, byte.Parse(Remain_Status));
                // The clamped index is reported, not the requested one, so paging links in the
                // view reflect the page actually shown.
                ViewBag.PageCount = PageIndexMax;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, not the stack trace. The action then falls
                // through and renders the partial view with the empty list.
                TempData["Error"] = ex.Message;
            }

            // An explicit view path is needed because the view lives under
            // CompanyReport/AccountingRemain rather than under a folder named after this
            // controller.
            return PartialView("~/Views/CompanyReport/AccountingRemain/Data.cshtml", AccountingReportList);
        }

        /// <summary>
        /// Renders the report's host page and passes along only the page index. The filters reach
        /// Data and Excel as their own request parameters.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // The value is stored exactly as given, with no clamping; clamping happens in Data
            // once the row count is known.
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/CompanyReport/AccountingRemain/Index.cshtml");
        }

        /// <summary>
        /// Takes the same filters as Data but no page index, since the export always contains every
        /// matching row.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Document_Branch_Ref = "0", string Class_Department_Ref = "0",
                                      string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0",
                                      string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "",
                                      string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "",
                                      string Document_DateTo = "", string Coding_CollFrom = "", string Coding_CollTo = "", string Coding_MoinFrom = "",
                                      string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "",
                                      string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "",
                                      string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "",
                                      string Document_Begin = "", string Document_Finish = "", string Remain_Status = "0", string Report_Plan = "0")
        {
            // Created before the try block so the return statement has a stream to send once the
            // sheet is built.
            MemoryStream stream = new MemoryStream();
            // On success the stream produced by DataTableToExcel replaces the empty one created
            // above.
            try
            {
                // The fiscal year comes from the same cookie as in Data, so a missing cookie again
                // means year 0.
                long Year_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["YearID"]))
                        Year_ID = long.Parse(myCookie["YearID"]);
                }

                // Parsing repeats Data's rules exactly. Any change to the "0" or empty sentinels
                // must be made in both actions, or the export and the on-screen report will select
                // different rows.
                long? Document_Branch_Ref_s = null;
                if (Document_Branch_Ref != "0")
                    Document_Branch_Ref_s = long.Parse(Document_Branch_Ref);

                long? Class_Department_Ref_s = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_s = long.Parse(Class_Department_Ref);

                long? Class_Term_Ref_s = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_s = long.Parse(Class_Term_Ref);

                long? Class_ClassType_Ref_s = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_s = long.Parse(Class_ClassType_Ref);

                long? Class_Course_Ref_s = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_s = long.Parse(Class_Course_Ref);

                long? Course_CourseGroup_Ref_s = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_s = long.Parse(Course_CourseGroup_Ref);

                long? DocumentDtl_Class_Ref_s = null;
                if (DocumentDtl_Class_Ref != "0")
                    DocumentDtl_Class_Ref_s = long.Parse(DocumentDtl_Class_Ref);

                string DocumentDtl_ChargePlace_Ref_s = null;
                if (DocumentDtl_ChargePlace_Ref != "")
                    DocumentDtl_ChargePlace_Ref_s = DocumentDtl_ChargePlace_Ref;

                int? Document_NumberFrom_s = null;
                if (Document_NumberFrom != "")
                    Document_NumberFrom_s = int.Parse(Document_NumberFrom);

                int? Document_NumberTo_s = null;
                if (Document_NumberTo != "")
                    Document_NumberTo_s = int.Parse(Document_NumberTo);

                DateTime? Document_DateFrom_s = null;
                if (Document_DateFrom != "")
                    Document_DateFrom_s = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                // Same end-of-day bound as in Data, so the export covers the same dates as the
                // screen.
                DateTime? Document_DateTo_s = null;
                if (Document_DateTo != "")
                    Document_DateTo_s = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                long? Coding_CollFrom_s = null;
                if (Coding_CollFrom != "")
                    Coding_CollFrom_s = long.Parse(Coding_CollFrom);

                long? Coding_CollTo_s = null;
                if (Coding_CollTo != "")
                    Coding_CollTo_s = long.Parse(Coding_CollTo);

                long? Coding_MoinFrom_s = null;
                if (Coding_MoinFrom != "")
                    Coding_MoinFrom_s = long.Parse(Coding_MoinFrom);

                long? Coding_MoinTo_s = null;
                if (Coding_MoinTo != "")
                    Coding_MoinTo_s = long.Parse(Coding_MoinTo);

                long? Coding_Joz1From_s = null;
                if (Coding_Joz1From != "")
                    Coding_Joz1From_s = long.Parse(Coding_Joz1From);

                long? Coding_Joz1To_s = null;
                if (Coding_Joz1To != "")
                    Coding_Joz1To_s = long.Parse(Coding_Joz1To);

                long? Coding_Joz2From_s = null;
                if (Coding_Joz2From != "")
                    Coding_Joz2From_s = long.Parse(Coding_Joz2From);

                long? Coding_Joz2To_s = null;
                if (Coding_Joz2To != "")
                    Coding_Joz2To_s = long.Parse(Coding_Joz2To);

                long? Coding_Joz3From_s = null;
                if (Coding_Joz3From != "")
                    Coding_Joz3From_s = long.Parse(Coding_Joz3From);

                long? Coding_Joz3To_s = null;
                if (Coding_Joz3To != "")
                    Coding_Joz3To_s = long.Parse(Coding_Joz3To);

                long? Coding_Joz4From_s = null;
                if (Coding_Joz4From != "")
                    Coding_Joz4From_s = long.Parse(Coding_Joz4From);

                long? Coding_Joz4To_s = null;
                if (Coding_Joz4To != "")
                    Coding_Joz4To_s = long.Parse(Coding_Joz4To);

                // Same checkbox convention as in Data: only the exact value "on" counts as
                // checked.
                bool Document_Begin_s = Document_Begin == "on";
                bool Document_Finish_s = Document_Finish == "on";
                // Page 1 with size int.MaxValue puts every matching row on a single page, so the
                // export is not limited to 10 rows. The DT variant returns a DataTable rather than
                // a list, which the spreadsheet converter needs.
                DataTable dt = AccountingReport.SelectAllAccountingRemainDT(1, int.MaxValue, Year_ID, Document_Branch_Ref_s, Class_Department_Ref_s,
                                                                          Class_Term_Ref_s, Class_ClassType_Ref_s,
                                                                          Class_Course_Ref_s, Course_CourseGroup_Ref_s,
                                                                          DocumentDtl_Class_Ref_s, DocumentDtl_ChargePlace_Ref_s,
                                                                          Document_NumberFrom_s, Document_NumberTo_s, Document_DateFrom_s,
                                                                          Document_DateTo_s, Coding_CollFrom_s, Coding_CollTo_s, Coding_MoinFrom_s,
                                                                          Coding_MoinTo_s, Coding_Joz1From_s, Coding_Joz1To_s,
                                                                          Coding_Joz2From_s, Coding_Joz2To_s, Coding_Joz3From_s, Coding_Joz3To_s,
                                                                          Coding_Joz4From_s, Coding_Joz4To_s, Document_Begin_s, Document_Finish_s, byte.Parse(Remain_Status));

                // Sets the table's name to "Remain" before it is handed to the converter.
                dt.TableName = "Remain";
                // Adds a string column so each row can hold the amount in its display format
                // rather than as a raw number.
                dt.Columns.Add("Price", System.Type.GetType("System.String"));

                // Fills Price for every row from DocumentDtl_Price. A DBNull price makes
                // Convert.ToDecimal throw InvalidCastException, which sends the request to the
                // redirect in the catch block.
                foreach (DataRow dr in dt.Rows)
                {
                    dr["Price"] = GlobalFunctions.GetStringMoney(Convert.ToDecimal(dr["DocumentDtl_Price"]));
                }

                // Pairs DataTable column names with the captions supplied for them. Price is the
                // formatted column added above; the other seven are code columns taken from the
                // query result.
                NameValueCollection columns = new NameValueCollection();
                columns.Add("Price", "مبلغ");
                columns.Add("Coding_CodeColl", "کل");
                columns.Add("Coding_CodeMoin", "معین");
                columns.Add("Coding_CodeJoz1", "جزء");
                columns.Add("Coding_CodeJoz2", "تفصیلی 1");
                columns.Add("Coding_CodeJoz3", "تفصیلی 2");
                columns.Add("Coding_CodeJoz4", "تفصیلی 3");
                columns.Add("Tafsily_Code", "تفصیلی 4");
                // Reassigns the stream variable, so the returned file is whatever the converter
                // produced for this table and caption map.
                stream = DataTableToExcel.Convert(dt, columns);
            }
            catch (Exception ex)
            {
                // TempData keeps the message for the next request, so it is still available after
                // the redirect below.
                TempData["Error"] = ex.Message;
                // Appends the current query string, so Index receives the same parameters as this
                // request, including any PageIndex.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // Returns the built stream as a download named Remain.xlsx; this line is reached only
            // when the try block completed without an exception.
            return File(stream, "application/ms-excel", "Remain.xlsx");
        }
    }
}
