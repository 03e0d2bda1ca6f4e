/*
 * Serves the branch cash-accounting screens: an index page with the user's accounts and payment
 * types, a filtered and paged list of cash, payment and credit records, and an action that posts
 * selected cash records into accounting documents. Every action first reads company and branch
 * IDs, and for posting also user and fiscal-year IDs, from the "Solmedex" cookie after
 * CookieSecurityProvider.Decrypt; a missing or empty value stays 0. Register reports through the
 * TempData keys Error, Message and Warning and always redirects to /Branch/Result. Data echoes
 * every filter back through ViewBag so the partial view can rebuild its filter form and pager.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// All actions require the "Branch" role and catch their own exceptions, putting the message in
    /// TempData["Error"] instead of letting it escape.
    /// </summary>
    public class BranchAccountingCashController : Controller
    {

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The model is created before the try block, so the view still renders if a lookup
            // throws; its lists are then left as the model sets them.
            BranchPaymentModel _model = new BranchPaymentModel();
            ViewBag.GroupID = 0;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                // Without the cookie both IDs stay 0, and the lookups below run with company and
                // branch 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // Accounts are filtered by company, branch and the signed-in user's name, so
                // different users of one branch can see different account lists.
                _model.AccountList = Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name);
                _model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchAccounting/Cash/Index.cshtml", _model);
        }

        /// <summary>
        /// Payment_ID is a comma-separated list of "kind-id" pairs; for example "1-15,1-16" posts
        /// cash records 15 and 16, and a kind of "0" loads a credit record instead. RegisterType
        /// "New" creates documents, with NewDocType "Group" putting every record in one document
        /// and any other value creating one document per record; any other RegisterType appends to
        /// the existing document numbered Document_Number.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Payment_ID = "0", string RegisterType = "New", string NewDocType = "Group", string Document_Date = "", string Document_Des = "", string Document_Number = "0", string CashTypeInDesc = "", string CashForInDesc = "")
        {
            // Declared outside the try so the cleanup after the outer catch can still see the
            // group document's ID.
            Acc_Document _doc = new Acc_Document();
            try
            {
                long CompanyID = 0;
                long UserID = 0;
                long YearID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                        YearID = long.Parse(cookie["YearID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // The fiscal year supplies the date range checked for new documents and the
                // Year_No stamped on them.
                var year = Pub_Year.SelectPub_Year(YearID);
                if (!string.IsNullOrEmpty(Payment_ID))
                {
                    DateTime _dt = DateTime.Now;
                    // With no date given, the latest document date of this year, company and
                    // branch is used, so a new document sorts with the most recent ones.
                    if (Document_Date == "")
                        _dt = Acc_Document.SelectAcc_DocumentMaxDate(YearID, CompanyID, BranchID);
                    else
                        _dt = GlobalFunctions.ConvertPersianDate(Document_Date);
                    if (RegisterType == "New")
                    {
                        // The range check applies only to new documents; when appending to an
                        // existing document, _dt is not used further.
                        if (year.Year_BeginDate > _dt || year.Year_EndDate < _dt)
                        {
                            TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                            return Redirect("/Branch/Result");
                        }
                        // A group document is inserted once, before the loop, and every posted
                        // record adds detail lines to it. InsertAcc_Document takes the object by
                        // ref, so _doc.Document_ID is available to the loop.
                        if (NewDocType == "Group")
                        {
                            // Digits are converted to English and Arabic letters to Persian, the
                            // same normalisation Data applies to Keyword.
                            _doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                            _doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                            _doc.Document_Date = _dt;
                            _doc.Document_Company_Ref = CompanyID;
                            _doc.Document_Branch_Ref = BranchID;
                            _doc.Document_User_Ref = UserID;
                            _doc.Document_Year_Ref = YearID;
                            _doc.Document_Year_No = (long)year.Year_No;
                            _doc.Document_Archive = false;
                            _doc.Document_Cancel = false;
                            _doc.Document_Control = false;
                            Acc_Document.InsertAcc_Document(ref _doc);
                        }
                    }
                    else
                    {
                        // A Document_ID of 0 is treated as "not found". int.Parse throws on a
                        // non-numeric number, which the outer catch reports.
                        _doc = Acc_Document.SelectAcc_DocumentByNumber(YearID, int.Parse(Document_Number), CompanyID, BranchID);
                        if (_doc.Document_ID == 0)
                        {
                            TempData["Error"] = "سند شماره " + Document_Number + " یافت نشد";
                            return Redirect("/Branch/Result");
                        }
                    }
                    // The three keys are reset to empty strings so the loop can append one line
                    // per record; any values from an earlier request are discarded.
                    TempData["Error"] = "";
                    TempData["Message"] = "";
                    TempData["Warning"] = "";
                    foreach (string _p_id in Payment_ID.Split(','))
                    {
                        string[] _ids = _p_id.Split('-');
                        // For credit entries only the record is loaded; nothing is posted or
                        // reported for them.
                        if (_ids[0] == "0")
                        {
                            Csh_Credit _cash = Csh_Credit.SelectCsh_Credit(long.Parse(_ids[1]));
                        }
                        else
                        {
                            Csh_Cash _cash = Csh_Cash.SelectCsh_Cash(long.Parse(_ids[1]));
                            // A cash record that already has a cash relation is reported as a
                            // warning and skipped, so posting the same record twice adds no second
                            // set of lines.
                            if (Acc_CashRel.ExistsAcc_CashRel(null, _cash.Cash_ID))
                                TempData["Warning"] = (string)TempData["Warning"] + "سند شماره " + _cash.Cash_Number + ": سند ثبت شده است\n";
                            else
                            {
                                // In per-record mode the same _doc object is filled again and
                                // inserted for each record, giving each record its own new
                                // document with the same description and date.
                                if (RegisterType == "New" && NewDocType != "Group")
                                {
                                    _doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                    _doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                    _doc.Document_Date = _dt;
                                    _doc.Document_Company_Ref = CompanyID;
                                    _doc.Document_Branch_Ref = BranchID;
                                    _doc.Document_User_Ref = UserID;
                                    _doc.Document_Year_Ref = YearID;
                                    _doc.Document_Year_No = (long)year.Year_No;
                                    _doc.Document_Archive = false;
                                    _doc.Document_Cancel = false;
                                    _doc.Document_Control = false;
                                    Acc_Document.InsertAcc_Document(ref _doc);
                                }
                                // Each record's insert has its own try, so one failing record adds
                                // its error line and the loop goes on with the rest.
                                try
                                {
                                    // The two flags are true only when the form sends the literal
                                    // "on", the value a checked HTML checkbox without a value
                                    // attribute submits.
                                    Acc_DocumentDtl.InsertAcc_DocumentDtlForCash(_doc.Document_ID, _cash.Cash_ID, YearID, CompanyID, BranchID, CashTypeInDesc == "on", CashForInDesc == "on");
                                    TempData["Message"] = (string)TempData["Message"] + "سند شماره " + _cash.Cash_Number + ": سند ثبت شد\n";
                                }
                                catch (Exception ex)
                                {
                                    TempData["Error"] = (string)TempData["Error"] + "سند شماره " + _cash.Cash_Number + ": " + ex.Message + "\n";
                                }
                                // If this record's document ended up with no detail lines, usually
                                // because the insert above failed, the empty per-record document
                                // is deleted. Any exception here is ignored so the messages
                                // gathered so far stay unchanged.
                                try
                                {
                                    if (RegisterType == "New" && NewDocType != "Group" && Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(_doc.Document_ID) == 0)
                                        Acc_Document.DeleteAcc_Document(_doc.Document_ID);
                                }
                                catch { }
                            }
                        }
                    }
                    // Keys that stayed empty are set to null, so the result page only gets entries
                    // that have text.
                    if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                        TempData["Error"] = null;
                    if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                        TempData["Message"] = null;
                    if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                        TempData["Warning"] = null;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            try
            {
                // Runs after the outer catch as well, so a group document left without detail
                // lines (for example, when every record was skipped or failed) is removed even
                // when an exception ended the loop early.
                if (RegisterType == "New" && NewDocType == "Group" && Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(_doc.Document_ID) == 0)
                    Acc_Document.DeleteAcc_Document(_doc.Document_ID);
            }
            catch { }
            return Redirect("/Branch/Result");
        }

        /// <summary>
        /// Filter arguments use "0" for "no filter" on ID fields and "" for text, number and date
        /// fields; both become null before the report query, which pages the result and fills a
        /// running total.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string PageSize = "10",
            string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Payment_Customer_Ref = "0", string CustomerBranchRel_CustomerGroup_Ref = "0",
            string Cash_ChargePlace_Ref = "", string Cash_Account_Ref = "0", string Cash_PaymentType_Ref = "", string Cash_NumberFrom = "", string Cash_NumberTo = "",
            string Cash_RegDateFrom = "", string Cash_RegDateTo = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = "", string Payment_DateFrom = "", string Payment_DateTo = "", string Payment_Kind = "", string Keyword = "")
        {
            List<CashPaymentCredit> _list = new List<CashPaymentCredit>();
            // The raw filter strings go back to the view unchanged, so the form keeps the user's
            // input even when parsing fails.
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
            ViewBag.Cash_NumberFrom = Cash_NumberFrom;
            ViewBag.Cash_NumberTo = Cash_NumberTo;
            ViewBag.Cash_RegDateFrom = Cash_RegDateFrom;
            ViewBag.Cash_RegDateTo = Cash_RegDateTo;
            ViewBag.CashDtl_DateFrom = CashDtl_DateFrom;
            ViewBag.CashDtl_DateTo = CashDtl_DateTo;
            ViewBag.Payment_DateFrom = Payment_DateFrom;
            ViewBag.Payment_DateTo = Payment_DateTo;
            ViewBag.Payment_Kind = Payment_Kind;
            ViewBag.Keyword = Keyword;
            ViewBag.PageSize = PageSize;
            // Paging values start at 0 so the view has them if the try block throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // A non-numeric PageSize or ID throws here and leaves an empty list with the error
                // in TempData.
                int _pageSize = int.Parse(PageSize);
                long? _Cash_Department_Ref = null;
                if (Cash_Department_Ref != "0")
                    _Cash_Department_Ref = long.Parse(Cash_Department_Ref);
                long? _Cash_Term_Ref = null;
                if (Cash_Term_Ref != "0")
                    _Cash_Term_Ref = long.Parse(Cash_Term_Ref);
                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                long? _Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                    _Class_Course_Ref = long.Parse(Class_Course_Ref);
                long? _Registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                    _Registration_Class_Ref = long.Parse(Registration_Class_Ref);
                long? _Class_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                    _Class_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                long? _Payment_Customer_Ref = null;
                if (Payment_Customer_Ref != "0")
                    _Payment_Customer_Ref = long.Parse(Payment_Customer_Ref);
                long? _CustomerBranchRel_CustomerGroup_Ref = null;
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                    _CustomerBranchRel_CustomerGroup_Ref = long.Parse(CustomerBranchRel_CustomerGroup_Ref);
                string _Cash_ChargePlace_Ref = null;
                if (Cash_ChargePlace_Ref != "")
                    _Cash_ChargePlace_Ref = Cash_ChargePlace_Ref;
                long? _Cash_Account_Ref = null;
                if (Cash_Account_Ref != "0")
                    _Cash_Account_Ref = long.Parse(Cash_Account_Ref);
                string _Cash_PaymentType_Ref = null;
                if (Cash_PaymentType_Ref != "")
                    _Cash_PaymentType_Ref = Cash_PaymentType_Ref;
                long? _Cash_NumberFrom = null;
                if (Cash_NumberFrom != "")
                    _Cash_NumberFrom = long.Parse(Cash_NumberFrom);
                long? _Cash_NumberTo = null;
                if (Cash_NumberTo != "")
                    _Cash_NumberTo = long.Parse(Cash_NumberTo);
                DateTime? _Cash_RegDateFrom = null;
                if (Cash_RegDateFrom != "")
                    _Cash_RegDateFrom = GlobalFunctions.ConvertPersianDate(Cash_RegDateFrom);
                DateTime? _Cash_RegDateTo = null;
                // Upper bounds on dates are set to 23:59:59.996 of that day, so records at any
                // time on the last chosen day are included; lower bounds use the date alone.
                if (Cash_RegDateTo != "")
                    _Cash_RegDateTo = GlobalFunctions.ConvertPersianDateTime(Cash_RegDateTo, 23, 59, 59, 996);
                DateTime? _CashDtl_DateFrom = null;
                if (CashDtl_DateFrom != "")
                    _CashDtl_DateFrom = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                DateTime? _CashDtl_DateTo = null;
                if (CashDtl_DateTo != "")
                    _CashDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                DateTime? _Payment_DateFrom = null;
                if (Payment_DateFrom != "")
                    _Payment_DateFrom = GlobalFunctions.ConvertPersianDate(Payment_DateFrom);
                DateTime? _Payment_DateTo = null;
                if (Payment_DateTo != "")
                    _Payment_DateTo = GlobalFunctions.ConvertPersianDateTime(Payment_DateTo, 23, 59, 59, 996);
                byte? _Payment_Kind = null;
                if (Payment_Kind != "")
                    _Payment_Kind = byte.Parse(Payment_Kind);
                string _Keyword = null;
                if (Keyword != "")
                    _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                // A page index of 0 or less is clamped to 1.
                int _pageIndex = PageIndex;
                if (_pageIndex <= 0)
                    _pageIndex = 1;
                TotalPayment _total = new TotalPayment();
                // The nulls and false fill report filters this screen does not offer; _total is
                // passed by ref and receives the total row count used for paging.
                _list = CashPaymentCredit.SelectAllCashPaymentCreditReport(_pageIndex, _pageSize, ref _total, CompanyID, BranchID, _Cash_Department_Ref, _Cash_Term_Ref,
                    _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref, _Class_ClassType_Ref, _Payment_Customer_Ref, _CustomerBranchRel_CustomerGroup_Ref,
                    _Cash_ChargePlace_Ref, _Cash_Account_Ref, _Cash_PaymentType_Ref, null, _Cash_NumberFrom, _Cash_NumberTo, null, null,
                    _Cash_RegDateFrom, _Cash_RegDateTo, _CashDtl_DateFrom, _CashDtl_DateTo, _Payment_DateFrom, _Payment_DateTo, null, null, null, null, _Payment_Kind, null, false, null, null,
                    _Keyword, true);
                // If the requested page is past the last page, the query is repeated for the last
                // page; for example, with a page count of 3 and PageIndex 5 the list is reloaded
                // for page 3. With no matching rows the page count is 0 and the first result is
                // kept.
                int _pageCount = GlobalFunctions.GetPageCount(_total.TotalCount, _pageSize);
                if (_pageIndex > _pageCount && _pageCount > 0)
                {
                    _pageIndex = _pageCount;
                    _list = CashPaymentCredit.SelectAllCashPaymentCreditReport(_pageIndex, _pageSize, ref _total, CompanyID, BranchID, _Cash_Department_Ref, _Cash_Term_Ref,
                        _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref, _Class_ClassType_Ref, _Payment_Customer_Ref, _CustomerBranchRel_CustomerGroup_Ref,
                        _Cash_ChargePlace_Ref, _Cash_Account_Ref, _Cash_PaymentType_Ref, null, _Cash_NumberFrom, _Cash_NumberTo, null, null,
                        _Cash_RegDateFrom, _Cash_RegDateTo, _CashDtl_DateFrom, _CashDtl_DateTo, _Payment_DateFrom, _Payment_DateTo, null, null, null, null, _Payment_Kind, null, false, null, null,
                        _Keyword, true);
                }
                // These are set only on success, so after an error the pager keeps the zero values
                // set earlier.
                ViewBag.PageCount = _pageCount;
                ViewBag.PageIndex = _pageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchAccounting/Cash/Data.cshtml", _list);
        }
    }
}
