/*
 * Serves the Company role's teacher screens: paged lists, a lookup-filled edit form, saving a
 * teacher together with its membership account and child rows, course and class-type pricing, time
 * schedules, RFID codes, and branch links that also create accounting ledger entries. Most actions
 * first read the company ID from the encrypted "Solmedex" cookie and scope their queries to it.
 * Write actions catch every exception, store a message in TempData and redirect, while read
 * actions return partial views under ~/Views/Company/Teacher. Register must save the teacher
 * before RegisterExtra attaches children, and BranchRegister must save the branch link before its
 * accounting step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Teachers are stored as customer rows with Customer_IsTeacher set; the list queries filter on
    /// that flag and Register always sets it, which keeps teachers apart from other customers of
    /// the company.
    /// </summary>
    public class CompanyTeacherController : Controller
    {
        /// <summary>
        /// Suffix counter for uploaded file names; it is bumped before each save and printed as
        /// three digits, so two files written in the same millisecond by this controller instance
        /// still get different names.
        /// </summary>
        private int counter = 0;

        /// <summary>
        /// Deletes one teacher: it refuses when dependent usages are reported, checks the record
        /// belongs to the cookie's company, removes the picture file and the row, then drops the
        /// membership account if nothing else still uses it.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // A non-empty result lists where the teacher is still used; it is shown to the
                // user after trimming leading and trailing dashes and spaces, and nothing is
                // deleted.
                string usedService = Customer.CanDeleteCustomer(ID);
                if (!string.IsNullOrEmpty(usedService))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + usedService.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Pub_Customer tmp = Pub_Customer.SelectPub_Customer(null, null, ID, null);
                    long companyId = 0;
                    // The company ID comes from the encrypted cookie; it stays 0 when the cookie
                    // or its CompanyID value is missing, and long.Parse throws on a malformed
                    // value, which the catch turns into an error message. The other actions read
                    // it the same way.
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                            companyId = long.Parse(cookie["CompanyID"]);
                    }
                    // A missing row, or one owned by another company, raises an exception so the
                    // shared catch reports it and nothing on disk or in the database is touched.
                    if (tmp == null || tmp.Customer_Company_Ref != companyId)
                        throw new InvalidOperationException("اطلاعات یافت نشد.");
                    // An empty picture name maps to the Files folder itself; IsInFilesFolder
                    // accepts that path, but File.Exists is false for a directory, so no delete
                    // happens.
                    string pictureFile = Server.MapPath("/Files/" + tmp.Customer_Picture);
                    if (IsInFilesFolder(pictureFile) && System.IO.File.Exists(pictureFile))
                        System.IO.File.Delete(pictureFile);

                    // The row is deleted after the file and before the account, so a failure at
                    // the account step leaves the teacher already removed while the error is still
                    // reported.
                    Pub_Customer.DeletePub_Customer(ID);
                    // The account is removed only when CanDeleteAspnetUser allows it for this user
                    // ID; passing true to DeleteUser also clears the account's related membership
                    // data such as role links.
                    if (Pub_Customer.CanDeleteAspnetUser(tmp.Customer_UserID))
                    {
                        MembershipUser user = Membership.GetUser(tmp.Customer_UserID);
                        if (user != null)
                            Membership.DeleteUser(user.UserName, true);
                    }
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // IsLocalUrl admits only relative or same-host targets; any other returnUrl, including
            // an empty one, falls back to the teacher list.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Renders one page of the company's teachers with the filters echoed into ViewBag; the
        /// ViewBag defaults set first are what the view receives if parsing or the query fails.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string PageSize = "10", string Keyword = "", string Active = "0", string MarriageType = "0", string Sex = "0", string OrderColumn = "Customer_ID Desc")
        {
            List<Customer> list = new List<Customer>();
            ViewBag.Keyword = Keyword;
            ViewBag.Active = Active;
            ViewBag.MarriageType = MarriageType;
            ViewBag.Sex = Sex;
            ViewBag.CustomerID = 0;
            ViewBag.PageSize = PageSize;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.OrderColumn = OrderColumn;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                // PageSize arrives as text from the view; a non-numeric value throws here and the
                // view receives the empty list with the default ViewBag values.
                int pageSize = int.Parse(PageSize);
                // The keyword is normalised by turning Persian and Arabic digits into Latin ones
                // and then Arabic letter forms into Persian ones, so searches match however the
                // text was typed.
                string keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                byte? marriageType = null;
                byte? sex = null;
                bool? active = null;
                // Filter codes: Active "1" means active only, "2" inactive only, and anything else
                // no filter; MarriageType and Sex use "0" for no filter and otherwise pass the
                // number through as a byte.
                if (Active == "1")
                    active = true;
                else if (Active == "2")
                    active = false;
                if (MarriageType != "0")
                    marriageType = byte.Parse(MarriageType);
                if (Sex != "0")
                    sex = byte.Parse(Sex);
                int pageIndex = PageIndex;
                // Zero or negative page numbers are treated as page 1.
                if (pageIndex <= 0)
                    pageIndex = 1;
                int itemsCount = 0;
                // The query fills itemsCount through ref with the total number of matching rows,
                // and the page count below is derived from that total.
                list = Customer.SelectAllCustomer(pageIndex, pageSize, ref itemsCount, Customer_Company_Ref: CompanyID, Keyword: keyword, Customer_Active: active, Customer_MarriageType: marriageType, Customer_Sex: sex, Customer_IsTeacher: true, OrderColumn: OrderColumn);

                int pageCount = GlobalFunctions.GetPageCount(itemsCount, pageSize);
                // When the requested page lies past the last one, for example page 5 when only 3
                // pages exist after a deletion or a narrower filter, the query runs again for the
                // last page; with no rows at all pageCount is 0 and no second query runs.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    list = Customer.SelectAllCustomer(pageIndex, pageSize, ref itemsCount, Customer_Company_Ref: CompanyID, Keyword: keyword, Customer_Active: active, Customer_MarriageType: marriageType, Customer_Sex: sex, Customer_IsTeacher: true, OrderColumn: OrderColumn);
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The first listed teacher's ID is offered to the view as the selected row, or 0
                // for an empty page.
                ViewBag.CustomerID = list.Count > 0 ? list.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The list view is returned even after an error, showing an empty list with the
            // message in TempData.
            return PartialView("~/Views/Company/Teacher/Data.cshtml", list);
        }

        /// <summary>
        /// Builds the edit form model by loading every lookup list the form needs, most of them
        /// scoped to the company; country, province and city lists are shared by all companies.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            CustomerModel model = new CustomerModel();
            ViewBag.TeacherOrgLevelID = 0;
            ViewBag.PageIndex = PageIndex;
            try
            {
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }
                model.CountryList = Pub_Country.SelectAllPub_Country();
                model.ProvinceList = Pub_Province.SelectAllPub_Province();
                model.CityList = Pub_City.SelectAllPub_City();
                model.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(companyId);
                model.EducationList = Pub_Education.SelectAllPub_Education(companyId);
                model.JobList = Pub_Job.SelectAllPub_Job(companyId);
                model.ReligionList = Pub_Religion.SelectAllPub_Religion(companyId);
                model.AttachmentTypeList = Pub_AttachmentType.SelectAllPub_AttachmentType(companyId, null, true, null, null);
                model.OrgLevelList = Pub_OrgLevel.SelectAllPub_OrgLevel(companyId);
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(companyId, true);
                // Passing page 1 with int.MaxValue as page size returns all of the company's
                // branches in one call.
                model.BranchList = Pub_Branch.SelectAllPub_Branch(1, int.MaxValue, companyId);
                model.GradeList = Pub_Grade.SelectAllPub_Grade(companyId);
                model.RequiredFieldList = Pub_RequiredField.SelectAllPub_RequiredField(companyId, (byte)RequiredForm.Model);
                // First with a predicate throws when the company has no org level of the Teacher
                // type; the catch then shows that message and the view still gets whatever lists
                // were loaded up to that point.
                ViewBag.TeacherOrgLevelID = model.OrgLevelList.First(x => x.OrgLevel_Type == (byte)OrgLevelTypeEnum.Teacher).OrgLevel_ID;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Teacher/Index.cshtml", model);
        }

        /// <summary>
        /// Creates or updates a teacher from the posted form: text fields are normalised, the
        /// national code and picture type are checked, the membership account is created or synced,
        /// the customer row is saved and finally the child lists are applied through RegisterExtra.
        /// Customer_ID "0" means a new teacher.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Customer_ID = "0", string Customer_FName = "", string Customer_LName = "", string Customer_LFName = "", string Customer_LLName = "", string Customer_Father = "", string Customer_NCode = "",
            string Customer_Shsh = "", string Customer_SerialSh = "", string Customer_BirthDay = "", string Customer_BirthLocation = "", string Customer_ExportFrom = "", string Customer_Sex = "",
            string Customer_MarriageType = "", string Customer_MarriageDate = "", string Customer_Description = "", string Customer_Address = "", string Customer_PostalCode = "", string Customer_Email = "",
            string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_Education_Status = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "0",
            string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobPhone = "0", string Customer_JobEmail = "", string Customer_JobAddress = "",
            string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string Customer_Active = "", string Customer_IsTeacher = "",
            string Customer_Bank = "", string Customer_AccountNo = "", string Customer_CardNo = "", string Customer_Sheba = "", string Customer_InsuranceNo = "", string Customer_Children = "0", string Customer_Username = "", string Customer_Password = "",
            string PhoneList = "[]", string PhoneDelete = "", string AttachmentList = "[]", string AttachmentDelete = "", string HistoryList = "[]", string HistoryDelete = "", string GradeList = "[]", string GradeDelete = "",
            string OldPicture = "", HttpPostedFileBase Customer_Picture = null, string returnUrl = "")
        {
            try
            {
                // Each text field gets the same digit and letter normalisation as the search
                // keyword and is then trimmed, so stored values compare consistently with later
                // searches.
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

                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }
                // The national code is validated only when the chosen country is flagged as the
                // main one; other countries skip the check. Returning here leaves the account and
                // tables untouched.
                if (Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain && !GlobalFunctions.CheckMelliCode(Customer_NCode))
                {
                    TempData["Error"] = "کد ملی نامعتبر است.";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
                }

                // The extension is lower-cased before comparison, so "PHOTO.JPG" passes; a file
                // without an extension yields an empty string and is rejected.
                if (Customer_Picture != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(Path.GetExtension(Customer_Picture.FileName).ToLower()))
                {
                    TempData["Error"] = "نوع فایل " + Customer_Picture.FileName + " مجاز نیست";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
                }

                MembershipUser user = Membership.GetUser(Customer_Username);
                // An existing account with this username is accepted only when its provider key
                // equals the user ID already stored on the edited teacher; for any other teacher,
                // or a new one, the username counts as taken.
                if (user != null && Pub_Customer.SelectPub_Customer(string.Empty, companyId, long.Parse(Customer_ID), null).Customer_UserID != Guid.Parse(user.ProviderUserKey.ToString()))
                {
                    TempData["Error"] = "نام کاربری قبلاً استفاده شده است.";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
                }
                // A new account is created with the posted password; for an existing one the
                // current password is read back and replaced only if it differs, which needs a
                // provider that allows password retrieval or GetPassword throws.
                if (user == null)
                    user = Membership.CreateUser(Customer_Username, Customer_Password);
                else
                {
                    string oldPassword = user.GetPassword();
                    if (oldPassword != Customer_Password)
                        user.ChangePassword(oldPassword, Customer_Password);
                }
                // Email and approval are written back only when they change, each with its own
                // UpdateUser call.
                if (user.Email != Customer_Email)
                {
                    user.Email = Customer_Email;
                    Membership.UpdateUser(user);
                }
                if (user != null)
                {
                    // The Teacher role is added only when missing, so repeated saves of the same
                    // teacher leave the role list unchanged.
                    if (!Roles.IsUserInRole(user.UserName, "Teacher"))
                        Roles.AddUserToRole(user.UserName, "Teacher");
                    // A checked checkbox posts "on"; the account's IsApproved is set to match that
                    // flag, so the account's approval follows the Active checkbox.
                    if (((Customer_Active == "on") && !user.IsApproved) || ((Customer_Active != "on") && user.IsApproved))
                    {
                        user.IsApproved = (Customer_Active == "on");
                        Membership.UpdateUser(user);
                    }
                }

                //save in our tables
                Pub_Customer customerItem = Pub_Customer.SelectPub_Customer(string.Empty, companyId, long.Parse(Customer_ID), null);
                // When an existing teacher's national code changes, an account whose username
                // equals the old national code is looked up; its messages are moved to the current
                // account and it is deleted only if CanDeleteAspnetUser allows it.
                if (customerItem.Customer_ID != 0 && customerItem.Customer_NCode != Customer_NCode)
                {
                    MembershipUser oldUser = System.Web.Security.Membership.GetUser(customerItem.Customer_NCode);
                    if (oldUser != null)
                    {
                        Pub_Message.UpdateMessageUserId(Guid.Parse(oldUser.ProviderUserKey.ToString()), Guid.Parse(user.ProviderUserKey.ToString()));
                        if (Pub_Customer.CanDeleteAspnetUser(Guid.Parse(oldUser.ProviderUserKey.ToString())))
                            Membership.DeleteUser(oldUser.UserName, true);
                    }
                }
                // The row is always pointed at the account resolved above and at the cookie's
                // company, overriding whatever was stored before.
                customerItem.Customer_UserID = Guid.Parse(user.ProviderUserKey.ToString());
                customerItem.Customer_Company_Ref = companyId;

                customerItem.Customer_FName = Customer_FName;
                customerItem.Customer_LName = Customer_LName;
                customerItem.Customer_LFName = Customer_LFName;
                customerItem.Customer_LLName = Customer_LLName;
                customerItem.Customer_Father = Customer_Father;
                customerItem.Customer_NCode = Customer_NCode;
                customerItem.Customer_Shsh = Customer_Shsh;
                customerItem.Customer_SerialSh = Customer_SerialSh;
                // Empty date fields become null; non-empty ones go through ConvertPersianDate, and
                // an unparseable value throws before anything is saved to the customer table.
                if (Customer_BirthDay == "")
                    customerItem.Customer_BirthDay = null;
                else
                    customerItem.Customer_BirthDay = GlobalFunctions.ConvertPersianDate(Customer_BirthDay);
                customerItem.Customer_BirthLocation = Customer_BirthLocation;
                customerItem.Customer_ExportFrom = Customer_ExportFrom;
                // Sex, MarriageType and Children are parsed as bytes, so an empty or non-numeric
                // value throws and the whole save is reported as an error.
                customerItem.Customer_Sex = byte.Parse(Customer_Sex);
                customerItem.Customer_MarriageType = byte.Parse(Customer_MarriageType);
                if (Customer_MarriageDate == "")
                    customerItem.Customer_MarriageDate = null;
                else
                    customerItem.Customer_MarriageDate = GlobalFunctions.ConvertPersianDate(Customer_MarriageDate);
                customerItem.Customer_Description = Customer_Description;
                customerItem.Customer_Address = Customer_Address;
                customerItem.Customer_PostalCode = Customer_PostalCode;
                customerItem.Customer_Email = Customer_Email;

                // For the lookup references "0" means none and is stored as null; any other value
                // must parse as a number.
                if (Customer_Diploma_Ref == "0")
                    customerItem.Customer_Diploma_Ref = null;
                else
                    customerItem.Customer_Diploma_Ref = long.Parse(Customer_Diploma_Ref);
                if (Customer_Education_Ref == "0")
                    customerItem.Customer_Education_Ref = null;
                else
                    customerItem.Customer_Education_Ref = long.Parse(Customer_Education_Ref);
                if (Customer_Education_Status == "0")
                    customerItem.Customer_Education_Status = null;
                else
                    customerItem.Customer_Education_Status = byte.Parse(Customer_Education_Status);
                customerItem.Customer_University = Customer_University;
                customerItem.Customer_DiplomaYear = Customer_DiplomaYear;
                customerItem.Customer_Average = Customer_Average;

                if (Customer_Job_Ref == "0")
                    customerItem.Customer_Job_Ref = null;
                else
                    customerItem.Customer_Job_Ref = long.Parse(Customer_Job_Ref);
                customerItem.Customer_JobPlaceName = Customer_JobPlaceName;
                customerItem.Customer_JobPlaceType = Customer_JobPlaceType;
                customerItem.Customer_JobUnit = Customer_JobUnit;
                customerItem.Customer_JobDeanery = Customer_JobDeanery;
                customerItem.Customer_JobHistory = Customer_JobHistory;
                customerItem.Customer_JobPhone = Customer_JobPhone;
                customerItem.Customer_JobEmail = Customer_JobEmail;
                customerItem.Customer_JobAddress = Customer_JobAddress;

                if (Customer_Country_Ref == "0")
                    customerItem.Customer_Country_Ref = null;
                else
                    customerItem.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                if (Customer_Religion_Ref == "0")
                    customerItem.Customer_Religion_Ref = null;
                else
                    customerItem.Customer_Religion_Ref = long.Parse(Customer_Religion_Ref);
                if (Customer_Province_Ref == "0")
                    customerItem.Customer_Province_Ref = null;
                else
                    customerItem.Customer_Province_Ref = long.Parse(Customer_Province_Ref);
                if (Customer_City_Ref == "0")
                    customerItem.Customer_City_Ref = null;
                else
                    customerItem.Customer_City_Ref = long.Parse(Customer_City_Ref);
                // These values are fixed on every save, edit included: the row is marked as a
                // non-company teacher, its registration date is set to now, and RFID and barcode
                // are set to empty strings.
                customerItem.Customer_IsTeacher = true;
                customerItem.Customer_RegDate = DateTime.Now;
                customerItem.Customer_IsCompany = false;
                customerItem.Customer_Active = (Customer_Active == "on");
                customerItem.Customer_CompanyType = (byte)CompanyType.Noe_1;
                customerItem.Customer_RFID = "";
                customerItem.Customer_Barcode = "";
                // The picture defaults to the name the form already held and is replaced only when
                // a new file is posted.
                customerItem.Customer_Picture = OldPicture;

                customerItem.Customer_Bank = Customer_Bank;
                customerItem.Customer_AccountNo = Customer_AccountNo;
                customerItem.Customer_CardNo = Customer_CardNo;
                customerItem.Customer_Sheba = Customer_Sheba;
                customerItem.Customer_InsuranceNo = Customer_InsuranceNo;
                customerItem.Customer_Children = byte.Parse(Customer_Children);
                if (Customer_Picture != null)
                {
                    //save image
                    string fileAddress = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    // Uploads go into a Files/year/month/day folder created on demand, and the
                    // stored picture name is relative to Files.
                    string path = "/Files/" + fileAddress;
                    if (!Directory.Exists(Server.MapPath(path)))
                        Directory.CreateDirectory(Server.MapPath(path));
                    counter++;
                    // The name is "Teacher" plus hour, minute, second and milliseconds, the
                    // three-digit counter and the original extension; at 14:05:09.042 with counter
                    // 1 and ".png" this gives "Teacher140509042001.png".
                    string fileName = "Teacher" +
                                      DateTime.Now.Hour.ToString("00") +
                                      DateTime.Now.Minute.ToString("00") +
                                      DateTime.Now.Second.ToString("00") +
                                      DateTime.Now.Millisecond.ToString("000") +
                                      counter.ToString("000") +
                                      Path.GetExtension(Customer_Picture.FileName);
                    Customer_Picture.SaveAs(Server.MapPath(path + "/" + fileName));

                    customerItem.Customer_Picture = fileAddress + "/" + fileName;

                    // The old picture file is deleted only after the new one has been written and
                    // only when its resolved path stays inside the Files folder.
                    string oldPictureFile = Server.MapPath("/Files/" + OldPicture);
                    if (IsInFilesFolder(oldPictureFile) && System.IO.File.Exists(oldPictureFile))
                        System.IO.File.Delete(oldPictureFile);
                }
                // InsertPub_Customer takes the item by ref, and its Customer_ID afterwards is the
                // ID RegisterExtra attaches the child rows to.
                if (Customer_ID == "0")
                    Pub_Customer.InsertPub_Customer(ref customerItem);
                else
                    Pub_Customer.UpdatePub_Customer(customerItem);
                RegisterExtra(customerItem.Customer_ID, PhoneList, PhoneDelete, AttachmentList, AttachmentDelete, HistoryList, HistoryDelete, GradeList, GradeDelete);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Applies the four child lists posted by the edit form to the given teacher. Each list is
        /// a JSON array whose items carry an isNew flag, and each delete string is a
        /// comma-separated list of row IDs, e.g. "12,15" deletes rows 12 and 15. Sections run in
        /// the order phones, education history, attachments, grades.
        /// </summary>
        private void RegisterExtra(long customerId, string PhoneList, string PhoneDelete, string AttachmentList, string AttachmentDelete, string HistoryList, string HistoryDelete, string GradeList, string GradeDelete)
        {
            //Phone
            long companyId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    companyId = long.Parse(cookie["CompanyID"]);
            }
            // The company row is needed only to know whether attachments must carry a file.
            Pub_Company company = Pub_Company.SelectPub_Company(companyId);
            MemoryStream stream1 = new MemoryStream(Encoding.UTF8.GetBytes(PhoneList));
            DataContractJsonSerializer ser1 = new DataContractJsonSerializer(typeof(List<CustomerPhone>));
            // The default "[]" deserialises to an empty list, so an untouched section does
            // nothing; malformed JSON throws and stops the remaining sections.
            var lstCustomerPhone = ser1.ReadObject(stream1) as List<CustomerPhone>;
            foreach (var item1 in lstCustomerPhone)
            {
                CustomerPhone tmp = item1;
                // Every item is re-linked to this teacher regardless of what the client sent, and
                // phone numbers get the digit and letter normalisation before saving.
                tmp.CustomerPhoneRel_Customer_Ref = customerId;
                tmp.CustomerPhoneRel_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(item1.CustomerPhoneRel_Phone));
                if (item1.isNew)
                    CustomerPhone.InsertPub_CustomerPhoneRel(ref tmp);
                else
                    CustomerPhone.UpdatePub_CustomerPhoneRel(tmp);
            }
            stream1.Close();
            // Deletes are applied after inserts and updates; an empty delete string skips the
            // loop, while an empty entry such as the one after the comma in "12," fails in
            // long.Parse.
            if (!string.IsNullOrEmpty(PhoneDelete))
            {
                foreach (var item in PhoneDelete.Split(new[] { ',' }))
                {
                    Pub_CustomerPhoneRel.DeletePub_CustomerPhoneRel(long.Parse(item));
                }
            }

            //History
            stream1 = new MemoryStream(Encoding.UTF8.GetBytes(HistoryList));
            ser1 = new DataContractJsonSerializer(typeof(List<Pub_EducationHistory>));
            var lstEducationHistory = ser1.ReadObject(stream1) as List<Pub_EducationHistory>;
            foreach (var item1 in lstEducationHistory)
            {
                Pub_EducationHistory tmp = item1;
                tmp.EducationHistory_Customer_Ref = customerId;
                if (item1.isNew)
                    Pub_EducationHistory.InsertPub_EducationHistory(ref tmp);
                else
                    Pub_EducationHistory.UpdatePub_EducationHistory(tmp);
            }
            stream1.Close();
            if (!string.IsNullOrEmpty(HistoryDelete))
            {
                foreach (var item in HistoryDelete.Split(new[] { ',' }))
                {
                    Pub_EducationHistory.DeletePub_EducationHistory(long.Parse(item));
                }
            }

            //Attachment
            string fileAddress = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
            // Attachment files share the dated folder layout used for pictures.
            string path = "/Files/" + fileAddress;
            if (!Directory.Exists(Server.MapPath(path)))
                Directory.CreateDirectory(Server.MapPath(path));
            stream1 = new MemoryStream(Encoding.UTF8.GetBytes(AttachmentList));
            ser1 = new DataContractJsonSerializer(typeof(List<CustomerAttachment>));
            var lstCustomerAttachment = ser1.ReadObject(stream1) as List<CustomerAttachment>;
            // Only new attachments are handled; existing ones in the list are neither updated nor
            // touched.
            foreach (var item1 in lstCustomerAttachment)
            {
                if (item1.isNew)
                {
                    CustomerAttachment tmp = item1;
                    tmp.Attachment_Customer_Ref = customerId;
                    // The uploaded file is found in Request.Files under the key given by the
                    // item's Attachment_FileName, so the client must post each file under that
                    // name; a new item without a matching upload is skipped.
                    HttpPostedFileBase attach1 = Request.Files[tmp.Attachment_FileName];
                    if (attach1 != null)
                    {
                        // An empty upload is stored as an attachment without a file only when the
                        // company does not require files; otherwise it is dropped without a
                        // message.
                        if (attach1.ContentLength == 0)
                        {
                            if (!company.Company_AttachmentFileNecessary)
                            {
                                tmp.Attachment_FileName = "";
                                CustomerAttachment.InsertPub_Attachment(ref tmp);
                            }
                        }
                        else if (ClassAttachment.IsServerExecutable(attach1.FileName))
                        {
                            // Rejected names are appended with a newline, so several refused files
                            // show up together in one error message while the other attachments
                            // continue.
                            TempData["Error"] += "نوع فایل " + attach1.FileName + " مجاز نیست\n";
                        }
                        else
                        {
                            counter++;
                            // Attachment names follow the picture pattern without the prefix, e.g.
                            // "140509042002.pdf"; the counter keeps names distinct within the same
                            // millisecond.
                            string fileName1 = DateTime.Now.Hour.ToString("00") +
                                               DateTime.Now.Minute.ToString("00") +
                                               DateTime.Now.Second.ToString("00") +
                                               DateTime.Now.Millisecond.ToString("000") +
                                               counter.ToString("000") +
                                               Path.GetExtension(attach1.FileName);
                            attach1.SaveAs(Server.MapPath(path + "/" + fileName1));
                            tmp.Attachment_FileName = fileAddress + "/" + fileName1;
                            CustomerAttachment.InsertPub_Attachment(ref tmp);
                        }
                    }
                }
            }
            stream1.Close();
            if (!string.IsNullOrEmpty(AttachmentDelete))
            {
                foreach (var item in AttachmentDelete.Split(new[] { ',' }))
                {
                    // Each deleted attachment's file is removed from disk before its row, using
                    // the stored relative name, and only when the path resolves inside Files.
                    Pub_Attachment tmp = Pub_Attachment.SelectPub_Attachment(long.Parse(item));
                    string attachmentFile = Server.MapPath("/Files/" + tmp.Attachment_FileName);
                    if (IsInFilesFolder(attachmentFile) && System.IO.File.Exists(attachmentFile))
                        System.IO.File.Delete(attachmentFile);
                    Pub_Attachment.DeletePub_Attachment(long.Parse(item));
                }
            }

            //Grade
            stream1 = new MemoryStream(Encoding.UTF8.GetBytes(GradeList));
            ser1 = new DataContractJsonSerializer(typeof(List<CustomerGrade>));
            var lstCustomerGrade = ser1.ReadObject(stream1) as List<CustomerGrade>;
            foreach (var item1 in lstCustomerGrade)
            {
                CustomerGrade tmp = item1;
                // Grade rows link through a teacher reference rather than a customer reference,
                // but receive the same ID.
                tmp.CustomerGradeRel_Teacher_Ref = customerId;
                if (item1.isNew)
                    CustomerGrade.InsertPub_CustomerGradeRel(ref tmp);
                else
                    CustomerGrade.UpdatePub_CustomerGradeRel(tmp);
            }
            stream1.Close();
            if (!string.IsNullOrEmpty(GradeDelete))
            {
                foreach (var item in GradeDelete.Split(new[] { ',' }))
                {
                    Pub_CustomerGradeRel.DeletePub_CustomerGradeRel(long.Parse(item));
                }
            }
        }

        /// <summary>
        /// Lists the courses assigned to this teacher within the company and selects the first
        /// relation in ViewBag for the nested class-type view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Course(long ID = 0)
        {
            List<CourseTeacher> list = new List<CourseTeacher>();
            ViewBag.CustomerID = ID;
            ViewBag.CourseTeacherRelID = 0;
            try
            {
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                }
                list = CourseTeacher.SelectAllCourseTeacher(Company_ID: companyId, Customer_ID: ID);
                ViewBag.CourseTeacherRelID = list.Count > 0 ? list.First().CourseTeacherRel_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Teacher/Course.cshtml", list);
        }

        /// <summary>
        /// Adds one course relation per comma-separated course ID, e.g. "3,7" inserts two rows, all
        /// without a branch; an empty value adds nothing. The redirect always returns to this
        /// teacher's course list.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult CourseRegister(string CourseTeacherRel_Customer_Ref = "0", string CourseTeacherRel_Course_Ref = "")
        {
            try
            {
                if (!string.IsNullOrEmpty(CourseTeacherRel_Course_Ref))
                {
                    foreach (var item in CourseTeacherRel_Course_Ref.Split(new[] { ',' }))
                    {
                        Edu_CourseTeacherRel tmp = new Edu_CourseTeacherRel();
                        tmp.CourseTeacherRel_Branch_Ref = null;
                        tmp.CourseTeacherRel_Course_Ref = long.Parse(item);
                        tmp.CourseTeacherRel_Customer_Ref = long.Parse(CourseTeacherRel_Customer_Ref);
                        // A parse failure stops the loop, so courses before the bad entry stay
                        // inserted.
                        Edu_CourseTeacherRel.InsertEdu_CourseTeacherRel(ref tmp);
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Teacher/Course/" + CourseTeacherRel_Customer_Ref);
        }

        /// <summary>
        /// Removes one course relation by its ID and returns to the caller's page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult CourseDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseTeacherRel.DeleteEdu_CourseTeacherRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Lists the class-type prices for one course relation; ID here is the course relation, not
        /// the teacher.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult CourseClassType(long ID = 0)
        {
            List<Edu_CourseTeacherClassTypeRel> list = new List<Edu_CourseTeacherClassTypeRel>();
            ViewBag.CourseTeacherRelID = ID;
            try
            {
                list = Edu_CourseTeacherClassTypeRel.SelectAllEdu_CourseTeacherClassTypeRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Teacher/ClassType.cshtml", list);
        }

        /// <summary>
        /// Saves one class-type price row; ID "0" inserts and any other value updates that row.
        /// Prices parse as decimals and the percent as a double using the server's current culture,
        /// and the redirect goes back to the list for the same course relation.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult CourseClassTypeRegister(string CourseTeacherClassTypeRel_ID = "0", string CourseTeacherClassTypeRel_CourseTeacherRel_Ref = "0",
                                                    string CourseTeacherClassTypeRel_ClassType_Ref = "0", string CourseTeacherClassTypeRel_PriceSession = "0",
                                                    string CourseTeacherClassTypeRel_PriceHour = "0", string CourseTeacherClassTypeRel_Percent = "0")
        {
            try
            {
                Edu_CourseTeacherClassTypeRel tmp = new Edu_CourseTeacherClassTypeRel();
                // These IDs are parsed as int, so values beyond int range throw and are reported.
                tmp.CourseTeacherClassTypeRel_ID = int.Parse(CourseTeacherClassTypeRel_ID);
                tmp.CourseTeacherClassTypeRel_CourseTeacherRel_Ref = int.Parse(CourseTeacherClassTypeRel_CourseTeacherRel_Ref);
                tmp.CourseTeacherClassTypeRel_ClassType_Ref = int.Parse(CourseTeacherClassTypeRel_ClassType_Ref);
                tmp.CourseTeacherClassTypeRel_PriceSession = decimal.Parse(CourseTeacherClassTypeRel_PriceSession);
                tmp.CourseTeacherClassTypeRel_PriceHour = decimal.Parse(CourseTeacherClassTypeRel_PriceHour);
                tmp.CourseTeacherClassTypeRel_Percent = double.Parse(CourseTeacherClassTypeRel_Percent);
                if (CourseTeacherClassTypeRel_ID != "0")
                    Edu_CourseTeacherClassTypeRel.UpdateEdu_CourseTeacherClassTypeRel(tmp);
                else
                    Edu_CourseTeacherClassTypeRel.InsertEdu_CourseTeacherClassTypeRel(ref tmp);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Teacher/Course/ClassType/" + CourseTeacherClassTypeRel_CourseTeacherRel_Ref);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult CourseClassTypeDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseTeacherClassTypeRel.DeleteEdu_CourseTeacherClassTypeRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Lists the time schedules for a teacher and selects the first one in ViewBag for the
        /// detail view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Time(long ID = 0)
        {
            List<Edu_TeacherTime> list = new List<Edu_TeacherTime>();
            ViewBag.CustomerID = ID;
            ViewBag.TeacherTimeID = 0;
            try
            {
                list = Edu_TeacherTime.SelectAllEdu_TeacherTime(ID);
                ViewBag.TeacherTimeID = list.Count > 0 ? list.First().TeacherTime_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Teacher/Time.cshtml", list);
        }

        /// <summary>
        /// Saves one schedule period; both dates are Persian dates converted by ConvertPersianDate,
        /// and ID "0" inserts while any other value updates.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult TimeRegister(string TeacherTime_ID = "0", string TeacherTime_Teacher_Ref = "0",
            string TeacherTime_BeginDate = "", string TeacherTime_EndDate = "")
        {
            try
            {
                Edu_TeacherTime tmp = new Edu_TeacherTime();
                tmp.TeacherTime_ID = long.Parse(TeacherTime_ID);
                tmp.TeacherTime_BeginDate = GlobalFunctions.ConvertPersianDate(TeacherTime_BeginDate);
                tmp.TeacherTime_EndDate = GlobalFunctions.ConvertPersianDate(TeacherTime_EndDate);
                tmp.TeacherTime_Teacher_Ref = long.Parse(TeacherTime_Teacher_Ref);

                if (TeacherTime_ID == "0")
                    Edu_TeacherTime.InsertEdu_TeacherTime(ref tmp);
                else
                    Edu_TeacherTime.UpdateEdu_TeacherTime(tmp);
                TempData["Message"] = "برنامه زمانی ثبت شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect uses the posted teacher reference, returning to that teacher's schedule
            // list.
            return Redirect("/Company/Teacher/Time/" + TeacherTime_Teacher_Ref);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult TimeDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_TeacherTime.DeleteEdu_TeacherTime(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Lists the weekday rows of one schedule period; ID here is the period.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult TimeDetails(long ID = 0)
        {
            List<Edu_TeacherTimeDtl> list = new List<Edu_TeacherTimeDtl>();
            ViewBag.TeacherTimeID = ID;
            try
            {
                list = Edu_TeacherTimeDtl.SelectAllEdu_TeacherTimeDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Teacher/TimeDtl.cshtml", list);
        }

        /// <summary>
        /// Saves one weekday row; begin and end times are stored as posted text, and Day must parse
        /// as a byte, so the default empty value throws and is reported.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult TimeDetailsRegister(string TeacherTimeDtl_ID = "0", string TeacherTimeDtl_TeacherTime_Ref = "0", string TeacherTimeDtl_Day = "",
             string TeacherTimeDtl_BeginTime = "", string TeacherTimeDtl_EndTime = "")
        {
            try
            {
                Edu_TeacherTimeDtl tmp = new Edu_TeacherTimeDtl();
                tmp.TeacherTimeDtl_ID = long.Parse(TeacherTimeDtl_ID);
                tmp.TeacherTimeDtl_BeginTime = TeacherTimeDtl_BeginTime;
                tmp.TeacherTimeDtl_EndTime = TeacherTimeDtl_EndTime;
                tmp.TeacherTimeDtl_Day = byte.Parse(TeacherTimeDtl_Day);
                tmp.TeacherTimeDtl_TeacherTime_Ref = long.Parse(TeacherTimeDtl_TeacherTime_Ref);

                if (TeacherTimeDtl_ID == "0")
                    Edu_TeacherTimeDtl.InsertEdu_TeacherTimeDtl(ref tmp);
                else
                    Edu_TeacherTimeDtl.UpdateEdu_TeacherTimeDtl(tmp);
                TempData["Message"] = "برنامه زمانی ثبت شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect uses the posted period reference, returning to that period's weekday
            // list.
            return Redirect("/Company/Teacher/Time/Details/" + TeacherTimeDtl_TeacherTime_Ref);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult TimeDetailsDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_TeacherTimeDtl.DeleteEdu_TeacherTimeDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Assigns an RFID code to a teacher after checking that no other customer of the company
        /// already holds it; an empty code is refused with a message.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult RFIDRegister(string Customer_ID = "0", string Customer_RFID = "", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (string.IsNullOrEmpty(Customer_RFID))
                {
                    TempData["Error"] = "RFID وارد نشده است";
                }
                else
                {
                    // A non-empty result names the holder of this code; it is shown in the error
                    // and nothing is changed.
                    string fullName = Pub_Customer.ExistsCustomerRFID(CompanyID, Customer_RFID, long.Parse(Customer_ID));
                    if (string.IsNullOrEmpty(fullName))
                    {
                        // Only the RFID field changes; the rest of the row is written back as
                        // loaded.
                        Pub_Customer tmp = Pub_Customer.SelectPub_Customer(string.Empty, CompanyID, long.Parse(Customer_ID), null);
                        tmp.Customer_RFID = Customer_RFID;
                        Pub_Customer.UpdatePub_Customer(tmp);
                        TempData["Message"] = "RFID ثبت شد";
                    }
                    else
                        TempData["Error"] = "RFID قبلاً به " + fullName + " اختصاص داده شده است.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Finds the company's teachers carrying the given RFID and renders them with the list
        /// view, so it sets the same ViewBag keys as Data, with fixed defaults and a single page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult RFIDSearch(string Customer_RFID = "")
        {
            List<Customer> list = new List<Customer>();
            ViewBag.Keyword = "";
            ViewBag.Active = "0";
            ViewBag.MarriageType = "0";
            ViewBag.Sex = "0";
            ViewBag.CustomerID = 0;
            ViewBag.PageCount = 1;
            ViewBag.PageIndex = 1;
            ViewBag.OrderColumn = "Customer_ID Desc";
            try
            {
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                int itemsCount = 0;
                // Page size int.MaxValue puts every match on page 1.
                list = Customer.SelectAllCustomer(1, int.MaxValue, ref itemsCount, Customer_Company_Ref: CompanyID, Keyword: "", Customer_IsTeacher: true, OrderColumn: null, Customer_RFID: Customer_RFID);

                ViewBag.CustomerID = list.Count > 0 ? list.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Teacher/Data.cshtml", list);
        }

        /// <summary>
        /// Removes a teacher's branch link; when it was the teacher's last link of the Teacher
        /// kind, the Teacher role is also taken from the account named by the teacher's national
        /// code.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult BranchDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                string usedService = BranchCustomer.CanDeleteBranchCustomer(ID);
                if (!string.IsNullOrEmpty(usedService))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + usedService.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    // The link is loaded before deleting so its customer reference is still known
                    // afterwards.
                    Pub_CustomerBranchRel tmp = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(ID);

                    Pub_CustomerBranchRel.DeletePub_CustomerBranchRel(ID);
                    // Only Teacher-kind links are counted, so links of other kinds do not keep the
                    // role.
                    if (Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(tmp.CustomerBranchRel_Customer_Ref).Where(x => x.CustomerBranchRel_Kind == (byte)CustomerBranchRelationKind.Teacher).Count() == 0)
                    {
                        Pub_Customer cust = Pub_Customer.SelectPub_Customer(string.Empty, null, tmp.CustomerBranchRel_Customer_Ref, null);
                        if (System.Web.Security.Roles.IsUserInRole(cust.Customer_NCode, "Teacher"))
                            System.Web.Security.Roles.RemoveUserFromRole(cust.Customer_NCode, "Teacher");
                    }
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Lists a teacher's branch links of the Teacher kind.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Branch(long ID = 0)
        {
            List<CustomerBranchRelation> list = new List<CustomerBranchRelation>();
            try
            {
                list = CustomerBranchRelation.SelectAllCustomerBranchRelation(CustomerBranchRel_Customer_Ref: ID, CustomerBranchRel_Kind: (byte)CustomerBranchRelationKind.Teacher);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Teacher/Branch.cshtml", list);
        }

        /// <summary>
        /// Creates or updates a teacher's branch link, applies its org-level list, and when the
        /// customer group is mapped to a tafsily group for that branch, ensures a tafsily ledger
        /// entry with coding relations and stores its code on the link. The cookie supplies both
        /// the company ID and the current year ID.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult BranchRegister(string CustomerBranchRel_ID = "0", string CustomerBranchRel_CustomerGroup_Ref = "0",
            string CustomerBranchRel_Customer_Ref = "0", string CustomerBranchRel_Code = "", string CustomerBranchRel_AccCode = "0", string CustomerBranchRel_Branch_Ref = "0",
            string OrgLevelList = "[]", string OrgLevelDelete = "",
            string returnUrl = "")
        {
            try
            {
                long companyId = 0;
                long yearId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                        yearId = long.Parse(cookie["YearID"]);
                }
                // A code of "0" asks for the next personnel code in the branch, e.g. a highest
                // stored "T0099" becomes "T100" through GetMaxCode.
                if (CustomerBranchRel_Code == "0")
                    CustomerBranchRel_Code = GetMaxCode(long.Parse(CustomerBranchRel_Branch_Ref));
                Pub_CustomerBranchRel tmp = new Pub_CustomerBranchRel();
                // For an edit the stored link is loaded so fields not set below keep their values.
                if (CustomerBranchRel_ID != "0")
                    tmp = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(long.Parse(CustomerBranchRel_ID));
                tmp.CustomerBranchRel_Customer_Ref = long.Parse(CustomerBranchRel_Customer_Ref);
                tmp.CustomerBranchRel_CustomerGroup_Ref = long.Parse(CustomerBranchRel_CustomerGroup_Ref);
                tmp.CustomerBranchRel_Branch_Ref = long.Parse(CustomerBranchRel_Branch_Ref);
                tmp.CustomerBranchRel_AccCode = long.Parse(CustomerBranchRel_AccCode);
                tmp.CustomerBranchRel_Code = CustomerBranchRel_Code;
                tmp.CustomerBranchRel_Kind = (byte)CustomerBranchRelationKind.Teacher;
                tmp.CustomerBranchRel_Ok = true;
                tmp.CustomerBranchRel_FromWeb = false;
                // The personnel code is checked for this kind, customer and branch before anything
                // is written.
                if (Pub_CustomerBranchRel.ExistsCustomerCode((byte)CustomerBranchRelationKind.Teacher, long.Parse(CustomerBranchRel_Customer_Ref), CustomerBranchRel_Code, long.Parse(CustomerBranchRel_Branch_Ref)))
                {
                    TempData["Error"] = "کد پرسنلی قبلاً استفاده شده است.";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
                }
                if (CustomerBranchRel_ID != "0")
                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel(tmp);
                else
                {
                    // A new link is refused when the teacher already has a Teacher-kind link in
                    // that branch; edits skip this check.
                    if (BranchCustomer.ExistsBranchCustomer(long.Parse(CustomerBranchRel_Branch_Ref), long.Parse(CustomerBranchRel_Customer_Ref), (byte)CustomerBranchRelationKind.Teacher))
                    {
                        TempData["Error"] = "اطلاعات قبلاً در این شعبه ثبت شده است.";
                        return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
                    }

                    Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref tmp);
                }

                //org level
                MemoryStream stream1 = new MemoryStream(Encoding.UTF8.GetBytes(OrgLevelList));
                DataContractJsonSerializer ser1 = new DataContractJsonSerializer(typeof(List<Pub_CustomerOrgLevelRel>));
                var lstCustomerOrgLevelRel = ser1.ReadObject(stream1) as List<Pub_CustomerOrgLevelRel>;
                // Org-level items are stamped with this branch and teacher; only new ones are
                // inserted, existing ones are left as they are.
                foreach (var item1 in lstCustomerOrgLevelRel)
                {
                    Pub_CustomerOrgLevelRel tmp1 = item1;
                    tmp1.CustomerOrgLevelRel_Branch_Ref = long.Parse(CustomerBranchRel_Branch_Ref);
                    tmp1.CustomerOrgLevelRel_Customer_Ref = long.Parse(CustomerBranchRel_Customer_Ref);
                    if (item1.isNew)
                        Pub_CustomerOrgLevelRel.InsertPub_CustomerOrgLevelRel(ref tmp1);
                }
                stream1.Close();
                if (!string.IsNullOrEmpty(OrgLevelDelete))
                {
                    foreach (var item in OrgLevelDelete.Split(new[] { ',' }))
                    {
                        Pub_CustomerOrgLevelRel.DeletePub_CustomerOrgLevelRel(long.Parse(item));
                    }
                }

                //acc algorithm
                List<Acc_CustomerGroupTafsilyGroup> tmpl = Acc_CustomerGroupTafsilyGroup.SelectAllAcc_CustomerGroupTafsilyGroup(long.Parse(CustomerBranchRel_CustomerGroup_Ref), long.Parse(CustomerBranchRel_Branch_Ref));
                // Only the first tafsily-group mapping of the customer group in this branch is
                // used; with none, no ledger work is done.
                if (tmpl.Count > 0)
                {
                    // Year_No of the cookie's year is used as the creation year of the ledger
                    // entry and its relations.
                    int createYear = Pub_Year.SelectPub_Year(yearId).Year_No;
                    long tafsilyGroupId = tmpl.First().CustomerGroupTafsilyGroup_TafsilyGroup_Ref;
                    Acc_TafsilyGroup tfsg = Acc_TafsilyGroup.SelectAcc_TafsilyGroup(tafsilyGroupId);

                    // An account code of "0" takes the group's highest code plus one, e.g. 1045
                    // becomes 1046.
                    if (CustomerBranchRel_AccCode == "0")
                        CustomerBranchRel_AccCode = (Acc_Tafsily.SelectAcc_TafsilyMaxCode(tafsilyGroupId, tfsg.TafsilyGroup_Branch_Ref) + 1).ToString();

                    Acc_Tafsily tsly = new Acc_Tafsily();
                    // An existing tafsily with this code in the company and branch is reused;
                    // otherwise a new one is created with the teacher's first and last name as its
                    // description.
                    if (Acc_Tafsily.ExistsTafsilyCode(companyId, 0, long.Parse(CustomerBranchRel_AccCode), long.Parse(CustomerBranchRel_Branch_Ref)))
                        tsly = Acc_Tafsily.SelectAcc_Tafsily(companyId, long.Parse(CustomerBranchRel_Branch_Ref), null, long.Parse(CustomerBranchRel_AccCode));
                    else
                    {
                        Pub_Customer cust = Pub_Customer.SelectPub_Customer(string.Empty, companyId, long.Parse(CustomerBranchRel_Customer_Ref), null);
                        tsly.Tafsily_Branch_Ref = tfsg.TafsilyGroup_Branch_Ref;
                        tsly.Tafsily_Code = long.Parse(CustomerBranchRel_AccCode);
                        tsly.Tafsily_Company_Ref = companyId;
                        tsly.Tafsily_Des = cust.Customer_FName + " " + cust.Customer_LName;
                        tsly.Tafsily_TafsilyGroup_Ref = tafsilyGroupId;
                        Acc_Tafsily.InsertAcc_Tafsily(ref tsly, createYear);
                    }
                    List<Acc_CustomerGroupCoding> cl = Acc_CustomerGroupCoding.SelectAllAcc_CustomerGroupCoding(long.Parse(CustomerBranchRel_CustomerGroup_Ref), long.Parse(CustomerBranchRel_Branch_Ref));
                    // One relation is inserted per coding of the customer group, each tying that
                    // coding to the tafsily; this runs on every save of the link.
                    foreach (var itm in cl)
                    {
                        Acc_Relation rel = new Acc_Relation();
                        rel.Relation_Branch_Ref = tfsg.TafsilyGroup_Branch_Ref;
                        rel.Relation_Coding_Ref = itm.CustomerGroupCoding_Coding_Ref;
                        rel.Relation_Create = createYear;
                        rel.Relation_TafsilyGroup_Ref = null;
                        rel.Relation_Tafsily_Ref = tsly.Tafsily_ID;
                        Acc_Relation.InsertAcc_Relation(ref rel);
                    }
                    // The final code is written back to the link; when the tafsily group has no
                    // branch, the ID and branch passed to the update are set to 0.
                    tmp.CustomerBranchRel_AccCode = long.Parse(CustomerBranchRel_AccCode);
                    tmp.CustomerBranchRel_ID = tfsg.TafsilyGroup_Branch_Ref != null ? tmp.CustomerBranchRel_ID : 0;
                    tmp.CustomerBranchRel_Branch_Ref = tfsg.TafsilyGroup_Branch_Ref != null ? tmp.CustomerBranchRel_Branch_Ref : 0;
                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_AccCode(tmp);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Teacher");
        }

        /// <summary>
        /// Returns the next personnel code for a branch as plain text, computed by GetMaxCode.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ContentResult BranchNewCode(long ID = 0)
        {
            string newCode = GetMaxCode(ID);
            return Content(newCode);
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks the target starts with the Files root
        /// plus a trailing separator, ignoring case. For a root of C:\site\Files\,
        /// "C:\site\Files\..\web.config" resolves outside and fails, and a sibling
        /// "C:\site\Files2\a.jpg" fails too because the added separator keeps it from matching.
        /// </summary>
        private bool IsInFilesFolder(string fullPath)
        {
            string root = Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds the next personnel code from the highest stored Teacher code in the branch by
        /// adding one to every run of digits; with no code yet it returns "1". Examples: "45"
        /// becomes "46", "A9-B3" becomes "A10-B4", and "T0099" becomes "T100" because F0 formatting
        /// drops leading zeros.
        /// </summary>
        private string GetMaxCode(long branchId)
        {
            string newCode = Pub_CustomerBranchRel.SelectCustomerMaxCode(branchId, (byte)CustomerBranchRelationKind.Teacher);
            if (string.IsNullOrEmpty(newCode))
                newCode = "1";
            else
                newCode = new Regex(@"\d+").Replace
                (
                    newCode,
                    new MatchEvaluator
                        (
                            (m) =>
                            {
                                // Parsing as decimal lets digit runs of up to about 28 digits
                                // increment without overflow; longer runs throw.
                                return (decimal.Parse(m.Value) + 1).ToString("F0");
                            }
                        )
                );
            return newCode;
        }
    }
}
