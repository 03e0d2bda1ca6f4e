/*
 * Serves company-role users a cash accounting screen: Index loads the company's payment types,
 * Data returns one filtered, paged slice of cash/payment/credit records as a partial view, and
 * Register posts selected cash records into accounting documents. Each action reads the company,
 * user and year ids from the decrypted "Solmedex" cookie, and an id stays 0 when the cookie or its
 * key is missing. Register can post into one new shared document, into a new document per record,
 * or into an existing document found by number. Register reports per-record outcomes through
 * TempData and always redirects to /Company/Result.
 */
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyAccountingCashController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Starts empty so the view still gets a model when the lookup throws.
            List<Pub_PaymentType> lstPub_PaymentType = new List<Pub_PaymentType>();
            ViewBag.GroupID = 0;
            try
            {
                #region کوکی
                // Stays 0 without the cookie; a non-numeric CompanyID makes long.Parse throw, and
                // the catch below shows that message instead.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                #endregion

                lstPub_PaymentType = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID);
            }
            catch (Exception ex)
            {
                // The view is still rendered after an error, with whatever list was built so far.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyAccounting/Cash/Index.cshtml", lstPub_PaymentType);
        }
        /// <summary>
        /// Payment_ID is a comma-separated list of "kind-id" pairs, e.g. "1-15,1-22,0-7": kind "0"
        /// goes to the credit branch and any other kind is treated as a cash id. RegisterType "New"
        /// creates documents, and any other value appends to the existing document named by
        /// Document_Number. CashTypeInDesc and CashForInDesc count as true only when equal to "on".
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Payment_ID = "0", string RegisterType = "New", string NewDocType = "Group", string Document_Date = "", string Document_Des = ""
            , string Document_Number = "0", string CashTypeInDesc = "", string CashForInDesc = "")
        {
            // Declared outside the try so the cleanup after the catch can still read its
            // Document_ID; the existing-document path replaces it with the lookup result.
            Acc_Document objAcc_Document = new Acc_Document();
            try
            {
                #region کوکی
                long CompanyID = 0;
                long UserID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                        YearID = long.Parse(cookie["YearID"]);
                }
                #endregion
                Pub_Year objPub_Year = Pub_Year.SelectPub_Year(YearID);
                // An empty Payment_ID skips all posting, and only the cleanup and redirect run.
                if (!String.IsNullOrEmpty(Payment_ID))
                {
                    DateTime Document_DateD = DateTime.Now;
                    // Without a date, the latest document date for this year and company is used;
                    // otherwise the Persian calendar string is converted.
                    if (Document_Date == "")
                        Document_DateD = Acc_Document.SelectAcc_DocumentMaxDate(YearID, CompanyID);
                    else
                        Document_DateD = GlobalFunctions.ConvertPersianDate(Document_Date);

                    // Only new documents are range-checked; appending to an existing document
                    // keeps that document's own date.
                    if (RegisterType == "New")
                    {
                        // Both bounds are inclusive: a date equal to Year_BeginDate or
                        // Year_EndDate passes.
                        if (objPub_Year.Year_BeginDate > Document_DateD || objPub_Year.Year_EndDate < Document_DateD)
                        {
                            TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                            return Redirect("/Company/Result");
                        }

                        // Group mode inserts its single header before any cash record is checked;
                        // the cleanup after the outer catch removes it again if no detail was
                        // attached.
                        if (NewDocType == "Group")
                        {
                            // Persian/Arabic digits are turned into English digits first, then
                            // Arabic letters into Persian ones.
                            objAcc_Document.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                            objAcc_Document.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                            objAcc_Document.Document_Date = Document_DateD;
                            objAcc_Document.Document_Company_Ref = CompanyID;
                            objAcc_Document.Document_Branch_Ref = null;
                            objAcc_Document.Document_User_Ref = UserID;
                            objAcc_Document.Document_Year_Ref = YearID;
                            objAcc_Document.Document_Year_No = objPub_Year.Year_No;
                            objAcc_Document.Document_Archive = false;
                            objAcc_Document.Document_Cancel = false;
                            objAcc_Document.Document_Control = false;
                            // Passed by ref so the insert can fill in the Document_ID that the
                            // detail inserts below use.
                            Acc_Document.InsertAcc_Document(ref objAcc_Document);
                        }
                    }
                    else
                    {
                        // The number is looked up within this year and company; int.Parse throws
                        // on a non-numeric number and the outer catch reports it.
                        objAcc_Document = Acc_Document.SelectAcc_DocumentByNumber(YearID, int.Parse(Document_Number), CompanyID);
                        // A Document_ID of 0 means no document matched.
                        if (objAcc_Document.Document_ID == 0)
                        {
                            TempData["Error"] = "سند شماره " + Document_Number + " یافت نشد";
                            return Redirect("/Company/Result");
                        }
                    }




                    // The three keys start as empty strings so each record can append its own line
                    // with +=.
                    TempData["Error"] = "";
                    TempData["Message"] = "";
                    TempData["Warning"] = "";

                    string[] _Payment_ID = Payment_ID.Split(',');

                    for (int i = 0; i < _Payment_ID.Length; i++)
                    {
                        // Each entry needs a hyphen followed by a numeric id; otherwise the index
                        // or parse throws and the outer catch ends the whole loop.
                        string[] objKeyValue = _Payment_ID[i].Split('-');

                        if (objKeyValue[0] == "0")
                        {
                            //چک 
                            Csh_Credit.SelectCsh_Credit(long.Parse(objKeyValue[1]));
                        }
                        else
                        {
                            Csh_Cash objCsh_Cash = Csh_Cash.SelectCsh_Cash(long.Parse(objKeyValue[1]));

                            // A cash record already linked to a document only adds a warning, so
                            // resubmitting the same ids does not post them twice.
                            if (Acc_CashRel.ExistsAcc_CashRel(null, objCsh_Cash.Cash_ID))
                            {
                                TempData["Warning"] += "سند شماره " + objCsh_Cash.Cash_Number + ": سند ثبت شده است" + "\n";
                            }
                            else
                            {
                                // Per-record mode refills the same object and inserts a new header
                                // for every cash record not yet posted.
                                if (RegisterType == "New" && NewDocType != "Group")
                                {
                                    objAcc_Document.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                    objAcc_Document.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                    objAcc_Document.Document_Date = Document_DateD;
                                    objAcc_Document.Document_Company_Ref = CompanyID;
                                    objAcc_Document.Document_Branch_Ref = null;
                                    objAcc_Document.Document_User_Ref = UserID;
                                    objAcc_Document.Document_Year_Ref = YearID;
                                    objAcc_Document.Document_Year_No = objPub_Year.Year_No;
                                    objAcc_Document.Document_Archive = false;
                                    objAcc_Document.Document_Cancel = false;
                                    objAcc_Document.Document_Control = false;
                                    Acc_Document.InsertAcc_Document(ref objAcc_Document);
                                }
                                // Its own try means one failed detail insert adds an error line
                                // for that cash number and the loop goes on with the next record.
                                try
                                {
                                    Acc_DocumentDtl.InsertAcc_DocumentDtlForCash(objAcc_Document.Document_ID, objCsh_Cash.Cash_ID, YearID, CompanyID, null, CashTypeInDesc == "on", CashForInDesc == "on");
                                    TempData["Message"] += "سند شماره " + objCsh_Cash.Cash_Number + ": سند ثبت شد" + "\n";
                                }
                                catch (Exception ex)
                                {
                                    TempData["Error"] += "سند شماره " + objCsh_Cash.Cash_Number + ": " + ex.Message + "\n";
                                }
                                try
                                {
                                    // In per-record mode a header left without any detail is
                                    // deleted; failures here are swallowed so they do not replace
                                    // the messages already collected.
                                    if (RegisterType == "New" && NewDocType != "Group" && Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(objAcc_Document.Document_ID) == 0)
                                        Acc_Document.DeleteAcc_Document(objAcc_Document.Document_ID);
                                }
                                catch { }
                            }
                        }
                    }

                    // Keys that gathered no text become null, so the result page shows nothing for
                    // that category.
                    if (String.IsNullOrEmpty(TempData["Error"].ToString()))
                        TempData["Error"] = null;

                    if (String.IsNullOrEmpty(TempData["Message"].ToString()))
                        TempData["Message"] = null;

                    if (String.IsNullOrEmpty(TempData["Warning"].ToString()))
                        TempData["Warning"] = null;
                }
            }
            catch (Exception ex)
            {
                // Replaces any per-record error text already collected with this single message.
                TempData["Error"] = ex.Message;
            }
            try
            {
                // Also runs after an exception: in Group mode, when every record was skipped or
                // failed, the header inserted up front has no details and is deleted.
                if (RegisterType == "New" && NewDocType == "Group" && Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(objAcc_Document.Document_ID) == 0)
                    Acc_Document.DeleteAcc_Document(objAcc_Document.Document_ID);
            }
            catch { }
            return Redirect("/Company/Result");
        }
        /// <summary>
        /// Each filter arrives as a string, and "0" (ids) or "" (text, numbers, dates) means the
        /// filter is off; that becomes null in the report query.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string PageSize = "10", string Payment_Branch_Ref = "0"
            , string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0"
            , string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Payment_Customer_Ref = "0", string CustomerBranchRel_CustomerGroup_Ref = "0"
            , string Cash_ChargePlace_Ref = "", string Cash_Account_Ref = "0"
            , string Cash_PaymentType_Ref = "", string Cash_NumberFrom = "", string Cash_NumberTo = ""
            , string Cash_RegDateFrom = "", string Cash_RegDateTo = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = ""
            , string Payment_DateFrom = "", string Payment_DateTo = "", string Payment_Kind = "", string Keyword = "")
        {
            List<CashPaymentCredit> lstCashPaymentCredit = new List<CashPaymentCredit>();
            // All submitted filters are put back into ViewBag so the partial view can read them;
            // PageCount and PageIndex stay 0 when the query fails.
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
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                #region کوکی
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                #endregion

                // Not validated: a non-numeric PageSize throws, and the catch returns an empty
                // list.
                int _PageSize = int.Parse(PageSize);

                long? _Payment_Branch_Ref = null;
                if (Payment_Branch_Ref != "0")
                    _Payment_Branch_Ref = long.Parse(Payment_Branch_Ref);

                long? _Cash_Department_Ref = null;
                if (Cash_Department_Ref != "0")
                    _Cash_Department_Ref = long.Parse(Cash_Department_Ref);

                long? _Term_ID = null;
                if (Cash_Term_Ref != "0")
                    _Term_ID = long.Parse(Cash_Term_Ref);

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

                // Charge place and payment type use "" rather than "0" for "no filter" and are
                // passed on as strings.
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
                // Upper date bounds are stretched to 23:59:59.996 of that day, so records made
                // later on the end date still match.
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
                // byte.Parse accepts only 0–255; anything else throws and ends in the catch.
                if (Payment_Kind != "")
                    _Payment_Kind = byte.Parse(Payment_Kind);

                string _Keyword = null;
                if (Keyword != "")
                    _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));



                // Page indexes of zero or below are clamped to the first page.
                int _PageIndex = PageIndex;
                if (_PageIndex <= 0)
                    _PageIndex = 1;

                // Filled by ref with the report totals; its TotalCount drives the page count
                // below.
                TotalPayment objTotalPayment = new TotalPayment();
                lstCashPaymentCredit = CashPaymentCredit.SelectAllCashPaymentCreditReport(_PageIndex, _PageSize, ref objTotalPayment
                    , CompanyID, _Payment_Branch_Ref, _Cash_Department_Ref, _Term_ID, _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref
                    , _Class_ClassType_Ref, _Payment_Customer_Ref, _CustomerBranchRel_CustomerGroup_Ref
                    , _Cash_ChargePlace_Ref, _Cash_Account_Ref, _Cash_PaymentType_Ref, null, _Cash_NumberFrom, _Cash_NumberTo, null, null
                    , _Cash_RegDateFrom, _Cash_RegDateTo
                    , _CashDtl_DateFrom, _CashDtl_DateTo, _Payment_DateFrom, _Payment_DateTo, null, null, null, null, _Payment_Kind, null, false, null, null, _Keyword, true);

                int PageCount = GlobalFunctions.GetPageCount(objTotalPayment.TotalCount, _PageSize);
                // If the requested page lies past the last one, e.g. page 7 when only 5 exist, the
                // report is run again for page 5; with no rows at all (PageCount 0) the first
                // result is kept.
                if (_PageIndex > PageCount && PageCount > 0)
                {
                    _PageIndex = PageCount;
                    lstCashPaymentCredit = CashPaymentCredit.SelectAllCashPaymentCreditReport(_PageIndex, _PageSize, ref objTotalPayment
                    , CompanyID, _Payment_Branch_Ref, _Cash_Department_Ref, _Term_ID, _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref
                    , _Class_ClassType_Ref, _Payment_Customer_Ref, _CustomerBranchRel_CustomerGroup_Ref
                    , _Cash_ChargePlace_Ref, _Cash_Account_Ref, _Cash_PaymentType_Ref, null, _Cash_NumberFrom, _Cash_NumberTo, null, null
                    , _Cash_RegDateFrom, _Cash_RegDateTo
                    , _CashDtl_DateFrom, _CashDtl_DateTo, _Payment_DateFrom, _Payment_DateTo, null, null, null, null, _Payment_Kind, null, false, null, null, _Keyword, true);
                }

                // Reflects the page actually returned, which can differ from the requested one
                // after clamping.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                // On error the partial still renders, with the list empty or as far as it got and
                // the paging values at their defaults.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyAccounting/Cash/Data.cshtml", lstCashPaymentCredit);
        }
    }
}
