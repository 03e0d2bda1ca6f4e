/*
 * Serves a company user's photo albums: Index returns the page, Data fills it with one page of
 * that company's albums, and Delete, Register, Image and ImageRegister change albums and their
 * images. Most actions report their outcome through TempData and redirect back. The company comes
 * from the CompanyID value in the decrypted Solmedex cookie, and is 0 when the cookie or value is
 * absent. Uploads are written under /Files/year/month/day with a time-based name. Rows store only
 * the path relative to /Files, and deletions map that path back onto the disk.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    public class CompanyPortalAlbumController : Controller
    {
        /// <summary>
        /// Added into upload file names during one Register call, so that several files saved in
        /// the same millisecond still get distinct names; it starts at 0 on each new controller
        /// instance.
        /// </summary>
        int counter;
        /// <summary>
        /// Albums per page, used by Data for both the page count and the page query.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// Guards every file deletion: true only when the normalised full path lies inside the
        /// site's Files folder. GetFullPath resolves any .. segments in a stored path before the
        /// check. The forced trailing separator stops a sibling folder whose name merely begins
        /// with Files from matching by prefix.
        /// </summary>
        private bool IsInFilesFolder(string fullPath)
        {
            string baseFolder = Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Returns the view alone; PageIndex is accepted but not used here.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyPortal/Album/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public ActionResult Data(int PageIndex = 1)
        {
            List<Por_Album> Albums = new List<Por_Album>();

            // These zeros are the paging values the view sees if anything below throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long ParentCompany = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        ParentCompany = long.Parse(myCookie["CompanyID"]);
                    }
                }

                int PageCount = GlobalFunctions.GetPageCount(Por_Album.SelectAllPor_AlbumCount(ParentCompany, null, null), pageSize);

                // Clamps to the last page, then to at least 1; with no albums PageCount can be 0,
                // and the second check turns that 0 back into 1. Example: PageIndex 7 with 3 pages
                // becomes 3.
                if (PageIndex > PageCount)
                {
                    PageIndex = PageCount;
                }

                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }

                Albums = Por_Album.SelectAllPor_Album(PageIndex, pageSize, ParentCompany, null, null);


                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception e)
            {
                // On failure the view still renders, with an empty list and the error text.
                TempData["Error"] = e.Message;
            }
            return View("~/Views/CompanyPortal/Album/Data.cshtml", Albums);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long ParentCompany = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        ParentCompany = long.Parse(myCookie["CompanyID"]);
                    }
                }

                // Ownership check: loads all of the cookie company's albums as one page of size
                // count and requires ID to be among them. A company with no albums, or an ID it
                // does not own, throws before anything is deleted.
                int count = Por_Album.SelectAllPor_AlbumCount(ParentCompany, null, null);
                if (count == 0 || !Por_Album.SelectAllPor_Album(1, count, ParentCompany, null, null).Any(x => x.Album_ID == ID))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                Por_Album.DeletePor_Album(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // Redirects to returnUrl only when it is local; anything else, including empty, goes
            // to the album list.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Album");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Album_ID = "0", string Album_Name = "", string Album_Active = "", string ImageList = "[]", string ImageDelete = "", string returnUrl = "")
        {
            try
            {
                Por_Album a = new Por_Album();
                // A non-numeric ID makes long.Parse throw, so control reaches the catch with
                // nothing saved.
                a.Album_ID = long.Parse(Album_ID);
                a.Album_Name = Album_Name;
                // Only the posted checkbox value on counts as active; a missing field means
                // inactive.
                a.Album_Active = Album_Active == "on";
                // A nonzero ID updates that album's name and active flag. Zero inserts a new album
                // owned by the cookie's company; a is passed by ref, and its Album_ID then links
                // the images below.
                if (Album_ID != "0")
                {
                    Por_Album.UpdatePor_Album(a);
                }
                else
                {
                    long ParentCompany = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                        if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        {
                            ParentCompany = long.Parse(myCookie["CompanyID"]);
                        }
                    }

                    a.Album_Company_Ref = ParentCompany;
                    a.Album_Branch_Ref = null;
                    Por_Album.InsertPor_Album(ref a);
                }




                // ImageList is a JSON array of image records. Each record's AlbumImage_Path names
                // the form file field holding its upload, and after saving it is overwritten with
                // the stored path. A record whose file is missing, empty or server-executable is
                // skipped and gets no row.
                MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ImageList));
                foreach (var ia in new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<Por_AlbumImage>)).ReadObject(ms) as List<Por_AlbumImage>)
                {
                    ia.AlbumImage_Album_Ref = a.Album_ID;
                    HttpPostedFileBase ImageFile = Request.Files[ia.AlbumImage_Path];

                    if (ImageFile != null && ImageFile.ContentLength != 0 && !ClassAttachment.IsServerExecutable(ImageFile.FileName))
                    {
                        string fileFolder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        string url = "/Files/" + fileFolder;

                        if (!Directory.Exists(Server.MapPath(url)))
                        {
                            Directory.CreateDirectory(Server.MapPath(url));
                        }

                        counter++;
                        // Example: at 14:07:09.123, with counter at 2 and a .jpg upload, the name
                        // is 140709123002.jpg.
                        string fileName = DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + counter.ToString("000") + Path.GetExtension(ImageFile.FileName);
                        ImageFile.SaveAs(Server.MapPath(url + "/" + fileName));

                        //create thumb
                        GlobalFunctions.MakeThumb(Server.MapPath(url + "/" + fileName), Server.MapPath(url + "/Thumb" + fileName), 250);

                        // Stored relative to /Files, which is how the deletion code below and
                        // ImageRegister rebuild the disk path.
                        ia.AlbumImage_Path = fileFolder + "/" + fileName;

                        Por_AlbumImage albumImage = ia;
                        Por_AlbumImage.InsertPor_AlbumImage(ref albumImage);
                    }
                }
                ms.Close();

                // ImageDelete is a comma-separated list of image IDs. For each one, the file is
                // removed if it resolves inside Files, and then the row is deleted. An unparsable
                // ID throws and stops the remaining deletions after the album and new images are
                // already saved.
                if (!string.IsNullOrEmpty(ImageDelete))
                {
                    foreach (string ii in ImageDelete.Split(','))
                    {
                        Por_AlbumImage img = Por_AlbumImage.SelectPor_AlbumImage(long.Parse(ii));
                        //delete old image from folder
                        string imgPath = Server.MapPath("/Files/" + img.AlbumImage_Path);
                        if (IsInFilesFolder(imgPath) && System.IO.File.Exists(imgPath))
                        {
                            System.IO.File.Delete(imgPath);
                        }
                        Por_AlbumImage.DeletePor_AlbumImage(long.Parse(ii));
                    }
                }


                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Album");
        }

        [Authorize(Roles = "Company")]
        public JsonResult Image(long ID = 0)
        {
            List<Por_AlbumImage> images = Por_AlbumImage.SelectAllPor_AlbumImage(ID);
            // AllowGet lets GET requests receive this JSON, which MVC refuses by default.
            return Json(images, JsonRequestBehavior.AllowGet);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult ImageRegister(string AlbumImage_ID = "0", string AlbumImage_Title = "", string OldPicture = "", HttpPostedFileBase AlbumImage_Path = null, string returnUrl = "")
        {
            try
            {
                // Loads the existing row, so only the title and, when a file is sent, the path
                // change. An unknown or unparsable ID throws, and the empty catch swallows it and
                // still redirects.
                Por_AlbumImage a = Por_AlbumImage.SelectPor_AlbumImage(long.Parse(AlbumImage_ID));
                a.AlbumImage_Title = AlbumImage_Title;
                OldPicture = a.AlbumImage_Path;   // the stored image, not the form's

                // The new file is saved and the row repointed before the old file is deleted, and
                // the old path must resolve inside Files.
                if (AlbumImage_Path != null && !ClassAttachment.IsServerExecutable(AlbumImage_Path.FileName))
                {
                    string fileFolder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string url = "/Files/" + fileFolder;

                    if (!Directory.Exists(Server.MapPath(url)))
                    {
                        Directory.CreateDirectory(Server.MapPath(url));
                    }

                    // Uses the Album prefix and a millisecond timestamp with no counter, since
                    // this call saves one file.
                    string fileName = "Album" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(AlbumImage_Path.FileName);
                    AlbumImage_Path.SaveAs(Server.MapPath(url + "/" + fileName));
                    a.AlbumImage_Path = fileFolder + "/" + fileName;

                    //delete old image from folder
                    string oldPath = Server.MapPath("/Files/" + OldPicture);
                    if (IsInFilesFolder(oldPath) && System.IO.File.Exists(oldPath))
                    {
                        System.IO.File.Delete(oldPath);
                    }
                }

                Por_AlbumImage.UpdatePor_AlbumImage(a);
            }
            catch (Exception)
            {
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Album");
        }
    }
}
