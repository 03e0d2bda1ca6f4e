/*
 * Serves the branch role area. It picks the working branch and fiscal year, edits branch settings,
 * sends birthday SMS and internal messages, and loads or saves per-company report templates for
 * the designer. The POST Default writes an encrypted Solmedex cookie with branch, year, company
 * and user subkeys, plus encrypted permission cookies. Later actions decrypt that cookie to find
 * the current branch and company, and use 0 when it or a subkey is absent. Most actions catch
 * exceptions and pass the message through TempData or the response text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// First half of branch selection: lists the years of the user's company and the branches
        /// the user may open. An empty returnUrl becomes the branch home page.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Default(string returnUrl = "")
        {
            if (string.IsNullOrEmpty(returnUrl))
            {
                returnUrl = "/Branch/Index";
            }
            ViewBag.ReturnUrl = returnUrl;

            BranchDefaultModel result = new BranchDefaultModel();

            try
            {
                // The company comes from the user record rather than the cookie, because the
                // cookie is only written by the POST below.
                long companyID = Users.SelectUser_Company_Ref(User.Identity.Name);

                result.YearList = Pub_Year.SelectAllPub_Year(companyID);
                result.BranchList = Pub_Branch.SelectUser_Branches(User.Identity.Name);
            }
            catch (Exception ex)
            {
                // On failure the view still gets the model, with whichever lists were filled
                // before the exception.
                TempData["Error"] = ex.Message;
            }

            return View(result);
        }

        /// <summary>
        /// Second half of branch selection: stores the chosen branch and year in encrypted cookies,
        /// then redirects to returnUrl.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        public RedirectResult Default(string BranchID = "0", string BranchName = "", string YearID = "0", string YearName = "", string returnUrl = "/Branch/Index")
        {
            HttpCookie authCookie;

            Users user = Users.SelectUser(User.Identity.Name);
            Pub_Company company = Pub_Company.SelectUser_Company(User.Identity.Name);

            // A new cookie starts empty, so every IsNullOrEmpty test below is true and all company
            // and user subkeys are written each time.
            authCookie = new HttpCookie("Solmedex");

            authCookie["BranchID"] = BranchID;
            authCookie["BranchName"] = BranchName;
            authCookie["YearID"] = YearID;
            authCookie["YearName"] = YearName;

            if (string.IsNullOrEmpty(authCookie["CompanyID"]))
                authCookie["CompanyID"] = company.Company_ID.ToString();
            if (string.IsNullOrEmpty(authCookie["CompanyName"]))
                authCookie["CompanyName"] = company.Company_Name;
            if (string.IsNullOrEmpty(authCookie["CompanyPicture"]))
                authCookie["CompanyPicture"] = company.Company_Picture;
            if (string.IsNullOrEmpty(authCookie["DefaultBranchID"]))
                authCookie["DefaultBranchID"] = Pub_Branch.SelectPub_BranchDefault(company.Company_ID).Branch_ID.ToString();
            if (string.IsNullOrEmpty(authCookie["UserID"]))
                authCookie["UserID"] = user.User_ID.ToString();
            if (string.IsNullOrEmpty(authCookie["UserFullName"]))
                authCookie["UserFullName"] = user.User_FName + " " + user.User_LName;

            authCookie["App_Name"] = "SolmedexIMS";

            // Encrypt turns every subkey into one cipher text. Expires is set afterwards, seven
            // days from server local time.
            var encCookie = CookieSecurityProvider.Encrypt(authCookie);
            encCookie.Expires = DateTime.Now.AddDays(7);
            Response.Cookies.Add(encCookie);

            // Make cookie of user branch access
            authCookie = new HttpCookie("Permission");
            // Looks up this user's permission on the chosen branch. BranchID goes through
            // long.Parse, and this action has no catch, so a non-numeric value fails the request.
            authCookie.Value = Pub_UserBranchRel.SelectPub_UserBranchRel(null, user.User_ID, long.Parse(BranchID)).UserBranchRel_Permission;
            encCookie = CookieSecurityProvider.Encrypt(authCookie);
            encCookie.Expires = DateTime.Now.AddDays(7);
            Response.Cookies.Add(encCookie);

            // Users who also hold the Company role get their company-wide permission in
            // PermissionC, the same cookie CompanyController writes.
            if (Roles.IsUserInRole(User.Identity.Name, "Company"))
            {
                // Make cookie of user company access
                authCookie = new HttpCookie("PermissionC");
                authCookie.Value = user.User_Permission;
                encCookie = CookieSecurityProvider.Encrypt(authCookie);
                encCookie.Expires = DateTime.Now.AddDays(7);
                Response.Cookies.Add(encCookie);
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Shows the settings of the branch held in the cookie. With no cookie or an empty BranchID
        /// it asks for branch 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Info()
        {
            BranchInfoModel result = new BranchInfoModel();

            try
            {
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                }

                result.Data = Pub_Branch.SelectPub_Branch(branchID);
                result.CityList = Pub_City.SelectAllPub_City();
                result.ProvinceList = Pub_Province.SelectAllPub_Province();
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View(result);
        }

        /// <summary>
        /// Saves the branch settings form onto the branch named in the cookie, then redirects to
        /// Info with a message or an error in TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Branch_ID = "0",
            string Branch_Name = "", string Branch_Code = "",
            string Branch_Manager = "", string Branch_LName = "", string Branch_Phone = "", string Branch_Fax = "",
            string Branch_WebSite = "", string Branch_EMail = "",
            string Branch_Address = "", string Branch_LAddress = "", string Branch_Latitude = "0", string Branch_Longitude = "0", string Branch_Radius = "0", string Branch_PostalCode = "",
            string Branch_PaymentLaw = "", string Branch_Facebook = "", string Branch_Twitter = "", string Branch_Instagram = "", string Branch_Telegram = "", string Branch_Google = "", string Branch_Aparat = "", string Branch_ScoreLaw = "", string Branch_DeciplinLaw = "", string Branch_AttendLaw = "", string Branch_About = "",

            string Branch_Tax = "0",
            string Branch_ForceTax = "0",
            string Branch_DueDeadline = "0",
            string Branch_DuePenalty = "0",
            string Branch_Rounding = "0",

            string Branch_CheckRegistrationDebt = "",
            string Branch_CheckRegistrationPrerequisite = "",
            string Branch_CheckRegistrationConflict = "",
            string Branch_CheckRegistrationWaitingList = "",

            string Branch_Province_Ref = "0",
            string Branch_City_Ref = "0",

            string Branch_SkyroomUrl = "",
            string Branch_SkyroomAPI = "",

            string Branch_MaxUploadSize = "8",
            string Branch_IncludeDiscountInTeacherWork = "",
            string Branch_IncHolidayTeacherPayment = "0",
            string Branch_IncOutTeacherPayment = "0",
            string Branch_PersonelPaymentLocked = "",
            string Branch_PersonelPaymentStartDay = "1",
            string Branch_WaitingListMinPayment = "0",
            string Branch_AttendanceBeforSessionHeld = "",
            string Branch_CheckClassSessionConflict = "",
            string Branch_CheckWaitingListDebt = "",
            string Branch_CheckDuplicateChequeNumber = "",
            string Branch_OnlineClassPreventDebtor = "",

            string Branch_AC_ServiceURL = "",
            string Branch_AC_NetDomain = "",
            string Branch_AC_NetUser = "",
            string Branch_AC_NetPassword = "",
            string Branch_AC_ProxyDomain = "",
            string Branch_AC_ProxyPassword = "",
            string Branch_AC_ProxyUrl = "",
            string Branch_AC_ProxyUser = "",
            string Branch_AC_UseLatinName = "",

            string Branch_BBB_URL = "",
            string Branch_BBB_SecKey = "",

            string OldPicture = "", HttpPostedFileBase Branch_Logo = null)
        {
            try
            {
                // Each of these text fields passes through PersianArabicNumberToEnglish and then
                // ArabicToPersian. Laws, social links and About are stored exactly as posted.
                Branch_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_Name));
                Branch_Code = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_Code));
                Branch_Manager = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_Manager));
                Branch_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_LName));
                Branch_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_Phone));
                Branch_Fax = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_Fax));
                Branch_WebSite = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_WebSite));
                Branch_EMail = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_EMail));

                Branch_Address = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_Address));
                Branch_LAddress = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_LAddress));
                Branch_PostalCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Branch_PostalCode));

                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                }

                // The stored record is loaded and then overwritten field by field, so columns this
                // form does not post keep their saved values.
                Pub_Branch data = Pub_Branch.SelectPub_Branch(branchID);

                data.Branch_Name = Branch_Name;
                data.Branch_Code = Branch_Code;
                data.Branch_Manager = Branch_Manager;
                data.Branch_LName = Branch_LName;
                data.Branch_Phone = Branch_Phone;
                data.Branch_Fax = Branch_Fax;
                data.Branch_WebSite = Branch_WebSite;
                data.Branch_EMail = Branch_EMail;

                // "0" from the select list means nothing chosen and stores null. Any other value
                // must parse as a long.
                if (Branch_Province_Ref == "0")
                    data.Branch_Province_Ref = null;
                else
                    data.Branch_Province_Ref = long.Parse(Branch_Province_Ref);

                if (Branch_City_Ref == "0")
                    data.Branch_City_Ref = null;
                else
                    data.Branch_City_Ref = long.Parse(Branch_City_Ref);

                data.Branch_Address = Branch_Address;
                data.Branch_LAddress = Branch_LAddress;
                data.Branch_PostalCode = Branch_PostalCode;

                data.Branch_PaymentLaw = Branch_PaymentLaw;
                data.Branch_ScoreLaw = Branch_ScoreLaw;
                data.Branch_DeciplinLaw = Branch_DeciplinLaw;
                data.Branch_AttendLaw = Branch_AttendLaw;
                data.Branch_About = Branch_About;

                // Numbers are parsed with the server's current culture. An empty or invalid value
                // throws, and the catch turns it into an error before anything is saved.
                data.Branch_Tax = int.Parse(Branch_Tax);
                data.Branch_ForceTax = int.Parse(Branch_ForceTax);
                data.Branch_DueDeadline = int.Parse(Branch_DueDeadline);
                data.Branch_DuePenalty = decimal.Parse(Branch_DuePenalty);
                data.Branch_Rounding = decimal.Parse(Branch_Rounding);

                // A checkbox posts "on" when ticked and nothing when not, so any other value
                // stores false.
                data.Branch_CheckRegistrationDebt = Branch_CheckRegistrationDebt == "on";
                data.Branch_CheckRegistrationPrerequisite = Branch_CheckRegistrationPrerequisite == "on";
                data.Branch_CheckRegistrationConflict = Branch_CheckRegistrationConflict == "on";
                data.Branch_CheckRegistrationWaitingList = Branch_CheckRegistrationWaitingList == "on";

                data.Branch_Facebook = Branch_Facebook;
                data.Branch_Twitter = Branch_Twitter;
                data.Branch_Instagram = Branch_Instagram;
                data.Branch_Telegram = Branch_Telegram;
                data.Branch_Google = Branch_Google;
                data.Branch_Aparat = Branch_Aparat;

                data.Branch_Latitude = double.Parse(Branch_Latitude);
                data.Branch_Longitude = double.Parse(Branch_Longitude);
                data.Branch_Radius = double.Parse(Branch_Radius);

                data.Branch_MaxUploadSize = int.Parse(Branch_MaxUploadSize);

                data.Branch_IncludeDiscountInTeacherWork = Branch_IncludeDiscountInTeacherWork == "on";
                data.Branch_IncHolidayTeacherPayment = int.Parse(Branch_IncHolidayTeacherPayment);
                data.Branch_IncOutTeacherPayment = int.Parse(Branch_IncOutTeacherPayment);
                data.Branch_PersonelPaymentLocked = Branch_PersonelPaymentLocked == "on";
                // byte.Parse limits these to 0–255. The start day defaults to 1.
                data.Branch_PersonelPaymentStartDay = byte.Parse(Branch_PersonelPaymentStartDay);
                data.Branch_WaitingListMinPayment = byte.Parse(Branch_WaitingListMinPayment);
                data.Branch_AttendanceBeforSessionHeld = Branch_AttendanceBeforSessionHeld == "on";
                data.Branch_CheckClassSessionConflict = Branch_CheckClassSessionConflict == "on";
                data.Branch_CheckWaitingListDebt = Branch_CheckWaitingListDebt == "on";
                data.Branch_CheckDuplicateChequeNumber = Branch_CheckDuplicateChequeNumber == "on";
                data.Branch_OnlineClassPreventDebtor = Branch_OnlineClassPreventDebtor == "on";

                data.Branch_SkyroomAPI = Branch_SkyroomAPI;
                data.Branch_SkyroomUrl = Branch_SkyroomUrl;

                data.Branch_AC_ServiceURL = Branch_AC_ServiceURL;
                data.Branch_AC_NetDomain = Branch_AC_NetDomain;
                data.Branch_AC_NetUser = Branch_AC_NetUser;
                // Secrets go through OnlineClassFunctions.Encrypt and are replaced only when a new
                // value is posted. A blank field keeps the stored secret.
                if (!string.IsNullOrEmpty(Branch_AC_NetPassword))
                    data.Branch_AC_NetPassword = OnlineClassFunctions.Encrypt(Branch_AC_NetPassword);
                data.Branch_AC_ProxyDomain = Branch_AC_ProxyDomain;
                data.Branch_AC_ProxyPassword = Branch_AC_ProxyPassword;
                data.Branch_AC_ProxyUrl = Branch_AC_ProxyUrl;
                data.Branch_AC_ProxyUser = Branch_AC_ProxyUser;
                data.Branch_AC_UseLatinName = Branch_AC_UseLatinName == "on";

                data.Branch_BBB_URL = Branch_BBB_URL;
                if (!string.IsNullOrEmpty(Branch_BBB_SecKey))
                    data.Branch_BBB_SecKey = OnlineClassFunctions.Encrypt(Branch_BBB_SecKey);

                // With no upload, the logo stays as the path the form sent back in OldPicture.
                data.Branch_Logo = OldPicture;
                if (Branch_Logo != null)
                {
                    // The extension is lower-cased and must be in the fixed image list. A name
                    // with no extension gives an empty string, which fails the check.
                    string PicExt = (Path.GetExtension(Branch_Logo.FileName) ?? "").ToLowerInvariant();
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(PicExt))
                        throw new Exception("فرمت فایل تصویر مجاز نیست.");

                    // The folder is year/month/day, with a zero added below 10, so month 3 becomes
                    // 03.
                    string NewPicDir = DateTime.Now.Year + "/" + (DateTime.Now.Month < 10 ? "0" : "") + DateTime.Now.Month + "/" + (DateTime.Now.Day < 10 ? "0" : "") + DateTime.Now.Day;
                    string PicDir = "/Files/" + NewPicDir;

                    if (!Directory.Exists(Server.MapPath(PicDir)))
                        Directory.CreateDirectory(Server.MapPath(PicDir));

                    // The name is Branch plus hour, minute, second and millisecond plus the
                    // extension. Hour 9 becomes 09, millisecond 7 becomes 07, and 450 stays 450.
                    string PicName = "Branch" + (DateTime.Now.Hour < 10 ? "0" : "") + DateTime.Now.Hour + (DateTime.Now.Minute < 10 ? "0" : "") + DateTime.Now.Minute + (DateTime.Now.Second < 10 ? "0" : "") + DateTime.Now.Second + (DateTime.Now.Millisecond < 10 ? "0" : "") + DateTime.Now.Millisecond + PicExt;

                    Branch_Logo.SaveAs(Server.MapPath(PicDir + "/" + PicName));

                    // The stored value is relative to /Files, the same form OldPicture carries
                    // back on the next save.
                    data.Branch_Logo = NewPicDir + "/" + PicName;

                    // The old file is deleted only if its resolved full path lies under /Files and
                    // the file exists. A value with .. segments that leads elsewhere is left
                    // alone.
                    string OldPicPath = Path.GetFullPath(Server.MapPath("/Files/" + OldPicture));
                    string FilesRoot = Path.GetFullPath(Server.MapPath("/Files")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (OldPicPath.StartsWith(FilesRoot, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(OldPicPath))
                    {
                        System.IO.File.Delete(OldPicPath);
                    }
                }

                // The settings are saved before the online class setup, so an error there leaves
                // them stored.
                Pub_Branch.UpdatePub_Branch(data);

                TempData["Message"] = "اطلاعات ثبت شد.";

                // Create Adobe Connect Folder and Group
                if (!string.IsNullOrEmpty(data.Branch_AC_ServiceURL) && !string.IsNullOrEmpty(data.Branch_AC_NetUser) && !string.IsNullOrEmpty(data.Branch_AC_NetPassword))
                {
                    string ACError = "";
                    OnlineClassFunctions.CreateFolderAndGroup(data, ref ACError);
                    if (!string.IsNullOrEmpty(ACError))
                    {
                        TempData["Error"] = "Adobe Connect: " + ACError;
                    }
                }

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Info");
        }

        /// <summary>
        /// Returns server local hour and minute without padding, so 9:05 is sent as "9:5".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Time()
        {
            return Content(DateTime.Now.Hour + ":" + DateTime.Now.Minute);
        }

        /// <summary>
        /// Sends each selected customer a copy of the text with fields filled in. It goes to every
        /// phone whose type is in PhoneTypeList and that allows SMS. Both lists arrive as
        /// comma-separated IDs.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult BirthdaySms(string CustomerList = "[]", string CustomerBranchRel_Kind = "1", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                string[] PhoneType = new string[] { };
                string[] Customers = new string[] { };

                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                }

                Sms sms = new Sms(branchID);
                if (!string.IsNullOrEmpty(PhoneTypeList))
                    PhoneType = PhoneTypeList.Split(',');

                if (!string.IsNullOrEmpty(CustomerList))
                    Customers = CustomerList.Split(',');

                foreach (string customer in Customers)
                {
                    // First() needs the customer to exist in this branch with the given relation
                    // kind. Otherwise it throws, the catch returns the message, and customers
                    // before it have already been sent.
                    BranchCustomer data = BranchCustomer.SelectBranchCustomer(long.Parse(customer), branchID, byte.Parse(CustomerBranchRel_Kind)).First();
                    string newText = Sms_Field.ReplaceFields(6, Sms_Text, data);

                    foreach (CustomerPhone phone in CustomerPhone.SelectAllCustomerPhone(data.Customer_ID))
                    {
                        // PhoneType holds strings, so the phone's type reference is compared as
                        // text.
                        if (PhoneType.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                        {
                            sms.SendSMS(phone.CustomerPhoneRel_Phone, newText);
                        }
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
        /// Sends an internal message, with any uploaded files, from the current user to each
        /// selected customer that has a linked user account.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult BirthdayMessage(string CustomerList = "[]", string CustomerBranchRel_Kind = "1", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long companyID = 0, branchID = 0, userID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        companyID = long.Parse(authCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(authCookie["UserID"]))
                        userID = long.Parse(authCookie["UserID"]);
                }
                
                // The sender is the Guid of the user whose numeric ID the cookie holds.
                Guid UserID = Pub_User.SelectPub_User(userID).User_UserID;

                string MessageError = "";
                // Uploaded files are stored once and their IDs attached to every message. A
                // storage error goes to TempData but sending continues.
                long[] file = Messages.InsertMessageFiles(Request.Files, Server, companyID, ref MessageError);
                if (!string.IsNullOrEmpty(MessageError))
                    TempData["Error"] = MessageError;

                string[] Customers = new string[] { };
                if (!string.IsNullOrEmpty(CustomerList))
                    Customers = CustomerList.Split(',');

                foreach (string customer in Customers)
                {
                    BranchCustomer data = BranchCustomer.SelectBranchCustomer(long.Parse(customer), branchID, byte.Parse(CustomerBranchRel_Kind)).First();
                    // Customers with no linked account (Guid.Empty) are skipped without a message.
                    if (data.Customer_UserID != Guid.Empty)
                    {
                        string newText = Sms_Field.ReplaceFields(6, Message_Body, data);
                        Messages.SendMessage(newText, companyID, branchID, Message_Subject, UserID, data.Customer_UserID, file);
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
        /// Summary list of the user's branches for a partial view. The list stays empty if loading
        /// fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox()
        {
            List<Pub_Branch> result = new List<Pub_Branch>();

            try
            {
                result = Pub_Branch.SelectUser_BranchesSummary(User.Identity.Name);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView(result);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Result()
        {
            return PartialView();
        }

        /// <summary>
        /// If the report lookup fails, the error is swallowed and the designer page opens without a
        /// title.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Design(long ID = 0)
        {
            try
            {
                ViewBag.Title = Pub_Report.SelectPub_Report(ID).Report_Name;
            }
            catch
            {
            }

            return View();
        }

        /// <summary>
        /// Loads the company's copy of a template into the designer. The path is /Mrt/ plus the
        /// cookie's company ID plus Report_File, the same rule CertificateExport uses.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetReportTemplate(long ID = 0)
        {
            long companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    companyID = long.Parse(authCookie["CompanyID"]);
            }

            string reportFile = Pub_Report.SelectPub_Report(ID).Report_File;

            StiReport report = new StiReport();
            report.Load(Server.MapPath("/Mrt/" + companyID + reportFile));

            return StiMvcDesigner.GetReportResult(report);
        }

        /// <summary>
        /// Writes the report the designer posted over the same path GetReportTemplate loaded, so
        /// both must resolve the same company and report.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult SaveReport(long ID = 0)
        {
            long companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    companyID = long.Parse(authCookie["CompanyID"]);
            }

            string reportFile = Pub_Report.SelectPub_Report(ID).Report_File;

            StiMvcDesignerFx.GetReportObject().Save(Server.MapPath("/Mrt/" + companyID + reportFile));

            return StiMvcDesigner.SaveReportResult();
        }

        /// <summary>
        /// Passes designer callbacks to the library's event handler.
        /// </summary>
        public ActionResult DesignerEvent()
        {
            return StiMvcDesigner.DesignerEventResult();
        }
    }
}
