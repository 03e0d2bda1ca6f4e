/*
 * Serves the branch-role pages that manage course groups, courses and the settings attached to
 * each course: class-type rows, stuff items, prerequisites and teacher links. Almost every action
 * first reads the company, branch and sometimes year IDs from the decrypted site cookie, with each
 * defaulting to 0 when the cookie or value is missing. It passes those IDs to static data-access
 * methods on the entity classes. Read actions fill a list or model and return a partial view.
 * Write actions change data, put a status string into TempData under "Message" or "Error", and
 * redirect to a local return URL or to /Branch/Course. Exceptions, including parse failures on
 * posted strings, are caught per action and shown through TempData, except in SalaryJsonList,
 * which has no catch, and TeacherRegister, which returns its text directly.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Branch role and keeps no state between requests, so each call
    /// reads its company and branch again from the cookie.
    /// </summary>
    public class BranchCourseController : Controller
    {
        /// <summary>
        /// Builds the main course page model with the branch stuff list and the teacher list.
        /// Unlike the other actions, it also reads YearID, which only the stuff query receives; if
        /// anything throws, the view still renders with whatever lists were filled.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Created before the try so the view always gets a model, even when a query fails.
            BranchCourseModel _BranchCourseModel = new BranchCourseModel();
            ViewBag.StuffGroupID = 0;

            try
            {
                Int64 CompanyID = 0;
                Int64 BranchID = 0;
                Int64 YearID = 0;
                // Each ID stays 0 unless the cookie exists and holds a non-empty value. A
                // non-numeric value makes Int64.Parse throw, which the catch below turns into the
                // page error; every later action repeats this same cookie read.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["YearID"]))
                        YearID = Int64.Parse(_CookieSecurity["YearID"]);
                }

                Int32 Count = 0;
                _BranchCourseModel.StuffList = Str_Stuff.SelectAllBranchStuff(CompanyID, BranchID, YearID, null, false, null, false);
                _BranchCourseModel.TeacherList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref Count, CompanyID, BranchID, "", true, "2", 3, null, null, true, null, null, null, null, null, null, null, true);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            // The view path is given in full because the views live under Views/Branch/Course
            // rather than the folder MVC would derive from the controller name.
            return View("~/Views/Branch/Course/Index.cshtml", _BranchCourseModel);
        }

        #region Group

        /// <summary>
        /// Returns the course groups of one department as a flat list in parent-before-children
        /// order. ID goes to the query unchanged, so 0 is sent as 0 rather than being turned into
        /// null as GroupComboBox does.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult GroupData(Int64 ID = 0, bool Archive = false)
        {
            // Starts empty so the partial still renders an empty list if anything below throws.
            List<Edu_CourseGroup> _GroupList = new List<Edu_CourseGroup>();

            try
            {
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                // Archive=false keeps the filter at false, while Archive=true sends null instead;
                // Data uses the same mapping.
                bool? _Archive = false;
                if (Archive == true)
                    _Archive = null;

                List<Edu_CourseGroup> _ParentCourseGroup = Edu_CourseGroup.SelectAllEdu_CourseGroup(CompanyID, BranchID, ID, null, _Archive);
                // Flattening starts at parentId null, so only groups reachable from a top-level
                // group end up in the list. A group whose parent was not returned by the query is
                // dropped together with its whole subtree.
                AddCourseGroup(ref _GroupList, _ParentCourseGroup, null);

                // The first flattened group becomes the default selected group, or 0 when the list
                // is empty.
                ViewBag.GroupID = _GroupList.Count > 0 ? _GroupList.First().CourseGroup_ID : 0;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Course/Group/Data.cshtml", _GroupList);
        }

        /// <summary>
        /// Depth-first, pre-order walk: for each group whose parent equals parentId, in groupList
        /// order, it adds the group and then recurses into that group's children before moving to
        /// the next sibling. Example: A(1, parent null), B(2, parent 1), C(3, parent null), D(4,
        /// parent 2) gives A, B, D, C. Each level rescans the whole input list.
        /// </summary>
        private void AddCourseGroup(ref List<Edu_CourseGroup> model, List<Edu_CourseGroup> groupList, Int64? parentId)
        {
            foreach (Edu_CourseGroup _CourseGroup in groupList.Where(x => x.CourseGroup_Parent_Ref == parentId).ToList())
            {
                model.Add(_CourseGroup);
                AddCourseGroup(ref model, groupList, _CourseGroup.CourseGroup_ID);
            }
        }

        /// <summary>
        /// Deletes a group only after an ownership check and a usage check, and reports the outcome
        /// through TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult GroupDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                Edu_CourseGroup _Group = Edu_CourseGroup.SelectEdu_CourseGroup(ID);
                // A non-empty result describes where the group is still used and blocks deletion.
                // The message shows it with leading and trailing dashes and spaces trimmed, so "-
                // Course -" appears as "Course".
                string CanDelete = Edu_CourseGroup.CanDeleteCourseGroup(ID);
                // The group must exist and belong to the cookie's company, and its branch
                // reference must be either null or equal to the cookie's branch. A null branch
                // reference passes for any branch of the company; any failure sets an error and
                // nothing is deleted.
                if (_Group == null || _Group.CourseGroup_Company_Ref != CompanyID || (_Group.CourseGroup_Branch_Ref != null && _Group.CourseGroup_Branch_Ref != BranchID))
                    TempData["Error"] = "دسترسی به این اطلاعات مجاز نیست.";
                else if (!string.IsNullOrEmpty(CanDelete))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanDelete.Trim(new char[] { '-', ' ' });
                else
                {
                    Edu_CourseGroup.DeleteEdu_CourseGroup(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            // Url.IsLocalUrl rejects empty, absolute and other-host URLs. Any rejected returnUrl,
            // including the default empty string, sends the user to /Branch/Course; every
            // redirecting action below ends this way.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Asks the data layer to increase the group's stored order and redirects back. Errors are
        /// reported, but success sets no message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult IncreaseGroupOrder(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseGroup.IncreaseEdu_CourseGroupOrder(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Counterpart of IncreaseGroupOrder: it asks the data layer to decrease the group's stored
        /// order.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DecreaseGroupOrder(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseGroup.DecreaseEdu_CourseGroupOrder(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Inserts a new group when CourseGroup_ID is "0", and otherwise loads and updates the
        /// existing one. On update, only the three text fields and the four flags change; parent,
        /// department, company and branch keep their stored values.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult GroupRegister(
            string CourseGroup_ID = "0",
            string CourseGroup_Department_Ref = "0",
            string CourseGroup_Parent_Ref = "0",
            string CourseGroup_Name = "",
            string CourseGroup_LName = "",
            string CourseGroup_Description = "",
            string CourseGroup_Archive = "",
            string CourseGroup_StudentShowReg = "",
            string CourseGroup_StudentShowWait = "",
            string CourseGroup_ShowPortal = "",
            string returnUrl = "/Branch/Course/Group/Data"
            )
        {
            try
            {
                Edu_CourseGroup _CourseGroup = new Edu_CourseGroup();
                // If the lookup yields null for an unknown ID, the first property assignment
                // throws and the catch records the error.
                if (CourseGroup_ID != "0")
                    _CourseGroup = Edu_CourseGroup.SelectEdu_CourseGroup(Int64.Parse(CourseGroup_ID));

                // Text goes through PersianArabicNumberToEnglish and then ArabicToPersian, the
                // same two-step pass Register applies to course text.
                _CourseGroup.CourseGroup_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(CourseGroup_Name));
                _CourseGroup.CourseGroup_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(CourseGroup_LName));
                _CourseGroup.CourseGroup_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(CourseGroup_Description));
                // A checkbox posts "on" only when checked and nothing when unchecked. A missing
                // field therefore falls back to the "" default and becomes false.
                _CourseGroup.CourseGroup_Archive = CourseGroup_Archive == "on";
                _CourseGroup.CourseGroup_StudentShowReg = CourseGroup_StudentShowReg == "on";
                _CourseGroup.CourseGroup_StudentShowWait = CourseGroup_StudentShowWait == "on";
                _CourseGroup.CourseGroup_ShowPortal = CourseGroup_ShowPortal == "on";

                if (CourseGroup_ID != "0")
                {
                    Edu_CourseGroup.UpdateEdu_CourseGroup(_CourseGroup);
                }
                else
                {
                    Int64 BranchID = 0;
                    Int64 CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                            CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                        if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                            BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                    }

                    // A parent of "0" leaves the parent reference at the new object's default,
                    // which is how a top-level group is created.
                    if (CourseGroup_Parent_Ref != "0")
                        _CourseGroup.CourseGroup_Parent_Ref = Int64.Parse(CourseGroup_Parent_Ref);
                    _CourseGroup.CourseGroup_Company_Ref = CompanyID;
                    // New groups are always tied to the cookie's branch, so this action never
                    // creates a group with a null branch reference.
                    _CourseGroup.CourseGroup_Branch_Ref = BranchID;
                    // Int64.Parse throws on an empty or malformed department, so the insert is
                    // skipped and the message is shown.
                    _CourseGroup.CourseGroup_Department_Ref = Int64.Parse(CourseGroup_Department_Ref);
                    Edu_CourseGroup.InsertEdu_CourseGroup(ref _CourseGroup);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            // The default returnUrl "/Branch/Course/Group/Data" is local, so when the form posts
            // no value the redirect goes there.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Fills a group drop-down for one department, requesting only groups with the archive
        /// filter false. All, AllText and ControlID pass straight to the view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult GroupComboBox(Int64 ID = 0, string All = "No", string AllText = "همه", string ControlID = "CourseGroup")
        {
            List<Edu_CourseGroup> _GroupList = new List<Edu_CourseGroup>();
            // Set before the try so the view has a value even when the query fails.
            ViewBag.GroupID = 0;
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;

            try
            {
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                Int64? DepartmentID = null;
                // An ID of 0 becomes null, so the department filter is sent no value instead of 0.
                if (ID != 0)
                    DepartmentID = ID;

                _GroupList = Edu_CourseGroup.SelectAllEdu_CourseGroup(CompanyID, BranchID, DepartmentID, null, false);
                // Unlike GroupData, the list is not flattened, so it keeps the order the query
                // returns.
                ViewBag.GroupID = _GroupList.Count > 0 ? _GroupList.First().CourseGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Course/Group/ComboBox.cshtml", _GroupList);
        }
        #endregion

        #region Course

        /// <summary>
        /// Loads the courses of one group, plus a second list of courses from the same department
        /// without the group filter, which the view receives as PrerequisiteList. GroupID is passed
        /// unchanged, including 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(Int64 DepartmentID = 0, Int64 GroupID = 0, bool Archive = false)
        {
            CourseDataModel _CourseDataModel = new CourseDataModel();
            ViewBag.GroupID = GroupID;
            ViewBag.CourseID = 0;
            ViewBag.GroupName = "";

            try
            {
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                Int64? _DepartmentID = null;
                bool? _Archive = false;
                if (DepartmentID != 0)
                    _DepartmentID = DepartmentID;
                if (Archive == true)
                    _Archive = null;

                _CourseDataModel.CourseList = Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, _DepartmentID, GroupID, _Archive, true);
                // Same query with null for the group, so prerequisite choices can come from any
                // group in the department.
                _CourseDataModel.PrerequisiteList = Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, _DepartmentID, null, _Archive, true);
                // The first course becomes the default selection, or 0 when the group has none.
                ViewBag.CourseID = _CourseDataModel.CourseList.Count > 0 ? _CourseDataModel.CourseList.First().Course_ID : 0;

                Edu_CourseGroup _Group = Edu_CourseGroup.SelectEdu_CourseGroup(GroupID);
                // A null lookup result, for example for an unknown GroupID, leaves GroupName
                // empty.
                ViewBag.GroupName = _Group != null ? _Group.CourseGroup_Name : "";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return PartialView("~/Views/Branch/Course/Data.cshtml", _CourseDataModel);
        }

        /// <summary>
        /// Fills a course drop-down. A DepartmentID or GroupID of 0 becomes null before the query,
        /// and the archive filter is always false.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(Int64 DepartmentID = 0, Int64 GroupID = 0, string All = "No")
        {
            List<Edu_Course> _Course = new List<Edu_Course>();
            ViewBag.All = All;

            try
            {
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                Int64? _DepartmentID = null;
                Int64? _GroupID = null;
                if (DepartmentID != 0)
                    _DepartmentID = DepartmentID;
                if (GroupID != 0)
                    _GroupID = GroupID;

                _Course = Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, _DepartmentID, _GroupID, false, true);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return PartialView("~/Views/Branch/Course/ComboBox.cshtml", _Course);
        }

        /// <summary>
        /// Builds the model for the course selection partial: terms, class types, courses and
        /// groups for one department. ID serves as the department: the term and group queries get
        /// it unchanged, while the class-type and course queries get null when it is 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Select(Int64 ID = 0, string All = "No", string AllText = "همه", string ControlID = "CourseGroup")
        {
            SelectCourseModel _SelectCourseModel = new SelectCourseModel();
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;

            try
            {
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                Int64? DepartmentID = null;
                if (ID != 0)
                    DepartmentID = ID;

                _SelectCourseModel.TermList = Edu_Term.SelectAllDepartmentTerms(CompanyID, ID, BranchID, false);
                _SelectCourseModel.CourseClassTypeList = CourseClassType.SelectAllCourseClassType(CompanyID, BranchID, DepartmentID);
                _SelectCourseModel.CourseList = Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, DepartmentID, null, false, true);
                _SelectCourseModel.CourseGroupList = Edu_CourseGroup.SelectAllEdu_CourseGroup(CompanyID, BranchID, ID, null, false);
                // The first group becomes the default selection, or 0 when none are returned.
                ViewBag.GroupID = _SelectCourseModel.CourseGroupList.Count > 0 ? _SelectCourseModel.CourseGroupList.First().CourseGroup_ID : 0;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return PartialView("~/Views/Branch/Course/Select.cshtml", _SelectCourseModel);
        }

        /// <summary>
        /// Runs the usage check first. If the course is clear, it loads the course, removes its
        /// picture file and then deletes the row; a null lookup throws at the picture access, so
        /// nothing is deleted and the catch records the error.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                string CanDelete = Edu_Course.CanDeleteCourse(ID);
                if (!string.IsNullOrEmpty(CanDelete))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanDelete.Trim(new char[] { '-', ' ' });
                else
                {
                    Edu_Course _Course = Edu_Course.SelectEdu_Course(ID);
                    DeleteFileInFilesFolder(_Course.Course_Picture);

                    Edu_Course.DeleteEdu_Course(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Deletes a file stored under the /Files folder, given its path relative to that folder.
        /// Both the base folder and the target pass through GetFullPath, so ".." segments collapse
        /// before the prefix comparison, and the file is deleted only if it resolves inside the
        /// base folder and exists.
        /// </summary>
        private void DeleteFileInFilesFolder(string relativePath)
        {
            // The base path is forced to end with a separator, so a sibling folder such as Files2
            // cannot match the prefix.
            string BaseFolder = System.IO.Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // A null or empty relativePath resolves to the Files folder itself, which File.Exists
            // rejects, so nothing is deleted.
            string FullPath = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            // Example: "a/b.png" resolves inside Files and is deleted if present, while "../b.png"
            // resolves beside Files and is ignored.
            if (FullPath.StartsWith(BaseFolder, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(FullPath))
                System.IO.File.Delete(FullPath);
        }

        /// <summary>
        /// Asks the data layer to increase the course's stored order and redirects back. Success
        /// sets no message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult IncreaseOrder(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_Course.IncreaseEdu_CourseOrder(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Counterpart of IncreaseOrder: it asks the data layer to decrease the course's stored
        /// order.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DecreaseOrder(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_Course.DecreaseEdu_CourseOrder(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// ValidateInput(false) turns off ASP.NET request validation for this action, so posted
        /// fields containing markup are accepted rather than rejected before the action runs. The
        /// action inserts when Course_ID is "0", and otherwise loads and updates the existing
        /// course.
        /// </summary>
        [ValidateInput(false)]
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string Course_ID = "0",
            string Course_Department_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Course_Name = "",
            string Course_LName = "",
            string Course_Description = "",
            string Course_Salary = "0",
            string Course_SalaryPerSession = "0",
            string Course_SessionCount = "0",
            string Course_ForceSalary = "0",
            string Course_StandardCode = "",
            string Course_Unit = "0",
            string Course_Duration = "0",
            string Course_WaitCount = "0",
            string Course_ShowPortal = "",
            string Course_Archive = "",
            string Course_StudentShowReg = "",
            string Course_StudentShowWait = "",
            string Course_ShowRegCount = "",
            string Course_LicenseNo = "",
            string Course_LicenseDate = "",
            string OldPicture = "",
            HttpPostedFileBase Course_Picture = null,
            string returnUrl = "/Branch/Course/Data"
            )
        {
            try
            {
                Edu_Course _Course = new Edu_Course();
                // An unknown ID that yields null makes the next assignment throw, and nothing is
                // saved.
                if (Course_ID != "0")
                    _Course = Edu_Course.SelectEdu_Course(Int64.Parse(Course_ID));

                // Numeric fields use the Parse methods with the server's current culture, so an
                // empty or malformed value throws and nothing is saved. The group reference is set
                // on both insert and update, so an edit can move a course to another group.
                _Course.Course_CourseGroup_Ref = Int64.Parse(Course_CourseGroup_Ref);
                _Course.Course_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Course_Name));
                _Course.Course_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Course_LName));
                _Course.Course_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Course_Description));
                _Course.Course_Salary = decimal.Parse(Course_Salary);
                _Course.Course_SalaryPerSession = decimal.Parse(Course_SalaryPerSession);
                // Accepts a decimal string, and Convert.ToInt32 rounds to the nearest integer with
                // ties to even: "2.5" gives 2, "3.5" gives 4 and "2.4" gives 2.
                _Course.Course_SessionCount = Convert.ToInt32(decimal.Parse(Course_SessionCount));
                _Course.Course_ForceSalary = decimal.Parse(Course_ForceSalary);
                _Course.Course_StandardCode = Course_StandardCode;
                _Course.Course_Unit = float.Parse(Course_Unit);
                _Course.Course_Duration = Int32.Parse(Course_Duration);
                _Course.Course_WaitCount = Int32.Parse(Course_WaitCount);
                _Course.Course_LicenseNo = Course_LicenseNo;
                // An empty date stores null; otherwise ConvertPersianDate converts it, and a
                // failure there ends in the catch.
                if (string.IsNullOrEmpty(Course_LicenseDate))
                    _Course.Course_LicenseDate = null;
                else
                    _Course.Course_LicenseDate = GlobalFunctions.ConvertPersianDate(Course_LicenseDate);

                _Course.Course_Archive = Course_Archive == "on";
                _Course.Course_ShowPortal = Course_ShowPortal == "on";
                _Course.Course_StudentShowReg = Course_StudentShowReg == "on";
                _Course.Course_StudentShowWait = Course_StudentShowWait == "on";
                _Course.Course_ShowRegCount = Course_ShowRegCount == "on";

                // OldPicture is the picture path the form posts back. When it is empty while the
                // record has a picture, the stored file is deleted; this step runs before any
                // upload is checked.
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(_Course.Course_Picture))
                    DeleteFileInFilesFolder(_Course.Course_Picture);

                // With no upload, the record keeps exactly the posted OldPicture path.
                _Course.Course_Picture = OldPicture;
                if (Course_Picture != null)
                {
                    // Uploads go into a /Files/year/month/day folder, with month and day as two
                    // digits, created on demand. The stored path is relative to /Files, which is
                    // the form DeleteFileInFilesFolder expects.
                    string FilePath = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string FolderPath = "/Files/" + FilePath;
                    if (!System.IO.Directory.Exists(Server.MapPath(FolderPath)))
                        System.IO.Directory.CreateDirectory(Server.MapPath(FolderPath));

                    // The extension is lowercased only for the check, so ".PNG" passes. A file
                    // with no extension gives "" and is rejected, and the throw skips the save.
                    string Extension = (System.IO.Path.GetExtension(Course_Picture.FileName) ?? "").ToLowerInvariant();
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(Extension))
                        throw new Exception("فرمت فایل مجاز نیست.");

                    // The name is "Course" plus hour, minute, second and millisecond, followed by
                    // the extension as uploaded. For example, photo.PNG uploaded at 14:05:09.042
                    // becomes Course140509042.PNG.
                    string FileName = "Course" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Course_Picture.FileName);
                    Course_Picture.SaveAs(Server.MapPath(FolderPath + "/" + FileName));
                    _Course.Course_Picture = FilePath + "/" + FileName;

                    // The previous picture is removed only after the new file has been saved and
                    // its path assigned.
                    DeleteFileInFilesFolder(OldPicture);
                }

                // Department and branch are set only on insert, so an update keeps their stored
                // values. This action never sets a company reference.
                if (Course_ID == "0")
                {
                    Int64 BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                            BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                    }

                    _Course.Course_Department_Ref = Int64.Parse(Course_Department_Ref);
                    _Course.Course_Branch_Ref = BranchID;
                    Edu_Course.InsertEdu_Course(ref _Course);
                }
                else
                {
                    Edu_Course.UpdateEdu_Course(_Course);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Lists the class-type rows for one department and course for the salary partial.
        /// ViewBag.CourseID is set before the try so the view has it even on failure.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult SalaryData(Int64 DepartmentID = 0, Int64 CourseID = 0)
        {
            List<CourseClassType> _CourseClassTypeList = new List<CourseClassType>();
            ViewBag.CourseID = CourseID;

            try
            {
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                _CourseClassTypeList = CourseClassType.SelectAllCourseClassType(CompanyID, BranchID, DepartmentID, CourseID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Course/Salary.cshtml", _CourseClassTypeList);
        }

        /// <summary>
        /// Deletes one course/class-type relation row by its own ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SalaryDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseClassTypeRel.DeleteEdu_CourseClassTypeRel(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Builds a fresh relation object from the posted fields instead of loading the stored row,
        /// so an update writes every field from the form. An ID of "0" inserts; any other value
        /// updates the row with that ID, and the branch always comes from the cookie.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SalaryRegister(
            string CourseClassTypeRel_ID = "0",
            string CourseClassTypeRel_Course_Ref = "0",
            string CourseClassTypeRel_ClassType_Ref = "",
            string CourseClassTypeRel_SessionCount = "0",
            string CourseClassTypeRel_SessionSalary = "0",
            string CourseClassTypeRel_Salary = "0",
            string CourseClassTypeRel_Capacity = "0",
            string CourseClassTypeRel_MinCapacity = "0",
            string CourseClassTypeRel_MinSessionCount = "0",
            string CourseClassTypeRel_MaxSessionCount = "0",
            string CourseClassTypeRel_Multiply = "",
            string returnUrl = ""
            )
        {
            try
            {
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                Edu_CourseClassTypeRel _CourseClassTypeRel = new Edu_CourseClassTypeRel();
                _CourseClassTypeRel.CourseClassTypeRel_ID = Int64.Parse(CourseClassTypeRel_ID);
                _CourseClassTypeRel.CourseClassTypeRel_Branch_Ref = BranchID;
                _CourseClassTypeRel.CourseClassTypeRel_Course_Ref = Int64.Parse(CourseClassTypeRel_Course_Ref);
                // The class-type reference defaults to "", so omitting it makes Int64.Parse throw
                // and nothing is saved.
                _CourseClassTypeRel.CourseClassTypeRel_ClassType_Ref = Int64.Parse(CourseClassTypeRel_ClassType_Ref);
                _CourseClassTypeRel.CourseClassTypeRel_Salary = decimal.Parse(CourseClassTypeRel_Salary);
                // The posted SessionSalary field fills the SalaryPerSession property.
                _CourseClassTypeRel.CourseClassTypeRel_SalaryPerSession = decimal.Parse(CourseClassTypeRel_SessionSalary);
                // The integer fields here use Int32.Parse directly, so a value like "2.5" is
                // rejected, unlike the session count in Register.
                _CourseClassTypeRel.CourseClassTypeRel_SessionCount = Int32.Parse(CourseClassTypeRel_SessionCount);
                _CourseClassTypeRel.CourseClassTypeRel_Capacity = Int32.Parse(CourseClassTypeRel_Capacity);
                _CourseClassTypeRel.CourseClassTypeRel_MinCapacity = Int32.Parse(CourseClassTypeRel_MinCapacity);
                _CourseClassTypeRel.CourseClassTypeRel_MinSessionCount = Int32.Parse(CourseClassTypeRel_MinSessionCount);
                _CourseClassTypeRel.CourseClassTypeRel_MaxSessionCount = Int32.Parse(CourseClassTypeRel_MaxSessionCount);
                _CourseClassTypeRel.CourseClassTypeRel_Multiply = CourseClassTypeRel_Multiply == "on";

                if (CourseClassTypeRel_ID != "0")
                    Edu_CourseClassTypeRel.UpdateEdu_CourseClassTypeRel(_CourseClassTypeRel);
                else
                    Edu_CourseClassTypeRel.InsertEdu_CourseClassTypeRel(ref _CourseClassTypeRel);

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Returns the class types for a department as JSON. DenyGet makes MVC refuse GET requests,
        /// so callers must POST, and with no catch, a cookie or query failure surfaces as a server
        /// error rather than through TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult SalaryJsonList(Int64 ID = 0)
        {
            Int64 BranchID = 0;
            Int64 CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                    CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                    BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
            }

            List<CourseClassType> _List = CourseClassType.SelectAllCourseClassType(CompanyID, BranchID, ID);
            return Json(_List, JsonRequestBehavior.DenyGet);
        }

        /// <summary>
        /// Lists the stuff rows linked to the course ID, filtered only by the cookie's branch; the
        /// company is not read here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult StuffData(Int64 ID = 0)
        {
            List<CourseStuff> _List = new List<CourseStuff>();
            ViewBag.CourseID = ID;

            try
            {
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                _List = CourseStuff.SelectAllCourseStuff(ID, BranchID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Course/Stuff.cshtml", _List);
        }

        /// <summary>
        /// Deletes one course/stuff relation row by its own ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CourseStuffRel.DeleteEdu_CourseStuffRel(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Builds a fresh relation object from the form, as SalaryRegister does, with company and
        /// branch taken from the cookie on both insert and update. An ID of "0" inserts, and any
        /// other value updates that row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffRegister(
            string CourseStuffRel_ID = "0",
            string CourseStuffRel_Course_Ref = "0",
            string CourseStuffRel_Stuff_Ref = "0",
            string CourseStuffRel_Force = "",
            string CourseStuffRel_Price = "0",
            string CourseStuffRel_Type = "0",
            string returnUrl = ""
            )
        {
            try
            {
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["CompanyID"]))
                        CompanyID = Int64.Parse(_CookieSecurity["CompanyID"]);
                    if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                        BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                }

                Edu_CourseStuffRel _CourseStuffRel = new Edu_CourseStuffRel();
                _CourseStuffRel.CourseStuffRel_ID = Int64.Parse(CourseStuffRel_ID);
                _CourseStuffRel.CourseStuffRel_Company_Ref = CompanyID;
                _CourseStuffRel.CourseStuffRel_Branch_Ref = BranchID;
                _CourseStuffRel.CourseStuffRel_Course_Ref = Int64.Parse(CourseStuffRel_Course_Ref);
                _CourseStuffRel.CourseStuffRel_Stuff_Ref = Int64.Parse(CourseStuffRel_Stuff_Ref);
                _CourseStuffRel.CourseStuffRel_Price = decimal.Parse(CourseStuffRel_Price);
                // byte.Parse accepts only 0 to 255; a larger value throws OverflowException, so
                // nothing is saved.
                _CourseStuffRel.CourseStuffRel_Type = byte.Parse(CourseStuffRel_Type);
                _CourseStuffRel.CourseStuffRel_Force = CourseStuffRel_Force == "on";

                if (CourseStuffRel_ID == "0")
                    Edu_CourseStuffRel.InsertEdu_CourseStuffRel(ref _CourseStuffRel);
                else
                    Edu_CourseStuffRel.UpdateEdu_CourseStuffRel(_CourseStuffRel);

                TempData["Message"] = "اطلاعات ثبت شد.";

            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// ForBranch is true when the course has a branch reference. The list is loaded first, so
        /// if the course lookup throws, the list still shows with ForBranch false.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult PrerequisiteData(Int64 ID = 0)
        {
            List<CoursePrerequisites> _List = new List<CoursePrerequisites>();
            ViewBag.CourseID = ID;
            ViewBag.ForBranch = false;

            try
            {
                _List = CoursePrerequisites.SelectAllCoursePrerequisites(ID);
                ViewBag.ForBranch = Edu_Course.SelectEdu_Course(ID).Course_Branch_Ref.HasValue;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Course/Prerequisite.cshtml", _List);
        }

        /// <summary>
        /// Deletes one prerequisite row by its own ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PrerequisiteDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_CoursePrerequisite.DeleteEdu_CoursePrerequisite(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Each call inserts a new prerequisite row; there is no update path.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PrerequisiteRegister(
            string CoursePrerequisite_Course_Ref = "0",
            string CoursePrerequisite_Prerequisite_Ref = "0",
            string returnUrl = ""
            )
        {
            try
            {
                // The self-reference check compares the posted strings before parsing. Equal
                // strings set an error and nothing is inserted.
                if (CoursePrerequisite_Course_Ref == CoursePrerequisite_Prerequisite_Ref)
                    TempData["Error"] = "دوره نمیتواند پیش نیاز خودش باشد";
                else
                {
                    Edu_CoursePrerequisite _CoursePrerequisite = new Edu_CoursePrerequisite();
                    _CoursePrerequisite.CoursePrerequisite_Course_Ref = Int64.Parse(CoursePrerequisite_Course_Ref);
                    _CoursePrerequisite.CoursePrerequisite_Prerequisite_Ref = Int64.Parse(CoursePrerequisite_Prerequisite_Ref);
                    Edu_CoursePrerequisite.InsertEdu_CoursePrerequisite(ref _CoursePrerequisite);

                    TempData["Message"] = "اطلاعات ثبت شد.";
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Course");
        }

        /// <summary>
        /// Links one teacher to several courses and returns plain text for the caller instead of
        /// redirecting. Course_ID is a comma-separated list, so "3,7" inserts two rows with the
        /// same teacher and branch, and an empty Course_ID returns empty text.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult TeacherRegister(
            string Course_ID = "",
            string Teacher_ID = "0"
            )
        {
            string Result = "";
            try
            {
                if (!string.IsNullOrEmpty(Course_ID))
                {
                    Int64 BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie _CookieSecurity = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                        if (!string.IsNullOrEmpty(_CookieSecurity["BranchID"]))
                            BranchID = Int64.Parse(_CookieSecurity["BranchID"]);
                    }

                    // Rows are inserted one at a time. A parse or insert failure on a later ID
                    // leaves the earlier rows in place, and the response becomes the exception
                    // message.
                    foreach (string _Course_ID in Course_ID.Split(','))
                    {
                        Edu_CourseTeacherRel _TeacherRel = new Edu_CourseTeacherRel();
                        _TeacherRel.CourseTeacherRel_Course_Ref = Int64.Parse(_Course_ID);
                        _TeacherRel.CourseTeacherRel_Customer_Ref = Int64.Parse(Teacher_ID);
                        _TeacherRel.CourseTeacherRel_Branch_Ref = BranchID;
                        Edu_CourseTeacherRel.InsertEdu_CourseTeacherRel(ref _TeacherRel);
                    }

                    Result = "اطلاعات ثبت شد.";
                }
            }
            catch (Exception ex) { Result = ex.Message; }
            return Content(Result);
        }
        #endregion
    }
}
