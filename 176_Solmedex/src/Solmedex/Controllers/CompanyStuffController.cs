/*
 * Serves the company-side pages that list, register and delete stock items and their nested
 * groups, and stores item pictures under /Files. Every action reads the current company ID from
 * the encrypted "Solmedex" cookie and scopes its queries and ownership checks to that ID. Write
 * actions validate, load the stored record, check ownership, save, and then report the outcome
 * through TempData "Message" or "Error" before redirecting. Groups are flattened parent-first by a
 * recursive walk, so the views receive them in tree order. No action lets an exception escape; the
 * exception's message goes to TempData "Error" instead.
 */
using ClosedXML.Excel;

using Newtonsoft.Json;

using QuameTia;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Each action carries its own Authorize attribute for the "Company" role, and the controller
    /// keeps no per-request state beyond the company ID it reads from the cookie.
    /// </summary>
    public class CompanyStuffController : Controller
    {
        #region Stuff

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            return View("~/Views/Company/Stuff/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Str_Stuff> model = new List<Str_Stuff>();

            ViewBag.StuffGroupID = ID;
            // The default "1" is what the view gets when the company has no stuff code yet or when
            // the lookup below fails.
            ViewBag.NewCode = "1";

            try
            {
                // CompanyID stays 0 when the cookie or its "CompanyID" value is missing, and
                // long.Parse throws on a non-numeric value, which the catch turns into a TempData
                // error; the other actions repeat this same block.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }
                // The group ID is passed through unchanged, including the default 0, whereas
                // ComboBox turns 0 into null before making the same call.
                model = Str_Stuff.SelectAllStr_Stuff(CompanyID, null, ID, null, null, null);

                string MaxCode = Str_Stuff.SelectStuffMaxCode(CompanyID, null);
                if (!string.IsNullOrEmpty(MaxCode))
                {
                    // Every run of digits in the highest code is incremented separately, so
                    // "A-099" becomes "A-100" and "X12Y3" becomes "X13Y4"; going through decimal
                    // drops leading zeros, so "A-009" becomes "A-10".
                    ViewBag.NewCode = System.Text.RegularExpressions.Regex.Replace(MaxCode, @"\d+", m => (decimal.Parse(m.Value) + decimal.One).ToString("F0"));
                }
            }
            catch (Exception ex)
            {
                // The partial view is still rendered after an error, holding whatever model had
                // been assigned, which is the empty list if the query failed.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Stuff/Data.cshtml", model);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(long ID = 0, string All = "No")
        {
            List<Str_Stuff> model = new List<Str_Stuff>();

            ViewBag.All = All;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                // An ID of 0 is turned into null so that no group value is passed; any other ID is
                // passed as the group reference.
                long? StuffGroup_Ref = null;
                if (ID != 0)
                {
                    StuffGroup_Ref = ID;
                }
                model = Str_Stuff.SelectAllStr_Stuff(CompanyID, null, StuffGroup_Ref, null, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Stuff/ComboBox.cshtml", model);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // A non-empty result lists where the item is in use, and Trim strips leading and
                // trailing dashes and spaces before the text is shown.
                string Temp = Str_Stuff.CanDeleteStuff(ID);
                if (!string.IsNullOrEmpty(Temp))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Temp.Trim('-', ' ');
                }
                else
                {
                    Str_Stuff OldItem = Str_Stuff.SelectStr_Stuff(ID);
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookie["CompanyID"]);
                        }
                    }
                    // The ownership check runs only after the usage check passes; with no cookie
                    // CompanyID is 0, so the IDs never match and the exception message ends up in
                    // TempData.
                    if (OldItem.Stuff_Company_Ref != CompanyID)
                    {
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    }
                    // The picture file is deleted before the database row, so a failure in
                    // DeleteStr_Stuff leaves the row in place but its file already gone.
                    DeletePictureFile(OldItem.Stuff_Picture);

                    Str_Stuff.DeleteStr_Stuff(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Url.IsLocalUrl rejects empty and off-site URLs, so both cases fall back to
            // "/Company/Stuff".
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Stuff");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(
            string Stuff_StuffGroup_Ref = "0",
            string Stuff_ID = "0",
            string Stuff_Name = "",
            string Stuff_Code = "",
            string Stuff_BarCode = "",
            string Stuff_SaleAmount = "",
            string Stuff_Description = "",
            string Stuff_IsPublic = "",
            string Stuff_CheckStock = "",
            string Stuff_Archive = "",
            string Stuff_IsAsset = "",
            string OldPicture = "",
            HttpPostedFileBase Stuff_Picture = null,
            string returnUrl = "/Company/Stuff/Data"
            )
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                // A non-numeric Stuff_ID makes long.Parse throw here, before anything is loaded,
                // and the message goes to TempData.
                if (Str_Stuff.ExistsStuffCode(Stuff_Code, long.Parse(Stuff_ID), CompanyID, null))
                {
                    TempData["Error"] = "کد کالا تکراری است";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Stuff");
                }

                Str_Stuff item = new Str_Stuff();
                if (Stuff_ID != "0")
                {
                    // Editing loads the stored record first, so fields the form never sends, such
                    // as company, branch and the stored picture path, carry over into the update.
                    item = Str_Stuff.SelectStr_Stuff(long.Parse(Stuff_ID));
                    if (item.Stuff_Company_Ref != CompanyID)
                    {
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    }
                }

                item.Stuff_ID = long.Parse(Stuff_ID);
                // Stuff_StuffGroup_Ref is parsed as an int, not a long like the IDs.
                item.Stuff_StuffGroup_Ref = int.Parse(Stuff_StuffGroup_Ref);
                item.Stuff_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Stuff_Name));
                item.Stuff_Code = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Stuff_Code));
                item.Stuff_BarCode = GlobalFunctions.PersianArabicNumberToEnglish(Stuff_BarCode);
                // An empty or badly formatted amount makes decimal.Parse throw, which aborts the
                // whole save.
                item.Stuff_SaleAmount = decimal.Parse(Stuff_SaleAmount);
                item.Stuff_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Stuff_Description));
                // A checked HTML checkbox posts "on" and an unchecked one posts nothing, which
                // leaves the "" default and so gives false.
                item.Stuff_Archive = Stuff_Archive == "on";
                item.Stuff_IsPublic = Stuff_IsPublic == "on";
                item.Stuff_CheckStock = Stuff_CheckStock == "on";
                item.Stuff_IsAsset = Stuff_IsAsset == "on";

                // The extension is lowercased before the whitelist check, and a name with no
                // extension gives "", which is rejected; this runs before any file is deleted, so
                // a rejected upload leaves the stored picture untouched.
                if (Stuff_Picture != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(System.IO.Path.GetExtension(Stuff_Picture.FileName).ToLower()))
                {
                    TempData["Error"] = "فرمت فایل تصویر مجاز نیست.";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Stuff");
                }

                // An empty OldPicture means the form cleared the image, so the stored file is
                // removed even if no new picture is uploaded.
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(item.Stuff_Picture))
                {
                    DeletePictureFile(item.Stuff_Picture);
                }

                // After this line OldPicture is either "" (image cleared) or the stored path taken
                // from the record, never the posted text, so only a path the database holds is
                // ever passed on for deletion.
                OldPicture = string.IsNullOrEmpty(OldPicture) ? OldPicture : item.Stuff_Picture;
                item.Stuff_Picture = OldPicture;

                if (Stuff_Picture != null)
                {
                    // Uploads go into a per-day folder named year/MM/dd under /Files, which is
                    // created when missing.
                    string Directory = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string RealDirectory = "/Files/" + Directory;
                    if (!System.IO.Directory.Exists(Server.MapPath(RealDirectory)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(RealDirectory));
                    }

                    // The file name is "Stuff" followed by the hour, minute, second and
                    // millisecond plus the original extension, so two uploads in the same
                    // millisecond on the same day get the same name.
                    string newName = "Stuff" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Stuff_Picture.FileName);
                    Stuff_Picture.SaveAs(Server.MapPath(RealDirectory + "/" + newName));

                    // Only the part relative to /Files is stored, and DeletePictureFile later
                    // resolves it against that folder.
                    item.Stuff_Picture = Directory + "/" + newName;

                    // The old file is removed only after the new one is saved; when OldPicture is
                    // "" the path resolves to the /Files folder itself, which is not a file, so
                    // nothing is deleted.
                    DeletePictureFile(OldPicture);
                }

                if (Stuff_ID != "0")
                {
                    Str_Stuff.UpdateStr_Stuff(item);
                }
                else
                {
                    // Only inserts set the company, taken from the cookie, and a null branch;
                    // updates keep the values loaded from the stored record.
                    item.Stuff_Branch_Ref = null;
                    item.Stuff_Company_Ref = CompanyID;
                    Str_Stuff.InsertStr_Stuff(ref item);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Stuff");
        }

        /// <summary>
        /// Deletes a picture given its path relative to /Files, but only when the resolved path
        /// stays inside that folder and names an existing file.
        /// </summary>
        private void DeletePictureFile(string relativePath)
        {
            // The trailing separator stops the prefix test from matching a sibling folder whose
            // name only begins with "Files".
            string baseDir = System.IO.Path.GetFullPath(Server.MapPath("/Files")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments, so "../x.png" resolves outside baseDir and
            // fails the check below; a null path is treated as "".
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, relativePath ?? ""));
            if (fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(fullPath))
            {
                System.IO.File.Delete(fullPath);
            }
        }

        #endregion

        #region StuffGroup

        [Authorize(Roles = "Company")]
        public ActionResult GroupData()
        {
            List<Str_StuffGroup> model = new List<Str_StuffGroup>();
            ViewBag.StuffGroupID = 0;
            ViewBag.MaxCode = 0;

            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                var allList = Str_StuffGroup.SelectAllStr_StuffGroup(CompanyID, null, null);
                AddStuffGroup(ref model, allList, null);

                // Because the model is in parent-first order, its first entry is the first root
                // group, and 0 is used when the company has no groups.
                ViewBag.StuffGroupID = model.Count > 0 ? model.First().StuffGroup_ID : 0;
                // The suggested code for a new group is the company's highest group code plus one.
                ViewBag.MaxCode = Str_StuffGroup.SelectStr_StuffGroupMaxCode(CompanyID) + 1;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/Stuff/Group/Data.cshtml", model);
        }
        /// <summary>
        /// Walks the flat list depth-first, adding each group right before its descendants; for
        /// roots A and C where B's parent is A, the result is A, B, C. A group whose parent is not
        /// in the list is never reached and is left out.
        /// </summary>
        private void AddStuffGroup(ref List<Str_StuffGroup> model, List<Str_StuffGroup> groupList, long? parentId)
        {
            foreach (var group in groupList.Where(x => x.StuffGroup_Parent_Ref == parentId).ToList())
            {
                model.Add(group);
                AddStuffGroup(ref model, groupList, group.StuffGroup_ID);
            }
        }

        [Authorize(Roles = "Company")]
        public RedirectResult GroupDelete(long ID = 0)
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }
                // Ownership is checked by looking the ID up in the company's own group list
                // instead of loading the group directly.
                if (!Str_StuffGroup.SelectAllStr_StuffGroup(CompanyID, null, null).Any(x => x.StuffGroup_ID == ID))
                {
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                }

                string Temp = Str_StuffGroup.CanDeleteStuffGroup(ID);
                if (!string.IsNullOrEmpty(Temp))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Temp.Trim('-', ' ');
                }
                else
                {
                    Str_StuffGroup.DeleteStr_StuffGroup(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Every outcome, including errors, returns to the fixed group page; no returnUrl is
            // taken here.
            return Redirect("/Company/Stuff/Group/Data");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult GroupRegister(
            string StuffGroup_ID = "0",
            string StuffGroup_Parent_Ref = "0",
            string StuffGroup_Name = "",
            string StuffGroup_Code = "0"
            )
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                // Non-numeric ID or code values make the parse throw, and the error reaches
                // TempData before anything is written.
                if (Str_StuffGroup.ExistsStuffGroupCode(CompanyID, long.Parse(StuffGroup_ID), int.Parse(StuffGroup_Code)))
                {
                    TempData["Error"] = "کد تکراری است";
                    return Redirect("/Company/Stuff/Group/Data");
                }

                // The item is built only from form values and is not loaded first; for an update
                // only ID, name and code are set on it.
                Str_StuffGroup item = new Str_StuffGroup();
                item.StuffGroup_ID = long.Parse(StuffGroup_ID);
                item.StuffGroup_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(StuffGroup_Name));
                item.StuffGroup_Code = int.Parse(StuffGroup_Code);

                if (StuffGroup_ID != "0")
                {
                    Str_StuffGroup.UpdateStr_StuffGroup(item);
                }
                else
                {
                    item.StuffGroup_Company_Ref = CompanyID;
                    item.StuffGroup_Branch_Ref = null;
                    // The parent is set only on insert, and "0" leaves it null, which makes the
                    // new group a root for AddStuffGroup.
                    if (StuffGroup_Parent_Ref != "0")
                    {
                        item.StuffGroup_Parent_Ref = int.Parse(StuffGroup_Parent_Ref);
                    }
                    Str_StuffGroup.InsertStr_StuffGroup(ref item);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Stuff/Group/Data");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult GroupComboBox(long ID = 0, string All = "No")
        {
            List<Str_StuffGroup> model = new List<Str_StuffGroup>();

            ViewBag.GroupID = 0;
            ViewBag.All = All;

            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                var allList = Str_StuffGroup.SelectAllStr_StuffGroup(CompanyID, null, null);
                AddStuffGroup(ref model, allList, null);
                // The first root group becomes the default selection, the same way GroupData picks
                // it.
                ViewBag.GroupID = model.Count > 0 ? model.First().StuffGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/Stuff/Group/ComboBox.cshtml", model);
        }

        #endregion

    }
}
