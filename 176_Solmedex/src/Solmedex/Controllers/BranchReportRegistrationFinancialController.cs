/*
 * Serves a branch user's report of course registrations and their money figures, all filtered by
 * one shared set of query parameters. Each action reads the company and branch ids from the
 * encrypted "Solmedex" cookie. It turns every "0" or empty filter into null and passes the result
 * to RegistrationFinancial.SelectAllRegistrationFinancialReport. Index loads the filter page's
 * lookup lists, and Data returns one page of rows as a partial view. Sms and Message send one
 * filled-in template per matching registration, and Excel builds a sheet with an extra column for
 * each payment type. The smsTypeId field ties Index's field list to the placeholder replacement
 * that Sms and Message perform.
 */
using QuameTia;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using static QuameTia.GlobalFunctions;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Collections.Specialized;
using ClosedXML.Excel;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Branch role. Each action parses the same fifteen filter parameters
    /// in the same way, so a change to one filter's meaning has to be repeated in Data, Sms,
    /// Message and Excel.
    /// </summary>
    public class BranchReportRegistrationFinancialController : Controller
    {
        /// <summary>
        /// Used only by Data. Sms, Message and Excel ask for page 1 with int.MaxValue rows, so they
        /// get every matching row in one call.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Passed to Sms_Field in Index, to list the available template fields, and in Sms and
        /// Message, to replace them. Changing it changes both at once.
        /// </summary>
        int smsTypeId = 26;

        /// <summary>
        /// Returns one page of the report. It clamps the page index into range and attaches the
        /// company's payment types, which the partial view receives alongside the rows.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", 
            string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", 
            string Class_Course_Ref = "0", string Registration_Class_Ref = "0", 
            string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", 
            string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0", 
            string Registration_RegDateFrom = "", string Registration_RegDateTo = "", 
            string CustomerBranchRel_MarketingType_Ref = "0", string Status = "0", 
            string Registration_FromWeb = "0")
        {
            var model = new RegistrationFinancialReportDataModel();
            // The raw filter strings are echoed back unchanged, before any parsing, so the partial
            // view receives them even when parsing later fails.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.Class_Sex = Class_Sex;
            ViewBag.Customer_Sex = Customer_Sex;
            ViewBag.Registration_RegDateFrom = Registration_RegDateFrom;
            ViewBag.Registration_RegDateTo = Registration_RegDateTo;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.Status = Status;
            ViewBag.Registration_FromWeb = Registration_FromWeb;
            // Zero defaults are set before the try block, so a caught exception still leaves the
            // view with defined paging values.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Despite its name, this holds the BranchID cookie value. It is passed in the
                // branch position of the report query, the same slot that Sms and Message fill
                // with branchId.
                long UserID = 0;
                long companyId = 0;

                // check cookies and get user company
                if (Request.Cookies["Solmedex"] != null)
                {
                    // If the cookie is absent, both ids stay 0 and the query runs with those
                    // zeros.
                    var _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_cookie["CompanyID"]))
                    {
                        // long.Parse throws on a non-numeric value. The outer catch turns that
                        // into a TempData error and an empty model.
                        companyId = long.Parse(_cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(_cookie["BranchID"]))
                    {
                        UserID = long.Parse(_cookie["BranchID"]);
                    }
                }
                long? department_Ref = null;
                // "0" means no filter. Any other value must parse as a long; otherwise the whole
                // request falls into the catch.
                if (Class_Department_Ref != "0")
                {
                    department_Ref = long.Parse(Class_Department_Ref);
                }
                // Here, as in Sms, Message and Excel, both "" and "0" mean no term filter.
                string term_Ref = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                {
                    term_Ref = Class_Term_Ref;
                }
                long? courseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    courseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }
                long? course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    course_Ref = long.Parse(Class_Course_Ref);
                }
                long? class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    class_Ref = long.Parse(Registration_Class_Ref);
                }
                long? classType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    classType_Ref = long.Parse(Class_ClassType_Ref);
                }
                long? student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    student_Ref = long.Parse(Registration_Student_Ref);
                }
                long? teacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    teacher_Ref = long.Parse(Class_Teacher_Ref);
                }
                int? class_Sex = null;
                // Unlike the numeric id filters, the sex filters treat an empty string as "no
                // filter" as well as "0".
                if (Class_Sex != "0" && Class_Sex != "")
                {
                    class_Sex = int.Parse(Class_Sex);
                }
                byte? customer_Sex = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                {
                    customer_Sex = byte.Parse(Customer_Sex);
                }
                DateTime? regFromDate = null;
                if (Registration_RegDateFrom != "")
                {
                    // The From date is converted as a plain date, so it starts at the beginning of
                    // that day.
                    regFromDate = QuameTia.GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                }
                DateTime? regToDate = null;
                if (Registration_RegDateTo != "")
                {
                    // The To date is stamped 23:59:59.996, so registrations made at any time on
                    // the chosen last day still fall inside the range.
                    regToDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                }
                long? marketingType_ref = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    marketingType_ref = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                bool? fromWeb = null;
                if (Registration_FromWeb != "0")
                {
                    // "0" leaves this filter off, "true" selects true, and any other string,
                    // including "false", selects false.
                    fromWeb = Registration_FromWeb == "true";
                }

                // A zero or negative page index from the client is treated as page 1.
                int pageIndex = PageIndex;
                if (pageIndex <= 0)
                {
                    pageIndex = 1;
                }

                var RowCount = 0;
                // RowCount is passed by ref and comes back holding the total number of matching
                // rows, not just this page's count. Status must parse as a byte, or the call is
                // never reached.
                model.RegistrationList = RegistrationFinancial.SelectAllRegistrationFinancialReport(pageIndex, pageSize, ref RowCount,
                    companyId, UserID, department_Ref, term_Ref, courseGroup_Ref, course_Ref, class_Ref, classType_Ref, student_Ref,
                    teacher_Ref, class_Sex, customer_Sex, regFromDate, regToDate, marketingType_ref, byte.Parse(Status), fromWeb);
                // The page count is derived from the total RowCount and the page size of 10.
                var PageCount = QuameTia.GlobalFunctions.GetPageCount(RowCount, pageSize);

                // When the requested page lies beyond the last one, the last page is fetched
                // again. For example, if page 5 is asked for and PageCount comes back as 3, the
                // query reruns with page 3. The PageCount > 0 test keeps an empty result at the
                // requested index instead of setting it to 0.
                if (pageIndex > PageCount && PageCount > 0)
                {
                    pageIndex = PageCount;
                    model.RegistrationList = RegistrationFinancial.SelectAllRegistrationFinancialReport(pageIndex, pageSize, ref RowCount,
                        companyId, UserID, department_Ref, term_Ref, courseGroup_Ref, course_Ref, class_Ref, classType_Ref, student_Ref, teacher_Ref,
                        class_Sex, customer_Sex, regFromDate, regToDate, marketingType_ref, byte.Parse(Status), fromWeb);
                }
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = pageIndex;
                // Loaded after the rows, so a failure in the report query leaves this list unset.
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(companyId, false);
            }
            catch (Exception ex)
            {
                // The exception text goes to TempData, and the partial view is still rendered with
                // whatever the model holds so far.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/RegistrationFinancial/Data.cshtml", model);
        }

        /// <summary>
        /// Builds the filter page. It needs only the cookie ids to load the marketing types, phone
        /// types and template fields; the rows themselves come later through Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            var model = new RegistrationFinancialReportModel();
            try
            {
                long UserID = 0;
                long companyId = 0;

                // check cookies and get user company
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_cookie["CompanyID"]))
                    {
                        companyId = long.Parse(_cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(_cookie["BranchID"]))
                    {
                        UserID = long.Parse(_cookie["BranchID"]);
                    }
                }

                // The marketing types depend on both company and branch, while the phone types
                // depend on the company alone.
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(companyId, UserID);
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(companyId, true);
                model.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);

            }
            catch (Exception ex)
            {
                // On failure the full view is still returned, with any lists that were not loaded
                // left unset.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/RegistrationFinancial/Index.cshtml", model);
        }

        /// <summary>
        /// Sends a text message for each distinct matching registration to every one of the
        /// student's phones that has a selected phone type and has SMS enabled. The result comes
        /// back as plain content: either a fixed success text or the exception message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string Class_Department_Ref = "0",
            string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0", string Registration_Class_Ref = "0",
            string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0",
            string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0",
            string Registration_RegDateFrom = "", string Registration_RegDateTo = "",
            string CustomerBranchRel_MarketingType_Ref = "0", string Status = "0",
            string Registration_FromWeb = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {

                // The empty default means no phone matches when PhoneTypeList arrives empty.
                string[] phoneTypes = new string[] { };
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_cookie["CompanyID"]))
                    {
                        companyId = long.Parse(_cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(_cookie["BranchID"]))
                    {
                        branchId = long.Parse(_cookie["BranchID"]);
                    }

                }
                // The sender is created per branch, before any filter parsing, so it exists even
                // if parsing later fails.
                var sms = new Sms(branchId);

                if (!string.IsNullOrEmpty(PhoneTypeList))
                {
                    // The list is split on commas, and each part is compared as a string against
                    // the phone type id. The values must therefore match the id's ToString form
                    // exactly, with no spaces or brackets.
                    phoneTypes = PhoneTypeList.Split(',');
                }

                long? department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    department_Ref = long.Parse(Class_Department_Ref);
                }
                string term_Ref = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                {
                    term_Ref = Class_Term_Ref;
                }
                long? courseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    courseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }
                long? course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    course_Ref = long.Parse(Class_Course_Ref);
                }
                long? class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    class_Ref = long.Parse(Registration_Class_Ref);
                }
                long? classType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    classType_Ref = long.Parse(Class_ClassType_Ref);
                }
                long? student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    student_Ref = long.Parse(Registration_Student_Ref);
                }
                long? teacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    teacher_Ref = long.Parse(Class_Teacher_Ref);
                }
                int? class_Sex = null;
                if (Class_Sex != "0" && Class_Sex != "")
                {
                    class_Sex = int.Parse(Class_Sex);
                }
                byte? customer_Sex = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                {
                    customer_Sex = byte.Parse(Customer_Sex);
                }
                DateTime? regFromDate = null;
                if (Registration_RegDateFrom != "")
                {
                    regFromDate = QuameTia.GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                }
                DateTime? regToDate = null;
                if (Registration_RegDateTo != "")
                {
                    regToDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                }
                long? marketingType_ref = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    marketingType_ref = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                bool? fromWeb = null;
                if (Registration_FromWeb != "0")
                {
                    fromWeb = Registration_FromWeb == "true";
                }
                var RowCount = 0;
                // All matching rows are fetched in a single page, so the loop below sees every
                // registration and not just the first ten.
                var registrations = RegistrationFinancial.SelectAllRegistrationFinancialReport(1, int.MaxValue, ref RowCount,
                    companyId, branchId, department_Ref, term_Ref, courseGroup_Ref, course_Ref, class_Ref, classType_Ref, student_Ref,
                    teacher_Ref, class_Sex, customer_Sex, regFromDate, regToDate, marketingType_ref, byte.Parse(Status), fromWeb);

                // The report can hold several rows per registration; Excel below reads one row per
                // payment type. Grouping by id ensures each registration gets messaged once.
                var registrationIds = registrations.GroupBy(x => x.Registration_ID).Select(g => g.Key).ToList();
                foreach (var regId in registrationIds)
                {
                    // The first row found for the id is the source for every template field and
                    // for the remaining amount.
                    var registration = registrations.Where(x => x.Registration_ID == regId).First();
                    var result = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, registration);
                    // The remaining-amount placeholder is replaced separately, formatted "N0":
                    // group separators and no decimals, following the current culture. For
                    // example, 1500000 becomes "1,500,000" under an English culture.
                    result = result.Replace("[مانده]", registration.Registration_Remain.ToString("N0"));
                    // Phones are looked up by the student reference, so two registrations of the
                    // same student both send to the same phones.
                    var Phones = CustomerPhone.SelectAllCustomerPhone(registration.Registration_Student_Ref);
                    foreach (var phone in Phones)
                    {
                        // A phone receives the text only if its type was selected and its SMS flag
                        // is set; the two conditions are required together.
                        if (phoneTypes.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                        {
                            // If a send throws, the loop stops and the remaining registrations get
                            // nothing. Messages already sent stay sent, yet the response shows
                            // only the error text.
                            sms.SendSMS(phone.CustomerPhoneRel_Phone, result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends an internal message, with any uploaded files, to the user account of each distinct
        /// matching registration's student. Students without an account are skipped.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string Class_Department_Ref = "0",
            string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0", string Registration_Class_Ref = "0",
            string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0",
            string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0",
            string Registration_RegDateFrom = "", string Registration_RegDateTo = "",
            string CustomerBranchRel_MarketingType_Ref = "0", string Status = "0",
            string Registration_FromWeb = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {

                long branchId = 0;
                long companyId = 0;
                // Unlike the other actions, this one also reads the UserID cookie key; it
                // identifies the sender.
                long userId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_cookie["CompanyID"]))
                    {
                        companyId = long.Parse(_cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(_cookie["BranchID"]))
                    {
                        branchId = long.Parse(_cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(_cookie["UserID"]))
                    {
                        userId = long.Parse(_cookie["UserID"]);
                    }

                }
                // The sender is taken from the logged-in user's record, not from the branch.
                var from = QuameTia.Pub_User.SelectPub_User(userId).User_UserID;
                var errorMessage = "";
                // Files are stored once, before the filters are parsed, and the same file ids are
                // attached to every message sent below.
                var fileIds = Messages.InsertMessageFiles(Request.Files, Server, companyId, ref errorMessage);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // A file error is recorded, but sending goes on, so messages may go out
                    // without the files.
                    TempData["Error"] = errorMessage;
                }
                long? department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    department_Ref = long.Parse(Class_Department_Ref);
                }
                string term_Ref = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                {
                    term_Ref = Class_Term_Ref;
                }
                long? courseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    courseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }
                long? course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    course_Ref = long.Parse(Class_Course_Ref);
                }
                long? class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    class_Ref = long.Parse(Registration_Class_Ref);
                }
                long? classType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    classType_Ref = long.Parse(Class_ClassType_Ref);
                }
                long? student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    student_Ref = long.Parse(Registration_Student_Ref);
                }
                long? teacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    teacher_Ref = long.Parse(Class_Teacher_Ref);
                }
                int? class_Sex = null;
                if (Class_Sex != "0" && Class_Sex != "")
                {
                    class_Sex = int.Parse(Class_Sex);
                }
                byte? customer_Sex = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                {
                    customer_Sex = byte.Parse(Customer_Sex);
                }
                DateTime? regFromDate = null;
                if (Registration_RegDateFrom != "")
                {
                    regFromDate = QuameTia.GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                }
                DateTime? regToDate = null;
                if (Registration_RegDateTo != "")
                {
                    regToDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                }
                long? marketingType_ref = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    marketingType_ref = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                bool? fromWeb = null;
                if (Registration_FromWeb != "0")
                {
                    fromWeb = Registration_FromWeb == "true";
                }
                var RowCount = 0;
                var registrations = RegistrationFinancial.SelectAllRegistrationFinancialReport(1, int.MaxValue, ref RowCount,
                    companyId, branchId, department_Ref, term_Ref, courseGroup_Ref, course_Ref, class_Ref, classType_Ref, student_Ref,
                    teacher_Ref, class_Sex, customer_Sex, regFromDate, regToDate, marketingType_ref, byte.Parse(Status), fromWeb);

                var registrationIds = registrations.GroupBy(x => x.Registration_ID).Select(g => g.Key).ToList();
                foreach (var regId in registrationIds)
                {
                    var registration = registrations.Where(x => x.Registration_ID == regId).First();
                    // A student whose user id is Guid.Empty has no account to receive the message
                    // and is skipped.
                    if (registration.Student_UserID != Guid.Empty)
                    {
                        // The template uses the same field set and the same remaining-amount
                        // placeholder handling as Sms.
                        var messageText = Sms_Field.ReplaceFields(smsTypeId, Message_Body, registration);
                        messageText = messageText.Replace("[مانده]", registration.Registration_Remain.ToString("N0"));
                        // Each call sends a separate message per registration. A student with two
                        // matching registrations therefore receives two messages.
                        Messages.SendMessage(messageText, companyId, branchId, Message_Subject, from, registration.Student_UserID, fileIds);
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
        /// Builds the spreadsheet. Rows come from registrations with payment type 0, and one
        /// decimal column per payment type is filled from the rows that carry that type.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0",
            string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0", string Registration_Class_Ref = "0",
            string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0",
            string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0",
            string Registration_RegDateFrom = "", string Registration_RegDateTo = "",
            string CustomerBranchRel_MarketingType_Ref = "0", string Status = "0",
            string Registration_FromWeb = "0")
        {
            // If building the sheet fails, the report page shows the error and no file is sent.
            MemoryStream stream = new MemoryStream();
            try
            {
                // As in Data, this holds the branch id despite its name.
                long UserID = 0;
                long companyId = 0;

                // check cookies and get user company
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_cookie["CompanyID"]))
                    {
                        companyId = long.Parse(_cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(_cookie["BranchID"]))
                    {
                        UserID = long.Parse(_cookie["BranchID"]);
                    }

                }

                long? department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    department_Ref = long.Parse(Class_Department_Ref);
                }
                string term_Ref = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                {
                    term_Ref = Class_Term_Ref;
                }
                long? courseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    courseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }
                long? course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    course_Ref = long.Parse(Class_Course_Ref);
                }
                long? class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    class_Ref = long.Parse(Registration_Class_Ref);
                }
                long? classType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    classType_Ref = long.Parse(Class_ClassType_Ref);
                }
                long? student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    student_Ref = long.Parse(Registration_Student_Ref);
                }
                long? teacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    teacher_Ref = long.Parse(Class_Teacher_Ref);
                }
                int? class_Sex = null;
                if (Class_Sex != "0" && Class_Sex != "")
                {
                    class_Sex = int.Parse(Class_Sex);
                }
                byte? customer_Sex = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                {
                    customer_Sex = byte.Parse(Customer_Sex);
                }
                DateTime? regFromDate = null;
                if (Registration_RegDateFrom != "")
                {
                    regFromDate = QuameTia.GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                }
                DateTime? regToDate = null;
                if (Registration_RegDateTo != "")
                {
                    regToDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                }
                long? marketingType_ref = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                {
                    marketingType_ref = long.Parse(CustomerBranchRel_MarketingType_Ref);
                }
                bool? fromWeb = null;
                if (Registration_FromWeb != "0")
                {
                    fromWeb = Registration_FromWeb == "true";
                }
                var RowCount = 0;
                // Every matching row is fetched in one page, so the sheet covers the whole
                // filtered result.
                var registrations = RegistrationFinancial.SelectAllRegistrationFinancialReport(1, int.MaxValue, ref RowCount,
                    companyId, UserID, department_Ref, term_Ref, courseGroup_Ref, course_Ref, class_Ref, classType_Ref, student_Ref,
                    teacher_Ref, class_Sex, customer_Sex, regFromDate, regToDate, marketingType_ref, byte.Parse(Status), fromWeb);
                // Only the rows whose payment type reference is 0 become sheet rows; the rows
                // carrying a payment type feed the per-type columns added below.
                var baseList = registrations.Where(x => x.Cash_PaymentType_Ref == 0).ToList();
                // The ids come from the full result, not from baseList. A registration with only
                // typed rows therefore has no sheet row to fill.
                var registrationIds = registrations.GroupBy(x => x.Registration_ID).Select(g => g.Key).ToList();
                var dt = QuameTia.GlobalFunctions.ConvertToDataTable(baseList, "RegistrationFinancial");
                // Maps each property or column name to the header text handed to
                // DataTableToExcel.Convert. Payment type columns are added to this map with their
                // own names as headers.
                var dic = new NameValueCollection();
                dic.Add("Student_FName", "نام");
                dic.Add("Student_LName", "نام خانوادگی");
                dic.Add("Registration_Class_Ref", "کد");
                dic.Add("Course_Name", "دوره");
                dic.Add("Class_Property", "شناسه");
                dic.Add("Class_Title", "عنوان");
                dic.Add("Registration_Salary", "شهریه");
                dic.Add("Registration_Stuff", "اقلام");
                dic.Add("Registration_Discount", "تخفیف");
                dic.Add("ForceTax", "تکلیفی");
                dic.Add("Tax", "مالیات");
                dic.Add("Registration_FinalSalary", "قابل پرداخت");
                dic.Add("Registration_Remain", "مانده");
                dic.Add("Registration_Return", "عودتی");
                dic.Add("DetailedPrice", "اعتباری");

                var paymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(companyId, false);
                foreach (var paymentType in paymentTypeList)
                {
                    // Each payment type adds a column named after it. Two types with the same name
                    // would make DataTable throw a DuplicateNameException, and the catch would
                    // then redirect.
                    dt.Columns.Add(paymentType.PaymentType_Name, Type.GetType("System.Decimal"));
                    dic.Add(paymentType.PaymentType_Name, paymentType.PaymentType_Name);
                    foreach (var regId in registrationIds)
                    {
                        // This is re-evaluated for each registration and type, so the cost grows
                        // with types times registrations times result rows.
                        var payments = registrations.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == paymentType.PaymentType_ID);
                        decimal _price = 0;
                        if (payments.Count() > 0)
                        {
                            // Only the first matching row's DetailedPrice is used, and a
                            // registration with no row of this type gets 0. For example, if
                            // registration 7 has one cash row of 200000, its cash column shows
                            // 200000 and every other type column shows 0.
                            _price = payments.First().DetailedPrice;
                        }
                        // Every sheet row is scanned for each id. The conversion must therefore
                        // produce a Registration_ID column, or the indexer throws.
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (Convert.ToInt64(dr["Registration_ID"]) == regId)
                            {
                                dr[paymentType.PaymentType_Name] = _price;
                            }
                        }
                    }
                }

                // The stream replaces the empty one created above; only a successful build reaches
                // this assignment.
                stream = DataTableToExcel.Convert(dt, dic);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirecting with the same query string returns the user to Index with the filter
                // values still in the URL, and TempData carries the message across.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The stream is served under a fixed file name. The stream's position is left as
            // DataTableToExcel.Convert set it.
            return File(stream, "application/ms-excel", "RegistrationFinancial.xlsx");
        }
    }
}
