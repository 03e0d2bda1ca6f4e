/*
 * Serves a branch-scoped report of free exam registrations. Index loads the lookup lists for the
 * page, Data returns one page of matching rows as a partial view, and Sms, Message and Excel act
 * on every matching row at once. Data, Sms, Message and Excel take the same fourteen filter
 * strings and convert them the same way into nullable values, where a sentinel value means no
 * filter. Company and branch ids are read from the encrypted Solmedex cookie in each action and
 * passed with the filters to each report query. Each action catches its own exceptions and either
 * stores the message in TempData or returns it as text.
 */
using ClosedXML.Excel;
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
    /// All actions require the Branch role and rebuild their filters from the request on every
    /// call; no filter state is kept between requests.
    /// </summary>
    public class BranchReportFreeExamController : Controller
    {
        /// <summary>
        /// Rows per page for Data; also the divisor GetPageCount uses to turn the total row count
        /// into a page count.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Message field type id shared by Index, Sms and Message, so the field list offered in
        /// Index is the same set that ReplaceFields later resolves in texts.
        /// </summary>
        int smsTypeId = 16;

        /// <summary>
        /// Returns one page of the filtered report. It echoes every raw filter string back into
        /// ViewBag so the partial view can reissue the same filters when paging, counts the
        /// matching rows first, clamps the requested page into range, then fetches that page with
        /// identical arguments.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, String FreeExam_Department_Ref = "0", String FreeExam_Term_Ref = "0", String FreeExam_Exam_Ref = "0", String FreeExamDtl_Customer_Ref = "0", String CustomerBranchRel_Reagent_Ref = "0", String CustomerBranchRel_Visitor_Ref = "0", String FreeExamDtl_Supervisor_Ref = "0", String FreeExamDtl_Referral = "", String CustomerBranchRel_MarketingType_Ref = "0", String FreeExam_DateFrom = "", String FreeExam_DateTo = "", String FreeExamDtl_Assessment = "0", String FreeExamDtl_DateFrom = "", String FreeExamDtl_DateTo = "")
        {
            // Starts empty so the view gets an empty list rather than null if anything below
            // throws.
            List<QuameTia.FreeExamDetails> model = new List<QuameTia.FreeExamDetails>();
            ViewBag.FreeExam_Department_Ref = FreeExam_Department_Ref;
            ViewBag.FreeExam_Term_Ref = FreeExam_Term_Ref;
            ViewBag.FreeExam_Exam_Ref = FreeExam_Exam_Ref;
            ViewBag.FreeExamDtl_Customer_Ref = FreeExamDtl_Customer_Ref;
            ViewBag.CustomerBranchRel_Reagent_Ref = CustomerBranchRel_Reagent_Ref;
            ViewBag.CustomerBranchRel_Visitor_Ref = CustomerBranchRel_Visitor_Ref;
            ViewBag.FreeExamDtl_Supervisor_Ref = FreeExamDtl_Supervisor_Ref;
            ViewBag.FreeExamDtl_Referral = FreeExamDtl_Referral;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.FreeExam_DateFrom = FreeExam_DateFrom;
            ViewBag.FreeExam_DateTo = FreeExam_DateTo;
            ViewBag.FreeExamDtl_Assessment = FreeExamDtl_Assessment;
            ViewBag.FreeExamDtl_DateFrom = FreeExamDtl_DateFrom;
            ViewBag.FreeExamDtl_DateTo = FreeExamDtl_DateTo;
            // Zero defaults keep the view renderable when parsing or querying throws and the catch
            // leaves the model empty.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // A present but empty key leaves the id at 0, while a non-numeric value makes
                    // long.Parse throw and the request ends in the catch.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // Id filters use "0" as the no-filter sentinel and become null; any other text
                // must parse as a long. Example: "12" becomes 12, "0" becomes null, "abc" throws.
                long? Exam_Department_Ref = null;
                if (FreeExam_Department_Ref != "0")
                    Exam_Department_Ref = long.Parse(FreeExam_Department_Ref);
                long? FreeExam_Term_Ref1 = null;
                if (FreeExam_Term_Ref != "0")
                    FreeExam_Term_Ref1 = long.Parse(FreeExam_Term_Ref);
                long? FreeExam_Exam_Ref1 = null;
                if (FreeExam_Exam_Ref != "0")
                    FreeExam_Exam_Ref1 = long.Parse(FreeExam_Exam_Ref);
                long? FreeExamDtl_Customer_Ref1 = null;
                if (FreeExamDtl_Customer_Ref != "0")
                    FreeExamDtl_Customer_Ref1 = long.Parse(FreeExamDtl_Customer_Ref);
                long? CustomerBranchRel_Reagent_Ref1 = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_Ref1 = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_Ref1 = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_Ref1 = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? FreeExamDtl_Supervisor_Ref1 = null;
                if (FreeExamDtl_Supervisor_Ref != "0")
                    FreeExamDtl_Supervisor_Ref1 = long.Parse(FreeExamDtl_Supervisor_Ref);
                // Referral uses the empty string as its sentinel instead of "0", so "0" is a real
                // value here and parses to byte 0; text above 255 fails to parse.
                byte? FreeExamDtl_Referral1 = null;
                if (FreeExamDtl_Referral != "")
                    FreeExamDtl_Referral1 = byte.Parse(FreeExamDtl_Referral);
                long? CustomerBranchRel_MarketingType_Ref1 = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_Ref1 = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? FreeExam_DateFrom1 = null;
                // From-dates are converted from a Persian calendar string; an empty string means
                // no lower bound.
                if (FreeExam_DateFrom != "")
                    FreeExam_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExam_DateFrom);
                DateTime? FreeExam_DateTo1 = null;
                // The to-date is given the time 23:59:59 so rows timestamped anywhere on the last
                // day still fall inside the range.
                if (FreeExam_DateTo != "")
                    FreeExam_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExam_DateTo, 23, 59, 59, 996);
                bool? FreeExamDtl_Assessment1 = null;
                // Three states: "0" means no filter, "true" gives true, and any other text, such
                // as "false", gives false.
                if (FreeExamDtl_Assessment != "0")
                    FreeExamDtl_Assessment1 = FreeExamDtl_Assessment == "true";
                DateTime? FreeExamDtl_DateFrom1 = null;
                if (FreeExamDtl_DateFrom != "")
                    FreeExamDtl_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExamDtl_DateFrom);
                DateTime? FreeExamDtl_DateTo1 = null;
                if (FreeExamDtl_DateTo != "")
                    FreeExamDtl_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExamDtl_DateTo, 23, 59, 59, 996);
                int pageIndex = PageIndex;
                // The count call must receive exactly the same filters as the page query below, or
                // the page count and the rows shown disagree.
                int pageCount = GlobalFunctions.GetPageCount(QuameTia.FreeExamDetails.SelectAllFreeExamDetailsReportCount(CompanyID, BranchID, Exam_Department_Ref, FreeExam_Term_Ref1, FreeExam_Exam_Ref1, FreeExamDtl_Customer_Ref1, CustomerBranchRel_Reagent_Ref1, CustomerBranchRel_Visitor_Ref1, FreeExamDtl_Supervisor_Ref1, FreeExamDtl_Referral1, CustomerBranchRel_MarketingType_Ref1, FreeExam_DateFrom1, FreeExam_DateTo1, FreeExamDtl_Assessment1, FreeExamDtl_DateFrom1, FreeExamDtl_DateTo1, null, null), pageSize);
                // Clamp order matters: with PageIndex 7 and 3 pages the index becomes 3; if
                // pageCount comes back 0 the first check yields 0 and the second lifts it to 1.
                if (pageIndex > pageCount)
                    pageIndex = pageCount;
                if (pageIndex <= 0)
                    pageIndex = 1;
                model = QuameTia.FreeExamDetails.SelectAllFreeExamDetailsReport(pageIndex, pageSize, CompanyID, BranchID, Exam_Department_Ref, FreeExam_Term_Ref1, FreeExam_Exam_Ref1, FreeExamDtl_Customer_Ref1, CustomerBranchRel_Reagent_Ref1, CustomerBranchRel_Visitor_Ref1, FreeExamDtl_Supervisor_Ref1, FreeExamDtl_Referral1, CustomerBranchRel_MarketingType_Ref1, FreeExam_DateFrom1, FreeExam_DateTo1, FreeExamDtl_Assessment1, FreeExamDtl_DateFrom1, FreeExamDtl_DateTo1, null, null);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                // The message is passed on through TempData; the partial view still renders with
                // the empty model.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/FreeExam/Data.cshtml", model);
        }

        /// <summary>
        /// Renders the report shell. Only lookup lists are loaded here; the rows themselves come
        /// from Data. PageIndex is stored in ViewBag as given, without clamping.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            RegistrationFinancialReportModel model = new RegistrationFinancialReportModel();
            ViewBag.PageIndex = PageIndex;
            ViewBag.GroupID = 0;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // Marketing types are looked up by company and branch, phone types by company
                // alone.
                model.MarketingTypeList = QuameTia.Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                model.PhoneTypeList = QuameTia.Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                // Placeholder fields for smsTypeId, the same type Sms and Message use when
                // replacing fields in their texts.
                model.FieldList = QuameTia.Sms_Field.SelectAllSms_Field(smsTypeId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/FreeExam/Index.cshtml", model);
        }

        /// <summary>
        /// Sends a text message for every row of the filtered report, not just the visible page.
        /// The text is personalised per row and sent to each of that customer's phones whose type
        /// was selected and whose Sms flag is set.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(String FreeExam_Department_Ref = "0", String FreeExam_Term_Ref = "0", String FreeExam_Exam_Ref = "0", String FreeExamDtl_Customer_Ref = "0", String CustomerBranchRel_Reagent_Ref = "0", String CustomerBranchRel_Visitor_Ref = "0", String FreeExamDtl_Supervisor_Ref = "0", String FreeExamDtl_Referral = "", String CustomerBranchRel_MarketingType_Ref = "0", String FreeExam_DateFrom = "", String FreeExam_DateTo = "", String FreeExamDtl_Assessment = "0", String FreeExamDtl_DateFrom = "", String FreeExamDtl_DateTo = "", String Sms_Text = "", String PhoneTypeList = "[]")
        {
            try
            {
                // Starts empty so a null or empty PhoneTypeList leaves nothing selected and no
                // phone qualifies.
                string[] arrPhoneTypeList = new string[0];
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                // One sender is created for the branch and reused for every message in the loop.
                QuameTia.Sms sms = new QuameTia.Sms(BranchID);
                // Phone types arrive comma-separated: "1,3" gives {"1","3"}. The default "[]" has
                // no comma and yields the single entry "[]", which matches no numeric type id.
                if (!String.IsNullOrEmpty(PhoneTypeList))
                    arrPhoneTypeList = PhoneTypeList.Split(new char[] { ',' });
                long? Exam_Department_Ref = null;
                if (FreeExam_Department_Ref != "0")
                    Exam_Department_Ref = long.Parse(FreeExam_Department_Ref);
                long? FreeExam_Term_Ref1 = null;
                if (FreeExam_Term_Ref != "0")
                    FreeExam_Term_Ref1 = long.Parse(FreeExam_Term_Ref);
                long? FreeExam_Exam_Ref1 = null;
                if (FreeExam_Exam_Ref != "0")
                    FreeExam_Exam_Ref1 = long.Parse(FreeExam_Exam_Ref);
                long? FreeExamDtl_Customer_Ref1 = null;
                if (FreeExamDtl_Customer_Ref != "0")
                    FreeExamDtl_Customer_Ref1 = long.Parse(FreeExamDtl_Customer_Ref);
                long? CustomerBranchRel_Reagent_Ref1 = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_Ref1 = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_Ref1 = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_Ref1 = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? FreeExamDtl_Supervisor_Ref1 = null;
                if (FreeExamDtl_Supervisor_Ref != "0")
                    FreeExamDtl_Supervisor_Ref1 = long.Parse(FreeExamDtl_Supervisor_Ref);
                byte? FreeExamDtl_Referral1 = null;
                if (FreeExamDtl_Referral != "")
                    FreeExamDtl_Referral1 = byte.Parse(FreeExamDtl_Referral);
                long? CustomerBranchRel_MarketingType_Ref1 = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_Ref1 = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? FreeExam_DateFrom1 = null;
                if (FreeExam_DateFrom != "")
                    FreeExam_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExam_DateFrom);
                DateTime? FreeExam_DateTo1 = null;
                if (FreeExam_DateTo != "")
                    FreeExam_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExam_DateTo, 23, 59, 59, 996);
                bool? FreeExamDtl_Assessment1 = null;
                if (FreeExamDtl_Assessment != "0")
                    FreeExamDtl_Assessment1 = FreeExamDtl_Assessment == "true";
                DateTime? FreeExamDtl_DateFrom1 = null;
                if (FreeExamDtl_DateFrom != "")
                    FreeExamDtl_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExamDtl_DateFrom);
                DateTime? FreeExamDtl_DateTo1 = null;
                if (FreeExamDtl_DateTo != "")
                    FreeExamDtl_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExamDtl_DateTo, 23, 59, 59, 996);
                // Page 1 with Int32.MaxValue as page size fetches every matching row in one call.
                foreach (var s in QuameTia.FreeExamDetails.SelectAllFreeExamDetailsReport(1, Int32.MaxValue, CompanyID, BranchID, Exam_Department_Ref, FreeExam_Term_Ref1, FreeExam_Exam_Ref1, FreeExamDtl_Customer_Ref1, CustomerBranchRel_Reagent_Ref1, CustomerBranchRel_Visitor_Ref1, FreeExamDtl_Supervisor_Ref1, FreeExamDtl_Referral1, CustomerBranchRel_MarketingType_Ref1, FreeExam_DateFrom1, FreeExam_DateTo1, FreeExamDtl_Assessment1, FreeExamDtl_DateFrom1, FreeExamDtl_DateTo1, null, null))
                {
                    // Placeholders are filled from the current row, so each customer gets their
                    // own text; it is built once per row and reused for all of that customer's
                    // phones.
                    string text = QuameTia.Sms_Field.ReplaceFields(smsTypeId, Sms_Text, s);
                    // Phones are looked up per row, so a customer appearing in several matching
                    // rows is texted once for each row.
                    foreach (var phone in QuameTia.CustomerPhone.SelectAllCustomerPhone(s.FreeExamDtl_Customer_Ref))
                    {
                        // Matching compares strings: the type id's ToString must equal an entry
                        // exactly, so " 3" with a leading space does not match type 3.
                        if (arrPhoneTypeList.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                            sms.SendSMS(phone.CustomerPhoneRel_Phone, text);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop; texts already sent stay sent, and the error text is
                // returned instead of the confirmation.
                return Content(ex.Message);
            }
            // Fixed confirmation text returned once every row has been processed.
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends an in-app message to every customer in the filtered report whose user Guid is set,
        /// attaching the files uploaded with the request, with the signed-in user as sender.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(String FreeExam_Department_Ref = "0", String FreeExam_Term_Ref = "0", String FreeExam_Exam_Ref = "0", String FreeExamDtl_Customer_Ref = "0", String CustomerBranchRel_Reagent_Ref = "0", String CustomerBranchRel_Visitor_Ref = "0", String FreeExamDtl_Supervisor_Ref = "0", String FreeExamDtl_Referral = "", String CustomerBranchRel_MarketingType_Ref = "0", String FreeExam_DateFrom = "", String FreeExam_DateTo = "", String FreeExamDtl_Assessment = "0", String FreeExamDtl_DateFrom = "", String FreeExamDtl_DateTo = "", String Message_Body = "", String Message_Subject = "")
        {
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                long UserID = 0;
                // Unlike the other actions, UserID is also read here, to identify the sender.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }
                // The sender is identified by Guid, so the numeric UserID from the cookie is
                // resolved to the user's Guid first.
                System.Guid UserGUID = QuameTia.Pub_User.SelectPub_User(UserID, null).User_UserID;
                string ErrStr = "";
                // Files are stored once before the loop and the same ids are attached to every
                // message; an upload problem reported in ErrStr is kept in TempData but does not
                // stop sending.
                long[] MessageFileIDs = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref ErrStr);
                if (!String.IsNullOrEmpty(ErrStr))
                    TempData["Error"] = ErrStr;
                long? Exam_Department_Ref = null;
                if (FreeExam_Department_Ref != "0")
                    Exam_Department_Ref = long.Parse(FreeExam_Department_Ref);
                long? FreeExam_Term_Ref1 = null;
                if (FreeExam_Term_Ref != "0")
                    FreeExam_Term_Ref1 = long.Parse(FreeExam_Term_Ref);
                long? FreeExam_Exam_Ref1 = null;
                if (FreeExam_Exam_Ref != "0")
                    FreeExam_Exam_Ref1 = long.Parse(FreeExam_Exam_Ref);
                long? FreeExamDtl_Customer_Ref1 = null;
                if (FreeExamDtl_Customer_Ref != "0")
                    FreeExamDtl_Customer_Ref1 = long.Parse(FreeExamDtl_Customer_Ref);
                long? CustomerBranchRel_Reagent_Ref1 = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_Ref1 = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_Ref1 = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_Ref1 = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? FreeExamDtl_Supervisor_Ref1 = null;
                if (FreeExamDtl_Supervisor_Ref != "0")
                    FreeExamDtl_Supervisor_Ref1 = long.Parse(FreeExamDtl_Supervisor_Ref);
                byte? FreeExamDtl_Referral1 = null;
                if (FreeExamDtl_Referral != "")
                    FreeExamDtl_Referral1 = byte.Parse(FreeExamDtl_Referral);
                long? CustomerBranchRel_MarketingType_Ref1 = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_Ref1 = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? FreeExam_DateFrom1 = null;
                if (FreeExam_DateFrom != "")
                    FreeExam_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExam_DateFrom);
                DateTime? FreeExam_DateTo1 = null;
                if (FreeExam_DateTo != "")
                    FreeExam_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExam_DateTo, 23, 59, 59, 996);
                bool? FreeExamDtl_Assessment1 = null;
                if (FreeExamDtl_Assessment != "0")
                    FreeExamDtl_Assessment1 = FreeExamDtl_Assessment == "true";
                DateTime? FreeExamDtl_DateFrom1 = null;
                if (FreeExamDtl_DateFrom != "")
                    FreeExamDtl_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExamDtl_DateFrom);
                DateTime? FreeExamDtl_DateTo1 = null;
                if (FreeExamDtl_DateTo != "")
                    FreeExamDtl_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExamDtl_DateTo, 23, 59, 59, 996);
                // As in Sms, page 1 with Int32.MaxValue retrieves all matching rows, regardless of
                // the page shown.
                foreach (QuameTia.FreeExamDetails m in QuameTia.FreeExamDetails.SelectAllFreeExamDetailsReport(1, Int32.MaxValue, CompanyID, BranchID, Exam_Department_Ref, FreeExam_Term_Ref1, FreeExam_Exam_Ref1, FreeExamDtl_Customer_Ref1, CustomerBranchRel_Reagent_Ref1, CustomerBranchRel_Visitor_Ref1, FreeExamDtl_Supervisor_Ref1, FreeExamDtl_Referral1, CustomerBranchRel_MarketingType_Ref1, FreeExam_DateFrom1, FreeExam_DateTo1, FreeExamDtl_Assessment1, FreeExamDtl_DateFrom1, FreeExamDtl_DateTo1, null, null))
                {
                    // Rows whose customer has an empty Guid are skipped, because that Guid is
                    // passed as the recipient.
                    if (m.Customer_UserID == System.Guid.Empty)
                        continue;
                    // The body is personalised with the same smsTypeId as SMS text, so both
                    // channels accept the same fields; the subject is sent unchanged.
                    Messages.SendMessage(QuameTia.Sms_Field.ReplaceFields(smsTypeId, Message_Body, m), CompanyID, BranchID, Message_Subject, UserGUID, m.Customer_UserID, MessageFileIDs);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop; messages already sent remain, and the error text is
                // returned.
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }

        /// <summary>
        /// Exports all matching rows to an .xlsx download. It queries a DataTable rather than
        /// entity objects, adds text columns holding Persian-formatted dates, and passes the table
        /// with a column-to-header map to DataTableToExcel.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(String FreeExam_Department_Ref = "0", String FreeExam_Term_Ref = "0", String FreeExam_Exam_Ref = "0", String FreeExamDtl_Customer_Ref = "0", String CustomerBranchRel_Reagent_Ref = "0", String CustomerBranchRel_Visitor_Ref = "0", String FreeExamDtl_Supervisor_Ref = "0", String FreeExamDtl_Referral = "", String CustomerBranchRel_MarketingType_Ref = "0", String FreeExam_DateFrom = "", String FreeExam_DateTo = "", String FreeExamDtl_Assessment = "0", String FreeExamDtl_DateFrom = "", String FreeExamDtl_DateTo = "")
        {
            // Initialised so result is always assigned; on success it is replaced by the converted
            // workbook stream.
            MemoryStream result = new MemoryStream();
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                long? FreeExam_Department_Ref1 = null;
                if (FreeExam_Department_Ref != "0")
                    FreeExam_Department_Ref1 = long.Parse(FreeExam_Department_Ref);
                long? FreeExam_Term_Ref1 = null;
                if (FreeExam_Term_Ref != "0")
                    FreeExam_Term_Ref1 = long.Parse(FreeExam_Term_Ref);
                long? FreeExam_Exam_Ref1 = null;
                if (FreeExam_Exam_Ref != "0")
                    FreeExam_Exam_Ref1 = long.Parse(FreeExam_Exam_Ref);
                long? FreeExamDtl_Customer_Ref1 = null;
                if (FreeExamDtl_Customer_Ref != "0")
                    FreeExamDtl_Customer_Ref1 = long.Parse(FreeExamDtl_Customer_Ref);
                long? CustomerBranchRel_Reagent_Ref1 = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_Ref1 = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_Ref1 = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_Ref1 = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? FreeExamDtl_Supervisor_Ref1 = null;
                if (FreeExamDtl_Supervisor_Ref != "0")
                    FreeExamDtl_Supervisor_Ref1 = long.Parse(FreeExamDtl_Supervisor_Ref);
                byte? FreeExamDtl_Referral1 = null;
                if (FreeExamDtl_Referral != "")
                    FreeExamDtl_Referral1 = byte.Parse(FreeExamDtl_Referral);
                long? CustomerBranchRel_MarketingType_Ref1 = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_Ref1 = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? FreeExam_DateFrom1 = null;
                if (FreeExam_DateFrom != "")
                    FreeExam_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExam_DateFrom);
                DateTime? FreeExam_DateTo1 = null;
                if (FreeExam_DateTo != "")
                    FreeExam_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExam_DateTo, 23, 59, 59, 996);
                bool? FreeExamDtl_Assessment1 = null;
                if (FreeExamDtl_Assessment != "0")
                    FreeExamDtl_Assessment1 = FreeExamDtl_Assessment == "true";
                DateTime? FreeExamDtl_DateFrom1 = null;
                if (FreeExamDtl_DateFrom != "")
                    FreeExamDtl_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExamDtl_DateFrom);
                DateTime? FreeExamDtl_DateTo1 = null;
                if (FreeExamDtl_DateTo != "")
                    FreeExamDtl_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExamDtl_DateTo, 23, 59, 59, 996);
                // Same filter conversion as the other actions; the DT variant exposes raw columns
                // such as FreeExam_Date that the loop below reads by name.
                DataTable dt = QuameTia.FreeExamDetails.SelectAllFreeExamDetailsReportDT(1, Int32.MaxValue, CompanyID, BranchID, FreeExam_Department_Ref1, FreeExam_Term_Ref1, FreeExam_Exam_Ref1, FreeExamDtl_Customer_Ref1, CustomerBranchRel_Reagent_Ref1, CustomerBranchRel_Visitor_Ref1, FreeExamDtl_Supervisor_Ref1, FreeExamDtl_Referral1, CustomerBranchRel_MarketingType_Ref1, FreeExam_DateFrom1, FreeExam_DateTo1, FreeExamDtl_Assessment1, FreeExamDtl_DateFrom1, FreeExamDtl_DateTo1, null, null);
                dt.TableName = "FreeExam";
                // Formatted dates go into new string columns rather than overwriting the DateTime
                // columns, since those columns cannot hold text.
                dt.Columns.Add("ExamDate", System.Type.GetType("System.String"));
                dt.Columns.Add("RegDate", System.Type.GetType("System.String"));
                dt.Columns.Add("AssessmentDate", System.Type.GetType("System.String"));
                foreach (DataRow row in dt.Rows)
                {
                    // A DBNull date leaves its new column null, giving an empty cell instead of a
                    // conversion error.
                    if (row["FreeExam_Date"] != System.DBNull.Value)
                        row["ExamDate"] = GlobalFunctions.PersianDate(System.Convert.ToDateTime(row["FreeExam_Date"]));
                    if (row["FreeExamDtl_Date"] != System.DBNull.Value)
                        row["RegDate"] = GlobalFunctions.PersianDate(System.Convert.ToDateTime(row["FreeExamDtl_Date"]));
                    if (row["FreeExamDtl_AssessmentDate"] != System.DBNull.Value)
                        row["AssessmentDate"] = GlobalFunctions.PersianDate(System.Convert.ToDateTime(row["FreeExamDtl_AssessmentDate"]));
                }
                // Keys are DataTable column names and values are the header text shown in the
                // sheet; the formatted date columns are listed in place of their raw DateTime
                // sources.
                NameValueCollection Columns = new NameValueCollection();
                Columns.Add("FreeExam_Name", "آزمون آزاد");
                Columns.Add("Exam_Name", "نوع آزمون");
                Columns.Add("ExamDate", "تاریخ برگزاری");
                Columns.Add("Customer_FName", "نام");
                Columns.Add("Customer_LName", "نام خانوادگی");
                Columns.Add("Customer_NCode", "کد ملی");
                Columns.Add("RegDate", "تاریخ ثبت نام");
                Columns.Add("FreeExamDtl_Salary", "شهریه");
                Columns.Add("FreeExamDtl_Remain", "مانده");
                Columns.Add("AssessmentDate", "تاریخ ارزیابی");
                Columns.Add("Course_Name", "دوره ارزیابی شده");
                Columns.Add("Customer_IsStudent", "پرونده");
                Columns.Add("FreeExamDtl_Registered", "ثبت نام");
                Columns.Add("FreeExamDtl_Description", "شرح");
                // The converter receives the table and header map and returns the stream served
                // below.
                result = DataTableToExcel.Convert(dt, Columns);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirects to Index with the original query string so the user lands on the same
                // URL, where the TempData error can be shown.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Served as a download named FreeExam.xlsx.
            return File(result, "application/ms-excel", "FreeExam.xlsx");
        }
    }
}
