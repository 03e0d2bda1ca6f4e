/*
 * Manages the certificates of the company whose ID is stored in the encrypted "Solmedex" cookie.
 * Index loads that company's certificates and reports into the company certificate view. Register
 * inserts or updates one certificate and saves an uploaded picture under a date-based folder.
 * Delete removes one certificate after checks. Register (for existing IDs) and Delete first call
 * OwnsCertificate, which reads the same cookie. Each action catches any exception into
 * TempData["Error"], and the two write actions always redirect to the certificate page, where
 * TempData carries the message or error across.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.IO;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class CompanyCertificateController : Controller
    {

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            CertificateModel Model = new CertificateModel();
            try
            {
                // CompanyID stays 0 when the cookie or its CompanyID entry is absent, so the lists
                // are then queried for company 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie CookieValue = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieValue["CompanyID"]))
                    {
                        CompanyID = long.Parse(CookieValue["CompanyID"]);
                    }
                }
                Model.CertificateList = Edu_Certificate.SelectAllEdu_Certificate(CompanyID);
                Model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, null, 8);
            }
            catch (Exception ex)
            {
                // On failure the view still renders, with whichever lists were filled before the
                // exception.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Certificate.cshtml", Model);
        }

        [Authorize(Roles = "Company")]
        [ValidateInput(false)]
        public RedirectResult Register(string Certificate_ID = "0", string Certificate_Name = "",
               string Certificate_LName = "0", string Certificate_Report_Ref = "0", string Certificate_Price = "0",
               string Certificate_CanRequest = "", string Certificate_Description = "", string OldPicture = "", HttpPostedFileBase Certificate_Picture = null)
        {
            try
            {
                Edu_Certificate obj = new Edu_Certificate();
                obj.Certificate_ID = long.Parse(Certificate_ID);
                // An ID of "0" means a new record, so only existing IDs are checked against the
                // caller's company. A mismatch throws into the catch, and nothing is saved.
                if (Certificate_ID != "0" && !OwnsCertificate(obj.Certificate_ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                // Each text field is first passed through PersianArabicNumberToEnglish and then
                // through ArabicToPersian, in that order.
                obj.Certificate_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Certificate_Name));
                obj.Certificate_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Certificate_LName));
                obj.Certificate_Report_Ref = long.Parse(Certificate_Report_Ref);
                obj.Certificate_Price = decimal.Parse(Certificate_Price);
                // A ticked checkbox posts "on", and an unticked one posts nothing, so any other
                // value becomes false.
                obj.Certificate_CanRequest = Certificate_CanRequest == "on";
                obj.Certificate_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Certificate_Description));
                // Keeps the existing stored path unless a new upload replaces it below.
                obj.Certificate_Picture = OldPicture;
                if (Certificate_Picture != null)
                {
                    // The extension is lowercased so ".JPG" passes the check. A name with no
                    // extension yields "", which is rejected before anything is written.
                    string Extension = (Path.GetExtension(Certificate_Picture.FileName) ?? "").ToLowerInvariant();
                    if (Extension != ".jpg" && Extension != ".jpeg" && Extension != ".png" && Extension != ".gif" && Extension != ".bmp")
                    {
                        throw new Exception("فرمت تصویر معتبر نیست.");
                    }
                    // Month and day are zero-padded, and the file name adds the time down to
                    // milliseconds. For example, 9:05:07 and 42 ms with a .png upload gives
                    // "Certificate090507042.png" inside /Files/year/month/day.
                    string tmpDate = DateTime.Now.Year.ToString() + '/' + DateTime.Now.Month.ToString("00") + '/' + DateTime.Now.Day.ToString("00");
                    string DirectoryPath = "/Files/" + tmpDate;
                    if (!Directory.Exists(Server.MapPath(DirectoryPath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(DirectoryPath));
                    }
                    string FileName = "Certificate";
                    FileName = FileName + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") +
                        Extension;
                    Certificate_Picture.SaveAs(Server.MapPath(DirectoryPath + '/' + FileName));
                    // The stored path is relative to /Files, the same form that OldPicture is
                    // resolved from on the next line.
                    obj.Certificate_Picture = tmpDate + '/' + FileName;
                    // The old file is removed only after the new one is saved, and only if its
                    // full path lies under the Files root and exists. An empty OldPicture resolves
                    // to the root folder itself, and File.Exists returns false for a folder.
                    string OldPicturePath = Path.GetFullPath(Server.MapPath("/Files/" + OldPicture));
                    string FilesRoot = Path.GetFullPath(Server.MapPath("/Files/"));
                    if (OldPicturePath.StartsWith(FilesRoot, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(OldPicturePath))
                    {
                        System.IO.File.Delete(OldPicturePath);
                    }
                }
                // An update leaves Certificate_Company_Ref unset. Only a new record takes the
                // company from the cookie, with the branch set to null.
                if (Certificate_ID != "0")
                {
                    Edu_Certificate.UpdateEdu_Certificate(obj);
                }
                else
                {
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie CookieValue = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(CookieValue["CompanyID"]))
                        {
                            CompanyID = long.Parse(CookieValue["CompanyID"]);
                        }
                    }
                    obj.Certificate_Company_Ref = CompanyID;
                    obj.Certificate_Branch_Ref = null;
                    Edu_Certificate.InsertEdu_Certificate(ref obj);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Certificate");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                if (!OwnsCertificate(ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                // A non-empty result blocks the delete. The result is added to the error after its
                // leading and trailing dashes and spaces are trimmed.
                var obj = Edu_Certificate.CanDeleteCertificate(ID);
                if (!string.IsNullOrEmpty(obj))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + obj.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Edu_Certificate.DeleteEdu_Certificate(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Certificate");
        }

        /// <summary>
        /// Reads CompanyID from the cookie the same way Index and Register do. A missing value
        /// gives 0, and the result is true only when the certificate's stored company reference
        /// equals that value.
        /// </summary>
        private bool OwnsCertificate(long id)
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie CookieValue = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(CookieValue["CompanyID"]))
                {
                    CompanyID = long.Parse(CookieValue["CompanyID"]);
                }
            }
            return Edu_Certificate.SelectEdu_Certificate(id).Certificate_Company_Ref == CompanyID;
        }
    }
}
