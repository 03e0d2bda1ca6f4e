/*
 * Serves the company-role pages that manage a tree of course groups, the courses inside them, and
 * each course's class-type salary rows, stuff items, prerequisites, teachers and branch access.
 * Read actions take the company id from the encrypted auth cookie, query the data layer scoped to
 * it, and render a partial view. Write actions parse posted strings, insert or update, put a
 * status text into TempData and redirect through RedirectToLocal. Every action except Branches
 * catches exceptions and turns them into TempData["Error"] or returned text, so a failure still
 * renders or redirects. Throughout, an id of "0" or 0 means a new record or no filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class CompanyCourseController : Controller
    {
        /// <summary>
        /// Builds the page shell: the company's stuff list and its teacher list. The customer query
        /// is paged, so it asks for page 1 with size int.MaxValue to get every row at once, and it
        /// needs rowCount by ref even though the count is not used here.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            var model = new CompanyCourseModel();
            // Set before the try so the view always has a value, even when a query throws.
            ViewBag.StuffGroupID = 0;
            try
            {
                // Same cookie pattern in every scoped action: companyID stays 0 when the cookie or
                // its CompanyID entry is missing, and the queries then run with company 0. A
                // non-numeric CompanyID makes long.Parse throw, which the catch reports.
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                var rowCount = 0;
                model.StuffList = Str_Stuff.SelectAllStr_Stuff(companyID, null, null, null, false, false);
                model.TeacherList = Customer.SelectAllCustomer(1, int.MaxValue, ref rowCount, companyID, "", true, null, null, true, null, null, null);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the model is still rendered with whichever lists were
                // filled before the failure.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Course/Index.cshtml", model);
        }
        /// <summary>
        /// Lists the course groups under parent ID, with 0 meaning no parent filter. When Archive
        /// is true, the archive argument becomes null instead of false; Data and GroupComboBox use
        /// the same convention.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult GroupData(long ID = 0, bool Archive = false)
        {
            var model = new CompanyCourseGroupDataModel();
            ViewBag.DepartmentID = 0;
            ViewBag.GroupID = 0;
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                long? parent = null;
                bool? archive = false;
                // The data layer takes null for no filter, so the form's 0 is turned into null
                // here.
                if (ID != 0)
                {
                    parent = ID;
                }
                if (Archive == true)
                {
                    archive = null;
                }
                model.BranchList = Pub_Branch.SelectAllPub_Branch(1, int.MaxValue, companyID);
                var tempUnitList = Edu_CourseGroup.SelectAllEdu_CourseGroup(companyID, null, parent, null, archive, null, null, null);
                // Walks the rows depth-first, starting at rows whose parent ref is null, so each
                // child follows its parent in CourseGroupList.
                AddCourseGroup(ref model, tempUnitList, null);
                // Takes the first row of the raw query result, not of the flattened list. For
                // example, if the query returns [B (child of A), A], GroupID is B's id.
                ViewBag.GroupID = tempUnitList.Count > 0 ? tempUnitList.First().CourseGroup_ID : 0;
                // This is null when ID is 0, because parent stays null.
                ViewBag.DepartmentID = parent;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Course/Group/Data.cshtml", model);
        }
        /// <summary>
        /// Recursive pre-order flattening. For each row whose parent ref equals parentId, in
        /// groupList order, it adds the row and then descends into that row's children. Example:
        /// A(null), B(parent A), C(null), D(parent B) gives A, B, D, C. Rows whose parent chain
        /// never reaches parentId are not added. Every level rescans the whole list.
        /// </summary>
        private void AddCourseGroup(ref CompanyCourseGroupDataModel model, List<Edu_CourseGroup> groupList, long? parentId)
        {
            foreach (var item in groupList.Where(x => x.CourseGroup_Parent_Ref == parentId).ToList())
            {
                model.CourseGroupList.Add(item);
                AddCourseGroup(ref model, groupList, item.CourseGroup_ID);
            }
        }
        /// <summary>
        /// Deletes a course group only when CanDeleteCourseGroup returns an empty string. Otherwise
        /// the returned text lists what still uses the group.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult GroupDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                var error = Edu_CourseGroup.CanDeleteCourseGroup(ID);
                if (!string.IsNullOrEmpty(error))
                {
                    // Trim('-', ' ') strips the separator dashes and spaces at the ends of the
                    // joined usage text. For example, "- Courses - " becomes "Courses".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim('-', ' ');
                }
                else
                {
                    Edu_CourseGroup.DeleteEdu_CourseGroup(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Moves the group one step in its sort order. On success nothing is added to TempData, so
        /// the redirect shows no message.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult IncreaseGroupOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseGroup.IncreaseEdu_CourseGroupOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// The counterpart of IncreaseGroupOrder. The data layer decides what happens at the edge
        /// of the order.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult DecreaseGroupOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseGroup.DecreaseEdu_CourseGroupOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// Saves a course group from raw form strings. CourseGroup_ID "0" means insert; any other
        /// value loads the stored row and overwrites its editable fields. Parent, department,
        /// company and branch are set only on insert, so an update never moves a group in the tree
        /// or between departments.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult GroupRegister(string CourseGroup_ID = "0", string CourseGroup_Parent_Ref = "0", string CourseGroup_Department_Ref = "0", string CourseGroup_Name = "", string CourseGroup_LName = "", string CourseGroup_Description = "", string CourseGroup_Archive = "", string CourseGroup_StudentShowReg = "", string CourseGroup_StudentShowWait = "", string CourseGroup_ShowPortal = "", string returnUrl = "")
        {
            try
            {
                var model = new Edu_CourseGroup();
                if (CourseGroup_ID != "0")
                {
                    // If the lookup yields null, the next assignment throws and the catch reports
                    // it.
                    model = Edu_CourseGroup.SelectEdu_CourseGroup(long.Parse(CourseGroup_ID));
                }
                // The name and Latin name both go through the two GlobalFunctions conversions, the
                // number conversion first, before they are stored.
                model.CourseGroup_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(CourseGroup_Name));
                model.CourseGroup_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(CourseGroup_LName));
                // The description is stored as posted, without the conversions applied to the
                // names.
                model.CourseGroup_Description = CourseGroup_Description;
                // An HTML checkbox posts "on" only when it is checked. An unchecked box sends
                // nothing, the parameter keeps its default "", and the flag becomes false.
                model.CourseGroup_Archive = CourseGroup_Archive == "on" ? true : false;
                model.CourseGroup_StudentShowReg = CourseGroup_StudentShowReg == "on" ? true : false;
                model.CourseGroup_StudentShowWait = CourseGroup_StudentShowWait == "on" ? true : false;
                model.CourseGroup_ShowPortal = CourseGroup_ShowPortal == "on" ? true : false;
                if (CourseGroup_ID != "0")
                {
                    Edu_CourseGroup.UpdateEdu_CourseGroup(model);
                }
                else
                {
                    long companyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        {
                            companyID = long.Parse(authCookie["CompanyID"]);
                        }
                    }
                    // With "0" the parent ref keeps the new model's default, so the group is
                    // created at the top level.
                    if (CourseGroup_Parent_Ref != "0")
                    {
                        model.CourseGroup_Parent_Ref = long.Parse(CourseGroup_Parent_Ref);
                    }
                    model.CourseGroup_Company_Ref = companyID;
                    // Groups created here are company-wide, so no branch is attached.
                    model.CourseGroup_Branch_Ref = null;
                    if (CourseGroup_Department_Ref == "0")
                    {
                        model.CourseGroup_Department_Ref = null;
                    }
                    else
                    {
                        model.CourseGroup_Department_Ref = long.Parse(CourseGroup_Department_Ref);
                    }
                    // The insert takes the model by ref, so the data layer can fill in the new id
                    // on it.
                    Edu_CourseGroup.InsertEdu_CourseGroup(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// Feeds the group drop-down with only non-archived groups directly under ID, in query
        /// order without flattening. All is passed on to let the view add an "all" entry.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult GroupComboBox(long ID = 0, string All = "No")
        {
            var model = new List<Edu_CourseGroup>();
            ViewBag.GroupID = 0;
            ViewBag.All = All;
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                long? parent = null;
                if (ID != 0)
                {
                    parent = ID;
                }
                model = Edu_CourseGroup.SelectAllEdu_CourseGroup(companyID, null, parent, null, false, null, null, null);
                // Zero when no group matches, so the view has a default selection either way.
                ViewBag.GroupID = model.Count > 0 ? model.First().CourseGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Course/Group/ComboBox.cshtml", model);
        }
        /// <summary>
        /// Lists courses for a department and group. PrerequisiteList uses the same company,
        /// department and archive filters but no group filter, so a prerequisite can be picked from
        /// any group in the department.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long DepartmentID = 0, long GroupID = 0, bool Archive = false)
        {
            var model = new CourseDataModel();
            ViewBag.CourseID = 0;
            ViewBag.GroupName = "";
            // Set from the raw arguments before the try, so the view gets them even if loading
            // fails.
            ViewBag.GroupID = GroupID;
            ViewBag.DepartmentID = DepartmentID;
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                long? department = null;
                long? group = null;
                bool? archive = false;
                if (DepartmentID != 0)
                {
                    department = DepartmentID;
                }
                if (GroupID != 0)
                {
                    group = GroupID;
                }
                if (Archive == true)
                {
                    archive = null;
                }
                model.CourseList = Edu_Course.SelectAllEdu_Course(companyID, null, department, group, archive, null, null, null, null);

                model.PrerequisiteList = Edu_Course.SelectAllEdu_Course(companyID, null, department, null, archive, null, null, null, null);
                ViewBag.CourseID = model.CourseList.Count > 0 ? model.CourseList.First().Course_ID : 0;
                // The lookup also runs when GroupID is 0. A null result leaves GroupName as "".
                var courseGroup = Edu_CourseGroup.SelectEdu_CourseGroup(GroupID);
                ViewBag.GroupName = courseGroup != null ? courseGroup.CourseGroup_Name : "";
                // The view sees null rather than 0 when no department was chosen, which matches
                // the null filter used above.
                if (DepartmentID == 0)
                {
                    ViewBag.DepartmentID = null;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Course/Data.cshtml", model);
        }
        /// <summary>
        /// Feeds the course drop-down with non-archived courses. A 0 department or group turns into
        /// a null filter, as in Data.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(long DepartmentID = 0, long GroupID = 0, string All = "No")
        {
            var model = new List<Edu_Course>();
            ViewBag.All = All;
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                long? department = null;
                long? group = null;
                if (DepartmentID != 0)
                {
                    department = DepartmentID;
                }
                if (GroupID != 0)
                {
                    group = GroupID;
                }
                model = Edu_Course.SelectAllEdu_Course(companyID, null, department, group, false, null, null, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Course/ComboBox.cshtml", model);
        }
        /// <summary>
        /// ID is the department filter for the course list, and it is also passed as the parent
        /// argument of the group query. GroupID defaults to the first group returned, and stays
        /// unset in ViewBag if the queries throw.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Select(long ID = 0, string All = "No", string AllText = "همه", string ControlID = "CourseGroup")
        {
            var model = new SelectCourseModel();
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                long? department = null;
                if (ID != 0)
                {
                    department = ID;
                }
                model.CourseList = Edu_Course.SelectAllEdu_Course(companyID, null, department, null, false, null, null, null, null);
                model.CourseGroupList = Edu_CourseGroup.SelectAllEdu_CourseGroup(companyID, null, ID, null, false, null, null, null);
                ViewBag.GroupID = model.CourseGroupList.Count > 0 ? model.CourseGroupList.First().CourseGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Course/Select.cshtml", model);
        }
        /// <summary>
        /// Deletes a course only after CanDeleteCourse returns empty, as GroupDelete does. The
        /// course row is read first so its picture file can be removed before the row is gone.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                var error = Edu_Course.CanDeleteCourse(ID);
                if (!string.IsNullOrEmpty(error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim('-', ' ');
                }
                else
                {
                    var item = Edu_Course.SelectEdu_Course(ID);
                    // Course_Picture holds a path relative to /Files, such as
                    // "yyyy/MM/dd/Course123456789.jpg". When it is empty, the mapped path is the
                    // /Files folder itself; File.Exists returns false for a directory, so nothing
                    // is deleted.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + item.Course_Picture)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + item.Course_Picture));
                    }
                    Edu_Course.DeleteEdu_Course(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult IncreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_Course.IncreaseEdu_CourseOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult DecreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_Course.DecreaseEdu_CourseOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// Saves a course, its picture and its branch links in one post. ValidateInput(false) turns
        /// off request validation for this action, so the description can contain markup. Course_ID
        /// "0" inserts; other values load the stored row and overwrite it. Branch inserts and
        /// deletes run after the course is saved, so they can use its id.
        /// </summary>
        [ValidateInput(false)]
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Course_ID = "0", string Course_CourseGroup_Ref = "0", string Course_Department_Ref = "0", string Course_Name = "", string Course_LName = "", string Course_Description = "", string Course_Salary = "0", string Course_SalaryPerSession = "0", string Course_SessionCount = "0", string Course_ForceSalary = "0", string Course_StandardCode = "", string Course_Unit = "0", string Course_Duration = "0", string Course_WaitCount = "0", string Course_ShowPortal = "", string Course_Archive = "", string Course_StudentShowReg = "", string Course_StudentShowWait = "", string Course_ShowRegCount = "", string Course_LicenseNo = "", string Course_LicenseDate = "", string BranchList = "[]", string BranchDelete = "", string OldPicture = "", HttpPostedFileBase Course_Picture = null, string returnUrl = "/Company/Course/Data")
        {
            try
            {
                var model = new Edu_Course();
                if (Course_ID != "0")
                {
                    model = Edu_Course.SelectEdu_Course(long.Parse(Course_ID));
                }
                // Always parsed, so "0" is stored as group 0, not null.
                model.Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                model.Course_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Course_Name));
                model.Course_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Course_LName));
                model.Course_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Course_Description));
                // decimal.Parse uses the current culture and throws on an empty string. The catch
                // reports the error before anything has been saved.
                model.Course_Salary = decimal.Parse(Course_Salary);
                model.Course_SalaryPerSession = decimal.Parse(Course_SalaryPerSession);
                // Parsing through decimal accepts values such as "12.0". Convert.ToInt32(decimal)
                // rounds to the nearest integer, with ties going to the even one: "2.5" gives 2
                // and "3.5" gives 4.
                model.Course_SessionCount = Convert.ToInt32(decimal.Parse(Course_SessionCount));
                model.Course_ForceSalary = decimal.Parse(Course_ForceSalary);
                model.Course_StandardCode = Course_StandardCode;
                model.Course_Unit = float.Parse(Course_Unit);
                model.Course_Duration = int.Parse(Course_Duration);
                model.Course_WaitCount = int.Parse(Course_WaitCount);
                model.Course_LicenseNo = Course_LicenseNo;
                // An empty date field stores no license date. Otherwise the posted text goes
                // through GlobalFunctions.ConvertPersianDate.
                if (string.IsNullOrEmpty(Course_LicenseDate))
                {
                    model.Course_LicenseDate = null;
                }
                else
                {
                    model.Course_LicenseDate = GlobalFunctions.ConvertPersianDate(Course_LicenseDate);
                }
                model.Course_Archive = Course_Archive == "on" ? true : false;
                model.Course_ShowPortal = Course_ShowPortal == "on" ? true : false;
                model.Course_StudentShowReg = Course_StudentShowReg == "on" ? true : false;
                model.Course_StudentShowWait = Course_StudentShowWait == "on" ? true : false;
                model.Course_ShowRegCount = Course_ShowRegCount == "on" ? true : false;

                // The extension check runs before any file or row is touched, so a rejected upload
                // leaves the old picture and the stored course unchanged. ToLower makes ".PNG"
                // pass. A file name without an extension gives "" and is rejected.
                if (Course_Picture != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(Path.GetExtension(Course_Picture.FileName).ToLower()))
                {
                    throw new Exception("فرمت فایل تصویر مجاز نیست.");
                }
                // An empty OldPicture means the form cleared the picture, so the stored file is
                // deleted here.
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(model.Course_Picture) && System.IO.File.Exists(Server.MapPath("/Files/" + model.Course_Picture)))
                {
                    System.IO.File.Delete(Server.MapPath("/Files/" + model.Course_Picture));
                }
                // The posted OldPicture only signals keep or clear. When it is non-empty it is
                // replaced by the stored path, so its text is never used as a path. Cleared leaves
                // "", and kept leaves the current path.
                OldPicture = string.IsNullOrEmpty(OldPicture) ? OldPicture : model.Course_Picture;
                model.Course_Picture = OldPicture;
                if (Course_Picture != null)
                {
                    // New uploads go to /Files/yyyy/MM/dd, with the month and day zero-padded, and
                    // the folder is created on first use.
                    string[] dir = {
                        DateTime.Now.Year.ToString(),
                        "/",
                        DateTime.Now.Month.ToString("00"),
                        "/",
                        DateTime.Now.Day.ToString("00"),
                    };
                    string directory = string.Concat(dir);
                    var path = "/Files/" + directory;
                    if (!Directory.Exists(Server.MapPath(path)))
                    {
                        Directory.CreateDirectory(Server.MapPath(path));
                    }
                    // The name is "Course" plus the hour, minute, second and millisecond, plus the
                    // original extension in its original case. For example, "a.PNG" uploaded at
                    // 14:05:09.042 becomes "Course140509042.PNG".
                    string[] fileName = {
                        "Course",
                        DateTime.Now.Hour.ToString("00"),
                        DateTime.Now.Minute.ToString("00"),
                        DateTime.Now.Second.ToString("00"),
                        DateTime.Now.Millisecond.ToString("000"),
                        Path.GetExtension(Course_Picture.FileName)
                    };
                    string name = string.Concat(fileName);
                    Course_Picture.SaveAs(Server.MapPath(path + "/" + name));
                    // Stored without the "/Files/" prefix, which every read above adds back.
                    model.Course_Picture = directory + "/" + name;
                    // Removes the replaced file once the new one is saved. When OldPicture is "",
                    // the check hits the /Files folder and deletes nothing.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                    }
                }
                // Department and branch are set only on insert, so an update never moves a course
                // to another department.
                if (Course_ID == "0")
                {
                    if (Course_Department_Ref == "0")
                    {
                        model.Course_Department_Ref = null;
                    }
                    else
                    {
                        model.Course_Department_Ref = long.Parse(Course_Department_Ref);
                    }
                    model.Course_Branch_Ref = null;
                    // After the insert, the model passed by ref is expected to carry the new
                    // Course_ID, which the branch rows below use.
                    Edu_Course.InsertEdu_Course(ref model);
                }
                else
                {
                    Edu_Course.UpdateEdu_Course(model);
                }
                // BranchList is a JSON array of BranchCourses, "[]" by default. Every entry gets
                // the current course id, but only entries with isNew set are inserted. If the JSON
                // is malformed, ReadObject throws after the course is already saved, and the catch
                // reports the error.
                var ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(BranchList));
                var JsList = (new DataContractJsonSerializer(typeof(List<BranchCourses>))).ReadObject(ms) as List<BranchCourses>;
                foreach (var item in JsList)
                {
                    var m = item;
                    m.BranchCourseAccessRel_Course_Ref = model.Course_ID;
                    if (item.isNew)
                    {
                        BranchCourses.InsertEdu_BranchCourseAccessRel(ref m);
                    }
                }
                ms.Close();
                // BranchDelete is a comma-separated list of access-row ids. Each id is parsed and
                // deleted in turn, so an empty segment, as in "3,,4", throws after "3" has already
                // been deleted.
                if (!string.IsNullOrEmpty(BranchDelete))
                {
                    foreach (var item in BranchDelete.Split(','))
                    {
                        Edu_BranchCourseAccessRel.DeleteEdu_BranchCourseAccessRel(long.Parse(item));
                    }
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// Lists the class-type salary rows for a course. DepartmentID and CourseID are passed as
        /// given, without turning 0 into null.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult SalaryData(long DepartmentID = 0, long CourseID = 0)
        {
            var list = new List<CourseClassType>();
            ViewBag.CourseID = CourseID;
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                list = CourseClassType.SelectAllCourseClassType(companyID, null, DepartmentID, CourseID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Course/Salary.cshtml", list);
        }
        /// <summary>
        /// Deletes one course/class-type row by its own id. No usage check is made first.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult SalaryDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseClassTypeRel.DeleteEdu_CourseClassTypeRel(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// Builds a new model from the form every time, including on update, so every field is
        /// overwritten with the posted value or its default. For example, a missing capacity field
        /// stores 0. The class type defaults to "", so long.Parse throws unless it is posted. The
        /// form field SessionSalary maps to SalaryPerSession.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult SalaryRegister(string CourseClassTypeRel_ID = "0", string CourseClassTypeRel_Course_Ref = "0", string CourseClassTypeRel_ClassType_Ref = "", string CourseClassTypeRel_SessionCount = "0", string CourseClassTypeRel_SessionSalary = "0", string CourseClassTypeRel_Salary = "0", string CourseClassTypeRel_Capacity = "0", string CourseClassTypeRel_MinCapacity = "0", string CourseClassTypeRel_MinSessionCount = "0", string CourseClassTypeRel_MaxSessionCount = "0", string CourseClassTypeRel_Multiply = "", string returnUrl = "")
        {
            try
            {
                var model = new Edu_CourseClassTypeRel();
                model.CourseClassTypeRel_ID = long.Parse(CourseClassTypeRel_ID);
                model.CourseClassTypeRel_Branch_Ref = null;
                model.CourseClassTypeRel_Course_Ref = long.Parse(CourseClassTypeRel_Course_Ref);
                model.CourseClassTypeRel_ClassType_Ref = long.Parse(CourseClassTypeRel_ClassType_Ref);
                model.CourseClassTypeRel_Salary = decimal.Parse(CourseClassTypeRel_Salary);
                model.CourseClassTypeRel_SalaryPerSession = decimal.Parse(CourseClassTypeRel_SessionSalary);
                model.CourseClassTypeRel_SessionCount = int.Parse(CourseClassTypeRel_SessionCount);
                model.CourseClassTypeRel_Capacity = int.Parse(CourseClassTypeRel_Capacity);
                model.CourseClassTypeRel_MinCapacity = int.Parse(CourseClassTypeRel_MinCapacity);
                model.CourseClassTypeRel_MinSessionCount = int.Parse(CourseClassTypeRel_MinSessionCount);
                model.CourseClassTypeRel_MaxSessionCount = int.Parse(CourseClassTypeRel_MaxSessionCount);
                model.CourseClassTypeRel_Multiply = CourseClassTypeRel_Multiply == "on" ? true : false;
                // A non-zero id means the row already exists and is updated in place.
                if (CourseClassTypeRel_ID != "0")
                {
                    Edu_CourseClassTypeRel.UpdateEdu_CourseClassTypeRel(model);
                }
                else
                {
                    Edu_CourseClassTypeRel.InsertEdu_CourseClassTypeRel(ref model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// ID is the course id. It is passed on to the view so new rows can be linked to this
        /// course.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult StuffData(long ID = 0)
        {
            var list = new List<CourseStuff>();
            ViewBag.CourseID = ID;
            try
            {
                list = CourseStuff.SelectAllCourseStuff(ID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Course/Stuff.cshtml", list);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult StuffDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseStuffRel.DeleteEdu_CourseStuffRel(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// Saves a course/stuff link scoped to the company from the cookie, with no branch. Type is
        /// parsed as a byte, so it must be 0 to 255; "256" throws an OverflowException, which the
        /// catch reports. As in SalaryRegister, an update rewrites every field from the form.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult StuffRegister(string CourseStuffRel_ID = "0", string CourseStuffRel_Course_Ref = "0", string CourseStuffRel_Stuff_Ref = "0", string CourseStuffRel_Force = "", string CourseStuffRel_Price = "0", string CourseStuffRel_Type = "0", string returnUrl = "")
        {
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                var model = new Edu_CourseStuffRel();
                model.CourseStuffRel_ID = long.Parse(CourseStuffRel_ID);
                model.CourseStuffRel_Company_Ref = companyID;
                model.CourseStuffRel_Branch_Ref = null;
                model.CourseStuffRel_Course_Ref = long.Parse(CourseStuffRel_Course_Ref);
                model.CourseStuffRel_Stuff_Ref = long.Parse(CourseStuffRel_Stuff_Ref);
                model.CourseStuffRel_Price = decimal.Parse(CourseStuffRel_Price);
                model.CourseStuffRel_Type = byte.Parse(CourseStuffRel_Type);
                model.CourseStuffRel_Force = CourseStuffRel_Force == "on" ? true : false;
                if (CourseStuffRel_ID == "0")
                {
                    Edu_CourseStuffRel.InsertEdu_CourseStuffRel(ref model);
                }
                else
                {
                    Edu_CourseStuffRel.UpdateEdu_CourseStuffRel(model);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// ID is the course whose prerequisites are listed.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult PrerequisiteData(long ID = 0)
        {
            var list = new List<CoursePrerequisites>();
            ViewBag.CourseID = ID;
            try
            {
                list = CoursePrerequisites.SelectAllCoursePrerequisites(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Course/Prerequisite.cshtml", list);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult PrerequisiteDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CoursePrerequisite.DeleteEdu_CoursePrerequisite(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// Links a prerequisite course to a course. The self-link check compares the raw posted
        /// strings before parsing, then inserts without checking for an existing link.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult PrerequisiteRegister(string CoursePrerequisite_Course_Ref = "0", string CoursePrerequisite_Prerequisite_Ref = "0", string returnUrl = "")
        {
            try
            {
                if (CoursePrerequisite_Course_Ref == CoursePrerequisite_Prerequisite_Ref)
                {
                    TempData["Error"] = "دوره نمیتواند پیش نیاز خودش باشد";
                }
                else
                {
                    var model = new Edu_CoursePrerequisite();
                    model.CoursePrerequisite_Course_Ref = long.Parse(CoursePrerequisite_Course_Ref);
                    model.CoursePrerequisite_Prerequisite_Ref = long.Parse(CoursePrerequisite_Prerequisite_Ref);
                    Edu_CoursePrerequisite.InsertEdu_CoursePrerequisite(ref model);
                    TempData["Message"] = "اطلاعات ثبت شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        /// <summary>
        /// Handles an AJAX call: it links one teacher to every course in the comma-separated
        /// Course_ID list and returns plain text instead of redirecting. An empty list does nothing
        /// and returns "". A failure partway keeps the links already inserted and returns the
        /// exception message.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ContentResult TeacherRegister(string Course_ID = "", string Teacher_ID = "0")
        {
            var result = "";
            try
            {
                if (!string.IsNullOrEmpty(Course_ID))
                {
                    foreach (var item in Course_ID.Split(','))
                    {
                        var model = new Edu_CourseTeacherRel();
                        model.CourseTeacherRel_Course_Ref = long.Parse(item);
                        model.CourseTeacherRel_Customer_Ref = long.Parse(Teacher_ID);
                        model.CourseTeacherRel_Branch_Ref = null;
                        Edu_CourseTeacherRel.InsertEdu_CourseTeacherRel(ref model);
                    }
                    result = "اطلاعات ثبت شد.";
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return Content(result);
        }
        /// <summary>
        /// Same shape as TeacherRegister, but it grants one branch access to each listed course
        /// through the same insert that Register uses for new branch rows.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ContentResult BranchRegister(string Course_ID = "", string Branch_ID = "0")
        {
            var result = "";
            try
            {
                if (!string.IsNullOrEmpty(Course_ID))
                {
                    foreach (var item in Course_ID.Split(','))
                    {
                        var model = new BranchCourses();
                        model.BranchCourseAccessRel_Course_Ref = long.Parse(item);
                        model.BranchCourseAccessRel_Branch_Ref = long.Parse(Branch_ID);
                        BranchCourses.InsertEdu_BranchCourseAccessRel(ref model);
                    }
                    result = "اطلاعات ثبت شد.";
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return Content(result);
        }
        /// <summary>
        /// Returns the branch access rows for course ID as JSON. AllowGet is needed because MVC
        /// refuses JSON on GET otherwise. This action has no try/catch, so a data-layer exception
        /// becomes an error response.
        /// </summary>
        [Authorize(Roles = "Company")]
        public JsonResult Branches(long ID = 0)
        {
            var list = BranchCourses.SelectAllBranchCourses(ID, null, null);

            return Json(list, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Keeps redirects inside the site. A non-empty URL that Url.IsLocalUrl rejects, such as an
        /// absolute URL to another host, is replaced by this controller's Index action. Relative
        /// paths like "/Company/Course/Data" pass unchanged.
        /// </summary>
        private RedirectResult RedirectToLocal(string url)
        {
            if (!string.IsNullOrEmpty(url) && !Url.IsLocalUrl(url))
            {
                url = Url.Action("Index");
            }
            return Redirect(url);
        }
    }
}
