/*
 * Serves a branch-only report of honesty documents that can be filtered by department, term,
 * course, course group, class, student, document date, price, return date, status and whether a
 * registration has a document, and then acts on the matching rows. Every action takes CompanyID
 * and BranchID from the decrypted Solmedex cookie. Each action except Index then turns the same
 * set of string filter parameters into nullable values; "0" for a reference, or an empty string
 * for the other filters, means that filter is off. Data returns one page of rows to a partial
 * view. Sms and Message fetch every matching row and send each one a text built from a template,
 * Excel exports the rows as a spreadsheet, and Index loads the phone types and template fields for
 * the page.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action carries the Branch role requirement on its own, and all of them share only the
    /// two instance fields below.
    /// </summary>
    public class BranchReportHonestyController : Controller
    {

        /// <summary>
        /// Rows per page. Only Data uses it, both to turn the row count into a page count and to
        /// fetch a single page.
        /// </summary>
        int pageSize = 20;
        /// <summary>
        /// Template type id passed to Sms_Field both when Index loads the field list and when Sms
        /// and Message substitute fields, so those three actions stay on the same template set.
        /// </summary>
        int smsTypeId = 28;

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1,
           string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0",
           string HonestyDoc_DateFrom = "", string HonestyDoc_DateTo = "", string HonestyDoc_PriceFrom = "", string HonestyDoc_PriceTo = "", string HonestyDoc_ReturnDateFrom = "", string HonestyDoc_ReturnDateTo = "", string HonestyDoc_Status = "", string Registration_HasHonestyDoc = ""
            )
        {

            // Starts empty so that the partial view still receives a list, with no rows, when the
            // query or any parsing below throws.
            List<HonestyReport> HonestyReports = new List<HonestyReport>();

            // Each filter is echoed back in its raw string form, so the partial view can carry the
            // current filter state into its paging links or other controls.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.HonestyDoc_DateFrom = HonestyDoc_DateFrom;
            ViewBag.HonestyDoc_DateTo = HonestyDoc_DateTo;
            ViewBag.HonestyDoc_PriceFrom = HonestyDoc_PriceFrom;
            ViewBag.HonestyDoc_PriceTo = HonestyDoc_PriceTo;
            ViewBag.HonestyDoc_ReturnDateFrom = HonestyDoc_ReturnDateFrom;
            ViewBag.HonestyDoc_ReturnDateTo = HonestyDoc_ReturnDateTo;
            ViewBag.HonestyDoc_Status = HonestyDoc_Status;
            ViewBag.Registration_HasHonestyDoc = Registration_HasHonestyDoc;


            // These zeros are what the view sees if the try block fails before the real page
            // values are assigned at its end.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {

                // If the cookie or one of its keys is missing, the ids stay 0 and the queries
                // below still run with zero company and branch ids.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The decrypted value is indexed by key name. An id that is present but not
                    // numeric makes long.Parse throw, and the catch then reports that error.
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookies["CompanyID"]))
                        CompanyID = long.Parse(cookies["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                        BranchID = long.Parse(cookies["BranchID"]);
                }

                // "0" is the "no filter" value for every reference. Any other text must parse as a
                // long, and an empty string or a non-numeric value throws and ends up in the
                // catch.
                long? Class_Department_RefL = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefL = long.Parse(Class_Department_Ref);

                long? Class_Term_RefL = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefL = long.Parse(Class_Term_Ref);

                long? Course_CourseGroup_RefL = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefL = long.Parse(Course_CourseGroup_Ref);

                long? Class_Course_RefL = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefL = long.Parse(Class_Course_Ref);


                long? Registration_Class_RefL = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefL = long.Parse(Registration_Class_Ref);

                long? Registration_Student_RefL = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_RefL = long.Parse(Registration_Student_Ref);


                // The lower date bound is converted from the Persian calendar text with
                // ConvertPersianDate, while the upper bound below uses ConvertPersianDateTime with
                // explicit time parts.
                DateTime? HonestyDoc_DateFromT = null;
                if (HonestyDoc_DateFrom != "")
                    HonestyDoc_DateFromT = GlobalFunctions.ConvertPersianDate(HonestyDoc_DateFrom);

                // The time parts 23, 59, 59 and 996 set the upper bound late in the chosen day, so
                // that documents dated at any earlier time on that day still fall inside the
                // range.
                DateTime? HonestyDoc_DateToT = null;
                if (HonestyDoc_DateTo != "")
                    HonestyDoc_DateToT = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_DateTo, 23, 59, 59, 996);

                // Prices are parsed with decimal.Parse under the current culture, and non-numeric
                // text throws.
                decimal? HonestyDoc_PriceFromT = null;
                if (HonestyDoc_PriceFrom != "")
                    HonestyDoc_PriceFromT = decimal.Parse(HonestyDoc_PriceFrom);

                decimal? HonestyDoc_PriceToT = null;
                if (HonestyDoc_PriceTo != "")
                    HonestyDoc_PriceToT = decimal.Parse(HonestyDoc_PriceTo);

                DateTime? HonestyDoc_ReturnDateFromT = null;
                if (HonestyDoc_ReturnDateFrom != "")
                    HonestyDoc_ReturnDateFromT = GlobalFunctions.ConvertPersianDate(HonestyDoc_ReturnDateFrom);

                DateTime? HonestyDoc_ReturnDateToT = null;
                if (HonestyDoc_ReturnDateTo != "")
                    HonestyDoc_ReturnDateToT = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_ReturnDateTo, 23, 59, 59, 996);

                // The status must fit in a byte: "3" becomes 3, while "300" overflows and throws.
                byte? HonestyDoc_StatusL = null;
                if (HonestyDoc_Status != "")
                    HonestyDoc_StatusL = byte.Parse(HonestyDoc_Status);

                // Only the exact text "True" gives true. Any other non-empty value, including
                // "true" in lower case, gives false rather than leaving the filter off.
                bool? Registration_HasHonestyDocL = null;
                if (Registration_HasHonestyDoc != "")
                    Registration_HasHonestyDocL = (Registration_HasHonestyDoc == "True");


                var PageIndexN = PageIndex;
                // The page count comes from a separate count query run with the same filters,
                // before any rows are fetched, so that the page index can be clamped first.
                var PageCountN = GlobalFunctions.GetPageCount(HonestyReport.SelectAllHonestyReportCount(CompanyID, BranchID, Class_Department_RefL, Class_Term_RefL, Class_Course_RefL, Course_CourseGroup_RefL, Registration_Class_RefL, Registration_Student_RefL, HonestyDoc_DateFromT, HonestyDoc_DateToT, HonestyDoc_PriceFromT, HonestyDoc_PriceToT, HonestyDoc_ReturnDateFromT, HonestyDoc_ReturnDateToT, HonestyDoc_StatusL, Registration_HasHonestyDocL), pageSize);

                // The index is clamped in two steps. If the count yields 3 pages and PageIndex is
                // 7, page 3 is fetched. If there are no rows and the count is 0, the index first
                // drops to 0 and the next check raises it to 1.
                if (PageIndexN > PageCountN)
                    PageIndexN = PageCountN;
                if (PageIndexN <= 0)
                    PageIndexN = 1;

                // The row query receives the same filter values as the count query, so the clamped
                // index always refers to the same result set.
                HonestyReports = HonestyReport.SelectAllHonestyReport(PageIndexN, pageSize, CompanyID, BranchID, Class_Department_RefL, Class_Term_RefL, Class_Course_RefL, Course_CourseGroup_RefL, Registration_Class_RefL, Registration_Student_RefL, HonestyDoc_DateFromT, HonestyDoc_DateToT, HonestyDoc_PriceFromT, HonestyDoc_PriceToT, HonestyDoc_ReturnDateFromT, HonestyDoc_ReturnDateToT, HonestyDoc_StatusL, Registration_HasHonestyDocL);

                // These are set only after both queries succeed. On failure the view keeps the
                // zeros set earlier.
                ViewBag.PageCount = PageCountN;
                ViewBag.PageIndex = PageIndexN;
            }
            catch (Exception ex)
            {
                // The error travels to the next request through TempData, while this response
                // still renders the partial view with whatever HonestyReports holds.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/Honesty/Data.cshtml", HonestyReports);
        }




        /// <summary>
        /// Builds the model for the main report page. Errors go into TempData, and the view is
        /// still returned with a partly filled model.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            var smsModel = new SmsModel();

            // The requested page index is passed to the view as given. It is not clamped here;
            // only Data clamps it.
            ViewBag.PageIndex = PageIndex;

            try
            {
                // BranchID is parsed inside the cookie block only, so it goes out of scope there;
                // only CompanyID is used for the lookups below.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    long BranchID = 0;

                    if (!string.IsNullOrEmpty(cookies["CompanyID"]))
                        CompanyID = long.Parse(cookies["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                        BranchID = long.Parse(cookies["BranchID"]);
                }

                // Loads the phone types for this company, passing true as the second argument. A
                // phone's type reference is what Sms later matches against its PhoneTypeList
                // argument.
                smsModel.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);


                // The field list comes from smsTypeId, the same id Sms and Message pass to
                // ReplaceFields.
                smsModel.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/Honesty/Index.cshtml", smsModel);
        }


        /// <summary>
        /// Sends one SMS for each phone that qualifies on each matching row. It returns the
        /// exception message as plain content on failure, or a fixed confirmation text once every
        /// row has been processed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(
            string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0",
            string HonestyDoc_DateFrom = "", string HonestyDoc_DateTo = "", string HonestyDoc_PriceFrom = "", string HonestyDoc_PriceTo = "", string HonestyDoc_ReturnDateFrom = "", string HonestyDoc_ReturnDateTo = "", string HonestyDoc_Status = "", string Registration_HasHonestyDoc = "",
            string Sms_Text = "", string PhoneTypeList = "[]")
        {

            try
            {

                // Starts empty so that an empty or null PhoneTypeList matches no phone and sends
                // nothing.
                var phoneTypeListS = new string[] { };

                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookies["CompanyID"]))
                        CompanyID = long.Parse(cookies["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                        BranchID = long.Parse(cookies["BranchID"]);
                }

                // A single sender instance, built for this branch, is reused for every message in
                // the loop below.
                var semsg = new QuameTia.Sms(BranchID);


                if (!string.IsNullOrEmpty(PhoneTypeList))
                {

                    // The list is split on commas only, so "1,3" gives "1" and "3", while "1, 3"
                    // gives " 3", which does not equal "3". The default "[]" is not read as JSON
                    // but becomes the single entry "[]".
                    phoneTypeListS = PhoneTypeList.Split(',');

                }


                long? Class_Department_RefL = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefL = long.Parse(Class_Department_Ref);

                long? Class_Term_RefL = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefL = long.Parse(Class_Term_Ref);

                long? Course_CourseGroup_RefL = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefL = long.Parse(Course_CourseGroup_Ref);

                long? Class_Course_RefL = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefL = long.Parse(Class_Course_Ref);


                long? Registration_Class_RefL = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefL = long.Parse(Registration_Class_Ref);

                long? Registration_Student_RefL = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_RefL = long.Parse(Registration_Student_Ref);


                DateTime? HonestyDoc_DateFromT = null;
                if (HonestyDoc_DateFrom != "")
                    HonestyDoc_DateFromT = GlobalFunctions.ConvertPersianDate(HonestyDoc_DateFrom);

                DateTime? HonestyDoc_DateToT = null;
                if (HonestyDoc_DateTo != "")
                    HonestyDoc_DateToT = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_DateTo, 23, 59, 59, 996);

                decimal? HonestyDoc_PriceFromT = null;
                if (HonestyDoc_PriceFrom != "")
                    HonestyDoc_PriceFromT = decimal.Parse(HonestyDoc_PriceFrom);

                decimal? HonestyDoc_PriceToT = null;
                if (HonestyDoc_PriceTo != "")
                    HonestyDoc_PriceToT = decimal.Parse(HonestyDoc_PriceTo);

                DateTime? HonestyDoc_ReturnDateFromT = null;
                if (HonestyDoc_ReturnDateFrom != "")
                    HonestyDoc_ReturnDateFromT = GlobalFunctions.ConvertPersianDate(HonestyDoc_ReturnDateFrom);

                DateTime? HonestyDoc_ReturnDateToT = null;
                if (HonestyDoc_ReturnDateTo != "")
                    HonestyDoc_ReturnDateToT = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_ReturnDateTo, 23, 59, 59, 996);

                byte? HonestyDoc_StatusL = null;
                if (HonestyDoc_Status != "")
                    HonestyDoc_StatusL = byte.Parse(HonestyDoc_Status);

                bool? Registration_HasHonestyDocL = null;
                if (Registration_HasHonestyDoc != "")
                    Registration_HasHonestyDocL = (Registration_HasHonestyDoc == "True");


                // Page 1 with int.MaxValue as the page size brings back every matching row in one
                // call, with no paging.
                var HonestyReports = HonestyReport.SelectAllHonestyReport(1, int.MaxValue, CompanyID, BranchID, Class_Department_RefL, Class_Term_RefL, Class_Course_RefL, Course_CourseGroup_RefL, Registration_Class_RefL, Registration_Student_RefL, HonestyDoc_DateFromT, HonestyDoc_DateToT, HonestyDoc_PriceFromT, HonestyDoc_PriceToT, HonestyDoc_ReturnDateFromT, HonestyDoc_ReturnDateToT, HonestyDoc_StatusL, Registration_HasHonestyDocL);

                // Rows are processed one at a time. If a later row throws, messages already sent
                // for earlier rows stay sent, and the response is the error text.
                foreach (var row in HonestyReports)
                {
                    // Student and document fields in the template are filled in from this row,
                    // using the same template type as Index.
                    var newText = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, row);


                    // The price placeholder is replaced here as well. "N0" prints the amount with
                    // group separators and no decimals, so 1500000 becomes 1,500,000 in a culture
                    // that uses commas. A null price is written as "0".
                    if (row.HonestyDoc_Price != null)
                        newText = newText.Replace("[مبلغ سند]", ((decimal)row.HonestyDoc_Price).ToString("N0"));
                    else
                        newText = newText.Replace("[مبلغ سند]", "0");



                    // Phones are looked up for each row by student reference, so a student with
                    // several matching rows receives one message per row.
                    var phones = CustomerPhone.SelectAllCustomerPhone(row.Registration_Student_Ref);

                    foreach (var phone in phones)
                    {
                        // The phone type id is compared as text against the split list, so it must
                        // match one entry exactly.
                        if (phoneTypeListS.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()))
                        {
                            // Even a phone of a selected type is skipped unless its own SMS flag
                            // is set.
                            if (phone.CustomerPhoneRel_Sms)
                            {
                                semsg.SendSMS(phone.CustomerPhoneRel_Phone, newText);
                            }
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
        /// Works like Sms but sends an in-app message to the student's user account. It takes
        /// optional uploaded files and a subject, and only the body goes through field
        /// substitution.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(
            string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0",
            string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string HonestyDoc_DateFrom = "", string HonestyDoc_DateTo = "",
            string HonestyDoc_PriceFrom = "", string HonestyDoc_PriceTo = "", string HonestyDoc_ReturnDateFrom = "", string HonestyDoc_ReturnDateTo = "",
            string HonestyDoc_Status = "", string Registration_HasHonestyDoc = "",
            string Message_Body = "", string Message_Subject = "")
        {

            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                // UserID is read only by this action. It identifies the sending user, whose
                // User_UserID becomes the sender of every message.
                long UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookies["CompanyID"]))
                        CompanyID = long.Parse(cookies["CompanyID"]);

                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                        BranchID = long.Parse(cookies["BranchID"]);

                    if (!string.IsNullOrEmpty(cookies["UserID"]))
                        UserID = long.Parse(cookies["UserID"]);
                }


                // This lookup runs before any filter parsing, so an unknown user fails the whole
                // request before anything is sent.
                var senderUserId = Pub_User.SelectPub_User(UserID).User_UserID;

                var errorMessage = "";
                // Uploaded files are stored once, before the loop, and the resulting ids are
                // attached to every message sent below.
                var filesId = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref errorMessage);

                // A file error is only recorded in TempData. Sending still goes ahead with
                // whatever filesId holds.
                if (!string.IsNullOrEmpty(errorMessage))
                    TempData["Error"] = errorMessage;



                long? Class_Department_RefL = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefL = long.Parse(Class_Department_Ref);

                long? Class_Term_RefL = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefL = long.Parse(Class_Term_Ref);

                long? Course_CourseGroup_RefL = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefL = long.Parse(Course_CourseGroup_Ref);

                long? Class_Course_RefL = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefL = long.Parse(Class_Course_Ref);


                long? Registration_Class_RefL = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefL = long.Parse(Registration_Class_Ref);

                long? Registration_Student_RefL = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_RefL = long.Parse(Registration_Student_Ref);


                DateTime? HonestyDoc_DateFromT = null;
                if (HonestyDoc_DateFrom != "")
                    HonestyDoc_DateFromT = GlobalFunctions.ConvertPersianDate(HonestyDoc_DateFrom);

                DateTime? HonestyDoc_DateToT = null;
                if (HonestyDoc_DateTo != "")
                    HonestyDoc_DateToT = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_DateTo, 23, 59, 59, 996);

                decimal? HonestyDoc_PriceFromT = null;
                if (HonestyDoc_PriceFrom != "")
                    HonestyDoc_PriceFromT = decimal.Parse(HonestyDoc_PriceFrom);

                decimal? HonestyDoc_PriceToT = null;
                if (HonestyDoc_PriceTo != "")
                    HonestyDoc_PriceToT = decimal.Parse(HonestyDoc_PriceTo);

                DateTime? HonestyDoc_ReturnDateFromT = null;
                if (HonestyDoc_ReturnDateFrom != "")
                    HonestyDoc_ReturnDateFromT = GlobalFunctions.ConvertPersianDate(HonestyDoc_ReturnDateFrom);

                DateTime? HonestyDoc_ReturnDateToT = null;
                if (HonestyDoc_ReturnDateTo != "")
                    HonestyDoc_ReturnDateToT = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_ReturnDateTo, 23, 59, 59, 996);

                byte? HonestyDoc_StatusL = null;
                if (HonestyDoc_Status != "")
                    HonestyDoc_StatusL = byte.Parse(HonestyDoc_Status);

                bool? Registration_HasHonestyDocL = null;
                if (Registration_HasHonestyDoc != "")
                    Registration_HasHonestyDocL = (Registration_HasHonestyDoc == "True");


                // As in Sms, every matching row is fetched in one call, with page 1 and
                // int.MaxValue as the page size.
                var HonestyReports = HonestyReport.SelectAllHonestyReport(1, int.MaxValue, CompanyID, BranchID, Class_Department_RefL, Class_Term_RefL, Class_Course_RefL, Course_CourseGroup_RefL, Registration_Class_RefL, Registration_Student_RefL, HonestyDoc_DateFromT, HonestyDoc_DateToT, HonestyDoc_PriceFromT, HonestyDoc_PriceToT, HonestyDoc_ReturnDateFromT, HonestyDoc_ReturnDateToT, HonestyDoc_StatusL, Registration_HasHonestyDocL);


                foreach (var row in HonestyReports)
                {
                    // Rows whose student has no user id, that is Guid.Empty, are skipped, because
                    // there is no account to receive the message.
                    if (row.Student_UserID != Guid.Empty)
                    {
                        // The same placeholder handling as Sms is applied to the message body,
                        // including the price formatted with "N0", or "0" when the price is null.
                        var newBody = Sms_Field.ReplaceFields(smsTypeId, Message_Body, row);

                        if (row.HonestyDoc_Price != null)
                            newBody = newBody.Replace("[مبلغ سند]", ((decimal)row.HonestyDoc_Price).ToString("N0"));
                        else
                            newBody = newBody.Replace("[مبلغ سند]", "0");

                        // The subject is passed unchanged, so any placeholders in it are left as
                        // they are.
                        Messages.SendMessage(newBody, CompanyID, BranchID, Message_Subject, senderUserId, row.Student_UserID, filesId);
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
        /// Exports every matching row as a spreadsheet file. On failure it redirects to Index with
        /// the original query string, so the filters in the URL are kept.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0",
            string HonestyDoc_DateFrom = "", string HonestyDoc_DateTo = "", string HonestyDoc_PriceFrom = "", string HonestyDoc_PriceTo = "", string HonestyDoc_ReturnDateFrom = "", string HonestyDoc_ReturnDateTo = "", string HonestyDoc_Status = "", string Registration_HasHonestyDoc = "")
        {
            // The stream starts empty and is replaced only when the conversion below succeeds.
            System.IO.MemoryStream result = new System.IO.MemoryStream();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookies["CompanyID"]))
                        CompanyID = long.Parse(cookies["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                        BranchID = long.Parse(cookies["BranchID"]);
                }

                long? Class_Department_RefL = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefL = long.Parse(Class_Department_Ref);

                long? Class_Term_RefL = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefL = long.Parse(Class_Term_Ref);

                long? Course_CourseGroup_RefL = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefL = long.Parse(Course_CourseGroup_Ref);

                long? Class_Course_RefL = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefL = long.Parse(Class_Course_Ref);


                long? Registration_Class_RefL = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefL = long.Parse(Registration_Class_Ref);

                long? Registration_Student_RefL = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_RefL = long.Parse(Registration_Student_Ref);


                DateTime? HonestyDoc_DateFromT = null;
                if (HonestyDoc_DateFrom != "")
                    HonestyDoc_DateFromT = GlobalFunctions.ConvertPersianDate(HonestyDoc_DateFrom);

                DateTime? HonestyDoc_DateToT = null;
                if (HonestyDoc_DateTo != "")
                    HonestyDoc_DateToT = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_DateTo, 23, 59, 59, 996);

                decimal? HonestyDoc_PriceFromT = null;
                if (HonestyDoc_PriceFrom != "")
                    HonestyDoc_PriceFromT = decimal.Parse(HonestyDoc_PriceFrom);

                decimal? HonestyDoc_PriceToT = null;
                if (HonestyDoc_PriceTo != "")
                    HonestyDoc_PriceToT = decimal.Parse(HonestyDoc_PriceTo);

                DateTime? HonestyDoc_ReturnDateFromT = null;
                if (HonestyDoc_ReturnDateFrom != "")
                    HonestyDoc_ReturnDateFromT = GlobalFunctions.ConvertPersianDate(HonestyDoc_ReturnDateFrom);

                DateTime? HonestyDoc_ReturnDateToT = null;
                if (HonestyDoc_ReturnDateTo != "")
                    HonestyDoc_ReturnDateToT = GlobalFunctions.ConvertPersianDateTime(HonestyDoc_ReturnDateTo, 23, 59, 59, 996);

                byte? HonestyDoc_StatusL = null;
                if (HonestyDoc_Status != "")
                    HonestyDoc_StatusL = byte.Parse(HonestyDoc_Status);

                bool? Registration_HasHonestyDocL = null;
                if (Registration_HasHonestyDoc != "")
                    Registration_HasHonestyDocL = (Registration_HasHonestyDoc == "True");

                // This variant returns a DataTable rather than a list, so extra display columns
                // can be added to it, and it is fetched as a single unpaged result.
                var dataTable = HonestyReport.SelectAllHonestyReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_RefL, Class_Term_RefL, Class_Course_RefL, Course_CourseGroup_RefL, Registration_Class_RefL, Registration_Student_RefL, HonestyDoc_DateFromT, HonestyDoc_DateToT, HonestyDoc_PriceFromT, HonestyDoc_PriceToT, HonestyDoc_ReturnDateFromT, HonestyDoc_ReturnDateToT, HonestyDoc_StatusL, Registration_HasHonestyDocL);





                // The three added string columns hold text forms of the date and type values,
                // which the header map below refers to in place of the raw columns.
                dataTable.TableName = "Honesty";

                dataTable.Columns.Add("Date", System.Type.GetType("System.String"));
                dataTable.Columns.Add("ReturnDate", System.Type.GetType("System.String"));
                dataTable.Columns.Add("Type", System.Type.GetType("System.String"));


                // A row with a null source value leaves the matching added column empty.
                foreach (System.Data.DataRow dr in dataTable.Rows)
                {
                    if (dr["HonestyDoc_Date"] != System.DBNull.Value)
                        dr["Date"] = GlobalFunctions.PersianDate(System.Convert.ToDateTime(dr["HonestyDoc_Date"]));

                    if (dr["HonestyDoc_ReturnDate"] != System.DBNull.Value)
                        dr["ReturnDate"] = GlobalFunctions.PersianDate(System.Convert.ToDateTime(dr["HonestyDoc_ReturnDate"]));

                    // A type value of 0 takes the first label and any other byte value takes the
                    // second.
                    if (dr["HonestyDoc_Type"] != System.DBNull.Value)
                        dr["Type"] = System.Convert.ToByte(dr["HonestyDoc_Type"]) == 0 ? "چک" : "سفته";

                }

                // Maps source column names to the header text shown in the spreadsheet.
                // NameValueCollection keeps the order in which the entries are added.
                var columnNames = new System.Collections.Specialized.NameValueCollection();
                columnNames.Add("Student_Code", "کد پرونده");
                columnNames.Add("Student_FName", "نام");
                columnNames.Add("Student_LName", "نام خانوادگی");
                columnNames.Add("Student_NCode", "کد ملی");

                columnNames.Add("Term_Name", "ترم");
                columnNames.Add("Course_Name", "دوره");
                columnNames.Add("Registration_Class_Ref", "کد کلاس");
                columnNames.Add("Class_Title", "عنوان");
                columnNames.Add("Class_Property", "شناسه");

                columnNames.Add("Type", "نوع");
                columnNames.Add("HonestyDoc_Price", "مبلغ");
                columnNames.Add("Date", "تاریخ");
                columnNames.Add("Registration_FinalSalary", "قابل پرداخت");
                columnNames.Add("Registration_Remain", "مانده");
                columnNames.Add("ReturnDate", "تاریخ عودت");
                columnNames.Add("Student_Phone", "تلفن");
                columnNames.Add("Student_Mobile", "موبایل");


                // The stream from the converter replaces the empty one. If anything above throws, the report
                // page shows the error instead.
                result = DataTableToExcel.Convert(dataTable, columnNames);




            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Request.Url.Query includes the leading "?", so appending it to the Index URL
                // forwards the same filter values.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The file is sent as Honesty.xlsx with the content type application/ms-excel.
            return File(result, "application/ms-excel", "Honesty.xlsx");
        }

    }
}
