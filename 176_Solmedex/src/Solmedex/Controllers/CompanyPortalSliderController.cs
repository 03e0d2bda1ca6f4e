/*
 * Lets a company manage its portal slider. Index lists the company's slides, and Register inserts
 * or edits a slide with an optional image upload. Delete removes a slide and its image, while
 * IncreaseOrder and DecreaseOrder move a slide in the sort order. The company comes from the
 * CompanyID in the encrypted Solmedex cookie, read inline or through GetCompanyRef. Delete and
 * Register compare it with the stored slide's company before changing anything. Images live as
 * files under /Files, and the record keeps only the path relative to that folder.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Collections.Generic;
using Stimulsoft.Report;
using QuameTia;
using System.IO;
using Newtonsoft.Json;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyPortalSliderController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<Por_Slider> Por_Slider_List = new List<Por_Slider>();
            try
            {
                long Slider_Company_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Slider_Company_Ref = long.Parse(cookie["CompanyID"]);
                    }
                }

                // The two null arguments leave the other filters unset, so only the company
                // reference narrows the list.
                Por_Slider_List = Por_Slider.SelectAllPor_Slider(Slider_Company_Ref, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyPortal/Slider.cshtml", Por_Slider_List);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                //delete image
                Por_Slider Por_Slider_Item = Por_Slider.SelectPor_Slider(ID);
                // A slide is removed only when its stored company matches the cookie's. Otherwise
                // the thrown exception skips both the file deletion and the row deletion.
                if (Por_Slider_Item.Slider_Company_Ref != GetCompanyRef())
                {
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                }
                // The image file is removed before the row, and only when it is found at /Files
                // plus the stored relative path.
                if (System.IO.File.Exists(Server.MapPath("/Files/" + Por_Slider_Item.Slider_Image)))
                {
                    System.IO.File.Delete(Server.MapPath("/Files/" + Por_Slider_Item.Slider_Image));
                }

                Por_Slider.DeletePor_Slider(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Portal/Slider");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult IncreaseOrder(long ID = 0)
        {
            try
            {
                // Moving the slide is left to IncreasePor_SliderOrder. Any failure reaches the
                // slider page through TempData after the redirect.
                Por_Slider.IncreasePor_SliderOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Portal/Slider");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult DecreaseOrder(long ID = 0)
        {
            try
            {
                // Mirrors IncreaseOrder in the other direction, with the same error handling and
                // redirect.
                Por_Slider.DecreasePor_SliderOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Portal/Slider");
        }

        /// <summary>
        /// Slider_ID "0" means a new slide, and any other value edits that slide; a non-numeric ID
        /// makes long.Parse throw into the catch. Slider_IsVisible is "on" only when the form's
        /// checkbox was ticked, so any other value, including the default empty string, hides the
        /// slide.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Slider_ID = "0", string Slider_Title = "", string Slider_Link = "", string Slider_IsVisible = "", HttpPostedFileBase Slider_Image = null)
        {
            try
            {
                Por_Slider Por_Slider_Item = new Por_Slider();
                Por_Slider_Item.Slider_ID = long.Parse(Slider_ID);
                Por_Slider_Item.Slider_Title = Slider_Title;
                Por_Slider_Item.Slider_Link = Slider_Link;
                // Starts with no image. An edit replaces this with the stored path, and an upload
                // replaces either.
                Por_Slider_Item.Slider_Image = "";
                Por_Slider_Item.Slider_IsVisible = Slider_IsVisible == "on";
                if (Slider_ID != "0")
                {
                    Por_Slider Stored_Item = Por_Slider.SelectPor_Slider(Por_Slider_Item.Slider_ID);
                    // Edits are refused unless the stored slide belongs to the cookie's company,
                    // and this check runs before any file is written.
                    if (Stored_Item.Slider_Company_Ref != GetCompanyRef())
                    {
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    }
                    Por_Slider_Item.Slider_Image = Stored_Item.Slider_Image;
                }

                if (Slider_Image != null)
                {
                    // Uploads go into a year/month/day folder under /Files, with month and day
                    // padded to two digits; the folder is created on first use.
                    string subDir = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string dirPath = "/Files/" + subDir;
                    if (!Directory.Exists(Server.MapPath(dirPath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(dirPath));
                    }
                    // The lower-cased extension must be one of the listed image types. Otherwise
                    // the action returns at once with an error, without saving the file or
                    // touching the record.
                    if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }, Path.GetExtension(Slider_Image.FileName).ToLowerInvariant()) < 0)
                    {
                        TempData["Error"] = "فرمت فایل مجاز نیست.";
                        return Redirect("/Company/Portal/Slider");
                    }
                    // The name is Slider plus hour, minute, second and millisecond, keeping the
                    // upload's extension as typed. For example, photo.PNG uploaded at 14:05:09.042
                    // becomes Slider140509042.PNG. The date part is carried by the folder.
                    string filename = "Slider" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(Slider_Image.FileName);
                    Slider_Image.SaveAs(Server.MapPath(dirPath + "/" + filename));
                    Por_Slider_Item.Slider_Image = subDir + "/" + filename;

                    // The old image is deleted only after the new one is saved. If SaveAs throws,
                    // this is skipped and the previous file and record stay as they were.
                    string storedPicture = Slider_ID != "0" ? Por_Slider.SelectPor_Slider(Por_Slider_Item.Slider_ID).Slider_Image : null;
                    if (!string.IsNullOrEmpty(storedPicture) && System.IO.File.Exists(Server.MapPath("/Files/" + storedPicture)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + storedPicture));
                    }
                }

                if (Slider_ID != "0")
                {
                    // The stored sort position is copied over so that editing a slide does not
                    // move it in the order.
                    Por_Slider_Item.Slider_Sort = Por_Slider.SelectPor_Slider(Por_Slider_Item.Slider_ID).Slider_Sort;
                    Por_Slider.UpdatePor_Slider(Por_Slider_Item);
                }
                else
                {
                    long Slider_Company_Ref = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        {
                            Slider_Company_Ref = long.Parse(cookie["CompanyID"]);
                        }
                    }
                    // New slides belong to the cookie's company, or 0 when it is missing, and have
                    // no branch.
                    Por_Slider_Item.Slider_Company_Ref = Slider_Company_Ref;
                    Por_Slider_Item.Slider_Branch_Ref = null;

                    Por_Slider.InsertPor_Slider(ref Por_Slider_Item);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Portal/Slider");
        }

        /// <summary>
        /// Returns the cookie's CompanyID, or 0 when the cookie or the entry is missing. A
        /// non-numeric value throws to the caller's catch.
        /// </summary>
        private long GetCompanyRef()
        {
            long Slider_Company_Ref = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    Slider_Company_Ref = long.Parse(cookie["CompanyID"]);
                }
            }
            return Slider_Company_Ref;
        }
    }
}
