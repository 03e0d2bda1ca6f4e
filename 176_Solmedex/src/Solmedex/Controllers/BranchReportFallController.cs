/*
 * Serves a branch user's fall registration report in four forms: a paged HTML partial (Data), a
 * bulk SMS send (Sms), a bulk internal message send (Message) and an Excel download (Excel), while
 * Index builds the page model for composing SMS text. Data, Sms, Message and Excel decrypt the
 * "Solmedex" cookie for company and branch ids. They turn the fourteen string filters, seven per
 * set, into nullable Int64 values, with "0" meaning unset. They then run the same fall report
 * query, either Registration.SelectAllFallReport or its DataTable variant, and differ only in what
 * they do with the rows. Errors are caught inside each action: view-producing actions put the
 * message in TempData["Error"], and the two sending actions return it as plain text.
 */
using QuameTia;
using BotDetect.Web.Mvc;
using Stimulsoft.Report.Mvc;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// This controller serves the branch-side fall term registration report. Every action reads
    /// company and branch from the "Solmedex" cookie and applies the same two independent filter
    /// sets.
    /// </summary>
    public class BranchReportFallController : Controller
    {
        /// <summary>
        /// تعداد سطر در صفحه
        /// </summary>
        private int pageSize = 10;
        /// <summary>
        /// نوع پیامک ثبت نام پاییز
        /// </summary>
        private int smsTypeId = 37;

        /// <summary>
        /// آماده سازی اطلاعات
        /// </summary>
        /// <param name="PageIndex">شماره صفحه</param>
        /// <param name="Class_Department_Ref1">محل برگزاری1</param>
        /// <param name="Class_Term_Ref1">ترم1</param>
        /// <param name="Course_CourseGroup_Ref1">گروه دوره1</param>
        /// <param name="Class_Course_Ref1">دوره1</param>
        /// <param name="Registration_Class_Ref1">شماره کلاس1</param>
        /// <param name="Class_ClassType_Ref1">نوع کلاس1</param>
        /// <param name="Class_Teacher_Ref1">استاد1</param>
        /// <param name="Class_Department_Ref2">محل برگزاری2</param>
        /// <param name="Class_Term_Ref2">ترم2</param>
        /// <param name="Course_CourseGroup_Ref2">گروه دوره2</param>
        /// <param name="Class_Course_Ref2">دوره2</param>
        /// <param name="Registration_Class_Ref2">شماره کلاس2</param>
        /// <param name="Class_ClassType_Ref2">نوع کلاس2</param>
        /// <param name="Class_Teacher_Ref2">استاد2</param>
        /// <returns>جدول</returns>

        [AuthorizeAttribute(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref1 = "0", string Class_Term_Ref1 = "0", string Course_CourseGroup_Ref1 = "0", string Class_Course_Ref1 = "0", string Registration_Class_Ref1 = "0", string Class_ClassType_Ref1 = "0", string Class_Teacher_Ref1 = "0", string Class_Department_Ref2 = "0", string Class_Term_Ref2 = "0", string Course_CourseGroup_Ref2 = "0", string Class_Course_Ref2 = "0", string Registration_Class_Ref2 = "0", string Class_ClassType_Ref2 = "0", string Class_Teacher_Ref2 = "0")
        {
            // Created before the try so the partial view always receives a list. When the cookie,
            // a filter or the query throws, the view is rendered with this empty list rather than
            // null.
            System.Collections.Generic.List<Registration> RegistrationList = new System.Collections.Generic.List<Registration>();

            // Each raw filter string, including the "0" that marks an unset filter, is handed to
            // the view before any parsing. The values are therefore present even when a later step
            // throws.
            ViewBag.Class_Department_Ref1 = Class_Department_Ref1;
            ViewBag.Class_Term_Ref1 = Class_Term_Ref1;
            ViewBag.Course_CourseGroup_Ref1 = Course_CourseGroup_Ref1;
            ViewBag.Class_Course_Ref1 = Class_Course_Ref1;
            ViewBag.Registration_Class_Ref1 = Registration_Class_Ref1;
            ViewBag.Class_ClassType_Ref1 = Class_ClassType_Ref1;
            ViewBag.Class_Teacher_Ref1 = Class_Teacher_Ref1;
            ViewBag.Class_Department_Ref2 = Class_Department_Ref2;
            ViewBag.Class_Term_Ref2 = Class_Term_Ref2;
            ViewBag.Course_CourseGroup_Ref2 = Course_CourseGroup_Ref2;
            ViewBag.Class_Course_Ref2 = Class_Course_Ref2;
            ViewBag.Registration_Class_Ref2 = Registration_Class_Ref2;
            ViewBag.Class_ClassType_Ref2 = Class_ClassType_Ref2;
            ViewBag.Class_Teacher_Ref2 = Class_Teacher_Ref2;

            // Zero page count and zero index are what the view sees if the try block fails; on
            // success both are overwritten after the query.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // Both ids stay 0 when the cookie is absent or a key is empty, and the query then
                // runs with 0 for company and branch. A non-numeric cookie value makes Int64.Parse
                // throw, which lands in the catch.
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (this.Request.Cookies["Solmedex"] != null)
                {
                    var Cookies = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookies["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(Cookies["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookies["BranchID"]))
                    {
                        BranchID = Int64.Parse(Cookies["BranchID"]);
                    }
                }

                // The string "0" is the unset sentinel and becomes null, which is what the report
                // query receives for an unused filter. Any other text must parse as Int64, so an
                // empty string or a non-number throws FormatException and a number beyond the
                // Int64 range throws OverflowException, both ending in the catch. The same pattern
                // repeats for all fourteen filters.
                Int64? Cls_Department_Ref1 = null;
                if (Class_Department_Ref1 != "0")
                {
                    Cls_Department_Ref1 = Int64.Parse(Class_Department_Ref1);
                }

                Int64? Cls_Term_Ref1 = null;
                if (Class_Term_Ref1 != "0")
                {
                    Cls_Term_Ref1 = Int64.Parse(Class_Term_Ref1);
                }

                Int64? _Course_CourseGroup_Ref1 = null;
                if (Course_CourseGroup_Ref1 != "0")
                {
                    _Course_CourseGroup_Ref1 = Int64.Parse(Course_CourseGroup_Ref1);
                }

                Int64? Cls_Course_Ref1 = null;
                if (Class_Course_Ref1 != "0")
                {
                    Cls_Course_Ref1 = Int64.Parse(Class_Course_Ref1);
                }

                Int64? Reg_Class_Ref1 = null;
                if (Registration_Class_Ref1 != "0")
                {
                    Reg_Class_Ref1 = Int64.Parse(Registration_Class_Ref1);
                }

                Int64? _Class_ClassType_Ref1 = null;
                if (Class_ClassType_Ref1 != "0")
                {
                    _Class_ClassType_Ref1 = Int64.Parse(Class_ClassType_Ref1);
                }

                Int64? Cls_Teacher_Ref1 = null;
                if (Class_Teacher_Ref1 != "0")
                {
                    Cls_Teacher_Ref1 = Int64.Parse(Class_Teacher_Ref1);
                }

                // The second filter set mirrors the first field for field and is parsed the same
                // way. The two sets stay separate all the way into the query call.
                Int64? Cls_Department_Ref2 = null;
                if (Class_Department_Ref2 != "0")
                {
                    Cls_Department_Ref2 = Int64.Parse(Class_Department_Ref2);
                }

                Int64? Cls_Term_Ref2 = null;
                if (Class_Term_Ref2 != "0")
                {
                    Cls_Term_Ref2 = Int64.Parse(Class_Term_Ref2);
                }

                Int64? _Course_CourseGroup_Ref2 = null;
                if (Course_CourseGroup_Ref2 != "0")
                {
                    _Course_CourseGroup_Ref2 = Int64.Parse(Course_CourseGroup_Ref2);
                }

                Int64? Cls_Course_Ref2 = null;
                if (Class_Course_Ref2 != "0")
                {
                    Cls_Course_Ref2 = Int64.Parse(Class_Course_Ref2);
                }

                Int64? Reg_Class_Ref2 = null;
                if (Registration_Class_Ref2 != "0")
                {
                    Reg_Class_Ref2 = Int64.Parse(Registration_Class_Ref2);
                }

                Int64? _Class_ClassType_Ref2 = null;
                if (Class_ClassType_Ref2 != "0")
                {
                    _Class_ClassType_Ref2 = Int64.Parse(Class_ClassType_Ref2);
                }

                Int64? Cls_Teacher_Ref2 = null;
                if (Class_Teacher_Ref2 != "0")
                {
                    Cls_Teacher_Ref2 = Int64.Parse(Class_Teacher_Ref2);
                }

                // Page numbers below 1, such as 0 or -3, are treated as the first page before the
                // query runs.
                int PageIndex_ = PageIndex;
                if (PageIndex_ <= 0)
                {
                    PageIndex_ = 1;
                }

                // RowCount is passed by ref so the query can report the total number of matching
                // rows alongside the single page of results it returns.
                int RowCount = 0;
                // Arguments are positional: page, page size, row count, company, branch, the seven
                // first-set filters, BranchID again, then the seven second-set filters. Swapping
                // two of the nullable Int64 filters would still compile, so this order has to be
                // kept by hand in every action.
                RegistrationList = Registration.SelectAllFallReport(PageIndex_, pageSize, ref RowCount, CompanyID, BranchID, Cls_Department_Ref1, Cls_Term_Ref1, _Course_CourseGroup_Ref1, Cls_Course_Ref1, Reg_Class_Ref1, _Class_ClassType_Ref1, Cls_Teacher_Ref1, BranchID, Cls_Department_Ref2, Cls_Term_Ref2, _Course_CourseGroup_Ref2, Cls_Course_Ref2, Reg_Class_Ref2, _Class_ClassType_Ref2, Cls_Teacher_Ref2);

                // A requested page past the end is replaced by the last page and fetched again.
                // For example, if GetPageCount yields 3 and PageIndex is 7, PageIndex_ becomes 3
                // and the query reruns. With no matching rows the count is not positive, so no
                // second query runs and the first result stands.
                int PageCount_ = GlobalFunctions.GetPageCount(RowCount, pageSize);
                if (PageIndex_ > PageCount_ && PageCount_ > 0)
                {
                    PageIndex_ = PageCount_;
                    RegistrationList = Registration.SelectAllFallReport(PageIndex_, pageSize, ref RowCount, CompanyID, BranchID, Cls_Department_Ref1, Cls_Term_Ref1, _Course_CourseGroup_Ref1, Cls_Course_Ref1, Reg_Class_Ref1, _Class_ClassType_Ref1, Cls_Teacher_Ref1, BranchID, Cls_Department_Ref2, Cls_Term_Ref2, _Course_CourseGroup_Ref2, Cls_Course_Ref2, Reg_Class_Ref2, _Class_ClassType_Ref2, Cls_Teacher_Ref2);
                }

                // Set only after the possible re-query, so the view receives the page number
                // actually shown rather than the one requested.
                ViewBag.PageCount = PageCount_;
                ViewBag.PageIndex = PageIndex_;
            }
            catch (Exception ex)
            {
                // The error goes into TempData, not the response, so the partial still renders
                // with whatever list it had when the exception occurred.
                TempData["Error"] = ex.Message;
            }
            // The view path is given in full because the views live under BranchReport/Fall, not
            // in the folder MVC would derive from this controller's name.
            return PartialView("~/Views/BranchReport/Fall/Data.cshtml", RegistrationList);
        }

        /// <summary>
        /// ایندکس
        /// </summary>
        /// <returns></returns>
        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // The model is created outside the try, so Index always renders. If a lookup fails,
            // the lists keep whatever SmsModel's constructor gives them, and the error is left in
            // TempData.
            SmsModel smsModel = new SmsModel();

            // The page number is handed to the view exactly as sent; clamping it to a valid range
            // happens only in Data.
            ViewBag.PageIndex = PageIndex;

            try
            {
                // Only the company id is read here, since the phone type lookup takes the company
                // and the field lookup takes smsTypeId.
                Int64 CompanyID = 0;
                if (this.Request.Cookies["Solmedex"] != null)
                {
                    var Cookies = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookies["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(Cookies["CompanyID"]);
                    }
                }

                // Sms and Message pass the same smsTypeId to Sms_Field.ReplaceFields. The field
                // list loaded here and the substitution done there therefore use one field set.
                smsModel.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                smsModel.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/Fall/Index.cshtml", smsModel);
        }

        /// <summary>
        /// ارسال پیامک
        /// </summary>
        /// <param name="Class_Department_Ref1">محل برگزاری1</param>
        /// <param name="Class_Term_Ref1">ترم1</param>
        /// <param name="Course_CourseGroup_Ref1">گروه دوره1</param>
        /// <param name="Class_Course_Ref1">دوره1</param>
        /// <param name="Registration_Class_Ref1">شماره کلاس1</param>
        /// <param name="Class_ClassType_Ref1">نوع کلاس1</param>
        /// <param name="Class_Teacher_Ref1">استاد1</param>
        /// <param name="Class_Department_Ref2">محل برگزاری2</param>
        /// <param name="Class_Term_Ref2">ترم2</param>
        /// <param name="Course_CourseGroup_Ref2">گروه دوره2</param>
        /// <param name="Class_Course_Ref2">دوره2</param>
        /// <param name="Registration_Class_Ref2">شماره کلاس2</param>
        /// <param name="Class_ClassType_Ref2">نوع کلاس2</param>
        /// <param name="Class_Teacher_Ref2">استاد2</param>
        /// <param name="Sms_Text">متن پیامک</param>
        /// <param name="PhoneTypeList">لیست نوع تماس</param>
        /// <returns>جدول</returns>

        [AuthorizeAttribute(Roles = "Branch")]
        public ContentResult Sms(string Class_Department_Ref1 = "0", string Class_Term_Ref1 = "0", string Course_CourseGroup_Ref1 = "0", string Class_Course_Ref1 = "0", string Registration_Class_Ref1 = "0", string Class_ClassType_Ref1 = "0", string Class_Teacher_Ref1 = "0", string Class_Department_Ref2 = "0", string Class_Term_Ref2 = "0", string Course_CourseGroup_Ref2 = "0", string Class_Course_Ref2 = "0", string Registration_Class_Ref2 = "0", string Class_ClassType_Ref2 = "0", string Class_Teacher_Ref2 = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // Starts empty so that, without a PhoneTypeList value, Contains is false for every
                // phone and no SMS is sent.
                string[] PhoneTypeArr = new string[0];
                Int64 CompanyID = 0;
                Int64 BranchID = 0;
                if (this.Request.Cookies["Solmedex"] != null)
                {
                    var Cookies = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookies["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(Cookies["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookies["BranchID"]))
                    {
                        BranchID = Int64.Parse(Cookies["BranchID"]);
                    }
                }

                // One sender, built for the branch taken from the cookie, is reused for every
                // number in the loop below.
                Sms sms = new Sms(BranchID);

                // The list is split on commas and matched as text. For example, "1,3" gives the
                // entries "1" and "3", and each is compared with a phone type reference's
                // ToString().
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {
                    PhoneTypeArr = PhoneTypeList.Split(',');
                }

                Int64? Cls_Department_Ref1 = null;
                if (Class_Department_Ref1 != "0")
                {
                    Cls_Department_Ref1 = Int64.Parse(Class_Department_Ref1);
                }

                Int64? Cls_Term_Ref1 = null;
                if (Class_Term_Ref1 != "0")
                {
                    Cls_Term_Ref1 = Int64.Parse(Class_Term_Ref1);
                }

                Int64? _Course_CourseGroup_Ref1 = null;
                if (Course_CourseGroup_Ref1 != "0")
                {
                    _Course_CourseGroup_Ref1 = Int64.Parse(Course_CourseGroup_Ref1);
                }

                Int64? Cls_Course_Ref1 = null;
                if (Class_Course_Ref1 != "0")
                {
                    Cls_Course_Ref1 = Int64.Parse(Class_Course_Ref1);
                }

                Int64? Reg_Class_Ref1 = null;
                if (Registration_Class_Ref1 != "0")
                {
                    Reg_Class_Ref1 = Int64.Parse(Registration_Class_Ref1);
                }

                Int64? _Class_ClassType_Ref1 = null;
                if (Class_ClassType_Ref1 != "0")
                {
                    _Class_ClassType_Ref1 = Int64.Parse(Class_ClassType_Ref1);
                }

                Int64? Cls_Teacher_Ref1 = null;
                if (Class_Teacher_Ref1 != "0")
                {
                    Cls_Teacher_Ref1 = Int64.Parse(Class_Teacher_Ref1);
                }

                Int64? Cls_Department_Ref2 = null;
                if (Class_Department_Ref2 != "0")
                {
                    Cls_Department_Ref2 = Int64.Parse(Class_Department_Ref2);
                }

                Int64? Cls_Term_Ref2 = null;
                if (Class_Term_Ref2 != "0")
                {
                    Cls_Term_Ref2 = Int64.Parse(Class_Term_Ref2);
                }

                Int64? _Course_CourseGroup_Ref2 = null;
                if (Course_CourseGroup_Ref2 != "0")
                {
                    _Course_CourseGroup_Ref2 = Int64.Parse(Course_CourseGroup_Ref2);
                }

                Int64? Cls_Course_Ref2 = null;
                if (Class_Course_Ref2 != "0")
                {
                    Cls_Course_Ref2 = Int64.Parse(Class_Course_Ref2);
                }

                Int64? Reg_Class_Ref2 = null;
                if (Registration_Class_Ref2 != "0")
                {
                    Reg_Class_Ref2 = Int64.Parse(Registration_Class_Ref2);
                }

                Int64? _Class_ClassType_Ref2 = null;
                if (Class_ClassType_Ref2 != "0")
                {
                    _Class_ClassType_Ref2 = Int64.Parse(Class_ClassType_Ref2);
                }

                Int64? Cls_Teacher_Ref2 = null;
                if (Class_Teacher_Ref2 != "0")
                {
                    Cls_Teacher_Ref2 = Int64.Parse(Class_Teacher_Ref2);
                }

                // Page 1 with a page size of int.MaxValue asks for every matching registration in
                // a single call instead of one screen's worth.
                int RowCount = 0;
                var RegistrationList = Registration.SelectAllFallReport(1, int.MaxValue, ref RowCount, CompanyID, BranchID, Cls_Department_Ref1, Cls_Term_Ref1, _Course_CourseGroup_Ref1, Cls_Course_Ref1, Reg_Class_Ref1, _Class_ClassType_Ref1, Cls_Teacher_Ref1, BranchID, Cls_Department_Ref2, Cls_Term_Ref2, _Course_CourseGroup_Ref2, Cls_Course_Ref2, Reg_Class_Ref2, _Class_ClassType_Ref2, Cls_Teacher_Ref2);

                // Placeholders are replaced once per registration, so every phone of the same
                // student gets identical text.
                foreach (var registration in RegistrationList)
                {
                    var Message = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, registration);
                    foreach (var customerPhone in CustomerPhone.SelectAllCustomerPhone(registration.Registration_Student_Ref))
                    {
                        // A phone gets the text only if its type is among the chosen ones and its
                        // SMS flag is set. A student with several qualifying numbers receives one
                        // SMS per number.
                        if (PhoneTypeArr.Contains(customerPhone.CustomerPhoneRel_PhoneType_Ref.ToString()) && customerPhone.CustomerPhoneRel_Sms)
                        {
                            // Sends happen one at a time inside the loop. If a lookup or send
                            // throws, the loop stops, messages already sent stay sent, and the
                            // exception text is returned instead of the success text.
                            sms.SendSMS(customerPhone.CustomerPhoneRel_Phone, Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are returned as plain content, since this action answers the caller with
                // text rather than a view.
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// ارسال پیام
        /// </summary>
        /// <param name="Class_Department_Ref1">محل برگزاری1</param>
        /// <param name="Class_Term_Ref1">ترم1</param>
        /// <param name="Course_CourseGroup_Ref1">گروه دوره1</param>
        /// <param name="Class_Course_Ref1">دوره1</param>
        /// <param name="Registration_Class_Ref1">شماره کلاس1</param>
        /// <param name="Class_ClassType_Ref1">نوع کلاس1</param>
        /// <param name="Class_Teacher_Ref1">استاد1</param>
        /// <param name="Class_Department_Ref2">محل برگزاری2</param>
        /// <param name="Class_Term_Ref2">ترم2</param>
        /// <param name="Course_CourseGroup_Ref2">گروه دوره2</param>
        /// <param name="Class_Course_Ref2">دوره2</param>
        /// <param name="Registration_Class_Ref2">شماره کلاس2</param>
        /// <param name="Class_ClassType_Ref2">نوع کلاس2</param>
        /// <param name="Class_Teacher_Ref2">استاد2</param>
        /// <param name="Message_Body">متن پیام</param>
        /// <param name="Message_Subject">موضوع پیام</param>
        /// <returns>جدول</returns>

        [AuthorizeAttribute(Roles = "Branch")]
        public ContentResult Message(string Class_Department_Ref1 = "0", string Class_Term_Ref1 = "0", string Course_CourseGroup_Ref1 = "0", string Class_Course_Ref1 = "0", string Registration_Class_Ref1 = "0", string Class_ClassType_Ref1 = "0", string Class_Teacher_Ref1 = "0", string Class_Department_Ref2 = "0", string Class_Term_Ref2 = "0", string Course_CourseGroup_Ref2 = "0", string Class_Course_Ref2 = "0", string Registration_Class_Ref2 = "0", string Class_ClassType_Ref2 = "0", string Class_Teacher_Ref2 = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                Int64 CompanyID = 0;
                Int64 BranchID = 0;
                // The user id is read in addition to company and branch, because each message is
                // sent on behalf of the current user.
                Int64 UserID = 0;
                if (this.Request.Cookies["Solmedex"] != null)
                {
                    var Cookies = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookies["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(Cookies["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookies["BranchID"]))
                    {
                        BranchID = Int64.Parse(Cookies["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookies["UserID"]))
                    {
                        UserID = Int64.Parse(Cookies["UserID"]);
                    }
                }

                // Resolves the cookie's user id to that user's User_UserID. This value is passed
                // as the sender argument to every SendMessage call below, and the lookup runs
                // before any filter is parsed.
                var User_UserID = Pub_User.SelectPub_User(UserID).User_UserID;

                var AttachedFiles = "";
                // Uploaded files are stored once, before any recipient is known, and the returned
                // ids are attached to every message sent below. AttachedFiles comes back through
                // ref, and when it is non-empty its text is put in TempData as an error while
                // sending still continues.
                long[] MessageFileArr = Messages.InsertMessageFiles(Request.Files, this.Server, CompanyID, ref AttachedFiles);
                if (!string.IsNullOrEmpty(AttachedFiles))
                {
                    TempData["Error"] = AttachedFiles;
                }

                Int64? Cls_Department_Ref1 = null;
                if (Class_Department_Ref1 != "0")
                {
                    Cls_Department_Ref1 = Int64.Parse(Class_Department_Ref1);
                }

                Int64? Cls_Term_Ref1 = null;
                if (Class_Term_Ref1 != "0")
                {
                    Cls_Term_Ref1 = Int64.Parse(Class_Term_Ref1);
                }

                Int64? _Course_CourseGroup_Ref1 = null;
                if (Course_CourseGroup_Ref1 != "0")
                {
                    _Course_CourseGroup_Ref1 = Int64.Parse(Course_CourseGroup_Ref1);
                }

                Int64? Cls_Course_Ref1 = null;
                if (Class_Course_Ref1 != "0")
                {
                    Cls_Course_Ref1 = Int64.Parse(Class_Course_Ref1);
                }

                Int64? Reg_Class_Ref1 = null;
                if (Registration_Class_Ref1 != "0")
                {
                    Reg_Class_Ref1 = Int64.Parse(Registration_Class_Ref1);
                }

                Int64? _Class_ClassType_Ref1 = null;
                if (Class_ClassType_Ref1 != "0")
                {
                    _Class_ClassType_Ref1 = Int64.Parse(Class_ClassType_Ref1);
                }

                Int64? Cls_Teacher_Ref1 = null;
                if (Class_Teacher_Ref1 != "0")
                {
                    Cls_Teacher_Ref1 = Int64.Parse(Class_Teacher_Ref1);
                }

                Int64? Cls_Department_Ref2 = null;
                if (Class_Department_Ref2 != "0")
                {
                    Cls_Department_Ref2 = Int64.Parse(Class_Department_Ref2);
                }

                Int64? Cls_Term_Ref2 = null;
                if (Class_Term_Ref2 != "0")
                {
                    Cls_Term_Ref2 = Int64.Parse(Class_Term_Ref2);
                }

                Int64? _Course_CourseGroup_Ref2 = null;
                if (Course_CourseGroup_Ref2 != "0")
                {
                    _Course_CourseGroup_Ref2 = Int64.Parse(Course_CourseGroup_Ref2);
                }

                Int64? Cls_Course_Ref2 = null;
                if (Class_Course_Ref2 != "0")
                {
                    Cls_Course_Ref2 = Int64.Parse(Class_Course_Ref2);
                }

                Int64? Reg_Class_Ref2 = null;
                if (Registration_Class_Ref2 != "0")
                {
                    Reg_Class_Ref2 = Int64.Parse(Registration_Class_Ref2);
                }

                Int64? _Class_ClassType_Ref2 = null;
                if (Class_ClassType_Ref2 != "0")
                {
                    _Class_ClassType_Ref2 = Int64.Parse(Class_ClassType_Ref2);
                }

                Int64? Cls_Teacher_Ref2 = null;
                if (Class_Teacher_Ref2 != "0")
                {
                    Cls_Teacher_Ref2 = Int64.Parse(Class_Teacher_Ref2);
                }

                int RowCount = 0;
                // Same unpaged call as in Sms: page 1 with int.MaxValue rows returns every
                // registration that matches both filter sets.
                var RegistrationList = Registration.SelectAllFallReport(1, int.MaxValue, ref RowCount, CompanyID, BranchID, Cls_Department_Ref1, Cls_Term_Ref1, _Course_CourseGroup_Ref1, Cls_Course_Ref1, Reg_Class_Ref1, _Class_ClassType_Ref1, Cls_Teacher_Ref1, BranchID, Cls_Department_Ref2, Cls_Term_Ref2, _Course_CourseGroup_Ref2, Cls_Course_Ref2, Reg_Class_Ref2, _Class_ClassType_Ref2, Cls_Teacher_Ref2);

                foreach (var registration in RegistrationList)
                {
                    // Registrations whose student has no user id, either null or Guid.Empty, are
                    // skipped silently. The cast below relies on this check to get a non-null
                    // Guid.
                    if (registration.Student_UserID != null && registration.Student_UserID != Guid.Empty)
                    {
                        // The body is personalised per registration with the same field set used
                        // for SMS, while the subject is sent unchanged to everyone.
                        var MessageBodyTmp = Sms_Field.ReplaceFields(smsTypeId, Message_Body, registration);
                        Messages.SendMessage(MessageBodyTmp, CompanyID, BranchID, Message_Subject, User_UserID, (Guid)registration.Student_UserID, MessageFileArr);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the messages already sent in place and returns
                // only the exception text to the caller.
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }

        /// <summary>
        /// دریافت اکسل
        /// </summary>
        /// <param name="Class_Department_Ref1">محل برگزاری1</param>
        /// <param name="Class_Term_Ref1">ترم1</param>
        /// <param name="Course_CourseGroup_Ref1">گروه دوره1</param>
        /// <param name="Class_Course_Ref1">دوره1</param>
        /// <param name="Registration_Class_Ref1">شماره کلاس1</param>
        /// <param name="Class_ClassType_Ref1">نوع کلاس1</param>
        /// <param name="Class_Teacher_Ref1">استاد1</param>
        /// <param name="Class_Department_Ref2">محل برگزاری2</param>
        /// <param name="Class_Term_Ref2">ترم2</param>
        /// <param name="Course_CourseGroup_Ref2">گروه دوره2</param>
        /// <param name="Class_Course_Ref2">دوره2</param>
        /// <param name="Registration_Class_Ref2">شماره کلاس2</param>
        /// <param name="Class_ClassType_Ref2">نوع کلاس2</param>
        /// <param name="Class_Teacher_Ref2">استاد2</param>
        /// <returns>جدول</returns>
        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref1 = "0", string Class_Term_Ref1 = "0", string Course_CourseGroup_Ref1 = "0", string Class_Course_Ref1 = "0", string Registration_Class_Ref1 = "0", string Class_ClassType_Ref1 = "0", string Class_Teacher_Ref1 = "0", string Class_Department_Ref2 = "0", string Class_Term_Ref2 = "0", string Course_CourseGroup_Ref2 = "0", string Class_Course_Ref2 = "0", string Registration_Class_Ref2 = "0", string Class_ClassType_Ref2 = "0", string Class_Teacher_Ref2 = "0")
        {
            // The stream is replaced by the converter's result; any failure returns to the report page
            // with its error instead of a file.
            var mResult = new MemoryStream();
            try
            {
                // Company and branch come from the cookie as in the other actions, and both stay 0
                // when missing.
                Int64 CompanyID = 0;
                Int64 BranchID = 0;
                if (this.Request.Cookies["Solmedex"] != null)
                {
                    var Cookies = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookies["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(Cookies["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookies["BranchID"]))
                    {
                        BranchID = Int64.Parse(Cookies["BranchID"]);
                    }
                }

                // Same parsing as in Data, with "0" meaning null. Here a parse failure redirects
                // back to Index with the error instead of rendering a partial.
                Int64? Cls_Department_Ref1 = null;
                if (Class_Department_Ref1 != "0")
                {
                    Cls_Department_Ref1 = Int64.Parse(Class_Department_Ref1);
                }

                Int64? Cls_Term_Ref1 = null;
                if (Class_Term_Ref1 != "0")
                {
                    Cls_Term_Ref1 = Int64.Parse(Class_Term_Ref1);
                }

                Int64? _Course_CourseGroup_Ref1 = null;
                if (Course_CourseGroup_Ref1 != "0")
                {
                    _Course_CourseGroup_Ref1 = Int64.Parse(Course_CourseGroup_Ref1);
                }

                Int64? Cls_Course_Ref1 = null;
                if (Class_Course_Ref1 != "0")
                {
                    Cls_Course_Ref1 = Int64.Parse(Class_Course_Ref1);
                }

                Int64? Reg_Class_Ref1 = null;
                if (Registration_Class_Ref1 != "0")
                {
                    Reg_Class_Ref1 = Int64.Parse(Registration_Class_Ref1);
                }

                Int64? _Class_ClassType_Ref1 = null;
                if (Class_ClassType_Ref1 != "0")
                {
                    _Class_ClassType_Ref1 = Int64.Parse(Class_ClassType_Ref1);
                }

                Int64? Cls_Teacher_Ref1 = null;
                if (Class_Teacher_Ref1 != "0")
                {
                    Cls_Teacher_Ref1 = Int64.Parse(Class_Teacher_Ref1);
                }

                Int64? Cls_Department_Ref2 = null;
                if (Class_Department_Ref2 != "0")
                {
                    Cls_Department_Ref2 = Int64.Parse(Class_Department_Ref2);
                }

                Int64? Cls_Term_Ref2 = null;
                if (Class_Term_Ref2 != "0")
                {
                    Cls_Term_Ref2 = Int64.Parse(Class_Term_Ref2);
                }

                Int64? _Course_CourseGroup_Ref2 = null;
                if (Course_CourseGroup_Ref2 != "0")
                {
                    _Course_CourseGroup_Ref2 = Int64.Parse(Course_CourseGroup_Ref2);
                }

                Int64? Cls_Course_Ref2 = null;
                if (Class_Course_Ref2 != "0")
                {
                    Cls_Course_Ref2 = Int64.Parse(Class_Course_Ref2);
                }

                Int64? Reg_Class_Ref2 = null;
                if (Registration_Class_Ref2 != "0")
                {
                    Reg_Class_Ref2 = Int64.Parse(Registration_Class_Ref2);
                }

                Int64? _Class_ClassType_Ref2 = null;
                if (Class_ClassType_Ref2 != "0")
                {
                    _Class_ClassType_Ref2 = Int64.Parse(Class_ClassType_Ref2);
                }

                Int64? Cls_Teacher_Ref2 = null;
                if (Class_Teacher_Ref2 != "0")
                {
                    Cls_Teacher_Ref2 = Int64.Parse(Class_Teacher_Ref2);
                }

                // The DataTable variant takes no RowCount and returns raw rows for the export
                // instead of Registration objects. Page 1 with int.MaxValue rows covers every
                // match.
                var StudentsDT = Registration.SelectAllFallReportDT(1, int.MaxValue, CompanyID, BranchID, Cls_Department_Ref1, Cls_Term_Ref1, _Course_CourseGroup_Ref1, Cls_Course_Ref1, Reg_Class_Ref1, _Class_ClassType_Ref1, Cls_Teacher_Ref1, BranchID, Cls_Department_Ref2, Cls_Term_Ref2, _Course_CourseGroup_Ref2, Cls_Course_Ref2, Reg_Class_Ref2, _Class_ClassType_Ref2, Cls_Teacher_Ref2);
                StudentsDT.TableName = "Students";
                // A separate string column holds the formatted date, because Registration_RegDate
                // keeps its DateTime values. Rows whose date is DBNull leave RegDate empty.
                StudentsDT.Columns.Add("RegDate", System.Type.GetType("System.String"));
                foreach (DataRow r in StudentsDT.Rows)
                {
                    if (r["Registration_RegDate"] != DBNull.Value)
                    {
                        // Convert.ToDateTime turns the stored value into a DateTime before
                        // GlobalFunctions.PersianDate formats it as text.
                        r["RegDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(r["Registration_RegDate"]));
                    }
                }
                // Maps each source column name to the header text for the sheet. The added RegDate
                // column is listed instead of Registration_RegDate, so the formatted date is what
                // gets exported.
                var Source = new System.Collections.Specialized.NameValueCollection();
                Source.Add("Student_FName", "نام");
                Source.Add("Student_LName", "نام خانوادگی");
                Source.Add("Student_NCode", "کد ملی");
                Source.Add("Term_Name", "ترم");
                Source.Add("Course_Name", "دوره");
                Source.Add("Registration_Class_Ref", "کد کلاس");
                Source.Add("Class_Title", "عنوان");
                Source.Add("Class_Property", "شناسه");
                Source.Add("RegDate", "تاریخ");
                Source.Add("Student_Phone", "تلفن");
                Source.Add("Student_Mobile", "موبایل");

                // The converter's stream replaces the empty one created before the try.
                mResult = DataTableToExcel.Convert(StudentsDT, Source);
            }
            catch (Exception ex)
            {
                // The error is left in TempData, and the user is sent back to the report page with
                // the original query string, so the filters are kept in the URL.
                TempData["Error"] = ex.Message;
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream is returned as a download named Fall.xlsx with the application/ms-excel
            // content type.
            return File(mResult, "application/ms-excel", "Fall.xlsx");
        }
    }
}
