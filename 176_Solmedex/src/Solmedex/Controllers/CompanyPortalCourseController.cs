/*
 * Lets a signed-in company manage a four-level hierarchy of course group types, groups, courses
 * and course resources, each child pointing to its parent by a reference ID. Listing actions load
 * one level's rows for a parent ID and render a view, while Register actions insert when the
 * posted ID is the string "0" and otherwise update, and Delete actions remove the stored image and
 * then the row. Ownership is checked by walking upward from course to group to type and testing
 * the type against the list loaded for the company ID held in the decrypted site cookie. Every
 * action catches all exceptions and puts the message in TempData["Error"], with success text in
 * TempData["Message"], before redirecting to a local returnUrl or the portal course page. Uploaded
 * images are saved under /Files/year/month/day, with a thumbnail of the same name in a Thumb
 * subfolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyPortalCourseController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Defaults are set before the try so the view still gets an empty list and a TypeID of
            // 0 when the lookup throws.
            var dataList = new List<Por_CourseGroupType>();
            ViewBag.TypeID = 0;

            try
            {
                // CompanyID stays 0 when the cookie is absent or has no CompanyID value; a
                // non-numeric value makes long.Parse throw, and the catch below reports it.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }
                dataList = Por_CourseGroupType.SelectAllPor_CourseGroupType(CompanyID, null, null);
                // Preselects the first type for the view: with type IDs [7, 9] TypeID becomes 7,
                // and with no rows it stays 0.
                ViewBag.TypeID = dataList.Count > 0 ? dataList.First().CourseGroupType_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The full view path is given because the view sits under CompanyPortal/Course rather
            // than the default folder for this controller's name.
            return View("~/Views/CompanyPortal/Course/Index.cshtml", dataList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult GroupTypeDelete(long ID = 0)
        {
            try
            {
                // The ID must appear in the current company's own type list; the default ID 0 or
                // an unknown ID fails here, and the delete never runs.
                if (!OwnsGroupType(ID))
                {
                    // The exception carries a fixed message, which the catch block copies into
                    // TempData["Error"].
                    throw new Exception("دسترسی مجاز نیست.");
                }
                // Only the type row is deleted here; no files are touched, because types have no
                // image.
                Por_CourseGroupType.DeletePor_CourseGroupType(ID);

                TempData["Message"] = "اطلاعات حذف شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Portal/Course");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult GroupTypeRegister(string CourseGroupType_ID = "0", string CourseGroupType_Name = "", string CourseGroupType_Active = "")
        {
            try
            {
                var info = new Por_CourseGroupType();
                // A non-numeric ID makes long.Parse throw, and the user sees that exception's
                // message.
                info.CourseGroupType_ID = long.Parse(CourseGroupType_ID);
                info.CourseGroupType_Name = CourseGroupType_Name;
                // An HTML checkbox posts "on" only when it is checked, so a missing or empty value
                // means inactive.
                info.CourseGroupType_Active = CourseGroupType_Active == "on";

                // The choice between insert and update is an exact string test against "0", not a
                // numeric one.
                if (CourseGroupType_ID != "0")
                {
                    if (!OwnsGroupType(info.CourseGroupType_ID))
                    {
                        throw new Exception("دسترسی مجاز نیست.");
                    }
                    Por_CourseGroupType.UpdatePor_CourseGroupType(info);
                }
                else
                {
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookie["CompanyID"]);
                        }
                    }
                    // The company reference is set only for new rows, using the same cookie lookup
                    // as Index.
                    info.CourseGroupType_Company_Ref = CompanyID;

                    // info is passed by ref so the insert method can replace or fill in the
                    // object.
                    Por_CourseGroupType.InsertPor_CourseGroupType(ref info);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Portal/Course");
        }

        [Authorize(Roles = "Company")]
        public ActionResult GroupData(long ID = 0)
        {
            var dataList = new List<Por_CourseGroup>();
            // ID here is a group type ID, and TypeID sends it back to the view; GroupID then
            // preselects the first group, or 0 when there are none.
            ViewBag.TypeID = ID;
            ViewBag.GroupID = 0;

            try
            {
                dataList = Por_CourseGroup.SelectAllPor_CourseGroup(ID, null);
                ViewBag.GroupID = dataList.Count > 0 ? dataList.First().CourseGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/CompanyPortal/Course/Group.cshtml", dataList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult GroupDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The row is read before it is deleted to get its parent type and its image path;
                // a missing row gives null, the property access throws, and the catch reports it.
                var dataInfo = Por_CourseGroup.SelectPor_CourseGroup(ID);
                if (!OwnsGroupType(dataInfo.CourseGroup_CourseGroupType_Ref))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                // The check confines deletion to paths under /Files; an empty image value points
                // to the /Files/ folder itself, File.Exists is false, and nothing is deleted.
                if (FileExistsInFiles("/Files/" + dataInfo.CourseGroup_Image))
                {
                    System.IO.File.Delete(Server.MapPath("/Files/" + dataInfo.CourseGroup_Image));
                }

                Por_CourseGroup.DeletePor_CourseGroup(ID);

                TempData["Message"] = "اطلاعات حذف شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // IsLocalUrl rejects empty and off-site return URLs, so those fall back to the portal
            // course page.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Course");

        }

        [ValidateInputAttribute(false)]
        [Authorize(Roles = "Company")]
        public RedirectResult GroupRegister(string CourseGroup_ID = "0", string CourseGroup_CourseGroupType_Ref = "0", string CourseGroup_Name = "", string CourseGroup_Description = "",
            string CourseGroup_Active = "", string OldPicture = "", HttpPostedFileBase CourseGroup_Image = null, string returnUrl = "")
        {
            try
            {
                var info = new Por_CourseGroup();
                info.CourseGroup_ID = long.Parse(CourseGroup_ID);
                info.CourseGroup_Name = CourseGroup_Name;
                info.CourseGroup_CourseGroupType_Ref = long.Parse(CourseGroup_CourseGroupType_Ref);
                info.CourseGroup_Description = CourseGroup_Description;
                // For an update, both the stored group and the posted parent type must belong to
                // the company, so moving a group to another company's type fails here.
                if (CourseGroup_ID != "0" && (!OwnsGroup(info.CourseGroup_ID) || !OwnsGroupType(info.CourseGroup_CourseGroupType_Ref)))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                // OldPicture only signals that an image already exists: when it is non-empty on an
                // update, it is replaced with the image path stored in the database, so the posted
                // text is never used as a path, and for inserts it becomes "".
                OldPicture = CourseGroup_ID != "0" && !string.IsNullOrEmpty(OldPicture) ? Por_CourseGroup.SelectPor_CourseGroup(info.CourseGroup_ID).CourseGroup_Image : "";
                // Without a new upload, the row keeps its existing image path, or "" when there is
                // none.
                info.CourseGroup_Image = OldPicture;
                info.CourseGroup_Active = CourseGroup_Active == "on";


                if (CourseGroup_Image != null)
                {
                    // Builds the year, two-digit month and two-digit day, so month 3 and day 5
                    // give ".../03/05".
                    string SubFolder = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string Path = "/Files/" + SubFolder;

                    // The folder is created first because SaveAs fails when the target directory
                    // is missing.
                    if (!Directory.Exists(Server.MapPath(Path)))
                    {
                        Directory.CreateDirectory(Server.MapPath(Path));
                    }

                    // Only the client file name's extension is checked, and the case of the
                    // extension does not matter.
                    if (!IsImageExtension(CourseGroup_Image.FileName))
                    {
                        throw new Exception("نوع فایل مجاز نیست.");
                    }
                    // The name is the prefix plus hour, minute, second and millisecond, then the
                    // original extension: at 14:05:09.042, "a.PNG" becomes
                    // "CourseGroup140509042.PNG".
                    string FileName = "CourseGroup" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(CourseGroup_Image.FileName);
                    CourseGroup_Image.SaveAs(Server.MapPath(Path + "/" + FileName));

                    if (!Directory.Exists(Server.MapPath(Path + "/" + "Thumb")))
                    {
                        Directory.CreateDirectory(Server.MapPath(Path + "/" + "Thumb"));
                    }
                    // The thumbnail gets the same file name inside the Thumb subfolder, which must
                    // exist before MakeThumb writes to it.
                    GlobalFunctions.MakeThumb(Server.MapPath(Path + "/" + FileName), Server.MapPath(Path + "/" + "Thumb" + "/" + FileName), 100);

                    // The stored path is relative to /Files, which is why every read elsewhere
                    // prefixes "/Files/".
                    info.CourseGroup_Image = SubFolder + "/" + FileName;

                    // The old image is removed only after the new one is saved; when OldPicture is
                    // "", the path is the /Files/ folder itself and nothing is deleted.
                    if (FileExistsInFiles("/Files/" + OldPicture))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                    }
                    // The old thumbnail path comes from GetThumb and goes through the same
                    // containment check before it is deleted.
                    var OldThumb = GlobalFunctions.GetThumb("/Files/" + OldPicture);
                    if (FileExistsInFiles(OldThumb))
                    {
                        System.IO.File.Delete(Server.MapPath(OldThumb));
                    }
                }




                if (CourseGroup_ID != "0")
                {
                    Por_CourseGroup.UpdatePor_CourseGroup(info);
                }
                else
                {
                    Por_CourseGroup.InsertPor_CourseGroup(ref info);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Course");
        }

        [Authorize(Roles = "Company")]
        public ActionResult ResourceData(long ID = 0)
        {
            var dataList = new List<Por_CourseResource>();
            // ID here is a course ID, and the view receives it as CourseID.
            ViewBag.CourseID = ID;

            try
            {
                dataList = Por_CourseResource.SelectAllPor_CourseResource(ID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/CompanyPortal/Course/Resource.cshtml", dataList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult ResourceDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                var dataInfo = Por_CourseResource.SelectPor_CourseResource(ID);
                // Ownership of a resource is decided by its parent course, walking up through
                // group and type.
                if (!OwnsCourse(dataInfo.CourseResource_Course_Ref))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                if (FileExistsInFiles("/Files/" + dataInfo.CourseResource_Image))
                {
                    System.IO.File.Delete(Server.MapPath("/Files/" + dataInfo.CourseResource_Image));
                }

                Por_CourseResource.DeletePor_CourseResource(ID);

                TempData["Message"] = "اطلاعات حذف شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Course");

        }

        [ValidateInputAttribute(false)]
        [Authorize(Roles = "Company")]
        public RedirectResult ResourceRegister(string CourseResource_ID = "0", string CourseResource_Course_Ref = "0", string CourseResource_Name = "", string CourseResource_Text = "",
            string CourseResource_Active = "", string OldPicture = "", HttpPostedFileBase CourseResource_Image = null, string returnUrl = "")
        {
            try
            {
                var info = new Por_CourseResource();
                info.CourseResource_ID = long.Parse(CourseResource_ID);
                info.CourseResource_Name = CourseResource_Name;
                info.CourseResource_Course_Ref = long.Parse(CourseResource_Course_Ref);
                info.CourseResource_Text = CourseResource_Text;
                // For an update, ownership is tested on the course the stored resource belongs to,
                // not on the posted course reference.
                if (CourseResource_ID != "0" && !OwnsCourse(Por_CourseResource.SelectPor_CourseResource(info.CourseResource_ID).CourseResource_Course_Ref))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                // As in GroupRegister, a non-empty OldPicture only triggers a database read of the
                // stored image path.
                OldPicture = CourseResource_ID != "0" && !string.IsNullOrEmpty(OldPicture) ? Por_CourseResource.SelectPor_CourseResource(info.CourseResource_ID).CourseResource_Image : "";
                info.CourseResource_Image = OldPicture;
                info.CourseResource_Active = CourseResource_Active == "on";


                if (CourseResource_Image != null)
                {
                    string SubFolder = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string Path = "/Files/" + SubFolder;

                    if (!Directory.Exists(Server.MapPath(Path)))
                    {
                        Directory.CreateDirectory(Server.MapPath(Path));
                    }

                    if (!IsImageExtension(CourseResource_Image.FileName))
                    {
                        throw new Exception("نوع فایل مجاز نیست.");
                    }
                    // The "Resource" prefix keeps these names apart from course and group images
                    // saved in the same daily folder.
                    string FileName = "Resource" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(CourseResource_Image.FileName);
                    CourseResource_Image.SaveAs(Server.MapPath(Path + "/" + FileName));

                    if (!Directory.Exists(Server.MapPath(Path + "/" + "Thumb")))
                    {
                        Directory.CreateDirectory(Server.MapPath(Path + "/" + "Thumb"));
                    }
                    GlobalFunctions.MakeThumb(Server.MapPath(Path + "/" + FileName), Server.MapPath(Path + "/" + "Thumb" + "/" + FileName), 100);

                    info.CourseResource_Image = SubFolder + "/" + FileName;

                    // The old image and then its thumbnail are deleted, each only when its path
                    // resolves inside /Files.
                    if (FileExistsInFiles("/Files/" + OldPicture))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                    }
                    var OldThumb = GlobalFunctions.GetThumb("/Files/" + OldPicture);
                    if (FileExistsInFiles(OldThumb))
                    {
                        System.IO.File.Delete(Server.MapPath(OldThumb));
                    }
                }




                // A row that passed the ownership check above is updated; otherwise a new one is
                // inserted.
                if (CourseResource_ID != "0")
                {
                    Por_CourseResource.UpdatePor_CourseResource(info);
                }
                else
                {
                    Por_CourseResource.InsertPor_CourseResource(ref info);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Course");
        }



        [Authorize(Roles = "Company")]
        public ActionResult Data(long ID = 0)
        {
            var dataList = new List<Por_Course>();
            // Both values start as the group ID; CourseID is then replaced by the first course's
            // ID, or by 0 when the group has none.
            ViewBag.GroupID = ID;
            ViewBag.CourseID = ID;

            try
            {
                // ID is a group ID, so this lists the courses of one group.
                dataList = Por_Course.SelectAllPor_Course(ID, null);
                ViewBag.CourseID = dataList.Count > 0 ? dataList.First().Course_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/CompanyPortal/Course/Data.cshtml", dataList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                var dataInfo = Por_Course.SelectPor_Course(ID);
                // A course is owned when its group's type belongs to the company.
                if (!OwnsGroup(dataInfo.Course_CourseGroup_Ref))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                // Only the main image is removed before the row is deleted, and only when it
                // resolves inside /Files.
                if (FileExistsInFiles("/Files/" + dataInfo.Course_Image))
                {
                    System.IO.File.Delete(Server.MapPath("/Files/" + dataInfo.Course_Image));
                }

                Por_Course.DeletePor_Course(ID);

                TempData["Message"] = "اطلاعات حذف شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Course");

        }

        [ValidateInputAttribute(false)]
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Course_ID = "0", string Course_CourseGroup_Ref = "0", string Course_Name = "", string Course_Description = "",
            string Course_Active = "", string OldPicture = "", HttpPostedFileBase Course_Image = null, string returnUrl = "")
        {
            try
            {
                var info = new Por_Course();
                info.Course_ID = long.Parse(Course_ID);
                info.Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                info.Course_Name = Course_Name;
                info.Course_Description = Course_Description;
                // For an update, the stored course must belong to the company; OwnsCourse returns
                // false when no such course exists.
                if (Course_ID != "0" && !OwnsCourse(info.Course_ID))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                // The stored image path replaces the posted OldPicture only for updates that
                // report an existing image.
                OldPicture = Course_ID != "0" && !string.IsNullOrEmpty(OldPicture) ? Por_Course.SelectPor_Course(info.Course_ID).Course_Image : "";
                info.Course_Image = OldPicture;
                info.Course_Active = Course_Active == "on";


                if (Course_Image != null)
                {
                    string SubFolder = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string Path = "/Files/" + SubFolder;

                    if (!Directory.Exists(Server.MapPath(Path)))
                    {
                        Directory.CreateDirectory(Server.MapPath(Path));
                    }

                    if (!IsImageExtension(Course_Image.FileName))
                    {
                        throw new Exception("نوع فایل مجاز نیست.");
                    }
                    // The name follows the same time-based pattern as group images, with the
                    // "Course" prefix.
                    string FileName = "Course" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Course_Image.FileName);
                    Course_Image.SaveAs(Server.MapPath(Path + "/" + FileName));

                    if (!Directory.Exists(Server.MapPath(Path + "/" + "Thumb")))
                    {
                        Directory.CreateDirectory(Server.MapPath(Path + "/" + "Thumb"));
                    }
                    GlobalFunctions.MakeThumb(Server.MapPath(Path + "/" + FileName), Server.MapPath(Path + "/" + "Thumb" + "/" + FileName), 100);

                    info.Course_Image = SubFolder + "/" + FileName;

                    if (FileExistsInFiles("/Files/" + OldPicture))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                    }
                    var OldThumb = GlobalFunctions.GetThumb("/Files/" + OldPicture);
                    if (FileExistsInFiles(OldThumb))
                    {
                        System.IO.File.Delete(Server.MapPath(OldThumb));
                    }
                }




                if (Course_ID != "0")
                {
                    // On update, the posted group reference is written along with the other
                    // fields.
                    Por_Course.UpdatePor_Course(info);
                }
                else
                {
                    info.Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                    Por_Course.InsertPor_Course(ref info);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Portal/Course");
        }

        private bool FileExistsInFiles(string virtualPath)
        {
            // The root is canonicalized and given exactly one trailing separator, so a sibling
            // folder such as "Files2" does not pass the prefix test.
            string root = System.IO.Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments first: with the root "C:\site\Files\",
            // "/Files/../Web.config" resolves to "C:\site\Web.config" and the method returns
            // false.
            string full = System.IO.Path.GetFullPath(Server.MapPath(virtualPath));
            // The prefix test ignores case, and a path that names a directory returns false
            // because File.Exists is false for directories.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(full);
        }

        /// <summary>
        /// Gives the cookie's CompanyID, or 0 when there is no cookie or no value; a non-numeric
        /// value throws to the calling action's catch.
        /// </summary>
        private long CurrentCompanyID()
        {
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    return long.Parse(cookie["CompanyID"]);
                }
            }
            return 0;
        }

        /// <summary>
        /// Reloads the company's whole type list on every call and looks for the ID in it, so the
        /// result always reflects the current rows.
        /// </summary>
        private bool OwnsGroupType(long typeId)
        {
            return Por_CourseGroupType.SelectAllPor_CourseGroupType(CurrentCompanyID(), null, null).Any(t => t.CourseGroupType_ID == typeId);
        }

        /// <summary>
        /// A missing group gives false; otherwise the answer depends on whether its parent type is
        /// owned.
        /// </summary>
        private bool OwnsGroup(long groupId)
        {
            var group = Por_CourseGroup.SelectPor_CourseGroup(groupId);
            return group != null && OwnsGroupType(group.CourseGroup_CourseGroupType_Ref);
        }

        /// <summary>
        /// Walks course to group to type, so one check costs up to three lookups, and a missing
        /// link at any level gives false.
        /// </summary>
        private bool OwnsCourse(long courseId)
        {
            var course = Por_Course.SelectPor_Course(courseId);
            return course != null && OwnsGroup(course.Course_CourseGroup_Ref);
        }

        /// <summary>
        /// A null name becomes "" and has no extension, so it fails; only the last extension
        /// counts, so "a.png.exe" fails and "photo.JPG" passes.
        /// </summary>
        private static bool IsImageExtension(string fileName)
        {
            string ext = System.IO.Path.GetExtension(fileName ?? "").ToLowerInvariant();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".gif" || ext == ".bmp";
        }
    }
}
