/*
 * Serves the branch portal's album pages, with listing, deleting and saving of albums and of their
 * images, all limited to users in the Branch role. The branch and company come from the encrypted
 * "Solmedex" cookie, read through CookieSecurityProvider. Those IDs scope the paged listing and
 * stamp new albums, and they are compared with stored albums before an update or a delete.
 * Uploaded images are stored under /Files in year/month/day folders, and the database keeps the
 * path relative to /Files. Every action that redirects sends the user to returnUrl only when it is
 * a local URL, and otherwise to "/".
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchPortalAlbumController : Controller
    {
        /// <summary>
        /// Rows per page, used both to count pages and to fetch one page of albums.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Suffix that keeps file names from one Register request apart when several uploads share
        /// the same millisecond. It is an instance field, so it starts at zero for each controller
        /// instance.
        /// </summary>
        int counter = 0;

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchPortal/Album/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1)
        {
            // Records starts empty and the page values start at 0, so if anything below throws,
            // the view still gets an empty list and zero paging.
            List<Por_Album> Records = new List<Por_Album>();

            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long CompanyID = 0;
                long BranchID = 0;

                // When there is no cookie or a value is empty, the ID stays 0 and the count and
                // select run with 0. A value that is not numeric makes Int64.Parse throw, which
                // lands in the catch.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(decryptedCookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(decryptedCookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(decryptedCookie["BranchID"]);
                    }
                }

                int pageindex = PageIndex;

                int pagecount = GlobalFunctions.GetPageCount(Por_Album.SelectAllPor_AlbumCount(CompanyID,BranchID), pageSize);

                // Clamps the requested page into range. For example, PageIndex 7 with a pagecount
                // of 3 gives 3. When there are no pages, pagecount 0 first sets the index to 0,
                // and the next check raises it to 1.
                if (pageindex > pagecount)
                    pageindex = pagecount;

                if (pageindex <= 0)
                    pageindex = 1;

                Records = Por_Album.SelectAllPor_Album(pageindex, pageSize, CompanyID,BranchID);

                ViewBag.PageCount = pagecount;
                ViewBag.PageIndex = pageindex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/Album/Data.cshtml", Records);
        }

        [Authorize(Roles = "Branch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Loads the stored album and compares its branch with the cookie's branch, using 0
                // when the cookie is missing. On a mismatch it throws, so the delete never runs
                // and the message goes to TempData["Error"].
                if (Por_Album.SelectPor_Album(ID).Album_Branch_Ref != GetCookieBranchID()) throw new Exception("دسترسی مجاز نیست.");
                Por_Album.DeletePor_Album(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        [Authorize(Roles="Branch")]
        public RedirectResult Register(string Album_ID="0", string Album_Name = "", string Album_Active="", string ImageList="[]",string ImageDelete="", string returnUrl = "")
        {
            string path;
            string name;

            try
            {
                Por_Album Item = new Por_Album();
                // Album_ID "0" selects insert and any other value selects update. A value that is
                // not numeric throws here, before anything is saved.
                Item.Album_ID = long.Parse(Album_ID);
                Item.Album_Name = Album_Name;
                Item.Album_Active = (Album_Active == "on");

                if (Album_ID != "0")
                {
                    // Before an update, the stored album's branch must match the cookie's branch,
                    // the same check that Delete makes.
                    if (Por_Album.SelectPor_Album(Item.Album_ID).Album_Branch_Ref != GetCookieBranchID()) throw new Exception("دسترسی مجاز نیست.");
                    Por_Album.UpdatePor_Album(Item);
                }
                else
                {
                    long CompanyID = 0;
                    long BranchID = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                        if (!string.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                        {
                            CompanyID = Int64.Parse(decryptedCookie["CompanyID"]);
                        }

                        if (!string.IsNullOrEmpty(decryptedCookie["BranchID"]))
                        {
                            BranchID = Int64.Parse(decryptedCookie["BranchID"]);
                        }
                    }

                    Item.Album_Company_Ref = CompanyID;
                    Item.Album_Branch_Ref = BranchID;
                    
                    // Item is passed by ref and its Album_ID is read below to link each image, so
                    // the inserts must run after this call.
                    Por_Album.InsertPor_Album(ref Item);
                }

                // ImageList is a JSON array of Por_AlbumImage objects. Each entry's
                // AlbumImage_Path holds the key of a posted file in Request.Files, and it is
                // replaced by the stored relative path before the insert.
                MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ImageList));
                var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<Por_AlbumImage>));
                var items = serializer.ReadObject(stream) as List<Por_AlbumImage>;

                foreach (var dt in items)
                {
                    Por_AlbumImage Img = dt;
                    Img.AlbumImage_Album_Ref = Item.Album_ID;

                    HttpPostedFileBase Cover = Request.Files[Img.AlbumImage_Path];
                    // Entries without a matching non-empty upload, or whose file name
                    // ClassAttachment rejects, are skipped with no row inserted.
                    if (Cover != null && Cover.ContentLength > 0 && !ClassAttachment.IsServerExecutable(Cover.FileName))
                    {
                        path = DateTime.Now.Year.ToString() + "/" +
                                DateTime.Now.Month.ToString("00") + "/" +
                                DateTime.Now.Day.ToString("00");

                        string pathR = "/Files/" + path;

                        if (!Directory.Exists(Server.MapPath(pathR)))
                        {
                            Directory.CreateDirectory(Server.MapPath(pathR));
                        }

                        counter = counter + 1;

                        // The name is built as HHmmssfff, then the three-digit counter, then the
                        // upload's extension. For example, a second image at 14:05:09.042 named
                        // a.jpg becomes "140509042002.jpg".
                        name = DateTime.Now.Hour.ToString("00") +
                               DateTime.Now.Minute.ToString("00") +
                               DateTime.Now.Second.ToString("00") +
                               DateTime.Now.Millisecond.ToString("000") +
                               counter.ToString("000") +
                               Path.GetExtension(Cover.FileName);

                        Cover.SaveAs(Server.MapPath(pathR + "/" + name));
                        // The thumbnail goes into the same folder, with "Thumb" put before the
                        // same file name.
                        GlobalFunctions.MakeThumb(Server.MapPath(pathR + "/" + name), Server.MapPath(pathR + "/Thumb" + name), 250);
                        Img.AlbumImage_Path = path + "/" + name;

                        Por_AlbumImage.InsertPor_AlbumImage(ref Img);
                    }
                }

                stream.Close();

                // ImageDelete is a comma-separated list of image IDs. A part that is not numeric
                // throws, so the IDs after it are skipped, while the deletions already made stay
                // done.
                if (!string.IsNullOrEmpty(ImageDelete))
                {
                    var IDs = ImageDelete.Split(',');

                    foreach (var dt in IDs)
                    {
                        var image = Por_AlbumImage.SelectPor_AlbumImage(Int64.Parse(dt));
                        string imageFile = Server.MapPath("/Files/" + image.AlbumImage_Path);

                        // The file is removed only when its resolved path lies inside /Files. The
                        // database row is deleted either way.
                        if (IsUnderFiles(imageFile) && System.IO.File.Exists(imageFile))
                        {
                            System.IO.File.Delete(imageFile);
                        }

                        Por_AlbumImage.DeletePor_AlbumImage(Int64.Parse(dt));
                    }
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        [Authorize(Roles = "Branch")]
        public JsonResult Image(long ID = 0)
        {
            var List = Por_AlbumImage.SelectAllPor_AlbumImage(ID);
            // AllowGet lets the image list for album ID be fetched with a plain GET.
            return Json(List, JsonRequestBehavior.AllowGet);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult ImageRegister(
            string AlbumImage_ID = "0",
            string AlbumImage_Title = "",
            string OldPicture = "",
            HttpPostedFileBase AlbumImage_Path = null,
            string returnUrl = "")
        {
            try
            {
                // Only an existing image is edited, and AlbumImage_ID must name a stored row.
                // OldPicture is not read, and the previous file comes from the stored row instead.
                Por_AlbumImage item = Por_AlbumImage.SelectPor_AlbumImage(Int64.Parse(AlbumImage_ID));
                item.AlbumImage_Title = AlbumImage_Title;
                string storedPicture = item.AlbumImage_Path;

                if (AlbumImage_Path != null && !ClassAttachment.IsServerExecutable(AlbumImage_Path.FileName))
                {
                    var path = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string pathR = "/Files/" + path;

                    if (!Directory.Exists(Server.MapPath(pathR)))
                    {
                        Directory.CreateDirectory(Server.MapPath(pathR));
                    }

                    // Unlike Register, the name here has an "Album" prefix and no counter, and no
                    // thumbnail is made.
                    string name = "Album" + DateTime.Now.Hour.ToString("00") +
                        DateTime.Now.Minute.ToString("00") +
                        DateTime.Now.Second.ToString("00") +
                        DateTime.Now.Millisecond.ToString("000") +
                        Path.GetExtension(AlbumImage_Path.FileName);

                    AlbumImage_Path.SaveAs(Server.MapPath(pathR + "/" + name));
                    item.AlbumImage_Path = path + "/" + name;

                    // The previous file is deleted only after the new one is saved, and only when
                    // it resolves inside /Files.
                    string oldFile = Server.MapPath("/Files/" + storedPicture);

                    if (IsUnderFiles(oldFile) && System.IO.File.Exists(oldFile))
                    {
                        System.IO.File.Delete(oldFile);
                    }
                    
                }

                // The title is saved even when no new file was posted. Exceptions are caught
                // without setting TempData, so a failure redirects with no message.
                Por_AlbumImage.UpdatePor_AlbumImage(item);
            }
            catch (Exception ex)
            {
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        private long GetCookieBranchID()
        {
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    return long.Parse(cookie["BranchID"]);
            }
            // 0 means there is no cookie or no BranchID value in it.
            return 0;
        }

        private bool IsUnderFiles(string physicalPath)
        {
            // A separator is added so that only true children of /Files match. Without it, a path
            // in a sibling folder such as "FilesOld" would pass the prefix test. GetFullPath also
            // resolves ".." first, so "/Files/../web.config" falls outside root and gives false.
            string root = Path.GetFullPath(Server.MapPath("/Files/"));
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(physicalPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
