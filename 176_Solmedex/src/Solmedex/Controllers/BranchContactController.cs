/*
 * Runs the branch side of contact handling. It lists and filters contacts, and it creates or edits
 * a contact together with its linked customer, customer-branch relation and phone rows. It also
 * records advice appointments and follow-ups, turns a contact into a registered customer, and
 * sends SMS or internal messages to a chosen set of contacts. Each action reads the branch,
 * company and user IDs from the encrypted "Solmedex" cookie. The contact-editing actions compare
 * the stored contact's branch with that cookie branch before writing. Failures are caught inside
 * each action and shown through TempData["Error"], and redirecting actions return through
 * RedirectToLocal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// MVC controller whose public actions all require the "Branch" role; private helpers handle
    /// redirects, the cookie branch lookup, relation creation and SMS templates.
    /// </summary>
    public class BranchContactController : Controller
    {
        /// <summary>
        /// Builds only the lookup lists the contact page needs (staff, marketing types, reports,
        /// countries, statuses, required fields, SMS fields, users); no contact rows are loaded
        /// here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            BranchContactModel model = new BranchContactModel();

            // These defaults are set before the try block so the view still receives values if any
            // lookup below throws.
            ViewBag.UserID = 0;
            ViewBag.CustomerGroupID = 0;
            try
            {
                #region Security

                // Receives a total row count by reference from SelectAllBranchCustomer; its value
                // is not read afterwards in this action.
                int count;
                // Both IDs stay 0 when the cookie or a key is missing, so the queries then run
                // with 0; a non-numeric cookie value makes long.Parse throw, which the catch below
                // turns into an error message.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The raw request cookie is decrypted first; its BranchID and CompanyID values
                    // can only be read by key from the result.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }

                #endregion

                count = 0;
                // Page 1 with int.MaxValue as page size returns every matching row in one page;
                // the final argument selects the group, with 5 filling SupervisorList here and 4
                // filling VisitorList on the next line.
                model.SupervisorList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref count, CompanyID, BranchID, "", true, "2", 5);
                model.VisitorList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref count, CompanyID, BranchID, "", true, "2", 4);
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID);

                model.CountryList = Pub_Country.SelectAllPub_Country();
                model.ContactStatusList = Adv_ContactStatus.SelectAllAdv_ContactStatus(CompanyID, BranchID, false);
                // The second argument, 3, chooses which required-field set is loaded for the
                // contact form.
                model.RequiredFieldList = Pub_RequiredField.SelectAllPub_RequiredField(CompanyID, 3);
                // Field set 31 is the same set that the Sms and Message actions pass to
                // Sms_Field.ReplaceFields, so the fields listed on the page match the placeholders
                // those actions replace.
                model.FieldList = Sms_Field.SelectAllSms_Field(31); // فرم تماس
                model.UserList = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "", null);
            }
            catch (Exception ex)
            {
                // On failure the view is still rendered, carrying whichever lists were filled
                // before the exception; the message travels in TempData.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Contact/Index.cshtml", model);
        }

        /// <summary>
        /// Only this action carries HttpPost and ValidateAntiForgeryToken. The contact is loaded
        /// first so its branch can be compared before anything is removed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // A contact from another branch throws here, so DeleteAdv_Contact is never reached
                // and the thrown text ("access is not allowed") becomes the error message. Without
                // a cookie, GetCookieBranchID returns 0 and is compared as is.
                if (Adv_Contact.SelectAdv_Contact(ID).Contact_Branch_Ref != GetCookieBranchID()) throw new Exception("دسترسی مجاز نیست.");
                Adv_Contact.DeleteAdv_Contact(ID);

                TempData["Message"] = "تماس حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Returns one page of contacts as a partial view. Every filter arrives as a string, and
        /// "0" for ID filters or "" for the others means "no filter".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string PageIndex = "1", string PageSize = "10", string Keyword = "",
            string ContactType = "", string VisitorID = "0", string MarketingTypeID = "0", string DepartmentID = "0", string UserID = "0",
            string StatusID = "0", string FromDate = "", string ToDate = "", string IsAssessed = "", string IsStudent = "", string IsRegistered = "")
        {
            BranchContactDataModel model = new BranchContactDataModel();

            // The filter values are echoed into ViewBag so the partial can rebuild its filter
            // controls. The paging values start at 0 so the view has numbers even when the try
            // block fails.
            ViewBag.ContactID = 0;
            ViewBag.Keyword = Keyword;
            ViewBag.ContactType = ContactType;
            ViewBag.VisitorID = VisitorID;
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
                #region Security

                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }

                #endregion

                int count = 0;
                model.ContactStatusList = Adv_ContactStatus.SelectAllAdv_ContactStatus(CompanyID, BranchID, false);
                // StaffList uses group 4, the same group Index uses for VisitorList;
                // SupervisorList below uses 5 as in Index.
                model.StaffList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref count, CompanyID, BranchID, "", true, "2", 4);
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                // The department list is narrowed to departments of the signed-in user, found by
                // User.Identity.Name.
                model.DepartmentList = Pub_Department.SelectUser_Departments(CompanyID, BranchID, User.Identity.Name);
                model.CourseGroupList = Edu_CourseGroup.SelectAllEdu_CourseGroup(CompanyID, BranchID, null, null, false);
                model.CourseList = Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, null, null, false, true);
                model.ClassTypeList = Edu_ClassType.SelectAllEdu_ClassType(CompanyID, BranchID, false);
                model.CountryList = Pub_Country.SelectAllPub_Country();
                model.SupervisorList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref count, CompanyID, BranchID, "", true, "2", 5);
                model.UserList = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "", null);

                // A non-numeric PageSize makes int.Parse throw; the catch then leaves the model
                // with only the lookups filled so far and no ContactList.
                int pageSize = int.Parse(PageSize);

                // The keyword goes through the same two GlobalFunctions normalizers that Register
                // applies to names and codes before saving, so the search text and the stored text
                // are normalized the same way.
                string Keyword2 = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                long? visitorRef = null;
                long? marketingTypeRef = null;
                long? departmentRef = null;
                long? userRef = null;
                long? statusRef = null;
                byte? contactType = null;
                DateTime? fromDate = null;
                DateTime? toDate = null;
                bool? isAssessed = null;
                bool? isStudent = null;
                bool? isRegistered = null;
                // The "0" sentinel becomes null (no filter); any other value must parse as a long
                // or the whole request falls into the catch.
                if (VisitorID != "0")
                    visitorRef = long.Parse(VisitorID);
                if (MarketingTypeID != "0")
                    marketingTypeRef = long.Parse(MarketingTypeID);
                if (DepartmentID != "0")
                    departmentRef = long.Parse(DepartmentID);
                if (UserID != "0")
                    userRef = long.Parse(UserID);
                if (StatusID != "0")
                    statusRef = long.Parse(StatusID);
                if (ContactType != "")
                    contactType = byte.Parse(ContactType);
                if (FromDate != "")
                    fromDate = GlobalFunctions.ConvertPersianDate(FromDate);
                if (ToDate != "")
                    toDate = GlobalFunctions.ConvertPersianDate(ToDate);
                // Tri-state flags: "" leaves null (ignore), "true" gives true, and any other text
                // such as "false" or "1" gives false.
                if (IsAssessed != "")
                    isAssessed = IsAssessed == "true";
                if (IsStudent != "")
                    isStudent = IsStudent == "true";
                if (IsRegistered != "")
                    isRegistered = IsRegistered == "true";

                // The count query takes exactly the same filters in the same positions as the page
                // query at the end, so recordCount and pageCount describe the rows that can
                // actually be paged.
                int pageIndex = int.Parse(PageIndex);
                int recordCount = Adv_Contact.SelectAllAdv_ContactCount(BranchID, Keyword2, contactType, null, visitorRef, marketingTypeRef, departmentRef, userRef, fromDate, toDate, statusRef, null, null, null, isAssessed, isStudent, isRegistered);
                // The page index is clamped in two steps. It is first lowered to pageCount, then
                // raised to at least 1. For example, PageIndex "7" with pageCount 3 becomes 3. If
                // pageCount is 0, the first step gives 0 and the second step turns it into 1, so
                // page 0 is never requested.
                int pageCount = GlobalFunctions.GetPageCount(recordCount, pageSize);
                if (pageIndex > pageCount)
                    pageIndex = pageCount;
                if (pageIndex <= 0)
                    pageIndex = 1;
                // The three null arguments and their positions must stay aligned with the count
                // call above, otherwise the page and the total would be computed over different
                // filters.
                model.ContactList = Adv_Contact.SelectAllAdv_Contact(pageIndex, pageSize, BranchID, Keyword2, contactType, null, visitorRef, marketingTypeRef, departmentRef, userRef, fromDate, toDate, statusRef, null, null, null, isAssessed, isStudent, isRegistered);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                ViewBag.Count = recordCount;
                // When rows exist, the first contact's ID is assigned to both DocumentID and
                // ContactID in one expression; with an empty page ContactID stays 0 and DocumentID
                // is left unset.
                ViewBag.ContactID = model.ContactList.Count > 0 ? (ViewBag.DocumentID = model.ContactList.First().Contact_ID) : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Contact/Data.cshtml", model);
        }

        /// <summary>
        /// Creates a contact when Contact_ID is "0", otherwise edits it. On every call it also
        /// creates or updates the linked customer, ensures a customer-branch relation, and syncs
        /// the customer's phone and mobile rows. The order matters: the contact is saved before the
        /// customer so a new contact has an ID, and the customer is saved before the relation and
        /// phones so they have a Customer_ID to point at.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Contact_ID = "0", string Contact_FName = "", string Contact_LName = "", string Contact_Phone = "", string Contact_Mobile = "",
            string Contact_Email = "", string Contact_NCode = "", string Contact_Description = "", string Contact_Type = "0", string Contact_Date = "",
            string Contact_Time = "00:00", string Contact_Priority = "0", string Contact_Rate = "1", string Contact_Virtual = "Attend",
            string Contact_Visitor_Ref = "0", string Contact_Reagent_Ref = "0", string Contact_MarketingType_Ref = "0",
            string Contact_RequestedCourseGroup_Ref = "0", string Contact_RequestedCourse_Ref = "0", string Contact_RequestedCourseDepartment_Ref = "0",
            string Contact_Customer_Ref = "0", string Contact_ClassType_Ref = "0", string Customer_Country_Ref = "0", string returnUrl = "")
        {
            try
            {
                // Names and national code have digits converted and letters normalized, then are
                // trimmed. Phone and mobile only get the digit conversion, and email and
                // description are normalized but not trimmed.
                Contact_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_FName)).Trim();
                Contact_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_LName)).Trim();
                Contact_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_NCode)).Trim();
                Contact_Phone = GlobalFunctions.PersianArabicNumberToEnglish(Contact_Phone);
                Contact_Mobile = GlobalFunctions.PersianArabicNumberToEnglish(Contact_Mobile);
                Contact_Email = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_Email));
                Contact_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_Description));

                #region Security

                long CompanyID = 0;
                long BranchID = 0;
                // UserID from the cookie is used for the permission lookup and as the creating
                // user on new contacts.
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

                #endregion

                // These start as empty objects whose IDs are 0. Later, an ID still at 0 decides
                // insert rather than update for each of the three records.
                Adv_Contact contact = new Adv_Contact();
                Pub_Customer customer = new Pub_Customer();
                Pub_CustomerBranchRel customerBranchRel = new Pub_CustomerBranchRel();

                #region Control

                // The duplicate-mobile check runs only when no customer reference was posted. It
                // is enforced when character 653 of the user's branch permission string is '0';
                // any other character lets the duplicate through. A permission string shorter than
                // 654 characters throws, and that exception is caught at the end.
                if (Contact_Customer_Ref == "0")
                {
                    var uBR = Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID);
                    if (uBR.UserBranchRel_Permission[653] == '0')
                        if (Adv_Contact.ExistsContactMobile(BranchID, long.Parse(Contact_RequestedCourseDepartment_Ref), Contact_Mobile, Contact_FName, Contact_LName, long.Parse(Contact_ID)))
                        {
                            TempData["Error"] = "شماره موبایل تکراری است";
                            return RedirectToLocal(returnUrl);
                        }
                }

                // For an edit the stored contact replaces the empty one, and its branch is
                // compared right after loading; a foreign branch throws before any field is
                // changed.
                if (Contact_ID != "0")
                    contact = Adv_Contact.SelectAdv_Contact(long.Parse(Contact_ID));
                if (Contact_ID != "0" && contact.Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");
                // For an edit, the customer already linked to the contact is loaded so later steps
                // can compare its national code and ID.
                if (contact.Contact_Customer_Ref != null)
                    customer = Pub_Customer.SelectPub_Customer(string.Empty, null, contact.Contact_Customer_Ref.Value);

                // A customer's national code cannot change once set. The posted code is silently
                // replaced by the stored one and an error text is noted, but saving continues. For
                // example, stored "A" and posted "B" saves "A" and shows both the error and the
                // success message.
                if (customer.Customer_ID != 0 && !string.IsNullOrEmpty(customer.Customer_NCode) && customer.Customer_NCode != Contact_NCode)
                {
                    Contact_NCode = customer.Customer_NCode;
                    TempData["Error"] = "کد ملی قابل تغییر نمی باشد";
                }
                // When the chosen country is flagged as main, the code must pass CheckMelliCode.
                // An empty code is not skipped here, unlike in StudentRegister.
                if (Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain && !GlobalFunctions.CheckMelliCode(Contact_NCode))
                {
                    TempData["Error"] = "کد ملی نامعتبر است.";
                    return RedirectToLocal(returnUrl);
                }
                // Looks up a customer by national code within the company. The result replaces the
                // current customer when a match exists, or when the contact had no customer yet
                // (so a new contact gets either a match or an empty record).
                if (!string.IsNullOrEmpty(Contact_NCode))
                {
                    Pub_Customer codeCustomer = Pub_Customer.SelectPub_Customer(Contact_NCode, CompanyID, null);
                    if (codeCustomer.Customer_ID != 0 || contact.Contact_Customer_Ref == null)
                        customer = codeCustomer;
                }
                // An edited contact that is already linked must keep the same customer. If the
                // code matched a different customer, the IDs differ and the save stops. If no
                // match was found, the customer stays the linked one and the check passes.
                if (customer.Customer_ID != contact.Contact_Customer_Ref && contact.Contact_Customer_Ref != null)
                {
                    TempData["Error"] = "کد ملی قبلاً استفاده شده است";
                    return RedirectToLocal(returnUrl);
                }
                #endregion

                #region Contact

                contact.Contact_FName = Contact_FName;
                contact.Contact_LName = Contact_LName;
                contact.Contact_Phone = Contact_Phone;
                contact.Contact_Mobile = Contact_Mobile;
                contact.Contact_Email = Contact_Email;
                contact.Contact_NCode = Contact_NCode;
                contact.Contact_Description = Contact_Description;

                // byte.Parse throws for values outside 0–255, which aborts the save before
                // anything is written for this contact.
                contact.Contact_Type = byte.Parse(Contact_Type);
                contact.Contact_Date = GlobalFunctions.ConvertPersianDate(Contact_Date);
                contact.Contact_Time = Contact_Time;
                contact.Contact_Priority = byte.Parse(Contact_Priority);
                contact.Contact_Rate = byte.Parse(Contact_Rate);
                // Only the exact text "Virtual" sets the flag; the default "Attend" or any other
                // value stores false.
                contact.Contact_Virtual = Contact_Virtual == "Virtual";
                // Each optional reference follows the same rule: "0" stores null, and any other
                // value must parse as a long.
                if (Contact_Visitor_Ref == "0")
                    contact.Contact_Visitor_Ref = null;
                else
                    contact.Contact_Visitor_Ref = long.Parse(Contact_Visitor_Ref);
                if (Contact_Reagent_Ref == "0")
                    contact.Contact_Reagent_Ref = null;
                else
                    contact.Contact_Reagent_Ref = long.Parse(Contact_Reagent_Ref);
                if (Contact_MarketingType_Ref == "0")
                    contact.Contact_MarketingType_Ref = null;
                else
                    contact.Contact_MarketingType_Ref = long.Parse(Contact_MarketingType_Ref);
                if (Contact_RequestedCourseGroup_Ref == "0")
                    contact.Contact_RequestedCourseGroup_Ref = null;
                else
                    contact.Contact_RequestedCourseGroup_Ref = long.Parse(Contact_RequestedCourseGroup_Ref);
                if (Contact_RequestedCourse_Ref == "0")
                    contact.Contact_RequestedCourse_Ref = null;
                else
                    contact.Contact_RequestedCourse_Ref = long.Parse(Contact_RequestedCourse_Ref);
                if (Contact_RequestedCourseDepartment_Ref == "0")
                    contact.Contact_RequestedCourseDepartment_Ref = null;
                else
                    contact.Contact_RequestedCourseDepartment_Ref = long.Parse(Contact_RequestedCourseDepartment_Ref);
                if (Contact_ClassType_Ref == "0")
                    contact.Contact_ClassType_Ref = null;
                else
                    contact.Contact_ClassType_Ref = long.Parse(Contact_ClassType_Ref);
                // An edit updates the row in place. An insert first fills fields the form does not
                // carry, such as advice time, advice description, branch, customer link and
                // creating user.
                if (Contact_ID != "0")
                    Adv_Contact.UpdateAdv_Contact(contact);
                else
                {
                    contact.Contact_AdviceTime = "00:00";
                    contact.Contact_AdviceDescription = "";
                    contact.Contact_Branch_Ref = BranchID;
                    if (customer.Customer_ID != 0)
                        contact.Contact_Customer_Ref = customer.Customer_ID;
                    contact.Contact_User_Ref = UserID;
                    // The contact is passed by ref; the steps below read contact.Contact_ID from
                    // it for TempData, the customer back-link and the SMS.
                    Adv_Contact.InsertAdv_Contact(ref contact);
                }
                // The saved contact's ID is kept in TempData so the next request can read it.
                TempData["Contact_ID"] = contact.Contact_ID;
                #endregion

                #region Customer

                // For an existing customer, one relation in this branch is picked by priority:
                // Student kind first, then kind 3, then Teacher kind, taking the first row of the
                // first kind present. If none exist, the relation stays new and is created below.
                if (customer.Customer_ID > 0)
                {
                    var customerBranchRelList = BranchCustomer.SelectBranchCustomer(customer.Customer_ID, BranchID);
                    if (customerBranchRelList.Count > 0)
                    {
                        if (customerBranchRelList.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerType.Student).Count() > 0)
                            customerBranchRel = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(customerBranchRelList.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerType.Student).First().CustomerBranchRel_ID);
                        else if (customerBranchRelList.Where(x => x.CustomerBranchRel_Kind == 3).Count() > 0)
                            customerBranchRel = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(customerBranchRelList.Where(x => x.CustomerBranchRel_Kind == 3).First().CustomerBranchRel_ID);
                        else if (customerBranchRelList.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerBranchRelationKind.Teacher).Count() > 0)
                            customerBranchRel = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(customerBranchRelList.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerBranchRelationKind.Teacher).First().CustomerBranchRel_ID);
                    }
                }
                else
                {
                    // A new customer is given non-null defaults for every field this form does not
                    // collect; names, code, email and country are set after this block for both
                    // new and existing customers.
                    customer.Customer_Company_Ref = CompanyID;
                    customer.Customer_LFName = "";
                    customer.Customer_LLName = "";
                    customer.Customer_Father = "";
                    customer.Customer_Shsh = "";
                    customer.Customer_SerialSh = "";
                    customer.Customer_BirthLocation = "";
                    customer.Customer_ExportFrom = "";
                    customer.Customer_Sex = 0;
                    customer.Customer_MarriageType = 0;
                    customer.Customer_Description = "";
                    customer.Customer_Address = "";
                    customer.Customer_PostalCode = "";
                    customer.Customer_University = "";
                    customer.Customer_DiplomaYear = "";
                    customer.Customer_Average = "";
                    customer.Customer_JobPlaceName = "";
                    customer.Customer_JobPlaceType = "";
                    customer.Customer_JobUnit = "";
                    customer.Customer_JobDeanery = "";
                    customer.Customer_JobHistory = "";
                    customer.Customer_JobPhone = "";
                    customer.Customer_JobEmail = "";
                    customer.Customer_JobAddress = "";
                    customer.Customer_Active = true;
                    customer.Customer_IsTeacher = false;
                    customer.Customer_RegDate = DateTime.Now;
                    customer.Customer_IsCompany = false;
                    customer.Customer_CompanyType = (byte)CompanyType.Noe_1;
                    customer.Customer_Barcode = "";
                    customer.Customer_RFID = "";
                    customer.Customer_Picture = "";
                    customer.Customer_Bank = "";
                    customer.Customer_AccountNo = "";
                    customer.Customer_CardNo = "";
                    customer.Customer_Sheba = "";
                    customer.Customer_InsuranceNo = "";
                }
                // A new relation takes the first customer group of this company and branch whose
                // kind is Pub_CustomerGroup.Student. If there is none, FirstOrDefault returns null
                // and reading CustomerGroup_ID throws, which the outer catch reports.
                if (customerBranchRel.CustomerBranchRel_ID == 0)
                {
                    long customerGroupId = Pub_CustomerGroup.SelectAllPub_CustomerGroup(CompanyID, BranchID, null).Where(x => x.CustomerGroup_Kind == Pub_CustomerGroup.Student).FirstOrDefault().CustomerGroup_ID;
                    string code = Pub_CustomerBranchRel.SelectCustomerMaxCode(BranchID, 3);
                    if (!string.IsNullOrEmpty(code))
                    {
                        // Every run of digits in the current highest kind-3 code is increased by
                        // one, and leading zeros are lost. For example, "ST-12" becomes "ST-13",
                        // "A0099" becomes "A100", and "1-9" becomes "2-10". An empty or null code
                        // is kept as is.
                        code = Regex.Replace(code, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                    }
                    customerBranchRel.CustomerBranchRel_CustomerGroup_Ref = customerGroupId;
                    customerBranchRel.CustomerBranchRel_Kind = 3;
                    customerBranchRel.CustomerBranchRel_Code = code;
                    customerBranchRel.CustomerBranchRel_AccCode = 0;
                    customerBranchRel.CustomerBranchRel_Ok = true;
                    customerBranchRel.CustomerBranchRel_FromWeb = false;
                }

                // These customer fields are overwritten from the contact form on every save, so
                // editing a contact also edits the linked customer's names, code, email and
                // country.
                customer.Customer_FName = Contact_FName;
                customer.Customer_LName = Contact_LName;
                customer.Customer_NCode = Contact_NCode;
                customer.Customer_Email = Contact_Email;
                if (Customer_Country_Ref == "0")
                    customer.Customer_Country_Ref = null;
                else
                    customer.Customer_Country_Ref = long.Parse(Customer_Country_Ref);

                // The relation's reagent, visitor and marketing-type references mirror the
                // contact's values, using the same "0" means null rule.
                if (Contact_Reagent_Ref == "0")
                    customerBranchRel.CustomerBranchRel_Reagent_Ref = null;
                else
                    customerBranchRel.CustomerBranchRel_Reagent_Ref = long.Parse(Contact_Reagent_Ref);
                if (Contact_Visitor_Ref == "0")
                    customerBranchRel.CustomerBranchRel_Visitor_Ref = null;
                else
                    customerBranchRel.CustomerBranchRel_Visitor_Ref = long.Parse(Contact_Visitor_Ref);
                if (Contact_MarketingType_Ref == "0")
                    customerBranchRel.CustomerBranchRel_MarketingType_Ref = null;
                else
                    customerBranchRel.CustomerBranchRel_MarketingType_Ref = long.Parse(Contact_MarketingType_Ref);

                // A new customer is inserted first, and then the contact is updated a second time
                // so its Contact_Customer_Ref points at the new Customer_ID.
                if (customer.Customer_ID == 0)
                {
                    Pub_Customer.InsertPub_Customer(ref customer);
                    contact.Contact_Customer_Ref = customer.Customer_ID;
                    Adv_Contact.UpdateAdv_Contact(contact);
                }
                else
                    Pub_Customer.UpdatePub_Customer(customer);
                // Customer and branch references are set only for a new relation, because by this
                // point the customer is guaranteed to have an ID.
                if (customerBranchRel.CustomerBranchRel_ID == 0)
                {
                    customerBranchRel.CustomerBranchRel_Customer_Ref = customer.Customer_ID;
                    customerBranchRel.CustomerBranchRel_Branch_Ref = BranchID;
                    Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref customerBranchRel);
                }
                else
                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel(customerBranchRel);
                string message = "تماس ثبت شد.";
                // The customer's phone rows are read once and then synced by type: 1 for phone, 2
                // for mobile. For each type, an empty value deletes the first row of that type, an
                // existing row has its number replaced, and otherwise a new row is inserted. Only
                // the first row of each type is touched.
                var phoneList2 = CustomerPhone.SelectAllCustomerPhone(customer.Customer_ID);
                if (string.IsNullOrEmpty(Contact_Phone))
                {
                    if (phoneList2.Count(x => x.CustomerPhoneRel_PhoneType_Ref == 1) > 0)
                        Pub_CustomerPhoneRel.DeletePub_CustomerPhoneRel(phoneList2.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).First().CustomerPhoneRel_ID);
                }
                else if (phoneList2.Count(x => x.CustomerPhoneRel_PhoneType_Ref == 1) > 0)
                {
                    QuameTia.CustomerPhone phone = phoneList2.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).First();
                    phone.CustomerPhoneRel_Phone = Contact_Phone;
                    CustomerPhone.UpdatePub_CustomerPhoneRel(phone);
                }
                else
                {
                    QuameTia.CustomerPhone phone = new CustomerPhone();
                    phone.CustomerPhoneRel_Customer_Ref = customer.Customer_ID;
                    phone.CustomerPhoneRel_Phone = Contact_Phone;
                    phone.CustomerPhoneRel_PhoneType_Ref = 1;
                    phone.CustomerPhoneRel_PhoneCaption = "";
                    CustomerPhone.InsertPub_CustomerPhoneRel(ref phone);
                }
                if (string.IsNullOrEmpty(Contact_Mobile))
                {
                    if (phoneList2.Count(x => x.CustomerPhoneRel_PhoneType_Ref == 2) > 0)
                        Pub_CustomerPhoneRel.DeletePub_CustomerPhoneRel(phoneList2.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).First().CustomerPhoneRel_ID);
                }
                else if (phoneList2.Count(x => x.CustomerPhoneRel_PhoneType_Ref == 2) > 0)
                {
                    QuameTia.CustomerPhone phone = phoneList2.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).First();
                    phone.CustomerPhoneRel_Phone = Contact_Mobile;
                    CustomerPhone.UpdatePub_CustomerPhoneRel(phone);
                }
                else
                {
                    QuameTia.CustomerPhone phone = new CustomerPhone();
                    phone.CustomerPhoneRel_Customer_Ref = customer.Customer_ID;
                    phone.CustomerPhoneRel_Phone = Contact_Mobile;
                    phone.CustomerPhoneRel_PhoneType_Ref = 2;
                    // Only the inserted mobile row has its Sms flag set; an updated mobile row
                    // keeps whatever flag it already had.
                    phone.CustomerPhoneRel_Sms = true;
                    phone.CustomerPhoneRel_PhoneCaption = "";
                    CustomerPhone.InsertPub_CustomerPhoneRel(ref phone);
                }

                // The welcome SMS goes only to newly created contacts, and only after all records
                // are saved. If sending throws, the catch sets only the error and not the success
                // message, but the saved data remains.
                if (Contact_ID == "0")
                    SendContactSms(contact, BranchID);
                TempData["Message"] = message;
                #endregion
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Stores the advice date, time and supervisor on a contact of this branch. It logs a
        /// follow-up in the status of type 5 when the contact is not already in that status type,
        /// and it sends the advice SMS on every call.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult AdviceRegister(string Contact_ID = "0", string Contact_AdviceDate = "", string Contact_AdviceTime = "00:00",
            string Contact_Supervisor_Ref = "0", string returnUrl = "")
        {
            try
            {
                #region Security

                long UserID = 0;
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }

                #endregion

                // Contact_ID must parse as a long. The contact is loaded and its branch checked
                // before any field is assigned.
                Adv_Contact contact = Adv_Contact.SelectAdv_Contact(long.Parse(Contact_ID));
                if (contact.Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");
                contact.Contact_AdviceTime = Contact_AdviceTime;
                // An empty date clears the stored advice date; any other text goes through
                // ConvertPersianDate.
                if (Contact_AdviceDate == "")
                    contact.Contact_AdviceDate = null;
                else
                    contact.Contact_AdviceDate = GlobalFunctions.ConvertPersianDate(Contact_AdviceDate);

                if (Contact_Supervisor_Ref == "0")
                    contact.Contact_Supervisor_Ref = null;
                else
                    contact.Contact_Supervisor_Ref = long.Parse(Contact_Supervisor_Ref);

                // The contact is saved before the follow-up and the SMS, so the SMS text is built
                // from the updated advice date.
                Adv_Contact.UpdateAdv_Contact(contact);

                // The follow-up is added only when the contact's current status type differs from
                // 5, so repeating the call while the status type is already 5 adds no new
                // follow-up row.
                if (contact.ContactStatus_Type != 5)
                {
                    // The first status of type 5 for this company and branch is used; if there is
                    // none, First throws and the outer catch reports it after the contact was
                    // already updated.
                    long contactStatusId = Adv_ContactStatus.SelectAllAdv_ContactStatus(CompanyID, BranchID, null).Where(x => x.ContactStatus_Type == 5).First().ContactStatus_ID;
                    Adv_Follow follow = new Adv_Follow();
                    follow.Follow_Contact_Ref = contact.Contact_ID;
                    follow.Follow_ContactStatus_Ref = contactStatusId;
                    // The description keeps the date and time text exactly as posted, without date
                    // conversion.
                    follow.Follow_Description = $"تاریخ: {Contact_AdviceDate} ساعت: {Contact_AdviceTime}";
                    follow.Follow_Date = DateTime.Now;
                    follow.Follow_User_Ref = UserID;
                    Adv_Follow.InsertAdv_Follow(ref follow);
                }

                SendAdviceSms(contact, BranchID);
                TempData["Message"] = "مشاوره ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Resolves the follow-up to its contact and compares that contact's branch with the cookie
        /// branch; a mismatch is reported as "follow-up not found" rather than as an access error.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult FollowDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                if (Adv_Contact.SelectAdv_Contact(Adv_Follow.SelectAdv_Follow(ID).Follow_Contact_Ref).Contact_Branch_Ref != GetCookieBranchID())
                {
                    TempData["Error"] = "پیگیری یافت نشد.";
                    return RedirectToLocal(returnUrl);
                }
                Adv_Follow.DeleteAdv_Follow(ID);
                TempData["Message"] = "پیگیری حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Returns every follow-up of contact ID as a partial view; ID is echoed in ViewBag, and
        /// the list stays empty if the query throws.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult FollowData(long ID = 0)
        {
            List<Adv_Follow> followList = new List<Adv_Follow>();
            ViewBag.ContactID = ID;

            try
            {
                followList = Adv_Follow.SelectAllAdv_Follow(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Contact/Follow.cshtml", followList);
        }

        /// <summary>
        /// Creates a follow-up when Follow_ID is "0", otherwise edits it. It then copies the
        /// follow-up's date and time into the contact's advice fields when its status qualifies.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult FollowRegister(string Follow_ID = "0", string Follow_Contact_Ref = "0", string Follow_ContactStatus_Ref = "0",
            string Follow_Description = "", string Follow_Date = "", string Follow_Time = "", string returnUrl = "")
        {
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }
                // Because && binds tighter than ||, the second check runs only for edits. It
                // requires the follow-up's current contact to be in this branch as well, so a
                // follow-up cannot be moved between contacts of different branches.
                if (Adv_Contact.SelectAdv_Contact(long.Parse(Follow_Contact_Ref)).Contact_Branch_Ref != GetCookieBranchID()
                    || Follow_ID != "0" && Adv_Contact.SelectAdv_Contact(Adv_Follow.SelectAdv_Follow(long.Parse(Follow_ID)).Follow_Contact_Ref).Contact_Branch_Ref != GetCookieBranchID())
                    throw new Exception("دسترسی مجاز نیست.");

                Adv_Follow follow = new Adv_Follow();
                if (Follow_ID != "0")
                    follow = Adv_Follow.SelectAdv_Follow(long.Parse(Follow_ID));

                follow.Follow_Contact_Ref = long.Parse(Follow_Contact_Ref);
                follow.Follow_ContactStatus_Ref = long.Parse(Follow_ContactStatus_Ref);
                follow.Follow_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Follow_Description));
                // Follow_Time is read as "HH:mm": characters 0–1 give the hours and 3–4 the
                // minutes, so "09:30" gives 9 and 30. A time shorter than five characters,
                // including the default "", throws here before anything is written.
                follow.Follow_Date = GlobalFunctions.ConvertPersianDateTime(Follow_Date, int.Parse(Follow_Time.Substring(0, 2)), int.Parse(Follow_Time.Substring(3, 2)), 0, 0);
                follow.Follow_User_Ref = UserID;
                if (Follow_ID != "0")
                    Adv_Follow.UpdateAdv_Follow(follow);
                else
                    Adv_Follow.InsertAdv_Follow(ref follow);

                // For a status of type 5, the contact's advice date and time are copied only when
                // contact.Follow_ID equals this follow-up's ID. For status ID 323 they are copied
                // unconditionally; for any other status the contact is untouched.
                Adv_ContactStatus contactStatus = Adv_ContactStatus.SelectAdv_ContactStatus(long.Parse(Follow_ContactStatus_Ref));
                if (contactStatus.ContactStatus_Type == 5)
                {
                    Adv_Contact contact = Adv_Contact.SelectAdv_Contact(long.Parse(Follow_Contact_Ref));
                    if (contact.Follow_ID == follow.Follow_ID)
                    {
                        contact.Contact_AdviceDate = GlobalFunctions.ConvertPersianDate(Follow_Date);
                        contact.Contact_AdviceTime = Follow_Time;
                        Adv_Contact.UpdateAdv_Contact(contact);
                    }
                }
                else if (contactStatus.ContactStatus_ID == 323)
                {
                    Adv_Contact contact = Adv_Contact.SelectAdv_Contact(long.Parse(Follow_Contact_Ref));
                    contact.Contact_AdviceDate = GlobalFunctions.ConvertPersianDate(Follow_Date);
                    contact.Contact_AdviceTime = Follow_Time;
                    Adv_Contact.UpdateAdv_Contact(contact);
                }
                TempData["Message"] = "پیگیری ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Links a contact to a customer found by national code, or creates one. A customer-branch
        /// relation of kind 3 is added when needed, and the contact's customer reference is then
        /// saved. No success message is set.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StudentRegister(string Contact_ID = "0", string Customer_NCode = "", string Customer_FName = "",
            string Customer_LName = "", string CustomerGroup_ID = "0", string Customer_Country_Ref = "0", string Customer_Phone = "",
            string Customer_Mobile = "", string returnUrl = "")
        {
            Pub_Customer customer = new Pub_Customer();
            try
            {
                Customer_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName));
                Customer_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName));
                Customer_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_NCode));
                Customer_Phone = GlobalFunctions.PersianArabicNumberToEnglish(Customer_Phone);
                Customer_Mobile = GlobalFunctions.PersianArabicNumberToEnglish(Customer_Mobile);
                // The contact is loaded before the national-code check and the branch check, so a
                // bad Contact_ID fails first with a parse or lookup error.
                Adv_Contact contact = Adv_Contact.SelectAdv_Contact(long.Parse(Contact_ID));

                // Here an empty national code is allowed even for the main country; only a
                // non-empty code must pass CheckMelliCode.
                if (Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain && !string.IsNullOrEmpty(Customer_NCode) && !GlobalFunctions.CheckMelliCode(Customer_NCode))
                {
                    TempData["Error"] = "کد ملی نامعتبر است.";
                    return RedirectToLocal(returnUrl);
                }

                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // A contact from another branch throws here, before any customer is looked up or
                // created.
                if (contact.Contact_Branch_Ref != BranchID) throw new Exception("دسترسی مجاز نیست.");

                // With an empty code the customer stays new (ID 0), so a fresh customer is always
                // created in that case.
                if (!string.IsNullOrEmpty(Customer_NCode))
                    customer = Pub_Customer.SelectPub_Customer(Customer_NCode, CompanyID, null);
                if (customer.Customer_ID == 0)
                {
                    customer.Customer_Company_Ref = CompanyID;
                    customer.Customer_FName = Customer_FName;
                    customer.Customer_LName = Customer_LName;
                    customer.Customer_NCode = Customer_NCode;
                    customer.Customer_LFName = "";
                    customer.Customer_LLName = "";
                    customer.Customer_Father = "";
                    customer.Customer_Shsh = "";
                    customer.Customer_SerialSh = "";
                    customer.Customer_BirthDay = null;
                    customer.Customer_BirthLocation = "";
                    customer.Customer_ExportFrom = "";
                    customer.Customer_Sex = 0;
                    customer.Customer_MarriageType = 0;
                    customer.Customer_MarriageDate = null;
                    customer.Customer_Description = "";
                    customer.Customer_Address = "";
                    customer.Customer_PostalCode = "";
                    customer.Customer_Email = "";
                    customer.Customer_Diploma_Ref = null;
                    customer.Customer_Education_Ref = null;
                    customer.Customer_Education_Status = null;
                    customer.Customer_University = "";
                    customer.Customer_DiplomaYear = "";
                    customer.Customer_Average = "";
                    customer.Customer_Job_Ref = null;
                    customer.Customer_JobPlaceName = "";
                    customer.Customer_JobPlaceType = "";
                    customer.Customer_JobUnit = "";
                    customer.Customer_JobDeanery = "";
                    customer.Customer_JobHistory = "";
                    customer.Customer_JobPhone = "";
                    customer.Customer_JobEmail = "";
                    customer.Customer_JobAddress = "";
                    if (Customer_Country_Ref == "0")
                        customer.Customer_Country_Ref = null;
                    else
                        customer.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                    customer.Customer_Religion_Ref = null;
                    customer.Customer_Province_Ref = null;
                    customer.Customer_City_Ref = null;
                    customer.Customer_RegDate = DateTime.Now;
                    customer.Customer_Active = true;
                    customer.Customer_IsCompany = false;
                    customer.Customer_IsTeacher = false;
                    customer.Customer_CompanyType = (byte)CompanyType.Noe_1;
                    customer.Customer_RFID = "";
                    customer.Customer_Barcode = "";
                    customer.Customer_Picture = "";
                    customer.Customer_Bank = "";
                    customer.Customer_AccountNo = "";
                    customer.Customer_CardNo = "";
                    customer.Customer_Sheba = "";
                    customer.Customer_InsuranceNo = "";
                    // InsertPub_Customer takes the customer by ref; the relation and phone rows
                    // below read customer.Customer_ID from it.
                    Pub_Customer.InsertPub_Customer(ref customer);
                    // The relation uses the posted customer group and takes its marketing type
                    // from the contact.
                    InsertCustomerBranchRel(customer.Customer_ID, long.Parse(CustomerGroup_ID), BranchID, contact);

                    // Phone and mobile rows are created only for a new customer; an existing
                    // customer's phones are left as they are.
                    if (!string.IsNullOrEmpty(Customer_Phone))
                    {
                        CustomerPhone phone = new CustomerPhone();
                        phone.CustomerPhoneRel_Customer_Ref = customer.Customer_ID;
                        phone.CustomerPhoneRel_Phone = Customer_Phone;
                        phone.CustomerPhoneRel_PhoneType_Ref = 1;
                        phone.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref phone);
                    }
                    if (!string.IsNullOrEmpty(Customer_Mobile))
                    {
                        CustomerPhone phone = new CustomerPhone();
                        phone.CustomerPhoneRel_Customer_Ref = customer.Customer_ID;
                        phone.CustomerPhoneRel_Phone = Customer_Mobile;
                        phone.CustomerPhoneRel_PhoneType_Ref = 2;
                        phone.CustomerPhoneRel_Sms = true;
                        phone.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref phone);
                    }
                }
                else if (!BranchCustomer.ExistsBranchCustomer(BranchID, customer.Customer_ID, 3))
                    InsertCustomerBranchRel(customer.Customer_ID, long.Parse(CustomerGroup_ID), BranchID, contact);
                // The contact is linked to the chosen customer in both paths and saved.
                contact.Contact_Customer_Ref = customer.Customer_ID;
                Adv_Contact.UpdateAdv_Contact(contact);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Redirects to returnUrl only when Url.IsLocalUrl accepts it; an empty or external address
        /// falls back to this controller's Index action.
        /// </summary>
        private RedirectResult RedirectToLocal(string returnUrl)
        {
            if (Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return Redirect(Url.Action("Index"));
        }

        /// <summary>
        /// Reads only BranchID from the decrypted cookie and returns 0 when the cookie or the key
        /// is absent; a non-numeric value throws to the caller.
        /// </summary>
        private long GetCookieBranchID()
        {
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    return long.Parse(cookie["BranchID"]);
            }
            return 0;
        }

        /// <summary>
        /// Adds a kind-3 relation with the next code, built with the same digit-increment rule as
        /// Register: "ST-12" becomes "ST-13". Reagent and visitor are left null and the marketing
        /// type is taken from the contact.
        /// </summary>
        private void InsertCustomerBranchRel(long Customer_ID, long CustomerGroup_ID, long Branch_ID, Adv_Contact contact)
        {
            string code = Pub_CustomerBranchRel.SelectCustomerMaxCode(Branch_ID, 3);
            if (!string.IsNullOrEmpty(code))
            {
                code = Regex.Replace(code, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
            }
            Pub_CustomerBranchRel customerBranchRel = new Pub_CustomerBranchRel();
            customerBranchRel.CustomerBranchRel_CustomerGroup_Ref = CustomerGroup_ID;
            customerBranchRel.CustomerBranchRel_Customer_Ref = Customer_ID;
            customerBranchRel.CustomerBranchRel_Branch_Ref = Branch_ID;
            customerBranchRel.CustomerBranchRel_Kind = 3;
            customerBranchRel.CustomerBranchRel_Code = code;
            customerBranchRel.CustomerBranchRel_AccCode = 0;
            customerBranchRel.CustomerBranchRel_Reagent_Ref = null;
            customerBranchRel.CustomerBranchRel_Visitor_Ref = null;
            customerBranchRel.CustomerBranchRel_MarketingType_Ref = contact.Contact_MarketingType_Ref;
            customerBranchRel.CustomerBranchRel_Ok = true;
            customerBranchRel.CustomerBranchRel_FromWeb = false;
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref customerBranchRel);
        }

        /// <summary>
        /// Returns plain text: "1" when ExistsContactMobile reports the number for this branch,
        /// department, name and contact ID, "0" when it does not, or the exception message on
        /// failure.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Mobile(string Number = "", string FName = "", string LName = "", string ContactID = "0", string DepartmentID = "0")
        {
            string result = "0";
            try
            {
                #region Security

                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                #endregion

                // The names are normalized the same way Register normalizes them before its
                // duplicate check, so both checks compare the same text.
                FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(FName));
                LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(LName));
                if (Adv_Contact.ExistsContactMobile(BranchID, long.Parse(DepartmentID), Number, FName, LName, long.Parse(ContactID)))
                    result = "1";
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return Content(result);
        }

        /// <summary>
        /// Uses the first template returned for group 29 in this branch. Nothing is sent when no
        /// template exists or the contact has no mobile; the field placeholders come from set 29.
        /// </summary>
        private void SendContactSms(Adv_Contact contact, long branchId)
        {
            var templateList = SmsTemplate.SelectAllSmsTemplate(29, branchId, true);
            if (templateList.Count > 0)
            {
                SmsTemplate template = templateList.First();
                Sms sms = new Sms(branchId);
                if (!string.IsNullOrEmpty(contact.Contact_Mobile))
                {
                    string message = Sms_Field.ReplaceFields(29, template.Template_Text, contact);
                    sms.SendSMS(contact.Contact_Mobile, message);
                }
            }
        }

        /// <summary>
        /// Works like SendContactSms but with template group 32. It also replaces the date
        /// placeholder with the long-form advice date; without an advice date the placeholder text
        /// stays in the message.
        /// </summary>
        private void SendAdviceSms(Adv_Contact contact, long branchId)
        {
            var templateList = SmsTemplate.SelectAllSmsTemplate(32, branchId, true);
            if (templateList.Count > 0)
            {
                SmsTemplate template = templateList.First();
                Sms sms = new Sms(branchId);
                if (!string.IsNullOrEmpty(contact.Contact_Mobile))
                {
                    string message = Sms_Field.ReplaceFields(32, template.Template_Text, contact);
                    if (contact.Contact_AdviceDate.HasValue)
                        message = message.Replace("[تاریخ ارزیابی]", GlobalFunctions.PersianDateLong(contact.Contact_AdviceDate.Value));
                    sms.SendSMS(contact.Contact_Mobile, message);
                }
            }
        }

        /// <summary>
        /// Sends Sms_Text to each contact in the comma-separated ID list. Contacts without a mobile
        /// are skipped, and each message is filled in with field set 31 and the advice date.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string Sms_Text = "", string ContactList = "")
        {
            try
            {
                string[] array = new string[0];
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                Sms sms = new Sms(BranchID);
                // An empty ContactList leaves the array empty, so the loop sends nothing and the
                // success text is still returned.
                if (!string.IsNullOrEmpty(ContactList))
                    array = ContactList.Split(',');
                foreach (string id in array)
                {
                    // A non-numeric ID throws and ends the loop. Messages already sent to earlier
                    // IDs stay sent, and the exception text is returned instead of the success
                    // text.
                    Adv_Contact contact = Adv_Contact.SelectAdv_Contact(long.Parse(id));
                    if (!string.IsNullOrEmpty(contact.Contact_Mobile))
                    {
                        string message = Sms_Field.ReplaceFields(31, Sms_Text, contact);
                        if (contact.Contact_AdviceDate.HasValue)
                            message = message.Replace("[تاریخ ارزیابی]", GlobalFunctions.PersianDateLong(contact.Contact_AdviceDate.Value));
                        sms.SendSMS(contact.Contact_Mobile, message);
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
        /// Sends an internal message, with any uploaded files, to each listed contact whose
        /// customer has a user account. The sender is the cookie user, identified by its GUID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string Message_Body = "", string Message_Subject = "", string ContactList = "")
        {
            try
            {
                #region Security

                long CompanyID = 0;
                long BranchID = 0;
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

                #endregion

                Guid guid = Pub_User.SelectPub_User(UserID).User_UserID;
                string errorMessage = "";
                // Uploaded files are stored once and the same file IDs are attached to every
                // message; an upload error is recorded but sending still continues.
                long[] messageFileRef = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref errorMessage);
                if (!string.IsNullOrEmpty(errorMessage))
                    TempData["Error"] = errorMessage;
                string[] array = new string[0];
                if (!string.IsNullOrEmpty(ContactList))
                    array = ContactList.Split(',');
                foreach (string id in array)
                {
                    Adv_Contact contact = Adv_Contact.SelectAdv_Contact(long.Parse(id));
                    // Contacts whose customer has no user account (an empty GUID) are skipped.
                    if (contact.Customer_UserID != Guid.Empty)
                    {
                        string message = Sms_Field.ReplaceFields(31, Message_Body, contact);
                        Messages.SendMessage(message, CompanyID, BranchID, Message_Subject, guid, contact.Customer_UserID, messageFileRef);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }
    }
}
