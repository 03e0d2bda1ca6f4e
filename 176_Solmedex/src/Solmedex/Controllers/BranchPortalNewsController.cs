/*
 * Lets users in the Branch role manage news items: it lists news types, pages news for the company
 * and branch taken from the encrypted site cookie, and creates, edits, reorders and deletes news
 * and their album images. Uploaded files go under /Files/ in year/month/day folders, and records
 * store the path relative to /Files/. Before any file is deleted, MapFilesPath turns the stored
 * path back into a disk path and rejects anything outside that root. IsOwnNews compares a record's
 * company and branch refs with the cookie before a delete, an edit or an image removal. Actions
 * copy exception messages into TempData and redirect to a local returnUrl or the news list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Runtime.Serialization.Json;

namespace Solmedex.Controllers
{
    public class BranchPortalNewsController : Controller
    {
        /// <summary>
        /// Used both to turn the total count into a page count and to size each fetched page, so
        /// the two always agree.
        /// </summary>
        private int pageSize = 10;
        /// <summary>
        /// Instance field, so it starts at 0 for each controller instance and only separates album
        /// file names created within one Register call.
        /// </summary>
        private int counter;

        /// <summary>
        /// GetFullPath collapses ".." segments before the prefix test, and the separator appended
        /// to root keeps a sibling folder such as "/Files2" from passing. For example,
        /// "yyyy/MM/dd/a.jpg" resolves inside the root and is returned, while "../web.config"
        /// resolves outside it and yields null. Callers treat null as "delete nothing".
        /// </summary>
        private string MapFilesPath(string relativePath)
        {
            string root = Path.GetFullPath(Server.MapPath("/Files/"));
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
        }
        private static bool IsImageFile(string fileName)
        {
            // Only the extension is checked, and it is lower-cased first, so "photo.JPG" passes. A
            // name with no extension gives "" and is rejected.
            string ext = (Path.GetExtension(fileName) ?? "").ToLowerInvariant();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".gif" || ext == ".bmp" || ext == ".webp";
        }
        // GET: BranchPortalNews
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Starts as an empty list so the view still renders if the query throws.
            List<Por_NewsType> model = new List<Por_NewsType>();
            ViewBag.PageIndex = PageIndex;
            try
            {
                model = Por_NewsType.SelectAllPor_NewsType();
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return View("~/Views/BranchPortal/News/Index.cshtml", model);
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1)
        {
            List<Por_News> model = new List<Por_News>();
            // Zero defaults remain when the query fails, so the view receives no pager state.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // A missing cookie or empty keys leave both IDs at 0, and the count and fetch then
                // run for company 0 and branch 0.
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {

                    var cookieM = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookieM["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookieM["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookieM["BranchID"]))
                    {
                        BranchID = long.Parse(cookieM["BranchID"]);
                    }
                }

                int pageIndex = PageIndex;
                int PageCount = GlobalFunctions.GetPageCount(Por_News.SelectAllPor_NewsCount(CompanyID, BranchID), pageSize);
                // The upper clamp runs first, so an empty result still ends on page 1. For
                // example, with PageCount 3, a request for page 7 becomes 3. With PageCount 0,
                // pageIndex drops to 0 and the next check raises it to 1.
                if (pageIndex > PageCount)
                {
                    pageIndex = PageCount;
                }
                if (pageIndex <= 0)
                {
                    pageIndex = 1;
                }
                model = Por_News.SelectAllPor_News(pageIndex, pageSize, CompanyID, BranchID);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return View("~/Views/BranchPortal/News/Data.cshtml", model);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Por_News News = Por_News.SelectPor_News(ID);
                // IsOwnNews returns false for a null record, so an unknown ID ends in an error
                // message rather than a delete.
                if (!IsOwnNews(News))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // The picture file is removed before the row. If the file delete throws, the row
                // stays. An empty News_Picture maps to a directory or to null, and File.Exists is
                // false for both, so nothing is removed.
                string picturePath = MapFilesPath(News.News_Picture);
                if (picturePath != null && System.IO.File.Exists(picturePath))
                {
                    System.IO.File.Delete(picturePath);
                }
                Por_News.DeletePor_News(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            // Url.IsLocalUrl is false for empty or off-site URLs, so those fall back to the news
            // list.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/News");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult IncreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Delegates the reordering to Por_News. A failure only sets the error message
                // before the redirect.
                Por_News.IncreasePor_NewsOrder(ID);
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/News");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult DecreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                Por_News.DecreasePor_NewsOrder(ID);
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/News");
        }
        [Authorize(Roles = "Branch")]
        [ValidateInput(false)]
        public RedirectResult Register(string News_ID = "0", string News_Title = "", string News_OverTitle = "", string News_Body = "", string News_Date = "", string News_Confirmed = "",
                                            string News_Description = "", string News_NewsType_Ref = "0", string News_MetaDescription = "", string News_MetaKeyword = "", string ImageList = "[]", string ImageDelete = "",
                                            string returnUrl = "", HttpPostedFileBase News_Image = null)
        {
            try
            {
                Por_News News = new Por_News();
                // A non-numeric News_ID throws FormatException here, which the catch reports as an
                // error.
                News.News_ID = long.Parse(News_ID);
                // An existing record is loaded only for edits, and only edits require ownership. A
                // new record takes its refs from the cookie further down.
                Por_News Stored = News_ID != "0" ? Por_News.SelectPor_News(News.News_ID) : null;
                if (News_ID != "0" && !IsOwnNews(Stored))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                News.News_Title = News_Title;
                News.News_OverTitle = News_OverTitle;
                News.News_Body = News_Body;
                News.News_Description = News_Description;
                News.News_MetaDescription = News_MetaDescription;
                News.News_MetaKeyword = News_MetaKeyword;
                // Keeps the stored picture unless a new image is uploaded below. New records start
                // with an empty picture.
                News.News_Picture = Stored != null ? Stored.News_Picture : "";
                News.News_NewsType_Ref = long.Parse(News_NewsType_Ref);
                News.News_Date = GlobalFunctions.ConvertPersianDate(News_Date);
                // A checked checkbox posts "on". An unchecked one posts nothing, so the "" default
                // makes this false.
                News.News_Confirmed = (News_Confirmed == "on");
                if (News_Image != null)
                {
                    // Gives a zero-padded yyyy/MM/dd path with forward slashes, the form that is
                    // stored relative to /Files/.
                    string folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string serverpath = "/Files/" + folder;
                    if (!Directory.Exists(Server.MapPath(serverpath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(serverpath));
                    }
                    // The check throws before SaveAs, so a rejected upload writes no file and
                    // saves no record.
                    if (!IsImageFile(News_Image.FileName))
                    {
                        throw new Exception("فرمت فایل مجاز نیست.");
                    }
                    // Only the extension of the client's file name is kept, giving names like
                    // "News" + HHmmssfff + ".png".
                    string filename = "News" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(News_Image.FileName);
                    News_Image.SaveAs(Server.MapPath(serverpath + "/" + filename));
                    News.News_Picture = folder + "/" + filename;
                    // The old picture is removed only after the new file has been saved. A failed
                    // SaveAs therefore leaves the old file in place.
                    string oldPath = Stored != null ? MapFilesPath(Stored.News_Picture) : null;
                    if (oldPath != null && System.IO.File.Exists(oldPath))
                    {
                        System.IO.File.Delete(oldPath);
                    }
                }
                // Update or insert is chosen by comparing the raw string with "0", not the parsed
                // number.
                if (News_ID != "0")
                {
                    Por_News.UpdatePor_News(News);
                }
                else
                {
                    long CompanyID = 0, BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {

                        var cookieM = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookieM["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookieM["CompanyID"]);
                        }
                        if (!string.IsNullOrEmpty(cookieM["BranchID"]))
                        {
                            BranchID = long.Parse(cookieM["BranchID"]);
                        }
                    }
                    News.News_Company_Ref = CompanyID;
                    News.News_Branch_Ref = BranchID;
                    // Passed by ref, and the image loop below reads News.News_ID from this object
                    // when linking the album images.
                    Por_News.InsertPor_News(ref News);
                }

                // ImageList is a JSON array of Por_NewsImage. In each item, NewsImage_Path holds
                // the name of a posted file field until it is replaced with the saved path.
                // ASCIIEncoding.UTF8 is the static UTF-8 encoding, so the bytes are UTF-8. The
                // news record is already saved at this point, so a failure from here on keeps it
                // but skips the remaining images and deletions.
                MemoryStream ms = new MemoryStream(System.Text.ASCIIEncoding.UTF8.GetBytes(ImageList));
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<Por_NewsImage>));
                List<Por_NewsImage> list = serializer.ReadObject(ms) as List<Por_NewsImage>;
                foreach (var item in list)
                {
                    Por_NewsImage pic = item;
                    pic.NewsImage_News_Ref = News.News_ID;
                    HttpPostedFileBase file = Request.Files[pic.NewsImage_Path];
                    // An item whose field has no file, or an empty one, is skipped and never
                    // inserted.
                    if (file != null && file.ContentLength != 0)
                    {
                        string folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        string serverpath = "/Files/" + folder;
                        if (!Directory.Exists(Server.MapPath(serverpath)))
                        {
                            Directory.CreateDirectory(Server.MapPath(serverpath));
                        }
                        if (!IsImageFile(file.FileName))
                        {
                            throw new Exception("فرمت فایل مجاز نیست.");
                        }
                        // Adds a three-digit sequence after the milliseconds, so two images saved
                        // in the same millisecond get suffixes 001 and 002.
                        counter++;
                        string filename = DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + counter.ToString("000") + Path.GetExtension(file.FileName);
                        file.SaveAs(Server.MapPath(serverpath + "/" + filename));
                        pic.NewsImage_Path = folder + "/" + filename;
                        Por_NewsImage.InsertPor_NewsImage(ref pic);
                    }
                }
                ms.Close();
                // ImageDelete is a comma-separated list of image IDs, for example "5,9". An empty
                // entry, such as one left by a trailing comma, fails long.Parse and stops the
                // loop.
                if (!string.IsNullOrEmpty(ImageDelete))
                {
                    foreach (var item in ImageDelete.Split(','))
                    {
                        Por_NewsImage pic = Por_NewsImage.SelectPor_NewsImage(long.Parse(item));
                        // Ownership is checked through the image's parent news before the file or
                        // the row is touched.
                        if (!IsOwnNews(Por_News.SelectPor_News(pic.NewsImage_News_Ref)))
                            throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                        string picPath = MapFilesPath(pic.NewsImage_Path);
                        if (picPath != null && System.IO.File.Exists(picPath))
                        {
                            System.IO.File.Delete(picPath);
                        }
                        Por_NewsImage.DeletePor_NewsImage(long.Parse(item));
                    }
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/News");
        }
        [Authorize(Roles = "Branch")]
        public JsonResult Image(long ID = 0)
        {
            // Returns every image of the given news ID. AllowGet is needed because MVC refuses
            // JSON responses to GET requests by default.
            List<Por_NewsImage> model = Por_NewsImage.SelectAllPor_NewsImage(ID);
            return Json(model, JsonRequestBehavior.AllowGet);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult ImageRegister(string NewsImage_ID = "0", string NewsImage_Title = "", string OldPicture = "", HttpPostedFileBase NewsImage_Path = null, string returnUrl = "")
        {
            try
            {
                // Always loads an existing image, so this action only edits and never inserts.
                Por_NewsImage pic = Por_NewsImage.SelectPor_NewsImage(long.Parse(NewsImage_ID));
                pic.NewsImage_Title = NewsImage_Title;
                // The posted OldPicture value is replaced by the stored path, so only the database
                // decides which file is removed.
                OldPicture = pic.NewsImage_Path;
                if (NewsImage_Path != null)
                {
                    string folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string serverpath = "/Files/" + folder;
                    if (!Directory.Exists(Server.MapPath(serverpath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(serverpath));
                    }
                    if (!IsImageFile(NewsImage_Path.FileName))
                    {
                        throw new Exception("فرمت فایل مجاز نیست.");
                    }
                    string filename = "Album" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(NewsImage_Path.FileName);
                    NewsImage_Path.SaveAs(Server.MapPath(serverpath + "/" + filename));
                    pic.NewsImage_Path = folder + "/" + filename;
                    string oldPath = MapFilesPath(OldPicture);
                    if (oldPath != null && System.IO.File.Exists(oldPath))
                    {
                        System.IO.File.Delete(oldPath);
                    }
                }

                Por_NewsImage.UpdatePor_NewsImage(pic);
            }
            catch (Exception) { }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/News");
        }

        private bool IsOwnNews(Por_News News)
        {
            // The cookie is re-read on every call, and both IDs must match. Without a cookie, both
            // stay 0, so only records whose refs are both 0 match.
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
            return News != null && News.News_Company_Ref == CompanyID && News.News_Branch_Ref == BranchID;
        }
    }
}
