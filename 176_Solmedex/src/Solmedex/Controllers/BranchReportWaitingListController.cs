/*
 * Serves a branch-scoped report of waiting-list entries and lets the same filtered result set be
 * shown as a paged partial view, texted by SMS, sent as in-app messages with attachments, or
 * exported as an Excel file. Every action except Index takes the same fifteen filter strings and
 * converts each to a nullable value, where "0" (or "" for referral and dates) means no filter. The
 * converted filters go, with the company and branch IDs decrypted from the Solmedex cookie, to the
 * WaitingList report queries. Data runs the count query first so the requested page can be
 * clamped, while Sms, Message and Excel ask for page 1 with int.MaxValue rows so they act on every
 * match. Index loads the lookup lists for the report page, including the SMS field list keyed by
 * the same smsTypeId used when placeholders are replaced.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Keeps no per-request state in fields; every action requires the Branch role and takes
    /// company and branch from the decrypted cookie rather than from request parameters.
    /// </summary>
    public class BranchReportWaitingListController:Controller
    {
        /// <summary>
        /// Rows per page, used only by Data; the bulk actions ignore it and request int.MaxValue
        /// rows instead.
        /// </summary>
        private int pageSize = 10;
        /// <summary>
        /// Passed to Sms_Field.SelectAllSms_Field in Index and to Sms_Field.ReplaceFields in Sms
        /// and Message, so the placeholder list offered on the page matches the placeholders that
        /// get substituted; changing it changes both.
        /// </summary>
        private int smsTypeId = 17;

        /// <summary>
        /// Returns one page of the filtered report as a partial view; unused filters arrive as
        /// their defaults, "0" for IDs and the registered flag and "" for referral and dates.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string WaitingList_Department_Ref = "0", string WaitingList_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string WaitingList_Course_Ref = "0", string WaitingList_ClassType_Ref = "0", string WaitingList_Student_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string WaitingList_Referral = "", string CustomerBranchRel_MarketingType_Ref = "0", string WaitingList_RegDateFrom = "", string WaitingList_RegDateTo = "", string WaitingList_DateFrom = "", string WaitingList_DateTo = "", string WaitingList_Registered = "0")
        {
            // Starts empty so that a failure inside the try block still renders the partial view,
            // just with no rows.
            List<WaitingList> Search = new List<WaitingList>();
            // Raw filter strings are echoed to the view before any parsing, so they reach the view
            // unchanged even when one of them later fails to parse.
            ViewBag.WaitingList_Department_Ref = WaitingList_Department_Ref;
            ViewBag.WaitingList_Term_Ref = WaitingList_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.WaitingList_Course_Ref = WaitingList_Course_Ref;
            ViewBag.WaitingList_ClassType_Ref = WaitingList_ClassType_Ref;
            ViewBag.WaitingList_Student_Ref = WaitingList_Student_Ref;
            ViewBag.CustomerBranchRel_Reagent_Ref = CustomerBranchRel_Reagent_Ref;
            ViewBag.CustomerBranchRel_Visitor_Ref = CustomerBranchRel_Visitor_Ref;
            ViewBag.WaitingList_Referral = WaitingList_Referral;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.WaitingList_RegDateFrom = WaitingList_RegDateFrom;
            ViewBag.WaitingList_RegDateTo = WaitingList_RegDateTo;
            ViewBag.WaitingList_DateFrom = WaitingList_DateFrom;
            ViewBag.WaitingList_DateTo = WaitingList_DateTo;
            ViewBag.WaitingList_Registered = WaitingList_Registered;

            // These zeros are what the view receives if anything below throws, because the real
            // values are assigned only after the list query returns.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                #region Retrieve Company and Branch IDs

                // Both IDs stay 0 when the cookie is absent or a key is empty; a non-numeric value
                // makes long.Parse throw into the catch, which records the message and returns an
                // empty page.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                }

                #endregion Retrieve Company and Branch IDs

                #region Initialize Variables

                // Each ID filter maps the sentinel "0" to null, meaning no filter, and parses
                // anything else; for example "12" becomes 12, while "abc" throws FormatException
                // and ends the request through the catch.
                long? DepartmentID = null;
                if (WaitingList_Department_Ref != "0")
                    DepartmentID = long.Parse(WaitingList_Department_Ref);
                long? TermId = null;
                if (WaitingList_Term_Ref != "0")
                    TermId = long.Parse(WaitingList_Term_Ref);
                long? CourseGroupId = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroupId = long.Parse(Course_CourseGroup_Ref);
                long? CourseId = null;
                if (WaitingList_Course_Ref != "0")
                    CourseId = long.Parse(WaitingList_Course_Ref);
                long? ClassTypeId = null;
                if (WaitingList_ClassType_Ref != "0")
                    ClassTypeId = long.Parse(WaitingList_ClassType_Ref);
                long? StudentId = null;
                if (WaitingList_Student_Ref != "0")
                    StudentId = long.Parse(WaitingList_Student_Ref);
                long? RegisterUserId = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    RegisterUserId = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? VisitUserId = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    VisitUserId = long.Parse(CustomerBranchRel_Visitor_Ref);
                // Referral uses "" rather than "0" as its no-filter value, so "0" here is a real
                // filter on 0; byte.Parse rejects anything above 255.
                byte? Referral = null;
                if (WaitingList_Referral != "")
                    Referral = byte.Parse(WaitingList_Referral);
                long? MarketingTypeId = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    MarketingTypeId = long.Parse(CustomerBranchRel_MarketingType_Ref);
                // Lower date bounds take ConvertPersianDate as it returns, while upper bounds are
                // built at 23:59:59.996 of the given day so entries made later that day still fall
                // inside the range.
                DateTime? RegisterDateFrom = null;
                if (WaitingList_RegDateFrom != "")
                    RegisterDateFrom = GlobalFunctions.ConvertPersianDate(WaitingList_RegDateFrom);
                DateTime? RegisterDateTo = null;
                if (WaitingList_RegDateTo != "")
                    RegisterDateTo = GlobalFunctions.ConvertPersianDateTime(WaitingList_RegDateTo, 23, 59, 59, 996);
                DateTime? DateFrom = null;
                if (WaitingList_DateFrom != "")
                    DateFrom = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                DateTime? DateTo = null;
                if (WaitingList_DateTo != "")
                    DateTo = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                // Three-way flag: "0" means no filter, "true" gives true, and any other string,
                // such as "false" or "yes", gives false.
                bool? Registered = null;
                if (WaitingList_Registered != "0")
                    Registered = WaitingList_Registered == "true";

                // The count query must receive the same filters in the same order as the list
                // query below, or the page count and the rows shown will disagree.
                int totalPageCount = WaitingList.SelectAllWaitingListReportCount(CompanyID, BranchID, DepartmentID, TermId, CourseGroupId, CourseId, ClassTypeId, StudentId, RegisterUserId, VisitUserId, Referral, MarketingTypeId, RegisterDateFrom, RegisterDateTo, DateFrom, DateTo, Registered);
                int pageCount = GlobalFunctions.GetPageCount(totalPageCount, pageSize);

                // The upper clamp runs before the lower one so an empty result still works: with a
                // page count of 0 and PageIndex 1, the first check sets it to 0 and the second
                // raises it back to 1; with a page count of 3 and a requested page 7, it becomes
                // 3.
                if (PageIndex > pageCount)
                    PageIndex = pageCount;
                if (PageIndex <= 0)
                    PageIndex = 1;

                #endregion Initialize Variables

                // Fetches only the clamped page; PageCount and PageIndex are published only once
                // this call has succeeded.
                Search = WaitingList.SelectAllWaitingListReport(PageIndex, pageSize, CompanyID, BranchID, DepartmentID, TermId, CourseGroupId, CourseId, ClassTypeId, StudentId, RegisterUserId, VisitUserId, Referral, MarketingTypeId, RegisterDateFrom, RegisterDateTo, DateFrom, DateTo, Registered);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception ex)
            {
                // The message is kept in TempData and the partial view is still returned, with the
                // list as it stood and the zero paging values set earlier.
                TempData["Error"] = ex.Message;
            }

            // An explicit path is needed because the view lives under BranchReport/WaitingList
            // rather than under this controller's name.
            return PartialView("~/Views/BranchReport/WaitingList/Data.cshtml", Search);
        }

        /// <summary>
        /// Renders the report page with its lookup lists; it does not run the report query itself.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Lists left unassigned stay at the model's defaults if a lookup below throws.
            RegistrationFinancialReportModel Model = new RegistrationFinancialReportModel();
            ViewBag.PageIndex = PageIndex;
            // GroupID is always 0 for this page.
            ViewBag.GroupID = 0;

            try
            {
                #region Retrieve Company and Branch IDs

                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                }

                #endregion Retrieve Company and Branch IDs

                // Marketing types are scoped by both company and branch.
                Model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                // Phone types are loaded by company only, with true as the second argument; the
                // page's phone-type choices feed the PhoneTypeList argument of Sms.
                Model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                // Placeholder fields come from smsTypeId, the same key Sms and Message use when
                // filling in text.
                Model.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);
            }
            catch (Exception ex)
            {
                // The error is stored and the view still renders with whichever lists loaded
                // before the failure.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchReport/WaitingList/Index.cshtml", Model);
        }

        /// <summary>
        /// Texts every phone of every student matched by the filters and returns plain text: a
        /// fixed confirmation, or the exception message on failure.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string WaitingList_Department_Ref = "0", string WaitingList_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string WaitingList_Course_Ref = "0", string WaitingList_ClassType_Ref = "0", string WaitingList_Student_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string WaitingList_Referral = "", string CustomerBranchRel_MarketingType_Ref = "0", string WaitingList_RegDateFrom = "", string WaitingList_RegDateTo = "", string WaitingList_DateFrom = "", string WaitingList_DateTo = "", string WaitingList_Registered = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // Stays empty when PhoneTypeList is null or empty, in which case no phone matches
                // and nothing is sent.
                string[] PhoneTypeIDs = new string[] { };
                long CompanyID = 0;

                #region Session Info

                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                }

                #endregion Session Info

                // The sender is built from BranchID before the filters are parsed; with no cookie
                // it receives 0.
                Sms patSms = new Sms(BranchID);

                // Expects comma-separated phone type IDs; each piece is compared as a string with
                // the phone's type ID, so "2,5" matches types 2 and 5, but " 5" with a leading
                // space matches nothing.
                if (!string.IsNullOrEmpty(PhoneTypeList))
                    PhoneTypeIDs = PhoneTypeList.Split(',');

                #region Parameters

                // Same conversions as in Data: "0" for IDs and the registered flag, or "" for
                // referral and dates, means no filter, and a value that won't parse throws into
                // the catch.
                long? WaitingList_Department_Ref_Param = null;
                if (WaitingList_Department_Ref != "0")
                    WaitingList_Department_Ref_Param = long.Parse(WaitingList_Department_Ref);
                long? WaitingList_Term_Ref_Param = null;
                if (WaitingList_Term_Ref != "0")
                    WaitingList_Term_Ref_Param = long.Parse(WaitingList_Term_Ref);
                long? Course_CourseGroup_Ref_Param = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_Param = long.Parse(Course_CourseGroup_Ref);
                long? WaitingList_Course_Ref_Param = null;
                if (WaitingList_Course_Ref != "0")
                    WaitingList_Course_Ref_Param = long.Parse(WaitingList_Course_Ref);
                long? WaitingList_ClassType_Ref_Param = null;
                if (WaitingList_ClassType_Ref != "0")
                    WaitingList_ClassType_Ref_Param = long.Parse(WaitingList_ClassType_Ref);
                long? WaitingList_Student_Ref_Param = null;
                if (WaitingList_Student_Ref != "0")
                    WaitingList_Student_Ref_Param = long.Parse(WaitingList_Student_Ref);
                long? CustomerBranchRel_Reagent_Ref_Param = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_Ref_Param = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_Ref_Param = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_Ref_Param = long.Parse(CustomerBranchRel_Visitor_Ref);
                byte? WaitingList_Referral_Param = null;
                if (WaitingList_Referral != "")
                    WaitingList_Referral_Param = byte.Parse(WaitingList_Referral);
                long? CustomerBranchRel_MarketingType_Ref_Param = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_Ref_Param = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? WaitingList_RegDateFrom_Param = null;
                if (WaitingList_RegDateFrom != "")
                    WaitingList_RegDateFrom_Param = GlobalFunctions.ConvertPersianDate(WaitingList_RegDateFrom);
                DateTime? WaitingList_RegDateTo_Param = null;
                if (WaitingList_RegDateTo != "")
                    WaitingList_RegDateTo_Param = GlobalFunctions.ConvertPersianDateTime(WaitingList_RegDateTo, 23, 59, 59, 996);
                DateTime? WaitingList_DateFrom_Param = null;
                if (WaitingList_DateFrom != "")
                    WaitingList_DateFrom_Param = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                DateTime? WaitingList_DateTo_Param = null;
                if (WaitingList_DateTo != "")
                    WaitingList_DateTo_Param = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                bool? WaitingList_Registered_Param = null;
                if (WaitingList_Registered != "0")
                    WaitingList_Registered_Param = WaitingList_Registered == "true";

                #endregion Parameters

                // Page 1 with int.MaxValue rows fetches every matching entry in one call,
                // regardless of pageSize.
                foreach (var item in WaitingList.SelectAllWaitingListReport(1, int.MaxValue, CompanyID, BranchID, WaitingList_Department_Ref_Param, WaitingList_Term_Ref_Param, Course_CourseGroup_Ref_Param, WaitingList_Course_Ref_Param, WaitingList_ClassType_Ref_Param, WaitingList_Student_Ref_Param, CustomerBranchRel_Reagent_Ref_Param, CustomerBranchRel_Visitor_Ref_Param, WaitingList_Referral_Param, CustomerBranchRel_MarketingType_Ref_Param, WaitingList_RegDateFrom_Param, WaitingList_RegDateTo_Param, WaitingList_DateFrom_Param, WaitingList_DateTo_Param, WaitingList_Registered_Param))
                {
                    // Placeholders are filled once per waiting-list entry, so every phone of that
                    // entry's student receives the same text.
                    string SmsText = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, item);
                    // Phones are looked up by the entry's student reference, so a student
                    // appearing on several matched entries is texted once per entry.
                    foreach (var item_phone in CustomerPhone.SelectAllCustomerPhone(item.WaitingList_Student_Ref))
                    {
                        // Both conditions must hold: the phone's type must be among the chosen
                        // IDs, and its Sms flag must be set.
                        if (PhoneTypeIDs.Contains(item_phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && item_phone.CustomerPhoneRel_Sms)
                            patSms.SendSMS(item_phone.CustomerPhoneRel_Phone, SmsText);
                    }
                }

                // Reached only after the whole loop finishes; the text is a fixed confirmation
                // string.
                return Content("پیامک فرستاده شد");
            }
            catch (Exception ex)
            {
                // A failure mid-loop stops further sends, but SMS already sent stay sent; the
                // caller sees only the exception message.
                return Content(ex.Message);
            }
        }

        /// <summary>
        /// Sends an in-app message to the customer account of each matched entry, attaching the
        /// same uploaded files to every message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string WaitingList_Department_Ref = "0", string WaitingList_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string WaitingList_Course_Ref = "0", string WaitingList_ClassType_Ref = "0", string WaitingList_Student_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string WaitingList_Referral = "", string CustomerBranchRel_MarketingType_Ref = "0", string WaitingList_RegDateFrom = "", string WaitingList_RegDateTo = "", string WaitingList_DateFrom = "", string WaitingList_DateTo = "", string WaitingList_Registered = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                #region Retrieve Sender Info

                long CompanyID = 0;
                long BranchID = 0;
                // UserID identifies the sender; without the cookie it stays 0 and is still used
                // for the lookup below.
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(Cookie["UserID"]))
                        UserID = long.Parse(Cookie["UserID"]);
                }
                // Resolves the sender's Guid before any upload or send, so a failure here sends
                // nothing.
                Guid SenderGuid = Pub_User.SelectPub_User(UserID, null).User_UserID;

                #endregion Retrieve Sender Info

                #region Message Files

                // Filled through the ref argument when uploads have problems; it stays ""
                // otherwise.
                string UploadError = "";
                // Files in the request are stored once, before the loop, and the resulting IDs are
                // reused for every recipient.
                long[] FileIDs = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref UploadError);
                // An upload error is recorded but does not stop sending; messages go out with
                // whatever FileIDs were returned.
                if (!string.IsNullOrEmpty(UploadError))
                    TempData["Error"] = UploadError;

                #endregion Message Files

                #region Parameters

                // Same filter conversions as in Data and Sms: sentinel values become null, and bad
                // input throws into the catch.
                long? DepartmentID = null;
                if (WaitingList_Department_Ref != "0")
                    DepartmentID = long.Parse(WaitingList_Department_Ref);
                long? TermId = null;
                if (WaitingList_Term_Ref != "0")
                    TermId = long.Parse(WaitingList_Term_Ref);
                long? CourseGroupId = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroupId = long.Parse(Course_CourseGroup_Ref);
                long? CourseId = null;
                if (WaitingList_Course_Ref != "0")
                    CourseId = long.Parse(WaitingList_Course_Ref);
                long? ClassTypeId = null;
                if (WaitingList_ClassType_Ref != "0")
                    ClassTypeId = long.Parse(WaitingList_ClassType_Ref);
                long? StudentId = null;
                if (WaitingList_Student_Ref != "0")
                    StudentId = long.Parse(WaitingList_Student_Ref);
                long? RegisterUserId = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    RegisterUserId = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? VisitUserId = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    VisitUserId = long.Parse(CustomerBranchRel_Visitor_Ref);
                byte? Referral = null;
                if (WaitingList_Referral != "")
                    Referral = byte.Parse(WaitingList_Referral);
                long? MarketingTypeId = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    MarketingTypeId = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? RegisterDateFrom = null;
                if (WaitingList_RegDateFrom != "")
                    RegisterDateFrom = GlobalFunctions.ConvertPersianDate(WaitingList_RegDateFrom);
                DateTime? RegisterDateTo = null;
                if (WaitingList_RegDateTo != "")
                    RegisterDateTo = GlobalFunctions.ConvertPersianDateTime(WaitingList_RegDateTo, 23, 59, 59, 996);
                DateTime? DateFrom = null;
                if (WaitingList_DateFrom != "")
                    DateFrom = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                DateTime? DateTo = null;
                if (WaitingList_DateTo != "")
                    DateTo = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                bool? Registered = null;
                if (WaitingList_Registered != "0")
                    Registered = WaitingList_Registered == "true";

                #endregion Parameters

                // Again page 1 with int.MaxValue rows, so every matching entry is messaged.
                foreach (var item in WaitingList.SelectAllWaitingListReport(1, int.MaxValue, CompanyID, BranchID, DepartmentID, TermId, CourseGroupId, CourseId, ClassTypeId, StudentId, RegisterUserId, VisitUserId, Referral, MarketingTypeId, RegisterDateFrom, RegisterDateTo, DateFrom, DateTo, Registered))
                {
                    // Entries whose customer has an empty Guid are skipped without notice; the
                    // body's placeholders are filled per entry using the smsTypeId field set,
                    // while the subject is sent unchanged.
                    if (item.Customer_UserID != Guid.Empty)
                        Messages.SendMessage(Sms_Field.ReplaceFields(smsTypeId, Message_Body, item), CompanyID, BranchID, Message_Subject, SenderGuid, item.Customer_UserID, FileIDs);
                }

                // Returned only after the loop completes; the text is a fixed confirmation string.
                return Content("پیام فرستاده شد");
            }
            catch (Exception ex)
            {
                // As in Sms, messages sent before the failure remain sent, and only the exception
                // message is returned.
                return Content(ex.Message);
            }
        }

        /// <summary>
        /// Exports every matched entry as an Excel download using the same filters as Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string WaitingList_Department_Ref = "0", string WaitingList_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string WaitingList_Course_Ref = "0", string WaitingList_ClassType_Ref = "0", string WaitingList_Student_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string WaitingList_Referral = "", string CustomerBranchRel_MarketingType_Ref = "0", string WaitingList_RegDateFrom = "", string WaitingList_RegDateTo = "", string WaitingList_DateFrom = "", string WaitingList_DateTo = "", string WaitingList_Registered = "0")
        {
            // The stream is replaced by the converter's result; a failure anywhere below returns to the
            // report page with its error.
            MemoryStream stream = new MemoryStream();

            try
            {
                #region Retrieve Company and Branch IDs

                // Without the cookie both IDs stay 0 and the query runs with them.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                }

                #endregion Retrieve Company and Branch IDs

                #region Parameter

                // Same filter conversions as the other actions; a parse failure leads to the
                // redirect in the catch.
                long? WaitingList_Department_Ref_Param = null;
                if (WaitingList_Department_Ref != "0")
                    WaitingList_Department_Ref_Param = long.Parse(WaitingList_Department_Ref);
                long? WaitingList_Term_Ref_Param = null;
                if (WaitingList_Term_Ref != "0")
                    WaitingList_Term_Ref_Param = long.Parse(WaitingList_Term_Ref);
                long? Course_CourseGroup_Ref_Param = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_Param = long.Parse(Course_CourseGroup_Ref);
                long? WaitingList_Course_Ref_Param = null;
                if (WaitingList_Course_Ref != "0")
                    WaitingList_Course_Ref_Param = long.Parse(WaitingList_Course_Ref);
                long? WaitingList_ClassType_Ref_Param = null;
                if (WaitingList_ClassType_Ref != "0")
                    WaitingList_ClassType_Ref_Param = long.Parse(WaitingList_ClassType_Ref);
                long? WaitingList_Student_Ref_Param = null;
                if (WaitingList_Student_Ref != "0")
                    WaitingList_Student_Ref_Param = long.Parse(WaitingList_Student_Ref);
                long? CustomerBranchRel_Reagent_Ref_Param = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_Ref_Param = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_Ref_Param = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_Ref_Param = long.Parse(CustomerBranchRel_Visitor_Ref);
                byte? WaitingList_Referral_Param = null;
                if (WaitingList_Referral != "")
                    WaitingList_Referral_Param = byte.Parse(WaitingList_Referral);
                long? CustomerBranchRel_MarketingType_Ref_Param = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_Ref_Param = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? WaitingList_RegDateFrom_Param = null;
                if (WaitingList_RegDateFrom != "")
                    WaitingList_RegDateFrom_Param = GlobalFunctions.ConvertPersianDate(WaitingList_RegDateFrom);
                DateTime? WaitingList_RegDateTo_Param = null;
                if (WaitingList_RegDateTo != "")
                    WaitingList_RegDateTo_Param = GlobalFunctions.ConvertPersianDateTime(WaitingList_RegDateTo, 23, 59, 59, 996);
                DateTime? WaitingList_DateFrom_Param = null;
                if (WaitingList_DateFrom != "")
                    WaitingList_DateFrom_Param = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                DateTime? WaitingList_DateTo_Param = null;
                if (WaitingList_DateTo != "")
                    WaitingList_DateTo_Param = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                bool? WaitingList_Registered_Param = null;
                if (WaitingList_Registered != "0")
                    WaitingList_Registered_Param = WaitingList_Registered == "true";

                #endregion Parameter

                // The DataTable variant of the report query, again asking for page 1 with
                // int.MaxValue rows.
                DataTable dtPaymentRecords = WaitingList.SelectAllWaitingListReportDT(1, int.MaxValue, CompanyID, BranchID, WaitingList_Department_Ref_Param, WaitingList_Term_Ref_Param, Course_CourseGroup_Ref_Param, WaitingList_Course_Ref_Param, WaitingList_ClassType_Ref_Param, WaitingList_Student_Ref_Param, CustomerBranchRel_Reagent_Ref_Param, CustomerBranchRel_Visitor_Ref_Param, WaitingList_Referral_Param, CustomerBranchRel_MarketingType_Ref_Param, WaitingList_RegDateFrom_Param, WaitingList_RegDateTo_Param, WaitingList_DateFrom_Param, WaitingList_DateTo_Param, WaitingList_Registered_Param);
                // The table name is set on the table passed to the converter.
                dtPaymentRecords.TableName = "WaitingList";
                // The added string column holds the Persian rendering of WaitingList_Date; the
                // caption map below lists Date, not the raw WaitingList_Date column.
                dtPaymentRecords.Columns.Add("Date", typeof(System.String));
                foreach (DataRow item in dtPaymentRecords.Rows)
                {
                    // Rows with a null date leave Date unset instead of failing in
                    // Convert.ToDateTime.
                    if (item["WaitingList_Date"] != DBNull.Value)
                        item["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["WaitingList_Date"]));
                }

                // Pairs DataTable column names with the caption text handed to the converter; keys
                // must match the column names returned by the query, plus the Date column added
                // above.
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("Customer_FName", "نام");
                nvc.Add("Customer_LName", "نام خانوادگی");
                nvc.Add("Customer_NCode", "کد ملی");
                nvc.Add("Course_Name", "دوره");
                nvc.Add("Date", "تاریخ");
                nvc.Add("WaitingList_Salary", "شهریه");
                nvc.Add("WaitingList_Discount", "تخفیف");
                nvc.Add("WaitingList_Stuff", "اقلام");
                nvc.Add("WaitingList_FinalSalary", "قابل پرداخت");
                nvc.Add("WaitingList_Remain", "مانده");
                nvc.Add("Term_Name", "ترم");
                nvc.Add("WaitingList_Description", "شرح");

                // Replaces the empty stream created before the try with the converter's output.
                stream = DataTableToExcel.Convert(dtPaymentRecords, nvc);
            }
            catch (Exception ex)
            {
                // The error survives the redirect in TempData so the report page can show it.
                TempData["Error"] = ex.Message;
                // Appending the original query string sends the same filter values back to Index.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }


            // The download is always named WaitingList.xlsx.
            return File(stream, "application/ms-excel", "WaitingList.xlsx");
        }
    }
}
