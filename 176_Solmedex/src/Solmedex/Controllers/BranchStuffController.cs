/*
 * Serves branch-role users who manage stock items and their hierarchical groups, through pages,
 * partial lists, combo boxes and register or delete actions that redirect back. Every action first
 * reads the company and branch IDs (and, in one action, the year) from the decrypted "Solmedex"
 * cookie. These default to 0 when the cookie or a value is missing, and they scope every query and
 * ownership check. Results reach the next request through TempData "Message" or "Error". Any
 * exception, including a parse failure, is caught and its message is put in "Error" instead of
 * propagating. Item pictures are saved under /Files in dated folders, the relative path is stored
 * on the item, and DeletePicture removes files only inside /Files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using QuameTia;
namespace Solmedex.Controllers
{
    public class BranchStuffController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/Branch/Stuff/Index.cshtml");
        }
        /// <summary>
        /// Lists the items of group ID for this branch and proposes the next item code.
        /// ViewBag.NewCode stays "1" when the branch has no code yet or when loading fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Str_Stuff> model = new List<Str_Stuff>();
            ViewBag.StuffGroupID = ID;
            ViewBag.NewCode = "1";
            try
            {
                // A missing cookie or empty values leave both IDs at 0, so the queries then run
                // for company 0 and branch 0. A non-numeric value makes Int64.Parse throw into the
                // catch.
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = Int64.Parse(cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = Int64.Parse(cookie["CompanyID"]);
                }
                model = Str_Stuff.SelectAllStr_Stuff(companyId, branchId, ID);
                var maxCode = Str_Stuff.SelectStuffMaxCode(companyId, branchId);
                if (!String.IsNullOrEmpty(maxCode))
                {
                    // Every run of digits in the highest code is incremented on its own: "A-099"
                    // gives "A-100" and "12B7" gives "13B8". Leading zeros are not kept, so
                    // "A-009" gives "A-10". Decimal parsing lets runs longer than a long still be
                    // incremented, and F0 prints them without a fraction.
                    ViewBag.NewCode = Regex.Replace(maxCode, @"\d+", m => (Decimal.Parse(m.Value) + 1).ToString("F0"));
                }
            }
            catch (Exception ex)
            {
                // The partial still renders with whatever model was assigned before the failure,
                // usually the empty list.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Stuff/Data.cshtml", model);
        }

        /// <summary>
        /// With a nonzero ID the list holds the items of that group. With ID 0 it holds all of the
        /// branch's items for the cookie's year. All is passed to the view unchanged.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(long ID = 0, string All = "No")
        {
            List<Str_Stuff> model = new List<Str_Stuff>();
            ViewBag.All = All;
            try
            {
                long branchId = 0;
                long companyId = 0;
                long yearId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = Int64.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = Int64.Parse(cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                        yearId = Int64.Parse(cookie["YearID"]);
                }
                if (ID != 0)
                {
                    model = Str_Stuff.SelectAllStr_Stuff(companyId, branchId, ID);
                }
                else
                    model = Str_Stuff.SelectAllBranchStuff( companyId,  branchId, yearId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Stuff/ComboBox.cshtml", model);
        }

        /// <summary>
        /// Deletes an item only when it belongs to the caller's company and branch and nothing else
        /// uses it, then redirects.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = Int64.Parse(cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = Int64.Parse(cookie["CompanyID"]);
                }
                var owned = Str_Stuff.SelectStr_Stuff(ID);
                // A missing record and a record from another company or branch get the same
                // message. Both IDs must match.
                if (owned == null || owned.Stuff_Company_Ref != companyId || owned.Stuff_Branch_Ref != branchId)
                {
                    TempData["Error"] = "دسترسی به این اطلاعات مجاز نیست.";
                    // Url.IsLocalUrl rejects off-site absolute targets and empty ones, and those
                    // fall back to the item page.
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Stuff");
                }
                // A non-empty result describes what still uses the item. Trim strips leading and
                // trailing dashes and spaces before the text is appended to the message.
                var error = Str_Stuff.CanDeleteStuff(ID);
                if (!string.IsNullOrEmpty(error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new[] { '-', ' ' });
                }
                else
                {
                    var model = Str_Stuff.SelectStr_Stuff(ID);
                    // The picture file is removed before the row. DeletePicture ignores paths
                    // outside /Files and files that no longer exist.
                    DeletePicture(model.Stuff_Picture);

                    Str_Stuff.DeleteStr_Stuff(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Stuff");
        }

        /// <summary>
        /// Inserts when Stuff_ID is "0" and updates otherwise. Numeric fields arrive as strings and
        /// are parsed here, so an empty or malformed Stuff_SaleAmount, Stuff_ID or group reference
        /// throws into the catch and nothing is saved.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Stuff_StuffGroup_Ref = "0", string Stuff_ID = "0", string Stuff_Name = "", string Stuff_Code = "",string Stuff_BarCode="", string Stuff_SaleAmount = "", string Stuff_Description = "", string Stuff_IsPublic = "", string Stuff_CheckStock = "", string Stuff_Archive = "", string Stuff_IsAsset = "",string OldPicture="", HttpPostedFileBase Stuff_Picture = null, string returnUrl = "/Branch/Stuff/Data")
        {
            try
            {
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = Int64.Parse(cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = Int64.Parse(cookie["CompanyID"]);
                }

                // The code is checked together with the item's ID, company and branch. A true
                // result stops before any change and reports a duplicate code.
                if (Str_Stuff.ExistsStuffCode(Stuff_Code, long.Parse(Stuff_ID), companyId, branchId))
                {
                    TempData["Error"] = "کد کالا تکراری است";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Stuff");
                }


                var model = new Str_Stuff();

                if (Stuff_ID != "0")
                    model = Str_Stuff.SelectStr_Stuff(Int64.Parse(Stuff_ID));
                // Editing an item of another company or branch throws. The catch turns this into
                // the Error message, and no change is saved.
                if (Stuff_ID != "0" && (model.Stuff_Company_Ref != companyId || model.Stuff_Branch_Ref != branchId))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");

                // Assigning the ID matters for new items, where the model starts empty. For
                // updates it repeats the loaded value.
                model.Stuff_ID = Int64.Parse(Stuff_ID);
                model.Stuff_StuffGroup_Ref = long.Parse(Stuff_StuffGroup_Ref);
                // Text fields are normalised: Persian and Arabic digits become ASCII digits, then
                // Arabic letters are mapped to their Persian forms. The barcode gets only the
                // digit conversion.
                model.Stuff_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Stuff_Name));
                model.Stuff_Code = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Stuff_Code));
                model.Stuff_BarCode = GlobalFunctions.PersianArabicNumberToEnglish(Stuff_BarCode);
                model.Stuff_SaleAmount = decimal.Parse(Stuff_SaleAmount);
                model.Stuff_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Stuff_Description));
                // HTML checkboxes post "on" only when ticked and send nothing otherwise, so an
                // absent field means false.
                model.Stuff_Archive = Stuff_Archive == "on";
                model.Stuff_IsPublic = Stuff_IsPublic == "on";
                model.Stuff_CheckStock = Stuff_CheckStock == "on";
                model.Stuff_IsAsset = Stuff_IsAsset == "on";
                // An empty OldPicture means the form no longer keeps the stored picture, so that
                // file is deleted now.
                if (String.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(model.Stuff_Picture))
                    DeletePicture(model.Stuff_Picture);

                // After this line OldPicture is either empty or the stored path, never the posted
                // text. So model.Stuff_Picture keeps the stored picture only when the form kept
                // it.
                OldPicture = String.IsNullOrEmpty(OldPicture) ? OldPicture : model.Stuff_Picture;
                model.Stuff_Picture = OldPicture;

                if (Stuff_Picture != null)
                {
                    // Only the listed image extensions are accepted, compared in lower case. A
                    // missing extension becomes an empty string and is rejected.
                    var pictureExt = (Path.GetExtension(Stuff_Picture.FileName) ?? "").ToLowerInvariant();
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(pictureExt))
                    {
                        TempData["Error"] = "فرمت فایل تصویر مجاز نیست.";
                        return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Stuff");
                    }
                    // The folder is year/month/day, with two-digit month and day, and it is
                    // created on the first upload into it.
                    var dirPath = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string dir = "/Files/" + dirPath;
                    if (!System.IO.Directory.Exists(Server.MapPath(dir)))
                        System.IO.Directory.CreateDirectory(Server.MapPath(dir));

                    // The name is "Stuff" plus the two-digit hour, minute and second and the
                    // three-digit millisecond, followed by the original extension in its original
                    // case. An upload of x.PNG at 14:05:09.007 is saved as Stuff140509007.PNG.
                    var nameExtension = "Stuff" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(Stuff_Picture.FileName);
                    Stuff_Picture.SaveAs(Server.MapPath(dir + "/" + nameExtension));
                    // Only the path relative to /Files is stored, and DeletePicture adds the
                    // /Files prefix again.
                    model.Stuff_Picture = dirPath + "/" + nameExtension;

                    // The previous picture is removed only after the new file has been written.
                    DeletePicture(OldPicture);
                }

                if (Stuff_ID != "0")
                {
                    Str_Stuff.UpdateStr_Stuff(model);
                }
                else
                {
                    // Company and branch come from the cookie only on insert. An update keeps the
                    // values loaded from the existing row.
                    model.Stuff_Branch_Ref = branchId;
                    model.Stuff_Company_Ref = companyId;
                    Str_Stuff.InsertStr_Stuff(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Stuff");

        }

        /// <summary>
        /// Builds the group page with the groups ordered as a tree.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GroupData()
        {
            List<Str_StuffGroup> model =new List<Str_StuffGroup>();
            ViewBag.StuffGroupID = 0;
            ViewBag.MaxCode = 0;
            try
            {
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = Int64.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = Int64.Parse(cookie["BranchID"]);
                }
                var data = Str_StuffGroup.SelectAllStr_StuffGroup(companyId, branchId);
                // Starting from a null parentId puts each root group first, followed by its
                // descendants.
                AddStuffGroup(ref model, data, null);

                    // The first group in tree order becomes the preselected group, or 0 when there
                    // are none.
                    ViewBag.StuffGroupID = model.Count > 0 ? model.First().StuffGroup_ID : 0;

                // The suggested code is one above the company-wide maximum group code. It stays 0
                // if loading fails.
                ViewBag.MaxCode = Str_StuffGroup.SelectStr_StuffGroupMaxCode(companyId) + 1;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Stuff/Group/Data.cshtml", model);
        }

        /// <summary>
        /// Resolves the path under /Files and deletes the file only when the full path starts with
        /// the /Files folder plus a separator. Segments such as .. that lead outside are therefore
        /// ignored, and a sibling folder such as FilesOld does not count as inside.
        /// </summary>
        private void DeletePicture(string picture)
        {
            var baseDir = Path.GetFullPath(Server.MapPath("/Files")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Server.MapPath("/Files/" + picture));
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                return;
            if (System.IO.File.Exists(fullPath))
                System.IO.File.Delete(fullPath);
        }

        /// <summary>
        /// Walks depth-first in pre-order. For groups A (root), B (parent A), C (root) and D
        /// (parent B), the result is A, B, D, C. Groups whose parent is not in groupList are never
        /// reached and are left out.
        /// </summary>
        private void AddStuffGroup(ref List<Str_StuffGroup> model, List<Str_StuffGroup> groupList, long? parentId)
        {
            foreach (var group in groupList.Where(x => x.StuffGroup_Parent_Ref == parentId).ToList())
            {
                model.Add(group);
                AddStuffGroup(ref model, groupList, group.StuffGroup_ID);
            }
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult GroupDelete(long ID = 0)
        {
            try
            {
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = Int64.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = Int64.Parse(cookie["BranchID"]);
                }
                // Ownership is proved by the group appearing in the caller's company and branch
                // list. Otherwise nothing is deleted.
                if (!Str_StuffGroup.SelectAllStr_StuffGroup(companyId, branchId).Any(x => x.StuffGroup_ID == ID))
                {
                    TempData["Error"] = "دسترسی به این اطلاعات مجاز نیست.";
                    return Redirect("/Branch/Stuff/Group/Data");
                }
                // A non-empty result lists what still uses the group and blocks deletion.
                // Surrounding dashes and spaces are trimmed from it.
                var error = Str_StuffGroup.CanDeleteStuffGroup(ID);
                if (!string.IsNullOrEmpty(error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new[] { '-', ' ' });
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
            return Redirect("/Branch/Stuff/Group/Data");
        }

        /// <summary>
        /// Inserts when StuffGroup_ID is "0" and updates otherwise. The code must parse as an int,
        /// and it is checked for duplicates before anything is saved.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult GroupRegister(string StuffGroup_ID = "0", string StuffGroup_Parent_Ref = "0", string StuffGroup_Name = "", string StuffGroup_Code = "0")
        {
            try
            {
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = Int64.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = Int64.Parse(cookie["BranchID"]);
                }


                // The duplicate check receives only the company, not the branch, which matches the
                // company-wide maximum behind the suggested code in GroupData.
                if (Str_StuffGroup.ExistsStuffGroupCode(companyId, long.Parse(StuffGroup_ID), int.Parse(StuffGroup_Code)))
                {
                    TempData["Error"] = "کد تکراری است";
                    return Redirect("/Branch/Stuff/Group/Data");
                }

                var model = new Str_StuffGroup();
                model.StuffGroup_ID = Int64.Parse(StuffGroup_ID);
                model.StuffGroup_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(StuffGroup_Name));
                model.StuffGroup_Code = int.Parse(StuffGroup_Code);
                // The update path sets only the ID, name and code on a fresh object. Company,
                // branch and parent are assigned only when inserting.
                if (StuffGroup_ID != "0")
                {
                    Str_StuffGroup.UpdateStr_StuffGroup(model);
                }
                else
                {
                    model.StuffGroup_Company_Ref = companyId;
                    model.StuffGroup_Branch_Ref = branchId;
                    // A parent of "0" means a root group and leaves the parent reference unset.
                    if (StuffGroup_Parent_Ref != "0")
                        model.StuffGroup_Parent_Ref = int.Parse(StuffGroup_Parent_Ref);
                    Str_StuffGroup.InsertStr_StuffGroup(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Stuff/Group/Data");

        }

        /// <summary>
        /// Returns the branch's groups in the order the query gives, not in tree order. All,
        /// AllText and ControlID only configure the view, and GroupID preselects the first group,
        /// or 0 when there are none.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult GroupComboBox(long ID = 0, string All ="No" , string AllText ="همه" , string ControlID ="StuffGroup")
        {
            List<Str_StuffGroup> model = new List<Str_StuffGroup>();
            ViewBag.GroupID = 0;
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            try
            {
                long branchId = 0;
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = Int64.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = Int64.Parse(cookie["BranchID"]);
                }
                model = Str_StuffGroup.SelectAllStr_StuffGroup(companyId, branchId);

                ViewBag.GroupID = model.Count > 0 ? model.First().StuffGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Stuff/Group/ComboBox.cshtml", model);
        }
    }
}
