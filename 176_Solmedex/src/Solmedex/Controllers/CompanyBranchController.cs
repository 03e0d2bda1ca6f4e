/*
 * Serves the company-role screens for branches: a paged branch list, creating or editing a branch,
 * deleting one, and the small lookup lists (departments, accounts, courses, terms, stock items,
 * classes, customers and more) that those screens load as partial views or JSON. Most actions
 * first read the company ID, and sometimes the user or year ID, from the encrypted "Solmedex"
 * cookie, keep 0 when the cookie or value is missing, and pass it to the QuameTia data classes to
 * scope their queries. Nearly every action catches exceptions, puts the message into
 * TempData["Error"], and still returns its view or redirect with whatever list it had built, so a
 * failure shows an empty list rather than an error page. Register carries most of the logic: it
 * normalizes text, maps posted strings onto a Pub_Branch, stores an uploaded logo, and for a new
 * branch checks a signed branch limit before inserting a linked customer, the branch, its defaults
 * and two customer-branch relations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Data;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Company role, and the controller keeps no fields. Anything carried
    /// between requests travels in the cookie, TempData or the query string.
    /// </summary>
    public class CompanyBranchController : Controller
    {
        /// <summary>
        /// Deletes one branch of the caller's company, then redirects back. The branch must exist
        /// and its Branch_Company_Ref must equal the cookie's company ID. A non-empty result from
        /// CanDeleteBranch blocks the delete and is shown after trimming leading and trailing
        /// dashes and spaces, so a result of the form "- X - " is shown as "X".
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // Only local return URLs are followed. Anything else, including the empty default, is
            // replaced by the branch list path, so the redirect stays on this site.
            if (!Url.IsLocalUrl(returnUrl))
                returnUrl = "/Company/Branch";
            try
            {
                // CompanyID stays 0 when the cookie or its CompanyID value is missing. long.Parse
                // throws on a non-numeric value, and the catch below turns that into an error
                // message.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }
                // A missing branch and a branch of another company fail the same way, so the
                // caller sees one message whether the ID is unknown or belongs elsewhere.
                var branch = Pub_Branch.SelectPub_Branch(ID);
                if (branch == null || branch.Branch_Company_Ref != CompanyID)
                    throw new Exception("اطلاعات یافت نشد.");
                // A null or empty result lets the delete go ahead. Any text is treated as the
                // reason the branch cannot be removed.
                var Message = Pub_Branch.CanDeleteBranch(ID);
                if (!string.IsNullOrEmpty(Message))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Message.Trim(new char[] { '-', ' ' });
                    // Returns early so DeletePub_Branch is never reached and no success message is
                    // set.
                    return Redirect(returnUrl);
                }
                Pub_Branch.DeletePub_Branch(ID);
                TempData["Message"] = "اطلاعات حذف شد.";

            }
            catch (Exception ex)
            {
                // Every failure, including the ownership check and a bad cookie value, ends here
                // and still falls through to the same redirect.
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Renders one page of up to 20 branches of the caller's company as the list partial. The
        /// requested page is clamped into 1..page count before the query runs.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1)
        {
            List<Pub_Branch> lst = new List<Pub_Branch>();
            // These zero values reach the view only when something below throws before the real
            // values are set.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                //get records
                int rpp = 20;
                int pi = PageIndex;
                // The count comes from the same company-scoped query family as the page itself, so
                // the page count matches the rows that can be listed.
                int cp = QuameTia.GlobalFunctions.GetPageCount(Pub_Branch.SelectAllPub_BranchCount(CompanyID), rpp);
                // The upper clamp runs before the lower one. For example, if cp is 3, a request
                // for page 7 becomes 3, and page 0 or -2 becomes 1. With no branches cp is 0, so
                // pi first drops to 0 and the next check lifts it to 1; in the other order page 0
                // would reach the query.
                if (pi > cp)
                {
                    pi = cp;
                }
                if (pi <= 0)
                {
                    pi = 1;
                }

                // The page is read only after clamping, so the rows always belong to the PageIndex
                // handed to the view.
                lst = Pub_Branch.SelectAllPub_Branch(pi, rpp, CompanyID);
                ViewBag.PageCount = cp;
                ViewBag.PageIndex = pi;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Data.cshtml", lst);
        }

        /// <summary>
        /// Opens the branch management page with every city and every province for the form's
        /// dropdowns. The branch rows themselves are loaded afterwards through Data. PageIndex is
        /// handed to the view as given.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            var model = new BranchInfoModel();
            ViewBag.PageIndex = PageIndex;
            try
            {
                // If either lookup throws, the view still renders with whatever lists were filled,
                // and the message goes to TempData.
                model.CityList = Pub_City.SelectAllPub_City();
                model.ProvinceList = Pub_Province.SelectAllPub_Province();
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Branch/Index.cshtml", model);
        }

        /// <summary>
        /// Creates a branch when Branch_ID is "0" and otherwise edits the stored one, taking every
        /// field as a posted string and parsing it here. Checkbox fields become true only when
        /// their value is "on", which is what a checked box posts; an absent box keeps its empty
        /// default and becomes false. Numbers go through int, decimal, double or byte Parse, so an
        /// empty or malformed number throws and nothing is saved. The branch row is written before
        /// the online-class step at the end, so that step works on saved data.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(
            string Branch_ID = "0", string Branch_Name = "", string Branch_Code = "",
            string Branch_Manager = "", string Branch_LName = "", string Branch_Phone = "",
            string Branch_Fax = "", string Branch_WebSite = "", string Branch_EMail = "",
            string Branch_Address = "", string Branch_LAddress = "",
            string Branch_Latitude = "0", string Branch_Longitude = "0", string Branch_Radius = "0",
            string Branch_PostalCode = "", string Branch_PaymentLaw = "",
            string Branch_Facebook = "", string Branch_Twitter = "", string Branch_Instagram = "", string Branch_Telegram = "", string Branch_Google = "", string Branch_Aparat = "",
            string Branch_ScoreLaw = "", string Branch_DeciplinLaw = "", string Branch_AttendLaw = "", string Branch_About = "",
            string Branch_Tax = "0", string Branch_ForceTax = "0",
            string Branch_DueDeadline = "0", string Branch_DuePenalty = "0", string Branch_Rounding = "0",
            string Branch_CheckRegistrationDebt = "", string Branch_CheckRegistrationPrerequisite = "", string Branch_CheckRegistrationConflict = "", string Branch_CheckRegistrationWaitingList = "",
            string Branch_Province_Ref = "0", string Branch_City_Ref = "0", string Branch_SkyroomUrl = "", string Branch_SkyroomAPI = "",
            string Branch_MaxUploadSize = "8", string Branch_IncludeDiscountInTeacherWork = "", string Branch_IncHolidayTeacherPayment = "0", string Branch_IncOutTeacherPayment = "0",
            string Branch_PersonelPaymentLocked = "", string Branch_PersonelPaymentStartDay = "1", string Branch_WaitingListMinPayment = "0",
            string Branch_AttendanceBeforSessionHeld = "", string Branch_CheckClassSessionConflict = "", string Branch_CheckWaitingListDebt = "",
            string Branch_CheckDuplicateChequeNumber = "", string Branch_OnlineClassPreventDebtor = "",
            string Branch_AC_ServiceURL = "", string Branch_AC_NetDomain = "", string Branch_AC_NetUser = "", string Branch_AC_NetPassword = "", 
            string Branch_AC_ProxyDomain = "", string Branch_AC_ProxyPassword = "", string Branch_AC_ProxyUrl = "", string Branch_AC_ProxyUser = "",
            string Branch_AC_UseLatinName = "", string Branch_BBB_URL = "", string Branch_BBB_SecKey = "",
            string OldPicture = "",
            HttpPostedFileBase Branch_Logo = null,
            string returnUrl = ""
        )
        {
            // Same local-only return URL rule as Delete.
            if (!Url.IsLocalUrl(returnUrl))
                returnUrl = "/Company/Branch";
            try
            {
                // Each free-text field is converted first with PersianArabicNumberToEnglish and
                // then with ArabicToPersian, in that order. The remaining fields, such as the law
                // texts, social links and service settings, are stored exactly as posted.
                Branch_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_Name));
                Branch_Code = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_Code));
                Branch_Manager = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_Manager));
                Branch_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_LName));
                Branch_Phone = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_Phone));
                Branch_Fax = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_Fax));
                Branch_WebSite = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_WebSite));
                Branch_EMail = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_EMail));
                Branch_Address = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_Address));
                Branch_LAddress = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_LAddress));
                Branch_PostalCode = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Branch_PostalCode));
                //=====================
                long UserID = 0;
                // The user ID is used only when a new branch is inserted, where it goes to
                // InsertBranchDefaults. It stays 0 when the cookie lacks it.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["UserID"]))
                        UserID = long.Parse(ck["UserID"]);
                }
                // For an edit, the stored row is loaded and only the fields below are overwritten.
                // Columns this form never posts, such as the SMS settings, the company and
                // customer references and Branch_IsDefault, keep their saved values. If the lookup
                // returns null, the first assignment throws and the catch reports it.
                Pub_Branch pl = new Pub_Branch();
                if (Branch_ID != "0")
                    pl = Pub_Branch.SelectPub_Branch(long.Parse(Branch_ID));

                pl.Branch_Name = Branch_Name;
                pl.Branch_Code = Branch_Code;
                pl.Branch_Manager = Branch_Manager;
                pl.Branch_LName = Branch_LName;
                pl.Branch_Phone = Branch_Phone;
                pl.Branch_Fax = Branch_Fax;
                pl.Branch_WebSite = Branch_WebSite;
                pl.Branch_EMail = Branch_EMail;
                // A reference of "0" means nothing was chosen and is stored as null. Any other
                // value must parse as a long.
                if (Branch_Province_Ref == "0")
                    pl.Branch_Province_Ref = null;
                else
                    pl.Branch_Province_Ref = long.Parse(Branch_Province_Ref);
                if (Branch_City_Ref == "0")
                    pl.Branch_City_Ref = null;
                else
                    pl.Branch_City_Ref = long.Parse(Branch_City_Ref);
                pl.Branch_Address = Branch_Address;
                pl.Branch_LAddress = Branch_LAddress;
                pl.Branch_PostalCode = Branch_PostalCode;
                pl.Branch_PaymentLaw = Branch_PaymentLaw;
                pl.Branch_ScoreLaw = Branch_ScoreLaw;
                pl.Branch_DeciplinLaw = Branch_DeciplinLaw;
                pl.Branch_AttendLaw = Branch_AttendLaw;
                pl.Branch_About = Branch_About;
                // Tax values go through int.Parse, so "9" is accepted and "9.5" or an empty string
                // throws.
                pl.Branch_Tax = int.Parse(Branch_Tax);
                pl.Branch_ForceTax = int.Parse(Branch_ForceTax);
                //
                pl.Branch_DueDeadline = int.Parse(Branch_DueDeadline);
                // decimal.Parse uses the current culture here, so the decimal separator it expects
                // follows the server's culture settings.
                pl.Branch_DuePenalty = decimal.Parse(Branch_DuePenalty);
                pl.Branch_Rounding = decimal.Parse(Branch_Rounding);
                // For example, a checked box posts "on" and gives true. An unchecked box posts
                // nothing, keeps the default "" and gives false.
                pl.Branch_CheckRegistrationDebt = Branch_CheckRegistrationDebt == "on";
                pl.Branch_CheckRegistrationPrerequisite = Branch_CheckRegistrationPrerequisite == "on";
                pl.Branch_CheckRegistrationConflict = Branch_CheckRegistrationConflict == "on";
                pl.Branch_CheckRegistrationWaitingList = Branch_CheckRegistrationWaitingList == "on";
                //
                pl.Branch_Facebook = Branch_Facebook;
                pl.Branch_Twitter = Branch_Twitter;
                pl.Branch_Instagram = Branch_Instagram;
                pl.Branch_Telegram = Branch_Telegram;
                pl.Branch_Google = Branch_Google;
                pl.Branch_Aparat = Branch_Aparat;
                //
                pl.Branch_Latitude = double.Parse(Branch_Latitude);
                // Latitude, longitude and radius default to "0" when the form omits them. A posted
                // empty string would throw in double.Parse.
                pl.Branch_Longitude = double.Parse(Branch_Longitude);
                pl.Branch_Radius = double.Parse(Branch_Radius);
                // Only a new branch is forced to non-default. An edit leaves Branch_IsDefault as
                // loaded.
                if (Branch_ID == "0")
                    pl.Branch_IsDefault = false;
                // The upload limit defaults to "8" when the form does not send it.
                pl.Branch_MaxUploadSize = int.Parse(Branch_MaxUploadSize);
                pl.Branch_IncludeDiscountInTeacherWork = Branch_IncludeDiscountInTeacherWork == "on";
                pl.Branch_IncHolidayTeacherPayment = int.Parse(Branch_IncHolidayTeacherPayment);
                pl.Branch_IncOutTeacherPayment = int.Parse(Branch_IncOutTeacherPayment);

                pl.Branch_PersonelPaymentLocked = Branch_PersonelPaymentLocked == "on";
                // Both values go through byte.Parse, so they must be whole numbers from 0 to 255.
                // For example, "300" throws OverflowException and the whole save is skipped.
                pl.Branch_PersonelPaymentStartDay = byte.Parse(Branch_PersonelPaymentStartDay);
                pl.Branch_WaitingListMinPayment = byte.Parse(Branch_WaitingListMinPayment);
                pl.Branch_AttendanceBeforSessionHeld = Branch_AttendanceBeforSessionHeld == "on";
                pl.Branch_CheckClassSessionConflict = Branch_CheckClassSessionConflict == "on";
                pl.Branch_CheckWaitingListDebt = Branch_CheckWaitingListDebt == "on";
                pl.Branch_CheckDuplicateChequeNumber = Branch_CheckDuplicateChequeNumber == "on";
                pl.Branch_OnlineClassPreventDebtor = Branch_OnlineClassPreventDebtor == "on";
                pl.Branch_SkyroomUrl = Branch_SkyroomUrl;
                pl.Branch_SkyroomAPI = Branch_SkyroomAPI;
                //
                pl.Branch_AC_ServiceURL = Branch_AC_ServiceURL;
                pl.Branch_AC_NetDomain = Branch_AC_NetDomain;
                pl.Branch_AC_NetUser = Branch_AC_NetUser;
                // The stored password is replaced only when a new one is posted. Leaving the field
                // empty keeps the encrypted value already on an edited row, and leaves a new
                // object's property as it was constructed.
                if (!string.IsNullOrEmpty(Branch_AC_NetPassword))
                    pl.Branch_AC_NetPassword = OnlineClassFunctions.Encrypt(Branch_AC_NetPassword);
                pl.Branch_AC_ProxyDomain = Branch_AC_ProxyDomain;
                pl.Branch_AC_ProxyPassword = Branch_AC_ProxyPassword;
                pl.Branch_AC_ProxyUrl = Branch_AC_ProxyUrl;
                pl.Branch_AC_ProxyUser = Branch_AC_ProxyUser;
                pl.Branch_AC_UseLatinName = Branch_AC_UseLatinName == "on";
                pl.Branch_BBB_URL = Branch_BBB_URL;
                // The secret key follows the same rule as the password: it is encrypted and
                // replaced only when a non-empty value is posted.
                if (!string.IsNullOrEmpty(Branch_BBB_SecKey))
                    pl.Branch_BBB_SecKey = OnlineClassFunctions.Encrypt(Branch_BBB_SecKey);
                //----------
                OldPicture = pl.Branch_Logo ?? "";   // the stored logo, not the form's
                // When no file is uploaded, the branch keeps the logo path from the loaded row, or
                // an empty string when there is none.
                pl.Branch_Logo = OldPicture;
                if (Branch_Logo != null)
                {
                    // Only the file name's extension is checked, and case is ignored. For example,
                    // "Logo.PNG" gives ".png" and passes, while a name with no extension gives ""
                    // and is rejected before anything is written.
                    string logoExt = (System.IO.Path.GetExtension(Branch_Logo.FileName) ?? "").ToLowerInvariant();
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(logoExt))
                        throw new Exception("فرمت فایل تصویر مجاز نیست.");
                    // Month and day are zero-padded to two digits, so files are grouped by day
                    // under /Files. The stored value is this relative path, without the /Files
                    // prefix.
                    string path = System.DateTime.Now.Year.ToString() + "/" + System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00");
                    string FileDirPath = "/Files/" + path;
                    // The day's folder is created on first use.
                    if (!System.IO.Directory.Exists(Server.MapPath(FileDirPath)))
                        System.IO.Directory.CreateDirectory(Server.MapPath(FileDirPath));

                    // The name is "Branch" followed by hour, minute, second and three-digit
                    // milliseconds, then the lowercased extension. For example, 14:05:09.042 with
                    // a PNG gives Branch140509042.png.
                    string picName = "Branch" + System.DateTime.Now.Hour.ToString("00") + System.DateTime.Now.Minute.ToString("00") + System.DateTime.Now.Second.ToString("00") + System.DateTime.Now.Millisecond.ToString("000") + logoExt;
                    Branch_Logo.SaveAs(Server.MapPath(FileDirPath + "/" + picName));
                    // The stored path is relative to /Files, which matches how the old path is
                    // resolved just below.
                    pl.Branch_Logo = path + "/" + picName;

                    // The old file is removed only after the new one is saved, and only when its
                    // full path lies under the /Files root. The trailing separator stops a sibling
                    // folder whose name merely starts with "Files" from matching. With an empty
                    // OldPicture the path resolves to the folder itself, and File.Exists is false
                    // for a directory, so nothing is deleted.
                    string filesRoot = System.IO.Path.GetFullPath(Server.MapPath("/Files")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                    string oldFile = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + OldPicture));
                    if (oldFile.StartsWith(filesRoot, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(oldFile))
                        System.IO.File.Delete(oldFile);
                }

                // An edit writes the row and skips all the license, customer and relation work for
                // new branches.
                if (Branch_ID != "0")
                {
                    Pub_Branch.UpdatePub_Branch(pl);
                }
                else
                {
                    // A new branch takes its company from the cookie, and its company row supplies
                    // the public key and signature used for the limit check.
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(ck["CompanyID"]))
                            CompanyID = long.Parse(ck["CompanyID"]);
                    }
                    var com = Pub_Company.SelectPub_Company(CompanyID);
                    //check license
                    Int32 recCount = Pub_Branch.SelectAllPub_BranchCount(CompanyID);
                    // The branch limit is read from the company's signature. Each number from 1 to
                    // 9998 is formatted as four digits ("0001", "0002", ...), turned into ASCII
                    // bytes, and verified with SHA-1 against Company_SignatureB using the
                    // company's RSA public key. The first number that verifies becomes
                    // maxRecCount. If none verifies, the limit stays 1.
                    Int32 maxRecCount = 1;
                    System.Security.Cryptography.RSACryptoServiceProvider RSA = new System.Security.Cryptography.RSACryptoServiceProvider();
                    // The public key is stored as RSA XML, which FromXmlString expects. A key that
                    // cannot be read throws here, and the catch reports it.
                    RSA.FromXmlString(com.Company_PublicKey);
                    for (int i = 1; i < 9999; i++)
                    {
                        byte[] Data = System.Text.Encoding.ASCII.GetBytes(i.ToString("0000"));
                        // The signature is decoded again on every pass, so a value that is not
                        // valid Base64 throws on the first iteration.
                        byte[] signature = Convert.FromBase64String(com.Company_SignatureB);
                        var isValid = RSA.VerifyData(Data, "SHA1", signature);
                        if (isValid)
                        {
                            maxRecCount = i;
                            break;
                        }
                    }
                    // The limit caps the number of existing branches. For example, with
                    // maxRecCount 3, a new branch is allowed while 0, 1 or 2 exist and refused at
                    // 3. A refusal redirects without setting any message in TempData.
                    if (recCount >= maxRecCount)
                        return Redirect(returnUrl);

                    //create branchmanager for this branch
                    Pub_Customer customer = new Pub_Customer();
                    // Each new branch gets its own customer record. It is named after the branch,
                    // shares the branch's address and e-mail, and later becomes
                    // Branch_Customer_Ref. Its text columns are set to empty strings and its flags
                    // to false or 0.
                    customer.Customer_Active = true;
                    customer.Customer_Company_Ref = CompanyID;
                    customer.Customer_FName = Branch_Name;
                    customer.Customer_Active = true;
                    customer.Customer_Address = Branch_Address;
                    customer.Customer_Average = "";
                    customer.Customer_Barcode = "";
                    customer.Customer_BirthLocation = "";
                    customer.Customer_CompanyType = 0;
                    customer.Customer_Description = "";
                    customer.Customer_DiplomaYear = "";
                    customer.Customer_Email = Branch_EMail;
                    customer.Customer_ExportFrom = "";
                    customer.Customer_Father = "";
                    customer.Customer_IsCompany = false;
                    customer.Customer_IsTeacher = false;
                    customer.Customer_JobAddress = "";
                    customer.Customer_JobDeanery = "";
                    customer.Customer_JobPhone = "";
                    customer.Customer_JobEmail = "";
                    customer.Customer_JobHistory = "";
                    customer.Customer_JobPlaceName = "";
                    customer.Customer_JobPlaceType = "";
                    customer.Customer_JobUnit = "";
                    customer.Customer_LLName = "";
                    customer.Customer_LName = "";
                    customer.Customer_MarriageType = 0;
                    customer.Customer_NCode = "";
                    customer.Customer_Picture = "";
                    customer.Customer_PostalCode = "";
                    customer.Customer_SerialSh = "";
                    customer.Customer_Sex = 0;
                    customer.Customer_Shsh = "";
                    customer.Customer_University = "";
                    customer.Customer_LFName = Branch_LName;
                    //
                    customer.Customer_RegDate = DateTime.Now;
                    customer.Customer_RFID = "";
                    customer.Customer_Bank = "";
                    customer.Customer_AccountNo = "";
                    customer.Customer_CardNo = "";
                    customer.Customer_Sheba = "";
                    customer.Customer_InsuranceNo = "";
                    // The customer object is passed by ref, and its Customer_ID is read afterwards
                    // for both the branch and a relation. This insert must therefore run before
                    // those.
                    Pub_Customer.InsertPub_Customer(ref customer);
                    //
                    pl.Branch_SmsUrl = "";
                    // A new branch starts with empty SMS and admin-notification settings, admin
                    // SMS turned off and its time at "00:00". This form never posts these, and an
                    // edit leaves them untouched.
                    pl.Branch_SmsUserNameParam = "";
                    pl.Branch_SmsUserName = "";
                    pl.Branch_SmsPasswordParam = "";
                    pl.Branch_SmsPassword = "";
                    pl.Branch_SmsFromParam = "";
                    pl.Branch_SmsFrom = "";
                    pl.Branch_SmsDomainParam = "";
                    pl.Branch_SmsDomain = "";
                    pl.Branch_SmsToParam = "";
                    pl.Branch_SmsTextParam = "";
                    pl.Branch_SmsOtherParams = "";
                    pl.Branch_AdminEmail = "";
                    pl.Branch_AdminMobile = "";
                    pl.Branch_AdminSms = false;
                    pl.Branch_AdminSmsTime = "00:00";
                    // The company and customer links are set only on insert, which is why an edit
                    // cannot move a branch to another company or customer.
                    pl.Branch_Company_Ref = CompanyID;
                    pl.Branch_Customer_Ref = customer.Customer_ID;
                    // pl is passed by ref, and its Branch_ID is read right after for
                    // InsertBranchDefaults, so the defaults call must follow the insert.
                    Pub_Branch.InsertPub_Branch(ref pl);
                    Pub_Branch.InsertBranchDefaults(pl.Branch_ID, UserID);
                    //get default branch
                    var defaultBranch = Pub_Branch.SelectPub_BranchDefault(CompanyID);
                    //get customer groups
                    var customerGroupID = Pub_CustomerGroup.SelectAllPub_CustomerGroup(CompanyID, null, null)[2].CustomerGroup_ID;
                    // Two relations link the new branch with the company's default branch. Both
                    // use the customer group at index 2 of the company's group list, so that list
                    // needs at least three entries or the indexing throws. This first relation
                    // places the new branch's customer in the default branch, with Kind 4, marked
                    // Ok and not from the web.
                    var rel = new Pub_CustomerBranchRel();
                    rel.CustomerBranchRel_Customer_Ref = customer.Customer_ID;
                    rel.CustomerBranchRel_CustomerGroup_Ref = customerGroupID; //default customer
                    rel.CustomerBranchRel_Branch_Ref = defaultBranch.Branch_ID;
                    rel.CustomerBranchRel_Code = "";
                    rel.CustomerBranchRel_Kind = 4;
                    rel.CustomerBranchRel_Ok = true;
                    rel.CustomerBranchRel_FromWeb = false;
                    Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref rel);
                    //
                    rel = new Pub_CustomerBranchRel();
                    // This second relation links the default branch's own customer into the new
                    // branch, using the same group, and leaves Kind at its default value.
                    rel.CustomerBranchRel_Customer_Ref = (long)defaultBranch.Branch_Customer_Ref;
                    rel.CustomerBranchRel_Branch_Ref = pl.Branch_ID;
                    rel.CustomerBranchRel_CustomerGroup_Ref = customerGroupID; //default customer
                    rel.CustomerBranchRel_Code = "";
                    rel.CustomerBranchRel_Ok = true;
                    rel.CustomerBranchRel_FromWeb = false;
                    Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref rel);
                }
                // The success message is set before the online-class step. A failure there adds an
                // error alongside it and does not remove it.
                TempData["Message"] = "اطلاعات ثبت شد.";
                //بعد از ثبت
                if (!string.IsNullOrEmpty(pl.Branch_AC_ServiceURL) && !string.IsNullOrEmpty(pl.Branch_AC_NetUser) && !string.IsNullOrEmpty(pl.Branch_AC_NetPassword))
                {
                    var folderScoId = "";
                    OnlineClassFunctions.CreateFolderAndGroup(pl, ref folderScoId);
                    if (!string.IsNullOrEmpty(folderScoId))
                        TempData["Error"] = "Adobe Connect: " + folderScoId;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Returns the company's departments for the given ID as a partial view. All is passed to
        /// the view unchanged, as in the other lookup actions that take it.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Departments(long ID = 0, string All = "No")
        {
            var lst = new List<Pub_Department>();
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                // The null and false arguments are fixed here, so only the company and the ID vary
                // between calls.
                lst = Pub_Department.SelectAllPub_Department(CompanyID, ID, null, false);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Departments.cshtml", lst);
        }

        /// <summary>
        /// Returns the company's cash accounts for the given ID. The three trailing nulls leave the
        /// other filters of SelectAllCsh_Account unset.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Accounts(long ID = 0, string All = "No")
        {
            List<Csh_Account> lst = new List<Csh_Account>();
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                lst = Csh_Account.SelectAllCsh_Account(CompanyID, ID, null, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Accounts.cshtml", lst);
        }

        /// <summary>
        /// Returns the company's discount types for the given ID as a partial view, and an empty
        /// list if the query fails.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Discounts(long ID = 0, string All = "No")
        {
            List<Pub_DiscountType> lst = new List<Pub_DiscountType>();
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                lst = Pub_DiscountType.SelectAllPub_DiscountType(CompanyID, ID, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Discounts.cshtml", lst);
        }

        /// <summary>
        /// Returns the access entries for the company and ID as JSON, allowing GET. This action has
        /// no try/catch, so a bad cookie value or a data error becomes an error response instead of
        /// a TempData message.
        /// </summary>
        [Authorize(Roles = "Company")]
        public JsonResult Access(long ID = 0)
        {
            //get companyId
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    CompanyID = long.Parse(ck["CompanyID"]);
            }
            var lst = Pub_Access.SelectAllPub_Access(CompanyID, ID);
            return Json(lst, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Loads every branch of the company for a dropdown by asking for page 1 with int.MaxValue
        /// rows per page, so that single page holds them all.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(string All = "No")
        {
            var lst = new List<QuameTia.Pub_Branch>();
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                lst = Pub_Branch.SelectAllPub_Branch(1, int.MaxValue, CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/ComboBox.cshtml", lst);
        }

        /// <summary>
        /// Returns the company's marketing types for the given ID, and an empty list when the
        /// lookup throws.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult MarketingType(long ID = 0, string All = "No")
        {
            List<Pub_MarketingType> lst = new List<Pub_MarketingType>();
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }
                lst = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/MarketingType.cshtml", lst);
        }

        /// <summary>
        /// Looks up tags by ID alone and does not read the cookie.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Tag(long ID = 0, string All = "No")
        {
            List<Pub_Tag> lst = new List<Pub_Tag>();
            ViewBag.All = All;
            try
            {
                lst = Pub_Tag.SelectAllPub_Tag(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Tag.cshtml", lst);
        }

        /// <summary>
        /// Looks up rooms by ID alone, with no company value, and renders them with the All flag.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Room(long ID = 0, string All = "No")
        {
            var lst = new List<Pub_Room>();
            ViewBag.All = All;
            try
            {
                lst = Pub_Room.SelectAllPub_Room(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Room.cshtml", lst);
        }

        /// <summary>
        /// An ID of 0 becomes null before the query. ViewBag.ClassTypeID gets the first result's ID
        /// so the view can preselect it, and stays 0 when the list is empty or the query fails.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ClassType(long ID = 0, string All = "No")
        {
            List<Edu_ClassType> lst = new List<Edu_ClassType>();
            ViewBag.All = All;
            ViewBag.ClassTypeID = 0;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }
                long? _ID = null;
                if (ID != 0)
                    _ID = ID;
                lst = Edu_ClassType.SelectAllEdu_ClassType(CompanyID, _ID, false);
                ViewBag.ClassTypeID = lst.Count > 0 ? lst.First().ClassType_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/ClassType.cshtml", lst);
        }

        /// <summary>
        /// BranchID "0" becomes null, but DepartmentID is always parsed and passed. So "0" is sent
        /// as department 0, and a non-numeric value throws and leaves the list empty.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Exam(
            string BranchID = "0",
            string DepartmentID = "0",
            string All = "No")
        {
            var lst = new List<Edu_Exam>();
            ViewBag.All = All;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }
                long? _BranchID = null;
                if (BranchID != "0")
                    _BranchID = long.Parse(BranchID);
                lst = Edu_Exam.SelectAllDepartmentExams(CompanyID, long.Parse(DepartmentID), _BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Exam.cshtml", lst);
        }

        /// <summary>
        /// Returns the score entries for the given ID, without reading the cookie.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ExamScore(long ID = 0, string All = "No")
        {
            var lst = new List<Edu_ExamScore>();
            ViewBag.All = All;
            try
            {
                lst = Edu_ExamScore.SelectAllEdu_ExamScore(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/ExamScore.cshtml", lst);
        }

        /// <summary>
        /// Returns the company's customer groups for the given ID. The trailing null leaves the
        /// third filter unset.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult CustomerGroup(long ID = 0, string All = "No")
        {
            List<Pub_CustomerGroup> lst = new List<Pub_CustomerGroup>();
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }
                lst = Pub_CustomerGroup.SelectAllPub_CustomerGroup(CompanyID, ID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/CustomerGroup.cshtml", lst);
        }

        /// <summary>
        /// Returns the company's charge places for the given ID, with the null and false arguments
        /// fixed. There is no All flag for this view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ChargePlace(long ID = 0)
        {
            List<ChargePlaces> lst = new List<ChargePlaces>();
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }
                lst = ChargePlaces.SelectAllChargePlaces(CompanyID, ID, null, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/ChargePlace.cshtml", lst);
        }

        /// <summary>
        /// Both filters map "0" to null, so either one can be left open. ViewBag.GroupID preselects
        /// the first group, or stays 0 when there is none.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult CourseGroup(
            string BranchID = "0",
            string DepartmentID = "0",
            string All = "No")
        {
            var lst = new List<Edu_CourseGroup>();
            ViewBag.GroupID = 0;
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                long? _BranchID = null;
                long? _DepartmentID = null;
                if (BranchID != "0")
                    _BranchID = long.Parse(BranchID);
                if (DepartmentID != "0")
                    _DepartmentID = long.Parse(DepartmentID);
                lst = Edu_CourseGroup.SelectAllEdu_CourseGroup(CompanyID, _BranchID, _DepartmentID, null, false);
                ViewBag.GroupID = lst.Count > 0 ? lst.First().CourseGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/CourseGroup.cshtml", lst);
        }

        /// <summary>
        /// Course IDs, branch and department map 0 or "0" to null. dpi is true whenever
        /// DepartmentID is anything but "0", and it is passed as the last argument next to the
        /// nullable department.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Course(
            long ID = 0,
            string BranchID = "0",
            string DepartmentID = "0",
            string All = "No")
        {
            var lst = new List<Edu_Course>();
            ViewBag.All = All;

            // dpi is computed outside the try, from the raw string, so it is set even when
            // DepartmentID later fails to parse.
            var dpi = false;
            if (DepartmentID != "0")
                dpi = true;

            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                long? _BranchID = null;
                long? _DepartmentID = null;
                long? _CourseID = null;
                if (BranchID != "0")
                    _BranchID = long.Parse(BranchID);
                if (DepartmentID != "0")
                    _DepartmentID = long.Parse(DepartmentID);
                if (ID != 0)
                    _CourseID = ID;
                lst = Edu_Course.SelectAllEdu_Course(CompanyID, _BranchID, _DepartmentID, _CourseID, false, dpi);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Course.cshtml", lst);
        }

        /// <summary>
        /// Returns the department's terms for the combo box view. BranchID "0" becomes null, but
        /// the query always receives long.Parse(DepartmentID), so "0" is sent as department 0, and
        /// a non-numeric value throws and leaves an empty list.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Term(
            string BranchID = "0",
            string DepartmentID = "0",
            string All = "No")
        {
            var lst = new List<Edu_Term>();
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                long? _BranchID = null;
                if (BranchID != "0")
                    _BranchID = long.Parse(BranchID);
                if (DepartmentID != "0")
                {
                    long _DepartmentID = long.Parse(DepartmentID);
                }
                lst = Edu_Term.SelectAllDepartmentTerms(CompanyID, long.Parse(DepartmentID), _BranchID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Term/ComboBox.cshtml", lst);
        }

        /// <summary>
        /// Runs the same term query as Term and renders it with the multi-select view. It has no
        /// All flag.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult TermMultiSelect(
            string BranchID = "0",
            string DepartmentID = "0")
        {
            var lst = new List<Edu_Term>();
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                long? _BranchID = null;
                if (BranchID != "0")
                    _BranchID = long.Parse(BranchID);
                if (DepartmentID != "0")
                {
                    long _DepartmentID = long.Parse(DepartmentID);
                }
                lst = Edu_Term.SelectAllDepartmentTerms(CompanyID, long.Parse(DepartmentID), _BranchID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Term/MultiSelect.cshtml", lst);
        }

        /// <summary>
        /// Reads both the company and the year from the cookie. With a non-zero ID, the items
        /// matching that ID in the branch are loaded. Without one, the branch's items for the
        /// cookie's year are loaded. BranchID is parsed in both cases, so "0" is sent as branch 0.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Stuff(long ID = 0, string BranchID = "0", string All = "No")
        {
            List<Str_Stuff> lst = new List<Str_Stuff>();
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                    if (!string.IsNullOrEmpty(ck["YearID"]))
                        YearID = long.Parse(ck["YearID"]);
                }
                if (ID != 0)
                    lst = Str_Stuff.SelectAllStr_Stuff(CompanyID, long.Parse(BranchID), ID, null, null, null);
                else
                    lst = Str_Stuff.SelectAllBranchStuff(CompanyID, long.Parse(BranchID), YearID, null, null, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Stuff.cshtml", lst);
        }

        /// <summary>
        /// Returns the stock groups of one branch. ViewBag.GroupID preselects the first group, or
        /// stays 0. BranchID is always parsed, so a non-numeric value leaves the list empty.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult StuffGroup(long ID = 0, string BranchID = "0", string All = "No")
        {
            var lst = new List<Str_StuffGroup>();
            ViewBag.GroupID = 0;
            ViewBag.All = All;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }
                lst = Str_StuffGroup.SelectAllStr_StuffGroup(CompanyID, long.Parse(BranchID), null);
                ViewBag.GroupID = lst.Count > 0 ? lst.First().StuffGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/StuffGroup.cshtml", lst);
        }

        /// <summary>
        /// Looks up storages by ID alone, with the second filter left null, and does not read the
        /// cookie.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Storage(long ID = 0, string All = "No")
        {
            var lst = new List<Str_Storage>();
            ViewBag.All = All;
            try
            {
                lst = Str_Storage.SelectAllStr_Storage(ID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Storage.cshtml", lst);
        }

        /// <summary>
        /// Pages through classes 10 at a time with optional filters. Every filter value of "0"
        /// becomes null. TermID stays a string and is also dropped when empty. All incoming filters
        /// are copied into ViewBag first, so the view can rebuild its filter form even when the
        /// query fails.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Classes(
            string PageIndex = "1",
            string BranchID = "0",
            string DepartmentID = "0",
            string TermID = "0",
            string ClassTypeID = "0",
            string CourseGroupID = "0",
            string CourseID = "0",
            string TeacherID = "0",
            string Keyword = "")
        {
            var lst = new List<QuameTia.Classes>();
            ViewBag.ClassID = 0;
            ViewBag.BranchID = BranchID;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.ClassTypeID = ClassTypeID;
            ViewBag.CourseGroupID = CourseGroupID;
            ViewBag.CourseID = CourseID;
            ViewBag.TeacherID = TeacherID;
            ViewBag.Keyword = Keyword;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                int recordsPerPage = 10;
                Int64? _branchID = null;
                Int64? _departmentID = null;
                string _termID = null;
                Int64? _courseID = null;
                Int64? _classTypeID = null;
                Int64? _courseGroupID = null;
                Int64? _teacherID = null;
                string _keyword = null;
                if (BranchID != "0")
                    _branchID = Int64.Parse(BranchID);
                if (DepartmentID != "0")
                    _departmentID = Int64.Parse(DepartmentID);
                if (TermID != "0" && TermID != "")
                    _termID = TermID;
                if (CourseID != "0")
                    _courseID = Int64.Parse(CourseID);
                if (ClassTypeID != "0")
                    _classTypeID = Int64.Parse(ClassTypeID);
                if (CourseGroupID != "0")
                    _courseGroupID = Int64.Parse(CourseGroupID);
                if (TeacherID != "0")
                    _teacherID = Int64.Parse(TeacherID);
                // An empty keyword stays null. Otherwise it is normalized the same way as the text
                // fields in Register.
                if (!string.IsNullOrEmpty(Keyword))
                    _keyword = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                // PageIndex arrives as a string, so a non-numeric value throws. A value of 0 or
                // below becomes 1.
                var PageIndexValue = int.Parse(PageIndex);
                if (PageIndexValue <= 0)
                    PageIndexValue = 1;

                int recordsCount = 0;
                // recordsCount is filled by this query and drives the page count. If the requested
                // page lies past the last one, the query runs again for the last page. For
                // example, with 25 matches and GetPageCount giving 3, page 5 is re-read as page 3.
                // When pageCount is 0 there is no re-read, and the empty first page is kept.
                lst = QuameTia.Classes.SelectAllClasses(PageIndexValue, recordsPerPage, ref recordsCount, CompanyID, null, _branchID, _departmentID, _termID, _classTypeID, _courseGroupID, _courseID, _teacherID, _keyword);
                var pageCount = QuameTia.GlobalFunctions.GetPageCount(recordsCount, recordsPerPage);
                if (PageIndexValue > pageCount && pageCount > 0)
                {
                    PageIndexValue = pageCount;
                    lst = QuameTia.Classes.SelectAllClasses(PageIndexValue, recordsPerPage, ref recordsCount, CompanyID, null, _branchID, _departmentID, _termID, _classTypeID, _courseGroupID, _courseID, _teacherID, _keyword);
                }
                ViewBag.PageCount = pageCount;
                // ClassID preselects the first class on the shown page, or is 0 when the page is
                // empty.
                ViewBag.ClassID = lst.Count > 0 ? lst.First().Class_ID : 0;
                ViewBag.PageIndex = PageIndexValue;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Class.cshtml", lst);
        }

        /// <summary>
        /// Pages a branch's customers 10 at a time. Kind "0" becomes null and otherwise stays a
        /// string. OrgLevelType must fit in a byte. An empty Company means no filter, "1" means
        /// true and any other value means false.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Customer(
            string PageIndex = "1",
            string BranchID = "0",
            string Keyword = "",
            string Kind = "0",
            string OrgLevelType = "0",
            string Company = ""
            )
        {
            List<BranchCustomer> lst = new List<BranchCustomer>();
            ViewBag.Keyword = Keyword;
            ViewBag.BranchID = BranchID;
            ViewBag.Kind = Kind;
            ViewBag.OrgLevelType = OrgLevelType;
            ViewBag.Company = Company;
            ViewBag.CustomerID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                //get companyId
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        CompanyID = long.Parse(ck["CompanyID"]);
                }

                int recordsPerPage = 10;
                // Unlike Classes, the keyword is always passed through both normalizers and is
                // never replaced by null when empty.
                string _k = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                long? _BranchID = null;
                string _Kind = null;
                byte? _OrgLevelType = null;
                bool? _Company = null;
                if (Kind != "0")
                    _Kind = Kind;
                if (BranchID != "0")
                    _BranchID = long.Parse(BranchID);
                if (OrgLevelType != "0")
                    _OrgLevelType = byte.Parse(OrgLevelType);
                if (!string.IsNullOrEmpty(Company))
                    _Company = Company == "1";

                var PageIndexValue = int.Parse(PageIndex);
                if (PageIndexValue <= 0)
                    PageIndexValue = 1;

                int recordsCount = 0;
                // Only the filters built above vary. The remaining literal arguments are identical
                // in both calls and must be kept in step if one is changed. As in Classes, a page
                // past the end is re-read as the last page, and a page count of 0 keeps the empty
                // first page.
                lst = BranchCustomer.SelectAllBranchCustomer(PageIndexValue, recordsPerPage, ref recordsCount, CompanyID, _BranchID, _k, true, _Kind, _OrgLevelType, _Company, null, true, null, null, null, null, null, null, null, true);
                var pageCount = QuameTia.GlobalFunctions.GetPageCount(recordsCount, recordsPerPage);
                if (PageIndexValue > pageCount && pageCount > 0)
                {
                    PageIndexValue = pageCount;
                    lst = BranchCustomer.SelectAllBranchCustomer(PageIndexValue, recordsPerPage, ref recordsCount, CompanyID, _BranchID, _k, true, _Kind, _OrgLevelType, _Company, null, true, null, null, null, null, null, null, null, true);
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = PageIndexValue;
                // CustomerID preselects the first customer on the page, or is 0 when the page is
                // empty.
                ViewBag.CustomerID = lst.Count > 0 ? lst.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Branch/Customer.cshtml", lst);
        }

    }
}
