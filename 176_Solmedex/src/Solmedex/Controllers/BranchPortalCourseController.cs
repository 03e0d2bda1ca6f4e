/*
 * Serves the branch portal's course section, where a user in the Branch role manages four nested
 * levels: group types, groups under a type, courses under a group and resources under a course.
 * Each list action loads the children of the parent ID it receives, renders a fixed view and puts
 * the first child's ID in ViewBag for the next level. Each register action builds an entity from
 * form fields and stores any uploaded image under a dated folder with a thumbnail. It inserts when
 * the ID field is "0" and updates otherwise. Every action catches any exception and passes its
 * message through TempData, so a failure still ends in a normal view or redirect.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchPortalCourseController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts empty so the view still gets a usable list when the lookup below throws.
            List<Por_CourseGroupType> list = new List<Por_CourseGroupType>();

            // Preset to 0 so the view has a type ID even on failure.
            ViewBag.TypeID = 0;
            try
            {
                // Company and branch come from the decrypted auth cookie. With no cookie, or with
                // empty values, both stay 0 and the query runs with zeros.
                long Company = 0, Branch = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    // long.Parse throws on a non-numeric value; the catch below turns that into an
                    // error message.
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        Company = long.Parse(authCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                        Branch = long.Parse(authCookie["BranchID"]);
                }

                list = Por_CourseGroupType.SelectAllPor_CourseGroupType(Company, Branch);
                // The first type's ID preselects a type in the view; an empty list gives 0.
                ViewBag.TypeID = list.Count > 0 ? list.First().CourseGroupType_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The view is given by full path because it sits under Views/BranchPortal/Course, not
            // the folder the controller name would imply.
            return View("~/Views/BranchPortal/Course/Index.cshtml", list);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult GroupTypeDelete(long ID = 0)
        {
            try
            {
                long Company = 0, Branch = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        Company = long.Parse(authCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                        Branch = long.Parse(authCookie["BranchID"]);
                }

                // Deletion goes ahead only when ID is among the types returned for the cookie's
                // company and branch. For example, ID 12 missing from that list throws, the
                // message lands in TempData and nothing is deleted.
                if (!Por_CourseGroupType.SelectAllPor_CourseGroupType(Company, Branch).Any(x => x.CourseGroupType_ID == ID))
                    throw new Exception("دسترسی مجاز نیست.");

                Por_CourseGroupType.DeletePor_CourseGroupType(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Portal/Course");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult GroupTypeRegister(string CourseGroupType_ID = "0", string CourseGroupType_Name = "", string CourseGroupType_Active = "")
        {
            try
            {
                var PorCourseGroupType = new Por_CourseGroupType();
                // A non-numeric ID throws FormatException here, before anything is saved.
                PorCourseGroupType.CourseGroupType_ID = long.Parse(CourseGroupType_ID);
                PorCourseGroupType.CourseGroupType_Name = CourseGroupType_Name;
                // A checked HTML checkbox without a value attribute posts "on"; an unchecked one
                // posts nothing, so the default "" gives false.
                PorCourseGroupType.CourseGroupType_Active = CourseGroupType_Active == "on";

                // The raw string picks the path: "0" inserts a new row, any other value updates
                // the row with that ID.
                if (CourseGroupType_ID != "0")
                    Por_CourseGroupType.UpdatePor_CourseGroupType(PorCourseGroupType);
                else
                {
                    // Only the insert path reads the cookie and stamps company and branch on the
                    // new row. The update path sends the object without setting them.
                    long Company = 0, Branch = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        System.Web.HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                        if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                            Company = long.Parse(authCookie["CompanyID"]);

                        if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                            Branch = long.Parse(authCookie["BranchID"]);
                    }

                    PorCourseGroupType.CourseGroupType_Company_Ref = Company;
                    PorCourseGroupType.CourseGroupType_Branch_Ref = Branch;

                    Por_CourseGroupType.InsertPor_CourseGroupType(ref PorCourseGroupType);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Portal/Course");
        }


        /// گروه


        [Authorize(Roles = "Branch")]
        public ActionResult GroupData(long ID = 0)
        {
            List<Por_CourseGroup> list = new List<Por_CourseGroup>();

            // TypeID echoes the parent type the groups belong to; GroupID stays 0 unless a group
            // is found.
            ViewBag.TypeID = ID;
            ViewBag.GroupID = 0;
            try
            {
                list = Por_CourseGroup.SelectAllPor_CourseGroup(ID);
                // The first group's ID, or 0 on an empty list, drives the next level in the view.
                ViewBag.GroupID = list.Count > 0 ? list.First().CourseGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/Course/Group.cshtml", list);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult GroupDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The record is read before deletion because its stored image path is needed to
                // remove the file.
                var item = QuameTia.Por_CourseGroup.SelectPor_CourseGroup(ID);
                // The stored path is relative to /Files. DeleteFromFiles removes it only if it
                // resolves inside that folder and exists.
                DeleteFromFiles("/Files/" + item.CourseGroup_Image);

                Por_CourseGroup.DeletePor_CourseGroup(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Only a local returnUrl is followed; anything else, including an empty one, falls
            // back to the course index.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Course");
        }

        /// <summary>
        /// Request validation is off so posted fields such as the description may contain HTML
        /// markup without the request being rejected.
        /// </summary>
        [ValidateInput(false)]
        [Authorize(Roles = "Branch")]
        public RedirectResult GroupRegister(string CourseGroup_ID = "0", string CourseGroup_CourseGroupType_Ref = "0", string CourseGroup_Name = "", string CourseGroup_Description = "", string CourseGroup_Active = "", string OldPicture = "", HttpPostedFileBase CourseGroup_Image = null, string returnUrl = "")
        {
            try
            {
                var item = new Por_CourseGroup();

                item.CourseGroup_ID = long.Parse(CourseGroup_ID);
                item.CourseGroup_Name = CourseGroup_Name;
                item.CourseGroup_CourseGroupType_Ref = long.Parse(CourseGroup_CourseGroupType_Ref);
                item.CourseGroup_Description = CourseGroup_Description;
                // The previous image path is kept unless a new upload replaces it below.
                item.CourseGroup_Image = OldPicture;
                item.CourseGroup_Active = CourseGroup_Active == "on";
                if (CourseGroup_Image != null)
                {
                    // Uploads go into a year/month/day folder with zero-padded month and day, so
                    // month 3 day 7 ends in "/03/07".
                    var dirName = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    var pathForSaving = "/Files/" + dirName;
                    if (!System.IO.Directory.Exists(Server.MapPath(pathForSaving))) { System.IO.Directory.CreateDirectory(Server.MapPath(pathForSaving)); }

                    // The extension is checked before SaveAs. A rejected file throws, so no file
                    // is written and no database call is made.
                    if (!IsAllowedImage(CourseGroup_Image.FileName))
                        throw new Exception("نوع فایل مجاز نیست.");
                    // Name is prefix plus hhmmssfff plus the original extension. An upload at
                    // 9:05:07.042 named photo.PNG becomes CourseGroup090507042.PNG.
                    var FileName = "CourseGroup" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(CourseGroup_Image.FileName);
                    CourseGroup_Image.SaveAs(Server.MapPath(pathForSaving + "/" + FileName));
                    if (!System.IO.Directory.Exists(Server.MapPath(pathForSaving + "/Thumb"))) { System.IO.Directory.CreateDirectory(Server.MapPath(pathForSaving + "/Thumb")); }
                    // Writes a thumbnail with the same name into the Thumb subfolder, passing 100
                    // as the last argument.
                    QuameTia.GlobalFunctions.MakeThumb(Server.MapPath(pathForSaving + "/" + FileName), Server.MapPath(pathForSaving + "/Thumb/" + FileName), 100);
                    // Stored relative to /Files, the same form as OldPicture, so later deletes can
                    // prefix "/Files/" again.
                    item.CourseGroup_Image = dirName + "/" + FileName;

                    // After the new file is saved, the old image and the thumbnail path GetThumb
                    // derives from it are removed through the same /Files-bounded delete.
                    DeleteFromFiles("/Files/" + OldPicture);
                    var ThumbName = QuameTia.GlobalFunctions.GetThumb("/Files/" + OldPicture);
                    DeleteFromFiles(ThumbName);
                }
                // As with group types, "0" inserts and any other ID updates.
                if (CourseGroup_ID != "0")
                    Por_CourseGroup.UpdatePor_CourseGroup(item);
                else
                    Por_CourseGroup.InsertPor_CourseGroup(ref item);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Course");
        }


        /// منبع


        [Authorize(Roles = "Branch")]
        public ActionResult ResourceData(long ID = 0)
        {
            List<Por_CourseResource> list = new List<Por_CourseResource>();

            // CourseID holds the parent course whose resources are listed, so the view can link
            // new resources to it.
            ViewBag.CourseID = ID;
            try
            {
                list = Por_CourseResource.SelectAllPor_CourseResource(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/Course/Resource.cshtml", list);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult ResourceDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Read first to get the image path; the file goes before the row is deleted.
                var item = QuameTia.Por_CourseResource.SelectPor_CourseResource(ID);
                DeleteFromFiles("/Files/" + item.CourseResource_Image);

                Por_CourseResource.DeletePor_CourseResource(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Course");
        }

        [ValidateInput(false)]
        [Authorize(Roles = "Branch")]
        public RedirectResult ResourceRegister(string CourseResource_ID = "0", string CourseResource_Course_Ref = "0", string CourseResource_Name = "", string CourseResource_Text = "", string CourseResource_Active = "", string OldPicture = "", HttpPostedFileBase CourseResource_Image = null, string returnUrl = "")
        {
            try
            {
                // Mirrors GroupRegister: same parsing, checkbox handling, dated upload folder,
                // thumbnail and old-image cleanup, with the "Resource" file prefix.
                var item = new Por_CourseResource();

                item.CourseResource_ID = long.Parse(CourseResource_ID);
                item.CourseResource_Name = CourseResource_Name;
                item.CourseResource_Course_Ref = long.Parse(CourseResource_Course_Ref);
                item.CourseResource_Text = CourseResource_Text;
                item.CourseResource_Image = OldPicture;
                // True only when the checkbox posted "on".
                item.CourseResource_Active = CourseResource_Active == "on";
                if (CourseResource_Image != null)
                {
                    var dirName = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    var pathForSaving = "/Files/" + dirName;
                    if (!System.IO.Directory.Exists(Server.MapPath(pathForSaving))) { System.IO.Directory.CreateDirectory(Server.MapPath(pathForSaving)); }

                    if (!IsAllowedImage(CourseResource_Image.FileName))
                        throw new Exception("نوع فایل مجاز نیست.");
                    // For example, an upload at 14:30:00.005 named a.jpg becomes
                    // Resource143000005.jpg.
                    var FileName = "Resource" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(CourseResource_Image.FileName);
                    CourseResource_Image.SaveAs(Server.MapPath(pathForSaving + "/" + FileName));
                    if (!System.IO.Directory.Exists(Server.MapPath(pathForSaving + "/Thumb"))) { System.IO.Directory.CreateDirectory(Server.MapPath(pathForSaving + "/Thumb")); }
                    QuameTia.GlobalFunctions.MakeThumb(Server.MapPath(pathForSaving + "/" + FileName), Server.MapPath(pathForSaving + "/Thumb/" + FileName), 100);
                    item.CourseResource_Image = dirName + "/" + FileName;

                    // The old image and its thumbnail are removed only when a replacement was
                    // uploaded.
                    DeleteFromFiles("/Files/" + OldPicture);
                    var ThumbName = QuameTia.GlobalFunctions.GetThumb("/Files/" + OldPicture);
                    DeleteFromFiles(ThumbName);
                }
                // "0" inserts a new resource; any other ID updates the existing one.
                if (CourseResource_ID != "0")
                    Por_CourseResource.UpdatePor_CourseResource(item);
                else
                    Por_CourseResource.InsertPor_CourseResource(ref item);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Course");
        }


        /// دوره


        [Authorize(Roles = "Branch")]
        public ActionResult Data(long ID = 0)
        {
            List<Por_Course> list = new List<Por_Course>();

            // Both IDs start as the group ID received; CourseID is then replaced by the first
            // course's ID, or 0 when the group has none.
            ViewBag.GroupID = ID;
            ViewBag.CourseID = ID;
            try
            {
                list = QuameTia.Por_Course.SelectAllPor_Course(ID);
                ViewBag.CourseID = list.Count > 0 ? list.First().Course_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/Course/Data.cshtml", list);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                var item = QuameTia.Por_Course.SelectPor_Course(ID);
                // Removes the course's main image before its row is deleted.
                DeleteFromFiles("/Files/" + item.Course_Image);

                Por_Course.DeletePor_Course(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Course");
        }

        [ValidateInput(false)]
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Course_ID = "0", string Course_CourseGroup_Ref = "0", string Course_Name = "", string Course_Description = "", string Course_Active = "", string OldPicture = "", HttpPostedFileBase Course_Image = null, string returnUrl = "")
        {
            try
            {
                var item = new Por_Course();

                // The parent group ref is parsed up front, so a non-numeric value fails before any
                // upload is stored.
                item.Course_ID = long.Parse(Course_ID);
                item.Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                item.Course_Name = Course_Name;
                item.Course_Description = Course_Description;
                item.Course_Image = OldPicture;
                item.Course_Active = Course_Active == "on";
                if (Course_Image != null)
                {
                    var dirName = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    var pathForSaving = "/Files/" + dirName;
                    if (!System.IO.Directory.Exists(Server.MapPath(pathForSaving))) { System.IO.Directory.CreateDirectory(Server.MapPath(pathForSaving)); }

                    if (!IsAllowedImage(Course_Image.FileName))
                        throw new Exception("نوع فایل مجاز نیست.");
                    // Same naming scheme with prefix "Course": hhmmssfff plus the uploaded
                    // extension.
                    var FileName = "Course" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Course_Image.FileName);
                    Course_Image.SaveAs(Server.MapPath(pathForSaving + "/" + FileName));
                    if (!System.IO.Directory.Exists(Server.MapPath(pathForSaving + "/Thumb"))) { System.IO.Directory.CreateDirectory(Server.MapPath(pathForSaving + "/Thumb")); }
                    QuameTia.GlobalFunctions.MakeThumb(Server.MapPath(pathForSaving + "/" + FileName), Server.MapPath(pathForSaving + "/Thumb/" + FileName), 100);
                    item.Course_Image = dirName + "/" + FileName;

                    // Old files are deleted only when a new image replaced them; otherwise
                    // OldPicture stays on the record.
                    DeleteFromFiles("/Files/" + OldPicture);
                    var ThumbName = QuameTia.GlobalFunctions.GetThumb("/Files/" + OldPicture);
                    DeleteFromFiles(ThumbName);
                }
                // Update for an existing ID, insert for "0".
                if (Course_ID != "0")
                    Por_Course.UpdatePor_Course(item);
                else
                {
                    item.Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                    Por_Course.InsertPor_Course(ref item);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Course");
        }

        private void DeleteFromFiles(string virtualPath)
        {
            // The /Files root is normalised to end in exactly one separator. Because of that, a
            // sibling folder such as FilesOld cannot pass the prefix test below.
            var root = System.IO.Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments, so "/Files/../web.config" maps outside the root
            // and is skipped.
            var fullPath = System.IO.Path.GetFullPath(Server.MapPath(virtualPath));
            // The prefix test ignores case. A missing file is skipped silently, so deleting an
            // already removed image does not throw.
            if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(fullPath))
                System.IO.File.Delete(fullPath);
        }

        private static bool IsAllowedImage(string fileName)
        {
            // A null name becomes "", and the extension is lower-cased before the check. "a.JPG"
            // gives ".jpg" and is accepted; "a.jpg.exe" gives ".exe" and is rejected.
            var ext = (System.IO.Path.GetExtension(fileName ?? "") ?? "").ToLowerInvariant();
            // Only these five extensions pass; anything else, including a name without an
            // extension, returns false.
            return new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(ext);
        }
    }
}
