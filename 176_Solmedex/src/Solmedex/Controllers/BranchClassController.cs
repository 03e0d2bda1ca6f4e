/*
 * Runs the branch staff screens for managing classes. It renders the class page and paged class
 * lists, and handles form posts that create, edit, delete, confirm, move and copy a class, plus
 * its weekly times, teachers, discounts, stuff items and organizations. Every action reads
 * company, branch and user IDs from the encrypted cookie. Writes that take a class reference first
 * call OwnsClass, so a class changes only when its branch matches the cookie's branch. Results go
 * back through the TempData keys Message, Warning and Error, with a redirect that LocalUrl keeps
 * on this site. Schedule clashes are reported as warnings, and online classes are re-synchronised
 * after class or teacher changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BotDetect.Web.Mvc;
using ZarinPal;
using Newtonsoft.Json;
using BigBlueButtonApi;
using QuameTia;
using RaltaNia;
using ClosedXML.Excel;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action needs the Branch role. The only state shared between actions is the pageSize
    /// field and the cookie, which each action decrypts again rather than caching.
    /// </summary>
    public class BranchClassController : Controller
    {
        #region Method
        /// <summary>
        /// Builds the lookup lists that the class page's forms and filters need. If any lookup
        /// throws, the model keeps the lists already filled and the page still renders, with the
        /// message in TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The model is created outside the try block, so the view always receives a non-null
            // model, even after an exception.
            BranchClassModel _Model = new BranchClassModel();
            try
            {
                #region User Info
                // Both IDs stay 0 when the cookie or one of its keys is missing, and the lookups
                // below are then called with 0 instead of failing.
                long _CompanyID = 0;
                long _BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before use. A non-numeric ID in it makes long.Parse
                    // throw, and the catch turns that into an error message.
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookie["CompanyID"]))
                        _CompanyID = long.Parse(_Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(_Cookie["BranchID"]))
                        _BranchID = long.Parse(_Cookie["BranchID"]);
                }
                #endregion

                _Model.RoomList = Pub_Room.SelectAllPub_Room(_BranchID);
                // The signed-in user's name is passed along, so the discount types offered depend
                // on who is viewing the page as well as the company and branch.
                _Model.DiscountTypeList = Pub_DiscountType.SelectUser_Discounts(_CompanyID, _BranchID, User.Identity.Name, true);
                _Model.StuffList = Str_Stuff.SelectAllBranchStuff(_CompanyID, _BranchID, null, null, false, null, false);
                _Model.GradeList = CustomerGrade.SelectAllBranchCustomerGrade(_BranchID);
                _Model.GradeClassTypeList = Pub_GradeClassTypeRel.SelectAllPub_GradeClassTypeRel(_CompanyID);
                _Model.ReportList = Pub_Report.SelectAllPub_Report(_CompanyID, _BranchID, null, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Class/Index.cshtml", _Model);
        }
        /// <summary>
        /// Returns one page of classes for the list panel. Filters arrive as strings in which "0"
        /// means no filter, as does "" for Status, TermID and Keyword. The raw strings are echoed
        /// to ViewBag so the view can rebuild the filter form and paging links.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string PageIndex = "1", string DepartmentID = "0", string TermID = "0", string ClassTypeID = "0", string CourseGroupID = "0", string CourseID = "0", string Status = "", string Sex = "0", string Keyword = "")
        {
            List<Classes> list = new List<Classes>();
            // The echoed values are the posted strings, not the parsed ones, so a filter the user
            // cleared comes back as "0".
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.ClassTypeID = ClassTypeID;
            ViewBag.CourseGroupID = CourseGroupID;
            ViewBag.CourseID = CourseID;
            ViewBag.Status = Status;
            ViewBag.Sex = Sex;

            ViewBag.Keyword = Keyword;
            // These defaults let the view render an empty, zero-page list when the query throws
            // before they are overwritten.
            ViewBag.ClassID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                #region User Info
                long _CompanyID = 0;
                long _BranchID = 0;
                long _UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookie["CompanyID"]))
                        _CompanyID = long.Parse(_Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(_Cookie["BranchID"]))
                        _BranchID = long.Parse(_Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(_Cookie["UserID"]))
                        _UserID = long.Parse(_Cookie["UserID"]);
                }
                #endregion

                // A null parameter tells SelectAllClasses not to filter on that column.
                long? _DepartmentID = null;
                string _TermID = null;
                long? _ClassTypeID = null;
                long? _CourseGroupID = null;
                long? _CourseID = null;
                byte? _Status = null;
                int? _Sex = null;
                string _Keyword = null;

                if (DepartmentID != "0")
                    _DepartmentID = long.Parse(DepartmentID);
                // TermID is passed on as a string, not parsed, and both "0" and "" mean every
                // term.
                if (TermID != "0" && TermID != "")
                    _TermID = TermID;
                if (ClassTypeID != "0")
                    _ClassTypeID = long.Parse(ClassTypeID);
                if (CourseGroupID != "0")
                    _CourseGroupID = long.Parse(CourseGroupID);
                if (CourseID != "0")
                    _CourseID = long.Parse(CourseID);
                // An empty Status means any status. Otherwise byte.Parse is used, so "300" throws
                // OverflowException and ends in the catch with an empty list.
                if (Status != "")
                    _Status = byte.Parse(Status);
                if (Sex != "0")
                    _Sex = int.Parse(Sex);
                // The keyword goes through the same two GlobalFunctions normalisers that Register
                // applies to titles and descriptions, so the search text matches what was stored.
                if (!string.IsNullOrEmpty(Keyword))
                    _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                // A non-numeric PageIndex throws here. Zero or a negative page is clamped to the
                // first page.
                int _PageIndex = int.Parse(PageIndex);
                if (_PageIndex <= 0)
                    _PageIndex = 1;

                int _RowCount = 0;
                // _RowCount comes back through ref as the total number of matching rows, not just
                // the rows on this page. The page count is derived from it.
                list = Classes.SelectAllClasses(_PageIndex, pageSize, ref _RowCount, _CompanyID, _UserID, _BranchID, _DepartmentID, _TermID, _ClassTypeID, _CourseGroupID, _CourseID, null, _Keyword, null, false, null, _Status, _Sex);
                int _PageCount = GlobalFunctions.GetPageCount(_RowCount, pageSize);
                // When the requested page is past the end, the query runs again for the last page.
                // For example, if GetPageCount gives 3, a request for page 7 is served as page 3.
                // With no rows the page count is 0, so the empty first result stands.
                if (_PageIndex > _PageCount && _PageCount > 0)
                {
                    _PageIndex = _PageCount;
                    list = Classes.SelectAllClasses(_PageIndex, pageSize, ref _RowCount, _CompanyID, _UserID, _BranchID, _DepartmentID, _TermID, _ClassTypeID, _CourseGroupID, _CourseID, null, _Keyword, null, false, null, _Status, _Sex);
                }
                ViewBag.PageCount = _PageCount;
                ViewBag.PageIndex = _PageIndex;
                // The view preselects the first class on the page, or uses 0 when the page is
                // empty.
                ViewBag.ClassID = list.Count > 0 ? list.First().Class_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Data.cshtml", list);
        }
		/// <summary>
		/// Deletes a class after two checks: the class must belong to the cookie's branch, and
		/// CanDeleteClass must report no dependent records. Either failure leaves the class in
		/// place and sets TempData["Error"].
		/// </summary>
		[Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // LocalUrl runs before anything else, so every return path, including the early one
            // and the catch, redirects within this site.
            returnUrl = LocalUrl(returnUrl);
            try
            {
                #region User Info
                // A missing cookie leaves _BranchID at 0, which matches no class unless that
                // class's branch reference is also 0.
                long _BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookie["BranchID"]))
                        _BranchID = long.Parse(_Cookie["BranchID"]);
                }
                #endregion

                Edu_Class _Class = Edu_Class.SelectEdu_Class(ID);
                // This ownership test is written out inline rather than calling OwnsClass. A
                // missing class and a class from another branch get the same message.
                if (_Class == null || _Class.Class_Branch_Ref != _BranchID)
                {
                    TempData["Error"] = "دسترسی مجاز نیست.";
                    return Redirect(returnUrl);
                }
                // CanDeleteClass returns a description of whatever still depends on the class. An
                // empty result means the delete may proceed.
                string error = Edu_Class.CanDeleteClass(ID);
                // Trim removes only leading and trailing dashes and spaces. A result such as
                // "-Sessions-Payments- " is shown as "Sessions-Payments", and the inner separators
                // stay.
                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new char[] { '-', ' ' });
                else
                {
                    Edu_Class.DeleteEdu_Class(ID);
                    TempData["Message"] = "کلاس حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Sets Class_Confirmed to the posted value. When the form omits the flag, model binding
        /// leaves it false.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Confirmed(long ID = 0, bool Class_Confirmed = false, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                // Throwing here sends the access message through the same catch path as any other
                // failure, so it ends up in TempData["Error"].
                if (!OwnsClass(ID)) throw new Exception("دسترسی مجاز نیست.");
                Edu_Class.UpdateEdu_Class_Confirmed(ID, Class_Confirmed);
                TempData["Message"] = "کلاس تائید شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Creates a class when Class_ID is "0" and edits the stored class otherwise.
        /// ValidateInput(false) turns off request validation for this action, which lets fields
        /// such as Class_EduDescription carry markup. The method first validates capacity and
        /// schedule clashes. It then copies the posted fields, and on create it also checks the
        /// company's signed licence data before inserting.
        /// </summary>
        [ValidateInput(false)]
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Class_ID = "0", string Class_Course_Ref = "0", string Class_Term_Ref = "0", string Class_Department_Ref = "0", string Class_ClassType_Ref = "0", string Class_Title = "", string Class_Property = "", string Class_BeginDate = "", string Class_EndDate = "", string Class_MidTermDate = "", string Class_ExamDate = "", string Class_Sex = "0", string Class_Capacity = "0", string Class_SessionCount = "0", string Class_Duration = "0", string Class_Salary = "0", string Class_SessionSalary = "0", string Class_AllowedAbsentCount = "0", string Class_ForceSalary = "0", string Class_MinCapacity = "0", string Class_SalaryType = "0", string Class_Description = "", string Class_EduDescription = "", string Class_Closed = "", string Class_Suspend = "", string Class_Out = "",string Class_StudentShow = "", string Class_GuestShow = "", string Class_Online = "", string returnUrl = "")
        {
            // Warning and Error start as empty strings, not null. This lets the += appends and the
            // ToString() calls below work; empty values are reset to null at the end.
            returnUrl = LocalUrl(returnUrl);
            TempData["Warning"] = "";
            TempData["Error"] = "";
            try
            {
                #region User Info
                long _BranchID = 0;
                long _CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookie["CompanyID"]))
                        _CompanyID = long.Parse(_Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(_Cookie["BranchID"]))
                        _BranchID = long.Parse(_Cookie["BranchID"]);
                }
                #endregion

                #region Validate
                // The branch row is read for its Branch_CheckClassSessionConflict setting, which
                // decides whether clashes block the save.
                Pub_Branch _Branch = Pub_Branch.SelectPub_Branch(_BranchID);

                // On create this fresh object is saved. On edit it is replaced by the stored row,
                // so fields this form never assigns, such as Class_Branch_Ref and Class_Confirmed,
                // keep their stored values.
                Edu_Class edu_Class = new Edu_Class();
                if (Class_ID != "0")
                {
                    // Ownership is checked before the stored class is read or compared.
                    if (!OwnsClass(long.Parse(Class_ID))) throw new Exception("دسترسی مجاز نیست.");
                    edu_Class = Edu_Class.SelectEdu_Class(long.Parse(Class_ID));
                    // The capacity checks run only when the posted capacity differs from the
                    // stored one. An unchanged capacity skips both the student count lookup and
                    // the room lookups.
                    if (int.Parse(Class_Capacity) != edu_Class.Class_Capacity)
                    {
                        // Capacity may not drop below the number already registered. With 18
                        // students, 15 is rejected and 18 or 20 is accepted.
                        if (Classes.SelectClasses(edu_Class.Class_ID).RegisteredStudentsCount > int.Parse(Class_Capacity))
                        {
                            TempData["Error"] = "ظرفیت کلاس از تعداد ثبت نامی کمتر است";
                            return Redirect(returnUrl);
                        }
                        // Every weekly time's room must hold the new capacity. The first room that
                        // is too small stops the save, and nothing is written.
                        List<ClassTimes> _TimeList = ClassTimes.SelectAllClassTimes(long.Parse(Class_ID));
                        foreach (ClassTimes item in _TimeList)
                        {
                            if (Pub_Room.SelectPub_Room(item.ClassTime_Room_Ref).Room_Capacity < int.Parse(Class_Capacity))
                            {
                                TempData["Error"] = "ظرفیت محل برگزاری از ظرفیت کلاس کمتر است";
                                return Redirect(returnUrl);
                            }
                        }
                    }
                }
                // This branch runs when a stored, suspended class is posted with the suspend box
                // unticked. Before un-suspending, it collects each session's room and teacher
                // clashes as warnings, one line per session or teacher assignment.
                if (edu_Class.Class_Suspend && Class_Suspend != "on")
                {
                    // Passing null for the three filters selects every session of the class.
                    List<ClassSessions> _CSList = ClassSessions.SelectAllClassSessions(long.Parse(Class_ID), null, null, null);
                    foreach(ClassSessions _CS in _CSList)
                    {
                        // Returns the sessions that clash with this one on its room. Their number
                        // and class reference go into the warning text.
                        List<Edu_ClassSessions>  _CSRoomList = Edu_ClassSessions.CheckClassSessionRoomConflict(_CS.ClassSessions_ID);
                        if (_CSRoomList.Count > 0)
                        {
                            // Each message starts with the session number and then lists the
                            // clashing sessions with a trailing dash. For example, clashes with
                            // session 5 of class 120 and session 2 of class 131 end as "…120-…131"
                            // after TrimEnd.
                            string error1 = "جلسه " + _CS.ClassSessions_No + " تداخل با";
                            foreach (Edu_ClassSessions item in _CSRoomList)
                            {
                                error1 += "جلسه " + item.ClassSessions_No + " کلاس کد " + item.ClassSessions_Class_Ref + "-";
                            }
                            TempData["Warning"] += error1.TrimEnd(new char[] { '-' }) + "\n";
                        }
                    }
                    // Teacher assignments for every session of the class; the first filter is
                    // null.
                    List<ClassSessionTeachers> _CSTList = ClassSessionTeachers.SelectAllClassSessionTeachers(null, long.Parse(Class_ID));
                    foreach (ClassSessionTeachers _CST in _CSTList)
                    {
                        List<Edu_ClassSessions> _CSTeacherList = Edu_ClassSessions.CheckClassSessionTeacherConflict(_CST.ClassSessionTeacherRel_ID);
                        if (_CSTeacherList.Count > 0)
                        {
                            // Teacher clash lines start with the teacher's first and last name, so
                            // a warning shows who clashes as well as which session.
                            string error1 = _CST.Customer_FName + " " + _CST.Customer_LName + " جلسه " + _CST.ClassSessions_No + " تداخل با";
                            foreach (Edu_ClassSessions item in _CSTeacherList)
                            {
                                error1 += "جلسه " + item.ClassSessions_No + " کلاس کد " + item.ClassSessions_Class_Ref + "-";
                            }
                            TempData["Warning"] += error1.TrimEnd(new char[] { '-' }) + "\n";
                        }
                    }
                }
                // When the branch enforces conflicts, any collected warning becomes a blocking
                // error and nothing is saved. Otherwise the warnings are only shown, and the save
                // continues below.
                if (_Branch.Branch_CheckClassSessionConflict)
                {
                    // ToString() is safe here because Warning was set to "" at the top and only
                    // appended to since.
                    if (!string.IsNullOrEmpty(TempData["Warning"].ToString()))
                    {
                        TempData["Error"] = TempData["Warning"];
                        TempData["Warning"] = null;
                        return Redirect(returnUrl);
                    }
                }

                #endregion

                #region Register
                // The posted values are parsed before any write, so a malformed number throws into
                // the catch with the stored class unchanged and, on create, before the licence
                // checks run.
                edu_Class.Class_Course_Ref = long.Parse(Class_Course_Ref);
                edu_Class.Class_Term_Ref = long.Parse(Class_Term_Ref);
                edu_Class.Class_Department_Ref = long.Parse(Class_Department_Ref);
                edu_Class.Class_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                // Free-text fields go through the two GlobalFunctions normalisers.
                // Class_EduDescription is the exception and is stored exactly as posted.
                edu_Class.Class_Title = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Class_Title));
                edu_Class.Class_Property = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Class_Property));
                // An empty date field clears the date to null. Any other text is converted by
                // ConvertPersianDate, and a conversion failure throws into the catch.
                if (Class_BeginDate == "")
                    edu_Class.Class_BeginDate = null;
                else
                    edu_Class.Class_BeginDate = GlobalFunctions.ConvertPersianDate(Class_BeginDate);
                if (Class_EndDate == "")
                    edu_Class.Class_EndDate = null;
                else
                    edu_Class.Class_EndDate = GlobalFunctions.ConvertPersianDate(Class_EndDate);
                if (Class_MidTermDate == "")
                    edu_Class.Class_MidTermDate = null;
                else
                    edu_Class.Class_MidTermDate = GlobalFunctions.ConvertPersianDate(Class_MidTermDate);
                if (Class_ExamDate == "")
                    edu_Class.Class_ExamDate = null;
                else
                    edu_Class.Class_ExamDate = GlobalFunctions.ConvertPersianDate(Class_ExamDate);
                edu_Class.Class_Sex = int.Parse(Class_Sex);
                // Going through decimal lets "12.0" parse. Convert.ToInt32 rounds halves to the
                // even neighbour, so "12.5" becomes 12 and "13.5" becomes 14.
                edu_Class.Class_Capacity = Convert.ToInt32(decimal.Parse(Class_Capacity));
                edu_Class.Class_SessionCount = Convert.ToInt32(decimal.Parse(Class_SessionCount));
                edu_Class.Class_Duration = Convert.ToInt32(decimal.Parse(Class_Duration));
                edu_Class.Class_Salary = decimal.Parse(Class_Salary);
                edu_Class.Class_SessionSalary = decimal.Parse(Class_SessionSalary);
                edu_Class.Class_AllowedAbsentCount = Convert.ToInt32(decimal.Parse(Class_AllowedAbsentCount));
                edu_Class.Class_ForceSalary = decimal.Parse(Class_ForceSalary);
                edu_Class.Class_MinCapacity = Convert.ToInt32(decimal.Parse(Class_MinCapacity));
                // byte.Parse limits the salary type to 0–255. Larger values throw
                // OverflowException.
                edu_Class.Class_SalaryType = byte.Parse(Class_SalaryType);
                edu_Class.Class_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Class_Description));
                edu_Class.Class_EduDescription = Class_EduDescription;
                // A checkbox posts "on" only when it is ticked. Any other value, including the
                // empty default, stores false.
                edu_Class.Class_Closed = Class_Closed == "on" ? true : false;
                edu_Class.Class_Suspend = Class_Suspend == "on" ? true : false;
                edu_Class.Class_Out = Class_Out == "on" ? true : false;
                edu_Class.Class_GuestShow = Class_GuestShow == "on" ? true : false;
                edu_Class.Class_StudentShow = Class_StudentShow == "on" ? true : false;
                // Class_Online defaults to "" in the signature, and byte.Parse("") throws, so the
                // form must always post a number here. Any value above 0 triggers the online
                // synchronisation after saving.
                edu_Class.Class_Online = byte.Parse(Class_Online);
                // Create path: two licence checks against the company's signed data, then the
                // insert, then copying the course's stuff items onto the new class.
                if (Class_ID == "0")
                {
                    // The company row supplies the public key, the customer number and the two
                    // base64 signatures checked below.
                    Pub_Company _Company = Pub_Company.SelectPub_Company(_CompanyID);

                    // The key is loaded from the company's XML public key and is only used to
                    // verify signatures, never to sign.
                    System.Security.Cryptography.RSACryptoServiceProvider _RSA = new System.Security.Cryptography.RSACryptoServiceProvider();
                    _RSA.FromXmlString(_Company.Company_PublicKey);

                    bool _IsValid = false;
                    // Each network adapter's physical address, as hex digits with no separators,
                    // is joined with ";" and the customer number and encoded as ASCII. The check
                    // passes when any adapter's text matches SignatureH under SHA1.
                    foreach (System.Net.NetworkInformation.NetworkInterface ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                    {
                        string _I = ni.GetPhysicalAddress().ToString();
                        byte[] _HashedData = System.Text.Encoding.ASCII.GetBytes(_I + ";" + _Company.Company_CustomerNo);
                        byte[] _Signature = Convert.FromBase64String(_Company.Company_SignatureH);
                        if (_RSA.VerifyData(_HashedData, "SHA1", _Signature))
                        {
                            _IsValid = true;
                            break;
                        }
                    }
                    // A failed check redirects with no message. TempData Warning and Error are
                    // left holding the empty strings set at the top.
                    if (!_IsValid)
                        return Redirect(returnUrl);

                    //Check Branch Count
                    int _BranchCount = Pub_Branch.SelectAllPub_BranchCount(_CompanyID);
                    // _Count stays 1 when none of the tried values verifies, so one branch is then
                    // allowed.
                    int _Count = 1;
                    // Tries every count from 1 to 9998, formatted as four digits ("0001", "0012"),
                    // against SignatureB, and keeps the first one that verifies. When none
                    // matches, all 9998 RSA verifications run.
                    for (int i = 1; i < 9999; i++)
                    {
                        byte[] _HashedData = System.Text.Encoding.ASCII.GetBytes(i.ToString("0000"));
                        byte[] _Signature = Convert.FromBase64String(_Company.Company_SignatureB);
                        if (_RSA.VerifyData(_HashedData, "SHA1", _Signature))
                        {
                            _Count = i;
                            break;
                        }
                    }

                    // If the company already has more branches than the verified count, creation
                    // stops silently. A count of 3 blocks a company with 4 branches and lets one
                    // with 3 proceed.
                    if (_BranchCount > _Count)
                        return Redirect(returnUrl);

                    // The branch reference is set only on create, from the cookie. Edits keep the
                    // stored branch.
                    edu_Class.Class_Branch_Ref = _BranchID;
                    // The stuff rows below read edu_Class.Class_ID after this ref call to link to
                    // the newly inserted class.
                    Edu_Class.InsertEdu_Class(ref edu_Class);

                    // Each of the course's stuff items becomes a class stuff row with the same
                    // price, force flag and type. Later edits to the course do not reach classes
                    // already created.
                    List<CourseStuff> _StuffList = CourseStuff.SelectAllCourseStuffWithPublic(long.Parse(Class_Course_Ref), _CompanyID, _BranchID);
                    foreach (CourseStuff item in _StuffList)
                    {
                        Edu_ClassStuffRel stuff = new Edu_ClassStuffRel();
                        stuff.ClassStuffRel_Class_Ref = edu_Class.Class_ID;
                        stuff.ClassStuffRel_Stuff_Ref = item.Stuff_ID;
                        stuff.ClassStuffRel_Price = item.CourseStuffRel_Price;
                        stuff.ClassStuffRel_Force = item.CourseStuffRel_Force;
                        stuff.ClassStuffRel_Type = item.CourseStuffRel_Type;
                        Edu_ClassStuffRel.InsertEdu_ClassStuffRel(ref stuff);
                    }
                }
                else
                    Edu_Class.UpdateEdu_Class(edu_Class);
                #endregion

                // The success message is set before the online sync, so it shows even when the
                // sync then reports an error.
                TempData["Message"] = "کلاس ثبت شد.";
                // Only classes with Class_Online above 0 are synchronised. Because Error is still
                // "", the appended text starts with a newline.
                if (edu_Class.Class_Online > 0)//Online Class
                {
                    string error = "";
                    OnlineClassFunctions.SynchClass(edu_Class.Class_ID, ref error);
                    if (!string.IsNullOrEmpty(error))
                        TempData["Error"] += "\nخطا در بروز رسانی کلاس آنلاین: " + error;
                }
                // Empty Warning and Error strings are reset to null so the view treats them as
                // absent rather than showing blank messages.
                if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                {
                    TempData["Warning"] = null;
                }
                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                {
                    TempData["Error"] = null;
                }
            }
            catch (Exception ex)
            {
                // The catch replaces Error with the exception message. A Message set earlier in
                // the same request remains alongside it.
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
		/// <summary>
		/// Returns the class's weekly times, the rooms of the class's branch for the edit form, and
		/// for open classes a warning listing other classes whose times clash.
		/// </summary>
		[Authorize(Roles = "Branch")]
        public PartialViewResult TimeData(long ID = 0)
        {
            List<ClassTimes> list = new List<ClassTimes>();
            ViewBag.ClassID = ID;
            ViewBag.RoomList = new List<Pub_Room>();
            TempData["Warning"] = "";
            try
            {
                list = ClassTimes.SelectAllClassTimes(ID);
                // A class ID that matches nothing makes this lookup throw NullReferenceException.
                // The times already loaded are then rendered, with the error message.
                ViewBag.RoomList = Pub_Room.SelectAllPub_Room(Edu_Class.SelectEdu_Class(ID).Class_Branch_Ref);
                // Closed classes skip the clash check, so they never show a time warning.
                if (!Edu_Class.SelectEdu_Class(ID).Class_Closed)
                {
                    List<Edu_ClassTime> _TimeList = Edu_ClassTime.CheckClassTimeConflict(ID);
                    if (_TimeList.Count > 0)
                    {
                        // Message form: the class code, then the clashing class codes joined by
                        // dashes, with the final dash trimmed. For example, clashes with classes
                        // 40 and 52 end in "40-52".
                        string error = "کد " + ID + ":" + "تداخل زمان برگزاری با کلاس کد ";
                        foreach (Edu_ClassTime item in _TimeList)
                        {
                            error += item.ClassTime_Class_Ref + "-";
                        }
                        TempData["Warning"] += error.TrimEnd(new char[] { '-' });
                    }
                }
                if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                {
                    TempData["Warning"] = null;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Time.cshtml", list);
        }
        /// <summary>
        /// Deletes a single weekly time by its own ID and redirects back with a message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TimeDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                Edu_ClassTime.DeleteEdu_ClassTime(ID);
                TempData["Message"] = "زمان برگزاری حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Saves a weekly time: an ID of "0" inserts and any other ID updates. The class must
        /// belong to the branch and the room must be large enough. After saving, teacher clashes
        /// are re-checked and reported as warnings without undoing the save.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TimeRegister(string ClassTime_ID = "0", string ClassTime_Class_Ref = "0", string ClassTime_Room_Ref = "0", string ClassTime_Day = "0", string ClassTime_BeginTime = "00:00", string ClassTime_EndTime = "00:00", string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            TempData["Warning"] = "";
            try
            {
                #region Validate
                if (!OwnsClass(long.Parse(ClassTime_Class_Ref))) throw new Exception("دسترسی مجاز نیست.");
                Edu_Class _Class = Edu_Class.SelectEdu_Class(long.Parse(ClassTime_Class_Ref));
                // A room smaller than the class is rejected before any write. A 20-seat room fails
                // for a 25-seat class, and equal sizes pass.
                if (Pub_Room.SelectPub_Room(long.Parse(ClassTime_Room_Ref)).Room_Capacity < _Class.Class_Capacity)
                {
                    TempData["Error"] = "ظرفیت محل برگزاری از ظرفیت کلاس کمتر است";
                    return Redirect(returnUrl);
                }
                #endregion

                #region Register
                Edu_ClassTime classTime = new Edu_ClassTime();
                classTime.ClassTime_ID = long.Parse(ClassTime_ID);
                classTime.ClassTime_Room_Ref = long.Parse(ClassTime_Room_Ref);
                classTime.ClassTime_Day = byte.Parse(ClassTime_Day);
                // Times are stored as text after digit normalisation. Their format and the order
                // of begin and end are not checked here.
                classTime.ClassTime_BeginTime = GlobalFunctions.PersianArabicNumberToEnglish(ClassTime_BeginTime);
                classTime.ClassTime_EndTime = GlobalFunctions.PersianArabicNumberToEnglish(ClassTime_EndTime);
                if (ClassTime_ID == "0")
                {
                    // The class reference is assigned only on the insert path.
                    classTime.ClassTime_Class_Ref = long.Parse(ClassTime_Class_Ref);
                    Edu_ClassTime.InsertEdu_ClassTime(ref classTime);
                }
                else
                    Edu_ClassTime.UpdateEdu_ClassTime(classTime);
                #endregion

                TempData["Message"] = "زمان برگزاری ثبت شد.";
                // A new or moved time can put the class's teachers into clashes with their other
                // classes, so the check runs after saving, against the updated schedule.
                List<ClassTeachers> _TeacherList = ClassTeachers.CheckClassTeacherConflict((long.Parse(ClassTime_Class_Ref)));
                if (_TeacherList.Count > 0)
                {
                    string error = "کد " + ClassTime_Class_Ref + ":";
                    foreach (ClassTeachers item in _TeacherList)
                    {
                        // One line per clashing teacher, ending in a newline. Unlike the
                        // dash-joined lists, nothing is trimmed from it.
                        error += item.Customer_FName + " " + item.Customer_LName + " تداخل با کلاس کد " + item.ClassTeacherRel_Class_Ref + "\n";
                    }
                    TempData["Warning"] += error;
                }
                if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                {
                    TempData["Warning"] = null;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
		/// <summary>
		/// Lists the class's discounts. The user ID from the cookie is passed in, so the rows shown
		/// can depend on the signed-in user.
		/// </summary>
		[Authorize(Roles = "Branch")]
        public PartialViewResult DiscountData(long ID = 0)
        {
            List<ClassDiscount> list = new List<ClassDiscount>();
            ViewBag.ClassID = ID;
            try
            {
                #region User Info
                long _UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookie["UserID"]))
                        _UserID = long.Parse(_Cookie["UserID"]);
                }
                #endregion

                // This call uses the two-argument overload. Copy uses the one-argument form.
                list = ClassDiscount.SelectAllClassDiscount(ID, _UserID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Discount.cshtml", list);
        }
        /// <summary>
        /// Deletes one discount link by its own ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DiscountDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                Edu_ClassDiscountRel.DeleteEdu_ClassDiscountRel(ID);
                TempData["Message"] = "تخفیف حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Saves a discount link: an ID of "0" inserts and any other ID updates. Ownership of the
        /// class is checked first.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DiscountRegister(string ClassDiscountRel_ID = "0", string ClassDiscountRel_Class_Ref = "0", string ClassDiscountRel_DiscountType_Ref = "0", string ClassDiscountRel_Amount = "0", string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                if (!OwnsClass(long.Parse(ClassDiscountRel_Class_Ref))) throw new Exception("دسترسی مجاز نیست.");
                #region Register
                Edu_ClassDiscountRel discount = new Edu_ClassDiscountRel();
                discount.ClassDiscountRel_ID = long.Parse(ClassDiscountRel_ID);
                discount.ClassDiscountRel_Class_Ref = long.Parse(ClassDiscountRel_Class_Ref);
                discount.ClassDiscountRel_DiscountType_Ref = long.Parse(ClassDiscountRel_DiscountType_Ref);
                // The amount is parsed with float.Parse under the current culture, so the decimal
                // separator the form must use follows the server's culture.
                discount.ClassDiscountRel_Amount = float.Parse(ClassDiscountRel_Amount);
                if (ClassDiscountRel_ID == "0")
                    Edu_ClassDiscountRel.InsertEdu_ClassDiscountRel(ref discount);
                else
                    Edu_ClassDiscountRel.UpdateEdu_ClassDiscountRel(discount);
                #endregion

                TempData["Message"] = "تخفیف ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Loads the class's teachers, the candidate teachers (a general list and a time-based
        /// list), and the course's teacher and class-type links. For open classes it also builds a
        /// teacher clash warning.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult TeacherData(long ID = 0)
        {
            BranchClassTeacherModel _Model = new BranchClassTeacherModel();
            ViewBag.ClassID = ID;
            ViewBag.TeacherID = 0;
            TempData["Warning"] = "";
            try
            {
                _Model.ClassTeacherList = ClassTeachers.SelectAllClassTeachers(ID);
                _Model.PossibleTeacherList = BranchCustomer.SelectAllPossibleTeacherForClass(ID);
                _Model.PossibleTeacherTimeList = BranchCustomer.SelectAllPossibleTeacherForClassByTime(ID);
                _Model.CourseTeacherClassTypeList = Edu_CourseTeacherClassTypeRel.SelectAllEdu_CourseTeacherClassTypeForClass(ID);
                // The first time-based candidate is preselected, or 0 when there are none.
                ViewBag.TeacherID = _Model.PossibleTeacherTimeList.Count > 0 ? _Model.PossibleTeacherTimeList.First().Customer_ID : 0;

                // Closed classes skip the clash check, as in TimeData.
                if (!Edu_Class.SelectEdu_Class(ID).Class_Closed)
                {
                    List<ClassTeachers> _TeacherList = ClassTeachers.CheckClassTeacherConflict((ID));
                    if (_TeacherList.Count > 0)
                    {
                        string error = "کد " + ID + ":";
                        foreach (ClassTeachers item in _TeacherList)
                        {
                            error += item.Customer_FName + " " + item.Customer_LName + " تداخل با کلاس کد " + item.ClassTeacherRel_Class_Ref + "\n";
                        }
                        TempData["Warning"] += error;
                    }
                }
                if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                {
                    TempData["Warning"] = null;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Teacher.cshtml", _Model);
        }
        /// <summary>
        /// Deletes a teacher assignment when CanDeleteClassTeacher reports no dependents, then
        /// resynchronises that class's online copy.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TeacherDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                string error = Edu_ClassTeacherRel.CanDeleteClassTeacher(ID);
                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new char[] { '-', ' ' });
                else
                {
                    // The class ID is read before the delete because the row is gone afterwards
                    // and the sync needs it.
                    long _ClassID = Edu_ClassTeacherRel.SelectEdu_ClassTeacherRel(ID).ClassTeacherRel_Class_Ref;
                    Edu_ClassTeacherRel.DeleteEdu_ClassTeacherRel(ID);
                    TempData["Message"] = "استاد حذف شد.";


                    string error1 = "";
                    // This sync runs whether or not the class is online. Register, by contrast,
                    // checks Class_Online first.
                    OnlineClassFunctions.SynchClass(_ClassID, ref error1);
                    if (!string.IsNullOrEmpty(error1))
                        TempData["Error"] = "خطا در بروز رسانی کلاس آنلاین: " + error1;

                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Saves a teacher assignment after the ownership check: an ID of "0" inserts and any other
        /// ID updates. It marks the main teacher when that box is ticked, then synchronises the
        /// class online unconditionally.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult TeacherRegister(string ClassTeacherRel_ID = "0", string ClassTeacherRel_Class_Ref = "0", string ClassTeacherRel_Teacher_Ref = "0", string ClassTeacherRel_MainTeacher = "", string ClassTeacherRel_Payment = "0", string ClassTeacherRel_PaymentType = "0", string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                if (!OwnsClass(long.Parse(ClassTeacherRel_Class_Ref))) throw new Exception("دسترسی مجاز نیست.");
                #region Register
                Edu_ClassTeacherRel classTeacher = new Edu_ClassTeacherRel();
                classTeacher.ClassTeacherRel_ID = long.Parse(ClassTeacherRel_ID);
                classTeacher.ClassTeacherRel_Class_Ref = long.Parse(ClassTeacherRel_Class_Ref);
                classTeacher.ClassTeacherRel_Teacher_Ref = long.Parse(ClassTeacherRel_Teacher_Ref);
                classTeacher.ClassTeacherRel_Payment = decimal.Parse(ClassTeacherRel_Payment);
                classTeacher.ClassTeacherRel_PaymentType = int.Parse(ClassTeacherRel_PaymentType);
                classTeacher.ClassTeacherRel_MainTeacher = ClassTeacherRel_MainTeacher == "on" ? true : false;
                if (ClassTeacherRel_ID == "0")
                    Edu_ClassTeacherRel.InsertEdu_ClassTeacherRel(ref classTeacher);
                else
                    Edu_ClassTeacherRel.UpdateEdu_ClassTeacherRel(classTeacher);
                // After an insert the ref call has filled ClassTeacherRel_ID, and that ID is what
                // gets passed on.
                if (classTeacher.ClassTeacherRel_MainTeacher)
                    Edu_ClassTeacherRel.SetClassMainTeacher(classTeacher.ClassTeacherRel_ID);
                #endregion

                TempData["Message"] = "استاد ثبت شد.";

                string error = "";
                OnlineClassFunctions.SynchClass(long.Parse(ClassTeacherRel_Class_Ref), ref error);
                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = "خطا در بروز رسانی کلاس آنلاین: " + error;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
		/// <summary>
		/// Lists Edu_TeacherTime rows for the given ID and preselects the first row's
		/// TeacherTime_ID, or 0 when the list is empty, for the view.
		/// </summary>
		[Authorize(Roles = "Branch")]
        public PartialViewResult TeacherTime(long ID = 0)
        {
            List<Edu_TeacherTime> list = new List<Edu_TeacherTime>();
            ViewBag.TeacherTimeID = 0;
            try
            {
                list = Edu_TeacherTime.SelectAllEdu_TeacherTime(ID);
                ViewBag.TeacherTimeID = list.Count > 0 ? list.First().TeacherTime_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/TeacherTime.cshtml", list);
        }
        /// <summary>
        /// Returns the detail rows for one ID. Failures leave the list empty and set
        /// TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult TeacherTimeDetails(long ID = 0)
        {
            List<Edu_TeacherTimeDtl> list = new List<Edu_TeacherTimeDtl>();
            try
            {
                list = Edu_TeacherTimeDtl.SelectAllEdu_TeacherTimeDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/TeacherTimeDtl.cshtml", list);
        }
		/// <summary>
		/// Lists the stuff items linked to the class.
		/// </summary>
		[Authorize(Roles = "Branch")]
        public PartialViewResult StuffData(long ID = 0)
        {
            List<Edu_ClassStuffRel> list = new List<Edu_ClassStuffRel>();
            ViewBag.ClassID = ID;
            try
            {
                list = Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Stuff.cshtml", list);
        }
		/// <summary>
		/// Deletes one class stuff link by its own ID.
		/// </summary>
		[Authorize(Roles = "Branch")]
        public RedirectResult StuffDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                Edu_ClassStuffRel.DeleteEdu_ClassStuffRel(ID);
                TempData["Message"] = "کالا حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Saves a class stuff link after the ownership check: an ID of "0" inserts and any other
        /// ID updates. A ticked force box posts "on".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffRegister(string ClassStuffRel_ID = "0", string ClassStuffRel_Class_Ref = "0", string ClassStuffRel_Stuff_Ref = "0", string ClassStuffRel_Force = "", string ClassStuffRel_Price = "0", string ClassStuffRel_Type = "0", string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                if (!OwnsClass(long.Parse(ClassStuffRel_Class_Ref))) throw new Exception("دسترسی مجاز نیست.");
                #region Register
                Edu_ClassStuffRel classStuff = new Edu_ClassStuffRel();
                classStuff.ClassStuffRel_ID = long.Parse(ClassStuffRel_ID);
                classStuff.ClassStuffRel_Class_Ref = long.Parse(ClassStuffRel_Class_Ref);
                classStuff.ClassStuffRel_Stuff_Ref = long.Parse(ClassStuffRel_Stuff_Ref);
                classStuff.ClassStuffRel_Price = decimal.Parse(ClassStuffRel_Price);
                classStuff.ClassStuffRel_Type = byte.Parse(ClassStuffRel_Type);
                classStuff.ClassStuffRel_Force = ClassStuffRel_Force == "on" ? true : false;
                if (ClassStuffRel_ID == "0")
                    Edu_ClassStuffRel.InsertEdu_ClassStuffRel(ref classStuff);
                else
                    Edu_ClassStuffRel.UpdateEdu_ClassStuffRel(classStuff);
                #endregion

                TempData["Message"] = "کالا ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
		/// <summary>
		/// Lists the organizations linked to the class.
		/// </summary>
		[Authorize(Roles = "Branch")]
        public PartialViewResult OrganizationData(long ID = 0)
        {
            List<OrganizationClass> list = new List<OrganizationClass>();
            ViewBag.ClassID = ID;
            try
            {
                list = OrganizationClass.SelectAllOrganizationClass(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Organization.cshtml", list);
        }
        /// <summary>
        /// Saves an organization link after the ownership check, with its calculation type and
        /// salaries: an ID of "0" inserts and any other ID updates.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OrganizationRegister(string OrganizationClassRel_ID = "0", string OrganizationClassRel_Class_Ref = "0", string OrganizationClassRel_Organization_Ref = "0", string OrganizationClassRel_Salary = "0", string OrganizationClassRel_SessionSalary = "0", string OrganizationClassRel_CalcType = "0", string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                if (!OwnsClass(long.Parse(OrganizationClassRel_Class_Ref))) throw new Exception("دسترسی مجاز نیست.");
                #region Register
                Edu_OrganizationClassRel org = new Edu_OrganizationClassRel();
                org.OrganizationClassRel_ID = long.Parse(OrganizationClassRel_ID);
                org.OrganizationClassRel_Class_Ref = long.Parse(OrganizationClassRel_Class_Ref);
                org.OrganizationClassRel_Organization_Ref = long.Parse(OrganizationClassRel_Organization_Ref);
                // byte.Parse limits the calculation type to 0–255. Larger values throw.
                org.OrganizationClassRel_CalcType = byte.Parse(OrganizationClassRel_CalcType);
                org.OrganizationClassRel_Salary = decimal.Parse(OrganizationClassRel_Salary);
                org.OrganizationClassRel_SessionSalary = decimal.Parse(OrganizationClassRel_SessionSalary);
                if (OrganizationClassRel_ID == "0")
                    Edu_OrganizationClassRel.InsertEdu_OrganizationClassRel(ref org);
                else
                    Edu_OrganizationClassRel.UpdateEdu_OrganizationClassRel(org);
                #endregion

                TempData["Message"] = "سازمان ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Deletes one organization link by its own ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OrganizationDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                Edu_OrganizationClassRel.DeleteEdu_OrganizationClassRel(ID);
                TempData["Message"] = "سازمان حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Moves a class to another term. CanDeleteClassSessionsAll must pass even when the term
        /// does not change. A real term change also requires every session to still be waiting,
        /// then deletes all sessions. The term and a reset roll print count are always saved.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Transfer(string Class_ID = "0", string Term_ID = "0", string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                if (!OwnsClass(long.Parse(Class_ID))) throw new Exception("دسترسی مجاز نیست.");
                string error = Edu_ClassSessions.CanDeleteClassSessionsAll(long.Parse(Class_ID));
                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new char[] { '-', ' ' });
                else
                {
                    Edu_Class _Class = Edu_Class.SelectEdu_Class(long.Parse(Class_ID));
                    // When the target term equals the current one, sessions are kept, but the
                    // update below still resets Class_RollPrintCount.
                    if (_Class.Class_Term_Ref != long.Parse(Term_ID))
                    {
                        // A single session in any state other than WaitingForHolding blocks the
                        // move before anything is deleted.
                        if (ClassSessions.SelectAllClassSessions(long.Parse(Class_ID), null, null, null).Where(x => x.ClassSessions_Status != (int)ClassEvents.WaitingForHolding).Count() > 0)
                        {
                            TempData["Error"] = "همه جلسات باید در وضعیت 'منتظر برگزاری' باشند";
                            return Redirect(returnUrl);
                        }
                        // Sessions are deleted before the class is updated. If the update then
                        // throws, the sessions stay deleted.
                        Edu_ClassSessions.DeleteEdu_ClassSessionsAll(long.Parse(Class_ID));
                    }
                    _Class.Class_Term_Ref = long.Parse(Term_ID);
                    // The roll print count restarts at 0 after every transfer.
                    _Class.Class_RollPrintCount = 0;
                    Edu_Class.UpdateEdu_Class(_Class);

                    TempData["Message"] = "انتقال انجام شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
		/// <summary>
		/// Copies a class into another term and returns plain text rather than redirecting: the
		/// success text or the exception message. The new class takes its begin and end dates from
		/// the term and clears the mid-term and exam dates. Teachers, weekly times and discounts
		/// are copied onto it.
		/// </summary>
		[Authorize(Roles = "Branch")]
        public ContentResult Copy(string Class_ID = "0", string Term_ID = "0")
        {
            string error = "";
            try
            {
                if (!OwnsClass(long.Parse(Class_ID))) throw new Exception("دسترسی مجاز نیست.");
                Edu_Class _ClassSource = Edu_Class.SelectEdu_Class(long.Parse(Class_ID));
                // A Term_ID that matches nothing makes the date reads below throw. The catch
                // returns that message before anything is inserted.
                Edu_Term _Term = Edu_Term.SelectEdu_Term(long.Parse(Term_ID));

                Edu_Class _ClassNew = new Edu_Class();
                // Class_ID 0 makes the insert create a new row. MinCapacity, SalaryType, Suspend,
                // Out and Online are not assigned here and keep whatever Edu_Class's constructor
                // gives them.
                _ClassNew.Class_ID = 0;
                _ClassNew.Class_Branch_Ref = _ClassSource.Class_Branch_Ref;
                _ClassNew.Class_Course_Ref = _ClassSource.Class_Course_Ref;
                _ClassNew.Class_Term_Ref = long.Parse(Term_ID);
                _ClassNew.Class_ClassType_Ref = _ClassSource.Class_ClassType_Ref;
                _ClassNew.Class_Title = _ClassSource.Class_Title;
                _ClassNew.Class_Property = _ClassSource.Class_Property;
                _ClassNew.Class_BeginDate = _Term.Term_BeginDate;
                _ClassNew.Class_EndDate = _Term.Term_EndDate;
                _ClassNew.Class_MidTermDate = null;
                _ClassNew.Class_ExamDate = null;
                _ClassNew.Class_Sex = _ClassSource.Class_Sex;
                _ClassNew.Class_Capacity = _ClassSource.Class_Capacity;
                _ClassNew.Class_SessionCount = _ClassSource.Class_SessionCount;
                _ClassNew.Class_Duration = _ClassSource.Class_Duration;
                _ClassNew.Class_Salary = _ClassSource.Class_Salary;
                _ClassNew.Class_SessionSalary = _ClassSource.Class_SessionSalary;
                _ClassNew.Class_AllowedAbsentCount = _ClassSource.Class_AllowedAbsentCount;
                _ClassNew.Class_ForceSalary = _ClassSource.Class_ForceSalary;
                _ClassNew.Class_Description = _ClassSource.Class_Description;
                _ClassNew.Class_EduDescription = _ClassSource.Class_EduDescription;
                _ClassNew.Class_Closed = _ClassSource.Class_Closed;
                _ClassNew.Class_GuestShow = _ClassSource.Class_GuestShow;
                _ClassNew.Class_StudentShow = _ClassSource.Class_StudentShow;
                _ClassNew.Class_Department_Ref = _ClassSource.Class_Department_Ref;
                _ClassNew.Class_RollPrintCount = 0;
                // The copy always starts unconfirmed with no roll prints, whatever the source's
                // state.
                _ClassNew.Class_Confirmed = false;
                // The copied teacher, time and discount rows below link to _ClassNew.Class_ID
                // after this ref call.
                Edu_Class.InsertEdu_Class(ref _ClassNew);




                // Teachers are copied with the same main-teacher flag, payment and payment type.
                // Their own row IDs are left at default so each row is inserted fresh.
                List<ClassTeachers> _TeacherList = ClassTeachers.SelectAllClassTeachers(long.Parse(Class_ID));
                foreach (ClassTeachers item in _TeacherList)
                {
                    Edu_ClassTeacherRel _TeacherNew = new Edu_ClassTeacherRel();
                    _TeacherNew.ClassTeacherRel_Class_Ref = _ClassNew.Class_ID;
                    _TeacherNew.ClassTeacherRel_MainTeacher = item.ClassTeacherRel_MainTeacher;
                    _TeacherNew.ClassTeacherRel_Payment = item.ClassTeacherRel_Payment;
                    _TeacherNew.ClassTeacherRel_PaymentType = item.ClassTeacherRel_PaymentType;
                    _TeacherNew.ClassTeacherRel_Teacher_Ref = item.ClassTeacherRel_Teacher_Ref;
                    Edu_ClassTeacherRel.InsertEdu_ClassTeacherRel(ref _TeacherNew);
                }

                // Times are copied with the same days, hours and rooms.
                List<ClassTimes> _TimeList = ClassTimes.SelectAllClassTimes(long.Parse(Class_ID));
                foreach (ClassTimes item in _TimeList)
                {
                    Edu_ClassTime _TimeNew = new Edu_ClassTime();
                    _TimeNew.ClassTime_Class_Ref = _ClassNew.Class_ID;
                    _TimeNew.ClassTime_BeginTime = item.ClassTime_BeginTime;
                    _TimeNew.ClassTime_Day = item.ClassTime_Day;
                    _TimeNew.ClassTime_EndTime = item.ClassTime_EndTime;
                    _TimeNew.ClassTime_Room_Ref = item.ClassTime_Room_Ref;
                    Edu_ClassTime.InsertEdu_ClassTime(ref _TimeNew);
                }

                // Discounts are read with the one-argument overload, so the copy does not depend
                // on the current user.
                List<ClassDiscount> _DiscountList = ClassDiscount.SelectAllClassDiscount(long.Parse(Class_ID));
                foreach (ClassDiscount item in _DiscountList)
                {
                    Edu_ClassDiscountRel _DiscountNew = new Edu_ClassDiscountRel();
                    _DiscountNew.ClassDiscountRel_Class_Ref = _ClassNew.Class_ID;
                    _DiscountNew.ClassDiscountRel_Amount = item.ClassDiscountRel_Amount;
                    _DiscountNew.ClassDiscountRel_DiscountType_Ref = item.ClassDiscountRel_DiscountType_Ref;
                    Edu_ClassDiscountRel.InsertEdu_ClassDiscountRel(ref _DiscountNew);
                }
                // The variable carries the success text too. The caller receives this string as
                // the response body either way.
                error = "کپی انجام شد.";
            }
            catch(Exception ex)
            {
                error = ex.Message;
            }
            return Content(error);
        }
        #endregion
        #region Select
        /// <summary>
        /// Paged class picker, like Data, with a teacher and a closed-state filter added. Summary
        /// is only echoed to the view and does not affect the query.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Select(string PageIndex = "1", string DepartmentID = "0", string TermID = "0", string ClassTypeID = "0", string CourseGroupID = "0", string CourseID = "0", string TeacherID = "0", string Keyword = "", string Closed = "", string Status = "", string Summary = "No")
        {
            List<Classes> list = new List<Classes>();
            ViewBag.ClassID = 0;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.ClassTypeID = ClassTypeID;
            ViewBag.CourseGroupID = CourseGroupID;
            ViewBag.CourseID = CourseID;
            ViewBag.TeacherID = TeacherID;
            ViewBag.Status = Status;
            ViewBag.Summary = Summary;

            ViewBag.Keyword = Keyword;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                #region User Info
                long _CompanyID = 0;
                long _BranchID = 0;
                long _UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookie["CompanyID"]))
                        _CompanyID = long.Parse(_Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(_Cookie["BranchID"]))
                        _BranchID = long.Parse(_Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(_Cookie["UserID"]))
                        _UserID = long.Parse(_Cookie["UserID"]);
                }
                #endregion

                long? _DepartmentID = null;
                string _TermID = null;
                long? _ClassTypeID = null;
                long? _CourseGroupID = null;
                long? _CourseID = null;
                long? _TeacherID = null;
                string _Keyword = null;
                bool? _Closed = null;
                byte? _Status = null;

                if (DepartmentID != "0")
                    _DepartmentID = long.Parse(DepartmentID);
                if (TermID != "0" && TermID != "")
                    _TermID = TermID;
                if (CourseID != "0")
                    _CourseID = long.Parse(CourseID);
                if (ClassTypeID != "0")
                    _ClassTypeID = long.Parse(ClassTypeID);
                if (CourseGroupID != "0")
                    _CourseGroupID = long.Parse(CourseGroupID);
                if (TeacherID != "0")
                    _TeacherID = long.Parse(TeacherID);
                if (Status != "")
                    _Status = byte.Parse(Status);
                if (!string.IsNullOrEmpty(Keyword))
                    _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                // Closed "" means any state, "true" means closed only, and any other non-empty
                // value means open only.
                if (!string.IsNullOrEmpty(Closed))
                {
                    _Closed = Closed == "true";
                }

                int _PageIndex = int.Parse(PageIndex);
                if (_PageIndex <= 0)
                    _PageIndex = 1;

                int _RowCount = 0;
                // The same _Closed value is passed in three parameter positions, and no Sex filter
                // is sent.
                list = Classes.SelectAllClasses(_PageIndex, pageSize, ref _RowCount, _CompanyID, _UserID, _BranchID, _DepartmentID, _TermID, _ClassTypeID, _CourseGroupID, _CourseID, _TeacherID, _Keyword, _Closed, _Closed, _Closed, _Status);
                int _PageCount = GlobalFunctions.GetPageCount(_RowCount, pageSize);
                // The same clamp as in Data: a page past the end is re-queried as the last page.
                if (_PageIndex > _PageCount && _PageCount > 0)
                {
                    _PageIndex = _PageCount;
                    list = Classes.SelectAllClasses(_PageIndex, pageSize, ref _RowCount, _CompanyID, _UserID, _BranchID, _DepartmentID, _TermID, _ClassTypeID, _CourseGroupID, _CourseID, _TeacherID, _Keyword, _Closed, _Closed, _Closed, _Status);
                }

                ViewBag.PageCount = _PageCount;
                ViewBag.PageIndex = _PageIndex;
                ViewBag.ClassID = list.Count > 0 ? list.First().Class_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Class/Select.cshtml", list);
        }
        #endregion
        #region Member
        /// <summary>
        /// The Data and Select queries and their page counts use this value. Changing it changes
        /// both lists.
        /// </summary>
        int pageSize = 10;//تعداد کلاس در هر صفحه
        /// <summary>
        /// Returns true only when the class exists and its branch matches the cookie's branch. A
        /// missing cookie or BranchID key gives 0, and a malformed BranchID throws to the caller's
        /// catch.
        /// </summary>
        private bool OwnsClass(long ID)
        {
            long _BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(_Cookie["BranchID"]))
                    _BranchID = long.Parse(_Cookie["BranchID"]);
            }
            Edu_Class _Class = Edu_Class.SelectEdu_Class(ID);
            return _Class != null && _Class.Class_Branch_Ref == _BranchID;
        }
        /// <summary>
        /// Keeps the URL only when Url.IsLocalUrl accepts it. An empty string, an absolute URL to
        /// another host, or a "//host" URL falls back to this controller's Index action.
        /// </summary>
        private string LocalUrl(string url)
        {
            return Url.IsLocalUrl(url) ? url : Url.Action("Index");
        }
        #endregion
    }
}
