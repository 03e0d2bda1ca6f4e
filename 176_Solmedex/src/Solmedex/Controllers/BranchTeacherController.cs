/*
 * Serves the branch-side pages that list, register, edit and delete teachers, who are stored as
 * customers linked to a branch through a relation of kind Akhz. Every action rebuilds its company,
 * branch, year or user id from the decrypted "Solmedex" cookie, and any id that is missing stays
 * 0. Register is the main path: it normalises the posted text, runs uniqueness checks, syncs the
 * membership user and its role, saves the customer and its branch relation, hands the child lists
 * to RegisterExtra, and can then create accounting records. The other actions handle course links,
 * class-type prices, time schedules, RFID, combo lists, SMS and internal messages. Results reach
 * the views through TempData "Error"/"Message" and ViewBag values.
 */
namespace Solmedex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Security;
    using QuameTia;

    /// <summary>
    /// Each action is limited to users in the Branch role and catches its own exceptions, so a
    /// failure shows up as a TempData or content message instead of an error page.
    /// </summary>
    public class BranchTeacherController : Controller
    {
        /// <summary>
        /// Per-instance sequence number appended to uploaded file names. Two files saved in the
        /// same millisecond during one request still get different names, because Register and
        /// RegisterExtra both increment it.
        /// </summary>
        int counter = 0;

        #region -- Delete --

        /// <summary>
        /// Removes one customer-branch relation and, when the customer has no Akhz relation left,
        /// takes the Teacher role away from the matching membership user. Any failure is reported
        /// through TempData["Error"], and the method always redirects.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // A non-local or empty return URL becomes "/", so the redirect at the end always stays
            // on this site.
            returnUrl = this.LocalReturnUrl(returnUrl);

            try
            {
                // A non-empty result lists the places where the record is still used, and the
                // delete is refused.
                string deleteMessage = BranchCustomer.CanDeleteBranchCustomer(ID);

                if (!string.IsNullOrEmpty(deleteMessage))
                {
                    // Dashes and spaces are trimmed from both ends of the usage list. For example,
                    // "- Invoices - " is shown as "Invoices".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deleteMessage.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    // The relation is read before it is deleted, because its customer reference is
                    // needed for the role check that follows.
                    Pub_CustomerBranchRel branchRel = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(ID);
                    Pub_CustomerBranchRel.DeletePub_CustomerBranchRel(ID);

                    // Relations are counted across all branches for this customer, and only those
                    // of kind Akhz count. The role is removed only when none are left, so a
                    // teacher linked to another branch keeps it.
                    if (Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(branchRel.CustomerBranchRel_Customer_Ref).Where(x => x.CustomerBranchRel_Kind == (byte)Kind.Akhz).ToList().Count == 0)
                    {
                        // The membership user is looked up by the customer's national code, which
                        // serves as the user name here.
                        Pub_Customer cus = Pub_Customer.SelectPub_Customer(string.Empty, null, branchRel.CustomerBranchRel_Customer_Ref, null);
                        if (Roles.IsUserInRole(cus.Customer_NCode, "Teacher"))
                        {
                            Roles.RemoveUserFromRole(cus.Customer_NCode, "Teacher");
                        }
                    }
                    
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Returns returnUrl when UrlHelper.IsLocalUrl accepts it and "/" otherwise. Null, empty
        /// and absolute external URLs all give "/".
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            return this.Url.IsLocalUrl(returnUrl) ? returnUrl : "/";
        }

        /// <summary>
        /// Deletes a stored picture given as a path relative to /Files. Nothing is deleted when the
        /// resolved path falls outside that folder or the file is absent.
        /// </summary>
        private void DeletePicture(string picture)
        {
            // GetFullPath collapses segments such as "..", so the prefix test below compares real
            // locations and not raw text.
            string picturePath = Path.GetFullPath(this.Server.MapPath("/Files/" + picture));
            // A single trailing separator is forced here so that a sibling folder whose name
            // begins with "Files" does not pass the StartsWith test.
            string filesRoot = Path.GetFullPath(this.Server.MapPath("/Files/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            if (picturePath.StartsWith(filesRoot, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(picturePath))
            {
                System.IO.File.Delete(picturePath);
            }
        }

        #endregion

        #region -- Data --

        /// <summary>
        /// Returns one page of the branch's teacher list. The string filters use "0" to mean "no
        /// filter", and each chosen filter value is echoed to ViewBag so the view can rebuild the
        /// form and pager.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(
            int PageIndex = 1,
            string Keyword = "",
            string Active = "0",
            string MarriageType = "0",
            string Sex = "0",
            string CustomerGroupID = "0",
            string PageSize = "10",
            string OrderColumn = "BranchCustomer.Customer_ID Desc")
        {
            // Starts empty so the view still gets a list when parsing or the query throws.
            List<BranchCustomer> lstBranchCustomer = new List<BranchCustomer>();

            // These ViewBag values are set before the try, so they reach the view even when the
            // query fails.
            this.ViewBag.Keyword = Keyword;
            this.ViewBag.Active = Active;
            this.ViewBag.MarriageType = MarriageType;
            this.ViewBag.Sex = Sex;
            this.ViewBag.CustomerGroupID = CustomerGroupID;
            this.ViewBag.CustomerID = 0;
            this.ViewBag.PageSize = PageSize;
            this.ViewBag.PageCount = 0;
            this.ViewBag.PageIndex = 0;
            this.ViewBag.OrderColumn = OrderColumn;

            // Default next personnel code, which is replaced by GetMaxCode once the branch id is
            // known.
            this.ViewBag.NewCode = "1";

            try
            {
                long branchId = 0;
                long companyId = 0;

                // Missing cookie values leave both ids at 0, and the query then runs with those
                // zeros.
                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["BranchID"]))
                    {
                        branchId = long.Parse(ck["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyId = long.Parse(ck["CompanyID"]);
                    }
                }

                // A non-numeric PageSize throws FormatException here, and the catch then returns
                // an empty list.
                int pgSize = int.Parse(PageSize);

                // The keyword is normalised the same way Register normalises stored values:
                // Persian/Arabic digits become English, then Arabic letters become Persian. This
                // makes a search typed with either keyboard match the stored text.
                string keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                byte? marriageType = null;
                byte? sex = null;
                bool? active = null;
                long? customerGroupId = null;

                // Active maps "1" to true and "2" to false. Any other value leaves it null,
                // meaning both states are listed.
                if (Active == "1")
                {
                    active = true;
                }
                else if (Active == "2")
                {
                    active = false;
                }

                // Non-zero codes are parsed as byte or long. A value that does not fit, such as
                // "300" for a byte, throws and goes to the catch.
                if (MarriageType != "0")
                {
                    marriageType = byte.Parse(MarriageType);
                }

                if (Sex != "0")
                {
                    sex = byte.Parse(Sex);
                }

                if (CustomerGroupID != "0")
                {
                    customerGroupId = long.Parse(CustomerGroupID);
                }

                int pgIndex = PageIndex;

                // Page numbers of 0 or below are treated as page 1.
                if (pgIndex <= 0)
                {
                    pgIndex = 1;
                }

                int recordCount = 0;

                // recordCount is filled by reference with the total number of matches, and that
                // total drives the page count.
                lstBranchCustomer = BranchCustomer.SelectAllBranchCustomer(pgIndex, pgSize, ref recordCount, companyId, branchId, keyword, true, "2", null, null, customerGroupId, active, null, null, marriageType, sex, OrderColumn);

                // pgCount is 0 when nothing matches, so the clamp below is skipped and page 1 is
                // kept.
                int pgCount = GlobalFunctions.GetPageCount(recordCount, pgSize);

                // When the requested page is past the end, the query runs again for the last page.
                // For example, with a page count of 3 and page 5 requested, page 3 is loaded and
                // reported.
                if (pgIndex > pgCount && pgCount > 0)
                {
                    pgIndex = pgCount;

                    lstBranchCustomer = BranchCustomer.SelectAllBranchCustomer(pgIndex, pgSize, ref recordCount, companyId, branchId, keyword, true, "2", null, null, customerGroupId, active, null, null, marriageType, sex, OrderColumn);
                }

                this.ViewBag.PageCount = pgCount;
                this.ViewBag.PageIndex = pgIndex;
                // The next free personnel code is offered to the view for a new teacher form.
                this.ViewBag.NewCode = this.GetMaxCode(branchId);

                // The first row's id lets the view preselect a record, and 0 means the list is
                // empty.
                this.ViewBag.CustomerID = lstBranchCustomer.Count > 0 ? lstBranchCustomer.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            return this.PartialView("~/Views/Branch/Teacher/Data.cshtml", lstBranchCustomer);
        }

        /// <summary>
        /// Builds the next personnel code for Akhz relations in a branch from the current maximum
        /// code. Every run of digits in that code is increased by one, and the letters around it
        /// are kept.
        /// </summary>
        private string GetMaxCode(long branchId)
        {
            // The maximum comes back as a string, so codes may mix letters and digits.
            string customerMaxCode = Pub_CustomerBranchRel.SelectCustomerMaxCode(branchId, (byte)Kind.Akhz);

            // A branch with no code yet starts at "1".
            if (string.IsNullOrEmpty(customerMaxCode))
            {
                customerMaxCode = "1";
            }
            else
            {
                // Each digit run is replaced on its own. For example, "T099" becomes "T100" and
                // "A9B19" becomes "A10B20", while leading zeros are lost, so "T009" becomes "T10".
                customerMaxCode = Regex.Replace(customerMaxCode, @"\d+", m =>
                {
                    // decimal is used so long digit runs beyond the range of long still parse. F0
                    // prints the result without a decimal part.
                    return (decimal.Parse(m.Value) + decimal.One).ToString("F0");
                });
            }

            return customerMaxCode;
        }

        #endregion

        #region -- Index --

        /// <summary>
        /// Renders the teacher form page with every lookup list the form needs, plus the company's
        /// password settings and the id of the teacher organisational level.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // The model is created before the try, so the catch can still render the view with
            // whatever lists were filled before the failure.
            CustomerModel customer = new CustomerModel();

            // Defaults used by the view when loading fails part way.
            this.ViewBag.GroupID = 0;
            this.ViewBag.TeacherOrgLevelID = 0;
            this.ViewBag.PasswordType = 0;
            this.ViewBag.DefaultPassword = "";
            this.ViewBag.PageIndex = PageIndex;

            try
            {
                long branchId = 0;
                long companyId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyId = long.Parse(ck["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(ck["BranchID"]))
                    {
                        branchId = long.Parse(ck["BranchID"]);
                    }
                }

                // Company settings supply the password type and default password shown in ViewBag
                // below.
                Pub_Company company = Pub_Company.SelectPub_Company(companyId);

                // Country, province and city lists are not filtered by company, while the lists
                // that follow are.
                customer.CountryList = Pub_Country.SelectAllPub_Country();
                customer.ProvinceList = Pub_Province.SelectAllPub_Province();
                customer.CityList = Pub_City.SelectAllPub_City();
                customer.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(companyId);
                customer.EducationList = Pub_Education.SelectAllPub_Education(companyId);
                customer.JobList = Pub_Job.SelectAllPub_Job(companyId);
                customer.ReligionList = Pub_Religion.SelectAllPub_Religion(companyId);
                customer.AttachmentTypeList = Pub_AttachmentType.SelectAllPub_AttachmentType(companyId, null, true, null, null);
                customer.OrgLevelList = Pub_OrgLevel.SelectAllPub_OrgLevel(companyId);
                customer.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(companyId, true);
                // Field list for the Teacher message type. The form offers these placeholders,
                // which Sms_Field.ReplaceFields later fills in per customer.
                customer.FieldList = Sms_Field.SelectAllSms_Field((long)Sms_TypeDB.enumSms_Type.Teacher);
                customer.GradeList = Pub_Grade.SelectAllPub_Grade(companyId);
                // Required-field rules for this company's form, selected by the Model form kind.
                customer.RequiredFieldList = Pub_RequiredField.SelectAllPub_RequiredField(companyId, (byte)RequiredForm.Model);
                customer.ReportList = Pub_Report.SelectAllPub_Report(companyId, branchId, null, true);

                // First throws when the company has no organisational level of type Teacher. The
                // catch then shows that error and renders the page without the password settings.
                this.ViewBag.TeacherOrgLevelID = customer.OrgLevelList.First(x => x.OrgLevel_Type == (byte)OrgLevelType.Teacher).OrgLevel_ID;
                this.ViewBag.PasswordType = company.Company_PasswordType;
                this.ViewBag.DefaultPassword = company.Company_DefaultPassword;

                return this.View("~/Views/Branch/Teacher/Index.cshtml", customer);
            }
            catch (Exception ex)
            {
                // The model lists that were filled before the exception are kept, and the rest
                // stay at their defaults.
                this.TempData["Error"] = ex.Message;

                return this.View("~/Views/Branch/Teacher/Index.cshtml", customer);
            }
        }

        #endregion

        #region -- Register --

        /// <summary>
        /// Creates or updates a teacher from the posted form. Customer_ID "0" means a new customer
        /// and CustomerBranchRel_ID "0" means a new branch relation. Checks run first and stop with
        /// a redirect on the first failure. Then the membership user, customer, branch relation,
        /// child lists, accounting records and online-class accounts are saved in that order, and
        /// the customer id produced by an insert is needed by every later step.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string Customer_ID = "0",
            string CustomerGroup_ID = "0",
            string CustomerBranchRel_Code = "", string Customer_FName = "", string Customer_LName = "", string Customer_LFName = "", string Customer_LLName = "", string Customer_Father = "", string Customer_NCode = "", string Customer_Shsh = "", string Customer_SerialSh = "", string Customer_BirthDay = "", string Customer_BirthLocation = "", string Customer_ExportFrom = "", string Customer_Sex = "",
            string Customer_MarriageType = "", string Customer_MarriageDate = "", string Customer_Description = "", string Customer_Address = "", string Customer_PostalCode = "", string Customer_Email = "",
            string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_Education_Status = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "0", string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobPhone = "", string Customer_JobAddress = "",
            string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string Customer_Active = "",
            string Customer_Bank = "", string Customer_AccountNo = "", string Customer_CardNo = "", string Customer_Sheba = "", string Customer_InsuranceNo = "", string Customer_Children = "0",
            string Customer_Username = "", string Customer_Password = "", string CustomerBranchRel_ID = "0", string CustomerBranchRel_AccCode = "0",
            string PhoneList = "[]", string PhoneDelete = "", string OrgLevelList = "[]", string OrgLevelDelete = "",
            string AttachmentList = "[]", string AttachmentDelete = "", string HistoryList = "[]", string HistoryDelete = "", string GradeList = "[]", string GradeDelete = "", string OldPicture = "",
            HttpPostedFileBase Customer_Picture = null, string returnUrl = "")
        {
            // The return URL is made local up front, because every exit path below redirects to
            // it.
            returnUrl = this.LocalReturnUrl(returnUrl);

            try
            {
                // The same digit and letter normalisation is applied to the text fields used for
                // searching and uniqueness checks. The national code check and the duplicate
                // checks below therefore compare normalised values.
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
                // The password is normalised too, so a password typed with Persian digits ends up
                // stored with English digits.
                Customer_Password = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Password)).Trim();
                Customer_AccountNo = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_AccountNo)).Trim();
                Customer_CardNo = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_CardNo)).Trim();
                Customer_Sheba = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Sheba)).Trim();

                // Ids come from the decrypted cookie, and yearId is only needed for the accounting
                // step further down.
                long branchId = 0;
                long companyId = 0;
                long yearId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyId = long.Parse(ck["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(ck["BranchID"]))
                    {
                        branchId = long.Parse(ck["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(ck["YearID"]))
                    {
                        yearId = long.Parse(ck["YearID"]);
                    }
                }

                // The branch is loaded early because its upload size limit is needed for the
                // picture and for RegisterExtra's attachments.
                Pub_Branch branch = Pub_Branch.SelectPub_Branch(branchId);

                // A code of "0" asks for an automatic code, which is the branch's current maximum
                // plus one (see GetMaxCode).
                if (CustomerBranchRel_Code == "0")
                {
                    CustomerBranchRel_Code = this.GetMaxCode(branchId);
                }

                // A Customer_Country_Ref that is not a number throws here, before any data is
                // written.
                Pub_Country country = Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref));

                // The national code is validated only for a country marked as main. Customers from
                // other countries skip this check.
                if (country.Country_IsMain && !GlobalFunctions.CheckMelliCode(Customer_NCode))
                {
                    this.TempData["Error"] = "کد ملی نامعتبر است.";

                    return this.Redirect(returnUrl);
                }

                // The national code must be unique within the company. The customer's own id is
                // passed so that saving an existing record does not clash with itself.
                if (Pub_Customer.ExistsCustomerNCode(companyId, Customer_NCode, long.Parse(Customer_ID)))
                {
                    this.TempData["Error"] = "کد ملی قبلاً استفاده شده است.";

                    return this.Redirect(returnUrl);
                }

                // The personnel code must be unique among Akhz relations of this branch, again
                // excluding this customer.
                if (Pub_CustomerBranchRel.ExistsCustomerCode((byte)Kind.Akhz, long.Parse(Customer_ID), CustomerBranchRel_Code, branchId))
                {
                    this.TempData["Error"] = "کد پرسنلی قبلاً استفاده شده است.";

                    return this.Redirect(returnUrl);
                }

                // The user name belongs to someone else when a membership user with that name
                // exists and is not the one linked to this customer. For a new customer (id 0),
                // any existing user with that name is a conflict, unless the lookup for id 0
                // returns a user id that matches.
                MembershipUser aspnetUser = Membership.GetUser(Customer_Username);

                if (aspnetUser != null && Pub_Customer.SelectPub_Customer(string.Empty, companyId, long.Parse(Customer_ID), null).Customer_UserID != Guid.Parse(aspnetUser.ProviderUserKey.ToString()))
                {
                    this.TempData["Error"] = "نام کاربری قبلاً استفاده شده است.";

                    return this.Redirect(returnUrl);
                }

                // A new membership user is created only when the name is free. Otherwise the
                // existing user is reused and its password is brought in line with the form.
                if (aspnetUser == null)
                {
                    aspnetUser = Membership.CreateUser(Customer_Username, Customer_Password);
                }
                else
                {
                    // GetPassword only works when the membership provider stores retrievable
                    // passwords. The stored password is compared so that ChangePassword is called
                    // only when the value differs.
                    string pass = aspnetUser.GetPassword();

                    if (pass != Customer_Password)
                    {
                        aspnetUser.ChangePassword(pass, Customer_Password);
                    }
                }

                // The email is written only when it changed, which avoids an extra UpdateUser
                // call.
                if (aspnetUser.Email != Customer_Email)
                {
                    aspnetUser.Email = Customer_Email;

                    Membership.UpdateUser(aspnetUser);
                }

                if (aspnetUser != null)
                {
                    // Every saved teacher user is placed in the Teacher role. Delete removes the
                    // role once the last Akhz relation is gone.
                    if (!Roles.IsUserInRole(aspnetUser.UserName, "Teacher"))
                    {
                        Roles.AddUserToRole(aspnetUser.UserName, "Teacher");
                    }

                    // Checkbox fields post "on" when ticked and nothing when not, so any other
                    // value means inactive.
                    bool approved = Customer_Active == "on";

                    // The approval flag is written only when it differs from the form's active
                    // state, so an unchanged user is not updated again.
                    if ((approved && !aspnetUser.IsApproved) || (!approved && aspnetUser.IsApproved))
                    {
                        aspnetUser.IsApproved = approved;

                        Membership.UpdateUser(aspnetUser);
                    }
                }

                // Loads the stored customer. For Customer_ID "0" the returned object is treated as
                // new, and the Customer_ID 0 check below depends on that.
                Pub_Customer pubCustomer = Pub_Customer.SelectPub_Customer(string.Empty, companyId, long.Parse(Customer_ID), null);

                // The national code changed on an existing customer, so the membership user named
                // after the old code is handled next.
                if (pubCustomer.Customer_ID != 0 && pubCustomer.Customer_NCode != Customer_NCode)
                {
                    MembershipUser oldUser = Membership.GetUser(pubCustomer.Customer_NCode);

                    if (oldUser != null)
                    {
                        // Messages are moved from the old user to the current one before the old
                        // user can be deleted, so the history stays with the teacher.
                        Pub_Message.UpdateMessageUserId(Guid.Parse(oldUser.ProviderUserKey.ToString()), Guid.Parse(aspnetUser.ProviderUserKey.ToString()));

                        // The old user is deleted only when the data layer reports that nothing
                        // else refers to it. Passing true to DeleteUser also removes its related
                        // membership data.
                        if (Pub_Customer.CanDeleteAspnetUser(Guid.Parse(oldUser.ProviderUserKey.ToString())))
                        {
                            Membership.DeleteUser(oldUser.UserName, true);
                        }
                    }
                }

                // For CustomerBranchRel_ID "0" this is treated as a new relation and inserted
                // further down.
                Pub_CustomerBranchRel branchRel = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(long.Parse(CustomerBranchRel_ID));

                // The customer is linked to the membership user created or found above.
                pubCustomer.Customer_UserID = Guid.Parse(aspnetUser.ProviderUserKey.ToString());
                pubCustomer.Customer_Company_Ref = companyId;
                pubCustomer.Customer_FName = Customer_FName;
                pubCustomer.Customer_LName = Customer_LName;
                pubCustomer.Customer_LFName = Customer_LFName;
                pubCustomer.Customer_LLName = Customer_LLName;
                pubCustomer.Customer_Father = Customer_Father;
                pubCustomer.Customer_NCode = Customer_NCode;
                pubCustomer.Customer_Shsh = Customer_Shsh;
                pubCustomer.Customer_SerialSh = Customer_SerialSh;

                // An empty date becomes null. Any other value goes through the Persian-calendar
                // conversion.
                if (Customer_BirthDay == "")
                {
                    pubCustomer.Customer_BirthDay = null;
                }
                else
                {
                    pubCustomer.Customer_BirthDay = GlobalFunctions.ConvertPersianDate(Customer_BirthDay);
                }

                pubCustomer.Customer_BirthLocation = Customer_BirthLocation;
                pubCustomer.Customer_ExportFrom = Customer_ExportFrom;
                // Sex and marriage type are required: an empty or non-numeric value throws and
                // ends the save with the exception message. Earlier membership changes are not
                // undone.
                pubCustomer.Customer_Sex = byte.Parse(Customer_Sex);
                pubCustomer.Customer_MarriageType = byte.Parse(Customer_MarriageType);

                if (Customer_MarriageDate == "")
                {
                    pubCustomer.Customer_MarriageDate = null;
                }
                else
                {
                    pubCustomer.Customer_MarriageDate = GlobalFunctions.ConvertPersianDate(Customer_MarriageDate);
                }

                pubCustomer.Customer_Description = Customer_Description;
                pubCustomer.Customer_Address = Customer_Address;
                pubCustomer.Customer_PostalCode = Customer_PostalCode;
                pubCustomer.Customer_Email = Customer_Email;

                // For each lookup reference below, "0" means no selection and is stored as null.
                if (Customer_Diploma_Ref == "0")
                {
                    pubCustomer.Customer_Diploma_Ref = null;
                }
                else
                {
                    pubCustomer.Customer_Diploma_Ref = long.Parse(Customer_Diploma_Ref);
                }

                if (Customer_Education_Ref == "0")
                {
                    pubCustomer.Customer_Education_Ref = null;
                }
                else
                {
                    pubCustomer.Customer_Education_Ref = long.Parse(Customer_Education_Ref);
                }

                if (Customer_Education_Status == "0")
                {
                    pubCustomer.Customer_Education_Status = null;
                }
                else
                {
                    pubCustomer.Customer_Education_Status = byte.Parse(Customer_Education_Status);
                }

                pubCustomer.Customer_University = Customer_University;
                pubCustomer.Customer_DiplomaYear = Customer_DiplomaYear;
                pubCustomer.Customer_Average = Customer_Average;

                if (Customer_Job_Ref == "0")
                {
                    pubCustomer.Customer_Job_Ref = null;
                }
                else
                {
                    pubCustomer.Customer_Job_Ref = long.Parse(Customer_Job_Ref);
                }

                pubCustomer.Customer_JobPlaceName = Customer_JobPlaceName;
                pubCustomer.Customer_JobPlaceType = Customer_JobPlaceType;
                pubCustomer.Customer_JobUnit = Customer_JobUnit;
                pubCustomer.Customer_JobDeanery = Customer_JobDeanery;
                pubCustomer.Customer_JobHistory = Customer_JobHistory;
                pubCustomer.Customer_JobPhone = Customer_JobPhone;
                pubCustomer.Customer_JobEmail = Customer_JobEmail;
                pubCustomer.Customer_JobAddress = Customer_JobAddress;

                // Country "0" has already been through SelectPub_Country above. Here it is only
                // turned into a null reference.
                if (Customer_Country_Ref == "0")
                {
                    pubCustomer.Customer_Country_Ref = null;
                }
                else
                {
                    pubCustomer.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                }

                if (Customer_Religion_Ref == "0")
                {
                    pubCustomer.Customer_Religion_Ref = null;
                }
                else
                {
                    pubCustomer.Customer_Religion_Ref = long.Parse(Customer_Religion_Ref);
                }

                if (Customer_Province_Ref == "0")
                {
                    pubCustomer.Customer_Province_Ref = null;
                }
                else
                {
                    pubCustomer.Customer_Province_Ref = long.Parse(Customer_Province_Ref);
                }

                if (Customer_City_Ref == "0")
                {
                    pubCustomer.Customer_City_Ref = null;
                }
                else
                {
                    pubCustomer.Customer_City_Ref = long.Parse(Customer_City_Ref);
                }

                // Fixed values for every record saved through this form: it is a teacher, a person
                // and not a company, with company type Noe_1.
                pubCustomer.Customer_IsTeacher = true;
                // The registration date is reset to now on every save, for updates as well as
                // inserts.
                pubCustomer.Customer_RegDate = DateTime.Now;
                pubCustomer.Customer_IsCompany = false;
                // Customer_Active follows the same "on" rule as the membership approval set above.
                pubCustomer.Customer_Active = Customer_Active == "on";
                pubCustomer.Customer_CompanyType = (byte)CompanyType.Noe_1;
                pubCustomer.Customer_RFID = "";
                pubCustomer.Customer_Barcode = "";
                pubCustomer.Customer_Bank = Customer_Bank;
                pubCustomer.Customer_AccountNo = Customer_AccountNo;
                pubCustomer.Customer_CardNo = Customer_CardNo;
                pubCustomer.Customer_Sheba = Customer_Sheba;
                pubCustomer.Customer_InsuranceNo = Customer_InsuranceNo;
                pubCustomer.Customer_Children = byte.Parse(Customer_Children);

                // The current stored path is kept so the old file can be removed once it is
                // replaced or cleared.
                string storedPicture = pubCustomer.Customer_Picture;

                // An empty OldPicture with a stored picture means the form cleared the picture, so
                // the file is deleted.
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(storedPicture))
                {
                    this.DeletePicture(storedPicture);
                }

                // OldPicture is the path the form wants to keep, and a new upload below overrides
                // it.
                pubCustomer.Customer_Picture = OldPicture;

                // Customer_Picture is null when no file was posted.
                if (Customer_Picture != null)
                {
                    // Branch_MaxUploadSize is in megabytes. For example, 2 allows up to 2 ×
                    // 1,048,576 = 2,097,152 bytes.
                    if (Customer_Picture.ContentLength > branch.Branch_MaxUploadSize * (1024 * 1024))
                    {
                        this.TempData["Error"] = "حجم فایل " + Customer_Picture.FileName + " از " + branch.Branch_MaxUploadSize + " مگابایت بیشتر است";

                        return this.Redirect(returnUrl);
                    }

                    // The file name is checked against the server-executable extension rule before
                    // anything is written to disk.
                    if (ClassAttachment.IsServerExecutable(Customer_Picture.FileName))
                    {
                        this.TempData["Error"] = "نوع فایل " + Customer_Picture.FileName + " مجاز نیست";

                        return this.Redirect(returnUrl);
                    }

                    // Uploads go into a year/month/day folder under /Files, with month and day
                    // padded to two digits.
                    string folderName = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string folderUploadPath = "/Files/" + folderName;

                    if (!System.IO.Directory.Exists(this.Server.MapPath(folderUploadPath)))
                    {
                        System.IO.Directory.CreateDirectory(this.Server.MapPath(folderUploadPath));
                    }

                    // The counter is increased before the name is built, so the first file in a
                    // request gets suffix 001.
                    counter++;

                    // The name is "Teacher" + HHmmssfff + a three-digit counter + the original
                    // extension. For example, 14:05:09.042 with counter 1 and a .jpg file gives
                    // Teacher140509042001.jpg.
                    string name = "Teacher" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + counter.ToString("000") + Path.GetExtension(Customer_Picture.FileName);

                    Customer_Picture.SaveAs(this.Server.MapPath(folderUploadPath + "/" + name));

                    // The stored path is relative to /Files, which is the form DeletePicture
                    // expects.
                    pubCustomer.Customer_Picture = folderName + "/" + name;

                    // The previous file is removed only after the new one is saved, so a failed
                    // SaveAs leaves the old picture in place.
                    if (!string.IsNullOrEmpty(storedPicture))
                    {
                        this.DeletePicture(storedPicture);
                    }
                }

                // InsertPub_Customer fills Customer_ID by reference. The branch relation, child
                // lists and accounting steps below all use that id.
                if (Customer_ID == "0")
                {
                    Pub_Customer.InsertPub_Customer(ref pubCustomer);
                }
                else
                {
                    Pub_Customer.UpdatePub_Customer(pubCustomer);
                }

                // The relation is filled after the customer is saved so that it can take the new
                // customer id.
                branchRel.CustomerBranchRel_CustomerGroup_Ref = long.Parse(CustomerGroup_ID);
                branchRel.CustomerBranchRel_Customer_Ref = pubCustomer.Customer_ID;
                branchRel.CustomerBranchRel_Branch_Ref = branchId;
                branchRel.CustomerBranchRel_Kind = (byte)Kind.Akhz;
                branchRel.CustomerBranchRel_Code = CustomerBranchRel_Code;
                // This is the posted account code, "0" when it is to be generated. The final code
                // is written again by the accounting step below.
                branchRel.CustomerBranchRel_AccCode = long.Parse(CustomerBranchRel_AccCode);
                branchRel.CustomerBranchRel_Reagent_Ref = null;
                branchRel.CustomerBranchRel_Visitor_Ref = null;
                branchRel.CustomerBranchRel_MarketingType_Ref = null;
                branchRel.CustomerBranchRel_Ok = true;
                branchRel.CustomerBranchRel_FromWeb = false;
                
                // A new relation is inserted only when the customer has no Akhz relation in this
                // branch yet. When one exists, the save stops here, with the customer already
                // saved.
                if (CustomerBranchRel_ID == "0")
                {
                    if (BranchCustomer.ExistsBranchCustomer(branchId, pubCustomer.Customer_ID, (byte)Kind.Akhz))
                    {
                        this.TempData["Error"] = "اطلاعات قبلاً در این شعبه ثبت شده است.";

                        return this.Redirect(returnUrl);
                    }
                    
                    Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref branchRel);
                }
                else
                {
                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel(branchRel);
                }

                // Child lists (phones, organisational levels, attachments, education history,
                // grades) are saved after the customer id is known. Its exceptions go to the catch
                // below.
                this.RegisterExtra(pubCustomer.Customer_ID, PhoneList, PhoneDelete, OrgLevelList, OrgLevelDelete, AttachmentList, AttachmentDelete, HistoryList, HistoryDelete, GradeList, GradeDelete);

                // Accounting records are created only when the customer group is mapped to at
                // least one tafsily group in this branch, and only the first mapping is used.
                List<Acc_CustomerGroupTafsilyGroup> lstCustomerGroupTafsilyGroup = Acc_CustomerGroupTafsilyGroup.SelectAllAcc_CustomerGroupTafsilyGroup(long.Parse(CustomerGroup_ID), branchId);

                if (lstCustomerGroupTafsilyGroup.Count > 0)
                {
                    // The year number comes from the YearID cookie and is stored on the new
                    // tafsily and relation rows.
                    int year = Pub_Year.SelectPub_Year(yearId).Year_No;

                    // Only the first mapping is used when a group is mapped to more than one
                    // tafsily group.
                    long tafsilyGroupId = lstCustomerGroupTafsilyGroup.First().CustomerGroupTafsilyGroup_TafsilyGroup_Ref;

                    Acc_TafsilyGroup tafsilyGroup = Acc_TafsilyGroup.SelectAcc_TafsilyGroup(tafsilyGroupId);

                    // An automatic account code is the group's current maximum plus one, searched
                    // within the group's branch. For example, a maximum of 1204 gives 1205.
                    if (CustomerBranchRel_AccCode == "0")
                    {
                        CustomerBranchRel_AccCode = (Acc_Tafsily.SelectAcc_TafsilyMaxCode(tafsilyGroupId, tafsilyGroup.TafsilyGroup_Branch_Ref) + 1).ToString();
                    }

                    Acc_Tafsily tafsily = new Acc_Tafsily();

                    // An existing tafsily with this code in the company and branch is reused. A
                    // new one is inserted only when the code is free.
                    if (Acc_Tafsily.ExistsTafsilyCode(companyId, 0, long.Parse(CustomerBranchRel_AccCode), branchId))
                    {
                        tafsily = Acc_Tafsily.SelectAcc_Tafsily(companyId, branchId, null, long.Parse(CustomerBranchRel_AccCode));
                    }
                    else
                    {
                        // The new tafsily takes the branch of its group, which may differ from the
                        // cookie branch.
                        tafsily.Tafsily_Branch_Ref = tafsilyGroup.TafsilyGroup_Branch_Ref;
                        tafsily.Tafsily_Code = long.Parse(CustomerBranchRel_AccCode);
                        tafsily.Tafsily_Company_Ref = companyId;
                        // The description is the normalised first and last name joined by a space.
                        tafsily.Tafsily_Des = Customer_FName + " " + Customer_LName;
                        tafsily.Tafsily_TafsilyGroup_Ref = tafsilyGroupId;

                        Acc_Tafsily.InsertAcc_Tafsily(ref tafsily, year);
                    }
                    
                    // One Acc_Relation is inserted for each coding linked to the customer group,
                    // joining that coding to the tafsily group and the tafsily.
                    List<Acc_CustomerGroupCoding> lstCustomerGroupCoding = Acc_CustomerGroupCoding.SelectAllAcc_CustomerGroupCoding(long.Parse(CustomerGroup_ID), branchId);

                    foreach (Acc_CustomerGroupCoding item in lstCustomerGroupCoding)
                    {
                        Acc_Relation relation = new Acc_Relation();
                        relation.Relation_Branch_Ref = tafsilyGroup.TafsilyGroup_Branch_Ref;
                        relation.Relation_Coding_Ref = item.CustomerGroupCoding_Coding_Ref;
                        relation.Relation_Create = year;
                        relation.Relation_TafsilyGroup_Ref = tafsilyGroupId;
                        // The tafsily id is set either by InsertAcc_Tafsily through ref or by the
                        // existing record that was selected above.
                        relation.Relation_Tafsily_Ref = tafsily.Tafsily_ID;

                        Acc_Relation.InsertAcc_Relation(ref relation);
                    }

                    // The final account code (posted or generated) is copied back onto the
                    // relation before its account code is updated.
                    branchRel.CustomerBranchRel_AccCode = long.Parse(CustomerBranchRel_AccCode);
                    // The id and branch of the relation are kept only when the tafsily group has a
                    // branch. Otherwise both are set to 0 before
                    // UpdatePub_CustomerBranchRel_AccCode runs.
                    branchRel.CustomerBranchRel_ID = tafsilyGroup.TafsilyGroup_Branch_Ref.HasValue ? branchRel.CustomerBranchRel_ID : 0;
                    branchRel.CustomerBranchRel_Branch_Ref = tafsilyGroup.TafsilyGroup_Branch_Ref.HasValue ? branchRel.CustomerBranchRel_Branch_Ref : 0;

                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_AccCode(branchRel);
                }

                // External online-class accounts are updated only when an existing customer is
                // edited, not when one is created.
                if (Customer_ID != "0")
                {
                    string skyroomError = "";
                    string connectError = "";
                    // Each service reports its own error through a ref string, and an empty string
                    // means success.
                    OnlineClassFunctions.UpdateCustomerData(branch, pubCustomer, ref skyroomError, ref connectError);

                    if (!string.IsNullOrEmpty(skyroomError))
                    {
                        this.TempData["Error"] = "خطا هنگام به روز رسانی کاربر اسکای روم: " + skyroomError;
                    }

                    // When both services fail, this second assignment replaces the first error
                    // text.
                    if (!string.IsNullOrEmpty(connectError))
                    {
                        TempData["Error"] = "خطا هنگام به روز رسانی کاربر ادوبی کانکت: " + connectError;
                    }
                }

                // Message is set even when an online-class error was stored above, so the page can
                // show both.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                // Any exception, including parse failures and the accounting or child-list saves,
                // ends here. Steps that already succeeded are not rolled back.
                this.TempData["Error"] = ex.Message;
            }

            return this.Redirect(returnUrl);
        }

        /// <summary>
        /// Saves a customer's child lists from JSON arrays and removes rows listed in
        /// comma-separated id strings. Upload problems are collected in TempData["Error"], and the
        /// value is cleared back to null when none happened.
        /// </summary>
        private void RegisterExtra(long customerId, string PhoneList, string PhoneDelete, string OrgLevelList, string OrgLevelDelete, string AttachmentList, string AttachmentDelete, string HistoryList, string HistoryDelete, string GradeList, string GradeDelete)
        {
            // Company and branch are read from the cookie again because this helper gets only the
            // customer id.
            long branchId = 0;
            long companyId = 0;

            if (this.Request.Cookies["Solmedex"] != null)
            {
                HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(ck["CompanyID"]))
                {
                    companyId = long.Parse(ck["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(ck["BranchID"]))
                {
                    branchId = long.Parse(ck["BranchID"]);
                }
            }
            
            // The company setting decides whether empty attachments are allowed, and the branch
            // limits upload size.
            Pub_Company company = Pub_Company.SelectPub_Company(companyId);
            Pub_Branch branch = Pub_Branch.SelectPub_Branch(branchId);

            // Starts as an empty string so the attachment errors below can be appended with +=.
            TempData["Error"] = "";

            // Register Phone
            MemoryStream stream1 = new MemoryStream(Encoding.UTF8.GetBytes(PhoneList));

            // DataContractJsonSerializer maps JSON member names to the data-contract members of
            // the item types.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(List<CustomerPhone>));

            // Malformed JSON throws here. The exception reaches Register's catch after the
            // customer is already saved.
            List<CustomerPhone> lstCustomerPhone = ser.ReadObject(stream1) as List<CustomerPhone>;

            foreach (CustomerPhone item in lstCustomerPhone)
            {
                CustomerPhone customerPhone = item;
                customerPhone.CustomerPhoneRel_Customer_Ref = customerId;
                customerPhone.CustomerPhoneRel_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(item.CustomerPhoneRel_Phone));

                // isNew comes from the client JSON: true inserts the row and false updates it by
                // its own id.
                if (item.isNew)
                {
                    CustomerPhone.InsertPub_CustomerPhoneRel(ref customerPhone);
                }
                else
                {
                    CustomerPhone.UpdatePub_CustomerPhoneRel(customerPhone);
                }
            }

            // Closing the stream frees it before the variable is reused for the next list.
            stream1.Close();

            // Delete lists are ids separated by commas. A blank entry such as "3,,5" makes
            // long.Parse throw and stops the remaining steps.
            if (!string.IsNullOrEmpty(PhoneDelete))
            {
                foreach (string item in PhoneDelete.Split(new char[] { ',' }))
                {
                    Pub_CustomerPhoneRel.DeletePub_CustomerPhoneRel(long.Parse(item));
                }
            }

            // Register OrgLevel
            stream1 = new MemoryStream(Encoding.UTF8.GetBytes(OrgLevelList));

            // Organisational levels take the cookie branch as well as the customer id.
            ser = new DataContractJsonSerializer(typeof(List<Pub_CustomerOrgLevelRel>));

            List<Pub_CustomerOrgLevelRel> lstCustomerOrgLevelRel = ser.ReadObject(stream1) as List<Pub_CustomerOrgLevelRel>;

            foreach (Pub_CustomerOrgLevelRel item in lstCustomerOrgLevelRel)
            {
                Pub_CustomerOrgLevelRel customerOrgLevelRel = item;
                customerOrgLevelRel.CustomerOrgLevelRel_Branch_Ref = branchId;
                customerOrgLevelRel.CustomerOrgLevelRel_Customer_Ref = customerId;

                // Only new organisational levels are inserted. Existing ones are never updated
                // here, only deleted through OrgLevelDelete.
                if (item.isNew)
                {
                    Pub_CustomerOrgLevelRel.InsertPub_CustomerOrgLevelRel(ref customerOrgLevelRel);
                }
            }

            stream1.Close();

            if (!string.IsNullOrEmpty(OrgLevelDelete))
            {
                foreach (string item in OrgLevelDelete.Split(new char[] { ',' }))
                {
                    Pub_CustomerOrgLevelRel.DeletePub_CustomerOrgLevelRel(long.Parse(item));
                }
            }

            // Register History
            stream1 = new MemoryStream(Encoding.UTF8.GetBytes(HistoryList));

            // Education history follows the same insert-or-update rule as phones.
            ser = new DataContractJsonSerializer(typeof(List<Pub_EducationHistory>));

            List<Pub_EducationHistory> lstEducationHistory = ser.ReadObject(stream1) as List<Pub_EducationHistory>;

            foreach (Pub_EducationHistory item in lstEducationHistory)
            {
                Pub_EducationHistory educationHistory = item;
                educationHistory.EducationHistory_Customer_Ref = customerId;

                if (item.isNew)
                {
                    Pub_EducationHistory.InsertPub_EducationHistory(ref educationHistory);
                }
                else
                {
                    Pub_EducationHistory.UpdatePub_EducationHistory(educationHistory);
                }
            }

            stream1.Close();

            // Ids listed in HistoryDelete are removed after the inserts and updates.
            if (!string.IsNullOrEmpty(HistoryDelete))
            {
                foreach (string item in HistoryDelete.Split(new char[] { ',' }))
                {
                    Pub_EducationHistory.DeletePub_EducationHistory(long.Parse(item));
                }
            }

            // Register Attachment
            string folderName = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
            // The dated upload folder is created before the attachment list is read, even when
            // that list is empty.
            string folderUploadPath = "/Files/" + folderName;

            if (!System.IO.Directory.Exists(this.Server.MapPath(folderUploadPath)))
            {
                System.IO.Directory.CreateDirectory(this.Server.MapPath(folderUploadPath));
            }

            // Attachment entries carry metadata only, and the files themselves arrive in
            // Request.Files.
            stream1 = new MemoryStream(Encoding.UTF8.GetBytes(AttachmentList));

            ser = new DataContractJsonSerializer(typeof(List<CustomerAttachment>));

            List<CustomerAttachment> lstCustomerAttachment = ser.ReadObject(stream1) as List<CustomerAttachment>;

            foreach (CustomerAttachment item in lstCustomerAttachment)
            {
                // Only new attachments are handled. Existing ones can only be deleted through
                // AttachmentDelete.
                if (item.isNew)
                {
                    CustomerAttachment customerAttachment = item;
                    customerAttachment.Attachment_Customer_Ref = customerId;

                    // Attachment_FileName in the JSON is the form field key of the matching
                    // uploaded file, and a missing file skips the entry.
                    HttpPostedFileBase postedFile = this.Request.Files[customerAttachment.Attachment_FileName];

                    if (postedFile != null)
                    {
                        // An oversized file is skipped and a line is added to the error text, and
                        // the loop continues with the next attachment.
                        if (postedFile.ContentLength > branch.Branch_MaxUploadSize * (1024 * 1024))
                        {
                            this.TempData["Error"] += "حجم فایل " + postedFile.FileName + " از " + branch.Branch_MaxUploadSize + " مگابایت بیشتر است\n";
                        }
                        else if (postedFile.ContentLength == 0)
                        {
                            // A zero-length upload is saved as a record with no file, but only
                            // when the company does not require a file. Otherwise it is skipped
                            // without an error.
                            if (!company.Company_AttachmentFileNecessary)
                            {
                                customerAttachment.Attachment_FileName = "";
                                CustomerAttachment.InsertPub_Attachment(ref customerAttachment);
                            }
                        }
                        else if (ClassAttachment.IsServerExecutable(postedFile.FileName))
                        {
                            // A file with a server-executable extension is skipped and a line is
                            // added to the error text.
                            this.TempData["Error"] += "نوع فایل " + postedFile.FileName + " مجاز نیست\n";
                        }
                        else
                        {
                            // The counter is shared with the picture upload in Register, so names
                            // stay distinct within the request.
                            counter++;

                            // Same naming scheme as the picture, without the "Teacher" prefix,
                            // e.g. 140509042002.pdf.
                            string name = DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + counter.ToString("000") + Path.GetExtension(postedFile.FileName);

                            postedFile.SaveAs(this.Server.MapPath(folderUploadPath + "/" + name));

                            // The stored name is relative to /Files, including the dated folder.
                            customerAttachment.Attachment_FileName = folderName + "/" + name;

                            CustomerAttachment.InsertPub_Attachment(ref customerAttachment);
                        }
                    }
                }
            }

            stream1.Close();

            // For each id to delete, the stored file under /Files is removed first and then the
            // record.
            if (!string.IsNullOrEmpty(AttachmentDelete))
            {
                foreach (string item in AttachmentDelete.Split(new char[] { ',' }))
                {
                    // The record is loaded first to get the file path relative to /Files.
                    Pub_Attachment pubAttachment = Pub_Attachment.SelectPub_Attachment(long.Parse(item));

                    if (System.IO.File.Exists(this.Server.MapPath("/Files/" + pubAttachment.Attachment_FileName)))
                    {
                        System.IO.File.Delete(this.Server.MapPath("/Files/" + pubAttachment.Attachment_FileName));
                    }

                    Pub_Attachment.DeletePub_Attachment(long.Parse(item));
                }
            }

            // Register Grade
            stream1 = new MemoryStream(Encoding.UTF8.GetBytes(GradeList));

            // Grades use the same insert-or-update rule as phones and are linked through the
            // teacher reference.
            ser = new DataContractJsonSerializer(typeof(List<CustomerGrade>));

            List<CustomerGrade> lstCustomerGrade = ser.ReadObject(stream1) as List<CustomerGrade>;

            foreach (CustomerGrade item in lstCustomerGrade)
            {
                CustomerGrade customerGrade = item;
                // The teacher reference is set to the saved customer id, whatever the JSON
                // contained.
                customerGrade.CustomerGradeRel_Teacher_Ref = customerId;

                if (item.isNew)
                {
                    CustomerGrade.InsertPub_CustomerGradeRel(ref customerGrade);
                }
                else
                {
                    CustomerGrade.UpdatePub_CustomerGradeRel(customerGrade);
                }
            }

            stream1.Close();

            // Ids listed in GradeDelete are removed after the inserts and updates.
            if (!string.IsNullOrEmpty(GradeDelete))
            {
                foreach (string item in GradeDelete.Split(new char[] { ',' }))
                {
                    Pub_CustomerGradeRel.DeletePub_CustomerGradeRel(long.Parse(item));
                }
            }

            // An empty error string becomes null, so the view sees no error when every upload
            // succeeded.
            if (string.IsNullOrEmpty(TempData["Error"].ToString()))
            {
                TempData["Error"] = null;
            }
        }

        #endregion

        #region -- Course --

        /// <summary>
        /// Lists the courses linked to a teacher in the current company and branch. The first
        /// link's id is exposed for the view to preselect.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Course(long ID = 0)
        {
            List<CourseTeacher> lstCourseTeacher = new List<CourseTeacher>();

            this.ViewBag.CustomerID = ID;
            this.ViewBag.CourseTeacherRelID = 0;

            try
            {
                long branchId = 0;
                long companyId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyId = long.Parse(ck["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(ck["BranchID"]))
                    {
                        branchId = long.Parse(ck["BranchID"]);
                    }
                }

                // ID is the teacher's customer id.
                lstCourseTeacher = CourseTeacher.SelectAllCourseTeacher(companyId, ID, branchId);

                // 0 means the teacher has no courses, and the view can use it to decide what to
                // show.
                this.ViewBag.CourseTeacherRelID = lstCourseTeacher.Count > 0 ? lstCourseTeacher.First().CourseTeacherRel_ID : 0;
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            return this.PartialView("~/Views/Branch/Teacher/Course.cshtml", lstCourseTeacher);
        }

        /// <summary>
        /// Links a teacher to one or more courses in the current branch, with one relation inserted
        /// per comma-separated course id. It then returns to that teacher's course page.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CourseRegister(
            string CourseTeacherRel_Customer_Ref = "0",
            string CourseTeacherRel_Course_Ref = "")
        {
            try
            {
                long branchId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["BranchID"]))
                    {
                        branchId = long.Parse(ck["BranchID"]);
                    }
                }

                // An empty course list inserts nothing and just redirects.
                if (!string.IsNullOrEmpty(CourseTeacherRel_Course_Ref))
                {
                    // A non-numeric id stops the loop part way. Links inserted before it remain.
                    foreach (string item in CourseTeacherRel_Course_Ref.Split(new char[] { ',' }))
                    {
                        Edu_CourseTeacherRel teacherRel = new Edu_CourseTeacherRel();
                        teacherRel.CourseTeacherRel_Branch_Ref = branchId;
                        teacherRel.CourseTeacherRel_Course_Ref = long.Parse(item);
                        teacherRel.CourseTeacherRel_Customer_Ref = long.Parse(CourseTeacherRel_Customer_Ref);
                        
                        Edu_CourseTeacherRel.InsertEdu_CourseTeacherRel(ref teacherRel);
                    }
                }
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            // The redirect uses the posted customer reference as given, not the return URL.
            return this.Redirect("/Branch/Teacher/Course/" + CourseTeacherRel_Customer_Ref);
        }

        /// <summary>
        /// Removes one course-teacher link by its id and goes back to the local return URL.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CourseDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = this.LocalReturnUrl(returnUrl);

            try
            {
                Edu_CourseTeacherRel.DeleteEdu_CourseTeacherRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        #endregion

        #region -- ClassType --

        /// <summary>
        /// Lists the class-type prices for one course-teacher link, and ID is that link's id.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult CourseClassType(long ID = 0)
        {
            List<Edu_CourseTeacherClassTypeRel> lstCourseTeacherClassType = new List<Edu_CourseTeacherClassTypeRel>();

            this.ViewBag.CourseTeacherRelID = ID;

            try
            {
                // On failure the view gets an empty list and the error in TempData.
                lstCourseTeacherClassType = Edu_CourseTeacherClassTypeRel.SelectAllEdu_CourseTeacherClassTypeRel(ID);
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            return this.PartialView("~/Views/Branch/Teacher/ClassType.cshtml", lstCourseTeacherClassType);
        }

        /// <summary>
        /// Inserts or updates the per-session price, per-hour price and percent of one class type
        /// for a course-teacher link. It then returns to that link's class-type page.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CourseClassTypeRegister(
            string CourseTeacherClassTypeRel_ID = "0",
            string CourseTeacherClassTypeRel_CourseTeacherRel_Ref = "0",
            string CourseTeacherClassTypeRel_ClassType_Ref = "0",
            string CourseTeacherClassTypeRel_PriceSession = "0",
            string CourseTeacherClassTypeRel_PriceHour = "0",
            string CourseTeacherClassTypeRel_Percent = "0")
        {
            try
            {
                Edu_CourseTeacherClassTypeRel teacherClassTypeRel = new Edu_CourseTeacherClassTypeRel();

                // The ids are parsed as int even though other ids in this controller are long.
                teacherClassTypeRel.CourseTeacherClassTypeRel_ID = int.Parse(CourseTeacherClassTypeRel_ID);
                teacherClassTypeRel.CourseTeacherClassTypeRel_CourseTeacherRel_Ref = int.Parse(CourseTeacherClassTypeRel_CourseTeacherRel_Ref);
                teacherClassTypeRel.CourseTeacherClassTypeRel_ClassType_Ref = int.Parse(CourseTeacherClassTypeRel_ClassType_Ref);
                // decimal.Parse and double.Parse use the server's current culture, so the decimal
                // separator the form must send depends on that culture.
                teacherClassTypeRel.CourseTeacherClassTypeRel_PriceSession = decimal.Parse(CourseTeacherClassTypeRel_PriceSession);
                teacherClassTypeRel.CourseTeacherClassTypeRel_PriceHour = decimal.Parse(CourseTeacherClassTypeRel_PriceHour);
                teacherClassTypeRel.CourseTeacherClassTypeRel_Percent = double.Parse(CourseTeacherClassTypeRel_Percent);
                
                // ID "0" means a new row. Any other id updates the existing row.
                if (CourseTeacherClassTypeRel_ID != "0")
                {
                    Edu_CourseTeacherClassTypeRel.UpdateEdu_CourseTeacherClassTypeRel(teacherClassTypeRel);
                }
                else
                {
                    Edu_CourseTeacherClassTypeRel.InsertEdu_CourseTeacherClassTypeRel(ref teacherClassTypeRel);
                }

                this.TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            // Returns to the class-type page of the link given in the form.
            return Redirect("/Branch/Teacher/Course/ClassType/" + CourseTeacherClassTypeRel_CourseTeacherRel_Ref);
        }

        /// <summary>
        /// Removes one class-type price row by id and goes back to the local return URL.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CourseClassTypeDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = this.LocalReturnUrl(returnUrl);

            try
            {
                Edu_CourseTeacherClassTypeRel.DeleteEdu_CourseTeacherClassTypeRel(ID);
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        #endregion

        #region -- Time --

        /// <summary>
        /// Lists a teacher's availability periods. The first period's id is exposed for the view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Time(long ID = 0)
        {
            List<Edu_TeacherTime> lstTeacherTime = new List<Edu_TeacherTime>();

            this.ViewBag.CustomerID = ID;
            this.ViewBag.TeacherTimeID = 0;

            try
            {
                // ID is the teacher's customer id.
                lstTeacherTime = Edu_TeacherTime.SelectAllEdu_TeacherTime(ID);

                // 0 means the teacher has no periods.
                this.ViewBag.TeacherTimeID = lstTeacherTime.Count > 0 ? lstTeacherTime.First().TeacherTime_ID : 0;
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            return this.PartialView("~/Views/Branch/Teacher/Time.cshtml", lstTeacherTime);
        }

        /// <summary>
        /// Inserts or updates a teacher's availability period, whose dates are given in the Persian
        /// calendar.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TimeRegister(
            string TeacherTime_ID = "0",
            string TeacherTime_Teacher_Ref = "0",
            string TeacherTime_BeginDate = "",
            string TeacherTime_EndDate = "")
        {
            try
            {
                Edu_TeacherTime teacherTime = new Edu_TeacherTime();

                teacherTime.TeacherTime_ID = long.Parse(TeacherTime_ID);
                // Both dates go through the Persian date conversion, so the form sends them in
                // that calendar.
                teacherTime.TeacherTime_BeginDate = GlobalFunctions.ConvertPersianDate(TeacherTime_BeginDate);
                teacherTime.TeacherTime_EndDate = GlobalFunctions.ConvertPersianDate(TeacherTime_EndDate);
                teacherTime.TeacherTime_Teacher_Ref = long.Parse(TeacherTime_Teacher_Ref);
                
                // ID "0" means a new period. Any other id updates the existing one.
                if (TeacherTime_ID == "0")
                {
                    Edu_TeacherTime.InsertEdu_TeacherTime(ref teacherTime);
                }
                else
                {
                    Edu_TeacherTime.UpdateEdu_TeacherTime(teacherTime);
                }

                this.TempData["Message"] = "برنامه زمانی ثبت شد";
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            // Returns to the teacher's time page.
            return Redirect("/Branch/Teacher/Time/" + TeacherTime_Teacher_Ref);
        }

        /// <summary>
        /// Removes one availability period by id and goes back to the local return URL.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TimeDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = this.LocalReturnUrl(returnUrl);

            try
            {
                Edu_TeacherTime.DeleteEdu_TeacherTime(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists the weekly day and hour rows of one availability period.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult TimeDetails(long ID = 0)
        {
            List<Edu_TeacherTimeDtl> lstTeacherTimeDtl = new List<Edu_TeacherTimeDtl>();

            this.ViewBag.TeacherTimeID = ID;

            try
            {
                // ID is the period id, and a failure leaves the list empty with the error in
                // TempData.
                lstTeacherTimeDtl = Edu_TeacherTimeDtl.SelectAllEdu_TeacherTimeDtl(ID);
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            return this.PartialView("~/Views/Branch/Teacher/TimeDtl.cshtml", lstTeacherTimeDtl);
        }

        /// <summary>
        /// Inserts or updates one weekly row of a period: a day number with begin and end times.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TimeDetailsRegister(
            string TeacherTimeDtl_ID = "0",
            string TeacherTimeDtl_TeacherTime_Ref = "0",
            string TeacherTimeDtl_Day = "",
            string TeacherTimeDtl_BeginTime = "",
            string TeacherTimeDtl_EndTime = "")
        {
            try
            {
                Edu_TeacherTimeDtl teacherTimeDtl = new Edu_TeacherTimeDtl();

                teacherTimeDtl.TeacherTimeDtl_ID = long.Parse(TeacherTimeDtl_ID);
                // The times are stored as the posted strings without parsing, so their format is
                // whatever the form sends.
                teacherTimeDtl.TeacherTimeDtl_BeginTime = TeacherTimeDtl_BeginTime;
                teacherTimeDtl.TeacherTimeDtl_EndTime = TeacherTimeDtl_EndTime;
                // The day must parse as a byte. An empty value throws and nothing is saved.
                teacherTimeDtl.TeacherTimeDtl_Day = byte.Parse(TeacherTimeDtl_Day);
                teacherTimeDtl.TeacherTimeDtl_TeacherTime_Ref = long.Parse(TeacherTimeDtl_TeacherTime_Ref);
                
                // ID "0" means a new row. Any other id updates the existing one.
                if (TeacherTimeDtl_ID == "0")
                {
                    Edu_TeacherTimeDtl.InsertEdu_TeacherTimeDtl(ref teacherTimeDtl);
                }
                else
                {
                    Edu_TeacherTimeDtl.UpdateEdu_TeacherTimeDtl(teacherTimeDtl);
                }

                this.TempData["Message"] = "برنامه زمانی ثبت شد";
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            // Returns to the detail page of the period.
            return this.Redirect("/Branch/Teacher/Time/Details/" + TeacherTimeDtl_TeacherTime_Ref);
        }

        /// <summary>
        /// Removes one weekly row by id and goes back to the local return URL.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TimeDetailsDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = this.LocalReturnUrl(returnUrl);

            try
            {
                Edu_TeacherTimeDtl.DeleteEdu_TeacherTimeDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        #endregion

        #region -- RFID --

        /// <summary>
        /// Assigns an RFID tag to a customer when no other customer in the company already holds
        /// it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult RFIDRegister(string Customer_ID = "0", string Customer_RFID = "", string returnUrl = "")
        {
            returnUrl = this.LocalReturnUrl(returnUrl);

            try
            {
                long companyId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyId = long.Parse(ck["CompanyID"]);
                    }
                }

                // An empty tag is rejected before any lookup.
                if (string.IsNullOrEmpty(Customer_RFID))
                {
                    this.TempData["Error"] = "RFID وارد نشده است";
                }
                else
                {
                    // The result is empty when the tag is free. Otherwise it holds the name of the
                    // current holder, which the error message below reports. The customer's own id
                    // is excluded.
                    string result = Pub_Customer.ExistsCustomerRFID(companyId, Customer_RFID, long.Parse(Customer_ID));

                    if (string.IsNullOrEmpty(result))
                    {
                        // The full record is loaded and saved back, so only the RFID field
                        // changes.
                        Pub_Customer customer = Pub_Customer.SelectPub_Customer(string.Empty, companyId, long.Parse(Customer_ID), null);
                        customer.Customer_RFID = Customer_RFID;

                        Pub_Customer.UpdatePub_Customer(customer);

                        this.TempData["Message"] = "RFID ثبت شد";
                    }
                    else
                    {
                        this.TempData["Error"] = "RFID قبلاً به " + result + " اختصاص داده شده است.";
                    }
                }
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            return this.Redirect(returnUrl);
        }

        /// <summary>
        /// Looks up teachers by RFID and renders them with the same Data view as the paged list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult RFIDSearch(string Customer_RFID = "")
        {
            List<BranchCustomer> lstBranchCustomer = new List<BranchCustomer>();

            // The ViewBag values reset the filters and pager to their defaults, because
            // Data.cshtml reads the same keys that Data sets.
            this.ViewBag.Keyword = "";
            this.ViewBag.Active = "0";
            this.ViewBag.MarriageType = "0";
            this.ViewBag.Sex = "0";
            this.ViewBag.CustomerGroupID = "0";
            this.ViewBag.PageCount = 1;
            this.ViewBag.PageIndex = 1;
            this.ViewBag.OrderColumn = "BranchCustomer.Customer_ID Desc";

            this.ViewBag.NewCode = "1";

            try
            {
                long branchId = 0;
                long companyId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["BranchID"]))
                    {
                        branchId = long.Parse(ck["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyId = long.Parse(ck["CompanyID"]);
                    }
                }

                int recordCount = 0;

                // A page size of int.MaxValue returns every match on one page. Customer_RFID is
                // passed after the null order column as the extra filter.
                lstBranchCustomer = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref recordCount, companyId, branchId, "", true, "2", null, null, null, null, null, null, null, null, null, Customer_RFID);

                // The next free code is computed as it is in Data, so the view's new-record form
                // still works.
                this.ViewBag.NewCode = this.GetMaxCode(branchId);
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            // Matches are rendered with the same Data.cshtml view that Data uses.
            return this.PartialView("~/Views/Branch/Teacher/Data.cshtml", lstBranchCustomer);
        }

        #endregion

        #region -- ComboBox --

        /// <summary>
        /// Returns the active teachers of the branch for a drop-down. ID limits the list to one
        /// customer and All is passed to the view unchanged.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(long ID = 0, string All = "No")
        {
            List<BranchCustomer> lstBranchCustomer = new List<BranchCustomer>();

            this.ViewBag.All = All;

            try
            {
                long branchId = 0;
                long companyId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyId = long.Parse(ck["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(ck["BranchID"]))
                    {
                        branchId = long.Parse(ck["BranchID"]);
                    }
                }

                // ID 0 means no customer filter, so every active teacher is listed.
                long? customerId = null;

                if (ID != 0)
                {
                    customerId = ID;
                }

                int recordCount = 0;

                // The true in the active position limits the list to active teachers, and
                // int.MaxValue puts every row on one page.
                lstBranchCustomer = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref recordCount, companyId, branchId, "", true, "2", null, null, customerId, true, null, null, null, null);
            }
            catch (Exception ex)
            {
                this.TempData["Error"] = ex.Message;
            }

            return this.PartialView("~/Views/Branch/Teacher/ComboBox.cshtml", lstBranchCustomer);
        }

        #endregion

        /// <summary>
        /// Sends an SMS to selected teachers. Placeholders are filled per teacher, and only phones
        /// whose type was chosen and that have SMS turned on receive it. Returns plain text for an
        /// AJAX caller.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(
            string Sms_Text = "",
            string PhoneTypeList = "",
            string CustomerList = "")
        {
            try
            {
                // Both arrays start empty so that a missing list sends nothing instead of
                // throwing.
                string[] arrPhoneType = new string[0];
                string[] arrCustomer = new string[0];

                long branchId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(ck["BranchID"]))
                    {
                        branchId = long.Parse(ck["BranchID"]);
                    }
                }

                // The sender is set up for the cookie branch, which is 0 when the cookie has no
                // branch.
                Sms sms = new Sms(branchId);

                // An empty phone-type list matches no phone, so no SMS is sent.
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {
                    arrPhoneType = PhoneTypeList.Split(new char[] { ',' });
                }

                if (!string.IsNullOrEmpty(CustomerList))
                {
                    arrCustomer = CustomerList.Split(new char[] { ',' });
                }

                // Customer ids are sent comma-separated, one per teacher.
                foreach (string item in arrCustomer)
                {
                    // First throws when the id has no Akhz record in this branch. The loop then
                    // stops, and messages already sent stay sent.
                    BranchCustomer customer = BranchCustomer.SelectBranchCustomer(long.Parse(item), branchId, (byte)Kind.Akhz).First();
                    
                    // The text is built once per teacher, so each teacher's own values fill the
                    // placeholders.
                    string text = Sms_Field.ReplaceFields((long)Sms_TypeDB.enumSms_Type.Teacher, Sms_Text, customer);

                    // Every phone of the teacher is checked against the chosen types.
                    foreach (CustomerPhone phone in CustomerPhone.SelectAllCustomerPhone(customer.Customer_ID))
                    {
                        // Phone types are compared as strings, so the posted ids must match
                        // ToString of CustomerPhoneRel_PhoneType_Ref exactly.
                        if (arrPhoneType.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                        {
                            sms.SendSMS(phone.CustomerPhoneRel_Phone, text);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text becomes the response, the same way the success text does.
                return this.Content(ex.Message);
            }

            return this.Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends an internal message with the same optional attachments to each selected teacher
        /// who has a linked user account. Placeholders are filled per teacher.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(
            string CustomerList = "",
            string Message_Body = "",
            string Message_Subject = "")
        {
            try
            {
                long companyId = 0;
                long branchId = 0;
                long userId = 0;

                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyId = long.Parse(cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        branchId = long.Parse(cookie["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        userId = long.Parse(cookie["UserID"]);
                    }
                }
                
                // The sender is the logged-in user from the UserID cookie value, and its
                // membership Guid identifies it in each message.
                Guid senderGuid = Pub_User.SelectPub_User(userId, null).User_UserID;

                string err = "";

                // Uploaded files are stored once, and the returned ids are attached to every
                // message sent below.
                long[] attachments = Messages.InsertMessageFiles(this.Request.Files, this.Server, companyId, ref err);

                // A file error is kept in TempData and sending continues. This action returns
                // content, so the error is only seen on the next page that reads TempData.
                if (!string.IsNullOrEmpty(err))
                {
                    this.TempData["Error"] = err;
                }

                string[] arrCustomer = new string[0];

                if (!string.IsNullOrEmpty(CustomerList))
                {
                    arrCustomer = CustomerList.Split(new char[] { ',' });
                }

                // Customer ids are sent comma-separated, one per teacher.
                foreach (string item in arrCustomer)
                {
                    // As in Sms, an id with no Akhz record in this branch throws and stops the
                    // loop.
                    BranchCustomer customer = BranchCustomer.SelectBranchCustomer(long.Parse(item), branchId, (byte)Kind.Akhz).First();

                    // Teachers with no linked user (Guid.Empty) are skipped without an error.
                    if (customer.Customer_UserID != Guid.Empty)
                    {
                        // The body is passed through the Teacher placeholder replacement for each
                        // recipient before sending.
                        Messages.SendMessage(Sms_Field.ReplaceFields((long)Sms_TypeDB.enumSms_Type.Teacher, Message_Body, customer), companyId, branchId, Message_Subject, senderGuid, customer.Customer_UserID, attachments);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text becomes the response, so the AJAX caller sees it in place of
                // the success text.
                return this.Content(ex.Message);
            }

            return this.Content("پیام فرستاده شد");
        }

    }
}
