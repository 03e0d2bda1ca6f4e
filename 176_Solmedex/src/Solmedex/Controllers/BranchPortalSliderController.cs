/*
 * Manages the slider entries of one company branch: listing, adding or editing with an optional
 * image upload, deleting, and reordering. Company and branch ids come from the encrypted portal
 * cookie. IsOwnSlider compares those ids with a stored slider before it is edited or deleted.
 * ResolveFilePath turns a stored image path into a physical path under /Files/, or into null. A
 * new upload replaces the stored path, and the previous file is removed afterward. Errors go to
 * TempData["Error"], and every write action redirects back to the slider list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchPortalSliderController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Por_Slider> Model = new List<Por_Slider>();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    { CompanyID = long.Parse(cookie["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    { BranchID = long.Parse(cookie["BranchID"]); }
                }
                // Filters on both company and branch; if the cookie is missing, both filters are
                // 0.
                Model = Por_Slider.SelectAllPor_Slider(Slider_Company_Ref: CompanyID, Slider_Branch_Ref: BranchID);
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return View("~/Views/BranchPortal/Slider.cshtml", Model);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                Por_Slider Entity = Por_Slider.SelectPor_Slider(ID);
                // Ownership is checked before any file or row is touched. A missing slider and one
                // from another branch get the same not-found message.
                if (!IsOwnSlider(Entity))
                { TempData["Error"] = "اطلاعات یافت نشد."; return Redirect("/Branch/Portal/Slider"); }
                // The image file is deleted before the row. If the stored path resolves outside
                // /Files/, it yields null, and only the row is deleted.
                string ImagePath = ResolveFilePath(Entity.Slider_Image);
                if (ImagePath != null && System.IO.File.Exists(ImagePath))
                { System.IO.File.Delete(ImagePath); }
                Por_Slider.DeletePor_Slider(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/Slider");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult IncreaseOrder(long ID = 0)
        {
            try
            {
                // The order change happens entirely in the data method; any exception is shown on
                // the list page.
                Por_Slider.IncreasePor_SliderOrder(ID);
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/Slider");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult DecreaseOrder(long ID = 0)
        {
            try
            {
                Por_Slider.DecreasePor_SliderOrder(ID);
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/Slider");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Slider_ID = "0", string Slider_Title = "", string Slider_Link = "", string Slider_IsVisible = "", HttpPostedFileBase Slider_Image = null)
        {
            try
            {
                Por_Slider Entity = new Por_Slider();
                Entity.Slider_ID = long.Parse(Slider_ID);
                Entity.Slider_Title = Slider_Title;
                Entity.Slider_Link = Slider_Link;
                // Starts with no image. An edit copies the stored path in below, so saving without
                // a new upload keeps the current picture.
                Entity.Slider_Image = "";
                Entity.Slider_IsVisible = (Slider_IsVisible == "on" ? true : false);
                Por_Slider Existing = null;
                // An edit must target a slider owned by the cookie's company and branch; otherwise
                // nothing is changed.
                if (Slider_ID != "0")
                {
                    Existing = Por_Slider.SelectPor_Slider(Entity.Slider_ID);
                    if (!IsOwnSlider(Existing))
                    { TempData["Error"] = "اطلاعات یافت نشد."; return Redirect("/Branch/Portal/Slider"); }
                    Entity.Slider_Image = Existing.Slider_Image;
                }
                if (Slider_Image != null)
                {
                    // Uploads go into a year/two-digit-month/two-digit-day folder under /Files/,
                    // which is created the first time it is needed.
                    string FilePath = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string FileDir = "/Files/" + FilePath;
                    if (!System.IO.Directory.Exists(Server.MapPath(FileDir)))
                    { System.IO.Directory.CreateDirectory(Server.MapPath(FileDir)); }
                    string FileExt = System.IO.Path.GetExtension(Slider_Image.FileName).ToLowerInvariant();
                    // Only the listed image extensions are accepted, compared in lowercase. A
                    // rejected upload returns before the file is saved, although the dated folder
                    // may already have been created.
                    if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }, FileExt) < 0)
                    { TempData["Error"] = "فرمت فایل مجاز نیست."; return Redirect("/Branch/Portal/Slider"); }
                    // The file name is built from the current time. An upload of "a.png" at
                    // 14:05:09.042 is saved as "Slider140509042.png".
                    string FileName = "Slider" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00")
                        + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Slider_Image.FileName);
                    Slider_Image.SaveAs(Server.MapPath(FileDir + "/" + FileName));
                    // The stored path is relative to /Files/, which is the form ResolveFilePath
                    // expects.
                    Entity.Slider_Image = FilePath + "/" + FileName;
                    // The old picture is deleted only after the new file has been saved, and only
                    // if its path resolves inside /Files/.
                    string OldPicturePath = Existing != null ? ResolveFilePath(Existing.Slider_Image) : null;
                    if (OldPicturePath != null && System.IO.File.Exists(OldPicturePath))
                    { System.IO.File.Delete(OldPicturePath); }
                }
                if (Slider_ID != "0")
                { Por_Slider.UpdatePor_Slider(slider: Entity); }
                else
                {
                    // Company and branch refs are read and set only when inserting; the update
                    // call above sends the entity without them.
                    long CompanyID = 0;
                    long BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        { CompanyID = long.Parse(cookie["CompanyID"]); }
                        if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        { BranchID = long.Parse(cookie["BranchID"]); }
                    }
                    Entity.Slider_Company_Ref = CompanyID;
                    Entity.Slider_Branch_Ref = BranchID;
                    Por_Slider.InsertPor_Slider(ref Entity);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/Slider");
        }

        private string ResolveFilePath(string RelativePath)
        {
            // Normalizes the base folder and ensures it ends with a separator. Without that
            // separator, a sibling folder whose name begins with "Files" would also pass the
            // prefix test.
            string BaseDir = System.IO.Path.GetFullPath(Server.MapPath("/Files/"));
            if (!BaseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            { BaseDir += System.IO.Path.DirectorySeparatorChar; }
            string FullPath = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + RelativePath));
            // The check is case-insensitive. For example, a stored path of "../x.config" resolves
            // above the base folder and returns null, so callers skip the file.
            return FullPath.StartsWith(BaseDir, StringComparison.OrdinalIgnoreCase) ? FullPath : null;
        }

        private bool IsOwnSlider(Por_Slider Entity)
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                { CompanyID = long.Parse(cookie["CompanyID"]); }
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                { BranchID = long.Parse(cookie["BranchID"]); }
            }
            // A missing cookie leaves both ids at 0, so the check then succeeds only for a slider
            // stored with both refs equal to 0.
            return Entity != null && Entity.Slider_Company_Ref == CompanyID && Entity.Slider_Branch_Ref == BranchID;
        }
        
    }
}
