/*
 * Serves the branch-side customer screens. It lists, searches, registers and deletes the customers
 * linked to the current branch, and manages the customer-group tree and each group's accounting
 * links. Each action first rebuilds its company, branch, year or user scope from the encrypted app
 * cookie, using 0 when the cookie or a key is missing. It then passes those IDs to static
 * Select/Insert/Update/Delete helpers on the model types. Write actions report the outcome through
 * TempData "Message" or "Error" and redirect, while read actions return views, partial views or
 * JSON. Register is the central path: it normalises the form text, validates it, optionally sets
 * up a membership login, saves the customer and then its branch relation, its phones, and finally
 * its accounting code and relations.
 */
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
using Solmedex.Models;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Most actions need the Branch role. Actions wrapped in try/catch turn any exception into the
    /// TempData error text, including a FormatException from a badly formed numeric string
    /// parameter. The JSON lookups further down have no catch, so their exceptions propagate to the
    /// framework.
    /// </summary>
    public class BranchCustomerController : Controller
    {
        /// <summary>
        /// Register increments this once per accepted picture upload and writes it as three digits
        /// into the stored file name, so uploads in the same millisecond on this instance get
        /// different names. It starts at 0 in each new controller instance, and ToString("000")
        /// prints more digits after 999 instead of wrapping.
        /// </summary>
        private int counter;

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // Url.IsLocalUrl is false both for the empty default and for absolute external URLs,
            // so either case redirects to the site root.
            if (!Url.IsLocalUrl(returnUrl))
                returnUrl = "/";
            try
            {
                // Stays 0 when the cookie or its BranchID value is missing. A non-numeric value
                // makes long.Parse throw, and the catch below reports it.
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // Decrypt returns a cookie whose values are read by key. This read is repeated
                    // in every action of the controller.
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                }
                // Ownership rule: the relation row must belong to the branch in the cookie,
                // otherwise the action shows a not-found message and deletes nothing. Without a
                // cookie branchId is 0, so only a relation whose branch ref is 0 would match.
                if (QuameTia.Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(ID).CustomerBranchRel_Branch_Ref != branchId)
                {
                    TempData["Error"] = "اطلاعات یافت نشد.";
                    return Redirect(returnUrl);
                }

                // Returns text naming the records that still use this relation; an empty or null
                // result means nothing blocks the delete.
                string res = BranchCustomer.CanDeleteBranchCustomer(ID);
                // Only leading and trailing dashes and spaces are trimmed from the dependency text
                // before it is appended to the fixed message. For example, "- Invoices-Payments -"
                // becomes "Invoices-Payments".
                if (!string.IsNullOrEmpty(res))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + res.Trim(new char[] { '-', ' ' });
                else
                {
                    // Only the customer-to-branch relation row is deleted here; the Pub_Customer
                    // record is not touched by this action.
                    QuameTia.Pub_CustomerBranchRel.DeletePub_CustomerBranchRel(ID);

                    TempData["Message"] = "طرف حساب حذف شد.";
                }
            }
            catch (Exception x)
            {
                // The exception message is shown to the user as is, through the same TempData key
                // as the validation errors.
                TempData["Error"] = x.Message;
            }

            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string PageSize = "10", string Keyword = "")
        {
            // Starts as an empty list so the partial view still gets a model when the try block
            // fails.
            List<QuameTia.BranchCustomer> model = new List<QuameTia.BranchCustomer>();

            // These defaults are set before any database call. If the lookups fail, or the branch
            // has no codes yet, the view renders page 0 of 0 with "1" as the suggested new code.
            ViewBag.Keyword = Keyword;
            ViewBag.PageSize = PageSize;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.NewStudentCode = "1";
            ViewBag.NewCustomerCode = "1";

            try
            {
                long companyId = 0;
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        companyId = long.Parse(myCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                }

                // PageSize arrives as text; a non-numeric value throws here, and the grid renders
                // empty with the error in TempData.
                int pageSize = int.Parse(PageSize);

                // The keyword goes through the same PersianArabicNumberToEnglish then
                // ArabicToPersian pair that Register applies to stored text, so search input and
                // saved values are normalised alike.
                string keyword = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                int pageIndex = PageIndex;
                // Page numbers below 1 are clamped to the first page.
                if (pageIndex <= 0) pageIndex = 1;
                int rowIndex = 0;
                // rowIndex comes back through ref and is passed with the page size to
                // GetPageCount. The literal "3" matches the kind used below for the non-student
                // code suggestion.
                model = BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref rowIndex, companyId, branchId, keyword, true, "3", null, null, null, null, null, null, null, null, null, null, null, true);

                int pageCount = QuameTia.GlobalFunctions.GetPageCount(rowIndex, pageSize);
                // If the requested page is past the last page, the query runs again for the last
                // page: with page 5 and pageCount 3, page 3 is fetched. When pageCount is 0 there
                // is no second query, and the empty first page stays.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    model = BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref rowIndex, companyId, branchId, keyword, true, "3", null, null, null, null, null, null, null, null, null, null, null, true);
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;

                // The branch's highest existing code for the Student kind is the starting point
                // for the suggested next code.
                string code = QuameTia.Pub_CustomerBranchRel.SelectCustomerMaxCode(branchId, (byte)CustomerType.Student);
                // Each run of digits in the highest code is raised by one through decimal. So
                // "S0099" becomes "S100", because "F0" drops leading zeros, and "A12-7" becomes
                // "A13-8". Decimal lets digit runs longer than a long can hold still parse, up to
                // about 28 digits.
                if (!string.IsNullOrEmpty(code))
                    ViewBag.NewStudentCode = Regex.Replace(code, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));

                // Same suggestion for kind 3, the kind that the list query above filters on.
                code = QuameTia.Pub_CustomerBranchRel.SelectCustomerMaxCode(branchId, (byte)3);
                if (!string.IsNullOrEmpty(code))
                    ViewBag.NewCustomerCode = Regex.Replace(code, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            // The view path is fixed; the model is whatever was loaded, or the empty list on
            // failure.
            return PartialView("~/Views/Branch/Customer/Data.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // The Index view model carries only lookup lists: countries, provinces, all cities and
            // the company's phone types.
            CustomerModel model = new CustomerModel();

            ViewBag.GroupID = 0;
            // PageIndex is handed to the view unchanged; no paging is done in this action.
            ViewBag.PageIndex = PageIndex;

            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        long.Parse(myCookie["BranchID"]);
                }

                // Cities are loaded with a null filter, so the whole city list goes to the page.
                // Phone types are scoped by the cookie's company.
                model.CountryList = QuameTia.Pub_Country.SelectAllPub_Country();
                model.ProvinceList = QuameTia.Pub_Province.SelectAllPub_Province();
                model.CityList = QuameTia.Pub_City.SelectAllPub_City(null);
                model.PhoneTypeList = QuameTia.Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return View("~/Views/Branch/Customer/Index.cshtml", model);
        }

        /// <summary>
        /// Saves a customer and its link to the current branch from one form post. Customer_ID "0"
        /// and CustomerBranchRel_ID "0" mean insert, and other values update the existing rows.
        /// Kind "1" gets student handling: a membership login, the Student role and a file-code
        /// uniqueness check. Every numeric input arrives as a string and is parsed inside the try,
        /// so a badly formed value ends in the TempData error and not an error page.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Customer_ID = "0", string CustomerGroup_ID = "0", string CustomerBranchRel_Kind = "3", string CustomerBranchRel_Code = "", string Customer_FName = "", string Customer_LName = "", string Customer_LFName = "", string Customer_LLName = "", string Customer_NCode = "", string Customer_Description = "", string Customer_Address = "", string Customer_PostalCode = "", string Customer_Email = "", string Customer_Country_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string CustomerBranchRel_AccCode = "0", string CustomerBranchRel_ID = "0", string Customer_Username = "", string Customer_Password = "", string Customer_Active = "", string Customer_IsCompany = "0", string Customer_CompanyType = "0", string PhoneList = "[]", string PhoneDelete = "", string OldPicture = "", HttpPostedFileBase Customer_Picture = null, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
                returnUrl = "/";
            try
            {
                // All free-text fields go through PersianArabicNumberToEnglish then
                // ArabicToPersian before validation, so the national-code and file-code checks
                // below compare normalised values. Username and password are used as typed.
                CustomerBranchRel_Code = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(CustomerBranchRel_Code));
                Customer_FName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName));
                Customer_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName));
                Customer_NCode = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_NCode));
                Customer_LFName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_LFName));
                Customer_LLName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_LLName));
                Customer_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_Description));
                Customer_Address = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_Address));
                Customer_PostalCode = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_PostalCode));
                Customer_Email = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_Email));

                // Each ID stays 0 when it is missing from the cookie. YearID is only read by the
                // accounting step at the end.
                long BranchID = 0;
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        BranchID = long.Parse(myCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(myCookie["YearID"]))
                        YearID = long.Parse(myCookie["YearID"]);
                }

                // The CheckMelliCode test only applies to individuals (Customer_IsCompany "0")
                // with a non-empty code whose selected country has Country_IsMain set. Companies,
                // and customers of any other country, skip it. The country row is fetched with the
                // parsed ref even when that ref is "0".
                if (QuameTia.Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain && Customer_IsCompany == "0" && !string.IsNullOrEmpty(Customer_NCode) && !QuameTia.GlobalFunctions.CheckMelliCode(Customer_NCode))
                {
                    TempData["Error"] = "کد ملی نامعتبر است.";
                    return Redirect(returnUrl);
                }

                // The national code must be unique within the company. Passing Customer_ID
                // excludes the customer's own row, so re-saving an unchanged code passes.
                if (!string.IsNullOrEmpty(Customer_NCode) && QuameTia.Pub_Customer.ExistsCustomerNCode(CompanyID, Customer_NCode, long.Parse(Customer_ID)))
                {
                    TempData["Error"] = "کد ملی قبلاً استفاده شده است.";
                    return Redirect(returnUrl);
                }

                // Only kind "1" relations have their file code checked for uniqueness in the
                // branch, again excluding this customer.
                if ((CustomerBranchRel_Kind == "1") && Pub_CustomerBranchRel.ExistsCustomerCode((byte)CustomerType.Student, long.Parse(Customer_ID), CustomerBranchRel_Code, BranchID))
                {
                    TempData["Error"] = "کد پرونده قبلاً استفاده شده است.";
                    return Redirect(returnUrl);
                }

                // The lookup runs for every kind, so any existing login with this username is tied
                // to the customer at the UserID step below, student or not.
                MembershipUser user = Membership.GetUser(Customer_Username);

                // For a student, the login is created on the first save, its email is kept the
                // same as the form, and the Student role is added if missing. CreateUser throws
                // when the username or password is rejected, which stops the save before any
                // customer row is written.
                if (CustomerBranchRel_Kind == "1")
                {
                    if (user == null)
                        user = Membership.CreateUser(Customer_Username, Customer_Password);
                    if (user.Email != Customer_Email)
                    {
                        user.Email = Customer_Email;
                        Membership.UpdateUser(user);
                    }
                    if (user != null && !Roles.IsUserInRole(user.UserName, "Student"))
                        Roles.AddUserToRole(user.UserName, "Student");
                }

                // The customer is looked up by company and ID, and the relation by its own ID.
                // Their properties are then overwritten from the form, and fields this form does
                // not carry are set to empty strings or 0.
                QuameTia.Pub_Customer customer = Pub_Customer.SelectPub_Customer(string.Empty, CompanyID, long.Parse(Customer_ID));
                QuameTia.Pub_CustomerBranchRel rel = Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(long.Parse(CustomerBranchRel_ID));

                // The membership key is turned into a Guid through its string form. It is only
                // assigned when a login exists; otherwise the value on the loaded customer stays.
                if (user != null)
                    customer.Customer_UserID = Guid.Parse(user.ProviderUserKey.ToString());
                customer.Customer_Company_Ref = CompanyID;
                customer.Customer_FName = Customer_FName;
                customer.Customer_LName = Customer_LName;
                customer.Customer_LFName = Customer_LFName;
                customer.Customer_LLName = Customer_LLName;
                // Fields not on this form (father, ID numbers, birth, education and job details)
                // are reset to empty or 0 on every save, so any value stored in them before is
                // cleared.
                customer.Customer_Father = "";
                customer.Customer_NCode = Customer_NCode;
                customer.Customer_Shsh = "";
                customer.Customer_SerialSh = "";
                customer.Customer_BirthLocation = "";
                customer.Customer_ExportFrom = "";
                customer.Customer_Sex = 0;
                customer.Customer_MarriageType = 0;
                customer.Customer_Description = Customer_Description;
                customer.Customer_Address = Customer_Address;
                customer.Customer_PostalCode = Customer_PostalCode;
                customer.Customer_Email = Customer_Email;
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

                // "0" from a dropdown means no selection and is stored as null, not as key 0.
                // Province and city follow the same rule.
                if (Customer_Country_Ref == "0")
                    customer.Customer_Country_Ref = null;
                else
                    customer.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                if (Customer_Province_Ref == "0")
                    customer.Customer_Province_Ref = null;
                else
                    customer.Customer_Province_Ref = long.Parse(Customer_Province_Ref);
                if (Customer_City_Ref == "0")
                    customer.Customer_City_Ref = null;
                else
                    customer.Customer_City_Ref = long.Parse(Customer_City_Ref);

                // An HTML checkbox posts "on" when ticked and nothing when not, so any other value
                // saves the customer as inactive.
                customer.Customer_Active = Customer_Active == "on";
                // RegDate is set to the current time on updates as well as inserts.
                customer.Customer_RegDate = DateTime.Now;
                // Only "1" marks a company; any other value means an individual, which matches the
                // "0" test in the national-code check.
                customer.Customer_IsCompany = Customer_IsCompany == "1";
                customer.Customer_CompanyType = byte.Parse(Customer_CompanyType);

                customer.Customer_Barcode = "";
                customer.Customer_RFID = "";
                customer.Customer_Bank = "";
                customer.Customer_AccountNo = "";
                customer.Customer_CardNo = "";
                customer.Customer_Sheba = "";
                customer.Customer_InsuranceNo = "";

                // storedPicture keeps the path now saved for this customer. OldPicture is the path
                // the form still shows, and it is empty when the user removed the picture.
                string storedPicture = customer.Customer_Picture;
                // When the form cleared the picture and the stored file exists under /Files, that
                // file is deleted from disk here.
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(customer.Customer_Picture) && System.IO.File.Exists(Server.MapPath("/Files/" + customer.Customer_Picture)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + customer.Customer_Picture));
                // The record takes whatever path the form kept; an accepted upload below replaces
                // it.
                customer.Customer_Picture = OldPicture;

                if (Customer_Picture != null)
                {
                    Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                    // Branch_MaxUploadSize is taken as megabytes: a value of 2 gives 2 × 1024 ×
                    // 1024 = 2,097,152 bytes, and a larger file ends the save with an error.
                    if (Customer_Picture.ContentLength > (branch.Branch_MaxUploadSize * 1024 * 1024))
                    {
                        TempData["Error"] = "حجم فایل " + Customer_Picture.FileName + " از " + branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                        return Redirect(returnUrl);
                    }
                    // Uploads go into a per-day folder built as year/MM/dd, with zero-padded month
                    // and day, and created under /Files when missing.
                    string baseFolder = string.Concat(DateTime.Now.Year, "/", DateTime.Now.Month.ToString("00"), "/", DateTime.Now.Day.ToString("00"));
                    string folder = "/Files/" + baseFolder;

                    if (!System.IO.Directory.Exists(Server.MapPath(folder)))
                        System.IO.Directory.CreateDirectory(Server.MapPath(folder));

                    string extension = System.IO.Path.GetExtension(Customer_Picture.FileName).ToLowerInvariant();
                    // Only these image extensions are accepted, compared in lower case, so ".JPG"
                    // passes. The saved name below keeps the extension in its original case.
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(extension))
                    {
                        TempData["Error"] = "نوع فایل " + Customer_Picture.FileName + " مجاز نیست";
                        return Redirect(returnUrl);
                    }
                    counter++;
                    // The name joins "Customer", the time as HHmmssfff and the three-digit
                    // counter. At 14:05:09.042 with counter 1, a .jpg upload becomes
                    // "Customer140509042001.jpg".
                    string UploadedFileName = ("Customer" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + counter.ToString("000") + System.IO.Path.GetExtension(Customer_Picture.FileName));
                    Customer_Picture.SaveAs(Server.MapPath(folder + "/" + UploadedFileName));
                    // The path stored on the customer is relative to /Files and includes the day
                    // folder.
                    customer.Customer_Picture = baseFolder + "/" + UploadedFileName;

                    // The previous file is deleted only after the new one is saved, and only when
                    // the form still pointed at the stored picture. This way a replaced picture
                    // leaves no file behind.
                    if (!string.IsNullOrEmpty(OldPicture) && OldPicture == storedPicture && System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                }

                // Customer_ID "0" chooses insert or update, and the insert receives customer by
                // ref. The relation below reads customer.Customer_ID after this call, so the
                // customer must be saved first.
                if (Customer_ID == "0")
                    QuameTia.Pub_Customer.InsertPub_Customer(ref customer);
                else
                    QuameTia.Pub_Customer.UpdatePub_Customer(customer);

                // The relation ties customer, group and current branch together. Referrer, visitor
                // and marketing type are cleared, and the row is marked OK and not from the web.
                rel.CustomerBranchRel_CustomerGroup_Ref = long.Parse(CustomerGroup_ID);
                rel.CustomerBranchRel_Customer_Ref = customer.Customer_ID;
                rel.CustomerBranchRel_Branch_Ref = BranchID;
                rel.CustomerBranchRel_Kind = byte.Parse(CustomerBranchRel_Kind);
                rel.CustomerBranchRel_Code = CustomerBranchRel_Code;
                // AccCode "0" means no code was chosen; the accounting step at the end may assign
                // the next free code and write it back.
                rel.CustomerBranchRel_AccCode = long.Parse(CustomerBranchRel_AccCode);
                rel.CustomerBranchRel_Reagent_Ref = null;
                rel.CustomerBranchRel_Visitor_Ref = null;
                rel.CustomerBranchRel_MarketingType_Ref = null;
                rel.CustomerBranchRel_Ok = true;
                rel.CustomerBranchRel_FromWeb = false;

                // A new relation is refused when this customer already has a relation of the same
                // kind in the branch, whatever the kind.
                if (CustomerBranchRel_ID == "0")
                {
                    if (BranchCustomer.ExistsBranchCustomer(BranchID, customer.Customer_ID, byte.Parse(CustomerBranchRel_Kind)))
                    {
                        TempData["Error"] = "اطلاعات قبلاً در این شعبه ثبت شده است.";
                        return Redirect(returnUrl);
                    }
                    QuameTia.Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref rel);
                }
                else
                {
                    // When an existing relation is updated, the duplicate check runs only for kind
                    // "1".
                    if ((CustomerBranchRel_Kind == "1") && BranchCustomer.ExistsBranchCustomer(BranchID, customer.Customer_ID, byte.Parse(CustomerBranchRel_Kind)))
                    {
                        TempData["Error"] = "اطلاعات قبلاً در این شعبه ثبت شده است.";
                        return Redirect(returnUrl);
                    }
                    Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel(rel);
                }

                // Phones are saved after the customer and relation. If this step throws, the catch
                // reports it, and the rows already written stay as they are.
                RegisterExtra(customer.Customer_ID, PhoneList, PhoneDelete);

                // The accounting step runs only when the customer group has at least one tafsily
                // group mapping for this branch; only the first mapping is used.
                List<QuameTia.Acc_CustomerGroupTafsilyGroup> groups = QuameTia.Acc_CustomerGroupTafsilyGroup.SelectAllAcc_CustomerGroupTafsilyGroup(long.Parse(CustomerGroup_ID), BranchID);
                if (groups.Count > 0)
                {
                    // The Year_No of the cookie's year is stamped on the new tafsily row and
                    // relations; with no YearID in the cookie, year 0 is looked up.
                    int YearNo = QuameTia.Pub_Year.SelectPub_Year(YearID).Year_No;
                    long groupID = groups.First().CustomerGroupTafsilyGroup_TafsilyGroup_Ref;
                    QuameTia.Acc_TafsilyGroup group = QuameTia.Acc_TafsilyGroup.SelectAcc_TafsilyGroup(groupID);

                    // With no code given, the next code is the group's highest code plus one, so a
                    // highest code of 1005 gives 1006.
                    if (CustomerBranchRel_AccCode == "0")
                        CustomerBranchRel_AccCode = (QuameTia.Acc_Tafsily.SelectAcc_TafsilyMaxCode(groupID, group.TafsilyGroup_Branch_Ref) + 1).ToString();

                    QuameTia.Acc_Tafsily code = new QuameTia.Acc_Tafsily();

                    // If the code already exists in the company and branch, that tafsily row is
                    // reused. Otherwise a new row is created in the tafsily group's branch, with
                    // the customer's first and last name as its description.
                    if (QuameTia.Acc_Tafsily.ExistsTafsilyCode(CompanyID, 0, long.Parse(CustomerBranchRel_AccCode), BranchID))
                    {
                        code = QuameTia.Acc_Tafsily.SelectAcc_Tafsily(CompanyID, BranchID, null, long.Parse(CustomerBranchRel_AccCode));
                    }
                    else
                    {
                        code.Tafsily_Branch_Ref = group.TafsilyGroup_Branch_Ref;
                        code.Tafsily_Code = long.Parse(CustomerBranchRel_AccCode);
                        code.Tafsily_Company_Ref = CompanyID;
                        code.Tafsily_Des = Customer_FName + " " + Customer_LName;
                        code.Tafsily_TafsilyGroup_Ref = groupID;
                        // InsertAcc_Tafsily receives code by ref, and code.Tafsily_ID is read
                        // below to link the relations.
                        QuameTia.Acc_Tafsily.InsertAcc_Tafsily(ref code, YearNo);
                    }

                    // One Acc_Relation is inserted for each coding linked to the customer group in
                    // this branch, and each one points at the tafsily row found or created above.
                    List<QuameTia.Acc_CustomerGroupCoding> coding = QuameTia.Acc_CustomerGroupCoding.SelectAllAcc_CustomerGroupCoding(long.Parse(CustomerGroup_ID), BranchID);
                    foreach (QuameTia.Acc_CustomerGroupCoding co in coding)
                    {
                        QuameTia.Acc_Relation rel1 = new QuameTia.Acc_Relation();
                        rel1.Relation_Branch_Ref = group.TafsilyGroup_Branch_Ref;
                        rel1.Relation_Coding_Ref = co.CustomerGroupCoding_Coding_Ref;
                        rel1.Relation_Create = YearNo;
                        rel1.Relation_TafsilyGroup_Ref = null;
                        rel1.Relation_Tafsily_Ref = code.Tafsily_ID;
                        QuameTia.Acc_Relation.InsertAcc_Relation(ref rel1);
                    }

                    // The final code is written back to the relation. When the tafsily group has
                    // no branch, the relation's ID and branch ref are set to 0 on the object
                    // passed to UpdatePub_CustomerBranchRel_AccCode.
                    rel.CustomerBranchRel_AccCode = long.Parse(CustomerBranchRel_AccCode);
                    rel.CustomerBranchRel_ID = group.TafsilyGroup_Branch_Ref == null ? 0 : rel.CustomerBranchRel_ID;
                    rel.CustomerBranchRel_Branch_Ref = group.TafsilyGroup_Branch_Ref == null ? 0 : rel.CustomerBranchRel_Branch_Ref;

                    QuameTia.Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_AccCode(rel);
                }

                // The success message is set only when every step above has finished. Any
                // exception goes to the catch, and writes already done remain.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            // Always redirects to the checked returnUrl, so validation errors and success both
            // return to the same page.
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Applies the phone edits posted with the customer form. PhoneList is a JSON array of
        /// CustomerPhone objects: each gets the customer's ID and a normalised number, and isNew
        /// picks insert or update. PhoneDelete is a comma-separated list of phone relation IDs to
        /// delete, so "5,9" deletes 5 and 9. An empty item, such as one left by a trailing comma,
        /// makes long.Parse throw.
        /// </summary>
        private void RegisterExtra(long customerId, string PhoneList, string PhoneDelete)
        {
            // The JSON text is read as UTF-8. An empty PhoneList is not valid JSON and makes
            // ReadObject throw, while the default "[]" gives no phones.
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(PhoneList));
            foreach (QuameTia.CustomerPhone o in (ms != null ? new DataContractJsonSerializer(typeof(List<QuameTia.CustomerPhone>)).ReadObject(ms) : null) as List<QuameTia.CustomerPhone>)
            {
                QuameTia.CustomerPhone p = o;
                p.CustomerPhoneRel_Customer_Ref = customerId;
                // Phone numbers get the same digit and letter normalisation as the other customer
                // text.
                p.CustomerPhoneRel_Phone = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(o.CustomerPhoneRel_Phone));
                if (o.isNew)
                    QuameTia.CustomerPhone.InsertPub_CustomerPhoneRel(ref p);
                else
                    QuameTia.CustomerPhone.UpdatePub_CustomerPhoneRel(p);
            }
            ms.Close();

            // Deletes run after the inserts and updates, so an ID listed in both is removed in the
            // end.
            if (!string.IsNullOrEmpty(PhoneDelete))
            {
                foreach (string s in PhoneDelete.Split(new char[] { ',' }))
                {
                    QuameTia.Pub_CustomerPhoneRel.DeletePub_CustomerPhoneRel(long.Parse(s));
                }
            }
        }

        /// <summary>
        /// Shows the customer-group tree page along with the branch's tafsily groups for linking.
        /// The first group in tree order is preselected, or 0 when there are none.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Group()
        {
            CustomerGroupModel model = new CustomerGroupModel();

            ViewBag.CustomerGroupID = 0;
            try
            {
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        companyId = long.Parse(myCookie["CompanyID"]);
                }

                // Tafsily groups are scoped by company and branch for the mapping dropdown.
                model.TafsilyGroupList = QuameTia.Acc_TafsilyGroup.SelectAllAcc_TafsilyGroup(companyId, branchId);

                List<QuameTia.Pub_CustomerGroup> originalList = QuameTia.Pub_CustomerGroup.SelectAllPub_CustomerGroup(companyId, branchId, null);
                List<QuameTia.Pub_CustomerGroup> newList = new List<QuameTia.Pub_CustomerGroup>();
                // Flattens the branch's groups into tree order, starting from the groups with a
                // null parent.
                AddCustomerGroup(ref newList, originalList, null);
                model.CustomerGroupList = newList;

                ViewBag.CustomerGroupID = (model.CustomerGroupList.Count > 0 ? model.CustomerGroupList.First().CustomerGroup_ID : 0);
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return View("~/Views/Branch/Customer/Group/Index.cshtml", model);
        }

        /// <summary>
        /// Depth-first, pre-order walk: each group is added, followed at once by all its
        /// descendants, with siblings kept in source-list order. With A (root), C (root) and B
        /// (child of A) stored as A, C, B, the result is A, B, C. Groups whose parent is not in the
        /// list are never reached and are left out.
        /// </summary>
        private void AddCustomerGroup(ref List<QuameTia.Pub_CustomerGroup> model, List<QuameTia.Pub_CustomerGroup> groupList, long? parentId)
        {
            // ToList takes a snapshot of the children before recursing. Each call scans the whole
            // list, so the cost grows with list length times group count.
            foreach (QuameTia.Pub_CustomerGroup row in groupList.Where(x => x.CustomerGroup_Parent_Ref == parentId).ToList())
            {
                model.Add(row);
                AddCustomerGroup(ref model, groupList, row.CustomerGroup_ID);
            }
        }

        /// <summary>
        /// Deletes a group only when CanDeleteCustomerGroup reports nothing using it, and always
        /// returns to the group page.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult GroupDelete(long ID = 0)
        {
            try
            {
                string res = QuameTia.Pub_CustomerGroup.CanDeleteCustomerGroup(ID);
                // Same dependency message format as Delete: the text is trimmed of edge dashes and
                // spaces, then appended.
                if (!string.IsNullOrEmpty(res))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + res.Trim(new char[] { '-', ' ' });
                else
                {
                    QuameTia.Pub_CustomerGroup.DeletePub_CustomerGroup(ID);

                    TempData["Message"] = "گروه حذف شد.";
                }
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return Redirect("/Branch/Customer/Group");
        }

        /// <summary>
        /// ID "0" inserts a new Physical-kind group in the cookie's company and branch, under the
        /// given parent. Any other ID updates, and only ID and name are set on the object sent to
        /// UpdatePub_CustomerGroup, so the posted parent is not applied on update.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult GroupRegister(string CustomerGroup_ID = "0", string CustomerGroup_Parent_Ref = "0", string CustomerGroup_Name = "")
        {
            try
            {
                QuameTia.Pub_CustomerGroup group = new QuameTia.Pub_CustomerGroup();

                group.CustomerGroup_ID = long.Parse(CustomerGroup_ID);
                group.CustomerGroup_Name = CustomerGroup_Name;

                if (CustomerGroup_ID != "0")
                    QuameTia.Pub_CustomerGroup.UpdatePub_CustomerGroup(group);
                else
                {
                    long branchId = 0;
                    long companyId = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                            branchId = long.Parse(myCookie["BranchID"]);
                        if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                            companyId = long.Parse(myCookie["CompanyID"]);
                    }
                    group.CustomerGroup_Company_Ref = companyId;
                    group.CustomerGroup_Branch_Ref = branchId;

                    // Left unset for "0"; AddCustomerGroup treats only a null parent as a root.
                    if (CustomerGroup_Parent_Ref != "0")
                        group.CustomerGroup_Parent_Ref = int.Parse(CustomerGroup_Parent_Ref);
                    group.CustomerGroup_Kind = (byte)CustomerGroupKind.Physical;

                    QuameTia.Pub_CustomerGroup.InsertPub_CustomerGroup(ref group);
                }

                TempData["Message"] = "گروه ثبت شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return Redirect("/Branch/Customer/Group");
        }

        /// <summary>
        /// Renders a customer-group dropdown; All, AllText and ControlID are handed to the view
        /// unchanged. DefaultKind "0" preselects the first group returned. Any other value
        /// preselects the first group of that kind, or 0 when none match.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult GroupComboBox(long ID = 0, string All = "No", string AllText = "همه", string ControlID = "CustomerGroup", string DefaultKind = "0")
        {
            List<QuameTia.Pub_CustomerGroup> model = new List<QuameTia.Pub_CustomerGroup>();

            ViewBag.GroupID = 0;
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            try
            {
                long companyId = 0;
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        companyId = long.Parse(myCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                }
                model = QuameTia.Pub_CustomerGroup.SelectAllPub_CustomerGroup(companyId, branchId, null);
                if (DefaultKind == "0")
                    ViewBag.GroupID = (model.Count> 0 ? model.First().CustomerGroup_ID : 0);
                else
                {
                    // byte.Parse runs for each element inside the lambda, so a non-numeric
                    // DefaultKind throws when the query is enumerated, and the catch reports it.
                    // Count() and First() each enumerate the filter.
                    var collection = model.Where(x => x.CustomerGroup_Kind == byte.Parse(DefaultKind));
                    ViewBag.GroupID = (collection.Count() > 0 ? collection.First().CustomerGroup_ID : 0);
                }
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return PartialView("~/Views/Branch/Customer/Group/ComboBox.cshtml", model);
        }

        /// <summary>
        /// Lists the tafsily groups linked to customer group ID in this branch; ID goes to the view
        /// as CustomerGroupID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult TafsilyGroup(long ID = 0)
        {
            List<QuameTia.Acc_CustomerGroupTafsilyGroup> model = new List<QuameTia.Acc_CustomerGroupTafsilyGroup>();

            ViewBag.CustomerGroupID = ID;
            try
            {
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                }
                model = QuameTia.Acc_CustomerGroupTafsilyGroup.SelectAllAcc_CustomerGroupTafsilyGroup(ID, branchId);
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return PartialView("~/Views/Branch/Customer/Group/TafsilyGroup.cshtml", model);
        }

        /// <summary>
        /// Links a customer group to a tafsily group for this branch. Register uses the first such
        /// link to create a customer's accounting code. The redirect returns to that customer
        /// group's list, using the posted string as is.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TafsilyGroupRegister(string CustomerGroupTafsilyGroup_CustomerGroup_Ref = "0", string CustomerGroupTafsilyGroup_TafsilyGroup_Ref = "0")
        {
            try
            {
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                }

                QuameTia.Acc_CustomerGroupTafsilyGroup row = new QuameTia.Acc_CustomerGroupTafsilyGroup();

                // Both refs are parsed from the form; a missing value keeps its default "0" and is
                // saved as key 0.
                row.CustomerGroupTafsilyGroup_CustomerGroup_Ref = long.Parse(CustomerGroupTafsilyGroup_CustomerGroup_Ref);
                row.CustomerGroupTafsilyGroup_TafsilyGroup_Ref = long.Parse(CustomerGroupTafsilyGroup_TafsilyGroup_Ref);
                row.CustomerGroupTafsilyGroup_Branch_Ref = branchId;

                QuameTia.Acc_CustomerGroupTafsilyGroup.InsertAcc_CustomerGroupTafsilyGroup(ref row);

                TempData["Message"] = "گروه تفصیلی ثبت شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return Redirect("/Branch/Customer/Group/TafsilyGroup/" + CustomerGroupTafsilyGroup_CustomerGroup_Ref);
        }

        /// <summary>
        /// Removes one link row by its own ID, then returns to the local returnUrl or the site
        /// root.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TafsilyGroupDelete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
                returnUrl = "/";
            try
            {
                QuameTia.Acc_CustomerGroupTafsilyGroup.DeleteAcc_CustomerGroupTafsilyGroup(ID);

                TempData["Message"] = "گروه تفصیلی حذف شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists the codings linked to customer group ID in this branch. Register inserts one
        /// Acc_Relation per row of this list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Coding(long ID = 0)
        {
            List<QuameTia.Acc_CustomerGroupCoding> model = new List<QuameTia.Acc_CustomerGroupCoding>();

            ViewBag.CustomerGroupID = ID;
            try
            {
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                }
                model = QuameTia.Acc_CustomerGroupCoding.SelectAllAcc_CustomerGroupCoding(ID, branchId);
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return PartialView("~/Views/Branch/Customer/Group/Coding.cshtml", model);
        }

        /// <summary>
        /// Links a customer group to a coding for this branch, in the same pattern as
        /// TafsilyGroupRegister, and returns to that group's coding list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CodingRegister(string CustomerGroupCoding_CustomerGroup_Ref = "0", string CustomerGroupCoding_Coding_Ref = "0")
        {
            try
            {
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                }

                QuameTia.Acc_CustomerGroupCoding row = new QuameTia.Acc_CustomerGroupCoding();

                row.CustomerGroupCoding_CustomerGroup_Ref = long.Parse(CustomerGroupCoding_CustomerGroup_Ref);
                row.CustomerGroupCoding_Coding_Ref = long.Parse(CustomerGroupCoding_Coding_Ref);
                row.CustomerGroupCoding_Branch_Ref = branchId;

                QuameTia.Acc_CustomerGroupCoding.InsertAcc_CustomerGroupCoding(ref row);

                TempData["Message"] = "ارتباط تفصیلی ثبت شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return Redirect("/Branch/Customer/Group/Coding/" + CustomerGroupCoding_CustomerGroup_Ref);
        }

        /// <summary>
        /// Removes one coding link by its own ID, then returns to the local returnUrl or the site
        /// root.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CodingDelete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
                returnUrl = "/";
            try
            {
                QuameTia.Acc_CustomerGroupCoding.DeleteAcc_CustomerGroupCoding(ID);

                TempData["Message"] = "ارتباط تفصیلی حذف شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Looks up a customer by national code within the cookie's company. The password field is
        /// blanked on the returned object before it is serialised to JSON.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Exists(string NCode = "0")
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    CompanyID = long.Parse(myCookie["CompanyID"]);
            }
            QuameTia.Pub_Customer model = QuameTia.Pub_Customer.SelectPub_Customer(NCode, CompanyID);
            model.Customer_Password = "";

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the branch-scoped rows for customer ID as a JSON list, allowed over GET.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Select(long ID = 0)
        {
            long branchId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    branchId = long.Parse(myCookie["BranchID"]);
            }

            List<QuameTia.BranchCustomer> model = QuameTia.BranchCustomer.SelectBranchCustomer(ID, branchId);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Phones are selected by customer ID alone, with no cookie scope.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Phone(long ID = 0)
        {
            List<QuameTia.CustomerPhone> model = QuameTia.CustomerPhone.SelectAllCustomerPhone(ID);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Tags are scoped by customer ID and the cookie's branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Tag(long ID = 0)
        {
            long branchId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    branchId = long.Parse(myCookie["BranchID"]);
            }

            List<QuameTia.CustomerTag> model = QuameTia.CustomerTag.SelectAllCustomerTag(ID, branchId);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        [Authorize(Roles = "Branch")]
        public JsonResult OrgLevel(long ID = 0)
        {
            long branchId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    branchId = long.Parse(myCookie["BranchID"]);

            }

            // The helper takes the branch first and the customer ID second, the reverse of the
            // other lookups here.
            List<QuameTia.Pub_CustomerOrgLevelRel> model = QuameTia.Pub_CustomerOrgLevelRel.SelectAllPub_CustomerOrgLevelRel(branchId, ID);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Discounts are scoped by customer, branch and the cookie's UserID, each defaulting to 0
        /// when missing.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Discount(long ID = 0)
        {
            long branchId = 0;
            long userId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    branchId = long.Parse(myCookie["BranchID"]);
                if (!string.IsNullOrEmpty(myCookie["UserID"]))
                    userId = long.Parse(myCookie["UserID"]);
            }

            List<QuameTia.CustomerDiscount> model = QuameTia.CustomerDiscount.SelectAllCustomerDiscount(ID, branchId, userId);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Education history is selected by customer ID alone.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult EducationHistory(long ID = 0)
        {
            List<QuameTia.Pub_EducationHistory> model = QuameTia.Pub_EducationHistory.SelectAllPub_EducationHistory(ID);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Attachments are selected by customer ID alone.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Attachment(long ID = 0)
        {
            List<QuameTia.CustomerAttachment> model = QuameTia.CustomerAttachment.SelectAllCustomerAttachment(ID);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Grades are selected by customer ID alone.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Grade(long ID = 0)
        {
            List<QuameTia.CustomerGrade> model = QuameTia.CustomerGrade.SelectAllCustomerGrade(ID);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Course-student rows are scoped by company, branch and customer ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Assessment(long ID = 0)
        {
            long companyId = 0;
            long branchId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    companyId = long.Parse(myCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    branchId = long.Parse(myCookie["BranchID"]);
            }

            List<QuameTia.CourseStudent> model = QuameTia.CourseStudent.SelectAllCourseStudent(companyId, branchId, ID);

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Paged search over branch customers with optional filters. The same clamp-and-requery
        /// paging as Data is used, but PageIndex arrives as text and is parsed inside the try.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Search(string PageIndex = "1", string PageSize = "10", string Keyword = "", string Kind = "0", string OrgLevelType = "0", string Company = "", string RFID = "", string For = "")
        {
            List<QuameTia.BranchCustomer> model = new List<QuameTia.BranchCustomer>();

            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.Keyword = Keyword;
            ViewBag.Kind = Kind;
            ViewBag.OrgLevelType = OrgLevelType;
            ViewBag.Company = Company;
            ViewBag.For = For;
            ViewBag.CustomerID = 0;

            try
            {
                long companyId = 0;
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                        branchId = long.Parse(myCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        companyId = long.Parse(myCookie["CompanyID"]);
                }

                int pageSize = int.Parse(PageSize);

                string keyword = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                string kind = null;
                string RFIDCode = null;
                byte? orgLevelType = null;
                bool? isCompany = null;
                bool? showAll = true;
                // "0" for Kind or OrgLevelType, and an empty RFID or Company, mean no filter and
                // are passed as null.
                if (Kind != "0")
                    kind = Kind;
                if (!string.IsNullOrEmpty(RFID))
                    RFIDCode = RFID;

                if (OrgLevelType != "0")
                    orgLevelType = byte.Parse(OrgLevelType);
                // Company "1" filters to companies; any other non-empty value filters to
                // individuals.
                if (!string.IsNullOrEmpty(Company))
                    isCompany = Company == "1";
                // Only For "StudentSearch" passes null for showAll; every other caller passes
                // true.
                if (For == "StudentSearch")
                    showAll = null;

                int pageIndex = int.Parse(PageIndex);
                if (pageIndex <= 0) pageIndex = 1;
                int rowIndex = 0;
                model = QuameTia.BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref rowIndex, companyId, branchId, keyword, true, kind, orgLevelType, isCompany, null, showAll, null, null, null, null, null, RFIDCode, null, true);

                int pageCount = QuameTia.GlobalFunctions.GetPageCount(rowIndex, pageSize);
                // Past the last page, the search runs again for the last page, as in Data:
                // requesting page 4 of 2 returns page 2.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    model = QuameTia.BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref rowIndex, companyId, branchId, keyword, true, kind, orgLevelType, isCompany, null, showAll, null, null, null, null, null, RFIDCode, null, true);
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The first result's ID lets the view preselect a row; it is 0 when nothing
                // matched.
                ViewBag.CustomerID = (model.Count > 0 ? model.First().Customer_ID : 0);            
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }

            return PartialView("~/Views/Branch/Customer/Search.cshtml", model);
        }

        /// <summary>
        /// Finds one branch customer by code and kind in the cookie's branch and returns it as
        /// JSON. Kind must be numeric, or byte.Parse throws, and this action has no catch.
        /// </summary>
        public JsonResult Code(string Code = "0", string Kind = "0")
        {
            long branchId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    branchId = long.Parse(myCookie["BranchID"]);
            }

            QuameTia.BranchCustomer model = QuameTia.BranchCustomer.SelectBranchCustomerByCode(branchId, byte.Parse(Kind), Code);
            return Json(model, JsonRequestBehavior.AllowGet);
        }
    }

}
