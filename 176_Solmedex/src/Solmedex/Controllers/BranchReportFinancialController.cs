/*
 * Serves a branch-scoped financial report of cash payments through three actions: Index builds the
 * filter page with its lookup lists, Data returns one page of matching rows with totals as a
 * partial view, and Excel returns every matching row as a spreadsheet file. Data and Excel take
 * the same text filters and turn each into a nullable value by the same rules, where "0" or ""
 * switches a filter off. Both then pass these values in the same order to CashPaymentCredit
 * queries. Company and branch come from the encrypted Solmedex cookie on each call, not from the
 * request parameters. Each action catches any failure and puts its message in TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Stimulsoft.Report;
using System.Data;
using System.Collections.Specialized;
using System.Text;

namespace Solmedex.Controllers
{
    public class BranchReportFinancialController : Controller
    {
        /// <summary>
        /// Rows per page for Data. It is passed both to the paged query and to the page count, so
        /// the two stay in step. Excel does not use it and returns all rows.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Any parse failure in the filters, cookie or query lands in the catch, so the partial
        /// view is still rendered with the zeroed ViewBag values set before the try. Id filters use
        /// "0" as their off value, while text, number and date filters use "". Cash_ChargePlace_Ref
        /// and Cash_PaymentType_Ref use "" and are passed on as strings without parsing.
        /// </summary>
        [Authorize(Roles = "Branch")]
		public PartialViewResult Data(int PageIndex = 1,
            string Cash_Department_Ref = "0", 
            string Cash_Term_Ref = "0", 
            string Course_CourseGroup_Ref = "0", 
            string Class_Course_Ref = "0", 
            string Registration_Class_Ref = "0", 
            string Class_ClassType_Ref = "0", 
            string Payment_Customer_Ref = "0", 
            string CustomerBranchRel_CustomerGroup_Ref = "0", 
            string Cash_ChargePlace_Ref = "", 
            string Cash_Account_Ref = "0", 
            string Cash_PaymentType_Ref = "", 
            string Cash_User_Ref = "0", 
            string Cash_NumberFrom = "", 
            string Cash_NumberTo = "", 
            string Cash_DocNumberFrom = "", 
            string Cash_DocNumberTo = "", 
            string Cash_RegDateFrom = "", 
            string Cash_RegDateTo = "", 
            string CashDtl_DateFrom = "", 
            string CashDtl_DateTo = "", 
            string Payment_DateFrom = "", 
            string Payment_DateTo = "", 
            string Payment_PriceFrom = "", 
            string Payment_PriceTo = "", 
            string Cash_ChequeDateFrom = "", 
            string Cash_ChequeDateTo = "", 
            string Payment_Kind = "", 
            string Is_Charge = "", 
            string Cash_Cancel = "0", 
            string CashDtl_WorkBook_Ref = "0", 
            string Class_Closed = "0", 
            string Keyword = "",
            string Include_Transfer = "True")
        {
            // Starts empty and is replaced only by a successful query result. The partial view
            // therefore never gets a null list, even when the first query throws.
            List<CashPaymentCredit> List = new List<CashPaymentCredit>();

            // Each filter is echoed back as the raw text it arrived in, not its parsed form. The
            // view receives the same values the client sent, including the "0" and "" off markers.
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

            // Set before the try so the view finds these keys even when parsing or the query
            // throws and the lines that fill them later are skipped.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.TotalKind1Price = 0;
            ViewBag.TotalKind0Price = 0;
            ViewBag.TotalPrice = 0;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                // Without the cookie, or with an empty entry, both ids stay 0 and are still passed
                // to the query as 0. A present but non-numeric entry makes long.Parse throw, and
                // the whole request ends in the catch.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(ck["BranchID"]))
                        BranchID = long.Parse(ck["BranchID"]);
                    if (!String.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                // Each id filter stays null only when its text is exactly "0" and is otherwise
                // parsed as long. An empty string is not an off value for these and throws a
                // FormatException, which the catch reports.
                long? Cash_Department_RefFilter = null;
                if (Cash_Department_Ref != "0")
                    Cash_Department_RefFilter = long.Parse(Cash_Department_Ref);
                long? Cash_Term_RefFilter = null;
                if (Cash_Term_Ref != "0")
                    Cash_Term_RefFilter = long.Parse(Cash_Term_Ref);
                long? Course_CourseGroup_RefFilter = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefFilter = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course_RefFilter = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefFilter = long.Parse(Class_Course_Ref);
                long? Registration_Class_RefFilter = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefFilter = long.Parse(Registration_Class_Ref);
                long? Class_ClassType_RefFilter = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_RefFilter = long.Parse(Class_ClassType_Ref);
                long? Payment_Customer_RefFilter = null;
                if (Payment_Customer_Ref != "0")
                    Payment_Customer_RefFilter = long.Parse(Payment_Customer_Ref);
                long? CustomerBranchRel_CustomerGroup_RefFilter = null;
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                    CustomerBranchRel_CustomerGroup_RefFilter = long.Parse(CustomerBranchRel_CustomerGroup_Ref);
                // Charge place is kept as text and only "" turns it off, so a value of "0" is
                // passed through as the string "0".
                string Cash_ChargePlace_RefFilter = null;
                if (Cash_ChargePlace_Ref != "")
                    Cash_ChargePlace_RefFilter = Cash_ChargePlace_Ref;
                long? Cash_Account_RefFilter = null;
                if (Cash_Account_Ref != "0")
                    Cash_Account_RefFilter = long.Parse(Cash_Account_Ref);
                string Cash_PaymentType_RefFilter = null;
                if (Cash_PaymentType_Ref != "")
                    Cash_PaymentType_RefFilter = Cash_PaymentType_Ref;
                long? Cash_User_RefFilter = null;
                if (Cash_User_Ref != "0")
                    Cash_User_RefFilter = long.Parse(Cash_User_Ref);
                // Number ranges use "" as their off value, and either bound may be set alone while
                // the other stays null.
                long? Cash_NumberFromFilter = null;
                if (Cash_NumberFrom != "")
                    Cash_NumberFromFilter = long.Parse(Cash_NumberFrom);
                long? Cash_NumberToFilter = null;
                if (Cash_NumberTo != "")
                    Cash_NumberToFilter = long.Parse(Cash_NumberTo);
                string Cash_DocNumberFromFilter = null;
                if (Cash_DocNumberFrom != "")
                    Cash_DocNumberFromFilter = Cash_DocNumberFrom;
                string Cash_DocNumberToFilter = null;
                if (Cash_DocNumberTo != "")
                    Cash_DocNumberToFilter = Cash_DocNumberTo;
                // From dates are converted with no time parts, while each To date passes 23, 59,
                // 59, 996 as extra parts. The upper bound therefore sits late on the given day
                // instead of at its start, so a From and To of the same day still span that day.
                DateTime? Cash_RegDateFromFilter = null;
                if (Cash_RegDateFrom != "")
                    Cash_RegDateFromFilter = GlobalFunctions.ConvertPersianDate(Cash_RegDateFrom);
                DateTime? Cash_RegDateToFilter = null;
                if (Cash_RegDateTo != "")
                    Cash_RegDateToFilter = GlobalFunctions.ConvertPersianDateTime(Cash_RegDateTo, 23, 59, 59, 996);
                DateTime? CashDtl_DateFromFilter = null;
                if (CashDtl_DateFrom != "")
                    CashDtl_DateFromFilter = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                DateTime? CashDtl_DateToFilter = null;
                if (CashDtl_DateTo != "")
                    CashDtl_DateToFilter = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                DateTime? Payment_DateFromFilter = null;
                if (Payment_DateFrom != "")
                    Payment_DateFromFilter = GlobalFunctions.ConvertPersianDate(Payment_DateFrom);
                DateTime? Payment_DateToFilter = null;
                if (Payment_DateTo != "")
                    Payment_DateToFilter = GlobalFunctions.ConvertPersianDateTime(Payment_DateTo, 23, 59, 59, 996);
                DateTime? Cash_ChequeDateFromFilter = null;
                if (Cash_ChequeDateFrom != "")
                    Cash_ChequeDateFromFilter = GlobalFunctions.ConvertPersianDate(Cash_ChequeDateFrom);
                DateTime? Cash_ChequeDateToFilter = null;
                if (Cash_ChequeDateTo != "")
                    Cash_ChequeDateToFilter = GlobalFunctions.ConvertPersianDateTime(Cash_ChequeDateTo, 23, 59, 59, 996);
                // decimal.Parse uses the current culture, so the price text must match that
                // culture's number format or the request fails into the catch.
                decimal? Payment_PriceFromFilter = null;
                if (Payment_PriceFrom != "")
                    Payment_PriceFromFilter = decimal.Parse(Payment_PriceFrom);
                decimal? Payment_PriceToFilter = null;
                if (Payment_PriceTo != "")
                    Payment_PriceToFilter = decimal.Parse(Payment_PriceTo);
                // The work book filter follows the id rule: "0" is off and anything else is parsed
                // as long.
                long? CashDtl_WorkBook_RefFilter = null;
                if (CashDtl_WorkBook_Ref != "0")
                    CashDtl_WorkBook_RefFilter = long.Parse(CashDtl_WorkBook_Ref);
                // Payment kind is parsed as a byte, so only 0 to 255 is accepted and other text
                // throws. The Excel action labels rows by this same value, splitting 0 from
                // everything else.
                byte? Payment_KindFilter = null;
                if (Payment_Kind != "")
                    Payment_KindFilter = byte.Parse(Payment_Kind);
                // Is_Charge is off only when empty. "1" selects true, and every other non-empty
                // value, "0" included, selects false.
                bool? Is_ChargeFilter = null;
                if (Is_Charge != "")
                    Is_ChargeFilter = Is_Charge == "1";
                // Here "0" is the off value and exactly "true" in lower case selects true. Any
                // other text, including "True" or "false", selects false.
                bool? Cash_CancelFilter = null;
                if (Cash_Cancel != "0")
                    Cash_CancelFilter = Cash_Cancel == "true";
                // Same three-way rule as Cash_Cancel: "0" is off, exactly "true" is true, and
                // anything else is false.
                bool? Class_ClosedFilter = null;
                if (Class_Closed != "0")
                    Class_ClosedFilter = Class_Closed == "true";
                // The keyword goes through PersianArabicNumberToEnglish and then ArabicToPersian,
                // in that order, before reaching the query. An empty keyword skips both and passes
                // null.
                string KeywordFilter = null;
                if (Keyword != "")
                    KeywordFilter = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                // A zero or negative page index is raised to 1. An index past the last page is
                // handled after the count is known.
                int PageIndexToUse = PageIndex;
                if (PageIndexToUse <= 0)
                    PageIndexToUse = 1;

                // TotalPayment is passed by ref and read afterwards for TotalCount and the two
                // kind totals, so the code relies on the query filling this object.
                TotalPayment TotalPayment = new QuameTia.TotalPayment();
                // The filters are positional and must follow the query's parameter order. Many
                // share a type, such as the long? ids and the DateTime? bounds, so a swapped pair
                // would still compile. Include_Transfer is compared case-sensitively, so only
                // "True" passes true.
                List = CashPaymentCredit.SelectAllCashPaymentCreditReport(PageIndexToUse,
                                                                    pageSize,
                                                                   ref TotalPayment,
                    CompanyID, BranchID,
                    Cash_Department_RefFilter,
                    Cash_Term_RefFilter,
                    Course_CourseGroup_RefFilter,
                    Class_Course_RefFilter,
                    Registration_Class_RefFilter,
                    Class_ClassType_RefFilter,
                    Payment_Customer_RefFilter,
                    CustomerBranchRel_CustomerGroup_RefFilter,
                    Cash_ChargePlace_RefFilter,
                    Cash_Account_RefFilter,
                    Cash_PaymentType_RefFilter,
                    Cash_User_RefFilter,
                    Cash_NumberFromFilter,
                    Cash_NumberToFilter,
                    Cash_DocNumberFromFilter,
                    Cash_DocNumberToFilter,
                    Cash_RegDateFromFilter,
                    Cash_RegDateToFilter,
                    CashDtl_DateFromFilter,
                    CashDtl_DateToFilter,
                    Payment_DateFromFilter,
                    Payment_DateToFilter,
                    Payment_PriceFromFilter,
                    Payment_PriceToFilter,
                    Cash_ChequeDateFromFilter,
                    Cash_ChequeDateToFilter,
                    Payment_KindFilter,
                    Is_ChargeFilter,
                    Cash_CancelFilter,
                    CashDtl_WorkBook_RefFilter,
                    Class_ClosedFilter,
                    KeywordFilter,
                    Include_Transfer == "True");

                // The page count is built from TotalCount of the whole filtered set, not from the
                // number of rows in the page just returned.
                int PageCount = GlobalFunctions.GetPageCount(TotalPayment.TotalCount, pageSize);

                // A page index beyond the last page is clamped, and the query runs again for that
                // page with the same filters. For example, asking for page 7 when PageCount is 3
                // fetches page 3 and reports PageIndex 3. With no matching rows PageCount is 0, no
                // second query runs, and the requested index is kept.
                if (PageIndexToUse > PageCount && PageCount > 0)
                {
                    PageIndexToUse = PageCount;
                    // Repeats the first call with only the page index changed and refills
                    // TotalPayment. If this call throws, List still holds the first call's rows
                    // while PageCount and PageIndex keep their zeroed values.
                    List = CashPaymentCredit.SelectAllCashPaymentCreditReport(PageIndexToUse,
                                                                        pageSize,
                                                                       ref TotalPayment,
                        CompanyID, BranchID,
                        Cash_Department_RefFilter,
                        Cash_Term_RefFilter,
                        Course_CourseGroup_RefFilter,
                        Class_Course_RefFilter,
                        Registration_Class_RefFilter,
                        Class_ClassType_RefFilter,
                        Payment_Customer_RefFilter,
                        CustomerBranchRel_CustomerGroup_RefFilter,
                        Cash_ChargePlace_RefFilter,
                        Cash_Account_RefFilter,
                        Cash_PaymentType_RefFilter,
                        Cash_User_RefFilter,
                        Cash_NumberFromFilter,
                        Cash_NumberToFilter,
                        Cash_DocNumberFromFilter,
                        Cash_DocNumberToFilter,
                        Cash_RegDateFromFilter,
                        Cash_RegDateToFilter,
                        CashDtl_DateFromFilter,
                        CashDtl_DateToFilter,
                        Payment_DateFromFilter,
                        Payment_DateToFilter,
                        Payment_PriceFromFilter,
                        Payment_PriceToFilter,
                        Cash_ChequeDateFromFilter,
                        Cash_ChequeDateToFilter,
                        Payment_KindFilter,
                        Is_ChargeFilter,
                        Cash_CancelFilter,
                        CashDtl_WorkBook_RefFilter,
                        Class_ClosedFilter,
                        KeywordFilter,
                        Include_Transfer == "True");
                }

                // Reached only when the queries succeed; otherwise the view keeps the 0 values set
                // before the try.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndexToUse;

                ViewBag.TotalKind1Price = TotalPayment.TotalKind1Price;
                ViewBag.TotalKind0Price = TotalPayment.TotalKind0Price;
                // The net total is kind 1 minus kind 0. For example, a kind 1 total of 500 and a
                // kind 0 total of 200 give 300, and the result goes negative when kind 0 is
                // larger.
                ViewBag.TotalPrice = TotalPayment.TotalKind1Price - TotalPayment.TotalKind0Price;
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            // The partial always uses the Data view under BranchReport/Financial and receives
            // List. List is empty when the first query failed.
            return PartialView("~/Views/BranchReport/Financial/Data.cshtml", List);
        }

		/// <summary>
		/// Builds the filter page model with the branch's users, the work books, the signed-in
		/// user's accounts and the company's payment types. The lists are loaded one after another,
		/// so a failure keeps those loaded before it and leaves the rest as FinancialReportModel
		/// starts them.
		/// </summary>
		[Authorize(Roles = "Branch")]
		public ActionResult Index(int PageIndex = 1)
        {
            // Created before the try so the view always gets a model, even when every lookup
            // fails.
            FinancialReportModel Model = new FinancialReportModel();

            // PageIndex is passed on unchecked, unlike in Data, which raises values below 1.
            // GroupID is always 0 here.
            ViewBag.PageIndex = PageIndex;
            ViewBag.GroupID = 0;

            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                    if (!String.IsNullOrEmpty(ck["BranchID"]))
                        BranchID = long.Parse(ck["BranchID"]);
                }

                // Page 1 with int.MaxValue as page size asks for all of the branch's users in one
                // page; the empty string is passed as the last argument.
                Model.UserList = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "");
                Model.WorkBookList = Csh_WorkBook.SelectAllCsh_WorkBook();
                // Accounts are narrowed by the signed-in user's name as well as the company and
                // branch ids from the cookie.
                Model.AccountList = Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, null, false);
                Model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }

            return View("~/Views/BranchReport/Financial/Index.cshtml", Model);
        }

        /// <summary>
        /// Takes the same filters as Data minus PageIndex and parses them by the same rules, so a
        /// parsing change has to be made in both actions to keep the grid and the file in step. It
        /// queries all matching rows as a DataTable, adds display columns and returns the result as
        /// a file. On failure it redirects to Index instead.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Cash_Department_Ref = "0", 
            string Cash_Term_Ref = "0", 
            string Course_CourseGroup_Ref = "0", 
            string Class_Course_Ref = "0", 
            string Registration_Class_Ref = "0", 
            string Class_ClassType_Ref = "0", 
            string Payment_Customer_Ref = "0", 
            string CustomerBranchRel_CustomerGroup_Ref = "0", 
            string Cash_ChargePlace_Ref = "", 
            string Cash_Account_Ref = "0", 
            string Cash_PaymentType_Ref = "", 
            string Cash_User_Ref = "0", 
            string Cash_NumberFrom = "", 
            string Cash_NumberTo = "", 
            string Cash_DocNumberFrom = "", 
            string Cash_DocNumberTo = "", 
            string Cash_RegDateFrom = "", 
            string Cash_RegDateTo = "", 
            string CashDtl_DateFrom = "", 
            string CashDtl_DateTo = "", 
            string Payment_DateFrom = "", 
            string Payment_DateTo = "", 
            string Payment_PriceFrom = "", 
            string Payment_PriceTo = "", 
            string Cash_ChequeDateFrom = "", 
            string Cash_ChequeDateTo = "", 
            string Payment_Kind = "", 
            string Is_Charge = "", 
            string Cash_Cancel = "0", 
            string CashDtl_WorkBook_Ref = "0", 
            string Class_Closed = "0", 
            string Keyword = "",
            string Include_Transfer = "True")
        {
            // Starts as an empty stream so the variable is assigned on every path. The success
            // path replaces it with the converter's output.
            System.IO.MemoryStream Excel = new System.IO.MemoryStream();
            try
            {
                // Company and branch are read as in Data; a missing cookie or empty entry leaves
                // both at 0.
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                    if (!String.IsNullOrEmpty(ck["BranchID"]))
                        BranchID = long.Parse(ck["BranchID"]);
                }

                // Same parsing rules as in Data, step for step, including "0" versus "" as off
                // values and the lowercase "true" rule for cancel and closed.
                long? Cash_Department_RefFilter = null;
                if (Cash_Department_Ref != "0")
                    Cash_Department_RefFilter = long.Parse(Cash_Department_Ref);
                long? Cash_Term_RefFilter = null;
                if (Cash_Term_Ref != "0")
                    Cash_Term_RefFilter = long.Parse(Cash_Term_Ref);
                long? Course_CourseGroup_RefFilter = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefFilter = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course_RefFilter = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefFilter = long.Parse(Class_Course_Ref);
                long? Registration_Class_RefFilter = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefFilter = long.Parse(Registration_Class_Ref);
                long? Class_ClassType_RefFilter = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_RefFilter = long.Parse(Class_ClassType_Ref);
                long? Payment_Customer_RefFilter = null;
                if (Payment_Customer_Ref != "0")
                    Payment_Customer_RefFilter = long.Parse(Payment_Customer_Ref);
                long? CustomerBranchRel_CustomerGroup_RefFilter = null;
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                    CustomerBranchRel_CustomerGroup_RefFilter = long.Parse(CustomerBranchRel_CustomerGroup_Ref);
                string Cash_ChargePlace_RefFilter = null;
                if (Cash_ChargePlace_Ref != "")
                    Cash_ChargePlace_RefFilter = Cash_ChargePlace_Ref;
                long? Cash_Account_RefFilter = null;
                if (Cash_Account_Ref != "0")
                    Cash_Account_RefFilter = long.Parse(Cash_Account_Ref);
                string Cash_PaymentType_RefFilter = null;
                if (Cash_PaymentType_Ref != "")
                    Cash_PaymentType_RefFilter = Cash_PaymentType_Ref;
                long? Cash_User_RefFilter = null;
                if (Cash_User_Ref != "0")
                    Cash_User_RefFilter = long.Parse(Cash_User_Ref);
                long? Cash_NumberFromFilter = null;
                if (Cash_NumberFrom != "")
                    Cash_NumberFromFilter = long.Parse(Cash_NumberFrom);
                long? Cash_NumberToFilter = null;
                if (Cash_NumberTo != "")
                    Cash_NumberToFilter = long.Parse(Cash_NumberTo);
                string Cash_DocNumberFromFilter = null;
                if (Cash_DocNumberFrom != "")
                    Cash_DocNumberFromFilter = Cash_DocNumberFrom;
                string Cash_DocNumberToFilter = null;
                if (Cash_DocNumberTo != "")
                    Cash_DocNumberToFilter = Cash_DocNumberTo;
                DateTime? Cash_RegDateFromFilter = null;
                if (Cash_RegDateFrom != "")
                    Cash_RegDateFromFilter = GlobalFunctions.ConvertPersianDate(Cash_RegDateFrom);
                DateTime? Cash_RegDateToFilter = null;
                if (Cash_RegDateTo != "")
                    Cash_RegDateToFilter = GlobalFunctions.ConvertPersianDateTime(Cash_RegDateTo, 23, 59, 59, 996);
                DateTime? CashDtl_DateFromFilter = null;
                if (CashDtl_DateFrom != "")
                    CashDtl_DateFromFilter = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                DateTime? CashDtl_DateToFilter = null;
                if (CashDtl_DateTo != "")
                    CashDtl_DateToFilter = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                DateTime? Payment_DateFromFilter = null;
                if (Payment_DateFrom != "")
                    Payment_DateFromFilter = GlobalFunctions.ConvertPersianDate(Payment_DateFrom);
                DateTime? Payment_DateToFilter = null;
                if (Payment_DateTo != "")
                    Payment_DateToFilter = GlobalFunctions.ConvertPersianDateTime(Payment_DateTo, 23, 59, 59, 996);
                DateTime? Cash_ChequeDateFromFilter = null;
                if (Cash_ChequeDateFrom != "")
                    Cash_ChequeDateFromFilter = GlobalFunctions.ConvertPersianDate(Cash_ChequeDateFrom);
                DateTime? Cash_ChequeDateToFilter = null;
                if (Cash_ChequeDateTo != "")
                    Cash_ChequeDateToFilter = GlobalFunctions.ConvertPersianDateTime(Cash_ChequeDateTo, 23, 59, 59, 996);
                decimal? Payment_PriceFromFilter = null;
                if (Payment_PriceFrom != "")
                    Payment_PriceFromFilter = decimal.Parse(Payment_PriceFrom);
                decimal? Payment_PriceToFilter = null;
                if (Payment_PriceTo != "")
                    Payment_PriceToFilter = decimal.Parse(Payment_PriceTo);
                long? CashDtl_WorkBook_RefFilter = null;
                if (CashDtl_WorkBook_Ref != "0")
                    CashDtl_WorkBook_RefFilter = long.Parse(CashDtl_WorkBook_Ref);
                byte? Payment_KindFilter = null;
                if (Payment_Kind != "")
                    Payment_KindFilter = byte.Parse(Payment_Kind);
                bool? Is_ChargeFilter = null;
                if (Is_Charge != "")
                    Is_ChargeFilter = Is_Charge == "1";
                bool? Cash_CancelFilter = null;
                if (Cash_Cancel != "0")
                    Cash_CancelFilter = Cash_Cancel == "true";
                bool? Class_ClosedFilter = null;
                if (Class_Closed != "0")
                    Class_ClosedFilter = Class_Closed == "true";
                string KeywordFilter = null;
                if (Keyword != "")
                    KeywordFilter = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                // Unlike in Data, this query takes no page index, page size or TotalPayment, so it
                // returns every matching row and no totals. The filters are positional here too
                // and must keep the same order.
                System.Data.DataTable dt = QuameTia.CashPaymentCredit.SelectAllCashPaymentCreditReportDT(
                    CompanyID, BranchID,
                    Cash_Department_RefFilter,
                    Cash_Term_RefFilter,
                    Course_CourseGroup_RefFilter,
                    Class_Course_RefFilter,
                    Registration_Class_RefFilter,
                    Class_ClassType_RefFilter,
                    Payment_Customer_RefFilter,
                    CustomerBranchRel_CustomerGroup_RefFilter,
                    Cash_ChargePlace_RefFilter,
                    Cash_Account_RefFilter,
                    Cash_PaymentType_RefFilter,
                    Cash_User_RefFilter,
                    Cash_NumberFromFilter,
                    Cash_NumberToFilter,
                    Cash_DocNumberFromFilter,
                    Cash_DocNumberToFilter,
                    Cash_RegDateFromFilter,
                    Cash_RegDateToFilter,
                    CashDtl_DateFromFilter,
                    CashDtl_DateToFilter,
                    Payment_DateFromFilter,
                    Payment_DateToFilter,
                    Payment_PriceFromFilter,
                    Payment_PriceToFilter,
                    Cash_ChequeDateFromFilter,
                    Cash_ChequeDateToFilter,
                    Payment_KindFilter,
                    Is_ChargeFilter,
                    Cash_CancelFilter,
                    CashDtl_WorkBook_RefFilter,
                    Class_ClosedFilter,
                    KeywordFilter,
                    Include_Transfer == "True");

                dt.TableName = "Financial";
                // These three string columns are added after the query returns, so they exist only
                // in this export. The loop below fills them with display text built from other
                // columns of each row.
                dt.Columns.Add("Kind", System.Type.GetType("System.String"));
                dt.Columns.Add("Date", System.Type.GetType("System.String"));
                dt.Columns.Add("ChequeDate", System.Type.GetType("System.String"));
                // Kind, Date and ChequeDate were added empty above, so only these three are filled
                // per row. Kind is "پرداخت" when Payment_Kind is 0 and "دریافت" for any other
                // value. A null Payment_Kind makes Convert.ToByte return 0, while DBNull throws and fails
                // the whole export.
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    dr["Kind"] = Convert.ToByte(dr["Payment_Kind"]) == (byte)0 ? "پرداخت" : "دریافت";
                    // A null date leaves the new column at DBNull, so the cell stays empty instead
                    // of showing a converted date.
                    if (dr["Payment_Date"] != DBNull.Value)
                        dr["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Payment_Date"]));
                    // ChequeDate is filled the same way from Cash_ChequeDate and stays empty for
                    // rows without a cheque date.
                    if (dr["Cash_ChequeDate"] != DBNull.Value)
                        dr["ChequeDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Cash_ChequeDate"]));
                }

                // Maps column names to the header text passed with the table to the converter. The
                // first three keys are the columns added above, and the rest name columns expected
                // in the query's result, so renaming a result column means renaming its key here
                // as well.
                System.Collections.Specialized.NameValueCollection nvc = new NameValueCollection();

                nvc.Add("Kind", "نوع");
                nvc.Add("Date", "تاریخ");
                nvc.Add("ChequeDate", "سررسید");
                nvc.Add("Cash_Number", "شماره سند");
                nvc.Add("Cash_DocNumber", "شماره رسید");
                nvc.Add("Customer_FName", "نام");
                nvc.Add("Customer_LName", "نام خانوادگی");
                nvc.Add("Payment_Price", "مبلغ");
                nvc.Add("PaymentType_Name", "نوع دریافت و پرداخت");
                nvc.Add("Account_Name", "حساب");
                nvc.Add("ChargePlace_Name", "مرکز هزینه");
                nvc.Add("Cash_BankName", "بانک");
                nvc.Add("Cash_ChequeNumber", "شماره چک");
                nvc.Add("Cash_RefferenceNumber", "شماره پیگیری");
                nvc.Add("Course_Name", "دوره");
                nvc.Add("Cash_PayTo", "در وجه");
                nvc.Add("Cash_Description", "شرح");

                // Replaces the empty stream created above. If anything before this line throws, the catch
                // returns to the report page with the error.
                Excel = DataTableToExcel.Convert(dt, nvc);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Request.Url.Query keeps its leading '?', so Index is called back with the same
                // parameters the export received, filters included.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The content type is the old Excel one while the name ends in .xlsx. On failure the report
            // page shows the error instead.
            return File(Excel, "application/ms-excel", "Financial.xlsx");
        }
    }
}
