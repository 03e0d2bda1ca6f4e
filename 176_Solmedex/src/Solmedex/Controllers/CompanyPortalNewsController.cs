/*
 * Serves the company portal's news section: listing news types and the company's paged news,
 * deleting and reordering items, creating or updating a news item with its main picture and album
 * images, and editing a single album image. Uploads are saved under /Files/ in a year/month/day
 * folder with time-based names, and the database keeps the path relative to /Files/. MapFilesPath
 * turns a stored path back into a physical path only when it resolves inside /Files/; callers skip
 * file deletion when it returns null. GetCompanyID reads the company from the decrypted "Solmedex"
 * cookie, and Delete and Register compare it with a news item's company reference before changing
 * anything. Failures are reported through TempData, and write actions redirect to a local
 * returnUrl or to the news list.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyPortalNewsController : Controller
    {
        /// <summary>
        /// Rows per page for Data.
        /// </summary>
        private int pageSize = 10;
        /// <summary>
        /// Incremented before each album image is saved, so images saved in the same millisecond
        /// during one Register call get suffixes 001, 002 and so on.
        /// </summary>
        private int counter;

        /// <summary>
        /// Both the base folder and the combined path go through GetFullPath, which resolves ".."
        /// segments. The result is returned only if it starts with the base, compared
        /// case-insensitively. For example, "../web.config" resolves outside /Files/ and yields
        /// null.
        /// </summary>
        private string MapFilesPath(string relativePath)
        {
            string basePath = System.IO.Path.GetFullPath(Server.MapPath("/Files/"));
            // The trailing separator stops a sibling folder whose name merely starts with "Files"
            // from passing the prefix test.
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                basePath += System.IO.Path.DirectorySeparatorChar;
            }
            string fullPath = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// Returns 0 when the cookie or its CompanyID value is missing; a non-numeric value throws
        /// from Convert.ToInt64.
        /// </summary>
        private long GetCompanyID()
        {
            long para = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    para = Convert.ToInt64(myCookie["CompanyID"]);
                }
            }
            return para;
        }

        private static bool IsImageFile(string fileName)
        {
            // The "?? """ guards a null file name. A name without an extension gives "" and is
            // rejected, and the comparison is case-insensitive because of ToLowerInvariant.
            string ext = (System.IO.Path.GetExtension(fileName) ?? "").ToLowerInvariant();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".gif" || ext == ".bmp" || ext == ".webp";
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            List<Por_NewsType> lst = new List<Por_NewsType>();
            ViewBag.PageIndex = PageIndex;
            try
            {
                // The view receives all news types; the news items themselves come from Data.
                lst = Por_NewsType.SelectAllPor_NewsType();
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyPortal/News/Index.cshtml", lst);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Data(int PageIndex = 1)
        {
            List<Por_News> lst = new List<Por_News>();
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long para = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        para = Convert.ToInt64(myCookie["CompanyID"]);
                    }
                }

                // Only the company filter is set; the other three filters are passed as null.
                int RecordCount = Por_News.SelectAllPor_NewsCount(para, null, null, null);
                int PageCount = GlobalFunctions.GetPageCount(RecordCount, pageSize);
                // Same clamping as the FAQ list: PageIndex ends up within 1..PageCount, and at 1
                // when there are no pages.
                if (PageIndex > PageCount)
                {
                    PageIndex = PageCount;
                }

                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }

                lst = Por_News.SelectAllPor_News(PageIndex, pageSize, para, null, null, null);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyPortal/News/Data.cshtml", lst);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Por_News model = Por_News.SelectPor_News(ID, null);
                // A missing item or one owned by another company throws, so nothing is deleted and
                // the message is shown.
                if (model == null || model.News_Company_Ref != GetCompanyID())
                {
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                }
                // The picture file is removed before the row, so if File.Delete throws, the
                // database row is kept.
                string picturePath = MapFilesPath(model.News_Picture);
                if (picturePath != null && System.IO.File.Exists(picturePath))
                {
                    System.IO.File.Delete(picturePath);
                }

                Por_News.DeletePor_News(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/News");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult IncreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The reordering happens entirely in the data layer; a failure only sets the error
                // message.
                Por_News.IncreasePor_NewsOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/News");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult DecreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                Por_News.DecreasePor_NewsOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/News");
        }

        [ValidateInput(false)]
        [Authorize(Roles = "Company")]
        public RedirectResult Register(
            string News_ID = "0", string News_Title = "", string News_OverTitle = "", string News_Body = "",
            string News_Date = "", string News_Confirmed = "", string News_Description = "", string News_NewsType_Ref = "0",
            string News_MetaDescription = "", string News_MetaKeyword = "",
            string ImageList = "[]", string ImageDelete = "", string returnUrl = "",
            HttpPostedFileBase News_Image = null)
        {
            try
            {
                Por_News model = new Por_News();
                model.News_ID = Convert.ToInt64(News_ID);
                // oldModel is loaded only for updates. It supplies both the ownership check and
                // the current picture path.
                Por_News oldModel = model.News_ID != 0 ? Por_News.SelectPor_News(model.News_ID, null) : null;
                if (model.News_ID != 0 && (oldModel == null || oldModel.News_Company_Ref != GetCompanyID()))
                {
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                }
                model.News_Title = News_Title;
                model.News_OverTitle = News_OverTitle;
                model.News_Body = News_Body;
                model.News_Description = News_Description;
                model.News_MetaDescription = News_MetaDescription;
                model.News_MetaKeyword = News_MetaKeyword;
                // The existing picture is kept unless a new upload replaces it below; new items
                // start with an empty path.
                model.News_Picture = oldModel != null ? oldModel.News_Picture : "";
                model.News_NewsType_Ref = Convert.ToInt64(News_NewsType_Ref);
                model.News_Date = GlobalFunctions.ConvertPersianDate(News_Date);
                model.News_Confirmed = (News_Confirmed == "on" ? true : false);
                if (News_Image != null)
                {
                    // Relative folder of the form year/month/day, created under /Files/ if it does
                    // not exist yet.
                    string Folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string FolderPath = "/Files/" + Folder;
                    if (!System.IO.Directory.Exists(Server.MapPath(FolderPath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(FolderPath));
                    }
                    if (!IsImageFile(News_Image.FileName))
                    {
                        throw new Exception("فرمت فایل مجاز نیست.");
                    }
                    // The name is "News", then the time as HHmmssfff, then the original extension.
                    // For example, a .png uploaded at 14:05:09.042 becomes News140509042.png.
                    string fileName = "News" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(News_Image.FileName);
                    News_Image.SaveAs(Server.MapPath(FolderPath + "/" + fileName));
                    model.News_Picture = Folder + "/" + fileName;
                    // The old picture is removed only after the new one is saved, and only when
                    // its stored path maps inside /Files/.
                    string oldPicturePath = oldModel != null ? MapFilesPath(oldModel.News_Picture) : null;
                    if (oldPicturePath != null && System.IO.File.Exists(oldPicturePath))
                    {
                        System.IO.File.Delete(oldPicturePath);
                    }
                }
                // The raw string is tested here; for a non-zero id the ownership check has already
                // passed above.
                if (News_ID != "0")
                {
                    Por_News.UpdatePor_News(model);
                }
                else
                {
                    long para = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        {
                            para = Convert.ToInt64(myCookie["CompanyID"]);
                        }
                    }

                    model.News_Company_Ref = para;
                    model.News_Branch_Ref = null;
                    // model.News_ID is read after this call as the parent id of the album images
                    // below.
                    Por_News.InsertPor_News(ref model);
                }

                // ImageList must be a JSON array of Por_NewsImage. In each entry, NewsImage_Path
                // names an upload field in Request.Files rather than a stored path. Malformed JSON
                // throws here, after the news row has already been saved.
                MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ImageList));
                System.Runtime.Serialization.Json.DataContractJsonSerializer deserializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<Por_NewsImage>));
                List<Por_NewsImage> lstImage = deserializer.ReadObject(stream) as List<Por_NewsImage>;
                foreach (Por_NewsImage Item in lstImage)
                {
                    Por_NewsImage NewsImage = Item;
                    NewsImage.NewsImage_News_Ref = model.News_ID;

                    HttpPostedFileBase Picture = Request.Files[NewsImage.NewsImage_Path];
                    // Entries whose field has no upload, or an empty one, are skipped and not
                    // inserted.
                    if (Picture != null && Picture.ContentLength != 0)
                    {
                        string Folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        string FolderPath = "/Files/" + Folder;
                        if (!System.IO.Directory.Exists(Server.MapPath(FolderPath)))
                        {
                            System.IO.Directory.CreateDirectory(Server.MapPath(FolderPath));
                        }
                        if (!IsImageFile(Picture.FileName))
                        {
                            throw new Exception("فرمت فایل مجاز نیست.");
                        }
                        counter++;
                        // The name is HHmmssfff, then the counter as three digits, then the
                        // extension. For example, the second image at 14:05:09.042 becomes
                        // 140509042002.jpg.
                        string fileName = DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + counter.ToString("000") + System.IO.Path.GetExtension(Picture.FileName);
                        Picture.SaveAs(Server.MapPath(FolderPath + "/" + fileName));
                        // The field name is replaced by the stored relative path before the row is
                        // inserted.
                        NewsImage.NewsImage_Path = Folder + "/" + fileName;

                        Por_NewsImage.InsertPor_NewsImage(ref NewsImage);
                    }
                }
                stream.Close();

                // ImageDelete is a comma-separated list of image ids. Each image's parent news
                // item must belong to the current company. The first id that fails throws and
                // stops the loop, but deletions already made remain.
                if (!string.IsNullOrEmpty(ImageDelete))
                {
                    long companyID = GetCompanyID();
                    foreach (string ID in ImageDelete.Split(','))
                    {
                        Por_NewsImage tblNewsImage = Por_NewsImage.SelectPor_NewsImage(Convert.ToInt64(ID));
                        Por_News imageNews = Por_News.SelectPor_News(Convert.ToInt64(tblNewsImage.NewsImage_News_Ref), null);
                        if (imageNews == null || imageNews.News_Company_Ref != companyID)
                        {
                            throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                        }
                        // As in Delete, the file is removed before the row, and only when its path
                        // maps inside /Files/.
                        string imagePath = MapFilesPath(tblNewsImage.NewsImage_Path);
                        if (imagePath != null && System.IO.File.Exists(imagePath))
                        {
                            System.IO.File.Delete(imagePath);
                        }
                        Por_NewsImage.DeletePor_NewsImage(Convert.ToInt64(ID));
                    }
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/News");
        }

        [Authorize(Roles = "Company")]
        public JsonResult Image(long ID = 0)
        {
            // Returns the album for the given news id as JSON, allowing GET requests.
            List<Por_NewsImage> lst = Por_NewsImage.SelectAllPor_NewsImage(ID);
            return Json(lst, JsonRequestBehavior.AllowGet);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult ImageRegister(
            string NewsImage_ID = "0", string NewsImage_Title = "", string OldPicture = "",
            HttpPostedFileBase NewsImage_Path = null, string returnUrl = "")
        {
            try
            {
                // The image is loaded by id, and the posted OldPicture is replaced by the stored
                // path before it is used.
                Por_NewsImage model = Por_NewsImage.SelectPor_NewsImage(Convert.ToInt64(NewsImage_ID));
                model.NewsImage_Title = NewsImage_Title;
                OldPicture = model.NewsImage_Path;
                if (NewsImage_Path != null)
                {
                    string Folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string FolderPath = "/Files/" + Folder;
                    if (!System.IO.Directory.Exists(Server.MapPath(FolderPath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(FolderPath));
                    }
                    if (!IsImageFile(NewsImage_Path.FileName))
                    {
                        throw new Exception("فرمت فایل مجاز نیست.");
                    }
                    // Album images use the prefix "Album" with the same HHmmssfff-plus-extension
                    // naming as news pictures.
                    string fileName = "Album" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(NewsImage_Path.FileName);
                    NewsImage_Path.SaveAs(Server.MapPath(FolderPath + "/" + fileName));
                    model.NewsImage_Path = Folder + "/" + fileName;
                    string oldPicturePath = MapFilesPath(OldPicture);
                    if (oldPicturePath != null && System.IO.File.Exists(oldPicturePath))
                    {
                        System.IO.File.Delete(oldPicturePath);
                    }
                }
                // The title change is saved even when no new file was uploaded.
                Por_NewsImage.UpdatePor_NewsImage(model);
            }
            catch (Exception)
            {
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/News");
        }
    }
}
