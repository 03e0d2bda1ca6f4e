/*
 * Builds a branch-only financial report of waiting-list entries and lets the user page through it,
 * text the students, send them internal messages or export it to a spreadsheet. Every action reads
 * the company and branch ids from the decrypted "Solmedex" cookie. It turns the string filters
 * into nullable values, where "0" or an empty string means no filter, and passes them to
 * WaitingListFinancial.SelectAllWaitingListFinancialReport. Index loads lookup lists, and Data
 * returns one page of rows as a partial view. Sms, Message and Excel fetch every matching row as
 * one page of int.MaxValue rows and then work on each waiting list once. Exceptions are caught and
 * become TempData errors or plain-text replies.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Stimulsoft.Report;
namespace Solmedex.Controllers
{
    /// <summary>
    /// Each request gets its own instance, so the two fields below act as fixed settings. The
    /// filters are rebuilt from request values on every call, and the ids are read from the cookie
    /// on every call.
    /// </summary>
    public class BranchReportWaitingListFinancialController : Controller
    {
        // GET: /BranchReportWaitingListFinancial/
        int pageSize = 10;
        /// <summary>
        /// The field-set id passed to Sms_Field, both for the placeholder list loaded by Index and
        /// for the placeholder replacement done by Sms and Message. Changing it changes both at
        /// once.
        /// </summary>
        int smsTypeId = 34;
        /// <summary>
        /// Returns one page of the report and the company's payment types. Each reference filter
        /// defaults to "0", each date and the referral default to "", and Status defaults to "0",
        /// so a request without parameters lists everything for the cookie's company and branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string WaitingList_Department_Ref = "0",
        string WaitingList_Term_Ref = "0",
        string Course_CourseGroup_Ref = "0",
        string WaitingList_Course_Ref = "0",
        string WaitingList_ClassType_Ref = "0",
        string WaitingList_Student_Ref = "0",
        string WaitingList_DateFrom = "",
        string WaitingList_DateTo = "",
        string CustomerBranchRel_MarketingType_Ref = "0",
        string Status = "0",
        string WaitingList_Registered = "0",
        string WaitingList_Referral = "")
        {
            WaitingListFinancialReportDataModel model = new WaitingListFinancialReportDataModel();
            // The raw filter values go into ViewBag before the try block, so the partial gets them
            // back even when parsing one of them throws below.
            ViewBag.WaitingList_Department_Ref = WaitingList_Department_Ref;
            ViewBag.WaitingList_Term_Ref = WaitingList_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.WaitingList_Course_Ref = WaitingList_Course_Ref;
            ViewBag.WaitingList_ClassType_Ref = WaitingList_ClassType_Ref;
            ViewBag.WaitingList_Student_Ref = WaitingList_Student_Ref;
            ViewBag.WaitingList_DateFrom = WaitingList_DateFrom;
            ViewBag.WaitingList_DateTo = WaitingList_DateTo;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.Status = Status;
            ViewBag.WaitingList_Registered = WaitingList_Registered;
            ViewBag.WaitingList_Referral = WaitingList_Referral;
            // These stay 0 when anything in the try block throws, because they are only
            // overwritten after both queries succeed.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long userId = 0, companyId = 0;
                // Without the cookie both ids stay 0 and the query still runs with them. The
                // BranchID value is held in userId and passed in the same argument slot that
                // Message fills with branchId.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyId = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        userId = long.Parse(authCookie["BranchID"]);
                    }
                }
                long? WaitingList_Department_ID = null;
                // Only the exact string "0" means no filter. An empty or non-numeric value makes
                // long.Parse throw, and the catch turns that into a TempData error with an empty
                // model. The same rule holds for every reference filter below.
                if (WaitingList_Department_Ref != "0")
                {
                    WaitingList_Department_ID = long.Parse(WaitingList_Department_Ref);
                }
                long? WaitingList_Term_ID = null;
                if (WaitingList_Term_Ref != "0")
                {
                    WaitingList_Term_ID = long.Parse(WaitingList_Term_Ref);
                }

                long? Course_CourseGroup_ID = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_ID = long.Parse(Course_CourseGroup_Ref);
                }

                long? WaitingList_Course_ID = null;
                if (WaitingList_Course_Ref != "0")
                {
                    WaitingList_Course_ID = long.Parse(WaitingList_Course_Ref);
                }

                long? WaitingList_ClassType_ID = null;
                if (WaitingList_ClassType_Ref != "0")
                {
                    WaitingList_ClassType_ID = long.Parse(WaitingList_ClassType_Ref);
                }

                long? WaitingList_Student_ID = null;
                if (WaitingList_Student_Ref != "0")
                {
                    WaitingList_Student_ID = long.Parse(WaitingList_Student_Ref);
                }

                DateTime? WaitingList_DateFrom_D = null;
                if (WaitingList_DateFrom != "")
                {
                    // The start date is converted without a time, while the end date below is
                    // pushed to 23:59:59.996 of its day. A range ending on some day therefore
                    // still includes entries made during that day.
                    WaitingList_DateFrom_D = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                }
                DateTime? WaitingList_DateTo_D = null;
                if (WaitingList_DateTo != "")
                {
                    WaitingList_DateTo_D = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                }
                long? CustomerBranchRel_MarketingType_ID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    CustomerBranchRel_MarketingType_ID = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                bool? WaitingList_Registered_D = null;
                if (WaitingList_Registered != "0")
                {
                    // A three-way filter: "0" gives null (no filter), "true" gives true, and any
                    // other text, such as "false" or "yes", gives false.
                    WaitingList_Registered_D = WaitingList_Registered == "true";
                }
                byte? WaitingList_Referral_D = null;
                if (WaitingList_Referral != "")
                {
                    // Parsed as a byte, so values outside 0 to 255 or non-numeric text throw. An
                    // empty string leaves the referral filter off.
                    WaitingList_Referral_D = byte.Parse(WaitingList_Referral);
                }
                // A page index of zero or below is treated as the first page. Requests above the
                // last page are handled after the first query.
                int pageIndex = PageIndex;
                if (pageIndex <= 0)
                    pageIndex = 1;

                int registerCount = 0;
                // Fetches pageSize (10) rows for the page. The total number of matching rows is
                // returned through registerCount and feeds the page count.
                model.WaitingListList = WaitingListFinancial.SelectAllWaitingListFinancialReport(pageIndex, pageSize, ref registerCount, companyId, userId,
                    WaitingList_Department_ID, WaitingList_Term_ID, Course_CourseGroup_ID, WaitingList_Course_ID,
                    WaitingList_ClassType_ID,
                    WaitingList_Student_ID,
                    WaitingList_DateFrom_D,
                    WaitingList_DateTo_D,
                    CustomerBranchRel_MarketingType_ID,
                    byte.Parse(Status),
                    WaitingList_Registered_D,
                    WaitingList_Referral_D);
                // check page count
                int count = GlobalFunctions.GetPageCount(registerCount, pageSize);
                // If the requested page is past the end, the last page is loaded instead. For
                // example, with PageIndex 5 and a count of 3 the query runs again for page 3. When
                // nothing matches (count 0) the requested index is kept and the first result
                // stands.
                if (pageIndex > count && count > 0)
                {
                    pageIndex = count;
                    model.WaitingListList = WaitingListFinancial.SelectAllWaitingListFinancialReport(pageIndex, pageSize, ref registerCount, companyId, userId,
                    WaitingList_Department_ID, WaitingList_Term_ID, Course_CourseGroup_ID, WaitingList_Course_ID,
                    WaitingList_ClassType_ID,
                    WaitingList_Student_ID,
                    WaitingList_DateFrom_D,
                    WaitingList_DateTo_D,
                    CustomerBranchRel_MarketingType_ID,
                    byte.Parse(Status),
                    WaitingList_Registered_D,
                    WaitingList_Referral_D);
                }
                ViewBag.PageCount = count;
                ViewBag.PageIndex = pageIndex;

                // The view gets the company's payment types alongside the rows. This is the same
                // call that Excel uses to build one column per type.
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(companyId, false);
            }
            catch (Exception ex)
            {
                // Only the message reaches the user. The partial is still returned with whatever
                // the model held when the exception occurred.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/WaitingListFinancial/Data.cshtml", model);
        }

        /// <summary>
        /// Builds the report's landing page from three lookup lists. The rows themselves are loaded
        /// separately through Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            RegistrationFinancialReportModel model = new RegistrationFinancialReportModel();
            try
            {
                long userId = 0, companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyId = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        userId = long.Parse(authCookie["BranchID"]);
                    }
                }
                // Marketing types are looked up per company and branch, while phone types below
                // are looked up per company only.
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(companyId, userId);
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(companyId, true);

                // Loads the placeholders available for texts and messages, the same field set that
                // Sms and Message fill in.
                model.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/WaitingListFinancial/Index.cshtml", model);
        }

        /// <summary>
        /// Sends one text per waiting list to every phone of its student whose type was selected
        /// and that accepts texts. The filters are handled exactly as in Data. The reply is plain
        /// text: a success line, or the exception message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(
        string WaitingList_Department_Ref = "0",
        string WaitingList_Term_Ref = "0",
        string Course_CourseGroup_Ref = "0",
        string WaitingList_Course_Ref = "0",
        string WaitingList_ClassType_Ref = "0",
        string WaitingList_Student_Ref = "0",
        string WaitingList_DateFrom = "",
        string WaitingList_DateTo = "",
        string CustomerBranchRel_MarketingType_Ref = "0",
        string Status = "0",
        string WaitingList_Registered = "0",
        string WaitingList_Referral = "",
        string Sms_Text = "",
        string PhoneTypeList = "[]")
        {
            try
            {
                // Starts empty, so that an empty PhoneTypeList selects no phones at all.
                string[] smsPhoneType = new string[] { };
                long userId = 0, companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyId = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        userId = long.Parse(authCookie["BranchID"]);
                    }

                }
                // The texting service is created with the BranchID value from the cookie, or with
                // 0 when the cookie is missing.
                QuameTia.Sms smsService = new QuameTia.Sms(userId);
                // The list is split on commas without trimming. With the default "[]" the array
                // holds the single entry "[]", and "1, 2" yields " 2", which does not equal "2" in
                // the Contains check below.
                if (!string.IsNullOrEmpty(PhoneTypeList))
                    smsPhoneType = PhoneTypeList.Split(',');
                long? WaitingList_Department_ID = null;
                if (WaitingList_Department_Ref != "0")
                {
                    WaitingList_Department_ID = long.Parse(WaitingList_Department_Ref);
                }
                long? WaitingList_Term_ID = null;
                if (WaitingList_Term_Ref != "0")
                {
                    WaitingList_Term_ID = long.Parse(WaitingList_Term_Ref);
                }

                long? Course_CourseGroup_ID = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_ID = long.Parse(Course_CourseGroup_Ref);
                }

                long? WaitingList_Course_ID = null;
                if (WaitingList_Course_Ref != "0")
                {
                    WaitingList_Course_ID = long.Parse(WaitingList_Course_Ref);
                }

                long? WaitingList_ClassType_ID = null;
                if (WaitingList_ClassType_Ref != "0")
                {
                    WaitingList_ClassType_ID = long.Parse(WaitingList_ClassType_Ref);
                }

                long? WaitingList_Student_ID = null;
                if (WaitingList_Student_Ref != "0")
                {
                    WaitingList_Student_ID = long.Parse(WaitingList_Student_Ref);
                }

                DateTime? WaitingList_DateFrom_D = null;
                if (WaitingList_DateFrom != "")
                {
                    WaitingList_DateFrom_D = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                }
                DateTime? WaitingList_DateTo_D = null;
                if (WaitingList_DateTo != "")
                {
                    WaitingList_DateTo_D = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                }
                long? CustomerBranchRel_MarketingType_ID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    CustomerBranchRel_MarketingType_ID = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                bool? WaitingList_Registered_D = null;
                if (WaitingList_Registered != "0")
                {
                    WaitingList_Registered_D = WaitingList_Registered == "true";
                }
                byte? WaitingList_Referral_D = null;
                if (WaitingList_Referral != "")
                {
                    WaitingList_Referral_D = byte.Parse(WaitingList_Referral);
                }

                int registerCount = 0;
                // Page 1 with int.MaxValue rows fetches every match in one call. registerCount is
                // filled but not used here.
                List<QuameTia.WaitingListFinancial> waitingList = WaitingListFinancial.SelectAllWaitingListFinancialReport(1, int.MaxValue, ref registerCount, companyId, userId,
                   WaitingList_Department_ID, WaitingList_Term_ID, Course_CourseGroup_ID, WaitingList_Course_ID,
                   WaitingList_ClassType_ID,
                   WaitingList_Student_ID,
                   WaitingList_DateFrom_D,
                   WaitingList_DateTo_D,
                   CustomerBranchRel_MarketingType_ID,
                   byte.Parse(Status),
                   WaitingList_Registered_D,
                   WaitingList_Referral_D);

                // The result can hold several rows per waiting list. Grouping on WaitingList_ID
                // keeps each id once, in order of first appearance, so each waiting list gets
                // exactly one text built from its first row.
                foreach (long waitId in waitingList.GroupBy(x => x.WaitingList_ID).Select(g => g.Key).ToList())
                {
                    WaitingListFinancial item = waitingList.Where(x => x.WaitingList_ID == waitId).First();
                    // Placeholders are filled from the row first. Then the remaining-amount
                    // placeholder is replaced with the row's WaitingList_Remain.
                    string txt = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, item);
                    // "N0" rounds to a whole number and adds the current culture's group
                    // separators. For example, 1234567.6 becomes "1,234,568" under an English
                    // culture.
                    txt = txt.Replace("[مانده]", item.WaitingList_Remain.ToString("N0"));
                    foreach (var phone in CustomerPhone.SelectAllCustomerPhone(item.WaitingList_Student_Ref))
                    {
                        // A phone qualifies only when its type ref, as text, is one of the
                        // selected entries and its CustomerPhoneRel_Sms flag is set. A student
                        // with two waiting lists receives two texts on each qualifying phone.
                        if (smsPhoneType.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                        {
                            smsService.SendSMS(phone.CustomerPhoneRel_Phone, txt);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop where it is, so texts already sent stay sent, and
                // the client receives only the exception message.
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Message(
        string WaitingList_Department_Ref = "0",
        string WaitingList_Term_Ref = "0",
        string Course_CourseGroup_Ref = "0",
        string WaitingList_Course_Ref = "0",
        string WaitingList_ClassType_Ref = "0",
        string WaitingList_Student_Ref = "0",
        string WaitingList_DateFrom = "",
        string WaitingList_DateTo = "",
        string CustomerBranchRel_MarketingType_Ref = "0",
        string Status = "0",
        string WaitingList_Registered = "0",
        string WaitingList_Referral = "",
        string Message_Body = "",
        string Message_Subject = "")
        {
            try
            {

                // Unlike the other actions, this one reads three ids. The company and branch ids
                // go to the report query and to the message, and UserID identifies the sender.
                long companyId = 0, branchId = 0, userId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyId = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchId = long.Parse(authCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["UserID"]))
                    {
                        userId = long.Parse(authCookie["UserID"]);
                    }
                }
                // Looks up the sending user's Guid from the cookie's UserID. With no UserID in the
                // cookie the lookup is made with 0.
                Guid User_UserID = Pub_User.SelectPub_User(userId, null).User_UserID;
                string err = "";
                // Uploaded files are stored once, before any message is built. Every message sent
                // below refers to the same attachment ids.
                long[] attachmentIds = Messages.InsertMessageFiles(Request.Files, Server, companyId, ref err);
                // A file-storage error is only recorded in TempData. The messages are still sent,
                // with whatever attachment ids were returned.
                if (!string.IsNullOrEmpty(err))
                    TempData["Error"] = err;
                long? WaitingList_Department_ID = null;
                if (WaitingList_Department_Ref != "0")
                {
                    WaitingList_Department_ID = long.Parse(WaitingList_Department_Ref);
                }
                long? WaitingList_Term_ID = null;
                if (WaitingList_Term_Ref != "0")
                {
                    WaitingList_Term_ID = long.Parse(WaitingList_Term_Ref);
                }

                long? Course_CourseGroup_ID = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_ID = long.Parse(Course_CourseGroup_Ref);
                }

                long? WaitingList_Course_ID = null;
                if (WaitingList_Course_Ref != "0")
                {
                    WaitingList_Course_ID = long.Parse(WaitingList_Course_Ref);
                }

                long? WaitingList_ClassType_ID = null;
                if (WaitingList_ClassType_Ref != "0")
                {
                    WaitingList_ClassType_ID = long.Parse(WaitingList_ClassType_Ref);
                }

                long? WaitingList_Student_ID = null;
                if (WaitingList_Student_Ref != "0")
                {
                    WaitingList_Student_ID = long.Parse(WaitingList_Student_Ref);
                }

                DateTime? WaitingList_DateFrom_D = null;
                if (WaitingList_DateFrom != "")
                {
                    WaitingList_DateFrom_D = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                }
                DateTime? WaitingList_DateTo_D = null;
                if (WaitingList_DateTo != "")
                {
                    WaitingList_DateTo_D = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                }
                long? CustomerBranchRel_MarketingType_ID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    CustomerBranchRel_MarketingType_ID = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                bool? WaitingList_Registered_D = null;
                if (WaitingList_Registered != "0")
                {
                    WaitingList_Registered_D = WaitingList_Registered == "true";
                }
                byte? WaitingList_Referral_D = null;
                if (WaitingList_Referral != "")
                {
                    WaitingList_Referral_D = byte.Parse(WaitingList_Referral);
                }
                int registerCount = 0;

                // branchId fills the same slot that the other actions fill with the BranchID
                // value, so all of them filter on the same branch.
                List<QuameTia.WaitingListFinancial> waitingList = WaitingListFinancial.SelectAllWaitingListFinancialReport(1, int.MaxValue, ref registerCount, companyId, branchId,
                   WaitingList_Department_ID, WaitingList_Term_ID, Course_CourseGroup_ID, WaitingList_Course_ID,
                   WaitingList_ClassType_ID,
                   WaitingList_Student_ID,
                   WaitingList_DateFrom_D,
                   WaitingList_DateTo_D,
                   CustomerBranchRel_MarketingType_ID,
                   byte.Parse(Status),
                   WaitingList_Registered_D,
                   WaitingList_Referral_D);

                foreach (long waitId in waitingList.GroupBy(x => x.WaitingList_ID).Select(g => g.Key).ToList())
                {
                    WaitingListFinancial item = waitingList.Where(x => x.WaitingList_ID == waitId).First();
                    // Rows whose customer has no user Guid are skipped, because a message needs a
                    // recipient user.
                    if (item.Customer_UserID != Guid.Empty)
                    {
                        string body = Sms_Field.ReplaceFields(smsTypeId, Message_Body, item);
                        body = body.Replace("[مانده]", item.WaitingList_Remain.ToString("N0"));

                        // Each message goes from the cookie user to the customer under the shared
                        // subject, with the body filled per waiting list.
                        Messages.SendMessage(body,
                            companyId, branchId, Message_Subject,
                            User_UserID, item.Customer_UserID, attachmentIds);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }

        /// <summary>
        /// Exports every matching row to a spreadsheet. On failure it redirects back to Index with
        /// the same query string, so the filter form keeps its values.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(
        string WaitingList_Department_Ref = "0",
        string WaitingList_Term_Ref = "0",
        string Course_CourseGroup_Ref = "0",
        string WaitingList_Course_Ref = "0",
        string WaitingList_ClassType_Ref = "0",
        string WaitingList_Student_Ref = "0",
        string WaitingList_DateFrom = "",
        string WaitingList_DateTo = "",
        string CustomerBranchRel_MarketingType_Ref = "0",
        string Status = "0",
        string WaitingList_Registered = "0",
        string WaitingList_Referral = "")
        {
            // Replaced by the converted workbook below. It stays an empty stream only if the
            // conversion itself hands one back.
            MemoryStream stream = new MemoryStream();
            try
            {

                long userId = 0, companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyId = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        userId = long.Parse(authCookie["BranchID"]);
                    }
                }
                long? WaitingList_Department_ID = null;
                if (WaitingList_Department_Ref != "0")
                {
                    WaitingList_Department_ID = long.Parse(WaitingList_Department_Ref);
                }
                long? WaitingList_Term_ID = null;
                if (WaitingList_Term_Ref != "0")
                {
                    WaitingList_Term_ID = long.Parse(WaitingList_Term_Ref);
                }

                long? Course_CourseGroup_ID = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_ID = long.Parse(Course_CourseGroup_Ref);
                }

                long? WaitingList_Course_ID = null;
                if (WaitingList_Course_Ref != "0")
                {
                    WaitingList_Course_ID = long.Parse(WaitingList_Course_Ref);
                }

                long? WaitingList_ClassType_ID = null;
                if (WaitingList_ClassType_Ref != "0")
                {
                    WaitingList_ClassType_ID = long.Parse(WaitingList_ClassType_Ref);
                }

                long? WaitingList_Student_ID = null;
                if (WaitingList_Student_Ref != "0")
                {
                    WaitingList_Student_ID = long.Parse(WaitingList_Student_Ref);
                }

                DateTime? WaitingList_DateFrom_D = null;
                if (WaitingList_DateFrom != "")
                {
                    WaitingList_DateFrom_D = GlobalFunctions.ConvertPersianDate(WaitingList_DateFrom);
                }
                DateTime? WaitingList_DateTo_D = null;
                if (WaitingList_DateTo != "")
                {
                    WaitingList_DateTo_D = GlobalFunctions.ConvertPersianDateTime(WaitingList_DateTo, 23, 59, 59, 996);
                }
                long? CustomerBranchRel_MarketingType_ID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    CustomerBranchRel_MarketingType_ID = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                bool? WaitingList_Registered_D = null;
                if (WaitingList_Registered != "0")
                {
                    WaitingList_Registered_D = WaitingList_Registered == "true";
                }
                byte? WaitingList_Referral_D = null;
                if (WaitingList_Referral != "")
                {
                    WaitingList_Referral_D = byte.Parse(WaitingList_Referral);
                }

                int registerCount = 0;
                List<QuameTia.WaitingListFinancial> waitingList = WaitingListFinancial.SelectAllWaitingListFinancialReport(1, int.MaxValue, ref registerCount, companyId, userId,
                   WaitingList_Department_ID, WaitingList_Term_ID, Course_CourseGroup_ID, WaitingList_Course_ID,
                   WaitingList_ClassType_ID,
                   WaitingList_Student_ID,
                   WaitingList_DateFrom_D,
                   WaitingList_DateTo_D,
                   CustomerBranchRel_MarketingType_ID,
                   byte.Parse(Status),
                   WaitingList_Registered_D,
                   WaitingList_Referral_D);

                // Rows with payment type 0 become the spreadsheet's rows. Rows with a real payment
                // type are used only to fill the per-type columns added further down.
                var details = waitingList.Where(x => x.Cash_PaymentType_Ref == 0).ToList();
                // Distinct waiting-list ids, used to look up each waiting list's amount for every
                // payment type.
                var waitingIds = waitingList.GroupBy(x => x.WaitingList_ID).Select(g => g.Key).ToList();

                DataTable drTable = GlobalFunctions.ConvertToDataTable(details, "WaitingListFinancial");
                foreach (DataRow dr in drTable.Rows)
                {
                    // A stored session count of 0 falls back to the course's count. For example, 0
                    // sessions on a course with 12 shows as 12.
                    dr["WaitingList_SessionCount"] = Convert.ToInt32(dr["WaitingList_SessionCount"]) == 0 ? dr["Course_SessionCount"] : dr["WaitingList_SessionCount"];
                }
                // Pairs each column name with the header text handed to DataTableToExcel.Convert.
                // The payment-type columns added below use the type name as both key and header.
                var headers = new NameValueCollection();
                headers.Add("Branch_Name", "شعبه");
                headers.Add("Customer_FName", "نام");
                headers.Add("Customer_LName", "نام خانوادگی");
                headers.Add("Course_Name", "دوره");
                headers.Add("Term_Name", "ترم");
                headers.Add("WaitingList_Salary", "شهریه");
                headers.Add("WaitingList_SessionSalary", "شهریه جلسه");
                headers.Add("WaitingList_SessionCount", "تعداد جلسه");
                headers.Add("WaitingList_Discount", "تخفیف");
                headers.Add("WaitingList_Stuff", "اقلام");
                headers.Add("WaitingList_FinalSalary", "قابل پرداخت");
                headers.Add("WaitingList_Remain", "مانده");
                headers.Add("WaitingList_Return", "عودتی");
                headers.Add("DetailedPrice", "اعتباری");


                // One decimal column per payment type of the company, named and headed by the
                // type's name. Two types with the same name would make Columns.Add throw, and the
                // catch below would then show the error on the report page.
                foreach (var paymentType in Pub_PaymentType.SelectAllPub_PaymentType(companyId, false))
                {
                    drTable.Columns.Add(paymentType.PaymentType_Name, Type.GetType("System.Decimal"));
                    headers.Add(paymentType.PaymentType_Name, paymentType.PaymentType_Name);
                    foreach (long waitId in waitingIds)
                    {
                        // For each waiting list, picks its rows of this payment type. For example,
                        // if waiting list 7 has a type-2 row with DetailedPrice 500, the type-2
                        // column shows 500 on its rows and every other type column shows 0.
                        var list = waitingList.Where(x => x.WaitingList_ID == waitId && x.Cash_PaymentType_Ref == paymentType.PaymentType_ID);
                        decimal price = 0;
                        // Only the first matching row's DetailedPrice is used. When there is no
                        // matching row the cell is 0 rather than empty.
                        if (list.Count() > 0)
                        {
                            price = list.First().DetailedPrice;
                        }
                        // Every table row is scanned for each waiting list and each payment type,
                        // so the work grows with types × waiting lists × rows. A waiting list with
                        // several type-0 rows gets the same value on each of them.
                        foreach (DataRow dr in drTable.Rows)
                        {
                            if (Convert.ToInt64(dr["WaitingList_ID"]) == waitId)
                            {
                                dr[paymentType.PaymentType_Name] = price;
                            }
                        }
                    }
                }
                // Converts the filled table with its header labels into the workbook stream
                // returned below.
                stream = DataTableToExcel.Convert(drTable, headers);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The error is carried to Index through TempData, and the current query string is
                // appended so the filters survive the redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Sends the workbook as a download with a fixed file name.
            return File(stream, "application/ms-excel", "WaitingListFinancial.xlsx");
        }




    }
}
