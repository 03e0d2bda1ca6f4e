/*
 * Manages a company's education-calendar entries: Index lists every entry of the company, Delete
 * removes one together with its image, and Register inserts or updates one with an optional image
 * upload. Delete, and Register when updating, first compare the entry's stored company with
 * GetCompanyID and throw when they differ. Every action reports through TempData. Images live
 * under /Files/year/month/day, and rows keep the path relative to /Files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;
using System.Data.SqlClient;
using System.Web.Security;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyPortalCalendarController : Controller
    {
        /// <summary>
        /// True only for paths that stay inside Files once normalised; the trailing separator
        /// prevents prefix matches on sibling folders.
        /// </summary>
        private bool IsInFilesFolder(string fullPath)
        {
            string baseFolder = Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the CompanyID from the decrypted Solmedex cookie, or 0 when the cookie or value
        /// is missing; a non-numeric value throws from long.Parse.
        /// </summary>
        private long GetCompanyID()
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
            return ParentCompany;
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            //بارگذاری اولیه داده ها به محض بارگذاری صفحه
            List<Por_EduCalendar> calendars = new List<Por_EduCalendar>();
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

                // All of the company's entries, unpaged.
                calendars = Por_EduCalendar.SelectAllPor_EduCalendar(ParentCompany, null, null, null);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View("~/Views/CompanyPortal/Calendar.cshtml", calendars);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // Loads the entry to compare its owner; the image file is deleted before the row,
                // and only when its path resolves inside Files.
                Por_EduCalendar e = Por_EduCalendar.SelectPor_EduCalendar(ID);
                if (e.EduCalendar_Company_Ref != GetCompanyID())
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }

                string imagePath = Server.MapPath("/Files/" + e.EduCalendar_Image);
                if (IsInFilesFolder(imagePath) && System.IO.File.Exists(imagePath))
                {
                    System.IO.File.Delete(imagePath);
                }
                Por_EduCalendar.DeletePor_EduCalendar(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return Redirect("/Company/Portal/Calendar");
        }

        [Authorize(Roles = "Company")]
        [ValidateInput(false)]
        public RedirectResult Register(string EduCalendar_ID = "0", string EduCalendar_Name = "", string EduCalendar_Text = "", string EduCalendar_Active = "", string EduCalendar_Date = "", string OldPicture = "", HttpPostedFileBase EduCalendar_Image = null)
        {
            try
            {
                Por_EduCalendar a = new Por_EduCalendar();
                a.EduCalendar_ID = long.Parse(EduCalendar_ID);
                // On update, the stored entry must belong to the caller's company; new entries
                // skip this check and get the cookie's company below.
                if (EduCalendar_ID != "0" && Por_EduCalendar.SelectPor_EduCalendar(a.EduCalendar_ID).EduCalendar_Company_Ref != GetCompanyID())
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                a.EduCalendar_Name = EduCalendar_Name;
                a.EduCalendar_Text = EduCalendar_Text;
                a.EduCalendar_Date = GlobalFunctions.ConvertPersianDate(EduCalendar_Date);
                // Only the posted checkbox value on counts as active.
                a.EduCalendar_Active = EduCalendar_Active == "on";
                OldPicture = EduCalendar_ID != "0" ? Por_EduCalendar.SelectPor_EduCalendar(a.EduCalendar_ID).EduCalendar_Image : "";   // the stored image, not the form's
                // Starting from the stored image keeps it when no new file is posted.
                a.EduCalendar_Image = OldPicture;

                if (EduCalendar_Image != null)
                {
                    // Extensions are compared in lower case, so .JPG passes; the ?? turns a null
                    // extension into empty. Any type not listed returns at once with an error,
                    // before anything is written.
                    string ext = (Path.GetExtension(EduCalendar_Image.FileName) ?? "").ToLowerInvariant();
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(ext))
                    {
                        TempData["Error"] = "نوع فایل مجاز نیست.";
                        return Redirect("/Company/Portal/Calendar");
                    }
                    string fileFolder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string url = "/Files/" + fileFolder;

                    if (!Directory.Exists(Server.MapPath(url)))
                    {
                        Directory.CreateDirectory(Server.MapPath(url));
                    }

                    // Example: a .png saved at 09:05:03.047 is named Calendar090503047.png.
                    string fileName = "Calendar" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(EduCalendar_Image.FileName);
                    EduCalendar_Image.SaveAs(Server.MapPath(url + "/" + fileName));
                    a.EduCalendar_Image = fileFolder + "/" + fileName;

                    //delete old image from folder
                    string oldPath = Server.MapPath("/Files/" + OldPicture);
                    if (IsInFilesFolder(oldPath) && System.IO.File.Exists(oldPath))
                    {
                        System.IO.File.Delete(oldPath);
                    }
                }

                // A nonzero ID updates the entry in place; zero inserts it for the cookie's
                // company with no branch.
                if (EduCalendar_ID != "0")
                {
                    Por_EduCalendar.UpdatePor_EduCalendar(a);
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

                    a.EduCalendar_Company_Ref = ParentCompany;
                    a.EduCalendar_Branch_Ref = null;
                    Por_EduCalendar.InsertPor_EduCalendar(ref a);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return Redirect("/Company/Portal/Calendar");
        }

    }
}
