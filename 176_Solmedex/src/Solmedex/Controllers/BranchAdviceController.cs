/*
 * Runs the branch side of the consultation workflow for contact records. It lists and filters
 * contacts, books or cancels a consultation, records an assessment with course enrollment, logs
 * follow-ups, fills a pre-consultation poll, and sends SMS or internal messages to chosen
 * contacts. Every action decrypts the same authentication cookie to get the company, branch and
 * user IDs, and those IDs scope the lookups and the branch ownership checks. Booking, cancelling
 * and follow-up edits keep the contact's advice date and time in step with its follow-up history.
 * Failures are caught per action: page and redirect actions put the message in TempData["Error"],
 * while text actions return it as the response body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Stimulsoft.Report;
using System.Web.UI;
using System.Text;
using System.Web.Security;
using System.Web.Configuration;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;

namespace Solmedex.Controllers
{
    /// <summary>
    /// All actions require the Branch role and the controller holds no instance state, so each
    /// request rebuilds its company, branch and user IDs from the cookie.
    /// </summary>
    public class BranchAdviceController : Controller
    {
        /// <summary>
        /// Loads every lookup list the main advice page needs; nothing here filters contacts, since
        /// the grid is fetched separately through Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            BranchContactModel Model = new BranchContactModel();
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // When the cookie is missing the IDs stay 0, so the lookups run with company
                    // and branch 0; a non-numeric value makes long.Parse throw, which the catch
                    // turns into an error message.
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"])) { CompanyID = long.Parse(AuthenticationCookie["CompanyID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                }

                // index is passed by ref to both customer queries, so after the second call it
                // holds whatever that call wrote; the value is not read here.
                int index = 0;

                // Page 1 with int.MaxValue as page size fetches all matching rows in one page; the
                // two calls differ only in the last argument, which separates the supervisor list
                // from the visitor list.
                Model.SupervisorList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref index, CompanyID, BranchID, "", true, "2", 5);
                Model.VisitorList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref index, CompanyID, BranchID, "", true, "2", 4);

                Model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                Model.ContactStatusList = Adv_ContactStatus.SelectAllAdv_ContactStatus(CompanyID, BranchID, false);
                Model.CountryList = Pub_Country.SelectAllPub_Country();
                Model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);

                //تعیین فیلدهای ضروری فرم ثبت مشاوران
                Model.RequiredFieldList = Pub_RequiredField.SelectAllPub_RequiredField(CompanyID, 3);

                // Field group 30 is the same group that Sms and Message pass to
                // Sms_Field.ReplaceFields, so the placeholders offered on the page match the ones
                // substituted when sending.
                Model.FieldList = Sms_Field.SelectAllSms_Field(30);
                Model.UserList = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "");
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            // The view is returned even after an exception, so it must cope with a model whose
            // lists were only partly filled.
            return View("~/Views/Branch/Advice/Index.cshtml", Model);
        }

        /// <summary>
        /// Cancels a booked consultation: it clears the booking fields on the contact and then logs
        /// a follow-up with the branch's status of type 8.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long UserID = 0, BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["UserID"])) { UserID = long.Parse(AuthenticationCookie["UserID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"])) { CompanyID = long.Parse(AuthenticationCookie["CompanyID"]); }
                }

                Adv_Contact Data = Adv_Contact.SelectAdv_Contact(ID);
                // Ownership check: the contact must belong to the caller's branch, otherwise the
                // exception message goes to TempData and nothing is changed.
                if (Data.Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");
                // "00:00" is the same value Register uses as its default time, so a cancelled
                // contact looks like one that was never given a time.
                Data.Contact_AdviceTime = "00:00";
                Data.Contact_AdviceDate = null;
                Data.Contact_Course_Ref = null;
                Data.Contact_Supervisor_Ref = null;
                // The contact is saved before the status lookup, so if no type-8 status exists and
                // First throws, the booking is already cleared but no follow-up is recorded.
                Adv_Contact.UpdateAdv_Contact(Data);

                // First throws InvalidOperationException when the company and branch have no
                // status of type 8; the catch reports it.
                long StatusID = Adv_ContactStatus.SelectAllAdv_ContactStatus(CompanyID, BranchID).Where(x => x.ContactStatus_Type == 8).First().ContactStatus_ID;

                Adv_Follow FollowData = new Adv_Follow();
                FollowData.Follow_Contact_Ref = Data.Contact_ID;
                FollowData.Follow_ContactStatus_Ref = StatusID;
                FollowData.Follow_Description = "لغو مشاوره";
                FollowData.Follow_Date = DateTime.Now;
                FollowData.Follow_User_Ref = UserID;
                Adv_Follow.InsertAdv_Follow(ref FollowData);

            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            // Redirect lies outside the try; MVC's Redirect rejects an empty URL, so callers must
            // always supply returnUrl.
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Returns one page of the branch's contacts for the grid partial. Every filter arrives as
        /// a string, and the raw values are echoed into ViewBag so the view can rebuild its filter
        /// form and paging links.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string PageIndex = "1", string PageSize = "10", string Keyword = "", string ContactType = "",
             string SupervisorID = "0", string MarketingTypeID = "0", string DepartmentID = "0", string UserID = "0", string StatusID = "0",
             string FromDate = "", string ToDate = "", string IsAssessed = "", string IsStudent = "", string IsRegistered = "")
        {
            // The ViewBag paging values start at 0 so the partial still renders sensibly if the
            // try block fails before they are set.
            BranchContactDataModel Model = new BranchContactDataModel();
            ViewBag.ContactID = 0;
            ViewBag.Keyword = Keyword;
            ViewBag.ContactType = ContactType;
            ViewBag.SupervisorID = SupervisorID;
            ViewBag.MarketingTypeID = MarketingTypeID;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.UserID = UserID;
            ViewBag.StatusID = StatusID;
            ViewBag.FromDate = FromDate;
            ViewBag.ToDate = ToDate;
            ViewBag.IsAssessed = IsAssessed;
            ViewBag.IsStudent = IsStudent;
            ViewBag.IsRegistered = IsRegistered;
            ViewBag.PageSize = PageSize;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.Count = 0;
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"])) { CompanyID = long.Parse(AuthenticationCookie["CompanyID"]); }
                }
                int index = 0;
                Model.ContactStatusList = Adv_ContactStatus.SelectAllAdv_ContactStatus(CompanyID, BranchID, false);
                Model.StaffList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref index, CompanyID, BranchID, "", true, "2", 5);
                Model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                Model.DepartmentList = Pub_Department.SelectUser_Departments(CompanyID, BranchID, User.Identity.Name);
                Model.CourseList = Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, null, null, false, true);
                Model.UserList = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "");
                int nPageSize = int.Parse(PageSize);
                // Digits are normalized to ASCII and Arabic letters to Persian, the same
                // normalization AssessmentRegister and FollowRegister apply to the text they save.
                string SearchKey = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                long? nSupervisorID = null, nMarketingTypeID = null, nDepartmentID = null, nUserID = null, nStatusID = null;
                byte? nContactType = null;
                DateTime? nFromDate = null, nToDate = null;
                bool? nIsAssessed = null, nIsStudent = null, nIsRegistered = null;
                // ID filters use "0" to mean no filter and become null. Contact type, dates and
                // flags use "" instead.
                if (SupervisorID != "0") { nSupervisorID = long.Parse(SupervisorID); }
                if (MarketingTypeID != "0") { nMarketingTypeID = long.Parse(MarketingTypeID); }
                if (DepartmentID != "0") { nDepartmentID = long.Parse(DepartmentID); }
                if (UserID != "0") { nUserID = long.Parse(UserID); }
                if (StatusID != "0") { nStatusID = long.Parse(StatusID); }
                if (ContactType != "") { nContactType = byte.Parse(ContactType); }
                if (FromDate != "") { nFromDate = GlobalFunctions.ConvertPersianDate(FromDate); }
                if (ToDate != "") { nToDate = GlobalFunctions.ConvertPersianDate(ToDate); }
                // Any non-empty flag other than exactly "true" becomes false; for example "True"
                // or "yes" filters for false.
                if (IsAssessed != "") { nIsAssessed = IsAssessed == "true"; }
                if (IsStudent != "") { nIsStudent = IsStudent == "true"; }
                if (IsRegistered != "") { nIsRegistered = IsRegistered == "true"; }
                int nPageIndex = int.Parse(PageIndex);
                // The count query takes the same filter arguments as the page query below, so the
                // page count matches the rows actually returned.
                int nCount = Adv_Contact.SelectAllAdv_ContactCount(BranchID, SearchKey, nContactType, nSupervisorID, null, nMarketingTypeID, nDepartmentID, nUserID, null, null, nStatusID, true, nFromDate, nToDate, nIsAssessed, nIsStudent, nIsRegistered);
                int nPageCount = GlobalFunctions.GetPageCount(nCount, nPageSize);
                // The upper clamp runs before the lower one. If PageIndex is 7 with 3 pages, page
                // 3 is shown. If nothing matches, the page count is 0, so the index drops to 0 and
                // the second check lifts it back to 1.
                if (nPageIndex > nPageCount) { nPageIndex = nPageCount; }
                if (nPageIndex <= 0) { nPageIndex = 1; }
                Model.ContactList = Adv_Contact.SelectAllAdv_Contact(nPageIndex, nPageSize, BranchID, SearchKey, nContactType, nSupervisorID, null, nMarketingTypeID, nDepartmentID, nUserID, null, null, nStatusID, true, nFromDate, nToDate, nIsAssessed, nIsStudent, nIsRegistered);
                ViewBag.PageCount = nPageCount;
                ViewBag.PageIndex = nPageIndex;
                ViewBag.Count = nCount;
                // The assignment also stores the first contact's ID in ViewBag.DocumentID; with an
                // empty page only ContactID is set, to 0.
                ViewBag.ContactID = (Model.ContactList.Count > 0 ? (ViewBag.DocumentID = Model.ContactList.First().Contact_ID) : 0);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Advice/Data.cshtml", Model);
        }

        /// <summary>
        /// Books or reschedules a consultation by setting the advice date, time and supervisor on
        /// an owned contact. It then logs a follow-up with the status of type 5, unless the contact
        /// already has a type-5 status.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Contact_ID = "0", string Contact_AdviceDate = "", string Contact_AdviceTime = "00:00",
            string Contact_Supervisor_Ref = "0", string returnUrl = "")
        {
            try
            {
                long UserID = 0, BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["UserID"])) { UserID = long.Parse(AuthenticationCookie["UserID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"])) { CompanyID = long.Parse(AuthenticationCookie["CompanyID"]); }
                }

                Adv_Contact Data = Adv_Contact.SelectAdv_Contact(long.Parse(Contact_ID));
                if (Data.Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");
                Data.Contact_AdviceTime = Contact_AdviceTime;
                // An empty date clears the advice date; otherwise it is parsed as a Persian date.
                // A supervisor value of "0" clears the supervisor.
                if (Contact_AdviceDate == "")
                    Data.Contact_AdviceDate = null;
                else
                    Data.Contact_AdviceDate = GlobalFunctions.ConvertPersianDate(Contact_AdviceDate);
                if (Contact_Supervisor_Ref == "0")
                    Data.Contact_Supervisor_Ref = null;
                else
                    Data.Contact_Supervisor_Ref = long.Parse(Contact_Supervisor_Ref);
                Adv_Contact.UpdateAdv_Contact(Data);

                // Skipping the follow-up when the status type is already 5 means rescheduling an
                // existing booking adds no second booking entry.
                if (Data.ContactStatus_Type != 5)
                {
                    long StatusID = Adv_ContactStatus.SelectAllAdv_ContactStatus(CompanyID, BranchID).Where(x => x.ContactStatus_Type == 5).First().ContactStatus_ID;

                    Adv_Follow FollowData = new Adv_Follow();
                    FollowData.Follow_Contact_Ref = Data.Contact_ID;
                    FollowData.Follow_ContactStatus_Ref = StatusID;
                    // The description records the raw date and time strings exactly as the form
                    // posted them.
                    FollowData.Follow_Description = "تاریخ: " + Contact_AdviceDate + " ساعت: " + Contact_AdviceTime;
                    FollowData.Follow_Date = DateTime.Now;
                    FollowData.Follow_User_Ref = UserID;
                    Adv_Follow.InsertAdv_Follow(ref FollowData);
                }

                TempData["Message"] = "مشاوره ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Saves the assessment fields, namely department, course and a normalized description, on
        /// an owned contact. It then syncs the linked customer's course enrollment and sends the
        /// assessment SMS.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult AssessmentRegister(string Contact_ID = "0",
            string Contact_Department_Ref = "0", string Contact_Course_Ref = "0", string Contact_AdviceDescription = "",
            string returnUrl = "")
        {
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"])) { CompanyID = long.Parse(AuthenticationCookie["CompanyID"]); }
                }

                Adv_Contact Data = Adv_Contact.SelectAdv_Contact(long.Parse(Contact_ID));
                if (Data.Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");
                // "0" clears a reference. Because both clear to null, the enrollment block below
                // runs only when both a department and a course were chosen.
                if (Contact_Department_Ref == "0")
                    Data.Contact_Department_Ref = null;
                else
                    Data.Contact_Department_Ref = long.Parse(Contact_Department_Ref);
                if (Contact_Course_Ref == "0")
                    Data.Contact_Course_Ref = null;
                else
                    Data.Contact_Course_Ref = long.Parse(Contact_Course_Ref);
                Data.Contact_AdviceDescription = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_AdviceDescription));
                Adv_Contact.UpdateAdv_Contact(Data);

                // Enrollment needs a customer linked to the contact; contacts without a customer
                // just get the contact fields saved.
                if (Data.Contact_Customer_Ref != null && Contact_Course_Ref != "0" && Contact_Department_Ref != "0")
                {
                    // Existing enrollments are looked up per customer and department: none leads
                    // to an insert, otherwise only the first match is updated to the chosen
                    // course.
                    var list = CourseStudent.SelectAllCourseStudent(CompanyID, BranchID, Data.Contact_Customer_Ref.Value, long.Parse(Contact_Department_Ref));

                    if (list.Count == 0)
                    {
                        CourseStudent Model = new CourseStudent();
                        Model.CourseStudentRel_Course_Ref = long.Parse(Contact_Course_Ref);
                        Model.CourseStudentRel_Department_Ref = long.Parse(Contact_Department_Ref);
                        Model.CourseStudentRel_Customer_Ref = Data.Contact_Customer_Ref.Value;
                        CourseStudent.InsertEdu_CourseStudentRel(ref Model);
                    }
                    else
                    {
                        var Model = list.First();
                        Model.CourseStudentRel_Course_Ref = long.Parse(Contact_Course_Ref);
                        Model.CourseStudentRel_Department_Ref = long.Parse(Contact_Department_Ref);
                        CourseStudent.UpdateEdu_CourseStudentRel(Model);
                    }
                }
                // The SMS goes out on every successful save, whether or not an enrollment was
                // created or changed.
                SendAssessmentSms(Data, BranchID);
                TempData["Message"] = "ارزیابی ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes a follow-up after confirming that the contact it belongs to is in the caller's
        /// branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult FollowDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                }
                // The follow-up is loaded only to find its contact, so the ownership check runs
                // before anything is deleted.
                Adv_Contact FollowContact = Adv_Contact.SelectAdv_Contact(Convert.ToInt64(Adv_Follow.SelectAdv_Follow(ID).Follow_Contact_Ref));
                if (FollowContact.Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");
                Adv_Follow.DeleteAdv_Follow(ID);
                TempData["Message"] = "پیگیری حذف شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Loads all follow-ups of one contact for the follow-up partial; on failure the view gets
        /// an empty list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult FollowData(long ID = 0)
        {
            List<Adv_Follow> ListAdv_Follow = new List<Adv_Follow>();
            // ContactID is set before the try so the view can still link back to the contact after
            // an error.
            ViewBag.ContactID = ID;
            try
            {
                ListAdv_Follow = Adv_Follow.SelectAllAdv_Follow(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Advice/Follow.cshtml", ListAdv_Follow);
        }

        /// <summary>
        /// Creates a follow-up when Follow_ID is "0" and otherwise updates the existing one. It
        /// then copies the date and time into the contact's advice fields for a type-5 status or
        /// for status ID 323.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult FollowRegister(string Follow_ID = "0",
            string Follow_Contact_Ref = "0", string Follow_ContactStatus_Ref = "0", string Follow_Description = "", string Follow_Date = "", string Follow_Time = "",
            string returnUrl = "")
        {
            try
            {
                long UserID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["UserID"])) { UserID = long.Parse(AuthenticationCookie["UserID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                }

                Adv_Follow Data = new Adv_Follow();
                if (Follow_ID != "0")
                    Data = Adv_Follow.SelectAdv_Follow(long.Parse(Follow_ID));
                // Both sides must belong to the branch: the contact the existing follow-up points
                // to and the contact it is being saved under. Both lookups hit the database
                // separately.
                if ((Follow_ID != "0" && Adv_Contact.SelectAdv_Contact(Data.Follow_Contact_Ref).Contact_Branch_Ref != BranchID)
                    || Adv_Contact.SelectAdv_Contact(long.Parse(Follow_Contact_Ref)).Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");
                Data.Follow_Contact_Ref = long.Parse(Follow_Contact_Ref);
                Data.Follow_ContactStatus_Ref = long.Parse(Follow_ContactStatus_Ref);
                Data.Follow_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Follow_Description));
                // Follow_Time must be in "HH:mm" form. "14:05" gives hour 14 from characters 0–1
                // and minute 5 from characters 3–4. A shorter or non-numeric value throws and the
                // catch reports it.
                Data.Follow_Date = GlobalFunctions.ConvertPersianDateTime(Follow_Date, int.Parse(Follow_Time.Substring(0, 2)), int.Parse(Follow_Time.Substring(3, 2)), 0, 0);
                // The user is always overwritten with the current user, even when someone else's
                // follow-up is edited.
                Data.Follow_User_Ref = UserID;
                if (Follow_ID != "0")
                    Adv_Follow.UpdateAdv_Follow(Data);
                else
                    Adv_Follow.InsertAdv_Follow(ref Data);

                //بروزرسانی تاریخ و و زمان مشاوره در جدول تماس
                var ContactStatus = Adv_ContactStatus.SelectAdv_ContactStatus(long.Parse(Follow_ContactStatus_Ref));
                if (ContactStatus.ContactStatus_Type == 5)
                {
                    var Contact = Adv_Contact.SelectAdv_Contact(long.Parse(Follow_Contact_Ref));
                    // The contact's advice fields change only when the contact's Follow_ID matches
                    // the follow-up just saved.
                    if (Contact.Follow_ID == Data.Follow_ID)
                    {
                        Contact.Contact_AdviceDate = GlobalFunctions.ConvertPersianDate(Follow_Date);
                        Contact.Contact_AdviceTime = Follow_Time;
                        Adv_Contact.UpdateAdv_Contact(Contact);
                    }
                }
                else if (ContactStatus.ContactStatus_ID == 323)
                {
                    var Contact = Adv_Contact.SelectAdv_Contact(long.Parse(Follow_Contact_Ref));
                    Contact.Contact_AdviceDate = GlobalFunctions.ConvertPersianDate(Follow_Date);
                    Contact.Contact_AdviceTime = Follow_Time;
                    Adv_Contact.UpdateAdv_Contact(Contact);
                }

                TempData["Message"] = "پیگیری ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Shows the contact whose ID an earlier request left in TempData["Contact_ID"], then
        /// clears that entry so a later call does not reuse it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Result()
        {
            Adv_Contact Data = new Adv_Contact();
            try
            {
                // Convert.ToInt64 of a missing (null) TempData value gives 0, so with nothing
                // stored the contact with ID 0 is requested.
                Data = Adv_Contact.SelectAdv_Contact(Convert.ToInt64(TempData["Contact_ID"]));
                TempData["Contact_ID"] = null;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Advice/Result.cshtml", Data);
        }

        /// <summary>
        /// Builds the poll partial for a contact. If the contact already has a saved answer, that
        /// poll is shown with the answers. Otherwise the latest active poll for the company and
        /// branch is shown blank.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Poll(long ID = 0)
        {
            BranchAdvicePollModel Model = new BranchAdvicePollModel();
            ViewBag.ContactID = ID;
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"])) { CompanyID = long.Parse(AuthenticationCookie["CompanyID"]); }
                }

                Adv_Contact Data = Adv_Contact.SelectAdv_Contact(ID);
                // The saved answer loads only when the contact references one; a PollAnswer_ID of
                // 0 below is treated as no saved answer.
                if (Data.Contact_PollAnswer_Ref != null)
                {
                    Model.PollAnswerData = Por_PollAnswer.SelectPor_PollAnswer(Data.Contact_PollAnswer_Ref.Value);
                }
                if (Model.PollAnswerData.PollAnswer_ID == 0)
                {
                    // A Poll_ID of 0 from this lookup means no poll is defined, so only the error
                    // message is set and the question lists stay unloaded.
                    Model.PollData = Por_Poll.SelectPor_PollLast(CompanyID, BranchID, null, true, true);
                    if (Model.PollData.Poll_ID != 0)
                    {
                        Model.PollQuestionList = Por_PollQuestion.SelectAllPor_PollQuestion(Model.PollData.Poll_ID, true);
                        Model.PollQuestionOptionList = Por_PollQuestionOption.SelectAllPor_PollQuestionOption(null, Model.PollData.Poll_ID, null, null, null, true);
                    }
                    else
                    {
                        TempData["Error"] = "نظرسنجی تعریف نشده است";
                    }
                }
                else
                {
                    // For a saved answer, the poll comes from the answer's own poll reference
                    // rather than the latest poll, so old answers keep showing against the poll
                    // they were given for.
                    Model.PollData = Por_Poll.SelectPor_Poll(Model.PollAnswerData.PollAnswer_Poll_Ref);
                    Model.PollAnswerQuestionList = Por_PollAnswerQuestion.SelectAllPor_PollAnswerQuestion(Model.PollAnswerData.PollAnswer_ID, "");
                    Model.PollQuestionList = Por_PollQuestion.SelectAllPor_PollQuestion(Model.PollData.Poll_ID, true);
                    Model.PollQuestionOptionList = Por_PollQuestionOption.SelectAllPor_PollQuestionOption(null, Model.PollData.Poll_ID, null, null, null, true);
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Advice/Poll.cshtml", Model);
        }

        /// <summary>
        /// Saves a poll answer for an owned contact from a JSON array of answered questions and
        /// links the answer to the contact. It returns plain text because the caller reads the
        /// response body.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult PollRegister(string Poll_ID = "0", string PollAnswer_ID = "0", string Contact_ID = "0",
            string PollAnswerQuestionList = "[]")
        {
            string Result = "";
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                }
                Adv_Contact Cnt = Adv_Contact.SelectAdv_Contact(long.Parse(Contact_ID));
                if (Cnt.Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");

                Por_PollAnswer PollAnswer = Por_PollAnswer.SelectPor_PollAnswer(long.Parse(PollAnswer_ID));
                // An ID of 0 from the lookup means no answer exists yet, so a new one is inserted
                // for the contact's customer and branch. Its resulting PollAnswer_ID is then used
                // to link the question rows.
                if (PollAnswer.PollAnswer_ID == 0)
                {
                    PollAnswer.PollAnswer_Customer_Ref = Cnt.Contact_Customer_Ref;
                    PollAnswer.PollAnswer_Date = DateTime.Now;
                    PollAnswer.PollAnswer_Poll_Ref = long.Parse(Poll_ID);
                    PollAnswer.PollAnswer_Branch_Ref = Cnt.Contact_Branch_Ref;
                    Por_PollAnswer.InsertPor_PollAnswer(ref PollAnswer);
                }
                else
                {
                    // Editing replaces answers: every question row of the existing answer is
                    // deleted before the posted rows are inserted.
                    Por_PollAnswerQuestion.DeletePor_PollAnswerQuestion(null, long.Parse(PollAnswer_ID));
                }
                var memoryStream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(PollAnswerQuestionList));
                var dataContractSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<Por_PollAnswerQuestion>));
                // DataContractJsonSerializer reads the posted array as UTF-8 bytes; the default
                // "[]" yields an empty list, so no question rows are written.
                var Items = dataContractSerializer.ReadObject(memoryStream) as List<Por_PollAnswerQuestion>;
                foreach (var Item in Items)
                {
                    Por_PollAnswerQuestion Cpymdl = Item;
                    // The answer reference is always overwritten, so whatever the client sent in
                    // that field is ignored.
                    Cpymdl.PollAnswerQuestion_PollAnswer_Ref = PollAnswer.PollAnswer_ID;
                    Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref Cpymdl);
                }
                // The contact is linked last; on a failure before this, the contact stays
                // unlinked, though an inserted answer or deleted rows remain.
                Cnt.Contact_PollAnswer_Ref = PollAnswer.PollAnswer_ID;
                Adv_Contact.UpdateAdv_Contact(Cnt);

                Result = "پیش مشاوره ثبت شد";
            }
            catch (Exception ex) { Result = ex.Message; }
            return Content(Result);
        }
        /// <summary>
        /// Sends the first active template of group 33 for the branch to the contact's mobile,
        /// filling its placeholders from the contact. Without a template or a mobile number nothing
        /// is sent.
        /// </summary>
        private void SendAssessmentSms(Adv_Contact contact, long branchId)
        {
            List<SmsTemplate> Models = SmsTemplate.SelectAllSmsTemplate(33, branchId, true, null);
            if (Models.Count > 0)
            {
                SmsTemplate Model = Models.First();

                var Sms = new Sms(branchId);

                if (!string.IsNullOrEmpty(contact.Contact_Mobile))
                {
                    var SMSText = Sms_Field.ReplaceFields(33, Model.Template_Text, contact);
                    Sms.SendSMS(contact.Contact_Mobile, SMSText);
                }
            }
        }

        /// <summary>
        /// Sends one SMS text to each contact ID in a comma-separated list, with field group 30
        /// placeholders filled per contact.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string Sms_Text = "", string ContactList = "")
        {
            try
            {
                string[] ConatactIDs = new string[0];
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                }
                var Sms = new Sms(BranchID);
                // An empty list sends nothing and still reports success. Contacts without a mobile
                // number are skipped silently.
                if (!string.IsNullOrEmpty(ContactList)) ConatactIDs = ContactList.Split(',');
                foreach (string ContactID in ConatactIDs)
                {
                    // A bad ID stops the loop: messages already sent stay sent, and the exception
                    // text becomes the response.
                    var Contact = Adv_Contact.SelectAdv_Contact(long.Parse(ContactID));
                    if (!string.IsNullOrEmpty(Contact.Contact_Mobile))
                    {
                        var SMSText = Sms_Field.ReplaceFields(30, Sms_Text, Contact);
                        Sms.SendSMS(Contact.Contact_Mobile, SMSText);
                    }
                }
            }
            catch (Exception ex) { return Content(ex.Message); }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends an internal message with optional uploaded attachments to each listed contact that
        /// has a linked user account.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string Message_Body = "", string Message_Subject = "", string ContactList = "")
        {
            try
            {
                long CompanyID = 0, BranchID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"])) { CompanyID = long.Parse(AuthenticationCookie["CompanyID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"])) { BranchID = long.Parse(AuthenticationCookie["BranchID"]); }
                    if (!string.IsNullOrEmpty(AuthenticationCookie["UserID"])) { UserID = long.Parse(AuthenticationCookie["UserID"]); }
                }
                // The sender is the current user's User_UserID, found through the numeric UserID
                // from the cookie.
                var SenderUserID = Pub_User.SelectPub_User(UserID).User_UserID;
                string Res = "";
                // Files are stored once, and the same file IDs are attached to every recipient's
                // message. An upload problem reported in Res is kept in TempData while sending
                // continues.
                long[] Files = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref Res);
                if (!string.IsNullOrEmpty(Res)) TempData["Error"] = Res;
                string[] ConatactIDs = new string[0];
                if (!string.IsNullOrEmpty(ContactList)) ConatactIDs = ContactList.Split(',');
                foreach (string ContactID in ConatactIDs)
                {
                    var Contact = Adv_Contact.SelectAdv_Contact(long.Parse(ContactID));
                    // Contacts whose Customer_UserID is Guid.Empty have no account to receive the
                    // message and are skipped.
                    if (Contact.Customer_UserID != Guid.Empty)
                    {
                        var MessageText = Sms_Field.ReplaceFields(30, Message_Body, Contact);
                        Messages.SendMessage(MessageText, CompanyID, BranchID, Message_Subject, SenderUserID, Contact.Customer_UserID, Files);
                    }
                }
            }
            catch (Exception ex) { return Content(ex.Message); }
            return Content("پیام فرستاده شد");
        }
    }
}
