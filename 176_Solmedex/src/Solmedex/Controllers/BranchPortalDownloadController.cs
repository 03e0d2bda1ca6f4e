/*
 * A branch portal for download groups and the files attached to them, with the company and branch
 * taken from the decrypted "Solmedex" cookie. Data pages the branch's groups into a view. Register
 * saves a group, stores the uploads described by the FileList JSON and removes the files listed in
 * FileDelete. FileRegister renames and replaces a single file. Every stored file lives under
 * /Files/ at a year/month/day path. MapFilesPath keeps deletions inside that folder.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchPortalDownloadController : Controller
    {
        // GET: /BranchPortalDownload/
        private int counter;
        private int pageSize = 10;
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchPortal/Download/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1)
        {
            // These defaults mean the view still gets an empty list and a zero page count when the
            // try block throws.
            List<Por_DownloadGroup> models = new List<Por_DownloadGroup>();
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Zero stays the filter value when the cookie or either key is missing.
                long companyID = 0, branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie solmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(solmedexCookie["CompanyID"]))
                    {
                        companyID = Convert.ToInt64(solmedexCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(solmedexCookie["BranchID"]))
                    {
                        branchID = Convert.ToInt64(solmedexCookie["BranchID"]);
                    }
                }

                int currentPageIndex = PageIndex;
                // The page index is clamped to the range 1..pageCount. With pageCount 3 and
                // PageIndex 7 the index becomes 3. With no rows, pageCount 0 first lowers the
                // index to 0, and the second check then raises it to 1.
                int pageCount = GlobalFunctions.GetPageCount(Por_DownloadGroup.SelectAllPor_DownloadGroupCount(companyID, branchID), pageSize);
                if (currentPageIndex > pageCount)
                {
                    currentPageIndex = pageCount;
                }
                if (currentPageIndex <= 0)
                {
                    currentPageIndex = 1;
                }

                models = Por_DownloadGroup.SelectAllPor_DownloadGroup(currentPageIndex, pageSize, companyID, branchID);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = currentPageIndex;
            }
            catch (Exception ex)
            {
                // Errors reach the view only as a TempData message, and the empty model is still
                // rendered.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchPortal/Download/Data.cshtml", models);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Por_DownloadGroup.DeletePor_DownloadGroup(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Only local URLs are followed, so a posted returnUrl cannot send the user off-site.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string DownloadGroup_ID = "0", string DownloadGroup_Name = "", string DownloadGroup_Active = "", string FileList = "[]", string FileDelete = "", string returnUrl = "")
        {
            try
            {
                Por_DownloadGroup currentDownloadGroup = new Por_DownloadGroup();
                currentDownloadGroup.DownloadGroup_ID = Convert.ToInt64(DownloadGroup_ID);
                currentDownloadGroup.DownloadGroup_Name = DownloadGroup_Name;
                // A checked HTML checkbox posts "on". If the box is unchecked, nothing is posted
                // and the flag is false.
                currentDownloadGroup.DownloadGroup_Active = (DownloadGroup_Active == "on" ? true : false);

                // "0" marks a new group, which takes the cookie's company and branch. An existing
                // group is updated without touching those refs.
                if (DownloadGroup_ID != "0")
                {
                    Por_DownloadGroup.UpdatePor_DownloadGroup(currentDownloadGroup);
                }
                else
                {
                    long companyID = 0, branchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie solmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(solmedexCookie["CompanyID"]))
                        {
                            companyID = Convert.ToInt64(solmedexCookie["CompanyID"]);
                        }
                        if (!string.IsNullOrEmpty(solmedexCookie["BranchID"]))
                        {
                            branchID = Convert.ToInt64(solmedexCookie["BranchID"]);
                        }
                    }
                    currentDownloadGroup.DownloadGroup_Company_Ref = companyID;
                    currentDownloadGroup.DownloadGroup_Branch_Ref = branchID;
                    Por_DownloadGroup.InsertPor_DownloadGroup(ref currentDownloadGroup);
                }

                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(FileList));
                // Each JSON item's Download_Path holds the form field key of its upload, not a
                // stored path. It is used to find the posted file and then replaced by the saved
                // relative path.
                foreach (var item in (new DataContractJsonSerializer(typeof(List<Por_Download>)).ReadObject(ms) as List<Por_Download>))
                {
                    Por_Download currentDownload = item;
                    currentDownload.Download_DownloadGroup_Ref = currentDownloadGroup.DownloadGroup_ID;

                    HttpPostedFileBase hpf = Request.Files[currentDownload.Download_Path];

                    // Items with no matching upload, an empty upload or a server-executable file
                    // name are skipped, and no record is inserted for them.
                    if (hpf != null && hpf.ContentLength != 0 && !ClassAttachment.IsServerExecutable(hpf.FileName))
                    {
                        string path = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        string directoryPath = "/Files/" + path;

                        if (!Directory.Exists(Server.MapPath(directoryPath)))
                        {
                            Directory.CreateDirectory(Server.MapPath(directoryPath));
                        }

                        counter++;
                        // The name is built from hour, minute, second, milliseconds, counter and
                        // the original extension. At 09:05:07.042 with counter 3 and ".pdf" it is
                        // "090507042003.pdf".
                        string fileName = DateTime.Now.Hour.ToString("00") + "" + DateTime.Now.Minute.ToString("00") + "" + DateTime.Now.Second.ToString("00") + "" + DateTime.Now.Millisecond.ToString("000") + "" + counter.ToString("000") + "" + Path.GetExtension(hpf.FileName);

                        hpf.SaveAs(Server.MapPath(directoryPath + "/" + fileName));

                        // Only the part relative to /Files/ is stored. MapFilesPath rebuilds the
                        // full path from it.
                        currentDownload.Download_Path = path + "/" + fileName;
                        Por_Download.InsertPor_Download(ref currentDownload);
                    }
                }
                ms.Close();

                if (!string.IsNullOrEmpty(FileDelete))
                {
                    // FileDelete holds comma-separated IDs. A part that is not a number throws
                    // inside this loop, so IDs before it stay deleted and later ones are left as
                    // they are.
                    foreach (string deleteID in FileDelete.Split(','))
                    {
                        Por_Download currentDownload = Por_Download.SelectPor_Download(Convert.ToInt64(deleteID));

                        // The stored file is removed before the record is. A null path from
                        // MapFilesPath skips the disk delete but still deletes the row.
                        string storedFile = MapFilesPath(currentDownload.Download_Path);
                        if (storedFile != null && System.IO.File.Exists(storedFile))
                        {
                            System.IO.File.Delete(storedFile);
                        }
                        Por_Download.DeletePor_Download(Convert.ToInt64(deleteID));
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
        public JsonResult Files(long ID = 0)
        {
            // ID is the download group whose files are returned as JSON, and GET is allowed.
            List<Por_Download> models = Por_Download.SelectAllPor_Download(ID);
            return Json(models, JsonRequestBehavior.AllowGet);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult FileRegister(string Download_ID = "0", string Download_Title = "", string OldPath = "", HttpPostedFileBase Download_Path = null, string returnUrl = "")
        {
            try
            {
                // A record must already exist. A bad ID or a failed lookup ends in the empty
                // catch, and the method redirects with no message.
                Por_Download currentDownload = Por_Download.SelectPor_Download(long.Parse(Download_ID));
                currentDownload.Download_Title = Download_Title;
                // The posted OldPath is replaced by the path stored on the record, so the file
                // deleted below always comes from the database, not from the form.
                OldPath = currentDownload.Download_Path;
                currentDownload.Download_Path = OldPath;
                // Without a new upload, only the title changes and the stored path is kept.
                if (Download_Path != null && !ClassAttachment.IsServerExecutable(Download_Path.FileName))
                {
                    string path = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string directoryPath = "/Files/" + path;

                    if (!Directory.Exists(Server.MapPath(directoryPath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(directoryPath));
                    }

                    // The name has a "Download" prefix and no counter, so two replacements saved
                    // in the same millisecond with the same extension would get the same name.
                    string fileName = "Download" + DateTime.Now.Hour.ToString("00") + "" + DateTime.Now.Minute.ToString("00") + "" + DateTime.Now.Second.ToString("00") + "" + DateTime.Now.Millisecond.ToString("000") + "" + Path.GetExtension(Download_Path.FileName);

                    Download_Path.SaveAs(Server.MapPath(directoryPath + "/" + fileName));

                    currentDownload.Download_Path = path + "/" + fileName;
                    // The old file is removed only after the new one has been saved, so a failed
                    // save leaves the old file in place.
                    string oldFile = MapFilesPath(OldPath);
                    if (oldFile != null && System.IO.File.Exists(oldFile))
                    {
                        System.IO.File.Delete(oldFile);
                    }
                }

                Por_Download.UpdatePor_Download(currentDownload);

            }
            catch (Exception)
            {

            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        /// <summary>
        /// Returns the absolute path for a path relative to /Files/, or null if it resolves outside
        /// that folder. "a/b.pdf" maps to a path under /Files/, while "../web.config" resolves
        /// above it and gives null.
        /// </summary>
        private string MapFilesPath(string relativePath)
        {
            string basePath = Path.GetFullPath(Server.MapPath("/Files/"));
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops a sibling such as "/FilesOld" from passing the
                // prefix check.
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            // Both sides are normalised by GetFullPath first, so ".." segments are resolved before
            // the case-insensitive prefix comparison.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }
       
    }
}
