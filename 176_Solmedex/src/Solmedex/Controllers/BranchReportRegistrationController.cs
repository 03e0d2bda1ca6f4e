/*
 * Runs a branch-level registration report in which a shared set of about twenty string filter
 * parameters is turned into typed, nullable filters and passed to Registration report queries.
 * Index loads the lists the report page needs. Data returns one page of matches as a partial view.
 * Tag, Sms, Message and Excel ask for page 1 with int.MaxValue rows, so they act on every match at
 * once. Every action reads CompanyID and BranchID from the decrypted "Solmedex" cookie, and the
 * filter parsing is repeated in each of the five filter actions, so a change to one filter's rule
 * must be copied into all five or they will select different rows for the same request.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ClosedXML.Excel;

namespace Solmedex.Controllers
{

    public class BranchReportRegistrationController : Controller
    {
        /// <summary>
        /// Rows per page for Data only, used for both the count and the page fetch. The other
        /// actions ignore it and request int.MaxValue rows.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Passed to Sms_Field.SelectAllSms_Field in Index and to Sms_Field.ReplaceFields in Sms
        /// and Message. Changing it changes the field list offered on the page and the substitution
        /// used when sending, together.
        /// </summary>
        int smsTypeId = 4;

        /// <summary>
        /// Converts the filters, counts all matches to get a page count, clamps the requested page
        /// into range, and fetches that page. It renders the partial view with the rows plus the
        /// clamped PageIndex and PageCount. On any exception the view still renders with an empty
        /// list and zeroed paging, and the message is left in TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "", string Registration_Canceled = "0", string Registration_Suspended = "0", string Customer_Active = "0", string Registration_TopScore = "", string CustomerTagRel_Tag_Ref = "0", string CustomerBranchRel_MarketingType_Ref = "0", string Registration_FromWeb = "0", string Registration_Status = "0", string Registration_User_Ref = "0")
        {
            // Starts empty so the catch path still hands the view a non-null, empty model.
            List<Registration> registrationList = new List<Registration>();
            // Each raw filter string is echoed back unchanged so the partial can carry the current
            // filter values along with the results.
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
            ViewBag.Registration_Canceled = Registration_Canceled;
            ViewBag.Registration_Suspended = Registration_Suspended;
            ViewBag.Customer_Active = Customer_Active;
            ViewBag.Registration_TopScore = Registration_TopScore;
            ViewBag.CustomerTagRel_Tag_Ref = CustomerTagRel_Tag_Ref;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.Registration_FromWeb = Registration_FromWeb;
            ViewBag.Registration_Status = Registration_Status;
            ViewBag.Registration_User_Ref = Registration_User_Ref;

            // Zero defaults keep both paging values defined when the try block fails before the
            // real values are set.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // If the cookie or either key is missing, the IDs stay 0 and the queries run with
                // 0 as the company and branch.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // A non-numeric CompanyID or BranchID in the decrypted cookie makes long.Parse
                    // throw, which ends in the catch below.
                    System.Web.HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"]))
                        CompanyID = long.Parse(decodedCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(decodedCookie["BranchID"]))
                        BranchID = long.Parse(decodedCookie["BranchID"]);
                }

                long? DepartmentID = null;
                // Only "0" means no filter here; any other value, including an empty string, must
                // parse as a long or the action fails into the catch.
                if (Class_Department_Ref != "0")
                    DepartmentID = long.Parse(Class_Department_Ref);

                string TermID = null;
                // Here both "" and "0" mean no term filter. The Tag, Sms, Message and Excel
                // actions treat them the same way.
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                    TermID = Class_Term_Ref;

                long? CourseGroupID = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroupID = long.Parse(Course_CourseGroup_Ref);

                long? CourseID = null;
                if (Class_Course_Ref != "0")
                    CourseID = long.Parse(Class_Course_Ref);

                long? ClassID = null;
                if (Registration_Class_Ref != "0")
                    ClassID = long.Parse(Registration_Class_Ref);

                long? ClassTypeID = null;
                if (Class_ClassType_Ref != "0")
                    ClassTypeID = long.Parse(Class_ClassType_Ref);

                long? StudentID = null;
                if (Registration_Student_Ref != "0")
                    StudentID = long.Parse(Registration_Student_Ref);

                long? TeacherID = null;
                if (Class_Teacher_Ref != "0")
                    TeacherID = long.Parse(Class_Teacher_Ref);

                int? SexID = null;
                // Unlike the id filters, both "0" and "" mean no filter for the two sex filters.
                if (Class_Sex != "0" && Class_Sex != "")
                    SexID = int.Parse(Class_Sex);

                byte? CustomerSexID = null;
                // byte.Parse accepts only 0 to 255, so "300" throws OverflowException and the
                // action ends in the catch.
                if (Customer_Sex != "0" && Customer_Sex != "")
                    CustomerSexID = byte.Parse(Customer_Sex);

                bool? IsCanceled = null;
                // Three-way filter: "0" leaves it null (no filter), "true" gives true, and any
                // other text gives false. For example, "false", "1" or "True" all filter for
                // false, because the comparison is exact and case-sensitive.
                if (Registration_Canceled != "0")
                    IsCanceled = Registration_Canceled == "true" ? true : false;

                bool? IsSuspended = null;
                if (Registration_Suspended != "0")
                    IsSuspended = Registration_Suspended == "true" ? true : false;

                bool? IsActive = null;
                if (Customer_Active != "0")
                    IsActive = Customer_Active == "true" ? true : false;

                bool? IsTopScore = null;
                // The no-filter value here is "" rather than "0", so "0" is not ignored: it fails
                // the "true" comparison and filters for false.
                if (Registration_TopScore != "")
                    IsTopScore = Registration_TopScore == "true" ? true : false;

                DateTime? RegDateFrom = null;
                // The From date is a Persian date string converted by
                // GlobalFunctions.ConvertPersianDate, with no time parts given.
                if (Registration_RegDateFrom != "")
                    RegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? RegDateTo = null;
                // The To date is converted with the time parts 23, 59, 59, 996, so the upper bound
                // reaches the end of the chosen day rather than its start.
                if (Registration_RegDateTo != "")
                    RegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                long? TagID = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    TagID = long.Parse(CustomerTagRel_Tag_Ref);

                long? MarketingTypeID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    MarketingTypeID = long.Parse(CustomerBranchRel_MarketingType_Ref);


                bool? FromWeb = null;
                if (Registration_FromWeb != "0")
                    FromWeb = (Registration_FromWeb == "true") ? true : false;

                long? UserID = null;
                if (Registration_User_Ref != "0")
                    UserID = long.Parse(Registration_User_Ref);

                // A copy of the requested page, so the clamped value can differ from the incoming
                // parameter without overwriting it.
                int PageIndex2 = PageIndex;
                // The count query must get exactly the same filter arguments as the page query
                // below; otherwise PageCount describes a different result set than the rows shown.
                // Registration_Status, unlike the other filters, is never null: the default "0" is
                // sent as the byte 0.
                int PageCount = GlobalFunctions.GetPageCount(Registration.SelectAllRegistrationReportCount(CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, StudentID, TeacherID, SexID, RegDateFrom, RegDateTo, IsCanceled, IsSuspended, IsActive, IsTopScore, TagID, MarketingTypeID, FromWeb, byte.Parse(Registration_Status), CustomerSexID, UserID), pageSize);
                // Clamps the page into 1..PageCount. Requesting page 7 when PageCount is 3 gives
                // page 3. When PageCount is 0, the first check sets page 0 and the second raises
                // it to 1.
                if (PageIndex2 > PageCount)
                    PageIndex2 = PageCount;
                if (PageIndex2 <= 0)
                    PageIndex2 = 1;
                // Fetches only the clamped page, pageSize rows at a time, with the same filters
                // used for the count.
                registrationList = Registration.SelectAllRegistrationReport(PageIndex2, pageSize, CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, StudentID, TeacherID, SexID, RegDateFrom, RegDateTo, IsCanceled, IsSuspended, IsActive, IsTopScore, TagID, MarketingTypeID, FromWeb, byte.Parse(Registration_Status), CustomerSexID, UserID);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex2;


            }
            catch (Exception ex)
            {
                // The error is only stored for display; the partial is still returned below with
                // whatever paging values were set.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/Registration/Data.cshtml", registrationList);
        }

        /// <summary>
        /// Builds the report page model from lists scoped to the cookie's company and branch. A
        /// failure in any lookup leaves the remaining model lists unset and puts the message in
        /// TempData["Error"], but the view is still returned.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            BranchRegistrationReportModel model = new BranchRegistrationReportModel();
            // The requested page is passed through as-is; Data does the clamping when the rows are
            // loaded.
            ViewBag.PageIndex = PageIndex;
            ViewBag.GroupID = 0;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"]))
                        CompanyID = long.Parse(decodedCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(decodedCookie["BranchID"]))
                        BranchID = long.Parse(decodedCookie["BranchID"]);
                }
                // Phone types are loaded per company with true as the second argument, while tags
                // are per branch and marketing types take both IDs.
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                // The field list comes from smsTypeId, the same value Sms and Message later pass
                // to ReplaceFields.
                model.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);
                model.TagList = Pub_Tag.SelectAllPub_Tag(BranchID);
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                // Page 1 with int.MaxValue rows and an empty string, so the call returns the
                // branch's users in a single page.
                model.UserList = UsersInRoles.SelectAllBranchUsersInRoles(1,int.MaxValue,BranchID,"");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/Registration/Index.cshtml", model);
        }

        /// <summary>
        /// Selects every registration matching the filters and inserts one customer-tag row per
        /// registration for its student, all with the same Tag_ID, Tag_Date and Tag_Description. It
        /// returns plain text: a fixed success message, or the exception message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Tag(string Tag_ID = "0", string Tag_Description = "", string Tag_Date = "", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "", string Registration_Canceled = "0", string Registration_Suspended = "0", string Customer_Active = "0", string Registration_TopScore = "", string CustomerTagRel_Tag_Ref = "0", string CustomerBranchRel_MarketingType_Ref = "0", string Registration_FromWeb = "0", string Registration_Status = "0", string Registration_User_Ref = "0")
        {
            string message = "";
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"]))
                        CompanyID = long.Parse(decodedCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(decodedCookie["BranchID"]))
                        BranchID = long.Parse(decodedCookie["BranchID"]);
                }

                long? DepartmentID = null;
                if (Class_Department_Ref != "0")
                    DepartmentID = long.Parse(Class_Department_Ref);

                string TermID = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                    TermID = Class_Term_Ref;

                long? CourseGroupID = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroupID = long.Parse(Course_CourseGroup_Ref);

                long? CourseID = null;
                if (Class_Course_Ref != "0")
                    CourseID = long.Parse(Class_Course_Ref);

                long? ClassID = null;
                if (Registration_Class_Ref != "0")
                    ClassID = long.Parse(Registration_Class_Ref);

                long? ClassTypeID = null;
                if (Class_ClassType_Ref != "0")
                    ClassTypeID = long.Parse(Class_ClassType_Ref);

                long? StudentID = null;
                if (Registration_Student_Ref != "0")
                    StudentID = long.Parse(Registration_Student_Ref);

                long? TeacherID = null;
                if (Class_Teacher_Ref != "0")
                    TeacherID = long.Parse(Class_Teacher_Ref);

                int? SexID = null;
                if (Class_Sex != "0" && Class_Sex != "")
                    SexID = int.Parse(Class_Sex);

                byte? CustomerSexID = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                    CustomerSexID = byte.Parse(Customer_Sex);

                bool? IsCanceled = null;
                if (Registration_Canceled != "0")
                    IsCanceled = Registration_Canceled == "true" ? true : false;

                bool? IsSuspended = null;
                if (Registration_Suspended != "0")
                    IsSuspended = Registration_Suspended == "true" ? true : false;

                bool? IsActive = null;
                if (Customer_Active != "0")
                    IsActive = Customer_Active == "true" ? true : false;

                bool? IsTopScore = null;
                if (Registration_TopScore != "")
                    IsTopScore = Registration_TopScore == "true" ? true : false;

                DateTime? RegDateFrom = null;
                if (Registration_RegDateFrom != "")
                    RegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? RegDateTo = null;
                if (Registration_RegDateTo != "")
                    RegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                long? TagID = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    TagID = long.Parse(CustomerTagRel_Tag_Ref);

                long? MarketingTypeID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    MarketingTypeID = long.Parse(CustomerBranchRel_MarketingType_Ref);


                bool? FromWeb = null;
                if (Registration_FromWeb != "0")
                    FromWeb = (Registration_FromWeb == "true") ? true : false;

                long? UserID = null;
                if (Registration_User_Ref != "0")
                    UserID = long.Parse(Registration_User_Ref);

                // Page 1 with int.MaxValue rows means every matching registration is processed,
                // not just the visible page.
                List<Registration> registrationList = Registration.SelectAllRegistrationReport(1, int.MaxValue, CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, StudentID, TeacherID, SexID, RegDateFrom, RegDateTo, IsCanceled, IsSuspended, IsActive, IsTopScore, TagID, MarketingTypeID, FromWeb, byte.Parse(Registration_Status), CustomerSexID, UserID);
                // One insert per registration, not per student, so a student with two matching
                // registrations gets the tag inserted twice. If an insert throws partway, the
                // inserts already made are not undone here; the error text is returned instead.
                foreach (var item in registrationList)
                {
                    var customerTag = new CustomerTag();
                    // Tag_ID is parsed inside the loop, so a non-numeric value fails only when
                    // there is at least one match. With no matches, nothing is parsed and the
                    // success text is returned.
                    customerTag.CustomerTagRel_Tag_Ref = long.Parse(Tag_ID);
                    customerTag.CustomerTagRel_Customer_Ref = item.Registration_Student_Ref;
                    customerTag.CustomerTagRel_Date = Tag_Date;
                    customerTag.CustomerTagRel_Description = Tag_Description;
                    CustomerTag.InsertPub_CustomerTagRel(ref customerTag);
                }
                // Fixed success text, returned even when no registration matched and nothing was
                // inserted.
                message = "برچسب افزوده شد";
            }
            catch (Exception ex)
            {
                // The exception text becomes the response body, so the caller receives it as
                // ordinary content, not as an error status.
                message = ex.Message;
            }

            return Content(message);

        }

        /// <summary>
        /// Sends an SMS, through an Sms instance bound to the branch, to each matching
        /// registration's student phones whose type is in the comma-separated PhoneTypeList and
        /// which have CustomerPhoneRel_Sms set. The text is rebuilt from Sms_Text for each
        /// registration. It returns fixed success text, or the exception message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "", string Registration_Canceled = "0", string Registration_Suspended = "0", string Customer_Active = "0", string Registration_TopScore = "", string CustomerTagRel_Tag_Ref = "0", string CustomerBranchRel_MarketingType_Ref = "0", string Registration_FromWeb = "0", string Registration_Status = "0", string Registration_User_Ref = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // Starts empty so that a null or empty PhoneTypeList leaves no allowed phone types
                // and no SMS is sent.
                string[] array = new string[0];

                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"]))
                        CompanyID = long.Parse(decodedCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(decodedCookie["BranchID"]))
                        BranchID = long.Parse(decodedCookie["BranchID"]);
                }
                // Created before the filters are parsed, using the cookie's BranchID, which is 0
                // if the cookie is missing.
                Sms sms = new Sms(BranchID);
                if (!string.IsNullOrEmpty(PhoneTypeList))
                    array = PhoneTypeList.Split(',');

                long? DepartmentID = null;
                if (Class_Department_Ref != "0")
                    DepartmentID = long.Parse(Class_Department_Ref);

                string TermID = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                    TermID = Class_Term_Ref;

                long? CourseGroupID = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroupID = long.Parse(Course_CourseGroup_Ref);

                long? CourseID = null;
                if (Class_Course_Ref != "0")
                    CourseID = long.Parse(Class_Course_Ref);

                long? ClassID = null;
                if (Registration_Class_Ref != "0")
                    ClassID = long.Parse(Registration_Class_Ref);

                long? ClassTypeID = null;
                if (Class_ClassType_Ref != "0")
                    ClassTypeID = long.Parse(Class_ClassType_Ref);

                long? StudentID = null;
                if (Registration_Student_Ref != "0")
                    StudentID = long.Parse(Registration_Student_Ref);

                long? TeacherID = null;
                if (Class_Teacher_Ref != "0")
                    TeacherID = long.Parse(Class_Teacher_Ref);

                int? SexID = null;
                if (Class_Sex != "0" && Class_Sex != "")
                    SexID = int.Parse(Class_Sex);

                byte? CustomerSexID = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                    CustomerSexID = byte.Parse(Customer_Sex);

                bool? IsCanceled = null;
                if (Registration_Canceled != "0")
                    IsCanceled = Registration_Canceled == "true" ? true : false;

                bool? IsSuspended = null;
                if (Registration_Suspended != "0")
                    IsSuspended = Registration_Suspended == "true" ? true : false;

                bool? IsActive = null;
                if (Customer_Active != "0")
                    IsActive = Customer_Active == "true" ? true : false;

                bool? IsTopScore = null;
                if (Registration_TopScore != "")
                    IsTopScore = Registration_TopScore == "true" ? true : false;

                DateTime? RegDateFrom = null;
                if (Registration_RegDateFrom != "")
                    RegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? RegDateTo = null;
                if (Registration_RegDateTo != "")
                    RegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                long? TagID = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    TagID = long.Parse(CustomerTagRel_Tag_Ref);

                long? MarketingTypeID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    MarketingTypeID = long.Parse(CustomerBranchRel_MarketingType_Ref);


                bool? FromWeb = null;
                if (Registration_FromWeb != "0")
                    FromWeb = (Registration_FromWeb == "true") ? true : false;

                long? UserID = null;
                if (Registration_User_Ref != "0")
                    UserID = long.Parse(Registration_User_Ref);

                // Every matching registration, unpaged, with the same filter arguments the report
                // uses.
                List<Registration> registrationList = Registration.SelectAllRegistrationReport(1, int.MaxValue, CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, StudentID, TeacherID, SexID, RegDateFrom, RegDateTo, IsCanceled, IsSuspended, IsActive, IsTopScore, TagID, MarketingTypeID, FromWeb, byte.Parse(Registration_Status), CustomerSexID, UserID);

                foreach (var item in registrationList)
                {
                    // Built once per registration and reused for all of that student's phones,
                    // with the whole row passed to ReplaceFields.
                    string message = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, item);

                    // Phones are looked up by the registration's student, so a student with
                    // several matching registrations is texted once for each registration.
                    foreach (var phone in CustomerPhone.SelectAllCustomerPhone(item.Registration_Student_Ref))
                    {

                        // Both conditions are required: the phone type's string form must equal
                        // one of the split entries exactly, and the phone must have its Sms flag
                        // set.
                        if (array.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                            sms.SendSMS(phone.CustomerPhoneRel_Phone, message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Texts already sent before the exception stay sent; only the exception message is
                // reported back.
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Posts an internal message, using Message_Subject and a body rebuilt from Message_Body
        /// for each registration, from the logged-in user to every matching student that has a
        /// linked user id. Uploaded files are stored once and attached to every message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "", string Registration_Canceled = "0", string Registration_Suspended = "0", string Customer_Active = "0", string Registration_TopScore = "", string CustomerTagRel_Tag_Ref = "0", string CustomerBranchRel_MarketingType_Ref = "0", string Registration_FromWeb = "0", string Registration_Status = "0", string Registration_User_Ref = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                // The sender's id comes from the cookie. It is separate from UserID below, which
                // is a report filter on registrations.
                long UserID2 = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"]))
                        CompanyID = long.Parse(decodedCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(decodedCookie["BranchID"]))
                        BranchID = long.Parse(decodedCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(decodedCookie["UserID"]))
                        UserID2 = long.Parse(decodedCookie["UserID"]);

                }
                // The sender's Guid is looked up before anything else, so an unknown UserID2 fails
                // the request before any file is stored or message sent.
                Guid FromPerson = QuameTia.Pub_User.SelectPub_User(UserID2).User_UserID;

                string ErrorMessage = "";
                // Files in the request are stored once, up front. The resulting ids are shared by
                // every message sent in the loop below.
                long[] FileIDs = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref ErrorMessage);
                // A file error is only recorded; the request goes on and sends messages with
                // whatever file ids were returned.
                if (!string.IsNullOrEmpty(ErrorMessage))
                    TempData["Error"] = ErrorMessage;

                long? DepartmentID = null;
                if (Class_Department_Ref != "0")
                    DepartmentID = long.Parse(Class_Department_Ref);

                string TermID = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                    TermID = Class_Term_Ref;

                long? CourseGroupID = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroupID = long.Parse(Course_CourseGroup_Ref);

                long? CourseID = null;
                if (Class_Course_Ref != "0")
                    CourseID = long.Parse(Class_Course_Ref);

                long? ClassID = null;
                if (Registration_Class_Ref != "0")
                    ClassID = long.Parse(Registration_Class_Ref);

                long? ClassTypeID = null;
                if (Class_ClassType_Ref != "0")
                    ClassTypeID = long.Parse(Class_ClassType_Ref);

                long? StudentID = null;
                if (Registration_Student_Ref != "0")
                    StudentID = long.Parse(Registration_Student_Ref);

                long? TeacherID = null;
                if (Class_Teacher_Ref != "0")
                    TeacherID = long.Parse(Class_Teacher_Ref);

                int? SexID = null;
                if (Class_Sex != "0" && Class_Sex != "")
                    SexID = int.Parse(Class_Sex);

                byte? CustomerSexID = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                    CustomerSexID = byte.Parse(Customer_Sex);

                bool? IsCanceled = null;
                if (Registration_Canceled != "0")
                    IsCanceled = Registration_Canceled == "true" ? true : false;

                bool? IsSuspended = null;
                if (Registration_Suspended != "0")
                    IsSuspended = Registration_Suspended == "true" ? true : false;

                bool? IsActive = null;
                if (Customer_Active != "0")
                    IsActive = Customer_Active == "true" ? true : false;

                bool? IsTopScore = null;
                if (Registration_TopScore != "")
                    IsTopScore = Registration_TopScore == "true" ? true : false;

                DateTime? RegDateFrom = null;
                if (Registration_RegDateFrom != "")
                    RegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? RegDateTo = null;
                if (Registration_RegDateTo != "")
                    RegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                long? TagID = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    TagID = long.Parse(CustomerTagRel_Tag_Ref);

                long? MarketingTypeID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    MarketingTypeID = long.Parse(CustomerBranchRel_MarketingType_Ref);


                bool? FromWeb = null;
                if (Registration_FromWeb != "0")
                    FromWeb = (Registration_FromWeb == "true") ? true : false;

                long? UserID = null;
                // This filter restricts results to registrations linked to the chosen user; it has
                // no effect on who sends the message.
                if (Registration_User_Ref != "0")
                    UserID = long.Parse(Registration_User_Ref);


                // Every matching registration, unpaged; a student with several matches receives
                // the message once for each match.
                List<Registration> registrationList = Registration.SelectAllRegistrationReport(1, int.MaxValue, CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, StudentID, TeacherID, SexID, RegDateFrom, RegDateTo, IsCanceled, IsSuspended, IsActive, IsTopScore, TagID, MarketingTypeID, FromWeb, byte.Parse(Registration_Status), CustomerSexID, UserID);
                foreach (var item in registrationList)
                {
                    // Registrations whose student has no linked user id, whether null or
                    // Guid.Empty, are skipped rather than failing the request.
                    if (item.Student_UserID != null && item.Student_UserID != Guid.Empty)
                    {
                        string message = Sms_Field.ReplaceFields(smsTypeId, Message_Body, item);
                        // The same FileIDs array goes with every message, so all recipients share
                        // the one stored set of attachments.
                        Messages.SendMessage(message, CompanyID, BranchID, Message_Subject, FromPerson, item.Student_UserID.Value, FileIDs);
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
        /// Exports every matching registration as a spreadsheet download. It fetches a DataTable,
        /// adds two derived text columns, labels the chosen columns, and converts the table through
        /// DataTableToExcel. On failure it redirects back to Index with the original query string,
        /// so the page reopens with the same filters.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "", string Registration_Canceled = "0", string Registration_Suspended = "0", string Customer_Active = "0", string Registration_TopScore = "", string CustomerTagRel_Tag_Ref = "0", string CustomerBranchRel_MarketingType_Ref = "0", string Registration_FromWeb = "0", string Registration_Status = "0", string Registration_User_Ref = "0")
        {
            // If anything below throws, the report page shows the error and no file is sent.
            MemoryStream excelStream = new MemoryStream();
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"]))
                        CompanyID = long.Parse(decodedCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(decodedCookie["BranchID"]))
                        BranchID = long.Parse(decodedCookie["BranchID"]);
                }

                long? DepartmentID = null;
                if (Class_Department_Ref != "0")
                    DepartmentID = long.Parse(Class_Department_Ref);

                string TermID = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                    TermID = Class_Term_Ref;

                long? CourseGroupID = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroupID = long.Parse(Course_CourseGroup_Ref);

                long? CourseID = null;
                if (Class_Course_Ref != "0")
                    CourseID = long.Parse(Class_Course_Ref);

                long? ClassID = null;
                if (Registration_Class_Ref != "0")
                    ClassID = long.Parse(Registration_Class_Ref);

                long? ClassTypeID = null;
                if (Class_ClassType_Ref != "0")
                    ClassTypeID = long.Parse(Class_ClassType_Ref);

                long? StudentID = null;
                if (Registration_Student_Ref != "0")
                    StudentID = long.Parse(Registration_Student_Ref);

                long? TeacherID = null;
                if (Class_Teacher_Ref != "0")
                    TeacherID = long.Parse(Class_Teacher_Ref);

                int? SexID = null;
                if (Class_Sex != "0" && Class_Sex != "")
                    SexID = int.Parse(Class_Sex);

                byte? CustomerSexID = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                    CustomerSexID = byte.Parse(Customer_Sex);

                bool? IsCanceled = null;
                if (Registration_Canceled != "0")
                    IsCanceled = Registration_Canceled == "true" ? true : false;

                bool? IsSuspended = null;
                if (Registration_Suspended != "0")
                    IsSuspended = Registration_Suspended == "true" ? true : false;

                bool? IsActive = null;
                if (Customer_Active != "0")
                    IsActive = Customer_Active == "true" ? true : false;

                bool? IsTopScore = null;
                if (Registration_TopScore != "")
                    IsTopScore = Registration_TopScore == "true" ? true : false;

                DateTime? RegDateFrom = null;
                if (Registration_RegDateFrom != "")
                    RegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? RegDateTo = null;
                if (Registration_RegDateTo != "")
                    RegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                long? TagID = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    TagID = long.Parse(CustomerTagRel_Tag_Ref);

                long? MarketingTypeID = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    MarketingTypeID = long.Parse(CustomerBranchRel_MarketingType_Ref);


                bool? FromWeb = null;
                if (Registration_FromWeb != "0")
                    FromWeb = (Registration_FromWeb == "true") ? true : false;

                long? UserID = null;
                if (Registration_User_Ref != "0")
                    UserID = long.Parse(Registration_User_Ref);


                // The DataTable variant of the report query, called with the same filters as the
                // list queries in Data and the other actions.
                System.Data.DataTable dt = Registration.SelectAllRegistrationReportDT(1, int.MaxValue, CompanyID, BranchID, DepartmentID, TermID, CourseGroupID, CourseID, ClassID, ClassTypeID, StudentID, TeacherID, SexID, RegDateFrom, RegDateTo, IsCanceled, IsSuspended, IsActive, IsTopScore, TagID, MarketingTypeID, FromWeb, byte.Parse(Registration_Status), CustomerSexID, UserID);
                dt.TableName = "Registration";
                // Two extra string columns for values derived below; both start as DBNull in every
                // row.
                dt.Columns.Add("RegDate", System.Type.GetType("System.String"));
                dt.Columns.Add("User_Name", System.Type.GetType("System.String"));
                // The rows are enumerated as object, hence the DataRow cast on every access.
                foreach (var row in dt.Rows)
                {
                    // RegDate gets the registration date as Persian-calendar text from
                    // GlobalFunctions.PersianDate, and stays DBNull when the date is null.
                    if (((System.Data.DataRow)row)["Registration_RegDate"] != DBNull.Value)
                        ((System.Data.DataRow)row)["RegDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(((System.Data.DataRow)row)["Registration_RegDate"]));
                    // User_Name is filled only when both name parts are present. First name A and
                    // last name B give "A B"; if either part is DBNull, the column stays DBNull.
                    if (((System.Data.DataRow)row)["User_FName"] != DBNull.Value && ((System.Data.DataRow)row)["User_LName"] != DBNull.Value)
                        ((System.Data.DataRow)row)["User_Name"] = ((System.Data.DataRow)row)["User_FName"].ToString() + " " + ((System.Data.DataRow)row)["User_LName"].ToString();
                }


                // Pairs source column names with the labels passed to DataTableToExcel.Convert.
                // RegDate and User_Name refer to the columns added above, so those must exist in
                // the table before this call.
                System.Collections.Specialized.NameValueCollection ColumnNamesList = new System.Collections.Specialized.NameValueCollection();
                ColumnNamesList.Add("Student_FName", "نام");
                ColumnNamesList.Add("Student_LName", "نام خانوادگی");
                ColumnNamesList.Add("Student_NCode", "کد ملی");
                ColumnNamesList.Add("Registration_Class_Ref", "کد کلاس");
                ColumnNamesList.Add("Term_Name", "ترم");
                ColumnNamesList.Add("Course_Name", "دوره");
                ColumnNamesList.Add("Class_Property", "شناسه");
                ColumnNamesList.Add("Class_Title", "عنوان");
                ColumnNamesList.Add("Class_SessionCount", "تعداد جلسات کلاس");
                ColumnNamesList.Add("Registration_Salary", "شهریه ثبت نام");
                ColumnNamesList.Add("Registration_SessionSalary", "شهریه جلسات");
                ColumnNamesList.Add("Registration_SessionCount", "تعداد جلسه");
                ColumnNamesList.Add("RegDate", "تاریخ ثبت نام");
                ColumnNamesList.Add("Student_Phone", "تلفن");
                ColumnNamesList.Add("Student_Mobile", "موبایل");
                ColumnNamesList.Add("Student_FatherPhone", "تلفن پدر");
                ColumnNamesList.Add("Student_MotherMobile", "تلفن مادر");
                ColumnNamesList.Add("User_Name", "کاربر");


                // Replaces the stream created at the top of the method with the one returned by
                // the conversion.
                excelStream = DataTableToExcel.Convert(dt, ColumnNamesList);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Request.Url.Query includes the leading "?", so appending it to the Index URL
                // carries the original filter parameters back to the page.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Sent as an attachment named Registration.xlsx, using the stream produced above.
            return File(excelStream, "application/ms-excel", "Registration.xlsx");
        }
    }
}
