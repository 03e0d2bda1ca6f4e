/*
 * Serves the company role area: showing and editing the company record, choosing a fiscal year,
 * and loading and saving report templates. The POST Default writes the encrypted Solmedex cookie,
 * with no branch subkeys, and the PermissionC cookie. The template actions read the company ID
 * back from that cookie. Register changes only the company the current user belongs to, and
 * failures go to TempData before a redirect.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Mvc;
using System.Web.Routing;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            return View("~/Views/Company/Index.cshtml");
        }

        /// <summary>
        /// Loads the user's company with province and city lists. If loading throws, the view gets
        /// CompanyModel's blank company.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Info()
        {
            // بخش آیتم های نمایشی
            CompanyModel Data = new CompanyModel();
            try
            {
                // پر کردن لیست ها
                Data.Data = Pub_Company.SelectUser_Company(User.Identity.Name);
                Data.ProvinceList = Pub_Province.SelectAllPub_Province();
                Data.CityList = Pub_City.SelectAllPub_City(null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Info.cshtml", Data);
        }

        /// <summary>
        /// First half of year selection: returns the years of the user's company. An empty
        /// returnUrl becomes the company home page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Default(string returnUrl = "")
        {
            // تنظیم شماره صفحه مبدا
            if (string.IsNullOrEmpty(returnUrl))
                returnUrl = "/Company/Index";
            ViewBag.ReturnUrl = returnUrl;
            // بخش آیتم های نمایشی
            List<Pub_Year> Data = new List<Pub_Year>();
            try
            {
                // پر کردن لیست سال های مالی
                Data = Pub_Year.SelectAllPub_Year(Users.SelectUser_Company_Ref(User.Identity.Name));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Default.cshtml", Data);
        }

        /// <summary>
        /// Second half of year selection: records the year and the company and user details in
        /// cookies, then redirects.
        /// </summary>
        [Authorize(Roles = "Company")]
        [HttpPost]
        public RedirectResult Default(string YearID = "0"
            , string YearName = ""
            , string returnUrl = "/Company/Index"
            )
        {
            // افزودن کوکی
            HttpCookie Cookie = new HttpCookie("Solmedex");

            // خواندن اطلاعات کاربر جاری
            Users user = Users.SelectUser(User.Identity.Name);
            // Neither BranchID nor BranchName is written, so branch actions reading this cookie
            // fall back to branch 0.
            Pub_Company company = Pub_Company.SelectUser_Company(User.Identity.Name);
            Cookie["YearID"] = YearID;
            Cookie["YearName"] = YearName;
            // Always true on a new cookie, so each of these subkeys is written every time.
            if (string.IsNullOrEmpty(Cookie["CompanyID"]))
                Cookie["CompanyID"] = company.Company_ID.ToString();
            if (string.IsNullOrEmpty(Cookie["CompanyName"]))
                Cookie["CompanyName"] = company.Company_Name;
            if (string.IsNullOrEmpty(Cookie["CompanyPicture"]))
                Cookie["CompanyPicture"] = company.Company_Picture;
            if (string.IsNullOrEmpty(Cookie["UserID"]))
                Cookie["UserID"] = user.User_ID.ToString();
            if (string.IsNullOrEmpty(Cookie["UserFullName"]))
                Cookie["UserFullName"] = user.User_FName + " " + user.User_LName;
            Cookie["App_Name"] = "SolmedexIMS";
            // رمزنگاری کوکی
            HttpCookie Cookie2 = CookieSecurityProvider.Encrypt(Cookie);
            // Expiry can be set on the result because Encrypt returns the same cookie object with
            // only Value changed.
            Cookie2.Expires = DateTime.Now.AddDays(7);
            Response.Cookies.Add(Cookie2);

            // افزودن کوکی
            Cookie = new HttpCookie("PermissionC");
            // PermissionC carries the user's company-level permission string, encrypted the same
            // way as the main cookie.
            Cookie.Value = user.User_Permission;
            // رمزنگاری کوکی
            Cookie2 = CookieSecurityProvider.Encrypt(Cookie);
            Cookie2.Expires = DateTime.Now.AddDays(7);
            Response.Cookies.Add(Cookie2);

            // انتقال به صفحه مورد نظر
            if (!Url.IsLocalUrl(returnUrl))
                returnUrl = "/Company/Index";
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Updates the company from the settings form, then redirects to Info.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(
          string Company_ID = "0"
          , string Company_Province_Ref = "0"
          , string Company_City_Ref = "0"
          , string Company_Name = ""
          , string Company_LName = ""
          , string Company_Code = ""
          , string Company_Manager = ""
          , string Company_Phone = ""
          , string Company_Fax = ""
          , string Company_EMail = ""
          , string Company_WebSite = ""
          , string Company_Address = ""
          , string Company_LAddress = ""
          , string Company_MoneyUnit = "0"
          , string Company_Latitude = "0"
          , string Company_Longitude = "0"
          , string Company_MaxRegDiscountPercent = "0"
          , string Company_MaxRegDiscountCount = "0"
          , string Company_EconomicCode = ""
          , string Company_About = ""
          , string Company_Facebook = ""
          , string Company_Twitter = ""
          , string Company_Instagram = ""
          , string Company_Telegram = ""
          , string Company_Google = ""
          , string Company_Aparat = ""
          , string Company_AssetSeparator = "-"
          , string Company_PasswordType = "0"
          , string Company_DefaultPassword = ""
          , string Company_TeacherPaymentPercent = "30"
          , string OldPicture = ""
          , HttpPostedFileBase Company_Picture = null
          )
        {
            try
            {
                // خواندن اطلاعات مورد نظر
                var Data = Pub_Company.SelectPub_Company(long.Parse(Company_ID));
                // Only the user's own company may change. Another ID redirects to Info with no
                // update and no message.
                if (Data.Company_ID != Pub_Company.SelectUser_Company(User.Identity.Name).Company_ID)
                    return Redirect("/Company/Info");
                // تنظیم مقدار استان
                if (Company_Province_Ref == "0")
                    Data.Company_Province_Ref = null;
                else
                    Data.Company_Province_Ref = long.Parse(Company_Province_Ref);
                // تنظیم مقدار شهر
                if (Company_City_Ref == "0")
                    Data.Company_City_Ref = null;
                else
                    Data.Company_City_Ref = long.Parse(Company_City_Ref);
                // ورود پارامترها
                Data.Company_Name = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_Name));
                // Text fields pass through PersianArabicNumberToEnglish and then ArabicToPersian.
                // Social links below are stored as posted.
                Data.Company_LName = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_LName));
                Data.Company_Code = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_Code));
                Data.Company_Manager = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_Manager));
                Data.Company_Phone = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_Phone));
                Data.Company_Fax = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_Fax));
                Data.Company_EMail = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_EMail));
                Data.Company_WebSite = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_WebSite));
                Data.Company_Address = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_Address));
                Data.Company_LAddress = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_LAddress));
                Data.Company_EconomicCode = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_EconomicCode));
                Data.Company_About = GlobalFunctions.ArabicToPersian(
                    GlobalFunctions.PersianArabicNumberToEnglish(Company_About));
                Data.Company_Facebook = Company_Facebook;
                Data.Company_Twitter = Company_Twitter;
                Data.Company_Instagram = Company_Instagram;
                Data.Company_Telegram = Company_Telegram;
                Data.Company_Google = Company_Google;
                Data.Company_Aparat = Company_Aparat;
                // Numbers are parsed with the server culture. Any failed parse aborts the whole
                // save through the catch.
                Data.Company_Latitude = double.Parse(Company_Latitude);
                Data.Company_Longitude = double.Parse(Company_Longitude);
                Data.Company_MoneyUnit = byte.Parse(Company_MoneyUnit);
                Data.Company_PasswordType = byte.Parse(Company_PasswordType);
                Data.Company_MaxRegDiscountPercent = double.Parse(Company_MaxRegDiscountPercent);
                // byte.Parse limits the discount count to 0–255.
                Data.Company_MaxRegDiscountCount = byte.Parse(Company_MaxRegDiscountCount);
                // Only the first character is kept: "-/" stores '-', and an empty string throws
                // IndexOutOfRangeException.
                Data.Company_AssetSeparator = Company_AssetSeparator[0];
                Data.Company_DefaultPassword = Company_DefaultPassword;
                // The percent is parsed as a byte, so 30 fits and 300 throws.
                Data.Company_TeacherPaymentPercent = byte.Parse(Company_TeacherPaymentPercent);
                // With no upload, the picture stays as the OldPicture path the form sent back.
                Data.Company_Picture = OldPicture;

                // بارگذاری تصویر جدید
                if (Company_Picture != null)
                {
                    // A name with no extension gives an empty string, which fails the allowed list
                    // below.
                    string Ext = System.IO.Path.GetExtension(Company_Picture.FileName).ToLowerInvariant();
                    if (Ext != ".jpg" && Ext != ".jpeg" && Ext != ".png" && Ext != ".gif" && Ext != ".bmp")
                        throw new Exception("فرمت تصویر معتبر نیست.");
                    // تنظیم پوشه مورد نظر برای بارگذاری تصویر
                    string ServerPath = DateTime.Now.Year.ToString() + "/" +
                        DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    // The folder is year/month/day with two-digit month and day, so month 3
                    // becomes 03.
                    string Path = "/Files/" + ServerPath;
                    if (!Directory.Exists(Server.MapPath(Path)))
                        Directory.CreateDirectory(Server.MapPath(Path));
                    // ایجاد نام تصادفی
                    string PicName = "Company" +
                        DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") +
                        DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") +
                        System.IO.Path.GetExtension(Company_Picture.FileName);
                    // ذخیره کردن تصویر
                    Company_Picture.SaveAs(Server.MapPath(Path + "/" + PicName));
                    // The stored value is relative to /Files, the form OldPicture sends back on
                    // the next save.
                    Data.Company_Picture = ServerPath + "/" + PicName;
                    // حذف کردن تصویر قبلی
                    string FilesRoot = System.IO.Path.GetFullPath(Server.MapPath("/Files")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                    string OldPath = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + OldPicture));
                    // The old file is deleted only if its resolved path lies under /Files and
                    // exists.
                    if (OldPath.StartsWith(FilesRoot, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(OldPath))
                        System.IO.File.Delete(OldPath);
                }
                // به روز رسانی اطلاعات
                Pub_Company.UpdatePub_Company(Data);

                // نمایش پیغام
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // انتقال به صفحه مورد نظر
            return Redirect("/Company/Info");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Result()
        {
            return PartialView();
        }

        /// <summary>
        /// A failed report lookup is swallowed and the page opens without a title.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Design(long ID = 0)
        {
            try
            {
                ViewBag.Title = Pub_Report.SelectPub_Report(ID).Report_Name;
            }
            catch { }
            return View();
        }

        /// <summary>
        /// The template path is /Mrt/ plus the cookie's company ID plus Report_File. With no
        /// cookie, the company part is 0.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult GetReportTemplate(long ID = 0)
        {
            // خواندن تنظیمات کوکی
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    CompanyID = long.Parse(Cookie["CompanyID"]);
            }

            var FileName = Pub_Report.SelectPub_Report(ID).Report_File;
            var report = new Stimulsoft.Report.StiReport();

            // this is the full path to report file
            report.Load(Server.MapPath("/Mrt/" + CompanyID + FileName));

            return Stimulsoft.Report.Mvc.StiMvcDesigner.GetReportResult(report);
        }

        /// <summary>
        /// Writes the designer's posted report over the file GetReportTemplate loaded for the same
        /// company and ID.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult SaveReport(long ID = 0)
        {
            // خواندن تنظیمات کوکی
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    CompanyID = long.Parse(Cookie["CompanyID"]);
            }

            var FileName = Pub_Report.SelectPub_Report(ID).Report_File;
            var report = Stimulsoft.Report.Mvc.StiMvcDesigner.GetReportObject();
            report.Save(Server.MapPath("/Mrt/" + CompanyID + FileName));
            return Stimulsoft.Report.Mvc.StiMvcDesigner.SaveReportResult();
        }

        /// <summary>
        /// Passes designer callbacks to the library's event handler.
        /// </summary>
        public ActionResult DesignerEvent()
        {
            return Stimulsoft.Report.Mvc.StiMvcDesigner.DesignerEventResult();
        }
    }
}
