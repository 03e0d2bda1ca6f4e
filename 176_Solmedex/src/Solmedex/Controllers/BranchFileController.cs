/*
 * Lets a signed-in branch user list, upload, replace and delete its own stored files, each kept as
 * a database record plus a physical file under the site's /Files/ folder. The branch ID comes from
 * the decrypted "Solmedex" cookie and scopes listing, new records and edits. Index only renders
 * the page shell; Data returns the paged list as a partial view, and Register and Delete change
 * records and report results through TempData before redirecting. Stored paths are relative to
 * /Files/, and every path read back from a record goes through GetFilesPath before any file is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchFileController : Controller
    {
        #region Properties And Constructor

        /// <summary>
        /// Rows per page, used both to compute the page count and to fetch one page in Data.
        /// </summary>
        private Int32 pageSize = 10;

        /// <summary>
        /// Returns null when the mapped path leaves the /Files/ folder, e.g. a stored path of
        /// "../web.config", so callers skip the file operation.
        /// </summary>
        private String GetFilesPath(String relativePath)
        {
            String basePath = Path.GetFullPath(Server.MapPath("/Files/"));
            // The trailing separator stops a sibling folder such as "/FilesX" from passing the
            // prefix test against "/Files".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            String fullPath = Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                return null;
            return fullPath;
        }

        /// <summary>
        /// Yields 0 when the cookie or its BranchID value is missing; Int64.Parse throws on a
        /// non-numeric value. Data and Register repeat this same logic inline.
        /// </summary>
        private Int64 GetBranchID()
        {
            Int64 BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookieBranch = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookieBranch["BranchID"]))
                {
                    BranchID = Int64.Parse(cookieBranch["BranchID"]);
                }
            }
            return BranchID;
        }



        #endregion

        #region Delete

        /// <summary>
        /// Delete
        /// </summary>      
        /// <param name="ID"></param>
        /// <param name="returnUrl"></param>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(Int64 ID = 0, String returnUrl = "")
        {
            try
            {
                // A non-empty result lists the uses that block deletion, joined with dashes;
                // leading and trailing dashes and spaces are trimmed for the message.
                String CanDeleteItem = Edu_File.CanDeleteFile(ID);
                if (!string.IsNullOrEmpty(CanDeleteItem))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanDeleteItem.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    QuameTia.Edu_File item = Edu_File.SelectEdu_File(ID);
                    // A path resolving outside /Files/ gives null, so no file is touched, but the
                    // record below is still deleted.
                    String itemFilePath = GetFilesPath(item.File_Path);
                    if (itemFilePath != null && System.IO.File.Exists(itemFilePath))
                    {
                        System.IO.File.Delete(itemFilePath);
                    }
                    // The physical file is removed before the record.
                    Edu_File.DeleteEdu_File(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Only local return URLs are followed; anything else falls back to Index.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        #endregion

        #region Data

        /// <summary>
        /// Data
        /// </summary>    
        /// <param name="PageIndex"></param> 
        /// <param name="Keyword"></param>
        /// <param name="Summary"></param>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(Int32 PageIndex = 1, String Keyword = "", string Summary = "No")
        {
            List<QuameTia.Edu_File> items = new List<QuameTia.Edu_File>();

            // Defaults are set before the try so the view still gets a complete ViewBag if the
            // lookup throws.
            ViewBag.Keyword = Keyword;
            ViewBag.FileID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                #region Branch

                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieBranch = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieBranch["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookieBranch["BranchID"]);
                    }
                }

                #endregion

                // Normalises Persian and Arabic digits and letters so the keyword matches stored
                // names the same way Register normalises them.
                String keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                Int32 pageIndex = PageIndex;
                Int32 pageCount = QuameTia.GlobalFunctions.GetPageCount(Edu_File.SelectAllEdu_FileCount(BranchID, keyword), pageSize);
                // The order of the two clamps matters: with no matching rows pageCount is 0, so
                // the first check sets pageIndex to 0 and the second raises it to 1. A request for
                // page 7 of 3 becomes page 3.
                if (pageIndex > pageCount) pageIndex = pageCount;
                if (pageIndex <= 0) pageIndex = 1;

                items = QuameTia.Edu_File.SelectAllEdu_File(pageIndex, pageSize, BranchID, keyword);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The first row's ID is exposed so the view can start with that item selected.
                ViewBag.FileID = items.Count > 0 ? items.First().File_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            if (Summary == "Yes")
                return PartialView(@"~/Views/Branch/File/DataSummary.cshtml", items);
            else
                return PartialView(@"~/Views/Branch/File/Data.cshtml", items);
        }

        #endregion

        #region Index

        /// <summary>
        /// Index
        /// </summary>
        /// <param name="PageIndex"></param>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(Int32 PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View(@"~/Views/Branch/File/Index.cshtml");
        }

        #endregion

        #region Register

        /// <summary>
        /// Register
        /// </summary>
        /// <param name="File_ID"></param>
        /// <param name="File_Name"></param>
        /// <param name="File_Description"></param>
        /// <param name="OldPath"></param>
        /// <param name="File_Path"></param>
        /// <param name="returnUrl"></param>      
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(String File_ID = "0", String File_Name = "", String File_Description = "", String OldPath = "", HttpPostedFileBase File_Path = null, String returnUrl = "")
        {
            try
            {
                // The record is loaded even for File_ID "0", so a new item starts from whatever
                // SelectEdu_File returns for that ID.
                QuameTia.Edu_File item = QuameTia.Edu_File.SelectEdu_File(Int64.Parse(File_ID));
                // Existing records must belong to the cookie's branch; new ones get the branch
                // assigned further down.
                if (File_ID != "0" && item.File_Branch_Ref != GetBranchID())
                    throw new UnauthorizedAccessException();
                // Keeps the current file path so an edit without a new upload leaves the stored
                // file in place.
                String storedPath = File_ID != "0" ? item.File_Path : "";

                item.File_ID = Int64.Parse(File_ID);
                item.File_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(File_Name));
                item.File_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(File_Description));
                item.File_Path = storedPath;
                item.File_FormFile = File_Path;

                if (File_Path != null)
                {

                    // Integer division sets the limit at 10240 KB: 10,486,783 bytes gives 10240
                    // and is accepted, while 10,486,784 gives 10241 and is rejected.
                    if (item.File_FormFile.ContentLength / 1024 > 10 * 1024)
                    {
                        TempData["Error"] = "حجم فایل بارگزاری شده مجاز نمی باشد.";
                        return Redirect(returnUrl);
                    }

                    String listImageExt = ".jpeg,.jpg,.png,.gif,.pdf,.jpe";

                    String picExt = Path.GetExtension(File_Path.FileName.ToLower());

                    // The extension is looked up inside one comma-separated string, so a match
                    // anywhere in it counts as allowed.
                    int check = listImageExt.IndexOf(picExt);

                    if (check < 0)
                    {
                        TempData["Error"] = "فایل بارگزاری شده مجاز نمی باشد.";
                        return Redirect(returnUrl);
                    }

                    #region Save

                    // Uploads go into year/month/day subfolders, with month and day zero-padded to
                    // two digits.
                    String strPath = DateTime.Now.Year.ToString() + @"/" + DateTime.Now.Month.ToString("00") + @"/" + DateTime.Now.Day.ToString("00");
                    String strServerPath = "/Files/" + strPath;
                    if (!Directory.Exists(Server.MapPath(strServerPath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(strServerPath));
                    }

                    // The name is built from the time down to milliseconds plus the original
                    // extension, e.g. a file uploaded at 14:05:09.042 becomes File140509042.pdf.
                    String strFileName = @"File" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(File_Path.FileName);
                    File_Path.SaveAs(Server.MapPath(strServerPath + @"/" + strFileName));
                    item.File_Path = strPath + @"/" + strFileName;
                    // The MIME type is taken from the saved file's extension.
                    item.File_MimeType = System.Web.MimeMapping.GetMimeMapping(Server.MapPath(strServerPath + @"/" + strFileName));

                    // The old file is deleted only after the new one is saved, so a failed save
                    // leaves the previous file intact.
                    String oldFilePath = String.IsNullOrEmpty(storedPath) ? null : GetFilesPath(storedPath);
                    if (oldFilePath != null && System.IO.File.Exists(oldFilePath))
                    {
                        System.IO.File.Delete(oldFilePath);
                    }

                    #endregion
                }


                if (File_ID != "0")
                {
                    Edu_File.UpdateEdu_File(item);
                }
                else
                {
                    #region Branch

                    Int64 BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookieBranch = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!String.IsNullOrEmpty(cookieBranch["BranchID"]))
                        {
                            BranchID = Int64.Parse(cookieBranch["BranchID"]);
                        }
                    }

                    #endregion

                    // New records take the branch from the cookie, or 0 when it is absent.
                    item.File_Branch_Ref = BranchID;
                    // Passed by ref so the insert can write back values such as the new ID.
                    Edu_File.InsertEdu_File(ref item);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Both success and failure redirect to returnUrl, with the outcome carried in
            // TempData.
            return Redirect(returnUrl);
        }

        #endregion
    }
}
