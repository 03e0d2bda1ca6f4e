/*
 * Serves the company portal's download area: groups of downloadable files belonging to the company
 * whose ID is read from the encrypted "Solmedex" cookie. Data pages the company's groups. Register
 * creates or updates a group, then saves the uploads it lists and removes the files named for
 * deletion. FileRegister changes one file's title and can replace its stored file. Uploads are
 * written under /Files/ in a year/month/day folder, and the rows keep only the path relative to
 * /Files/. Each changing action ends by redirecting to returnUrl.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyPortalDownloadController : Controller
    {

        /// <summary>
        /// Appended to each file name saved by Register so that two uploads in the same millisecond
        /// still get different names; like any int field it starts at zero for each controller
        /// instance.
        /// </summary>
        private int counter;
        /// <summary>
        /// Used both to compute the page count and to fetch one page, so the two always agree.
        /// </summary>
        private int pageSize = 10; //  در هر صفحه نمایش
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1 )
        {


            return View("~/Views/CompanyPortal/Download/Index.cshtml");
        }
        [Authorize(Roles = "Company")]
        public ActionResult Data(int PageIndex = 1  )
        {

            List<Por_DownloadGroup> table = new List<Por_DownloadGroup>();

            // Defaults the view receives when the cookie or a query fails, so it still gets a page
            // count of 0 and page 1.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 1;

            try
            {

                // Stays 0 when the cookie or its CompanyID value is absent; a present but
                // non-numeric value makes long.Parse throw, and the catch reports it.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                int PageIn = PageIndex;

                int PageCo = GlobalFunctions.GetPageCount(Por_DownloadGroup.SelectAllPor_DownloadGroupCount(CompanyID, null, null), pageSize);

                // Clamps the requested page: with PageCo 3 a request for page 7 becomes 3; with no
                // groups PageCo is 0, so the page becomes 0 here and the next check lifts it to 1.
                if (PageIn > PageCo)
                {
                    PageIn = PageCo;
                }

                if (PageIn <= 0)
                {
                    PageIn = 1;
                }

                table = Por_DownloadGroup.SelectAllPor_DownloadGroup(PageIn, pageSize, CompanyID, null, null);


                ViewBag.PageCount = PageCo;
                ViewBag.PageIndex = PageIn;
            }
            catch (Exception ex)
            {
                // The view still renders after a failure, with the empty list and the default
                // paging values.
                TempData["Error"] = ex.Message;
            }


            return View("~/Views/CompanyPortal/Download/Data.cshtml", table);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {

            try
            {

                // The group must be one of the company's own groups; the thrown message ends in
                // TempData["Error"] like any other failure.
                if (!OwnsGroup(ID))
                {
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                }
                Por_DownloadGroup.DeletePor_DownloadGroup(ID);

                TempData["Message"] = "اطلاعات حذف شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }


            // Redirects whether or not an error occurred, so the outcome in TempData shows on the
            // page at returnUrl.
            return Redirect(returnUrl);

        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(
                string DownloadGroup_ID = "0",
                string DownloadGroup_Name = "",
                string DownloadGroup_Active = "",
                string FileList = "[]",
                string FileDelete = "",
                string returnUrl = ""
            )
        {

            try
            {

                Por_DownloadGroup _Por_DownloadGroup = new Por_DownloadGroup();
                // A non-numeric ID makes long.Parse throw before anything is written.
                _Por_DownloadGroup.DownloadGroup_ID = long.Parse(DownloadGroup_ID);
                _Por_DownloadGroup.DownloadGroup_Name = DownloadGroup_Name;
                // An HTML checkbox posts "on" only when ticked, so any other value, including an
                // empty one, means inactive.
                _Por_DownloadGroup.DownloadGroup_Active = (DownloadGroup_Active == "on");

                // The string "0" means a new group; any other ID is an update and needs ownership
                // first.
                if (DownloadGroup_ID != "0")
                {
                    if (!OwnsGroup(_Por_DownloadGroup.DownloadGroup_ID))
                    {
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    }
                    Por_DownloadGroup.UpdatePor_DownloadGroup(_Por_DownloadGroup);
                }
                else
                {
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookie["CompanyID"]);
                        }
                    }

                    _Por_DownloadGroup.DownloadGroup_Company_Ref = CompanyID;
                    _Por_DownloadGroup.DownloadGroup_Branch_Ref = null;
                    // Passed by ref so the insert can hand back the new group's DownloadGroup_ID,
                    // which the file rows below use as their group reference.
                    Por_DownloadGroup.InsertPor_DownloadGroup(ref _Por_DownloadGroup);
                }


                string UrlBase;
                string UrlDir;
                string FileName;

                // FileList is a JSON array of Por_Download items; each item's Download_Path names
                // the posted file field holding its upload, and it is replaced by the stored path
                // once the file is saved. The group is already written, so a failure from here on
                // leaves it saved.
                MemoryStream jsonData = new MemoryStream(Encoding.UTF8.GetBytes(FileList));
                DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(List<Por_Download>));
                List<Por_Download> httpFiles = s.ReadObject(jsonData) as List<Por_Download>;

                foreach (var item in httpFiles)
                {
                    Por_Download _Por_Download = item;
                    _Por_Download.Download_DownloadGroup_Ref = _Por_DownloadGroup.DownloadGroup_ID;


                    HttpPostedFileBase httpPostedFile = Request.Files[_Por_Download.Download_Path];


                    // Items with no upload, an empty upload or a name the server could execute are
                    // skipped and get no row.
                    if (httpPostedFile != null && httpPostedFile.ContentLength != 0 && !ClassAttachment.IsServerExecutable(httpPostedFile.FileName))
                    {


                        // Month and day are padded to two digits so that the day folders sort in
                        // date order.
                        UrlBase = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        UrlDir = "/Files/" + UrlBase;
                        if (!Directory.Exists(Server.MapPath(UrlDir)))
                        {
                            Directory.CreateDirectory(Server.MapPath(UrlDir));
                        }
                        counter = counter + 1;
                        // The name is hhmmssfff, then the three-digit counter, then the original
                        // extension: a .pdf saved at 14:05:09.042 with counter 1 becomes
                        // 140509042001.pdf.
                        FileName = DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + counter.ToString("000") + System.IO.Path.GetExtension(httpPostedFile.FileName);

                        httpPostedFile.SaveAs(Server.MapPath(UrlDir + "/" + FileName));

                        // Stored relative to /Files/, which is prefixed again whenever the file is
                        // looked up for deletion.
                        _Por_Download.Download_Path = UrlBase + "/" + FileName;

                        Por_Download.InsertPor_Download(ref _Por_Download);
                    }
                }

                jsonData.Close();

                if (!string.IsNullOrEmpty(FileDelete))
                {
                    // FileDelete holds comma-separated download IDs; each must belong to one of
                    // the company's groups, and the first that does not stops the loop, while
                    // earlier deletions stay done.
                    foreach (var f in FileDelete.Split(','))
                    {
                        Por_Download _Por_Download = Por_Download.SelectPor_Download(long.Parse(f));

                        if (!OwnsGroup(_Por_Download.Download_DownloadGroup_Ref))
                        {
                            throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                        }

                        // The row is deleted even when its file is no longer on disk.
                        if (System.IO.File.Exists(Server.MapPath("/Files/" + _Por_Download.Download_Path)))
                        {
                            System.IO.File.Delete(Server.MapPath("/Files/" + _Por_Download.Download_Path));
                        }

                        Por_Download.DeletePor_Download(long.Parse(f));
                    }
                }


                TempData["Message"] = "اطلاعات ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }


            return Redirect(returnUrl);

        }

        [Authorize(Roles = "Company")]
        public JsonResult Files(long ID = 0)
        {

            // Returns the downloads of group ID as JSON, allowed on GET.
            List<Por_Download> _Por_Download = Por_Download.SelectAllPor_Download(ID);

            return Json(_Por_Download, JsonRequestBehavior.AllowGet);

        }

        [Authorize(Roles = "Company")]
        public RedirectResult FileRegister(
                string Download_ID = "0",
                string Download_Title = "",
                string OldPath = "",
                HttpPostedFileBase Download_Path = null,
                string returnUrl = ""
            )
        {
            try
            {
                // A non-numeric Download_ID makes long.Parse throw; the empty catch below means
                // the redirect then happens without any message.
                Por_Download _Por_Download = Por_Download.SelectPor_Download(long.Parse(Download_ID));
                _Por_Download.Download_Title = Download_Title;
                // The posted OldPath is replaced by the stored path, so the file removed later is
                // always the one the row points to.
                OldPath = _Por_Download.Download_Path;
                _Por_Download.Download_Path = OldPath;

                // Without an acceptable new upload, only the title changes.
                if (Download_Path != null && !ClassAttachment.IsServerExecutable(Download_Path.FileName))
                {
                    string UrlBase = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string UrlDir = "/Files/" + UrlBase;
                    if (!Directory.Exists(Server.MapPath(UrlDir)))
                    {
                        Directory.CreateDirectory(Server.MapPath(UrlDir));
                    }
                    // Unlike Register, the name starts with "Download" and has no counter.
                    string FileName = "Download" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Download_Path.FileName);

                    Download_Path.SaveAs(Server.MapPath(UrlDir + "/" + FileName));

                    _Por_Download.Download_Path = UrlBase + "/" + FileName;

                    // The old file is deleted only after the new one is saved and the row's path
                    // is changed.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPath)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPath));
                    }
                }

                Por_Download.UpdatePor_Download(_Por_Download);
            }
            catch (Exception)
            {

            }

            return Redirect(returnUrl);

        }

        /// <summary>
        /// Reads the company from the cookie as Data does, counts its groups, then fetches them all
        /// as one page of that size and checks whether any has this ID. A count of 0 returns false
        /// without the second query.
        /// </summary>
        private bool OwnsGroup(long? ID)
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
            }
            int count = Por_DownloadGroup.SelectAllPor_DownloadGroupCount(CompanyID, null, null);
            return count > 0 && Por_DownloadGroup.SelectAllPor_DownloadGroup(1, count, CompanyID, null, null).Exists(g => g.DownloadGroup_ID == ID);
        }
    }
}
