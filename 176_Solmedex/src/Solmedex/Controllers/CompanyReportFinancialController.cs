/*
 * Serves a company-scoped financial report of cash payments as a filter page, a paged partial grid
 * and an Excel download. Index loads the lookup lists for the filter form, while Data and Excel
 * take the same filter strings. Both turn sentinel values ("0" for reference ids, empty for text,
 * ranges and flags) into null, meaning no filter. They pass the result to CashPaymentCredit
 * queries along with a company id read from an encrypted cookie. Data pages the rows and reports
 * totals by kind; Excel fetches every filtered row and converts it to a workbook. Errors are
 * caught and surfaced through TempData["Error"].
 */
using Solmedex;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Holds no state between requests apart from the fixed page size, so every action rebuilds the
    /// company id and filters from the request it receives.
    /// </summary>
    public class CompanyReportFinancialController : Controller
    {
        #region Params


        /// <summary>
        /// Rows per page for Data. It is used both to fetch a page and to work out PageCount, so
        /// changing it changes both together.
        /// </summary>
        private int pageSize = 10;

        #endregion


        /// <summary>
        /// Only users in the Company role reach this action. Every filter arrives as a string, so a
        /// default of "0" or "" means "not chosen" rather than a real id or value.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Payment_Branch_Ref = "0", string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Payment_Customer_Ref = "0", string CustomerBranchRel_CustomerGroup_Ref = "0", string Cash_ChargePlace_Ref = "", string Cash_Account_Ref = "0", string Cash_PaymentType_Ref = "", string Cash_User_Ref = "0", string Cash_NumberFrom = "", string Cash_NumberTo = "", string Cash_DocNumberFrom = "", string Cash_DocNumberTo = "", string Cash_RegDateFrom = "", string Cash_RegDateTo = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = "", string Payment_DateFrom = "", string Payment_DateTo = "", string Payment_PriceFrom = "", string Payment_PriceTo = "", string Cash_ChequeDateFrom = "", string Cash_ChequeDateTo = "", string Payment_Kind = "", string Is_Charge = "", string Cash_Cancel = "0", string CashDtl_WorkBook_Ref = "0", string Class_Closed = "0", string Keyword = "" , string Include_Transfer = "True")
        {
            // Starts empty so that, when parsing or the query throws, the partial view still gets
            // a list to render, with no rows.
            List<CashPaymentCredit> List = new List<CashPaymentCredit>();
            // The raw filter strings are echoed to the view before the try block, so the grid can
            // repeat the current filters even when a later step fails.
            ViewBag.Payment_Branch_Ref = Payment_Branch_Ref;
            ViewBag.Cash_Department_Ref = Cash_Department_Ref;
            ViewBag.Cash_Term_Ref = Cash_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Payment_Customer_Ref = Payment_Customer_Ref;
            ViewBag.CustomerBranchRel_CustomerGroup_Ref = CustomerBranchRel_CustomerGroup_Ref;
            ViewBag.Cash_ChargePlace_Ref = Cash_ChargePlace_Ref;
            ViewBag.Cash_Account_Ref = Cash_Account_Ref;
            ViewBag.Cash_PaymentType_Ref = Cash_PaymentType_Ref;
            ViewBag.Cash_User_Ref = Cash_User_Ref;
            ViewBag.Cash_NumberFrom = Cash_NumberFrom;
            ViewBag.Cash_NumberTo = Cash_NumberTo;
            ViewBag.Cash_DocNumberFrom = Cash_DocNumberFrom;
            ViewBag.Cash_DocNumberTo = Cash_DocNumberTo;
            ViewBag.Cash_RegDateFrom = Cash_RegDateFrom;
            ViewBag.Cash_RegDateTo = Cash_RegDateTo;
            ViewBag.CashDtl_DateFrom = CashDtl_DateFrom;
            ViewBag.CashDtl_DateTo = CashDtl_DateTo;
            ViewBag.Payment_DateFrom = Payment_DateFrom;
            ViewBag.Payment_DateTo = Payment_DateTo;
            ViewBag.Payment_PriceFrom = Payment_PriceFrom;
            ViewBag.Payment_PriceTo = Payment_PriceTo;
            ViewBag.Cash_ChequeDateFrom = Cash_ChequeDateFrom;
            ViewBag.Cash_ChequeDateTo = Cash_ChequeDateTo;
            ViewBag.Payment_Kind = Payment_Kind;
            ViewBag.Is_Charge = Is_Charge;
            ViewBag.Cash_Cancel = Cash_Cancel;
            ViewBag.CashDtl_WorkBook_Ref = CashDtl_WorkBook_Ref;
            ViewBag.Class_Closed = Class_Closed;
            ViewBag.Keyword = Keyword;
            ViewBag.Include_Transfer = Include_Transfer;
            // Paging and totals start at zero and are only overwritten after a successful query,
            // so a failed request renders with zero pages and zero sums.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.TotalKind1Price = 0;
            ViewBag.TotalKind0Price = 0;
            ViewBag.TotalPrice = 0;
            try
            {
                //Company Id
                long CompanyID = 0;
                // The company id comes from the encrypted cookie, not from the query string. If
                // the cookie or its CompanyID entry is missing, CompanyID stays 0 and is still
                // passed to the query.
                if (Request.Cookies["Solmedex"] != null)
                {
                    //Get Cookie
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        // A non-numeric value here throws, lands in the catch block and leaves the
                        // empty list in place.
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }
                }

                // Pattern for every reference-id filter: "0" becomes null (no filter), and any
                // other value must parse as a long. For example, "12" filters on 12, while "abc"
                // throws a FormatException, which the catch turns into an error message.
                long? parsePayment_Branch_Ref = null;
                if (Payment_Branch_Ref != "0")
                {
                    parsePayment_Branch_Ref = long.Parse(Payment_Branch_Ref);
                }

                long? parseCash_Department_Ref = null;
                if (Cash_Department_Ref != "0")
                {
                    parseCash_Department_Ref = long.Parse(Cash_Department_Ref);
                }

                long? parseCash_Term_Ref = null;
                if (Cash_Term_Ref != "0")
                {
                    parseCash_Term_Ref = long.Parse(Cash_Term_Ref);
                }

                long? parseCourse_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    parseCourse_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }

                long? parseClass_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    parseClass_Course_Ref = long.Parse(Class_Course_Ref);
                }

                long? parseRegistration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    parseRegistration_Class_Ref = long.Parse(Registration_Class_Ref);
                }

                long? parseClass_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    parseClass_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                }

                long? parsePayment_Customer_Ref = null;
                if (Payment_Customer_Ref != "0")
                {
                    parsePayment_Customer_Ref = long.Parse(Payment_Customer_Ref);
                }

                long? parseCustomerBranchRel_CustomerGroup_Ref = null;
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                {
                    parseCustomerBranchRel_CustomerGroup_Ref = long.Parse(CustomerBranchRel_CustomerGroup_Ref);
                }

                // Charge place and payment type references are kept as text, so their "no filter"
                // sentinel is the empty string, not "0".
                string parseCash_ChargePlace_Ref = null;
                if (Cash_ChargePlace_Ref != "")
                {
                    parseCash_ChargePlace_Ref = Cash_ChargePlace_Ref;
                }

                long? parseCash_Account_Ref = null;
                if (Cash_Account_Ref != "0")
                {
                    parseCash_Account_Ref = long.Parse(Cash_Account_Ref);
                }

                string parseCash_PaymentType_Ref = null;
                if (Cash_PaymentType_Ref != "")
                {
                    parseCash_PaymentType_Ref = Cash_PaymentType_Ref;
                }

                long? parseCash_User_Ref = null;
                if (Cash_User_Ref != "0")
                {
                    parseCash_User_Ref = long.Parse(Cash_User_Ref);
                }

                // Cash number bounds are optional; an empty string leaves that side of the range
                // open, so giving only From returns everything from that number up.
                long? parseCash_NumberFrom = null;
                if (Cash_NumberFrom != "")
                {
                    parseCash_NumberFrom = long.Parse(Cash_NumberFrom);
                }

                long? parseCash_NumberTo = null;
                if (Cash_NumberTo != "")
                {
                    parseCash_NumberTo = long.Parse(Cash_NumberTo);
                }

                // Document numbers are passed through as strings rather than parsed, so
                // non-numeric document numbers are accepted.
                string parseCash_DocNumberFrom = null;
                if (Cash_DocNumberFrom != "")
                {
                    parseCash_DocNumberFrom = Cash_DocNumberFrom;
                }

                string parseCash_DocNumberTo = null;
                if (Cash_DocNumberTo != "")
                {
                    parseCash_DocNumberTo = Cash_DocNumberTo;
                }

                DateTime? parseCash_RegDateFrom = null;
                if (Cash_RegDateFrom != "")
                {
                    // Dates arrive in the Persian calendar and are converted to DateTime before
                    // querying. A From bound uses the date-only conversion.
                    parseCash_RegDateFrom = GlobalFunctions.ConvertPersianDate(Cash_RegDateFrom);
                }

                DateTime? parseCash_RegDateTo = null;
                if (Cash_RegDateTo != "")
                {
                    // The To bound is built with 23, 59, 59, 996 so it lands late on the chosen
                    // day. That keeps records timed during that day inside the range instead of
                    // cutting it off at its start.
                    parseCash_RegDateTo = GlobalFunctions.ConvertPersianDateTime(Cash_RegDateTo, 23, 59, 59, 996);
                }

                DateTime? parseCashDtl_DateFrom = null;
                if (CashDtl_DateFrom != "")
                {
                    parseCashDtl_DateFrom = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                }

                DateTime? parseCashDtl_DateTo = null;
                if (CashDtl_DateTo != "")
                {
                    parseCashDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                }

                DateTime? parsePayment_DateFrom = null;
                if (Payment_DateFrom != "")
                {
                    parsePayment_DateFrom = GlobalFunctions.ConvertPersianDate(Payment_DateFrom);
                }

                DateTime? parsePayment_DateTo = null;
                if (Payment_DateTo != "")
                {
                    parsePayment_DateTo = GlobalFunctions.ConvertPersianDateTime(Payment_DateTo, 23, 59, 59, 996);
                }

                // decimal.Parse reads the value with the server's current culture number format,
                // and an unparsable price throws into the catch block.
                decimal? parsePayment_PriceFrom = null;
                if (Payment_PriceFrom != "")
                {
                    parsePayment_PriceFrom = decimal.Parse(Payment_PriceFrom);
                }

                decimal? parsePayment_PriceTo = null;
                if (Payment_PriceTo != "")
                {
                    parsePayment_PriceTo = decimal.Parse(Payment_PriceTo);
                }

                DateTime? parseCash_ChequeDateFrom = null;
                if (Cash_ChequeDateFrom != "")
                {
                    parseCash_ChequeDateFrom = GlobalFunctions.ConvertPersianDate(Cash_ChequeDateFrom);
                }

                DateTime? parseCash_ChequeDateTo = null;
                if (Cash_ChequeDateTo != "")
                {
                    parseCash_ChequeDateTo = GlobalFunctions.ConvertPersianDateTime(Cash_ChequeDateTo, 23, 59, 59, 996);
                }

                long? parseCashDtl_WorkBook_Ref = null;
                if (CashDtl_WorkBook_Ref != "0")
                {
                    parseCashDtl_WorkBook_Ref = long.Parse(CashDtl_WorkBook_Ref);
                }

                // byte.Parse rejects values outside 0–255 with an OverflowException. Kind values
                // are compared later as 0 and non-zero.
                byte? parsePayment_Kind = null;
                if (Payment_Kind != "")
                {
                    parsePayment_Kind = byte.Parse(Payment_Kind);
                }

                bool? parseIs_Charge = null;
                if (Is_Charge != "")
                {
                    // Empty means no filter. Exactly "1" gives true, and any other non-empty text,
                    // such as "0" or "yes", gives false.
                    parseIs_Charge = Is_Charge == "1" ? true : false;
                }

                bool? parseCash_Cancel = null;
                if (Cash_Cancel != "0")
                {
                    // Unlike Is_Charge, the sentinel here is "0". Only lower-case "true" gives
                    // true, so "True" or "false" both filter for false.
                    parseCash_Cancel = Cash_Cancel == "true" ? true : false ;
                }

                bool? parseClass_Closed = null;
                if (Class_Closed != "0")
                {
                    // Same rule as Cash_Cancel: "0" means no filter, and only lower-case "true"
                    // selects closed classes.
                    parseClass_Closed = Class_Closed == "true" ? true : false;
                }

                string parseKeyword = null;
                if (Keyword != "")
                {
                    // Digits are turned into Western digits first, then Arabic letter forms into
                    // Persian ones, so a keyword typed with either keyboard layout matches the
                    // same text.
                    parseKeyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                }

                // A zero or negative page request is treated as the first page before the query
                // runs.
                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }

                // A fresh totals holder is needed for the call below. It receives the count and
                // kind totals through the ref argument.
                TotalPayment totalPayment = new TotalPayment();
                // Include_Transfer is matched against "True" with exact case, so "true" or any
                // other value excludes transfers. totalPayment is filled by reference with the
                // total row count and the kind totals for the whole filtered set, not just this
                // page.
                List = CashPaymentCredit.SelectAllCashPaymentCreditReport(PageIndex, pageSize, ref totalPayment, CompanyID, parsePayment_Branch_Ref, parseCash_Department_Ref, parseCash_Term_Ref, parseCourse_CourseGroup_Ref, parseClass_Course_Ref, parseRegistration_Class_Ref, parseClass_ClassType_Ref, parsePayment_Customer_Ref, parseCustomerBranchRel_CustomerGroup_Ref, parseCash_ChargePlace_Ref, parseCash_Account_Ref, parseCash_PaymentType_Ref, parseCash_User_Ref, parseCash_NumberFrom, parseCash_NumberTo, parseCash_DocNumberFrom, parseCash_DocNumberTo, parseCash_RegDateFrom, parseCash_RegDateTo, parseCashDtl_DateFrom, parseCashDtl_DateTo, parsePayment_DateFrom, parsePayment_DateTo, parsePayment_PriceFrom, parsePayment_PriceTo, parseCash_ChequeDateFrom, parseCash_ChequeDateTo, parsePayment_Kind, parseIs_Charge, parseCash_Cancel, parseCashDtl_WorkBook_Ref, parseClass_Closed, parseKeyword , Include_Transfer == "True" ? true : false);
                // The page count is derived from the full filtered row count, not from the rows on
                // this page.
                int PageCount = GlobalFunctions.GetPageCount(totalPayment.TotalCount, pageSize);
                // A page past the end is clamped to the last page and fetched again. For example,
                // if PageCount comes back as 3 and page 5 was asked for, page 3 is queried. With
                // no rows, PageCount is 0, so no second query runs and PageIndex stays as
                // requested.
                if (PageIndex > PageCount && PageCount > 0)
                {
                    PageIndex = PageCount;
                    // Must pass exactly the same filters as the first call, or the clamped page
                    // would come from a different result set than the one the page count
                    // describes.
                    List = CashPaymentCredit.SelectAllCashPaymentCreditReport(PageIndex, pageSize, ref totalPayment, CompanyID, parsePayment_Branch_Ref, parseCash_Department_Ref, parseCash_Term_Ref, parseCourse_CourseGroup_Ref, parseClass_Course_Ref, parseRegistration_Class_Ref, parseClass_ClassType_Ref, parsePayment_Customer_Ref, parseCustomerBranchRel_CustomerGroup_Ref, parseCash_ChargePlace_Ref, parseCash_Account_Ref, parseCash_PaymentType_Ref, parseCash_User_Ref, parseCash_NumberFrom, parseCash_NumberTo, parseCash_DocNumberFrom, parseCash_DocNumberTo, parseCash_RegDateFrom, parseCash_RegDateTo, parseCashDtl_DateFrom, parseCashDtl_DateTo, parsePayment_DateFrom, parsePayment_DateTo, parsePayment_PriceFrom, parsePayment_PriceTo, parseCash_ChequeDateFrom, parseCash_ChequeDateTo, parsePayment_Kind, parseIs_Charge, parseCash_Cancel, parseCashDtl_WorkBook_Ref, parseClass_Closed, parseKeyword , Include_Transfer == "True" ? true : false);
                }

                // The clamped PageIndex is what the view receives, so its pager highlights the
                // page actually shown.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
                ViewBag.TotalKind1Price = totalPayment.TotalKind1Price;
                ViewBag.TotalKind0Price = totalPayment.TotalKind0Price;
                // The net total is kind 1 minus kind 0. For example, a kind 1 total of 500 and a
                // kind 0 total of 200 show as 300.
                ViewBag.TotalPrice = totalPayment.TotalKind1Price - totalPayment.TotalKind0Price;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the partial view still renders, with whatever List
                // held when the exception occurred.
                TempData["Error"] = ex.Message;
            }
            // The view is addressed by full path because it sits under CompanyReport/Financial
            // rather than under this controller's name.
            return PartialView("~/Views/CompanyReport/Financial/Data.cshtml", List);
        }

        /// <summary>
        /// Renders the filter page. The grid rows themselves are loaded separately through Data,
        /// and PageIndex is only echoed to the view here.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Created before the try so the view always gets a model. If a lookup fails, the lists
            // that were not reached stay as the model's defaults.
            FinancialReportModel model = new FinancialReportModel();
            ViewBag.PageIndex = PageIndex;
            // GroupID is always set to 0 here; the view reads it from ViewBag.
            ViewBag.GroupID = 0;
            try
            {
                //Company Id
                long CompanyID = 0;
                // Same cookie lookup as in Data. Without a company id, CompanyID stays 0 for the
                // payment type query below.
                if (Request.Cookies["Solmedex"] != null)
                {
                    //Get Cookie
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }
                }

                // Workbooks are loaded without the company id, while payment types below are
                // scoped by it.
                model.WorkBookList = Csh_WorkBook.SelectAllCsh_WorkBook();

                // The second argument is fixed to false for this report's list of payment types.
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);
            }
            catch (Exception ex)
            {                
                // The filter page still renders on failure, with the error in TempData for the
                // view to show.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyReport/Financial/Index.cshtml", model);
        }

        /// <summary>
        /// Accepts the same filters as Data, minus paging, and must parse them the same way.
        /// Otherwise the downloaded sheet would not match the grid on screen.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Payment_Branch_Ref = "0", string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Payment_Customer_Ref = "0", string CustomerBranchRel_CustomerGroup_Ref = "0", string Cash_ChargePlace_Ref = "", string Cash_Account_Ref = "0", string Cash_PaymentType_Ref = "", string Cash_User_Ref = "0", string Cash_NumberFrom = "", string Cash_NumberTo = "", string Cash_DocNumberFrom = "", string Cash_DocNumberTo = "", string Cash_RegDateFrom = "", string Cash_RegDateTo = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = "", string Payment_DateFrom = "", string Payment_DateTo = "", string Payment_PriceFrom = "", string Payment_PriceTo = "", string Cash_ChequeDateFrom = "", string Cash_ChequeDateTo = "", string Payment_Kind = "", string Is_Charge = "", string Cash_Cancel = "0", string CashDtl_WorkBook_Ref = "0", string Class_Closed = "0", string Keyword = "" , string Include_Transfer = "True")
        {
            
            // Starts as an empty stream; when building the sheet fails, the report page shows the error.
            System.IO.MemoryStream file = new System.IO.MemoryStream();

            // Every failure inside, from parsing to building the workbook, leads to the redirect
            // in the catch block rather than an empty download.
            try
            {


                //Company Id
                long CompanyID = 0;
                // Company id again comes only from the encrypted cookie, so the export is scoped
                // the same way as the grid.
                if (Request.Cookies["Solmedex"] != null)
                {
                    //Get Cookie
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    }
                }



                // From here the parsing repeats Data step by step: "0" or "" become null, other
                // values are parsed and throw on bad input.
                long? parsePayment_Branch_Ref = null;
                if (Payment_Branch_Ref != "0")
                {
                    parsePayment_Branch_Ref = long.Parse(Payment_Branch_Ref);
                }

                long? parseCash_Department_Ref = null;
                if (Cash_Department_Ref != "0")
                {
                    parseCash_Department_Ref = long.Parse(Cash_Department_Ref);
                }

                long? parseCash_Term_Ref = null;
                if (Cash_Term_Ref != "0")
                {
                    parseCash_Term_Ref = long.Parse(Cash_Term_Ref);
                }

                long? parseCourse_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    parseCourse_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }

                long? parseClass_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    parseClass_Course_Ref = long.Parse(Class_Course_Ref);
                }

                long? parseRegistration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    parseRegistration_Class_Ref = long.Parse(Registration_Class_Ref);
                }

                long? parseClass_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    parseClass_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                }

                long? parsePayment_Customer_Ref = null;
                if (Payment_Customer_Ref != "0")
                {
                    parsePayment_Customer_Ref = long.Parse(Payment_Customer_Ref);
                }

                long? parseCustomerBranchRel_CustomerGroup_Ref = null;
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                {
                    parseCustomerBranchRel_CustomerGroup_Ref = long.Parse(CustomerBranchRel_CustomerGroup_Ref);
                }

                string parseCash_ChargePlace_Ref = null;
                if (Cash_ChargePlace_Ref != "")
                {
                    parseCash_ChargePlace_Ref = Cash_ChargePlace_Ref;
                }

                long? parseCash_Account_Ref = null;
                if (Cash_Account_Ref != "0")
                {
                    parseCash_Account_Ref = long.Parse(Cash_Account_Ref);
                }

                string parseCash_PaymentType_Ref = null;
                if (Cash_PaymentType_Ref != "")
                {
                    parseCash_PaymentType_Ref = Cash_PaymentType_Ref;
                }

                long? parseCash_User_Ref = null;
                if (Cash_User_Ref != "0")
                {
                    parseCash_User_Ref = long.Parse(Cash_User_Ref);
                }

                long? parseCash_NumberFrom = null;
                if (Cash_NumberFrom != "")
                {
                    parseCash_NumberFrom = long.Parse(Cash_NumberFrom);
                }

                long? parseCash_NumberTo = null;
                if (Cash_NumberTo != "")
                {
                    parseCash_NumberTo = long.Parse(Cash_NumberTo);
                }

                string parseCash_DocNumberFrom = null;
                if (Cash_DocNumberFrom != "")
                {
                    parseCash_DocNumberFrom = Cash_DocNumberFrom;
                }

                string parseCash_DocNumberTo = null;
                if (Cash_DocNumberTo != "")
                {
                    parseCash_DocNumberTo = Cash_DocNumberTo;
                }

                DateTime? parseCash_RegDateFrom = null;
                if (Cash_RegDateFrom != "")
                {
                    parseCash_RegDateFrom = GlobalFunctions.ConvertPersianDate(Cash_RegDateFrom);
                }

                DateTime? parseCash_RegDateTo = null;
                if (Cash_RegDateTo != "")
                {
                    // As in Data, the To date is set late in the day so that day's records are
                    // included.
                    parseCash_RegDateTo = GlobalFunctions.ConvertPersianDateTime(Cash_RegDateTo, 23, 59, 59, 996);
                }

                DateTime? parseCashDtl_DateFrom = null;
                if (CashDtl_DateFrom != "")
                {
                    parseCashDtl_DateFrom = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                }

                DateTime? parseCashDtl_DateTo = null;
                if (CashDtl_DateTo != "")
                {
                    parseCashDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                }

                DateTime? parsePayment_DateFrom = null;
                if (Payment_DateFrom != "")
                {
                    parsePayment_DateFrom = GlobalFunctions.ConvertPersianDate(Payment_DateFrom);
                }

                DateTime? parsePayment_DateTo = null;
                if (Payment_DateTo != "")
                {
                    parsePayment_DateTo = GlobalFunctions.ConvertPersianDateTime(Payment_DateTo, 23, 59, 59, 996);
                }

                decimal? parsePayment_PriceFrom = null;
                if (Payment_PriceFrom != "")
                {
                    parsePayment_PriceFrom = decimal.Parse(Payment_PriceFrom);
                }

                decimal? parsePayment_PriceTo = null;
                if (Payment_PriceTo != "")
                {
                    parsePayment_PriceTo = decimal.Parse(Payment_PriceTo);
                }

                DateTime? parseCash_ChequeDateFrom = null;
                if (Cash_ChequeDateFrom != "")
                {
                    parseCash_ChequeDateFrom = GlobalFunctions.ConvertPersianDate(Cash_ChequeDateFrom);
                }

                DateTime? parseCash_ChequeDateTo = null;
                if (Cash_ChequeDateTo != "")
                {
                    parseCash_ChequeDateTo = GlobalFunctions.ConvertPersianDateTime(Cash_ChequeDateTo, 23, 59, 59, 996);
                }

                long? parseCashDtl_WorkBook_Ref = null;
                if (CashDtl_WorkBook_Ref != "0")
                {
                    parseCashDtl_WorkBook_Ref = long.Parse(CashDtl_WorkBook_Ref);
                }

                byte? parsePayment_Kind = null;
                if (Payment_Kind != "")
                {
                    parsePayment_Kind = byte.Parse(Payment_Kind);
                }

                bool? parseIs_Charge = null;
                if (Is_Charge != "")
                {
                    parseIs_Charge = Is_Charge == "1" ? true : false;
                }

                bool? parseCash_Cancel = null;
                if (Cash_Cancel != "0")
                {
                    // Only lower-case "true" yields true; any other value except "0" filters for
                    // false.
                    parseCash_Cancel = Cash_Cancel == "true" ? true : false;
                }

                bool? parseClass_Closed = null;
                if (Class_Closed != "0")
                {
                    parseClass_Closed = Class_Closed == "true" ? true : false;
                }

                string parseKeyword = null;
                if (Keyword != "")
                {
                    // Keyword normalization matches Data, so the same text finds the same rows in
                    // the grid and the export.
                    parseKeyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                }

                //Select DataTable
                DataTable dt = CashPaymentCredit.SelectAllCashPaymentCreditReportDT(CompanyID, parsePayment_Branch_Ref, parseCash_Department_Ref, parseCash_Term_Ref, parseCourse_CourseGroup_Ref, parseClass_Course_Ref, parseRegistration_Class_Ref, parseClass_ClassType_Ref, parsePayment_Customer_Ref, parseCustomerBranchRel_CustomerGroup_Ref, parseCash_ChargePlace_Ref, parseCash_Account_Ref, parseCash_PaymentType_Ref, parseCash_User_Ref, parseCash_NumberFrom, parseCash_NumberTo, parseCash_DocNumberFrom, parseCash_DocNumberTo, parseCash_RegDateFrom, parseCash_RegDateTo, parseCashDtl_DateFrom, parseCashDtl_DateTo, parsePayment_DateFrom, parsePayment_DateTo, parsePayment_PriceFrom, parsePayment_PriceTo, parseCash_ChequeDateFrom, parseCash_ChequeDateTo, parsePayment_Kind, parseIs_Charge, parseCash_Cancel, parseCashDtl_WorkBook_Ref, parseClass_Closed, parseKeyword , Include_Transfer == "True" ? true : false);
                // The table name is set before conversion, for DataTableToExcel to use.
                dt.TableName = "Financial";
                // Three string columns are added for display, because the raw kind is a number and
                // the raw dates are Gregorian DateTime values.
                dt.Columns.Add("Kind", System.Type.GetType("System.String"));
                dt.Columns.Add("Date", System.Type.GetType("System.String"));
                dt.Columns.Add("ChequeDate", System.Type.GetType("System.String"));
                foreach (DataRow dr in dt.Rows)
                {
                    // Kind 0 gets one Persian label and every other kind value gets the other,
                    // mirroring the split behind TotalKind0Price and TotalKind1Price.
                    dr["Kind"] = Convert.ToByte(dr["Payment_Kind"]) == 0 ? "پرداخت" : "دریافت";
                    // Null dates are skipped, so Date and ChequeDate stay empty for those rows
                    // instead of failing in Convert.ToDateTime.
                    if (dr["Payment_Date"] != System.DBNull.Value)
                    {
                        dr["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Payment_Date"]));
                    }
                    if (dr["Cash_ChequeDate"] != System.DBNull.Value)
                    {
                        dr["ChequeDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Cash_ChequeDate"]));
                    }
                }


                // Pairs source column names, including the three added above, with the Persian
                // header text for the sheet.
                System.Collections.Specialized.NameValueCollection conversion = new System.Collections.Specialized.NameValueCollection();
                conversion.Add("Branch_Name", "شعبه");
                conversion.Add("Kind", "نوع");
                conversion.Add("Date", "تاریخ");
                conversion.Add("ChequeDate", "سررسید");
                conversion.Add("Cash_Number", "شماره سند");
                conversion.Add("Cash_DocNumber", "شماره رسید");
                conversion.Add("Customer_FName", "نام");
                conversion.Add("Customer_LName", "نام خانوادگی");
                conversion.Add("Payment_Price", "مبلغ");
                conversion.Add("PaymentType_Name", "نوع دریافت و پرداخت");
                conversion.Add("Account_Name", "حساب");
                conversion.Add("ChargePlace_Name", "مرکز هزینه");
                conversion.Add("Cash_BankName", "بانک");
                conversion.Add("Cash_ChequeNumber", "شماره چک");
                conversion.Add("Cash_RefferenceNumber", "شماره پیگیری");
                conversion.Add("Course_Name", "دوره");
                conversion.Add("Cash_PayTo", "در وجه");
                conversion.Add("Cash_Description", "شرح");

                // The converter's stream replaces the empty one created at the top and becomes the
                // download body.
                file = DataTableToExcel.Convert(dt, conversion);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Sends the user back to the filter page with the same query string, so the
                // filters they chose are kept while the error is shown.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The stream is sent with the content type application/ms-excel and the file name
            // Financial.xlsx.
            return File(file, "application/ms-excel", "Financial.xlsx");
        }
    }
}
