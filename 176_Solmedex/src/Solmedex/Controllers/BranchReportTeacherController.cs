/*
 * Serves a branch user's teacher report. Index renders the search page with its lookup lists. Data
 * returns one page of teachers that match the filter form, while Sms, Message and Excel run the
 * same filter without paging to text, message or export every match. Each action reads company and
 * branch ids, and for Message the user id, from the encrypted "Solmedex" cookie. It then turns
 * each filter string into a nullable value, where "0" or an empty string means no filter. Each
 * action catches its own exceptions and either stores the text in TempData or returns it as the
 * response.
 */
using Solmedex;
using Solmedex.Controllers;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.IO;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Branch role, and the only state kept on the controller is the two
    /// fields below, which are fixed for the instance.
    /// </summary>
    public class BranchReportTeacherController : Controller
    {
        /// <summary>
        /// Rows per page for Data only; Sms and Message ask for int.MaxValue rows on page 1, and
        /// Excel uses an unpaged query.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// SMS template type used both to list the insertable fields on the Index page and to
        /// expand those fields in Sms and Message texts, so both sides use the same field set.
        /// </summary>
        int smsTypeId = (int)Sms_TypeDB.enumSms_Type.Teacher;

        /// <summary>
        /// Returns one page of matching teachers as a partial view. Every filter arrives as a
        /// string and is echoed into ViewBag before parsing, so the view can rebuild the form even
        /// when parsing later fails.
        /// </summary>
        [System.Web.Mvc.AuthorizeAttribute(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "", string Customer_FName = "", string Customer_LName = "", string Customer_MarriageType = "0", string Customer_Country_Ref = "0", 
            string Customer_Religion_Ref = "0", string Customer_Diploma_Ref = "0", string Customer_BirthDay = "", string Customer_MarriageDate = "", string Customer_Active = "0", string Teacher_HasClass = "0", string Course_Department_Ref = "0", string CourseTeacherRel_Course_Ref = "0")
        {
            // Starts empty so the view still receives a list if anything below throws.
            List<QuameTia.BranchCustomer> list = new List<QuameTia.BranchCustomer>();
            ViewBag.CustomerGroup_ID = CustomerGroup_ID;
            ViewBag.CustomerBranchRel_Code = CustomerBranchRel_Code;
            ViewBag.Customer_FName = Customer_FName;
            ViewBag.Customer_LName = Customer_LName;
            ViewBag.Customer_MarriageType = Customer_MarriageType;
            ViewBag.Customer_Country_Ref = Customer_Country_Ref;
            ViewBag.Customer_Religion_Ref = Customer_Religion_Ref;
            ViewBag.Customer_Diploma_Ref = Customer_Diploma_Ref;
            ViewBag.Customer_BirthDay = Customer_BirthDay;
            ViewBag.Customer_MarriageDate = Customer_MarriageDate;
            ViewBag.Customer_Active = Customer_Active;
            ViewBag.Teacher_HasClass = Teacher_HasClass;
            ViewBag.Course_Department_Ref = Course_Department_Ref;
            ViewBag.CourseTeacherRel_Course_Ref = CourseTeacherRel_Course_Ref;
            // These zeros are what the view sees when the try block fails before real page values
            // are set.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long CompanyID = 0;
                long BranchID = 0;

                // Without the cookie both ids stay 0 and the query runs for branch 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    // Keys that are missing or empty leave the id at 0; a non-numeric value makes
                    // long.Parse throw, which lands in the catch.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                // Every filter follows one pattern: the sentinel "0" for ids and flags, or "" for
                // text, becomes null, so the report does not filter on it. Any other id text goes
                // through long.Parse or byte.Parse, so a value such as "abc" throws
                // FormatException and ends up in TempData["Error"].
                long? CustomerGroup_IDL = null;
                if (CustomerGroup_ID != "0")
                    CustomerGroup_IDL = long.Parse(CustomerGroup_ID);
                string CustomerBranchRel_CodeL = null;
                if (CustomerBranchRel_Code != "")
                    CustomerBranchRel_CodeL = CustomerBranchRel_Code;
                string Customer_FNameL = null;
                if (Customer_FName != "")
                    Customer_FNameL = Customer_FName;
                string Customer_LNameL = null;
                if (Customer_LName != "")
                    Customer_LNameL = Customer_LName;
                byte? Customer_MarriageTypeL = null;
                // byte.Parse also throws on values above 255, for example "300".
                if (Customer_MarriageType != "0")
                    Customer_MarriageTypeL = byte.Parse(Customer_MarriageType);
                long? Customer_Country_RefL = null;
                if (Customer_Country_Ref != "0")
                    Customer_Country_RefL = long.Parse(Customer_Country_Ref);
                long? Customer_Religion_RefL = null;
                if (Customer_Religion_Ref != "0")
                    Customer_Religion_RefL = long.Parse(Customer_Religion_Ref);
                long? Customer_Diploma_RefL = null;
                if (Customer_Diploma_Ref != "0")
                    Customer_Diploma_RefL = long.Parse(Customer_Diploma_Ref);
                string Customer_BirthDayL = null;
                if (Customer_BirthDay != "")
                    Customer_BirthDayL = Customer_BirthDay;
                string Customer_MarriageDateL = null;
                if (Customer_MarriageDate != "")
                    Customer_MarriageDateL = Customer_MarriageDate;
                bool? Customer_ActiveL = null;
                // Only the exact lowercase "true" gives true; "True", "1" or "yes" all give false,
                // not null.
                if (Customer_Active != "0")
                    Customer_ActiveL = Customer_Active == "true" ? true : false;
                bool? Teacher_HasClassL = null;
                if (Teacher_HasClass != "0")
                    Teacher_HasClassL = Teacher_HasClass == "true" ? true : false;
                long? Course_Department_RefL = null;
                if (Course_Department_Ref != "0")
                    Course_Department_RefL = long.Parse(Course_Department_Ref);
                long? CourseTeacherRel_Course_RefL = null;
                if (CourseTeacherRel_Course_Ref != "0")
                    CourseTeacherRel_Course_RefL = long.Parse(CourseTeacherRel_Course_Ref);

                // Indexes of zero or below are treated as page 1, so PageIndex=-3 queries page 1.
                int PageIndexL = PageIndex;
                PageIndexL = ((PageIndexL <= 0) ? 1 : PageIndexL);
                // cnt is filled by reference with the total number of matches across all pages,
                // not the size of the returned list.
                int cnt = 0;
                list = QuameTia.BranchCustomer.SelectAllTeacherReport(PageIndexL, pageSize, ref cnt, BranchID, (byte)Pub_UserDB.enumUserType.Teacher, CustomerGroup_IDL,
                    CustomerBranchRel_CodeL, Customer_FNameL, Customer_LNameL, Customer_MarriageTypeL, Customer_Country_RefL, Customer_Religion_RefL, Customer_Diploma_RefL,
                    Customer_BirthDayL, Customer_MarriageDateL, Customer_ActiveL, Teacher_HasClassL, Course_Department_RefL, CourseTeacherRel_Course_RefL);

                // The page count depends on the total from the first query, so a request past the
                // end can only be detected after that query has run.
                int PageCountL = QuameTia.GlobalFunctions.GetPageCount(cnt, pageSize);
                //اگر صفحه درخواست شده بزرگتر از صفحات فعلی بود صفحه آخر نمایش داده شود
                if (PageIndexL > PageCountL && PageCountL > 0)
                {
                    // For example, with a page count of 3 and PageIndex 7, page 3 is fetched
                    // again, so the rows shown and the pager agree. When the page count is 0, no
                    // second query runs and the clamped index is kept.
                    PageIndexL = PageCountL;
                    list = QuameTia.BranchCustomer.SelectAllTeacherReport(PageIndexL, pageSize, ref cnt, BranchID, (byte)Pub_UserDB.enumUserType.Teacher, CustomerGroup_IDL,
                        CustomerBranchRel_CodeL, Customer_FNameL, Customer_LNameL, Customer_MarriageTypeL, Customer_Country_RefL, Customer_Religion_RefL, Customer_Diploma_RefL,
                        Customer_BirthDayL, Customer_MarriageDateL, Customer_ActiveL, Teacher_HasClassL, Course_Department_RefL, CourseTeacherRel_Course_RefL);

                }
                // Set only after the queries succeed; otherwise the zeros assigned above remain.
                ViewBag.PageCount = PageCountL;
                ViewBag.PageIndex = PageIndexL;
            }
            catch (Exception ex)
            {
                // The exception text is passed on through TempData, and the partial view is still
                // returned with whatever list was built.
                TempData["Error"] = ex.Message;
            }
            // The explicit path is needed because MVC's default lookup would use a folder named
            // after this controller, not Views/BranchReport/Teacher.
            return PartialView(@"~/Views/BranchReport/Teacher/Data.cshtml", list);
        }

        /// <summary>
        /// Builds the search page model with the lookup lists used by the filter form and the SMS
        /// field list. PageIndex is only passed on to the view, and no teacher rows are read here.
        /// </summary>
        [System.Web.Mvc.AuthorizeAttribute(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            CustomerModel model = new CustomerModel();
            ViewBag.PageIndex = PageIndex;
            // GroupID starts at 0, the same sentinel that Data treats as no group filter.
            ViewBag.GroupID = 0;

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

                // Countries are read without the company id, while the diploma, religion and phone
                // type lists are scoped to the cookie's company; with no cookie they are read for
                // company 0.
                model.CountryList = QuameTia.Pub_Country.SelectAllPub_Country();
                model.DiplomaList = QuameTia.Pub_Diploma.SelectAllPub_Diploma(CompanyID);
                model.ReligionList = QuameTia.Pub_Religion.SelectAllPub_Religion(CompanyID);
                model.PhoneTypeList = QuameTia.Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                // Field list for the Teacher SMS type, the same type that ReplaceFields uses when
                // Sms or Message expand a text.
                model.FieldList = QuameTia.Sms_Field.SelectAllSms_Field(smsTypeId);
            }
            catch (Exception ex)
            {
                // On failure the model keeps whichever lists were filled before the exception, and
                // the page still renders.
                TempData["Error"] = ex.Message;
            }
            return View(@"~/Views/BranchReport/Teacher/Index.cshtml", model);
        }

        /// <summary>
        /// Sends Sms_Text to phones of every teacher matching the filters. It returns plain text,
        /// which is either a confirmation or the exception message. Parameters bind by name, so
        /// their order differing from Data's has no effect.
        /// </summary>
        [System.Web.Mvc.AuthorizeAttribute(Roles = "Branch")]
        public ContentResult Sms(string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "", string Customer_FName = "", string Customer_LName = "", string Customer_MarriageType = "0", string Customer_Country_Ref = "0", 
            string Customer_Religion_Ref = "0", string Customer_Diploma_Ref = "0", string Customer_BirthDay = "", string Customer_MarriageDate = "", string Customer_Active = "0", string Teacher_HasClass = "0", string CourseTeacherRel_Course_Ref = "0", string Course_Department_Ref = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // Stays empty when PhoneTypeList is null or empty; in that case no phone matches
                // and nothing is sent.
                string[] PhoneTypeArray = new string[0];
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

                // A single sender is built for the cookie's branch and reused for every message in
                // the loop.
                QuameTia.Sms sms = new QuameTia.Sms(BranchID);

                // The list is split on commas, and each piece is later compared as text with a
                // phone's type id, so "2,5" selects types 2 and 5. A space around a piece, as in
                // "2, 5", stops " 5" from matching.
                if (!string.IsNullOrEmpty(PhoneTypeList))
                    PhoneTypeArray = PhoneTypeList.Split(',');

                long? CustomerGroup_IDL = null;
                if (CustomerGroup_ID != "0")
                    CustomerGroup_IDL = long.Parse(CustomerGroup_ID);
                string CustomerBranchRel_CodeL = null;
                if (CustomerBranchRel_Code != "")
                    CustomerBranchRel_CodeL = CustomerBranchRel_Code;
                string Customer_FNameL = null;
                if (Customer_FName != "")
                    Customer_FNameL = Customer_FName;
                string Customer_LNameL = null;
                if (Customer_LName != "")
                    Customer_LNameL = Customer_LName;
                byte? Customer_MarriageTypeL = null;
                if (Customer_MarriageType != "0")
                    Customer_MarriageTypeL = byte.Parse(Customer_MarriageType);
                long? Customer_Country_RefL = null;
                if (Customer_Country_Ref != "0")
                    Customer_Country_RefL = long.Parse(Customer_Country_Ref);
                long? Customer_Religion_RefL = null;
                if (Customer_Religion_Ref != "0")
                    Customer_Religion_RefL = long.Parse(Customer_Religion_Ref);
                long? Customer_Diploma_RefL = null;
                if (Customer_Diploma_Ref != "0")
                    Customer_Diploma_RefL = long.Parse(Customer_Diploma_Ref);
                string Customer_BirthDayL = null;
                if (Customer_BirthDay != "")
                    Customer_BirthDayL = Customer_BirthDay;
                string Customer_MarriageDateL = null;
                if (Customer_MarriageDate != "")
                    Customer_MarriageDateL = Customer_MarriageDate;
                bool? Customer_ActiveL = null;
                if (Customer_Active != "0")
                    Customer_ActiveL = Customer_Active == "true" ? true : false;
                bool? Teacher_HasClassL = null;
                if (Teacher_HasClass != "0")
                    Teacher_HasClassL = Teacher_HasClass == "true" ? true : false;
                long? Course_Department_RefL = null;
                if (Course_Department_Ref != "0")
                    Course_Department_RefL = long.Parse(Course_Department_Ref);
                long? CourseTeacherRel_Course_RefL = null;
                if (CourseTeacherRel_Course_Ref != "0")
                    CourseTeacherRel_Course_RefL = long.Parse(CourseTeacherRel_Course_Ref);

                // Page 1 with int.MaxValue as page size fetches every match in one call; cnt is
                // filled but not read afterwards.
                int cnt = 0;
                foreach (QuameTia.BranchCustomer item in QuameTia.BranchCustomer.SelectAllTeacherReport(1, int.MaxValue, ref cnt, BranchID, (byte)Pub_UserDB.enumUserType.Teacher, CustomerGroup_IDL,
                    CustomerBranchRel_CodeL, Customer_FNameL, Customer_LNameL, Customer_MarriageTypeL, Customer_Country_RefL, Customer_Religion_RefL, Customer_Diploma_RefL,
                    Customer_BirthDayL, Customer_MarriageDateL, Customer_ActiveL, Teacher_HasClassL, Course_Department_RefL, CourseTeacherRel_Course_RefL))
                {
                    // The text is expanded once per teacher, so every phone of that teacher
                    // receives the same body. A phone is sent to only when its type id is in the
                    // requested list and its CustomerPhoneRel_Sms flag is set.
                    string Body = QuameTia.Sms_Field.ReplaceFields(smsTypeId, Sms_Text, item);
                    //ارسال پیامک
                    foreach (QuameTia.CustomerPhone cellphone in QuameTia.CustomerPhone.SelectAllCustomerPhone(item.Customer_ID))
                        if (PhoneTypeArray.Contains(cellphone.CustomerPhoneRel_PhoneType_Ref.ToString()) && cellphone.CustomerPhoneRel_Sms)
                            sms.SendSMS(cellphone.CustomerPhoneRel_Phone, Body);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop where it happened; messages already passed to
                // SendSMS are not undone, and the caller sees only the exception text.
                return Content(ex.Message);
            }

            // Fixed confirmation text, returned whenever the loop finishes without an exception,
            // even if no phone matched.
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Posts an internal message, with any uploaded files attached, to the user account of
        /// every matching teacher. Like Sms, it returns plain text and binds its parameters by
        /// name.
        /// </summary>
        [System.Web.Mvc.AuthorizeAttribute(Roles = "Branch")]
        public ContentResult Message(string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "", string Customer_FName = "", string Customer_LName = "", string Customer_MarriageType = "0", string Customer_Country_Ref = "0", 
            string Customer_Religion_Ref = "0", string Customer_Diploma_Ref = "0", string Customer_BirthDay = "", string Customer_MarriageDate = "", string Customer_Active = "0", string Teacher_HasClass = "0", string CourseTeacherRel_Course_Ref = "0", string Course_Department_Ref = "0", string Message_Body = "", string Message_Subject ="")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                // The sender's id comes from the same cookie; without it UserID stays 0 and the
                // lookup below is made with 0.
                long UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }
                // Resolves the sender's Guid once; it is used as the sending user on every
                // message.
                Guid User_UserID = QuameTia.Pub_User.SelectPub_User(UserID, null).User_UserID;
                // Receives any storage error text from InsertMessageFiles. Files in Request.Files
                // are stored once before the loop, and the same FileIDs array is attached to every
                // recipient's message.
                string Errors = "";
                //ذخیره سازی فایلهای پیوست و پیام
                long[] FileIDs = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref Errors);

                //اگر فایلی ارسال شده بود و ذخیره سازی با خطا موجه گردید
                if (!String.IsNullOrEmpty(Errors))
                    TempData["Error"] = Errors;

                // Same filter translation as in Data; a parse failure here goes to the catch
                // before any message is sent.
                long? CustomerGroup_IDL = null;
                if (CustomerGroup_ID != "0")
                    CustomerGroup_IDL = long.Parse(CustomerGroup_ID);
                string CustomerBranchRel_CodeL = null;
                if (CustomerBranchRel_Code != "")
                    CustomerBranchRel_CodeL = CustomerBranchRel_Code;
                string Customer_FNameL = null;
                if (Customer_FName != "")
                    Customer_FNameL = Customer_FName;
                string Customer_LNameL = null;
                if (Customer_LName != "")
                    Customer_LNameL = Customer_LName;
                byte? Customer_MarriageTypeL = null;
                if (Customer_MarriageType != "0")
                    Customer_MarriageTypeL = byte.Parse(Customer_MarriageType);
                long? Customer_Country_RefL = null;
                if (Customer_Country_Ref != "0")
                    Customer_Country_RefL = long.Parse(Customer_Country_Ref);
                long? Customer_Religion_RefL = null;
                if (Customer_Religion_Ref != "0")
                    Customer_Religion_RefL = long.Parse(Customer_Religion_Ref);
                long? Customer_Diploma_RefL = null;
                if (Customer_Diploma_Ref != "0")
                    Customer_Diploma_RefL = long.Parse(Customer_Diploma_Ref);
                string Customer_BirthDayL = null;
                if (Customer_BirthDay != "")
                    Customer_BirthDayL = Customer_BirthDay;
                string Customer_MarriageDateL = null;
                if (Customer_MarriageDate != "")
                    Customer_MarriageDateL = Customer_MarriageDate;
                bool? Customer_ActiveL = null;
                if (Customer_Active != "0")
                    Customer_ActiveL = Customer_Active == "true" ? true : false;
                bool? Teacher_HasClassL = null;
                if (Teacher_HasClass != "0")
                    Teacher_HasClassL = Teacher_HasClass == "true" ? true : false;
                long? Course_Department_RefL = null;
                if (Course_Department_Ref != "0")
                    Course_Department_RefL = long.Parse(Course_Department_Ref);
                long? CourseTeacherRel_Course_RefL = null;
                if (CourseTeacherRel_Course_Ref != "0")
                    CourseTeacherRel_Course_RefL = long.Parse(CourseTeacherRel_Course_Ref);


                // All matches are read in one call, and teachers whose Customer_UserID is
                // Guid.Empty are skipped. Each remaining teacher gets the body with its fields
                // expanded for that teacher.
                int cnt = 0;
                foreach (QuameTia.BranchCustomer item in QuameTia.BranchCustomer.SelectAllTeacherReport(1, int.MaxValue, ref cnt, BranchID, (byte)Pub_UserDB.enumUserType.Teacher, CustomerGroup_IDL,
                    CustomerBranchRel_CodeL, Customer_FNameL, Customer_LNameL, Customer_MarriageTypeL, Customer_Country_RefL, Customer_Religion_RefL, Customer_Diploma_RefL,
                    Customer_BirthDayL, Customer_MarriageDateL, Customer_ActiveL, Teacher_HasClassL, Course_Department_RefL, CourseTeacherRel_Course_RefL))
                    if (item.Customer_UserID != Guid.Empty)
                        Messages.SendMessage(QuameTia.Sms_Field.ReplaceFields(smsTypeId, Message_Body, item), CompanyID, BranchID, Message_Subject, User_UserID, item.Customer_UserID, FileIDs);
            }
            catch (Exception ex)
            {
                // A storage error recorded in TempData does not stop sending; only a thrown
                // exception does, and then its message is returned.
                return Content(ex.Message);
            }

            // Confirmation returned after the loop completes, including when no teacher had a user
            // id.
            return Content("پیام فرستاده شد");
        }

        /// <summary>
        /// Exports every matching teacher to a spreadsheet download; on failure it redirects back
        /// to the report page instead.
        /// </summary>
        [System.Web.Mvc.AuthorizeAttribute(Roles = "Branch")]
        public ActionResult Excel(string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "", string Customer_FName = "", string Customer_LName = "", string Customer_MarriageType = "0", string Customer_Country_Ref = "0", 
            string Customer_Religion_Ref = "0", string Customer_Diploma_Ref = "0", string Customer_BirthDay = "", string Customer_MarriageDate = "", string Customer_Active = "0", string Teacher_HasClass = "0", string Course_Department_Ref = "0", string CourseTeacherRel_Course_Ref = "0")
        {
            // Created here so the return after the try block always has a stream; on success it is
            // replaced by the converter's stream.
            MemoryStream ms = new MemoryStream();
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

                long? CustomerGroup_IDL = null;
                if (CustomerGroup_ID != "0")
                    CustomerGroup_IDL = long.Parse(CustomerGroup_ID);
                string CustomerBranchRel_CodeL = null;
                if (CustomerBranchRel_Code != "")
                    CustomerBranchRel_CodeL = CustomerBranchRel_Code;
                string Customer_FNameL = null;
                if (Customer_FName != "")
                    Customer_FNameL = Customer_FName;
                string Customer_LNameL = null;
                if (Customer_LName != "")
                    Customer_LNameL = Customer_LName;
                byte? Customer_MarriageTypeL = null;
                if (Customer_MarriageType != "0")
                    Customer_MarriageTypeL = byte.Parse(Customer_MarriageType);
                long? Customer_Country_RefL = null;
                if (Customer_Country_Ref != "0")
                    Customer_Country_RefL = long.Parse(Customer_Country_Ref);
                long? Customer_Religion_RefL = null;
                if (Customer_Religion_Ref != "0")
                    Customer_Religion_RefL = long.Parse(Customer_Religion_Ref);
                long? Customer_Diploma_RefL = null;
                if (Customer_Diploma_Ref != "0")
                    Customer_Diploma_RefL = long.Parse(Customer_Diploma_Ref);
                string Customer_BirthDayL = null;
                if (Customer_BirthDay != "")
                    Customer_BirthDayL = Customer_BirthDay;
                string Customer_MarriageDateL = null;
                if (Customer_MarriageDate != "")
                    Customer_MarriageDateL = Customer_MarriageDate;
                bool? Customer_ActiveL = null;
                if (Customer_Active != "0")
                    Customer_ActiveL = Customer_Active == "true" ? true : false;
                bool? Teacher_HasClassL = null;
                if (Teacher_HasClass != "0")
                    Teacher_HasClassL = Teacher_HasClass == "true" ? true : false;
                long? Course_Department_RefL = null;
                if (Course_Department_Ref != "0")
                    Course_Department_RefL = long.Parse(Course_Department_Ref);
                long? CourseTeacherRel_Course_RefL = null;
                if (CourseTeacherRel_Course_Ref != "0")
                    CourseTeacherRel_Course_RefL = long.Parse(CourseTeacherRel_Course_Ref);

                // The DataTable variant takes no page arguments and returns every match in one
                // table.
                DataTable dt = QuameTia.BranchCustomer.SelectAllTeacherReportDT(BranchID, (byte)Pub_UserDB.enumUserType.Teacher, CustomerGroup_IDL,
                    CustomerBranchRel_CodeL, Customer_FNameL, Customer_LNameL, Customer_MarriageTypeL, Customer_Country_RefL, Customer_Religion_RefL, Customer_Diploma_RefL,
                    Customer_BirthDayL, Customer_MarriageDateL, Customer_ActiveL, Teacher_HasClassL, Course_Department_RefL, CourseTeacherRel_Course_RefL);

                // Three display columns are added and filled from raw columns. The headers below
                // list these derived columns rather than Customer_BirthDay, Customer_Sex and
                // Customer_MarriageType.
                dt.TableName = @"Teachers";
                dt.Columns.Add(@"Birthday");
                dt.Columns.Add(@"Sex");
                dt.Columns.Add(@"MarriageType");

                foreach (DataRow dr in dt.Rows)
                {
                    // A DBNull birthday leaves the new Birthday cell unset; any other value is
                    // converted to DateTime and formatted by PersianDate.
                    if (dr["Customer_BirthDay"] != DBNull.Value)
                        dr["Birthday"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Customer_BirthDay"]));
                    // Sex and marriage type are converted on every row, null or not, by the
                    // GlobalFunctions helpers.
                    dr["Sex"] = QuameTia.GlobalFunctions.GetSex(dr["Customer_Sex"]);
                    dr["MarriageType"] = QuameTia.GlobalFunctions.GetMarriageType(dr["Customer_MarriageType"]);
                }

                // Pairs each column name with its display caption, in the order they are added.
                // Birthday, Sex and MarriageType refer to the columns added above, so renaming a
                // column on one side means renaming it on the other.
                NameValueCollection headers = new NameValueCollection();
                headers.Add(@"CustomerBranchRel_Code", "کد پرسنلی");
                headers.Add(@"Customer_FName", "نام");
                headers.Add(@"Customer_LName", "نام خانوادگی");
                headers.Add(@"Customer_Phone", "تلفن");
                headers.Add(@"Customer_Mobile", "موبایل");
                headers.Add(@"Customer_Father", "نام پدر");
                headers.Add(@"Customer_NCode", "کد ملی");
                headers.Add(@"Customer_Shsh", "شماره شناسنامه");
                headers.Add(@"Birthday", "تاریخ تولد");
                headers.Add(@"Customer_BirthLocation", "محل تولد");
                headers.Add(@"Sex", "جنسیت");
                headers.Add(@"MarriageType", "وضعیت تاهل");
                headers.Add(@"Customer_Address", "آدرس");
                headers.Add(@"Customer_Description", "شرح");
                // The converter builds the workbook from the table and these headers and returns
                // it as a MemoryStream.
                ms = DataTableToExcel.Convert(dt, headers);
            }
            catch (Exception ex)
            {
                // The message reaches the redirected page through TempData.
                TempData["Error"] = ex.Message;
                // The current query string is appended to the Index URL, so the redirect keeps
                // this request's parameters.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // If anything above throws, the report page shows the error instead of the file.
            return File(ms, "application/ms-excel", "Teachers.xlsx");
        }
    }
}
