/*
 * Manages the student records of the branch the user is signed into: listing, searching,
 * exporting, registering, deleting and messaging students. Every action reads company, branch and
 * sometimes year or user IDs from the encrypted "Solmedex" cookie. Outcomes are reported through
 * TempData "Error" and "Message" or as a plain text result. Register is the main path: it
 * normalizes input, checks uniqueness, syncs the membership user and role, and saves the customer
 * and its branch relation. It then hands the child lists to RegisterExtra, may send a welcome SMS
 * and creates accounting records. Data, RFIDSearch and Excel share the same BranchCustomer query,
 * and GetMaxCode supplies the next file code to both the listing and Register.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchStudentController : Controller
    {
        /// <summary>
        /// Incremented before each saved upload and appended as three digits to the file name, so
        /// files saved by this controller instance within the same millisecond still get distinct
        /// names. ToString("000") pads but does not cap, so values past 999 simply add digits.
        /// </summary>
        private int counter;

        /// <summary>
        /// Removes one branch-student relation by ID unless other records depend on it, and strips
        /// the Student role once the customer has no student relation left. It always redirects to
        /// returnUrl, with any exception message placed in TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // CanDeleteBranchCustomer returns text listing whatever still uses this record.
                // Any non-empty text blocks the delete, and it is shown after trimming leading and
                // trailing '-' and ' ' characters.
                string ExNames = BranchCustomer.CanDeleteBranchCustomer(ID);
                if (!string.IsNullOrEmpty(ExNames))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + ExNames.Trim(new char[] { '-', ' ' });
                else
                {
                    // The relation must be read before it is deleted, because its customer
                    // reference is needed afterwards to check the customer's remaining relations.
                    var customerBranchRel = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(ID);
                    Pub_CustomerBranchRel.DeletePub_CustomerBranchRel(ID);
                    // Counts the customer's remaining relations of student kind. The role is
                    // removed only when none remain, so a customer still enrolled as a student in
                    // another branch keeps the Student role.
                    if (Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(customerBranchRel.CustomerBranchRel_Customer_Ref).Count(x => x.CustomerBranchRel_Kind == (byte)CustomerType.Student) == 0)
                    {
                        // The customer is looked up by ID alone, and its national code is used as
                        // the membership user name for the role check.
                        var customer = Pub_Customer.SelectPub_Customer(string.Empty, new long?(), new long?(customerBranchRel.CustomerBranchRel_Customer_Ref), new Guid?());
                        if (Roles.IsUserInRole(customer.Customer_NCode, "Student"))
                            Roles.RemoveUserFromRole(customer.Customer_NCode, "Student");
                    }
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect happens on success, on a blocked delete and after an exception alike.
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Renders the paged, filtered student list partial. Every filter arrives as a string where
        /// "0" means no filter, and ViewBag echoes each one back so the view can rebuild its
        /// controls and paging links.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Keyword = "", string Active = "0", string EducationID = "0", string MarketingTypeID = "0", string MarriageType = "0", string Sex = "0", string PageSize = "10", string OrderColumn = "BranchCustomer.Customer_ID Desc")
        {
            var model = new BranchCustomerDataModel();
            // ViewBag values are set before the try so the view still gets usable defaults (page
            // count and index 0, next code "1") if anything below throws.
            ViewBag.Keyword = Keyword;
            ViewBag.Active = Active;
            ViewBag.EducationID = EducationID;
            ViewBag.MarketingTypeID = MarketingTypeID;
            ViewBag.MarriageType = MarriageType;
            ViewBag.Sex = Sex;
            ViewBag.PageSize = PageSize;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.OrderColumn = OrderColumn;
            ViewBag.NewCode = "1";
            try
            {
                long branchId = 0, companyId = 0;
                // A missing cookie or empty entry leaves the ID at 0, and the queries below then
                // run with 0 as company or branch. A value that is not a number makes long.Parse
                // throw into the catch.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                // A non-numeric PageSize throws here, which leaves the list unfilled and puts the
                // error in TempData.
                var intPageSize = int.Parse(PageSize);
                // The keyword goes through the same two GlobalFunctions conversions Register
                // applies to stored names, so search text and saved text are converted alike
                // before they are compared.
                string strKeyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                long? intEducationID = null, intMarketingTypeID = null;
                byte? intMarriageType = null, intSex = null;
                bool? blnActive = null;
                // Active is a three-way filter: "1" selects active students, "2" inactive ones,
                // and any other value, including the default "0", leaves blnActive null so both
                // are returned.
                if (Active == "1")
                    blnActive = true;
                else if (Active == "2")
                    blnActive = false;
                // Each ID filter stays null when "0", so the query does not restrict by it. A
                // non-numeric value, or for the byte filters a value above 255, throws into the
                // catch.
                if (EducationID != "0")
                    intEducationID = long.Parse(EducationID);
                if (MarketingTypeID != "0")
                    intMarketingTypeID = long.Parse(MarketingTypeID);
                if (MarriageType != "0")
                    intMarriageType = byte.Parse(MarriageType);
                if (Sex != "0")
                    intSex = byte.Parse(Sex);
                // A page index of zero or below is treated as the first page.
                int intPageIndex = PageIndex;
                if (intPageIndex <= 0)
                    intPageIndex = 1;
                int intRowCount = 0;
                // intRowCount is filled by ref with the number of matching rows across all pages,
                // and the page count below is derived from it.
                model.CustomerList = BranchCustomer.SelectAllBranchCustomer(intPageIndex, intPageSize, ref intRowCount, companyId, branchId, strKeyword,
                    true, "1", null, null, null, blnActive, intEducationID, intMarketingTypeID, intMarriageType, intSex, OrderColumn);

                var intPageCount = GlobalFunctions.GetPageCount(intRowCount, intPageSize);
                // When the requested page is past the last one, for example page 7 while the
                // filters leave only 3 pages, the query runs again for page 3 so the view shows
                // the last page instead of an empty one. With zero pages no second query runs.
                if (intPageIndex > intPageCount && intPageCount > 0)
                {
                    intPageIndex = intPageCount;
                    model.CustomerList = BranchCustomer.SelectAllBranchCustomer(intPageIndex, intPageSize, ref intRowCount, companyId, branchId, strKeyword,
                        true, "1", null, null, null, blnActive, intEducationID, intMarketingTypeID, intMarriageType, intSex, OrderColumn);
                }
                ViewBag.PageCount = intPageCount;
                ViewBag.PageIndex = intPageIndex;

                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(companyId, branchId);
                model.EducationList = Pub_Education.SelectAllPub_Education(companyId);

                // The next free file code is computed on each listing so the view can offer it for
                // a new student.
                ViewBag.NewCode = GetMaxCode(branchId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The same partial is rendered on success and on failure, so after an error the view
            // gets a partly filled model and the defaults set above.
            return PartialView("~/Views/Branch/Student/Data.cshtml", model);
        }

        /// <summary>
        /// Builds the next student file code for a branch from the code SelectCustomerMaxCode
        /// returns: every run of digits is increased by one and the rest of the text is kept. For
        /// example "A99" becomes "A100" and "12-5" becomes "13-6". Leading zeros are not kept, so
        /// "007" becomes "8". When the branch has no code yet the result is "1". decimal.Parse lets
        /// digit runs longer than a long still be incremented, and "F0" prints the sum without a
        /// decimal part.
        /// </summary>
        private string GetMaxCode(long branchId)
        {
            string code = Pub_CustomerBranchRel.SelectCustomerMaxCode(branchId, (byte)CustomerType.Student);
            if (string.IsNullOrEmpty(code))
                code = "1";
            else
                code = Regex.Replace(code, @"\d+", e => (decimal.Parse(e.Value) + 1).ToString("F0"));
            return code;
        }

        /// <summary>
        /// Shows the student page and fills the model with every lookup list the registration form
        /// needs, scoped to the company or branch from the cookie. It also passes the company's
        /// password type and default password to the form.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1, string Keyword = "")
        {
            var model = new CustomerModel();
            ViewBag.PageIndex = PageIndex;
            ViewBag.GroupID = 0;
            ViewBag.PasswordType = 0;
            ViewBag.DefaultPassword = "";
            ViewBag.Keyword = Keyword;
            try
            {
                long branchId = 0, companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                // The company is loaded first because its password settings are copied to ViewBag
                // after the lists. If anything fails, ViewBag keeps the 0 and empty defaults set
                // above.
                var company = Pub_Company.SelectPub_Company(companyId);

                model.CountryList = Pub_Country.SelectAllPub_Country();
                model.ProvinceList = Pub_Province.SelectAllPub_Province();
                model.CityList = Pub_City.SelectAllPub_City(null);
                model.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(companyId);
                model.EducationList = Pub_Education.SelectAllPub_Education(companyId);
                model.JobList = Pub_Job.SelectAllPub_Job(companyId);
                model.ReligionList = Pub_Religion.SelectAllPub_Religion(companyId);
                model.AttachmentTypeList = Pub_AttachmentType.SelectAllPub_AttachmentType(companyId, true);
                // Discount types also depend on the signed-in user name, unlike the other lists.
                model.DiscountTypeList = Pub_DiscountType.SelectUser_Discounts(companyId, branchId, User.Identity.Name);
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(companyId, branchId);
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(companyId, true);
                model.FieldList = Sms_Field.SelectAllSms_Field(5);
                model.TagList = Pub_Tag.SelectAllPub_Tag(branchId);
                model.RequiredFieldList = Pub_RequiredField.SelectAllPub_RequiredField(companyId, 1);
                model.ReportList = Pub_Report.SelectAllPub_Report(companyId, branchId, null, true);

                ViewBag.PasswordType = company.Company_PasswordType;
                ViewBag.DefaultPassword = company.Company_DefaultPassword;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The view is returned even after an error, with whichever lists were loaded before
            // it.
            return View("~/Views/Branch/Student/Index.cshtml", model);
        }

        /// <summary>
        /// Creates or updates a student from the form: Customer_ID "0" means a new customer and
        /// CustomerBranchRel_ID "0" a new relation to this branch. Child lists (phones, tags,
        /// attachments, discounts, education history, assessments) arrive as JSON arrays, with
        /// comma-separated ID lists for rows to delete. Failed checks return early with
        /// TempData["Error"], any exception is caught and its message shown, and every path
        /// redirects to returnUrl.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Customer_ID = "0", string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "",
            string Customer_FName = "", string Customer_LName = "", string Customer_LFName = "", string Customer_LLName = "", string Customer_Father = "",
            string Customer_NCode = "", string Customer_Shsh = "", string Customer_SerialSh = "", string Customer_BirthDay = "",
            string Customer_BirthLocation = "", string Customer_ExportFrom = "", string Customer_Sex = "", string Customer_MarriageType = "",
            string Customer_MarriageDate = "", string Customer_Description = "", string Customer_Address = "", string Customer_PostalCode = "", string Customer_Email = "",
            string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_Education_Status = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "0",
            string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "",
            string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobPhone = "", string Customer_JobAddress = "",
            string MarketingType_ID = "0", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0",
            string Customer_Active = "", string Customer_RFID = "",
            string Customer_Username = "", string Customer_Password = "", string CustomerBranchRel_AccCode = "0", string CustomerBranchRel_Reagent_Ref = "0",
            string CustomerBranchRel_Visitor_Ref = "0", string CustomerBranchRel_Organization_Ref = "0", string PhoneList = "[]", string PhoneDelete = "", string TagList = "[]",
            string TagDelete = "", string AttachmentList = "[]", string AttachmentDelete = "", string DiscountList = "[]", string DiscountDelete = "", string HistoryList = "[]", string HistoryDelete = "", string AssessmentList = "[]", string AssessmentDelete = "",
            string CustomerBranchRel_ID = "0",
            string OldPicture = "", HttpPostedFileBase Customer_Picture = null, string returnUrl = "")
        {
            try
            {
                // Free-text identity fields go through the digit and letter conversion and are
                // trimmed before the checks, so duplicate checks compare converted values. The
                // username and the remaining fields are stored as posted.
                CustomerBranchRel_Code = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(CustomerBranchRel_Code)).Trim();
                Customer_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName)).Trim();
                Customer_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName)).Trim();
                Customer_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_NCode)).Trim();
                Customer_Father = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Father)).Trim();
                Customer_LFName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LFName)).Trim();
                Customer_LLName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LLName)).Trim();
                Customer_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Description)).Trim();
                Customer_Address = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Address)).Trim();
                Customer_PostalCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_PostalCode)).Trim();
                Customer_Email = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Email)).Trim();
                Customer_Password = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Password)).Trim();

                // YearID is read here as well because the accounting step below needs the fiscal
                // year's number.
                long branchId = 0, companyId = 0, yearId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                        yearId = long.Parse(cookie["YearID"]);
                }
                var branch = Pub_Branch.SelectPub_Branch(branchId);

                // A code of "0" asks for an automatically assigned code, computed by GetMaxCode
                // from the branch's current highest code.
                if (CustomerBranchRel_Code == "0")
                    CustomerBranchRel_Code = GetMaxCode(branchId);

                bool sendSmsForDefaultPassword = false;

                // The national-code check is only enforced when the selected country is marked as
                // the main one. A non-numeric country value throws into the catch.
                if (Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain && !GlobalFunctions.CheckMelliCode(Customer_NCode))
                {
                    TempData["Error"] = "کد ملی نامعتبر است.";
                    // Each failed check returns before any membership or database change is made.
                    return Redirect(returnUrl);
                }

                // The duplicate checks pass the current Customer_ID so the record being edited is
                // not counted against itself.
                if (Pub_Customer.ExistsCustomerNCode(companyId, Customer_NCode, long.Parse(Customer_ID)))
                {
                    TempData["Error"] = "کد ملی قبلاً استفاده شده است.";
                    return Redirect(returnUrl);
                }

                if (!string.IsNullOrEmpty(Customer_RFID))
                {
                    // ExistsCustomerRFID returns the name of another customer already holding this
                    // RFID, or an empty value when it is free. An empty RFID skips the check.
                    var studentName = Pub_Customer.ExistsCustomerRFID(companyId, Customer_RFID, long.Parse(Customer_ID));
                    if (!string.IsNullOrEmpty(studentName))
                    {
                        TempData["Error"] = "RFID قبلاً به " + studentName + " اختصاص داده شده است.";
                        return Redirect(returnUrl);
                    }
                }

                // File codes must be unique among student relations of this branch, again
                // excluding the current customer.
                if (Pub_CustomerBranchRel.ExistsCustomerCode((byte)CustomerType.Student, long.Parse(Customer_ID), CustomerBranchRel_Code, branchId))
                {
                    TempData["Error"] = "کد پرونده قبلاً استفاده شده است.";
                    return Redirect(returnUrl);
                }

                // The membership user is found by the posted username and created with the posted
                // password when absent. For an existing user, the stored password is read back and
                // changed only when it differs.
                var user = Membership.GetUser(Customer_Username);
                if (user == null)
                    user = Membership.CreateUser(Customer_Username, Customer_Password);
                else
                {
                    // GetPassword supplies the old value that ChangePassword requires. This works
                    // only with a membership provider configured to allow password retrieval.
                    var oldPassword = user.GetPassword();
                    if (oldPassword != Customer_Password)
                        user.ChangePassword(oldPassword, Customer_Password);
                }

                // Email is written to the membership user only when it changed, which avoids an
                // extra UpdateUser call.
                if (user.Email != Customer_Email)
                {
                    user.Email = Customer_Email;
                    Membership.UpdateUser(user);
                }

                if (user != null)
                {
                    if (!Roles.IsUserInRole(user.UserName, "Student"))
                        Roles.AddUserToRole(user.UserName, "Student");

                    // The form checkbox posts "on" when ticked. IsApproved is updated only when it
                    // disagrees with that value, so deactivating a student unapproves the user and
                    // reactivating approves it again.
                    if (((Customer_Active == "on") && !user.IsApproved) || ((Customer_Active != "on") && user.IsApproved))
                    {
                        user.IsApproved = (Customer_Active == "on");
                        Membership.UpdateUser(user);
                    }
                }

                // For a new customer Customer_ID is "0". The condition below only acts when the
                // loaded record has a non-zero ID, that is, when an existing customer is being
                // edited.
                var item = Pub_Customer.SelectPub_Customer(string.Empty, new long?(companyId), long.Parse(Customer_ID), new Guid?());
                // When an existing customer's national code changes, messages of the membership
                // user named by the old code are moved to the current user. That old user is
                // deleted only if CanDeleteAspnetUser allows it, and the true argument also
                // removes its related membership data.
                if (item.Customer_ID != 0 && item.Customer_NCode != Customer_NCode)
                {
                    var oldUser = Membership.GetUser(item.Customer_NCode);
                    if (oldUser != null)
                    {
                        Pub_Message.UpdateMessageUserId(Guid.Parse(oldUser.ProviderUserKey.ToString()), Guid.Parse(user.ProviderUserKey.ToString()));
                        if (Pub_Customer.CanDeleteAspnetUser(Guid.Parse(oldUser.ProviderUserKey.ToString())))
                            Membership.DeleteUser(oldUser.UserName, true);
                    }
                }

                // A welcome SMS is sent later only when the relation loaded here is not already of
                // student kind, so re-saving an existing student relation sends nothing.
                var itemBranchRel = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(long.Parse(CustomerBranchRel_ID));
                if (itemBranchRel.CustomerBranchRel_Kind != (byte)CustomerType.Student)
                    sendSmsForDefaultPassword = true;

                // The customer row is bound to the membership user through its provider key,
                // parsed as a Guid.
                item.Customer_UserID = Guid.Parse(user.ProviderUserKey.ToString());
                item.Customer_Company_Ref = companyId;
                item.Customer_FName = Customer_FName;
                item.Customer_LName = Customer_LName;
                item.Customer_LFName = Customer_LFName;
                item.Customer_LLName = Customer_LLName;
                item.Customer_Father = Customer_Father;
                item.Customer_NCode = Customer_NCode;
                item.Customer_Shsh = Customer_Shsh;
                item.Customer_SerialSh = Customer_SerialSh;
                // Empty dates are stored as null; other values are converted by
                // ConvertPersianDate.
                if (Customer_BirthDay == "")
                    item.Customer_BirthDay = null;
                else
                    item.Customer_BirthDay = GlobalFunctions.ConvertPersianDate(Customer_BirthDay);
                item.Customer_BirthLocation = Customer_BirthLocation;
                item.Customer_ExportFrom = Customer_ExportFrom;
                // Sex and marriage type must be numeric: an empty or non-numeric value makes
                // byte.Parse throw, and the exception message is shown instead of saving.
                item.Customer_Sex = byte.Parse(Customer_Sex);
                item.Customer_MarriageType = byte.Parse(Customer_MarriageType);
                if (Customer_MarriageDate == "")
                    item.Customer_MarriageDate = null;
                else
                    item.Customer_MarriageDate = GlobalFunctions.ConvertPersianDate(Customer_MarriageDate);
                item.Customer_Description = Customer_Description;
                item.Customer_Address = Customer_Address;
                item.Customer_PostalCode = Customer_PostalCode;
                item.Customer_Email = Customer_Email;
                // For each lookup reference below, "0" stands for no selection and is stored as
                // null.
                if (Customer_Diploma_Ref == "0")
                    item.Customer_Diploma_Ref = null;
                else
                    item.Customer_Diploma_Ref = long.Parse(Customer_Diploma_Ref);
                if (Customer_Education_Ref == "0")
                    item.Customer_Education_Ref = null;
                else
                    item.Customer_Education_Ref = long.Parse(Customer_Education_Ref);
                if (Customer_Education_Status == "0")
                    item.Customer_Education_Status = null;
                else
                    item.Customer_Education_Status = byte.Parse(Customer_Education_Status);
                item.Customer_University = Customer_University;
                item.Customer_DiplomaYear = Customer_DiplomaYear;
                item.Customer_Average = Customer_Average;
                if (Customer_Job_Ref == "0")
                    item.Customer_Job_Ref = null;
                else
                    item.Customer_Job_Ref = long.Parse(Customer_Job_Ref);
                item.Customer_JobPlaceName = Customer_JobPlaceName;
                item.Customer_JobPlaceType = Customer_JobPlaceType;
                item.Customer_JobUnit = Customer_JobUnit;
                item.Customer_JobDeanery = Customer_JobDeanery;
                item.Customer_JobHistory = Customer_JobHistory;
                item.Customer_JobPhone = Customer_JobPhone;
                item.Customer_JobEmail = Customer_JobEmail;
                item.Customer_JobAddress = Customer_JobAddress;
                if (Customer_Country_Ref == "0")
                    item.Customer_Country_Ref = null;
                else
                    item.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                if (Customer_Religion_Ref == "0")
                    item.Customer_Religion_Ref = null;
                else
                    item.Customer_Religion_Ref = long.Parse(Customer_Religion_Ref);
                if (Customer_Province_Ref == "0")
                    item.Customer_Province_Ref = null;
                else
                    item.Customer_Province_Ref = long.Parse(Customer_Province_Ref);
                if (Customer_City_Ref == "0")
                    item.Customer_City_Ref = null;
                else
                    item.Customer_City_Ref = long.Parse(Customer_City_Ref);
                // The registration date is set to now on every save, including updates.
                item.Customer_RegDate = DateTime.Now;
                // On every save the student is stored as a person rather than a company, and the
                // barcode, bank, card, Sheba and insurance fields are emptied.
                item.Customer_IsCompany = false;
                item.Customer_Active = (Customer_Active == "on");
                item.Customer_CompanyType = (byte)CompanyType.Noe_1;
                item.Customer_RFID = Customer_RFID;
                item.Customer_Barcode = "";
                item.Customer_Bank = "";
                item.Customer_AccountNo = "";
                item.Customer_CardNo = "";
                item.Customer_Sheba = "";
                item.Customer_InsuranceNo = "";

                // OldPicture carries the picture path the form still shows. An empty value means
                // the picture was removed, so the stored picture's file is deleted before the
                // field is overwritten.
                if (string.IsNullOrEmpty(OldPicture))
                {
                    if (!string.IsNullOrEmpty(item.Customer_Picture))
                    {
                        DeleteUploadedFile(item.Customer_Picture);
                    }
                }
                item.Customer_Picture = OldPicture;
                // A new upload is rejected when it is larger than the branch limit in megabytes,
                // or when ClassAttachment.IsServerExecutable flags its name. For example, a limit
                // of 2 allows up to 2 * 1048576 = 2,097,152 bytes.
                if (Customer_Picture != null)
                {
                    if (Customer_Picture.ContentLength > (branch.Branch_MaxUploadSize * 1048576))
                    {
                        TempData["Error"] = "حجم فایل " + Customer_Picture.FileName + " از " + branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                        return Redirect(returnUrl);
                    }
                    if (ClassAttachment.IsServerExecutable(Customer_Picture.FileName))
                    {
                        TempData["Error"] = "نوع فایل " + Customer_Picture.FileName + " مجاز نیست";
                        return Redirect(returnUrl);
                    }
                    // Files go under /Files/yyyy/MM/dd, and the folder is created on the first
                    // upload that day.
                    var path = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    var absolutePath = "/Files/" + path;
                    if (!System.IO.Directory.Exists(Server.MapPath(absolutePath)))
                        System.IO.Directory.CreateDirectory(Server.MapPath(absolutePath));
                    counter++;
                    // The name is "Student" followed by hour, minute, second, millisecond and the
                    // three-digit counter, keeping the original extension. For example,
                    // 14:05:30.123 with counter 7 gives "Student140530123007.jpg".
                    var fileName = "Student" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") +
                                   DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") +
                                   counter.ToString("000") +
                                   System.IO.Path.GetExtension(Customer_Picture.FileName);
                    Customer_Picture.SaveAs(Server.MapPath(absolutePath + "/" + fileName));
                    // The stored value is the path relative to /Files, which is what
                    // DeleteUploadedFile expects. The previous picture's file is then deleted
                    // because it has been replaced.
                    item.Customer_Picture = path + "/" + fileName;
                    DeleteUploadedFile(OldPicture);
                }
                // item is passed by ref so the insert can hand back the stored record, whose
                // Customer_ID the relation below uses.
                if (Customer_ID == "0")
                    Pub_Customer.InsertPub_Customer(ref item);
                else
                    Pub_Customer.UpdatePub_Customer(item);

                // The relation is rebuilt from the form on every save and forced to student kind.
                // Ok is set and FromWeb cleared for records saved here.
                itemBranchRel.CustomerBranchRel_CustomerGroup_Ref = long.Parse(CustomerGroup_ID);
                itemBranchRel.CustomerBranchRel_Customer_Ref = item.Customer_ID;
                itemBranchRel.CustomerBranchRel_Branch_Ref = branchId;
                itemBranchRel.CustomerBranchRel_Kind = (byte)CustomerType.Student;
                itemBranchRel.CustomerBranchRel_Code = CustomerBranchRel_Code;
                itemBranchRel.CustomerBranchRel_AccCode = long.Parse(CustomerBranchRel_AccCode);
                if (CustomerBranchRel_Reagent_Ref == "0")
                    itemBranchRel.CustomerBranchRel_Reagent_Ref = null;
                else
                    itemBranchRel.CustomerBranchRel_Reagent_Ref = long.Parse(CustomerBranchRel_Reagent_Ref);
                if (CustomerBranchRel_Visitor_Ref == "0")
                    itemBranchRel.CustomerBranchRel_Visitor_Ref = null;
                else
                    itemBranchRel.CustomerBranchRel_Visitor_Ref = long.Parse(CustomerBranchRel_Visitor_Ref);
                if (CustomerBranchRel_Organization_Ref == "0")
                    itemBranchRel.CustomerBranchRel_Organization_Ref = null;
                else
                    itemBranchRel.CustomerBranchRel_Organization_Ref = long.Parse(CustomerBranchRel_Organization_Ref);
                if (MarketingType_ID == "0")
                    itemBranchRel.CustomerBranchRel_MarketingType_Ref = null;
                else
                    itemBranchRel.CustomerBranchRel_MarketingType_Ref = long.Parse(MarketingType_ID);
                itemBranchRel.CustomerBranchRel_Ok = true;
                itemBranchRel.CustomerBranchRel_FromWeb = false;

                // A new relation is refused when the customer already has a student relation in
                // this branch.
                if (CustomerBranchRel_ID == "0")
                {
                    if (BranchCustomer.ExistsBranchCustomer(branchId, item.Customer_ID, (byte)CustomerType.Student))
                    {
                        TempData["Error"] = "اطلاعات قبلاً در این شعبه ثبت شده است.";
                        return Redirect(returnUrl);
                    }
                    Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref itemBranchRel);
                }
                else
                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel(itemBranchRel);


                // Child lists are saved after the customer so they can reference its ID.
                // RegisterExtra collects attachment problems into TempData["Error"].
                RegisterExtra(item.Customer_ID, PhoneList, PhoneDelete, TagList, TagDelete, AttachmentList, AttachmentDelete, DiscountList, DiscountDelete, HistoryList, HistoryDelete, AssessmentList, AssessmentDelete);

                // The welcome SMS is sent after RegisterExtra so newly posted phones are already
                // stored and can receive it.
                if (sendSmsForDefaultPassword)
                    SendWelcomeSms(item, branchId);

                // Accounting setup runs only when the student's group is linked to at least one
                // tafsily group, and only the first link is used.
                var items_TafsilyGroup = Acc_CustomerGroupTafsilyGroup.SelectAllAcc_CustomerGroupTafsilyGroup(long.Parse(CustomerGroup_ID), branchId);
                if (items_TafsilyGroup.Count > 0)
                {
                    // Year_No of the fiscal year from the cookie is passed as the creation value
                    // for the new tafsily and its relations.
                    int day = Pub_Year.SelectPub_Year(yearId).Year_No;
                    var tafsilyGroupId = items_TafsilyGroup.First().CustomerGroupTafsilyGroup_TafsilyGroup_Ref;
                    var tfsilyGroup = Acc_TafsilyGroup.SelectAcc_TafsilyGroup(tafsilyGroupId);
                    // An account code of "0" asks for the next code in the tafsily group, which is
                    // its current maximum plus one; for example 1005 becomes 1006.
                    if (CustomerBranchRel_AccCode == "0")
                        CustomerBranchRel_AccCode = (Acc_Tafsily.SelectAcc_TafsilyMaxCode(tafsilyGroupId, tfsilyGroup.TafsilyGroup_Branch_Ref) + 1).ToString();
                    var tafsily = new Acc_Tafsily();
                    // An existing tafsily with this code in the company and branch is reused.
                    // Otherwise a new one is created, described by the student's first and last
                    // name.
                    if (Acc_Tafsily.ExistsTafsilyCode(companyId, 0, long.Parse(CustomerBranchRel_AccCode), branchId))
                        tafsily = Acc_Tafsily.SelectAcc_Tafsily(companyId, branchId, null, long.Parse(CustomerBranchRel_AccCode));
                    else
                    {
                        tafsily.Tafsily_Branch_Ref = tfsilyGroup.TafsilyGroup_Branch_Ref;
                        tafsily.Tafsily_Code = long.Parse(CustomerBranchRel_AccCode);
                        tafsily.Tafsily_Company_Ref = companyId;
                        tafsily.Tafsily_Des = Customer_FName + " " + Customer_LName;
                        tafsily.Tafsily_TafsilyGroup_Ref = tafsilyGroupId;
                        Acc_Tafsily.InsertAcc_Tafsily(ref tafsily, day);
                    }
                    // Every coding linked to the student's group gets a relation row joining it to
                    // the tafsily and its group, inserted each time this block runs.
                    var items_Coding = Acc_CustomerGroupCoding.SelectAllAcc_CustomerGroupCoding(long.Parse(CustomerGroup_ID), branchId);
                    foreach (var itemCoding in items_Coding)
                    {
                        var itemR = new Acc_Relation();
                        itemR.Relation_Branch_Ref = tfsilyGroup.TafsilyGroup_Branch_Ref;
                        itemR.Relation_Coding_Ref = itemCoding.CustomerGroupCoding_Coding_Ref;
                        itemR.Relation_Create = day;
                        itemR.Relation_TafsilyGroup_Ref = tafsilyGroupId;
                        itemR.Relation_Tafsily_Ref = tafsily.Tafsily_ID;
                        Acc_Relation.InsertAcc_Relation(ref itemR);
                    }
                    // The final account code is written back to the relation. When the tafsily
                    // group has no branch, the relation ID and branch reference are set to 0
                    // before UpdatePub_CustomerBranchRel_AccCode is called.
                    itemBranchRel.CustomerBranchRel_AccCode = long.Parse(CustomerBranchRel_AccCode);
                    itemBranchRel.CustomerBranchRel_ID = tfsilyGroup.TafsilyGroup_Branch_Ref.HasValue ? itemBranchRel.CustomerBranchRel_ID : 0;
                    itemBranchRel.CustomerBranchRel_Branch_Ref = tfsilyGroup.TafsilyGroup_Branch_Ref.HasValue ? itemBranchRel.CustomerBranchRel_Branch_Ref : 0;
                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_AccCode(itemBranchRel);
                }

                // Only existing customers are pushed to the online-class services. Each service
                // reports its error text by ref, and when both fail the second message replaces
                // the first in TempData["Error"].
                if (Customer_ID != "0")
                {
                    var message1 = "";
                    var message2 = "";
                    OnlineClassFunctions.UpdateCustomerData(branch, item, ref message1, ref message2);
                    if (!string.IsNullOrEmpty(message1))
                        TempData["Error"] = "خطا هنگام به روز رسانی کاربر اسکای روم: " + message1;
                    if (!string.IsNullOrEmpty(message2))
                        TempData["Error"] = "خطا هنگام به روز رسانی کاربر ادوبی کانکت: " + message2;
                }

                // The success message is set even when an online-class or attachment error is also
                // present, so the view may show both.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Saves six child collections of a customer. Each list is a JSON array whose items carry
        /// isNew to choose between insert and update, and each delete string is a comma-separated
        /// list of row IDs. Lists are processed in a fixed order, and each stream is closed after
        /// its loop. Malformed JSON, a null list or a bad ID throws to the caller, but attachment
        /// problems are collected as lines in TempData["Error"] instead.
        /// </summary>
        private void RegisterExtra(long customerId, string PhoneList, string PhoneDelete, string TagList, string TagDelete, string AttachmentList, string AttachmentDelete,
              string DiscountList, string DiscountDelete, string HistoryList, string HistoryDelete, string AssessmentList, string AssessmentDelete)
        {
            long branchId = 0, companyId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    companyId = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    branchId = long.Parse(cookie["BranchID"]);
            }
            // The company decides whether an attachment may be saved without a file, and the
            // branch supplies the upload size limit.
            var company = Pub_Company.SelectPub_Company(companyId);
            var branch = Pub_Branch.SelectPub_Branch(branchId);

            // TempData["Error"] starts as an empty string so attachment errors below can be
            // appended with +=. It is reset to null at the end if nothing was added.
            TempData["Error"] = "";
            var phoneStream = new MemoryStream(Encoding.UTF8.GetBytes(PhoneList));
            // With the default "[]" the list is empty and the loop does nothing.
            var resultPhone = (new DataContractJsonSerializer(typeof(List<CustomerPhone>))).ReadObject(phoneStream) as List<CustomerPhone>;
            foreach (var phone in resultPhone)
            {
                var item = phone;
                item.CustomerPhoneRel_Customer_Ref = customerId;
                // Phone numbers get the same digit and letter conversion as the other text fields
                // before saving.
                item.CustomerPhoneRel_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(phone.CustomerPhoneRel_Phone));
                if (phone.isNew)
                    CustomerPhone.InsertPub_CustomerPhoneRel(ref item);
                else
                    CustomerPhone.UpdatePub_CustomerPhoneRel(item);
            }
            phoneStream.Close();
            if (!string.IsNullOrEmpty(PhoneDelete))
            {
                // Split keeps empty entries, so input such as "4,,5" makes long.Parse throw on the
                // empty item.
                foreach (string strId in PhoneDelete.Split(new char[] { ',' }))
                    Pub_CustomerPhoneRel.DeletePub_CustomerPhoneRel(long.Parse(strId));
            }

            var tagStream = new MemoryStream(Encoding.UTF8.GetBytes(TagList));
            var resultTag = (new DataContractJsonSerializer(typeof(List<CustomerTag>))).ReadObject(tagStream) as List<CustomerTag>;
            foreach (var tag in resultTag)
            {
                var item = tag;
                item.CustomerTagRel_Customer_Ref = customerId;
                if (tag.isNew)
                    CustomerTag.InsertPub_CustomerTagRel(ref item);
                else
                    CustomerTag.UpdatePub_CustomerTagRel(item);
            }
            tagStream.Close();
            if (!string.IsNullOrEmpty(TagDelete))
            {
                foreach (string strId in TagDelete.Split(new char[] { ',' }))
                    Pub_CustomerTagRel.DeletePub_CustomerTagRel(long.Parse(strId));
            }

            var discountStream = new MemoryStream(Encoding.UTF8.GetBytes(DiscountList));
            var resultDiscount = (new DataContractJsonSerializer(typeof(List<CustomerDiscount>))).ReadObject(discountStream) as List<CustomerDiscount>;
            foreach (var discount in resultDiscount)
            {
                var item = discount;
                // Discounts are also tied to the current branch, unlike the other child rows.
                item.CustomerDiscountRel_Branch_Ref = branchId;
                item.CustomerDiscountRel_Customer_Ref = customerId;
                if (discount.isNew)
                    CustomerDiscount.InsertPub_CustomerDiscountRel(ref item);
                else
                    CustomerDiscount.UpdatePub_CustomerDiscountRel(item);
            }
            discountStream.Close();
            if (!string.IsNullOrEmpty(DiscountDelete))
            {
                foreach (string strId in DiscountDelete.Split(new char[] { ',' }))
                    Pub_CustomerDiscountRel.DeletePub_CustomerDiscountRel(long.Parse(strId));
            }

            var historyStream = new MemoryStream(Encoding.UTF8.GetBytes(HistoryList));
            var resultHistory = (new DataContractJsonSerializer(typeof(List<Pub_EducationHistory>))).ReadObject(historyStream) as List<Pub_EducationHistory>;
            foreach (var history in resultHistory)
            {
                var item = history;
                item.EducationHistory_Customer_Ref = customerId;
                if (history.isNew)
                    Pub_EducationHistory.InsertPub_EducationHistory(ref item);
                else
                    Pub_EducationHistory.UpdatePub_EducationHistory(item);
            }
            historyStream.Close();
            if (!string.IsNullOrEmpty(HistoryDelete))
            {
                foreach (string strId in HistoryDelete.Split(new char[] { ',' }))
                    Pub_EducationHistory.DeletePub_EducationHistory(long.Parse(strId));
            }

            var assessmentStream = new MemoryStream(Encoding.UTF8.GetBytes(AssessmentList));
            var resultAssessment = (new DataContractJsonSerializer(typeof(List<CourseStudent>))).ReadObject(assessmentStream) as List<CourseStudent>;
            foreach (var assessment in resultAssessment)
            {
                var item = assessment;
                item.CourseStudentRel_Customer_Ref = customerId;
                if (assessment.isNew)
                    CourseStudent.InsertEdu_CourseStudentRel(ref item);
                else
                    CourseStudent.UpdateEdu_CourseStudentRel(item);
            }
            assessmentStream.Close();
            if (!string.IsNullOrEmpty(AssessmentDelete))
            {
                foreach (string strId in AssessmentDelete.Split(new char[] { ',' }))
                    Edu_CourseStudentRel.DeleteEdu_CourseStudentRel(long.Parse(strId));
            }

            var attachmentStream = new MemoryStream(Encoding.UTF8.GetBytes(AttachmentList));
            var resultAttachment = (new DataContractJsonSerializer(typeof(List<CustomerAttachment>))).ReadObject(attachmentStream) as List<CustomerAttachment>;
            // Only new attachments are processed; existing ones are neither updated nor saved
            // again.
            foreach (var attachment in resultAttachment)
            {
                if (attachment.isNew)
                {
                    var item = attachment;
                    item.Attachment_Customer_Ref = customerId;
                    // The uploaded file is looked up in Request.Files by the key held in
                    // Attachment_FileName. When no such upload exists, the item is skipped without
                    // an error.
                    var postedFile = Request.Files[item.Attachment_FileName];
                    if (postedFile != null)
                    {
                        // Checks run in order: too large, then executable (only for non-empty
                        // files), then save. A rejected file adds a line to the error text, and
                        // its record is not inserted.
                        if (postedFile.ContentLength > (branch.Branch_MaxUploadSize * 1048576))
                            TempData["Error"] += "حجم فایل " + postedFile.FileName + " از " + branch.Branch_MaxUploadSize + " مگابایت بیشتر است\n";
                        else if (postedFile.ContentLength != 0 && ClassAttachment.IsServerExecutable(postedFile.FileName))
                            TempData["Error"] += "نوع فایل " + postedFile.FileName + " مجاز نیست\n";
                        else
                        {
                            // An empty upload is inserted with an empty file name only when the
                            // company does not require attachment files; otherwise it is dropped
                            // without a message.
                            if (postedFile.ContentLength == 0)
                            {
                                if (!company.Company_AttachmentFileNecessary)
                                {
                                    item.Attachment_FileName = "";
                                    CustomerAttachment.InsertPub_Attachment(ref item);
                                }
                            }
                            else
                            {
                                var day = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                                var path = "/Files/" + day;
                                if (!System.IO.Directory.Exists(Server.MapPath(path)))
                                    System.IO.Directory.CreateDirectory(Server.MapPath(path));
                                counter++;
                                // Attachment names follow the picture pattern without the
                                // "Student" prefix, for example "140530123008.pdf", and the stored
                                // value is relative to /Files.
                                var fileName = DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") +
                                               DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") +
                                               counter.ToString("000") +
                                               System.IO.Path.GetExtension(postedFile.FileName);
                                postedFile.SaveAs(Server.MapPath(path + "/" + fileName));
                                item.Attachment_FileName = day + "/" + fileName;
                                CustomerAttachment.InsertPub_Attachment(ref item);
                            }
                        }
                    }
                }
            }
            attachmentStream.Close();
            if (!string.IsNullOrEmpty(AttachmentDelete))
            {
                foreach (string strId in AttachmentDelete.Split(new char[] { ',' }))
                {
                    // The record is loaded first so its file can be removed from disk before the
                    // row is deleted.
                    var item = Pub_Attachment.SelectPub_Attachment(long.Parse(strId));
                    DeleteUploadedFile(item.Attachment_FileName);
                    Pub_Attachment.DeletePub_Attachment(long.Parse(strId));
                }
            }

            // Leaving null instead of an empty string means views that test for an error do not
            // show an empty one.
            if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                TempData["Error"] = null;
        }

        /// <summary>
        /// Deletes a file given by a path relative to /Files, but only if its resolved full path
        /// still lies inside the /Files folder. The base folder ends with a separator, so a sibling
        /// such as "/FilesOld" cannot match the prefix. A relative path like "../x" that resolves
        /// outside the folder is ignored. An empty path resolves to the folder itself, which
        /// File.Exists reports as missing, so nothing is deleted.
        /// </summary>
        private void DeleteUploadedFile(string relativePath)
        {
            var baseFolder = Path.GetFullPath(Server.MapPath("/Files")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            if (fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(fullPath))
                System.IO.File.Delete(fullPath);
        }

        /// <summary>
        /// Assigns an RFID to one customer after checking that no other customer of the company
        /// holds it. A blank RFID is refused, and the outcome goes to TempData before the redirect.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult RFIDRegister(string Customer_ID = "0", string Customer_RFID = "", string returnUrl = "")
        {
            try
            {
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }
                if (string.IsNullOrEmpty(Customer_RFID))
                    TempData["Error"] = "RFID وارد نشده است";
                else
                {
                    var studentName = Pub_Customer.ExistsCustomerRFID(companyId, Customer_RFID, long.Parse(Customer_ID));
                    if (string.IsNullOrEmpty(studentName))
                    {
                        // Only the RFID field changes; the rest of the record is written back as
                        // it was loaded.
                        var item = Pub_Customer.SelectPub_Customer(string.Empty, new long?(companyId), long.Parse(Customer_ID), new Guid?());
                        item.Customer_RFID = Customer_RFID;
                        Pub_Customer.UpdatePub_Customer(item);
                        TempData["Message"] = "RFID ثبت شد";
                    }
                    else
                        TempData["Error"] = "RFID قبلاً به " + studentName + " اختصاص داده شده است.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Reuses the listing view to show the students matching a scanned RFID. Every filter and
        /// paging value is fixed to its default, and all matches come back on a single page because
        /// the page size is int.MaxValue.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult RFIDSearch(string Customer_RFID = "")
        {
            var model = new BranchCustomerDataModel();
            ViewBag.Keyword = "";
            ViewBag.Active = "0";
            ViewBag.EducationID = "0";
            ViewBag.MarketingTypeID = "0";
            ViewBag.MarriageType = "0";
            ViewBag.Sex = "0";
            ViewBag.PageCount = 1;
            ViewBag.PageIndex = 1;
            ViewBag.OrderColumn = "BranchCustomer.Customer_ID Desc";
            ViewBag.NewCode = "1";
            try
            {
                long branchId = 0, companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                int intRowCount = 0;
                // No keyword or filters are passed, only an empty order column and the RFID as the
                // last argument.
                model.CustomerList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref intRowCount, companyId, branchId, "",
                    true, "1", null, null, null, null, null, null, null, null, string.Empty, Customer_RFID);

                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(companyId, branchId);
                model.EducationList = Pub_Education.SelectAllPub_Education(companyId);

                // The next free code is still computed so the shared view can offer it, as in
                // Data.
                ViewBag.NewCode = GetMaxCode(branchId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Student/Data.cshtml", model);
        }

        /// <summary>
        /// Sends the first template returned for 5, the branch and true to every phone of the
        /// customer that is marked for SMS. Template fields are first replaced with the customer's
        /// branch data. Nothing is sent when no template is returned.
        /// </summary>
        private void SendWelcomeSms(Pub_Customer customer, long branchId)
        {
            var templates = SmsTemplate.SelectAllSmsTemplate(5, branchId, true);
            if (templates.Count > 0)
            {
                // First() throws when the customer has no student record in this branch. That
                // exception reaches Register's catch.
                var branchCustomer = BranchCustomer.SelectBranchCustomer(customer.Customer_ID, branchId, (byte)CustomerType.Student).First();
                var template = templates.First();
                var smsText = Sms_Field.ReplaceFields(5, template.Template_Text, branchCustomer);
                var objSms = new Sms(branchId);
                foreach (var phone in CustomerPhone.SelectAllCustomerPhone(branchCustomer.Customer_ID))
                {
                    if (phone.CustomerPhoneRel_Sms)
                        objSms.SendSMS(phone.CustomerPhoneRel_Phone, smsText);
                }
            }
        }

        /// <summary>
        /// Sends an SMS text to a comma-separated list of student customer IDs. Only phones whose
        /// type ID is in PhoneTypeList and that are marked for SMS receive it, so an empty
        /// PhoneTypeList sends nothing. The text is filled in per student by
        /// Sms_Field.ReplaceFields. Any exception stops the loop and returns its message as plain
        /// text, and messages already sent stay sent.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string Sms_Text = "", string PhoneTypeList = "", string CustomerList = "")
        {
            try
            {
                string[] phoneTypeIds = new string[0];
                string[] customerIds = new string[0];

                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                // One Sms object for the branch serves every recipient in the loop.
                var objSms = new Sms(branchId);

                if (!string.IsNullOrEmpty(PhoneTypeList))
                    phoneTypeIds = PhoneTypeList.Split(new char[] { ',' });
                if (!string.IsNullOrEmpty(CustomerList))
                    customerIds = CustomerList.Split(new char[] { ',' });

                foreach (var strCustomerId in customerIds)
                {
                    // First() throws when an ID has no student record in this branch, which ends
                    // the whole send with that error.
                    var branchCustomer = BranchCustomer.SelectBranchCustomer(long.Parse(strCustomerId), branchId, (byte)CustomerType.Student).First();
                    var smsText = Sms_Field.ReplaceFields(5, Sms_Text, branchCustomer);
                    foreach (var phone in CustomerPhone.SelectAllCustomerPhone(branchCustomer.Customer_ID))
                    {
                        // Phone types are compared as strings, so the IDs in PhoneTypeList must
                        // match the printed type ID exactly, with no spaces.
                        if (phoneTypeIds.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                            objSms.SendSMS(phone.CustomerPhoneRel_Phone, smsText);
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
        /// Sends an internal message from the signed-in user to each listed student that has a
        /// membership user, with template fields in the body filled per student. Files in
        /// Request.Files are stored once, and the same set is attached to every message. The result
        /// is returned as plain text.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string CustomerList = "", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long branchId = 0, companyId = 0, userId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        userId = long.Parse(cookie["UserID"]);
                }
                // The cookie's UserID identifies a Pub_User row, and the sender is that user's
                // membership key.
                var aspnetUserId = Pub_User.SelectPub_User(userId, new Guid?()).User_UserID;

                string errorMessage = "";
                // A file storage problem is recorded in TempData but does not stop the messages
                // from being sent.
                var messageFiles = Messages.InsertMessageFiles(Request.Files, Server, companyId, ref errorMessage);
                if (!string.IsNullOrEmpty(errorMessage))
                    TempData["Error"] = errorMessage;

                string[] customerIds = new string[0];
                if (!string.IsNullOrEmpty(CustomerList))
                    customerIds = CustomerList.Split(new char[] { ',' });

                foreach (var strCustomerId in customerIds)
                {
                    var branchCustomer = BranchCustomer.SelectBranchCustomer(long.Parse(strCustomerId), branchId, (byte)CustomerType.Student).First();
                    // Students without a linked membership user are skipped.
                    if (branchCustomer.Customer_UserID != Guid.Empty)
                        Messages.SendMessage(Sms_Field.ReplaceFields(5, Message_Body, branchCustomer), companyId, branchId, Message_Subject, aspnetUserId, branchCustomer.Customer_UserID, messageFiles);
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }

        /// <summary>
        /// Exports all students matching the listing filters as a workbook named Students.xlsx. The
        /// filters follow the same "0" means no filter rules as Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public FileResult Excel(string Keyword = "", string Active = "0", string EducationID = "0", string MarketingTypeID = "0", string MarriageType = "0", string Sex = "0")
        {
            // The stream is created before the try so a result can still be returned when the
            // export fails. Any exception is swallowed, and the stream as it stands is returned.
            var memoryStream = new MemoryStream();
            try
            {
                long branchId = 0, companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                string strKeyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                long? intEducationID = null, intMarketingTypeID = null;
                byte? intMarriageType = null, intSex = null;
                bool? blnActive = null;
                if (Active == "1")
                    blnActive = true;
                else if (Active == "2")
                    blnActive = false;
                if (EducationID != "0")
                    intEducationID = long.Parse(EducationID);
                if (MarketingTypeID != "0")
                    intMarketingTypeID = long.Parse(MarketingTypeID);
                if (MarriageType != "0")
                    intMarriageType = byte.Parse(MarriageType);
                if (Sex != "0")
                    intSex = byte.Parse(Sex);
                int intRowCount = 0;
                // All matching rows are loaded on one page with int.MaxValue as page size, and no
                // order column is passed, unlike Data.
                var table = GlobalFunctions.ConvertToDataTable(BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref intRowCount, companyId,
                    branchId, strKeyword, true, "1", null, null, null, blnActive, intEducationID, intMarketingTypeID, intMarriageType, intSex),
                    "Students");
                // Display columns are added next to the raw date and code columns. Birthday gets
                // the text from GlobalFunctions.PersianDate and is left empty for null birthdays;
                // Sex and MarriageType get their text from GlobalFunctions.
                table.Columns.Add("Birthday", Type.GetType("System.String"));
                table.Columns.Add("Sex", Type.GetType("System.String"));
                table.Columns.Add("MarriageType", Type.GetType("System.String"));
                foreach (DataRow row in table.Rows)
                {
                    if (row["Customer_BirthDay"] != DBNull.Value)
                        row["Birthday"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Customer_BirthDay"]));
                    row["Sex"] = GlobalFunctions.GetSex(row["Customer_Sex"]);
                    row["MarriageType"] = GlobalFunctions.GetMarriageType(row["Customer_MarriageType"]);
                }
                // Pairs table column names with the Persian header captions passed to
                // DataTableToExcel.Convert. The three added display columns are listed in place of
                // the raw date and code columns.
                System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection();
                nameValueCollection.Add("Customer_FName", "نام");
                nameValueCollection.Add("Customer_LName", "نام خانوادگی");
                nameValueCollection.Add("Customer_LFName", "نام لاتین");
                nameValueCollection.Add("Customer_LLName", "نام خانوادگی لاتین");
                nameValueCollection.Add("Customer_Father", "نام پدر");
                nameValueCollection.Add("Customer_NCode", "کد ملی");
                nameValueCollection.Add("Customer_Shsh", "شماره شناسنامه");
                nameValueCollection.Add("Customer_SerialSh", "سریال شناسنامه");
                nameValueCollection.Add("Birthday", "تاریخ تولد");
                nameValueCollection.Add("Customer_BirthLocation", "محل تولد");
                nameValueCollection.Add("Customer_ExportFrom", "صادره از");
                nameValueCollection.Add("Sex", "جنسیت");
                nameValueCollection.Add("MarriageType", "وضعیت تاهل");
                nameValueCollection.Add("Customer_PostalCode", "کد پستی");
                nameValueCollection.Add("Customer_Address", "آدرس");
                nameValueCollection.Add("Customer_Description", "شرح");
                nameValueCollection.Add("Diploma_Name", "مدرک");
                nameValueCollection.Add("Education_Name", "رشته");
                nameValueCollection.Add("Job_Name", "شغل");
                memoryStream = DataTableToExcel.Convert(table, nameValueCollection);
            }
            catch { }
            return File(memoryStream, "application/ms-excel", "Students.xlsx");
        }
    }
}
