/*
 * Manages a branch's education calendar entries: listing those of the company and branch in the
 * encrypted "Solmedex" cookie, deleting an entry together with its image file, and creating or
 * editing one with an optional image upload. Deletes and edits first go through
 * BelongsToCurrentBranch, which compares the stored record with the cookie. An entry of another
 * branch is left alone, and the user is sent back to the calendar page. Images are saved under
 * /Files in a year/month/day folder, and an old file is removed only when IsUnderFiles accepts its
 * path. Outcomes are reported through TempData before the redirect to /Branch/Portal/Calendar.
 */
using Solmedex.Models;
using QuameTia;
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;

namespace Solmedex.Controllers
{
    public class BranchPortalCalendarController : Controller
    {
        /// <summary>
        /// A missing cookie leaves both IDs at 0. A parse or query failure shows the view with an
        /// empty list and the message in TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Por_EduCalendar> calendar = new List<Por_EduCalendar>();

            try
            {
                long BranchID = 0;
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(decryptedCookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(decryptedCookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(decryptedCookie["BranchID"]);
                    }
                }

                calendar = Por_EduCalendar.SelectAllPor_EduCalendar(CompanyID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/Calendar.cshtml", calendar);
        }

        /// <summary>
        /// The record is loaded and checked before anything is removed. A null record also fails
        /// the check, so an unknown ID deletes nothing.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                Por_EduCalendar item = Por_EduCalendar.SelectPor_EduCalendar(ID);
                if (!BelongsToCurrentBranch(item))
                {
                    return Redirect("/Branch/Portal/Calendar");
                }
                // The image file goes before the row, and only when its path resolves inside
                // /Files and names an existing file.
                string imageFile = Server.MapPath("/Files/" + item.EduCalendar_Image);

                if (IsUnderFiles(imageFile) && System.IO.File.Exists(imageFile))
                {
                    System.IO.File.Delete(imageFile);
                }

                Por_EduCalendar.DeletePor_EduCalendar(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Portal/Calendar");
        }

        /// <summary>
        /// ValidateInput(false) lets EduCalendar_Text carry markup that request validation would
        /// otherwise reject.
        /// </summary>
        [ValidateInput(false)]
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string EduCalendar_ID = "0",
            string EduCalendar_Name = "",
            string EduCalendar_Text = "",
            string EduCalendar_Active = "",
            string EduCalendar_Date = "",
            string OldPicture = "",
            HttpPostedFileBase EduCalendar_Image = null
            )
        {
            try
            {
                Por_EduCalendar item = new Por_EduCalendar();
                // The ID is parsed and the date converted first, so bad input throws before any
                // file or row is written.
                item.EduCalendar_ID = long.Parse(EduCalendar_ID);
                item.EduCalendar_Name = EduCalendar_Name;
                item.EduCalendar_Text = EduCalendar_Text;
                item.EduCalendar_Date = GlobalFunctions.ConvertPersianDate(EduCalendar_Date);
                item.EduCalendar_Active = (EduCalendar_Active == "on");
                // The form's OldPicture value is overwritten here. An edit takes the stored image
                // path from the database, and a new entry starts with none.
                if (EduCalendar_ID != "0")
                {
                    Por_EduCalendar existing = Por_EduCalendar.SelectPor_EduCalendar(item.EduCalendar_ID);
                    if (!BelongsToCurrentBranch(existing))
                    {
                        return Redirect("/Branch/Portal/Calendar");
                    }
                    OldPicture = existing.EduCalendar_Image;
                }
                else
                {
                    OldPicture = "";
                }
                // Keeps the current image when no file is posted.
                item.EduCalendar_Image = OldPicture;

                if (EduCalendar_Image != null)
                {
                    var path = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string pathR = "/Files/" + path;

                    if (!Directory.Exists(Server.MapPath(pathR)))
                    {
                        Directory.CreateDirectory(Server.MapPath(pathR));
                    }

                    // The extension is lower-cased before the allow-list test, so "Photo.JPG"
                    // passes as ".jpg". Any other type throws before saving and ends up as the
                    // TempData error.
                    string extension = (Path.GetExtension(EduCalendar_Image.FileName) ?? "").ToLowerInvariant();
                    if (extension != ".jpg" && extension != ".jpeg" && extension != ".png" && extension != ".gif" && extension != ".bmp" && extension != ".webp")
                    {
                        throw new InvalidOperationException("Invalid image file type.");
                    }

                    // The name is "Calendar", then hour, minute, second and three-digit
                    // millisecond, then the checked extension.
                    string name = "Calendar" + DateTime.Now.Hour.ToString("00") +
                        DateTime.Now.Minute.ToString("00") +
                        DateTime.Now.Second.ToString("00") +
                        DateTime.Now.Millisecond.ToString("000") +
                        extension;

                    EduCalendar_Image.SaveAs(Server.MapPath(pathR + "/" + name));
                    item.EduCalendar_Image = path + "/" + name;

                    // For a new entry OldPicture is empty, so this maps to the /Files folder
                    // itself. IsUnderFiles accepts it, but File.Exists is false for a folder, so
                    // nothing is deleted.
                    string oldFile = Server.MapPath("/Files/" + OldPicture);

                    if (IsUnderFiles(oldFile) && System.IO.File.Exists(oldFile))
                    {
                        System.IO.File.Delete(oldFile);
                    }
                }

                // Only inserts set the company and branch references, which come from the cookie.
                // An update passes item without them.
                if (EduCalendar_ID != "0")
                {
                    Por_EduCalendar.UpdatePor_EduCalendar(item);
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
                    item.EduCalendar_Company_Ref = CompanyID;
                    item.EduCalendar_Branch_Ref = BranchID;

                    Por_EduCalendar.InsertPor_EduCalendar(ref item);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Portal/Calendar");
        }

        /// <summary>
        /// Same containment test as in the album controller: full paths compared case-insensitively
        /// against the /Files root with a trailing separator.
        /// </summary>
        private bool IsUnderFiles(string physicalPath)
        {
            string root = Path.GetFullPath(Server.MapPath("/Files/"));
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(physicalPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads the cookie again on each call and requires both the company and the branch
        /// reference to match. With no cookie both are 0, so only records stored with 0 references
        /// would match. A null item never matches.
        /// </summary>
        private bool BelongsToCurrentBranch(Por_EduCalendar item)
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

            return item != null && item.EduCalendar_Company_Ref == CompanyID && item.EduCalendar_Branch_Ref == BranchID;
        }
    }
}
