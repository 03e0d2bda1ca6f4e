using System;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Handles listing, saving and deleting certificates for users in the Branch role. Each action
    /// reads the company and branch IDs from the decrypted "Solmedex" cookie, and each ID stays 0
    /// when the cookie or its value is missing.
    /// </summary>
    public class BranchCertificateController : Controller
    {
        #region عمومی
        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The model is created before the try, so the view always gets a model. If loading
            // fails, the lists keep their defaults and the message goes to TempData["Error"].
            CertificateModel model = new CertificateModel();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var mycookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // long.Parse throws on a non-numeric cookie value, and the catch below turns
                    // that into an error message.
                    if (!String.IsNullOrEmpty(mycookie["CompanyID"])) CompanyID = long.Parse(mycookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(mycookie["BranchID"])) BranchID = long.Parse(mycookie["BranchID"]);
                }
                model.CertificateList = QuameTia.Edu_Certificate.SelectAllEdu_Certificate(CompanyID, BranchID, null);
                model.ReportList = QuameTia.Pub_Report.SelectAllPub_Report(CompanyID, BranchID, 8, null);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Certificate.cshtml", model);
        }
        #endregion
        #region گواهینامه
        /// <summary>
        /// Handles both insert and update. Certificate_ID "0" creates a new record, and any other
        /// value updates that record after the ownership check. ValidateInput(false) turns off
        /// request validation, so the posted fields may contain markup-like text.
        /// </summary>
        [ValidateInput(false)]
        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Register(
          string Certificate_ID = "0",
          string Certificate_Name = "",
          string Certificate_LName = "0",
          string Certificate_Report_Ref = "0",
          string Certificate_Price = "0",
          string Certificate_CanRequest = "",
          string Certificate_Description = "",
          string OldPicture = "",
          HttpPostedFileBase Certificate_Picture = null)
        {
            try
            {
                QuameTia.Edu_Certificate item = new QuameTia.Edu_Certificate();
                item.Certificate_ID = long.Parse(Certificate_ID);
                // The ownership check runs before any file is saved, so a certificate outside this
                // branch throws and nothing is written. A non-numeric ID has already thrown on
                // long.Parse.
                if (Certificate_ID != "0" && !OwnsCertificate(item.Certificate_ID)) throw new Exception("اطلاعات یافت نشد.");
                item.Certificate_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Certificate_Name));
                item.Certificate_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Certificate_LName));
                item.Certificate_Report_Ref = long.Parse(Certificate_Report_Ref);
                item.Certificate_Price = decimal.Parse(Certificate_Price);
                // A ticked checkbox posts "on" and an unticked one posts nothing, so every other
                // value becomes false.
                item.Certificate_CanRequest = Certificate_CanRequest == "on";
                item.Certificate_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Certificate_Description));
                // Starting from OldPicture means an edit without a new upload keeps the current
                // picture path.
                item.Certificate_Picture = OldPicture;

                if (Certificate_Picture != null)
                {
                    string dir = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string Folder = "/Files/" + dir;
                    if (!System.IO.Directory.Exists(Server.MapPath(Folder))) System.IO.Directory.CreateDirectory(Server.MapPath(Folder));
                    // The extension is lowercased before the whitelist test, so "photo.JPG" passes
                    // as ".jpg". A file with no extension gets "" and is rejected.
                    string Extension = (System.IO.Path.GetExtension(Certificate_Picture.FileName) ?? "").ToLowerInvariant();
                    if (Array.IndexOf(new string[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }, Extension) < 0) throw new Exception("فرمت تصویر مجاز نیست.");
                    // The file name is "Certificate" plus the time as HHmmssfff plus the
                    // extension. For example, 14:07:09.042 with ".png" gives
                    // Certificate140709042.png.
                    string FileName = "Certificate" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Extension;
                    Certificate_Picture.SaveAs(Server.MapPath(Folder + "/" + FileName));
                    // The stored path is relative to /Files and has no leading slash, which is the
                    // form ResolveFilesPath takes back.
                    item.Certificate_Picture = dir + "/" + FileName;

                    // The old file is deleted only after the new one is saved, and only when its
                    // path resolves inside /Files.
                    string OldPicturePath = ResolveFilesPath(OldPicture);
                    if (OldPicturePath != null && System.IO.File.Exists(OldPicturePath)) System.IO.File.Delete(OldPicturePath);

                }
                if (Certificate_ID != "0")
                {
                    QuameTia.Edu_Certificate.UpdateEdu_Certificate(item);
                }
                else
                {
                    long CompanyID = 0;
                    long BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var mycookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!String.IsNullOrEmpty(mycookie["CompanyID"])) CompanyID = long.Parse(mycookie["CompanyID"]);
                        if (!String.IsNullOrEmpty(mycookie["BranchID"])) BranchID = long.Parse(mycookie["BranchID"]);
                    }

                    // Only new records take their company and branch from the cookie.
                    item.Certificate_Company_Ref = CompanyID;
                    item.Certificate_Branch_Ref = BranchID;
                    QuameTia.Edu_Certificate.InsertEdu_Certificate(ref item);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Success and failure both redirect to the listing, and the outcome travels in
            // TempData.
            return Redirect("/Branch/Certificate");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                if (!OwnsCertificate(ID)) throw new Exception("اطلاعات یافت نشد.");
                // A non-empty result blocks the delete. Its leading and trailing hyphens and
                // spaces are trimmed before it is added to the error text.
                string Result = QuameTia.Edu_Certificate.CanDeleteCertificate(ID);
                if (!string.IsNullOrEmpty(Result))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Result.Trim(new char[2] { '-', ' ' });
                }
                else
                {
                    QuameTia.Edu_Certificate.DeleteEdu_Certificate(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Certificate");
        }

        /// <summary>
        /// Decides ownership by scanning every certificate returned for the cookie's company and
        /// branch, so the cost grows with the size of that list. With no cookie, both IDs are 0.
        /// </summary>
        private bool OwnsCertificate(long id)
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var mycookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(mycookie["CompanyID"])) CompanyID = long.Parse(mycookie["CompanyID"]);
                if (!String.IsNullOrEmpty(mycookie["BranchID"])) BranchID = long.Parse(mycookie["BranchID"]);
            }
            foreach (var c in QuameTia.Edu_Certificate.SelectAllEdu_Certificate(CompanyID, BranchID, null))
            {
                if (c.Certificate_ID == id) return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a stored relative path to an absolute path under /Files. It returns null for empty
        /// input or for any path that resolves outside that folder.
        /// </summary>
        private string ResolveFilesPath(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath)) return null;
            string root = System.IO.Path.GetFullPath(Server.MapPath("/Files/"));
            // The trailing separator stops a sibling folder such as "Files2" from passing the
            // prefix test.
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) root += System.IO.Path.DirectorySeparatorChar;
            // Leading slashes are trimmed because Path.Combine would treat a rooted path as
            // absolute and drop root. GetFullPath collapses ".." before the check, so "../x"
            // resolves above root and yields null.
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, relativePath.TrimStart('/', '\\')));
            // The comparison ignores case, so a difference only in letter case still counts as
            // inside root.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
        }
        #endregion
    }
}
