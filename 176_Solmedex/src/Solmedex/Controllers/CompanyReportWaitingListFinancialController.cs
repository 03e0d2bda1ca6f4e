/*
 * Builds a financial report of waiting-list entries for the company stored in the encrypted
 * "Solmedex" cookie, either as a paged partial view or as an Excel download. Data and Excel take
 * the same filter strings, where "0" or an empty string means no filter. Both turn these strings
 * into nullable values and pass them to WaitingListFinancial.SelectAllWaitingListFinancialReport.
 * Data returns one page plus the payment type list to its view, while Excel fetches every row and
 * adds one column per payment type before conversion. Errors in either action go to
 * TempData["Error"] instead of escaping the action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Data;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    public class CompanyReportWaitingListFinancialController : Controller
    {
        /// <summary>
        /// Rows per page for Data; Excel instead asks for page 1 with Int32.MaxValue rows.
        /// </summary>
        private readonly int pageSize = 10;

        /// <summary>
        /// Returns the grid partial for one page. Every raw filter string is copied into ViewBag
        /// before any parsing, so the view gets the values back even when parsing or the query
        /// throws.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string WaitingList_Branch_Ref = "0", string WaitingList_Department_Ref = "0"
                            , string WaitingList_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string WaitingList_Course_Ref = "0"
                            , string WaitingList_ClassType_Ref = "0", string WaitingList_Student_Ref = "0", string WaitingList_DateFrom = ""
                            , string WaitingList_DateTo = "", string CustomerBranchRel_MarketingType_Ref = "0", string Status = "0"
                            , string WaitingList_Registered = "0", string WaitingList_Referral = "")
        {
            var model = new WaitingListFinancialReportDataModel();

            ViewBag.WaitingList_Branch_Ref=WaitingList_Branch_Ref;
            ViewBag.WaitingList_Department_Ref=WaitingList_Department_Ref;
            ViewBag.WaitingList_Term_Ref=WaitingList_Term_Ref;
            ViewBag.Course_CourseGroup_Ref=Course_CourseGroup_Ref;
            ViewBag.WaitingList_Course_Ref=WaitingList_Course_Ref;
            ViewBag.WaitingList_ClassType_Ref=WaitingList_ClassType_Ref;
            ViewBag.WaitingList_Student_Ref=WaitingList_Student_Ref;
            ViewBag.WaitingList_DateFrom=WaitingList_DateFrom;
            ViewBag.WaitingList_DateTo=WaitingList_DateTo;
            ViewBag.CustomerBranchRel_MarketingType_Ref=CustomerBranchRel_MarketingType_Ref;
            ViewBag.Status=Status;
            ViewBag.WaitingList_Registered=WaitingList_Registered;
            ViewBag.WaitingList_Referral = WaitingList_Referral;
            // Both are overwritten only after the query succeeds, so after an exception the view
            // receives 0 for each.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                #region  get parameter

                // Company_ID stays 0 when the cookie or its CompanyID value is missing, and the
                // query then runs with 0 as the company.
                long Company_ID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before CompanyID is read; a non-numeric value makes
                    // long.Parse throw, and the catch turns that into TempData["Error"].
                    HttpCookie cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cook["CompanyID"]))
                        Company_ID = long.Parse(cook["CompanyID"]);
                }

                // Each Ref filter follows one rule: the string "0" becomes null, meaning no
                // filter, and anything else must parse as a long, so "12" gives 12 while "abc"
                // throws into the catch.
                long? _WaitingList_Branch_Ref = null;
                if (WaitingList_Branch_Ref != "0")
                    _WaitingList_Branch_Ref = long.Parse(WaitingList_Branch_Ref);

                long? _WaitingList_Department_Ref = null;
                if (WaitingList_Department_Ref != "0")
                    _WaitingList_Department_Ref = long.Parse(WaitingList_Department_Ref);

                long? _WaitingList_Term_Ref = null;
                if (WaitingList_Term_Ref != "0")
                    _WaitingList_Term_Ref = long.Parse(WaitingList_Term_Ref);

                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? _WaitingList_Course_Ref = null;
                if (WaitingList_Course_Ref != "0")
                    _WaitingList_Course_Ref = long.Parse(WaitingList_Course_Ref);

                long? _WaitingList_ClassType_Ref = null;
                if (WaitingList_ClassType_Ref != "0")
                    _WaitingList_ClassType_Ref = long.Parse(WaitingList_ClassType_Ref);

                long? _WaitingList_Student_Ref = null;
                if (WaitingList_Student_Ref != "0")
                    _WaitingList_Student_Ref = long.Parse(WaitingList_Student_Ref);

                DateTime? _WaitingList_DateFrom = null;
                if (WaitingList_DateFrom != "")
                    _WaitingList_DateFrom = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);

                DateTime? _WaitingList_DateTo = null;
                // The upper date is converted with the time parts 23, 59, 59, 996, so the range
                // can reach the end of the chosen day; the lower date is converted without a time.
                if (WaitingList_DateTo != "")
                    _WaitingList_DateTo = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);

                long? _CustomerBranchRel_MarketingType_Ref = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    _CustomerBranchRel_MarketingType_Ref = long.Parse(CustomerBranchRel_MarketingType_Ref);
                
                // "0" means no filter, "true" gives true, and any other string, such as "false" or
                // "1", gives false.
                bool? _WaitingList_Registered = null;
                if (WaitingList_Registered != "0")
                    _WaitingList_Registered = (WaitingList_Registered == "true");
                
                // An empty string means no filter; otherwise the value must fit a byte, so "3"
                // gives 3 while "300" throws.
                byte? _WaitingList_Referral = null;
                if (WaitingList_Referral != "")
                    _WaitingList_Referral = byte.Parse(WaitingList_Referral);
                
                #endregion

                // A zero or negative page request is treated as the first page.
                if (PageIndex <= 0) PageIndex = 1;

                int resultCount = 0;
                // resultCount is filled through ref by this call and is then used as the total for
                // GetPageCount.
                model.WaitingListList = WaitingListFinancial.SelectAllWaitingListFinancialReport(PageIndex, pageSize, ref resultCount, Company_ID, _WaitingList_Branch_Ref
                                                            , _WaitingList_Department_Ref, _WaitingList_Term_Ref, _Course_CourseGroup_Ref, _WaitingList_Course_Ref
                                                            , _WaitingList_ClassType_Ref, _WaitingList_Student_Ref, _WaitingList_DateFrom, _WaitingList_DateTo
                                                            , _CustomerBranchRel_MarketingType_Ref, byte.Parse(Status), _WaitingList_Registered, _WaitingList_Referral);

                int pageCount = GlobalFunctions.GetPageCount(resultCount, pageSize);
                // A page past the end is clamped to the last page and queried again; for example,
                // if GetPageCount returns 3 and page 5 was asked for, page 3 is loaded. When
                // pageCount is 0 nothing is reloaded and the requested index is kept.
                if (PageIndex > pageCount && pageCount > 0)
                {
                    PageIndex = pageCount;
                    model.WaitingListList = WaitingListFinancial.SelectAllWaitingListFinancialReport(PageIndex, pageSize, ref resultCount, Company_ID, _WaitingList_Branch_Ref
                                                            , _WaitingList_Department_Ref, _WaitingList_Term_Ref, _Course_CourseGroup_Ref, _WaitingList_Course_Ref
                                                            , _WaitingList_ClassType_Ref, _WaitingList_Student_Ref, _WaitingList_DateFrom, _WaitingList_DateTo
                                                            , _CustomerBranchRel_MarketingType_Ref, byte.Parse(Status), _WaitingList_Registered, _WaitingList_Referral);
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = PageIndex;
                
                // The same payment type list is loaded in Excel, where each entry becomes a
                // column.
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(Company_ID, false);

            }
            catch (Exception ex)
            {
                // Only the message is kept, and the partial view is still returned with whatever
                // the model held when the exception was thrown.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyReport/WaitingListFinancial/Data.cshtml", model);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Index only returns the page's view; the grid rows are built by Data.
            return View("~/Views/CompanyReport/WaitingListFinancial/Index.cshtml");
        }

        /// <summary>
        /// Parses the filters the same way as Data, but takes no page index and needs no clamping,
        /// since all rows come back in one call.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string WaitingList_Branch_Ref = "0", string WaitingList_Department_Ref = "0", string WaitingList_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
                                    string WaitingList_Course_Ref = "0", string WaitingList_ClassType_Ref = "0", string WaitingList_Student_Ref = "0", string WaitingList_DateFrom = "",
                                    string WaitingList_DateTo = "", string CustomerBranchRel_MarketingType_Ref = "0", string Status = "0", string WaitingList_Registered = "0", string WaitingList_Referral = "")
        {
            // Starts as an empty stream and is replaced by the converted workbook only when every
            // step succeeds.
            MemoryStream reportGeneralStream = new MemoryStream();

            try
            {
                #region  get parameter

                long Company_ID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cook["CompanyID"]))
                        Company_ID = long.Parse(cook["CompanyID"]);
                }

                long? _WaitingList_Branch_Ref = null;
                if (WaitingList_Branch_Ref != "0")
                    _WaitingList_Branch_Ref = long.Parse(WaitingList_Branch_Ref);

                long? _WaitingList_Department_Ref = null;
                if (WaitingList_Department_Ref != "0")
                    _WaitingList_Department_Ref = long.Parse(WaitingList_Department_Ref);

                long? _WaitingList_Term_Ref = null;
                if (WaitingList_Term_Ref != "0")
                    _WaitingList_Term_Ref = long.Parse(WaitingList_Term_Ref);

                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? _WaitingList_Course_Ref = null;
                if (WaitingList_Course_Ref != "0")
                    _WaitingList_Course_Ref = long.Parse(WaitingList_Course_Ref);

                long? _WaitingList_ClassType_Ref = null;
                if (WaitingList_ClassType_Ref != "0")
                    _WaitingList_ClassType_Ref = long.Parse(WaitingList_ClassType_Ref);

                long? _WaitingList_Student_Ref = null;
                if (WaitingList_Student_Ref != "0")
                    _WaitingList_Student_Ref = long.Parse(WaitingList_Student_Ref);

                DateTime? _WaitingList_DateFrom = null;
                if (WaitingList_DateFrom != "")
                    _WaitingList_DateFrom = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);

                DateTime? _WaitingList_DateTo = null;
                if (WaitingList_DateTo != "")
                    _WaitingList_DateTo = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);

                long? _CustomerBranchRel_MarketingType_Ref = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    _CustomerBranchRel_MarketingType_Ref = long.Parse(CustomerBranchRel_MarketingType_Ref);
                
                bool? _WaitingList_Registered = null;
                if (WaitingList_Registered != "0")
                    _WaitingList_Registered = (WaitingList_Registered == "true");
                
                byte? _WaitingList_Referral = null;
                if (WaitingList_Referral != "")
                    _WaitingList_Referral = byte.Parse(WaitingList_Referral);
                
                #endregion

                int resultCount = 0;
                // Page 1 with Int32.MaxValue rows fetches every matching row in one call;
                // resultCount is filled here but not read afterwards.
                List<WaitingListFinancial> WaitingListList = WaitingListFinancial.SelectAllWaitingListFinancialReport(1, Int32.MaxValue, ref resultCount, Company_ID, _WaitingList_Branch_Ref
                                                            , _WaitingList_Department_Ref, _WaitingList_Term_Ref, _Course_CourseGroup_Ref, _WaitingList_Course_Ref
                                                            , _WaitingList_ClassType_Ref, _WaitingList_Student_Ref, _WaitingList_DateFrom, _WaitingList_DateTo
                                                            , _CustomerBranchRel_MarketingType_Ref, byte.Parse(Status), _WaitingList_Registered, _WaitingList_Referral);

                // Rows whose Cash_PaymentType_Ref is 0 become the base rows of the sheet. Rows
                // with any other payment type are used only for their DetailedPrice in the
                // per-type columns added below.
                List<WaitingListFinancial> resultTotal = WaitingListList.Where(x => x.Cash_PaymentType_Ref == 0).ToList();

                // Distinct waiting-list IDs taken from all rows, including IDs that appear only on
                // payment rows.
                List<long> waitingListIdList = WaitingListList.GroupBy(x => x.WaitingList_ID).Select(g => g.Key).ToList();

                DataTable dataTable = GlobalFunctions.ConvertToDataTable(resultTotal, "WaitingListFinancial");

                foreach (DataRow item in dataTable.Rows)
                {
                    // A waiting-list session count of 0 falls back to the course's count, so 0
                    // with a course count of 12 exports 12, while 8 stays 8.
                    item["WaitingList_SessionCount"] = Convert.ToInt32(item["WaitingList_SessionCount"])==0? item["Course_SessionCount"]: item["WaitingList_SessionCount"];
                }

                // Maps DataTable column names to the Persian header texts passed to
                // DataTableToExcel.Convert.
                NameValueCollection nvc = new NameValueCollection()
                {
                            { "Branch_Name", "شعبه" },
                            { "Customer_FName", "نام" },
                            { "Customer_LName", "نام خانوادگی" },
                            { "Course_Name", "دوره" },
                            { "Term_Name", "ترم" },
                            { "WaitingList_Salary", "شهریه" },
                            { "WaitingList_SessionSalary", "شهریه جلسه" },
                            { "WaitingList_SessionCount", "تعداد جلسه" },
                            { "WaitingList_Discount", "تخفیف" },
                            { "WaitingList_Stuff", "اقلام" },
                            { "WaitingList_FinalSalary", "قابل پرداخت" },
                            { "WaitingList_Remain", "مانده" },
                            { "WaitingList_Return", "عودتی" },
                            { "DetailedPrice", "اعتباری" }
                    };

                List<Pub_PaymentType> paymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(Company_ID, false);
                foreach (Pub_PaymentType paymentType in paymentTypeList)
                {
                    // Each payment type becomes a decimal column named by its PaymentType_Name.
                    // Two types with the same name would make Columns.Add throw, and the catch
                    // below would then show the error on the report page.
                    dataTable.Columns.Add(paymentType.PaymentType_Name, Type.GetType("System.Decimal"));
                    // Each payment-type column uses its own name as the header text.
                    nvc.Add(paymentType.PaymentType_Name, paymentType.PaymentType_Name);
                    // For each waiting-list ID, the first row with this payment type supplies
                    // DetailedPrice, and the value is 0 when no row matches. The value is written
                    // into every base row with that ID, so the work grows with types × IDs × rows.
                    foreach (long waitId in waitingListIdList)
                    {
                        var list = WaitingListList.Where(x => x.WaitingList_ID == waitId && x.Cash_PaymentType_Ref == paymentType.PaymentType_ID).ToList();
                        decimal detailedPrice = 0;
                        if (list.Count() > 0)
                            detailedPrice = list.First().DetailedPrice;

                        foreach (DataRow item in dataTable.Rows)
                        {
                            // An ID found only on payment rows matches no base row, so it adds
                            // nothing to the sheet.
                            if (Convert.ToInt64(item["WaitingList_ID"]) == waitId)
                                item[paymentType.PaymentType_Name] = detailedPrice;
                        }
                    }
                }

                // The header map goes with the table, so the workbook shows the Persian labels and
                // payment-type names instead of the raw column names.
                reportGeneralStream = DataTableToExcel.Convert(dataTable, nvc);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The original query string is appended to the Index URL so the redirect carries
                // the same filters, and the error message waits in TempData for that page.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // On any failure the report page shows the error and no file is sent.
            return File(reportGeneralStream, "application/ms-excel", "WaitingListFinancial.xlsx");
        }
    }
}
