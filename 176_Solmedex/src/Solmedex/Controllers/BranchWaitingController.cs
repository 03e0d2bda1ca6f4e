/*
 * Serves the branch pages for pre-registration (waiting list) entries. These pages list entries,
 * record an entry with its discounts and with an optional sale document or order of course items,
 * take cash or credit payments against an entry, and turn chosen entries into class registrations.
 * Each action reads the company, branch, year and user IDs it needs from the encrypted application
 * cookie, and each ID stays 0 when the cookie or its field is absent. Filters arrive as strings:
 * "0" means no filter, and only "false" narrows the Registered or Canceled flag. Writing actions
 * report through TempData Error, Message and Warning and then redirect; reading actions render
 * views or partial views. Every action catches its own exceptions and shows their message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// MVC controller for the waiting-list screens. Every public action requires the Branch role,
    /// and the data work goes through static select, insert, update and delete methods on the model
    /// types.
    /// </summary>
    public class BranchWaitingController : Controller
    {
        /// <summary>
        /// Rows per page for Data. The same value feeds both the page-count query and the page
        /// query, so those two always agree.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Builds the main waiting-list page. It fills the lookup lists the view's forms need, and
        /// when ID is non-zero it pre-selects that entry's department, term, course group, course
        /// and flags so the view opens on it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ID = 0)
        {
            // The ViewBag defaults are set before the try, so the view still gets usable values
            // when ID is 0 or when loading fails partway.
            var model = new BranchWaitingListModel();
            ViewBag.WaitingListID = ID;
            ViewBag.DepartmentID = 0;
            ViewBag.TermID = 0;
            ViewBag.CourseGroupID = 0;
            ViewBag.CourseID = 0;
            ViewBag.Canceled = false;
            ViewBag.Registered = false;

            try
            {
                // Cookie IDs start at 0 and stay 0 when the cookie or its field is missing, so the
                // lookups below then run for ID 0.
                var BranchID = (long)0;
                var CompanyID = (long)0;
                var YearID = (long)0;

                #region cookie
                // The cookie is read the same way in every action: decrypt it, then parse each key
                // only when its value is non-empty. A non-numeric value makes long.Parse throw,
                // and the catch handles it.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        CompanyID = long.Parse(StrCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);

                    if (!String.IsNullOrEmpty(StrCookie["YearID"]))
                        YearID = long.Parse(StrCookie["YearID"]);
                }
                #endregion

                // The branch row supplies the tax rate shown on the page. If the branch cannot be
                // loaded, the exception skips every list below.
                var Branch = Pub_Branch.SelectPub_Branch(BranchID);
                ViewBag.Tax = Branch.Branch_Tax;

                // The default storage is fetched first because the item list is built for that
                // storage's ID.
                var DefaultStorage = Str_Storage.SelectBranch_DefaultStorage(BranchID);

                model.CountryList = Pub_Country.SelectAllPub_Country();
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);
                model.AccountList = Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, null, false);
                model.DiscountTypeList = Pub_DiscountType.SelectUser_Discounts(CompanyID, BranchID, User.Identity.Name, true);
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                // Items are listed for the branch's default storage and the cookie's year, so
                // stock-related values in the list follow that storage.
                model.StuffList = Str_Stuff.SelectAllBranchStuff(CompanyID, BranchID, YearID, DefaultStorage.Storage_ID, false, null, false);
                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                // The SMS placeholder fields for the waiting-list form. The Sms action fills the
                // same fields through Sms_Field.ReplaceFields.
                model.FieldList = Sms_Field.SelectAllSms_Field((long)SmsForm.WaitingList);

                // Only a non-zero ID loads an entry. Its refs overwrite the zero defaults so the
                // page's filters start on that entry.
                if (ID != 0)
                {
                    var SelectedWaitingList = WaitingList.SelectWaitingList(ID);
                    ViewBag.DepartmentID = SelectedWaitingList.WaitingList_Department_Ref;
                    ViewBag.TermID = SelectedWaitingList.WaitingList_Term_Ref;
                    ViewBag.CourseGroupID = SelectedWaitingList.CourseGroup_ID;
                    ViewBag.CourseID = SelectedWaitingList.WaitingList_Course_Ref;
                    ViewBag.Canceled = SelectedWaitingList.WaitingList_Canceled;
                    ViewBag.Registered = SelectedWaitingList.WaitingList_Registered;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the user. The model is rendered with whatever
                // lists were filled before the failure.
                TempData["Error"] = ex.Message;
            }

            // The view path is absolute because the view folder does not follow the controller
            // name.
            return View("~/Views/Branch/Waiting/Index.cshtml", model);
        }

        /// <summary>
        /// Lists the courses that have waiting entries under the given filters, returned as
        /// WaitingList rows. ViewBag.CourseID is set to the first course so the page can load that
        /// course's entries right away.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Course(string DepartmentID = "0", string TermID = "0", string CourseGroupID = "0", string Registered = "true", string Canceled = "true")
        {
            // The empty list and CourseID 0 are what the view gets when nothing matches or the
            // query throws.
            var model = new List<WaitingList>();
            ViewBag.CourseID = 0;

            try
            {
                var BranchID = (long)0;
                var UserID = (long)0;

                #region cookie
                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);

                    if (!String.IsNullOrEmpty(StrCookie["UserID"]))
                        UserID = long.Parse(StrCookie["UserID"]);
                }

                #endregion

                // A null filter value means the data layer does not filter on that column. Each
                // one stays null unless its string differs from "0".
                long? _DepartmentID = null, _TermID = null, _CourseGroupID = null;
                bool? _Registered = null, _Canceled = null;

                if (DepartmentID != "0")
                    _DepartmentID = long.Parse(DepartmentID);

                if (TermID != "0")
                    _TermID = long.Parse(TermID);

                if (CourseGroupID != "0")
                    _CourseGroupID = long.Parse(CourseGroupID);

                // Only the literal "false" narrows the flag. "true", or any other text, leaves it
                // null, which includes both states. Example: Registered="true" and
                // Canceled="false" give _Registered null and _Canceled false, so registered and
                // unregistered entries both show but canceled ones do not.
                if (Registered == "false")
                    _Registered = false;

                if (Canceled == "false")
                    _Canceled = false;

                // The course argument is passed as null here, so every matching course is
                // returned. UserID is passed as the last argument.
                model = WaitingList.SelectAllWaitingListCourses(BranchID, _DepartmentID, _TermID, _CourseGroupID, _Registered, _Canceled, null, UserID);

                // The first course in the returned order becomes the pre-selected one. An empty
                // list gives 0.
                ViewBag.CourseID = model.Count > 0 ? model.First().WaitingList_Course_Ref : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Waiting/Course.cshtml", model);
        }

        /// <summary>
        /// Partial view of the items tied to course ID, as returned by
        /// SelectAllCourseStuffWithPublic for the cookie's company and branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Stuff(long ID = 0)
        {
            var model = new List<CourseStuff>();
            // The course ID is echoed so the partial can tag the selected items with their course.
            ViewBag.CourseID = ID;

            try
            {
                var CompanyID = (long)0;
                var BranchID = (long)0;

                #region cookie
                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        CompanyID = long.Parse(StrCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);
                }
                #endregion

                // The list comes back for course ID with company and branch scope. ID 0 passes
                // straight through to the query.
                model = CourseStuff.SelectAllCourseStuffWithPublic(ID, CompanyID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Waiting/Stuff.cshtml", model);
        }

        /// <summary>
        /// Renders one page of waiting entries for a course, plus the summary values the page
        /// needs: page count, current page, first entry ID, how many students of the course are
        /// registered, and the branch's minimum payment setting.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Data(string PageIndex = "1", string Keyword = "", string DepartmentID = "0", string TermID = "0",
            string CourseID = "0", string Registered = "true", string Canceled = "true")
        {
            // Every filter goes back to the view as received, as strings, so paging links and the
            // filter form keep the current values.
            var model = new List<WaitingList>();
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.WaitingListID = 0;
            ViewBag.Keyword = Keyword;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.CourseID = CourseID;
            ViewBag.Registered = Registered;
            ViewBag.Canceled = Canceled;
            ViewBag.RegisteredStudentsCount = 0;
            ViewBag.MinPayment = 0;

            try
            {
                var BranchID = (long)0;

                #region cookie
                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);
                }
                #endregion

                var Branch = Pub_Branch.SelectPub_Branch(BranchID);
                // The keyword goes through PersianArabicNumberToEnglish and then ArabicToPersian,
                // the same normalisation used on text this controller stores, so typed digits and
                // letter forms match the stored ones.
                var _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                // Department and term follow the "0" means null rule. CourseID is handled
                // differently: it is parsed as it is, so "0" reaches the queries as 0, not as
                // null.
                long? _DepartmentID = null, _TermID = null;
                bool? _Registered = null, _Canceled = null;

                if (DepartmentID != "0")
                    _DepartmentID = long.Parse(DepartmentID);

                if (TermID != "0")
                    _TermID = long.Parse(TermID);

                if (Registered == "false")
                    _Registered = false;

                if (Canceled == "false")
                    _Canceled = false;

                // A non-numeric PageIndex throws, and the catch shows the message with an empty
                // list.
                var _PageIndex = int.Parse(PageIndex);
                // The count query uses exactly the same filters as the page query below, and
                // GetPageCount turns that count and pageSize into the number of pages.
                var PageCount = GlobalFunctions.GetPageCount(WaitingList.SelectAllWaitingListCount(_Keyword, 
                    true, long.Parse(CourseID), _TermID, null, _Registered, _DepartmentID, BranchID, _Canceled), pageSize);

                // The order of the two clamps matters. A page past the end drops to the last page
                // first, and only then is anything at or below zero lifted to 1. Example:
                // PageIndex 9 with 3 pages gives 3. With no rows at all, PageCount is 0, the first
                // clamp gives 0 and the second gives 1, so page 1 is queried instead of page 0.
                if (_PageIndex > PageCount)
                    _PageIndex = PageCount;

                if (_PageIndex <= 0)
                    _PageIndex = 1;

                // The page is fetched with the clamped index, so the page number shown and the
                // rows returned always match.
                model = WaitingList.SelectAllWaitingList(_PageIndex, pageSize, _Keyword, true, long.Parse(CourseID), _TermID, 
                    null, _Registered, _DepartmentID, BranchID, _Canceled);

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;

                // The course summary is queried again, narrowed to this one course, only to read
                // RegisteredStudentsCount. Course group and user are passed as null here.
                var Course = WaitingList.SelectAllWaitingListCourses(BranchID, _DepartmentID, _TermID, null, _Registered, _Canceled, long.Parse(CourseID), null);

                if (Course.Count > 0)
                    ViewBag.RegisteredStudentsCount = Course.First().RegisteredStudentsCount;

                // The first row's ID lets the view select an entry by default. 0 when the page is
                // empty.
                ViewBag.WaitingListID = model.Count > 0 ? model.First().WaitingList_ID : 0;
                // The branch's minimum payment setting goes to the view. Registration checks the
                // same value when it turns entries into registrations.
                ViewBag.MinPayment = Branch.Branch_WaitingListMinPayment;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Waiting/Data.cshtml", model);
        }

        /// <summary>
        /// Saves a waiting entry from the form. A new entry (ID "0") is checked for duplicates and
        /// course eligibility, inserted, given the chosen customer and plain discounts, and
        /// optionally gets a sale document or an order built from the JSON StuffList. An existing
        /// entry only has its fields overwritten and updated. All numeric form values are strings
        /// parsed here, so a bad value throws and is reported through the catch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string WaitingList_ID = "0", string WaitingList_Student_Ref = "0", string WaitingList_Course_Ref = "0",
            string WaitingList_ClassType_Ref = "0", string WaitingList_Department_Ref = "0", string WaitingList_Term_Ref = "0", string WaitingList_Salary = "0",
            string WaitingList_SessionSalary = "0", string WaitingList_SessionCount = "0", string WaitingList_Date = "", string WaitingList_Referral = "0", 
            string WaitingList_Description = "", string CustomerDiscountList = "", string DiscountList = "", 
            string StuffList = "", string Invoice = "Sale", string returnUrl = "")
        {
            // Only local URLs are kept; anything else becomes the application root, and every
            // redirect in this action uses the result.
            returnUrl = LocalUrl(returnUrl);
            try
            {
                #region Cookie
                var BranchID = (long)0;
                var CompanyID = (long)0;
                var YearID = (long)0;
                var UserID = (long)0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        CompanyID = long.Parse(StrCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);

                    if (!String.IsNullOrEmpty(StrCookie["YearID"]))
                        YearID = long.Parse(StrCookie["YearID"]);

                    if (!String.IsNullOrEmpty(StrCookie["UserID"]))
                        UserID = long.Parse(StrCookie["UserID"]);
                }

                #endregion

                // The debt check runs before the new-or-existing branch, so when the branch flag
                // is on, even editing an existing entry is refused while the student has a
                // positive debt.
                var Branch = Pub_Branch.SelectPub_Branch(BranchID);
                if (Branch.Branch_CheckWaitingListDebt)
                {
                    // Debt is looked up for the student in the form and the cookie's branch. Any
                    // Result above zero returns at once, before anything is written.
                    var Debt = CustomerDebtDemand.SelectCustomerDebtDemand(long.Parse(WaitingList_Student_Ref), BranchID);
                    if (Debt.Result > 0)
                    {
                        TempData["Error"] = "به علت داشتن بدهی قبلی، پیش ثبت نام انجام نشد.";
                        return Redirect(returnUrl);
                    }
                }

                #region Discount
                // DiscountList is a comma-separated list of discount type IDs. An empty string
                // splits into one empty element, which the insert loop skips.
                var DiscountArray = DiscountList.Split(new char[] { ',' });
                #endregion

                #region WaitingList
                // A new entry starts from a blank object. An existing one is loaded first, so
                // columns not set below keep their stored values.
                var WaitingList = new Edu_WaitingList();

                if (WaitingList_ID != "0")
                    WaitingList = Edu_WaitingList.SelectEdu_WaitingList(long.Parse(WaitingList_ID));

                WaitingList.WaitingList_Branch_Ref = BranchID;
                WaitingList.WaitingList_Student_Ref = long.Parse(WaitingList_Student_Ref);
                WaitingList.WaitingList_Course_Ref = long.Parse(WaitingList_Course_Ref);

                // "0" stores no class type (null). Any other value must parse as a long.
                if (WaitingList_ClassType_Ref == "0")
                    WaitingList.WaitingList_ClassType_Ref = null;
                else
                    WaitingList.WaitingList_ClassType_Ref = long.Parse(WaitingList_ClassType_Ref);

                // The description gets the same digit and letter normalisation as other stored
                // text.
                WaitingList.WaitingList_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(WaitingList_Description));
                WaitingList.WaitingList_Department_Ref = long.Parse(WaitingList_Department_Ref);
                WaitingList.WaitingList_Term_Ref = long.Parse(WaitingList_Term_Ref);
                WaitingList.WaitingList_Salary = decimal.Parse(WaitingList_Salary);
                WaitingList.WaitingList_SessionSalary = decimal.Parse(WaitingList_SessionSalary);
                WaitingList.WaitingList_SessionCount = int.Parse(WaitingList_SessionCount);
                // WaitingList_Date is a calendar date string turned into a date by
                // ConvertPersianDate. RegDate, set below for new entries only, is the server
                // clock.
                WaitingList.WaitingList_Date = GlobalFunctions.ConvertPersianDate(WaitingList_Date);
                // Convert.ToByte throws for values outside 0 to 255 or for non-numeric text, and
                // the catch reports it.
                WaitingList.WaitingList_Referral = Convert.ToByte(WaitingList_Referral);
                // Every save resets Canceled to false and Ok to true, so saving an existing
                // canceled entry through this action also clears its canceled state.
                WaitingList.WaitingList_Canceled = false;
                WaitingList.WaitingList_Ok = true;

                // Only new entries go through the duplicate and course checks, the insert, the
                // discounts and the item sale or order. An existing entry goes straight to
                // UpdateEdu_WaitingList.
                if (WaitingList_ID == "0")
                {
                    WaitingList.WaitingList_Registered = false;
                    WaitingList.WaitingList_RegDate = DateTime.Now;

                    // An entry already recorded for the same student, course, branch, department
                    // and term blocks the insert, and nothing is written.
                    if(Edu_WaitingList.ExistsWaitingList(WaitingList.WaitingList_Student_Ref, WaitingList.WaitingList_Course_Ref,
                        BranchID, long.Parse(WaitingList_Department_Ref), WaitingList.WaitingList_Term_Ref, null))
                    {
                        TempData["Error"] = "پیش ثبت نام قبلاً انجام شده است";
                        return Redirect(returnUrl);
                    }

                    #region CheckCourse
                    // Course-student rows for this student and department restrict which courses
                    // may be chosen. With no rows there is no restriction. With rows, the
                    // requested course must be one of them, unless the student already has a
                    // registration or another waiting entry in the department.
                    var CourseStudentList = CourseStudent.SelectAllCourseStudent(CompanyID, BranchID, WaitingList.WaitingList_Student_Ref,
                        WaitingList.WaitingList_Department_Ref);

                    // Example: the rows list courses 5 and 8. Choosing course 8 sets
                    // EligibleCourse and passes. Choosing course 3 falls through to the
                    // registration count, and then to the waiting-entry count.
                    if (CourseStudentList.Count > 0)
                    {
                        var EligibleCourse = false;

                        foreach (var courseStudent in CourseStudentList)
                        {
                            if (courseStudent.CourseStudentRel_Course_Ref == WaitingList.WaitingList_Course_Ref)
                            {
                                EligibleCourse = true;
                                break;
                            }
                        }

                        if (!EligibleCourse)
                        {
                            // Counts the student's registrations in this department and branch.
                            // Any non-zero count waives the course restriction.
                            var RegistrationCount = QuameTia.Registration.SelectAllRegistrationCount(null, null, true, false, false, WaitingList.WaitingList_Student_Ref,
                                null, null, WaitingList.WaitingList_Department_Ref, null, null, null, BranchID);

                            // Only when no registration exists are the student's waiting entries
                            // in the department counted instead. Since the new entry is not
                            // inserted yet, only older entries count.
                            if(RegistrationCount == 0)
                            {
                                //پیش ثبت نام جاری
                                RegistrationCount = QuameTia.WaitingList.SelectAllWaitingListCount("", true, null, null, WaitingList.WaitingList_Student_Ref,
                                    null, WaitingList.WaitingList_Department_Ref, BranchID, null);
                            }

                            // Both counts at zero means this would be the student's first
                            // enrolment in the department, so it must be for one of the listed
                            // courses.
                            if (RegistrationCount == 0)
                            {
                                TempData["Error"] = "امکان پیش ثبت نام در دوره ای غیر از دوره مشخص شده در ارزیابی وجود ندارد.";
                                return Redirect(returnUrl);
                            }
                        }
                    }
                    #endregion

                    // The insert fills in WaitingList.WaitingList_ID through ref. Every discount,
                    // document and order row below uses that ID as its link, so the insert has to
                    // come first.
                    Edu_WaitingList.InsertEdu_WaitingList(ref WaitingList);

                    //نوع تخفیف عدد کمتر اول تخفیف اعمال شود
                    var CustomerDiscountViewList = CustomerDiscount.SelectAllCustomerDiscount(WaitingList.WaitingList_Student_Ref, BranchID, null, true, DateTime.Now).OrderBy(x => x.DiscountType_Type)
                        .ToList();

                    #region InsertCustomerDiscount
                    // The student's customer discounts valid now are walked in ascending
                    // DiscountType_Type order. Only those whose CustomerDiscountRel_ID appears in
                    // the comma-separated CustomerDiscountList are applied; the list is split and
                    // trimmed again on each pass.
                    foreach (var discount in CustomerDiscountViewList)
                    {
                        if (CustomerDiscountList.Split(new char[] { ',' }).Select(x => x.Trim()).Contains(discount.CustomerDiscountRel_ID.ToString()))
                        {
                            // A fixed discount takes its amount as is. A percent discount is a
                            // share of the form's salary. Example: salary 2,000,000 and amount 15
                            // give 2,000,000 × 15 / 100 = 300,000.
                            var Discount_Value = Convert.ToDecimal(discount.CustomerDiscountRel_Amount);
                            if (discount.DiscountType_Type == (byte)Structures.DiscountType.Percent)
                                Discount_Value = decimal.Parse(WaitingList_Salary) * Convert.ToDecimal(discount.CustomerDiscountRel_Amount) / 100;

                            // CanInsertEdu_WaitingListDiscount is given the entry, the discount
                            // type, the value and 0 as the discount's own ID. A refused discount
                            // is skipped and the loop goes on to the next one.
                            if (Edu_WaitingListDiscount.CanInsertEdu_WaitingListDiscount(WaitingList.WaitingList_ID, discount.CustomerDiscountRel_DiscountType_Ref, Discount_Value, 0))
                            {
                                var WaitingListDiscount = new Edu_WaitingListDiscount();
                                WaitingListDiscount.WaitingListDiscount_WaitingList_Ref = WaitingList.WaitingList_ID;
                                WaitingListDiscount.WaitingListDiscount_DiscountType_Ref = discount.CustomerDiscountRel_DiscountType_Ref;
                                WaitingListDiscount.WaitingListDiscount_Value = Discount_Value;
                                WaitingListDiscount.WaitingListDiscount_Desc = "";
                                Edu_WaitingListDiscount.InsertEdu_WaitingListDiscount(ref WaitingListDiscount);
                            }
                        }
                    }
                    #endregion

                    #region InsertDiscount
                    // Each non-empty ID in DiscountList is loaded as a discount type and priced
                    // with the same fixed-or-percent rule. long.Parse throws on a non-numeric
                    // piece, which stops the remaining steps.
                    foreach (var discount in DiscountArray)
                    {
                        if (!String.IsNullOrEmpty(discount))
                        {
                            // The amount and type come from the discount type row itself, not from
                            // any amount sent in the form.
                            var _Discount = Pub_DiscountType.SelectPub_DiscountType(long.Parse(discount));
                            var Discount_Value = Convert.ToDecimal(_Discount.DiscountType_Amount);
                            if (_Discount.DiscountType_Type == (byte)Structures.DiscountType.Percent)
                                Discount_Value = decimal.Parse(WaitingList_Salary) * Convert.ToDecimal(_Discount.DiscountType_Amount) / 100;
                            if (Edu_WaitingListDiscount.CanInsertEdu_WaitingListDiscount(WaitingList.WaitingList_ID, _Discount.DiscountType_ID, Discount_Value, 0))
                            {
                                var WaitingListDiscount = new Edu_WaitingListDiscount();
                                WaitingListDiscount.WaitingListDiscount_WaitingList_Ref = WaitingList.WaitingList_ID;
                                WaitingListDiscount.WaitingListDiscount_DiscountType_Ref = _Discount.DiscountType_ID;
                                WaitingListDiscount.WaitingListDiscount_Value = Discount_Value;
                                WaitingListDiscount.WaitingListDiscount_Desc = "";
                                Edu_WaitingListDiscount.InsertEdu_WaitingListDiscount(ref WaitingListDiscount);
                            }
                        }
                    }
                    #endregion

                    // The course's item list is loaded once and used as the minimum-price table
                    // for every sale or order line below.
                    var StuffViewList = CourseStuff.SelectAllCourseStuffWithPublic(long.Parse(WaitingList_Course_Ref), CompanyID, BranchID);

                    #region عملیات فروش
                    // An empty StuffList or the literal "[]" means no items were chosen, so
                    // neither a document nor an order is created.
                    if (!String.IsNullOrEmpty(StuffList) && StuffList != "[]")
                    {
                        // "Sale" builds a sale document with stock checks. Any other Invoice value
                        // builds an order instead.
                        if (Invoice == "Sale")
                        {
                            // Sale lines are booked against the branch's default storage, both in
                            // the header and in each line.
                            var DefaultStorage = Str_Storage.SelectBranch_DefaultStorage(BranchID);

                            #region Document
                            // The sale header is tied to the student, the new entry, its
                            // department and term, and the cookie's user and year. It starts
                            // archived, not received, with every discount and prepayment at zero.
                            var Document = new Str_Document();
                            Document.Document_Branch_Ref = BranchID;
                            Document.Document_Year_Ref = YearID;
                            Document.Document_Customer_Ref = WaitingList.WaitingList_Student_Ref;
                            Document.Document_User_Ref = UserID;
                            Document.Document_Storage_Ref = DefaultStorage.Storage_ID;
                            Document.Document_Department_Ref = WaitingList.WaitingList_Department_Ref;
                            Document.Document_Term_Ref = WaitingList.WaitingList_Term_Ref;
                            Document.Document_WaitingList_Ref = WaitingList.WaitingList_ID;
                            Document.Document_Archive = true;
                            Document.Document_DocumentKind_Ref = (long)DocumentKind.Sale;
                            Document.Document_Cancel = false;
                            Document.Document_Date = DateTime.Now;
                            Document.Document_Description = "";
                            Document.Document_Discount = 0;
                            Document.Document_Fare = 0;
                            Document.Document_Prepayment = 0;
                            Document.Document_PercDiscount = 0;
                            Document.Document_ReceiveType = (byte)Structures.ReceiveType.DirectAccount;
                            Document.Document_ReceiveStatus = (byte)Structures.ReceiveStatus.NoReceive;
                            Document.Document_TrackingCode = "";
                            Document.Document_Ok = true;
                            Document.Document_FromWeb = false;

                            // The document number is one more than the largest existing number for
                            // this year, document kind and branch, read just before the insert.
                            Document.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(YearID, (long)DocumentKind.Sale, BranchID, null) + 1;
                            Str_Document.InsertStr_Document(ref Document);
                            #endregion

                            #region DocumentDetail
                            // StuffList is JSON parsed by DataContractJsonSerializer, so its
                            // member names must match Str_DocumentDtl's data contract. The stream
                            // is closed only after the loop finishes.
                            var DocumentDetailsString = StuffList;
                            var DocumentDetailsStream = new MemoryStream(Encoding.UTF8.GetBytes(DocumentDetailsString));
                            var DocumentDetailSerializer = new DataContractJsonSerializer(typeof(List<Str_DocumentDtl>));
                            // If the JSON parses to something other than the expected list, the as
                            // cast gives null and the foreach throws into the catch.
                            var DocumentDetailList = DocumentDetailSerializer.ReadObject(DocumentDetailsStream) as List<Str_DocumentDtl>;
                            foreach (var documentDetail in DocumentDetailList)
                            {
                                var _Stuff = Str_Stuff.SelectStr_Stuff(documentDetail.DocumentDtl_Stuff_Ref);
                                // Stock is checked only for items flagged Stuff_CheckStock. When
                                // the count in the default storage for this year is below the
                                // requested count, the line is skipped and an error line is added.
                                if (_Stuff.Stuff_CheckStock && Str_Stuff.fncGetStuffCount(_Stuff.Stuff_ID, DefaultStorage.Storage_ID, YearID) < documentDetail.DocumentDtl_Count)
                                {
                                    // Messages are appended with += so several lines can each add
                                    // one. Appending to an unset TempData value starts from an
                                    // empty string.
                                    TempData["Error"] += "موجودی " + _Stuff.Stuff_Name + " کافی نیست.\n";
                                }
                                else
                                {
                                    // The user's permission string is fetched again for each line.
                                    // When character 945 is '0', lines for course items must not
                                    // go below the course price.
                                    var UserBranch = Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID);
                                    // A permission string shorter than 946 characters makes this
                                    // index throw, and the catch ends the whole action.
                                    if (UserBranch.UserBranchRel_Permission[945] == '0')
                                    {
                                        var classStuff = StuffViewList.Where(x => x.CourseStuffRel_Stuff_Ref == documentDetail.DocumentDtl_Stuff_Ref);
                                        if (classStuff.Count() > 0)
                                        {
                                            var cStuff = classStuff.First();
                                            // A course price of 0 falls back to the item's general
                                            // sale amount. Example: course price 0, sale amount
                                            // 50,000 and unit price 45,000 give 45,000 < 50,000,
                                            // so the line is skipped with an error. Items not in
                                            // the course list get no price check here.
                                            cStuff.CourseStuffRel_Price = cStuff.CourseStuffRel_Price == 0 ? cStuff.Stuff_SaleAmount : cStuff.CourseStuffRel_Price;
                                            // The comparison uses the UnitPrice sent in the JSON,
                                            // and a rejected line skips only that line through
                                            // continue.
                                            if (documentDetail.DocumentDtl_UnitPrice < cStuff.CourseStuffRel_Price)
                                            {
                                                TempData["Error"] += "قیمت " + _Stuff.Stuff_Name + " کمتر از حداقل قیمت تعریف شده است.\n";
                                                continue;
                                            }
                                        }
                                    }

                                    // The line is tied to the new document and the default storage
                                    // before the insert. The line's other fields come from the
                                    // JSON as sent.
                                    var DocumentDetail = documentDetail;
                                    DocumentDetail.DocumentDtl_Document_Ref = Document.Document_ID;
                                    DocumentDetail.DocumentDtl_Storage_Ref = DefaultStorage.Storage_ID;
                                    Str_DocumentDtl.InsertStr_DocumentDtl(ref DocumentDetail, YearID);
                                }
                            }
                            // Reached after all lines are processed. Lines skipped for stock or
                            // price leave the document in place with fewer lines.
                            DocumentDetailsStream.Close();
                            #endregion
                        }
                        //عملیات سفارش
                        else
                        {
                            #region Order
                            // The order header has the same links as the sale header but no
                            // storage. It is numbered from SelectStr_OrderMaxNumber for the year
                            // and branch, plus one.
                            var Order = new Str_Order();
                            Order.Order_Branch_Ref = BranchID;
                            Order.Order_Year_Ref = YearID;
                            Order.Order_Customer_Ref = WaitingList.WaitingList_Student_Ref;
                            Order.Order_User_Ref = UserID;
                            Order.Order_Department_Ref = WaitingList.WaitingList_Department_Ref;
                            Order.Order_Term_Ref = WaitingList.WaitingList_Term_Ref;
                            Order.Order_WaitingList_Ref = WaitingList.WaitingList_ID;
                            Order.Order_Archive = true;
                            Order.Order_Cancel = false;
                            Order.Order_Date = DateTime.Now;
                            Order.Order_Description = "";
                            Order.Order_Discount = 0;
                            Order.Order_Fare = 0;
                            Order.Order_Prepayment = 0;
                            Order.Order_PercDiscount = 0;

                            // Order numbering does not depend on document kind, unlike the sale
                            // header above.
                            Order.Order_Number = Str_Order.SelectStr_OrderMaxNumber(YearID, BranchID) + 1;
                            Str_Order.InsertStr_Order(ref Order);
                            #endregion

                            #region OrderDetail
                            var OrderDetailsString = StuffList;
                            var OrderDetailsStream = new MemoryStream(Encoding.UTF8.GetBytes(OrderDetailsString));
                            var OrderDetailSerializer = new DataContractJsonSerializer(typeof(List<OrderDetails>));
                            // Order lines are parsed from the same StuffList JSON, but as
                            // OrderDetails, and they get no stock check, only the same
                            // minimum-price check.
                            var OrderDetailList = OrderDetailSerializer.ReadObject(OrderDetailsStream) as List<OrderDetails>;
                            foreach (var orderDetail in OrderDetailList)
                            {
                                // As in the sale branch, character 945 of the permission string
                                // turns the course minimum-price check on for each line.
                                var UserBranch = Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID);
                                if (UserBranch.UserBranchRel_Permission[945] == '0')
                                {
                                    var classStuff = StuffViewList.Where(x => x.CourseStuffRel_Stuff_Ref == orderDetail.OrderDtl_Stuff_Ref);
                                    if (classStuff.Count() > 0)
                                    {
                                        var cStuff = classStuff.First();
                                        cStuff.CourseStuffRel_Price = cStuff.CourseStuffRel_Price == 0 ? cStuff.Stuff_SaleAmount : cStuff.CourseStuffRel_Price;
                                        if (orderDetail.OrderDtl_UnitPrice < cStuff.CourseStuffRel_Price)
                                        {
                                            // The item name in this message comes from the JSON
                                            // line itself, not from a stuff lookup.
                                            TempData["Error"] += "قیمت " + orderDetail.Stuff_Name + " کمتر از حداقل قیمت تعریف شده است.\n";
                                            continue;
                                        }
                                    }
                                }

                                // Each accepted line is linked to the new order before it is
                                // inserted.
                                var OrderDetail = orderDetail;
                                OrderDetail.OrderDtl_Order_Ref = Order.Order_ID;
                                OrderDetails.InsertStr_OrderDtl(ref OrderDetail);
                            }
                            OrderDetailsStream.Close();
                            #endregion
                        }
                    }
                    #endregion
                }
                else
                    Edu_WaitingList.UpdateEdu_WaitingList(WaitingList);
                #endregion

                // The success message is set whatever the per-line outcome, so the page can show
                // it next to stock or price errors gathered above.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                // An exception replaces any line errors collected so far with its own message.
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Registers every waiting entry listed in WaitingListList into one class. Each student
        /// goes through a series of checks, and every failure adds a line to Error. A student who
        /// passes gets a registration, the entry's discounts, the class discounts, and the entry is
        /// marked registered. Results build up per student across Error, Message and Warning, and
        /// the online class is synced once at the end.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Registration(
            string Registration_Class_Ref = "0", string Registration_Salary = "0", string Registration_SessionSalary = "0",
            string Registration_SessionCount = "0", string Registration_Description = "", string Registration_RegDate = "",
            string Registration_Tax = "", string Registration_ForceTax = "",
             string WaitingListList = "", string returnUrl = "")
        {
            // Non-local return URLs are replaced by the application root before any work is done.
            returnUrl = LocalUrl(returnUrl);
            try
            {
                #region Cookie
                var BranchID = (long)0;
                var CompanyID = (long)0;
                var YearID = (long)0;
                var UserID = (long)0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        CompanyID = long.Parse(StrCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);

                    if (!String.IsNullOrEmpty(StrCookie["YearID"]))
                        YearID = long.Parse(StrCookie["YearID"]);

                    if (!String.IsNullOrEmpty(StrCookie["UserID"]))
                        UserID = long.Parse(StrCookie["UserID"]);
                }

                #endregion

                // All three keys start as empty strings so += appends cleanly and the ToString
                // calls at the end never see null.
                TempData["Error"] = "";
                TempData["Message"] = "";
                TempData["Warning"] = "";

                // The class is loaded once for the whole batch. Its RegisteredStudentsCount is
                // raised in memory after each success, so the capacity check also sees students
                // registered earlier in the same call.
                var Clas = Classes.SelectClasses(long.Parse(Registration_Class_Ref));
                var Branch = Pub_Branch.SelectPub_Branch(BranchID);
                // One permission string serves the whole batch. Characters 846 and 870 are read
                // from it below.
                var Permission = Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID).UserBranchRel_Permission;
                // Class discounts are loaded once and applied to every new registration in this
                // call.
                var CDList = ClassDiscount.SelectAllClassDiscount(long.Parse(Registration_Class_Ref), null, true);

                // IDs are comma-separated. An empty WaitingListList splits into one empty string,
                // long.Parse throws, and the catch ends the batch.
                foreach (var waitingList_ID in WaitingListList.Split(new char[] { ',' }))
                {
                    var Eligible = false;
                    // Each student is checked independently. A failure adds a message and the loop
                    // moves on to the next ID.
                    var CurrentWaitingList = WaitingList.SelectWaitingList(long.Parse(waitingList_ID));
                    var Student = new BranchCustomer();
                    // The student is looked up in this branch with the student customer type. When
                    // nothing is found, the freshly created BranchCustomer is tested instead.
                    var StudentList = BranchCustomer.SelectBranchCustomer(CurrentWaitingList.WaitingList_Student_Ref, BranchID, (byte)CustomerType.Student);
                    if (StudentList.Count > 0)
                        Student = StudentList.First();

                    // A branch relation of another kind stops this student before any other check.
                    if (Student.CustomerBranchRel_Kind != (byte)CustomerType.Student)
                    {
                        TempData["Error"] += Student.Customer_FName + " " + Student.Customer_LName + ": تشکیل پرونده انجام نشده است.\n";
                    }
                    else if ((Student.Customer_Sex == 1 && Clas.Class_Sex == 2) || (Student.Customer_Sex == 2 && Clas.Class_Sex == 1))
                    {
                        TempData["Error"] += Student.Customer_FName + " " + Student.Customer_LName + ": مغایرت در جنسیت.\n";
                    }
                    else
                    {
                        #region CheckCourse
                        // Same course restriction as Register, set up differently. Eligible is
                        // true only when the class's course is among the student's course-student
                        // rows. A student with no registration in the department and no match is
                        // rejected at once through continue.
                        var CourseStudentList = CourseStudent.SelectAllCourseStudent(CompanyID, BranchID, Student.Customer_ID, Clas.Class_Department_Ref);

                        if (CourseStudentList.Count > 0)
                        {
                            foreach (var courseStudent in CourseStudentList)
                            {
                                if (courseStudent.CourseStudentRel_Course_Ref == Clas.Class_Course_Ref)
                                {
                                    Eligible = true;
                                    break;
                                }
                            }

                            // The registration count here uses the class's branch, not the
                            // cookie's. Once the student has any registration in the department,
                            // the course restriction no longer applies.
                            if(QuameTia.Registration.SelectAllRegistrationCount(null, null, true, false, false, Student.Customer_ID, null, null, Clas.Class_Department_Ref, null, null, null, Clas.Class_Branch_Ref) == 0)
                            {
                                if (!Eligible)
                                {
                                    TempData["Error"] += Student.Customer_FName + " " + Student.Customer_LName + ": ثبت نام در دوره ای غیر از دوره مشخص شده در ارزیابی.\n";
                                    continue;
                                }
                            }
                        }
                        #endregion

                        // From here on, every check can clear CheckConditions and add its own
                        // message, so one student can collect several errors before being skipped.
                        var CheckConditions = true;

                        // A limit of 0 turns this check off. Otherwise registrations in the
                        // class's term and department are counted. Example: limit 2 and count 2
                        // give 2 >= 2, which blocks.
                        if (Branch.Branch_MaxRegInTerm > 0)
                        {
                            var RegCount = QuameTia.Registration.SelectAllRegistrationCount(null, null, true,
                                false, false, Student.Customer_ID, Clas.Class_Term_Ref, null, Clas.Class_Department_Ref, null, null, null, BranchID);
                            if (RegCount >= Branch.Branch_MaxRegInTerm)
                            {
                                CheckConditions = false;
                                TempData["Error"] += Student.Customer_FName + " " + Student.Customer_LName + ": تعداد ثبت نام از حد مجاز بیشتر است.\n";
                            }
                        }

                        // Each class the new registration would conflict with is listed, whatever
                        // the branch setting.
                        var RegList = Edu_Registration.CheckRegistrationConflict(Student.Customer_ID, Clas.Class_ID);
                        if (RegList.Count > 0)
                        {
                            var Message = Student.Customer_FName + " " + Student.Customer_LName + ": تداخل با کلاس کد ";
                            foreach (var reg in RegList)
                            {
                                Message += reg.Registration_Class_Ref + "-";
                            }
                            // Class refs are joined with '-' and the trailing one is trimmed off.
                            // Example: refs 12 and 15 give "...12-15".
                            Message = Message.TrimEnd(new char[] { '-' }) + "\n";

                            // With the branch flag on, a conflict blocks the registration. With it
                            // off, the same text goes to Warning and registration goes ahead.
                            if (Branch.Branch_CheckRegistrationConflict)
                            {
                                CheckConditions = false;
                                TempData["Error"] += Message;
                            }
                            else
                            {
                                TempData["Warning"] += Message;
                            }
                        }

                        // With the flag on, any positive debt blocks the registration, and the
                        // amount is shown grouped with no decimals.
                        if (Branch.Branch_CheckRegistrationDebt)
                        {
                            var Debt = CustomerDebtDemand.SelectCustomerDebtDemand(Student.Customer_ID, BranchID);
                            if (Debt.Result > 0)
                            {
                                CheckConditions = false;
                                TempData["Error"] += "بدهی قبلی " + Student.Customer_FName + " " + Student.Customer_LName + ": " + Debt.Result.ToString("N0") + "\n";
                            }
                        }

                        // Capacity is compared with the in-memory count, which includes students
                        // registered earlier in this batch.
                        if (Clas.RegisteredStudentsCount >= Clas.Class_Capacity)
                        {
                            CheckConditions = false;
                            TempData["Error"] += Student.Customer_FName + " " + Student.Customer_LName + ": ظرفیت کلاس تکمیل شده است و ثبت نام جدید قابل انجام نیست.\n";
                        }

                        // Prerequisites are checked only when the branch asks for it, permission
                        // character 846 is '0', and the course was not already listed for the
                        // student (Eligible).
                        if (Branch.Branch_CheckRegistrationPrerequisite && Permission[846] == '0' && !Eligible)
                        {
                            if (!Edu_Registration.CheckRegistrationPrerequisites(Student.Customer_ID, Clas.Class_Course_Ref, true))
                            {
                                CheckConditions = false;
                                TempData["Error"] += Student.Customer_FName + " " + Student.Customer_LName + ": پیش نیازهای دوره گذرانده نشده است.\n";
                            }
                        }

                        // A registration already present for this class and student blocks a
                        // duplicate.
                        if (Edu_Registration.ExistsRegistration(long.Parse(Registration_Class_Ref), Student.Customer_ID))
                        {
                            CheckConditions = false;
                            TempData["Error"] += Student.Customer_FName + " " + Student.Customer_LName + ": ثبت نام قبلاً انجام شده است.\n";
                        }

                        // Paid share = (FinalSalary − Remain) × 100 / FinalSalary, compared with
                        // the branch minimum. Example: final 10,000,000 and remain 7,000,000 give
                        // 30, which is below a minimum of 40, so it is blocked. The check is
                        // skipped when character 870 is not '0', the minimum is 0, or FinalSalary
                        // is 0; the last condition also keeps the division from dividing by zero.
                        if (Permission[870] == '0' && Branch.Branch_WaitingListMinPayment > 0 && CurrentWaitingList.WaitingList_FinalSalary > 0 && ((CurrentWaitingList.WaitingList_FinalSalary - CurrentWaitingList.WaitingList_Remain) * 100) / CurrentWaitingList.WaitingList_FinalSalary < Branch.Branch_WaitingListMinPayment)
                        {
                            CheckConditions = false;
                            TempData["Error"] += Student.Customer_FName + " " + Student.Customer_LName + ": حداقل شهریه پرداخت نشده است.\n";
                        }

                        if (CheckConditions)
                        {
                            // Salary, session values, description and date come from the shared
                            // form, so every student in the batch gets the same amounts.
                            var Registration = new Edu_Registration();
                            Registration.Registration_ID = 0;
                            Registration.Registration_Class_Ref = long.Parse(Registration_Class_Ref);
                            Registration.Registration_Student_Ref = Student.Customer_ID;
                            Registration.Registration_IsCompany = false;
                            Registration.Registration_Suspended = false;
                            Registration.Registration_RegDate = GlobalFunctions.ConvertPersianDate(Registration_RegDate);
                            // Checkbox fields post "on" when ticked. Ticked takes the branch's tax
                            // rates; unticked stores 0.
                            Registration.Registration_Tax = Registration_Tax == "on" ? Branch.Branch_Tax : 0;
                            Registration.Registration_ForceTax = Registration_ForceTax == "on" ? Branch.Branch_ForceTax : 0;
                            Registration.Registration_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Registration_Description));
                            Registration.Registration_Salary = decimal.Parse(Registration_Salary);
                            Registration.Registration_SessionSalary = decimal.Parse(Registration_SessionSalary);
                            Registration.Registration_SessionCount = int.Parse(Registration_SessionCount);
                            Registration.Registration_User_Ref = UserID;
                            // The unit value is copied from the class's course at registration
                            // time.
                            Registration.Registration_Unit = Edu_Course.SelectEdu_Course(Clas.Class_Course_Ref).Course_Unit;
                            Registration.Registration_CancelDesc = "";
                            Registration.Registration_Canceled = false;
                            Registration.Registration_Ok = true;
                            Registration.Registration_FromWeb = false;

                            //Insert Registration
                            Edu_Registration.InsertEdu_Registration(ref Registration);

                            //Update No in Classes
                            Clas.RegisteredStudentsCount += 1;

                            //Update Waiting List
                            Edu_WaitingList.UpdateWaitingListToRegistration(Registration.Registration_ID, CurrentWaitingList.WaitingList_ID);

                            //WaitingList Discount
                            var waitingDiscounts = Edu_WaitingListDiscount.SelectAllEdu_WaitingListDiscount(CurrentWaitingList.WaitingList_ID);
                            // Discounts already on the waiting entry move to the registration at
                            // the same value. The first one CanInsertEdu_RegistrationDiscount
                            // refuses ends the loop, so the ones after it are not copied.
                            foreach (var discount in waitingDiscounts)
                            {
                                // The 0 passed last is the new discount's own ID, since all of
                                // these rows are new.
                                if (!Edu_RegistrationDiscount.CanInsertEdu_RegistrationDiscount(Registration.Registration_ID, discount.WaitingListDiscount_DiscountType_Ref, discount.WaitingListDiscount_Value, 0))
                                    break;

                                #region Registration Discount
                                var RegDiscount = new Edu_RegistrationDiscount();
                                RegDiscount.RegistrationDiscount_Registration_Ref = Registration.Registration_ID;
                                RegDiscount.RegistrationDiscount_DiscountType_Ref = discount.WaitingListDiscount_DiscountType_Ref;
                                RegDiscount.RegistrationDiscount_Value = discount.WaitingListDiscount_Value;
                                RegDiscount.RegistrationDiscount_Desc = "";
                                Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref RegDiscount);
                                #endregion
                            }

                            //Insert Class Discount
                            foreach (var discount in CDList)
                            {
                                // Class discounts use the same fixed-or-percent rule as Register,
                                // but the percent is taken of the registration salary.
                                var Discount_Value = Convert.ToDecimal(discount.ClassDiscountRel_Amount);
                                if (discount.DiscountType_Type == (byte)Structures.DiscountType.Percent)
                                    Discount_Value = decimal.Parse(Registration_Salary) * Convert.ToDecimal(discount.ClassDiscountRel_Amount) / 100;
                                // As with the entry discounts, the first refusal stops the
                                // remaining class discounts for this student.
                                if (!Edu_RegistrationDiscount.CanInsertEdu_RegistrationDiscount(Registration.Registration_ID, discount.ClassDiscountRel_DiscountType_Ref, Discount_Value, 0))
                                    break;

                                #region Registration Discount
                                var RegDiscount = new Edu_RegistrationDiscount();
                                RegDiscount.RegistrationDiscount_Registration_Ref = Registration.Registration_ID;
                                RegDiscount.RegistrationDiscount_DiscountType_Ref = discount.ClassDiscountRel_DiscountType_Ref;
                                RegDiscount.RegistrationDiscount_Value = Discount_Value;
                                RegDiscount.RegistrationDiscount_Desc = "";
                                Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref RegDiscount);
                                #endregion
                            }

                            // One success line per registered student is added to Message.
                            TempData["Message"] += Student.Customer_FName + " " + Student.Customer_LName + ": ثبت نام انجام شد.\n";
                        }
                    }
                }

                //بروزرسانی کلاس آنلاین
                var OnlineError = "";
                // The online class is synced only once, after the loop, with the class object
                // whose count now includes this batch. Any error text it returns is added to
                // Error.
                if (Clas.Class_Online > 0)
                    OnlineClassFunctions.SynchClass(Clas, ref OnlineError);

                if (!String.IsNullOrEmpty(OnlineError))
                    TempData["Error"] += "خطا در بروز رسانی کلاس آنلاین: " + OnlineError;

                // Keys still empty are set to null so the view shows no empty message boxes.
                if(String.IsNullOrEmpty(TempData["Error"].ToString()))
                    TempData["Error"] = null;

                if(String.IsNullOrEmpty(TempData["Message"].ToString()))
                    TempData["Message"] = null;

                if(String.IsNullOrEmpty(TempData["Warning"].ToString()))
                    TempData["Warning"] = null;
            }
            catch (Exception ex)
            {
                // An exception anywhere replaces the per-student errors gathered so far with its
                // own message.
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes a waiting entry only when CanDeleteWaitingList returns an empty message.
        /// Otherwise the returned text, which names what still uses the entry, is shown.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                // A non-empty result means the entry is still referenced, and nothing is deleted.
                var Msg = WaitingList.CanDeleteWaitingList(ID);

                if (!String.IsNullOrEmpty(Msg))
                {
                    // Dashes and spaces are trimmed from both ends of the returned list before it
                    // is shown.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Msg.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Edu_WaitingList.DeleteEdu_WaitingList(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Sets or clears an entry's canceled flag through Cancel_WaitingList. A cancellation fee
        /// is stored only when canceling.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Cancel(long ID = 0, bool WaitingList_Canceled = false, string WaitingList_CancelWage = "0", string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                // The fee string is parsed only when canceling. Un-canceling stores 0 and never
                // parses the fee, so a blank or non-numeric fee causes no error there. Example:
                // canceled false with fee "500" stores 0.
                Edu_WaitingList.Cancel_WaitingList(new Edu_WaitingList()
                {
                    WaitingList_ID = ID,
                    WaitingList_Canceled = WaitingList_Canceled,
                    WaitingList_CancelWage = (WaitingList_Canceled ? decimal.Parse(WaitingList_CancelWage) : 0)
                });
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Partial view of the payment tab for one entry. It shows the cash and credit payments
        /// linked to the entry, its discounts, the student's credit, and the salary, discount,
        /// final and remaining amounts.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Payment(long ID = 0)
        {
            var model = new BranchWaitingListSalaryModel();
            // Money values start as the string "0" so the view can show them unchanged when
            // loading fails.
            ViewBag.StudentCredit = 0;
            ViewBag.Remain = "0";
            ViewBag.FinalSalary = "0";
            ViewBag.Discount = "0";
            ViewBag.Salary = "0";
            ViewBag.WaitingListID = ID;
            ViewBag.Registered = false;
            ViewBag.PaymentTypeList = new List<Pub_PaymentType>();

            try
            {
                var UserID = (long)0;

                #region cookie
                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["UserID"]))
                        UserID = long.Parse(StrCookie["UserID"]);
                    // Payment types are listed only when the cookie holds a company ID. Otherwise
                    // the empty list set above remains.
                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        ViewBag.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(long.Parse(StrCookie["CompanyID"]), false);
                }
                #endregion

                // The entry supplies the student and branch for the credit lookup and the
                // registered flag for the view.
                var SelectedWaitingList = WaitingList.SelectWaitingList(ID);

                model.CashPaymentCreditList = CashPaymentCredit.SelectAllCashPaymentCredit(null, null, null, null, ID, null, null, null, null, null, null, null, null, null, UserID);
                model.DiscountList = WaitingListDiscount.SelectAllWaitingListDiscount(ID, UserID);
                ViewBag.Registered = SelectedWaitingList.WaitingList_Registered;
                // Credit is looked up for the entry's own student and branch, not the cookie's
                // branch.
                ViewBag.StudentCredit = Csh_Credit.fncGetCustomerCredit(SelectedWaitingList.WaitingList_Student_Ref, SelectedWaitingList.WaitingList_Branch_Ref);
                var prices = WaitingListPrices.SelectWaitingListPrices(ID);
                // Remain and FinalSalary are formatted by GetStringMoney, while Discount and
                // Salary use the "N0" format: grouped, with no decimals.
                ViewBag.Remain = GlobalFunctions.GetStringMoney(prices.WaitingList_Remain);
                ViewBag.FinalSalary = GlobalFunctions.GetStringMoney(prices.WaitingList_FinalSalary);
                ViewBag.Discount = prices.WaitingList_Discount.ToString("N0");
                ViewBag.Salary = SelectedWaitingList.WaitingList_Salary.ToString("N0");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Waiting/Payment.cshtml", model);
        }

        /// <summary>
        /// Adds or edits one payment against a waiting entry. A non-zero Cash_PaymentType_Ref takes
        /// the cash path, with a document number, an optional receipt picture and a charge place.
        /// Otherwise the credit path moves customer credit. Editing is refused on both paths once
        /// an accounting record is linked.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentRegister(string Payment_ID = "0", string Payment_WaitingList_Ref = "0", string Payment_Price = "0", string Payment_Date = "",
            string Payment_Kind = "0", string Cash_Number = "", string Cash_PaymentType_Ref = "0", string Cash_ChequeDate = "",
            string Cash_Account_Ref = "0", string Cash_BankName = "", string Cash_BranchName = "", string Cash_ChequeNumber = "",
            string Cash_RefferenceNumber = "", string Cash_Description = "",
            string Cash_Term_Ref = "0", string Cash_Department_Ref = "0", string OldPicture = "", HttpPostedFileBase Cash_Picture = null, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                // The sign applied only to credit amounts of kind "1", so those are stored as
                // negative.
                var CashSign = -1;

                #region Cookie
                var BranchID = (long)0;
                var CompanyID = (long)0;
                var YearID = (long)0;
                var UserID = (long)0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        CompanyID = long.Parse(StrCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);

                    if (!String.IsNullOrEmpty(StrCookie["YearID"]))
                        YearID = long.Parse(StrCookie["YearID"]);

                    if (!String.IsNullOrEmpty(StrCookie["UserID"]))
                        UserID = long.Parse(StrCookie["UserID"]);
                }
                #endregion

                // The entry is loaded for its student, who becomes the customer on new cash and
                // credit records.
                var WaitingList = Edu_WaitingList.SelectEdu_WaitingList(long.Parse(Payment_WaitingList_Ref));

                var Payment = new CashPaymentCredit();
                // Payment_ID "0" starts a new payment. Otherwise the stored payment is loaded, and
                // its own Cash_ID and Payment_Price are used in the checks below.
                if (Payment_ID != "0")
                    Payment = CashPaymentCredit.SelectCashPaymentCredit(long.Parse(Payment_ID), null, null);

                // Payment_Kind "0" picks the return charge-place code. Any other kind picks the
                // pre-registration code, and both paths use the resulting charge place.
                var type = "ACCTYPE_PREREGISTER";
                if (Payment_Kind == "0")
                    type = "ACCTYPE_RETPREREGISTER";
                var ChargePlace = ChargePlaces.SelectChargePlaces(CompanyID, BranchID, type);
                // Any non-zero payment type means a cash record. "0" goes to the credit path.
                if (Cash_PaymentType_Ref != "0")
                {
                    // A blank number takes one more than the branch's largest number for the year.
                    // A given number must not be used by another cash record; the record's own
                    // Cash_ID, or 0 for a new one, is left out of that check.
                    if (String.IsNullOrEmpty(Cash_Number))
                        Payment.Cash_Number = Csh_Cash.SelectCsh_CashMaxNumber(BranchID, YearID) + 1;
                    else
                    {
                        if (Csh_Cash.ExistsCashNumber(Payment.Cash_ID ?? 0, long.Parse(Cash_Number), BranchID, YearID))
                        {
                            TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                            return Redirect(returnUrl);
                        }
                        Payment.Cash_Number = long.Parse(Cash_Number);
                    }

                    // The payment type row sets Cash_Type below.
                    var PaymentType = Pub_PaymentType.SelectPub_PaymentType(long.Parse(Cash_PaymentType_Ref));

                    Payment.Cash_Branch_Ref = BranchID;
                    Payment.Cash_Account_Ref = long.Parse(Cash_Account_Ref);
                    Payment.Cash_Archive = true;
                    Payment.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                    Payment.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                    Payment.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                    Payment.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                    // Runs the cheque number check with the record's ID (0 when new) before the
                    // rest of the fields are filled in.
                    Csh_Cash.CheckCashChequeNumber(Payment.Cash_ID ?? 0, BranchID, Payment.Cash_ChequeNumber);
                    Payment.Cash_Cancel = false;
                    if (!String.IsNullOrEmpty(Cash_ChequeDate))
                        Payment.Cash_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);

                    Payment.Cash_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    Payment.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    Payment.Cash_Barat = "";
                    Payment.Cash_For = "";
                    // Convert.ToByte throws for kinds outside 0 to 255, which ends the action in
                    // the catch.
                    Payment.Cash_Kind = Convert.ToByte(Payment_Kind);
                    Payment.Cash_PaymentType_Ref = long.Parse(Cash_PaymentType_Ref);
                    Payment.Cash_PayTo = "";
                    Payment.Cash_Price = decimal.Parse(Payment_Price);
                    // Cash_Type is copied from the payment type, not taken from the form.
                    Payment.Cash_Type = PaymentType.PaymentType_Type;
                    Payment.Cash_User_Ref = UserID;
                    Payment.Cash_Wage = 0;
                    // Links the cash record to the waiting entry. The IsReturn and IsDue flags are
                    // always false here.
                    Payment.Payment_WaitingList_Ref = long.Parse(Payment_WaitingList_Ref);
                    Payment.Payment_IsReturn = false;
                    Payment.Payment_IsDue = false;
                    if (Cash_Department_Ref == "0")
                        Payment.Cash_Department_Ref = null;
                    else
                        Payment.Cash_Department_Ref = long.Parse(Cash_Department_Ref);

                    if (Cash_Term_Ref == "0")
                        Payment.Cash_Term_Ref = null;
                    else
                        Payment.Cash_Term_Ref = long.Parse(Cash_Term_Ref);

                    // A picture name sent back that differs from the stored one is treated as
                    // removed. Example: stored "x.jpg" with OldPicture "x.jpg" keeps the file;
                    // OldPicture "" or any other name clears it.
                    if (OldPicture != (Payment.Cash_Picture ?? ""))
                        OldPicture = "";

                    // When the picture was removed and one was stored, its file under /Files is
                    // deleted before the field is cleared.
                    if (String.IsNullOrEmpty(OldPicture) && !String.IsNullOrEmpty(Payment.Cash_Picture))
                    {
                        if (System.IO.File.Exists(Server.MapPath("/Files/" + Payment.Cash_Picture)))
                            System.IO.File.Delete(Server.MapPath("/Files/" + Payment.Cash_Picture));
                    }
                    // From here Cash_Picture holds either the kept name or an empty string.
                    Payment.Cash_Picture = OldPicture;

                    // A new upload replaces the kept picture after the size and type checks.
                    if (Cash_Picture != null)
                    {
                        var Branch = Pub_Branch.SelectPub_Branch(BranchID);
                        // The branch limit is in megabytes of 1,048,576 bytes. Example: a limit of
                        // 2 allows up to 2,097,152 bytes.
                        if (Cash_Picture.ContentLength > Branch.Branch_MaxUploadSize * 1048576)
                        {
                            TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + Branch.Branch_MaxUploadSize.ToString() + " مگابایت بیشتر است";
                            return Redirect(returnUrl);
                        }

                        // The type check uses the lower-cased extension, but the saved file keeps
                        // the extension as it was uploaded.
                        var extension = (Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant();
                        if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf" }.Contains(extension))
                        {
                            TempData["Error"] = "نوع فایل " + Cash_Picture.FileName + " مجاز نیست";
                            return Redirect(returnUrl);
                        }

                        // Files go under /Files/year/month/day from the server clock, and the
                        // folder is created when missing.
                        var year = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        var path = "/Files/" + year;
                        if (!System.IO.Directory.Exists(Server.MapPath(path)))
                            System.IO.Directory.CreateDirectory(Server.MapPath(path));

                        // The name is "Cash" followed by the time as hours, minutes, seconds and
                        // milliseconds, then the original extension.
                        var filename = "Cash" +
                            DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") +
                            DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") +
                            Path.GetExtension(Cash_Picture.FileName);
                        Cash_Picture.SaveAs(Server.MapPath(path + "/" + filename));
                        // The stored path is relative to /Files, which is how the delete calls
                        // rebuild the full path.
                        Payment.Cash_Picture = year + "/" + filename;

                        // The kept old file is deleted once the new one is saved. When OldPicture
                        // is empty the path points at the /Files folder itself, File.Exists
                        // returns false for a folder, and nothing is deleted.
                        if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                            System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                    }

                    // Only new cash records get a document number, a registration date, the
                    // customer and the charge place. Edits keep those stored values.
                    if (Payment_ID == "0")
                    {
                        // The last document number is read for this payment kind, year and
                        // account.
                        var DocLastNumber = Csh_Cash.SelectCsh_CashMaxDocNumber(Convert.ToByte(Payment_Kind), YearID, long.Parse(Cash_Account_Ref));
                        if (!String.IsNullOrEmpty(DocLastNumber))
                        {
                            // Every run of digits in the last number is increased by one,
                            // separately. Example: "A-099" becomes "A-100", and "12/7" becomes
                            // "13/8". Leading zeros are not kept, so "A-007" becomes "A-8". When
                            // no number exists yet the result is "1".
                            DocLastNumber = Regex.Replace(DocLastNumber, @"\d+", m =>
                            {
                                return (decimal.Parse(m.Value) + decimal.One).ToString("F0");
                            });
                        }
                        else
                            DocLastNumber = "1";

                        Payment.Cash_DocNumber = DocLastNumber;
                        Payment.Cash_RegDate = DateTime.Now;
                        // The account code fields below are all set to 0 on a new record.
                        Payment.Cash_Customer_Ref = WaitingList.WaitingList_Student_Ref;
                        Payment.Cash_ChargePlace_Ref = ChargePlace.ChargePlace_ID;
                        Payment.Cash_Year_Ref = YearID;
                        Payment.Cash_Coll = 0;
                        Payment.Cash_Moin = 0;
                        Payment.Cash_Joz1 = 0;
                        Payment.Cash_Joz2 = 0;
                        Payment.Cash_Joz3 = 0;
                        Payment.Cash_Joz4 = 0;
                        Payment.Cash_Joz5 = 0;
                        Payment.Cash_PayTo_Coll = 0;
                        Payment.Cash_PayTo_Moin = 0;
                        Payment.Cash_PayTo_Joz1 = 0;
                        Payment.Cash_PayTo_Joz2 = 0;
                        Payment.Cash_PayTo_Joz3 = 0;
                        Payment.Cash_PayTo_Joz4 = 0;
                        Payment.Cash_PayTo_Joz5 = 0;
                        CashPaymentCredit.InsertCashPaymentWaitingList(ref Payment);

                    }
                    else
                    {
                        // An edit is refused once the cash record has an accounting link.
                        if (Acc_CashRel.ExistsAcc_CashRel(null, Payment.Cash_ID))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        // The edit overwrites the loaded record with the field values set above.
                        CashPaymentCredit.UpdateCashPayment(Payment);
                    }
                }
                else
                {
                    // A kind "1" credit payment needs enough customer credit for the increase over
                    // the amount already stored. Example: credit 300, stored 200 and new 450 need
                    // 250, so it passes.
                    if (Payment_Kind == "1" && Csh_Credit.fncGetCustomerCredit(WaitingList.WaitingList_Student_Ref, BranchID) < decimal.Parse(Payment_Price) - Payment.Payment_Price)
                    {
                        TempData["Error"] = "اعتبار کافی نیست";
                        return Redirect(returnUrl);
                    }

                    // The credit record takes its branch from the cookie and its customer from the
                    // waiting entry.
                    Payment.Credit_Branch_Ref = BranchID;
                    Payment.Credit_Customer_Ref = WaitingList.WaitingList_Student_Ref;
                    Payment.Credit_Price = decimal.Parse(Payment_Price);
                    // Kind "1" amounts are stored negated through CashSign. Example: 450 becomes
                    // −450.
                    if (Payment_Kind == "1")
                        Payment.Credit_Price = Payment.Credit_Price * CashSign;

                    Payment.Credit_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);

                    if (Cash_Department_Ref == "0")
                        Payment.Credit_Department_Ref = null;
                    else
                        Payment.Credit_Department_Ref = long.Parse(Cash_Department_Ref);

                    if (Cash_Term_Ref == "0")
                        Payment.Credit_Term_Ref = null;
                    else
                        Payment.Credit_Term_Ref = long.Parse(Cash_Term_Ref);

                    Payment.Credit_Year_Ref = YearID;
                    Payment.Credit_ChargePlace_Ref = ChargePlace.ChargePlace_ID;
                    Payment.Credit_User_Ref = UserID;
                    Payment.Credit_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    Payment.Payment_WaitingList_Ref = long.Parse(Payment_WaitingList_Ref);
                    Payment.Payment_IsReturn = false;
                    Payment.Payment_IsDue = false;
                    // A new credit payment is inserted. An edit is first checked for an accounting
                    // link.
                    if (Payment_ID == "0")
                        CashPaymentCredit.InsertCreditPaymentWaitingList(ref Payment);
                    else
                    {
                        // An edit is refused once the credit record has an accounting link.
                        if (Acc_CreditRel.ExistsAcc_CreditRel(Payment.Credit_ID.Value))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        CashPaymentCredit.UpdateCreditPayment(Payment);
                    }
                }

                TempData["Message"] = "سند مالی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes one payment unless an accounting record is linked. Whether the credit or the
        /// cash link is checked depends on whether the payment has a Credit_ID. The receipt picture
        /// file is removed before the row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                // The payment is loaded first to tell credit from cash and to find its picture.
                var Payment = CashPaymentCredit.SelectCashPaymentCredit(ID, null, null);
                if (Payment.Credit_ID.HasValue)
                {
                    if (Acc_CreditRel.ExistsAcc_CreditRel(Payment.Credit_ID.Value))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                else
                {
                    if (Acc_CashRel.ExistsAcc_CashRel(null, Payment.Cash_ID))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }

                // The picture file is deleted before the row. An empty picture name points at the
                // /Files folder, for which File.Exists returns false.
                if (System.IO.File.Exists(Server.MapPath("/Files/" + Payment.Cash_Picture)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + Payment.Cash_Picture));

                // The success message is set only when the delete reports at least one affected
                // row.
                if (Csh_Payment.DeleteCsh_Payment(ID) > 0)
                    TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Adds or edits one discount on a waiting entry after CanInsertEdu_WaitingListDiscount
        /// allows it. It always redirects to that entry's payment tab.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DiscountRegister(string WaitingListDiscount_ID = "0", string WaitingListDiscount_WaitingList_Ref = "0",
            string WaitingListDiscount_DiscountType_Ref = "0", string WaitingListDiscount_Value = "0", string WaitingListDiscount_Desc = "")
        {
            try
            {
                // The discount's own ID goes to the check as the last argument, 0 for a new one.
                if (Edu_WaitingListDiscount.CanInsertEdu_WaitingListDiscount(long.Parse(WaitingListDiscount_WaitingList_Ref), 
                    long.Parse(WaitingListDiscount_DiscountType_Ref), decimal.Parse(WaitingListDiscount_Value), long.Parse(WaitingListDiscount_ID)))
                {
                    var Discount = new Edu_WaitingListDiscount();
                    // The same object serves both insert and update, and its ID decides which one
                    // runs.
                    Discount.WaitingListDiscount_ID = long.Parse(WaitingListDiscount_ID);
                    Discount.WaitingListDiscount_WaitingList_Ref = long.Parse(WaitingListDiscount_WaitingList_Ref);
                    Discount.WaitingListDiscount_DiscountType_Ref = long.Parse(WaitingListDiscount_DiscountType_Ref);
                    Discount.WaitingListDiscount_Value = decimal.Parse(WaitingListDiscount_Value);
                    Discount.WaitingListDiscount_Desc = WaitingListDiscount_Desc;

                    // ID "0" inserts. Any other ID updates that row.
                    if (WaitingListDiscount_ID == "0")
                    {
                        Edu_WaitingListDiscount.InsertEdu_WaitingListDiscount(ref Discount);
                    }
                    else
                    {
                        Edu_WaitingListDiscount.UpdateEdu_WaitingListDiscount(Discount);
                    }
                    TempData["Message"] = "تخفیف ثبت شد.";
                }
                else
                    TempData["Error"] = "امکان ثبت تخفیف وجود ندارد";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect is built from the entry ID in the form, not from a returnUrl.
            return Redirect("/Branch/Waiting/Payment/" + WaitingListDiscount_WaitingList_Ref);
        }

        /// <summary>
        /// Deletes one waiting-entry discount by its ID. The second argument is passed as null.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DiscountDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                // The success message follows any call that does not throw.
                Edu_WaitingListDiscount.DeleteEdu_WaitingListDiscount(ID, null);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Partial view of the items sold or ordered for an entry. Lines from every linked sale
        /// document and every linked order are merged into two lists, along with the entry's price
        /// totals and registered flag.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Invoice(long ID = 0, string ActiveTab = "Document")
        {
            var model = new BranchWaitingListInvoiceModel();
            ViewBag.DocumentID = 0;
            ViewBag.OrderID = 0;
            ViewBag.ActiveTab = ActiveTab;
            ViewBag.Registered = false;

            try
            {
                // Each linked document's lines are appended in turn. DocumentID ends up as the
                // last document visited, and that ID is what the view passes back when adding a
                // line.
                foreach (var document in Str_Document.SelectStr_DocumentWaitingList(ID))
                {
                    ViewBag.DocumentID = document.Document_ID;
                    model.DocumentDetailsList = model.DocumentDetailsList.Concat(DocumentDetails.SelectAllDocumentDetails(document.Document_ID)).ToList();
                }

                // Orders are merged the same way, and OrderID keeps the last order visited.
                foreach (var order in Str_Order.SelectStr_OrderWaitingList(ID))
                {
                    ViewBag.OrderID = order.Order_ID;
                    model.OrderDetailsList = model.OrderDetailsList.Concat(OrderDetails.SelectAllOrderDetails(order.Order_ID)).ToList();
                }

                // Totals come from the prices view for this entry, not from the merged lines.
                model.Prices = WaitingListPrices.SelectWaitingListPrices(ID);
                ViewBag.Registered = Edu_WaitingList.SelectEdu_WaitingList(ID).WaitingList_Registered;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Waiting/Invoice.cshtml", model);
        }

        /// <summary>
        /// Adds or edits one line on an entry's sale document or order, chosen by RegisterMode. A
        /// header is created when its ID is "0". Lines go through a minimum-price check when
        /// permission character 945 is '0'. Every outcome returns to the entry's invoice tab.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffRegister(string WaitingList_ID = "0", string Document_ID = "0", string Order_ID = "0", string Detail_ID = "0", string RegisterMode = "Document",
            string Detail_Stuff_Ref = "0", string Detail_Price = "0", string Detail_Discount = "0", string Detail_Count = "0", string Detail_Tax = "0", string Detail_Description = "")
        {
            try
            {
                #region Cookie
                var BranchID = (long)0;
                var CompanyID = (long)0;
                var YearID = (long)0;
                var UserID = (long)0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        CompanyID = long.Parse(StrCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);

                    if (!String.IsNullOrEmpty(StrCookie["YearID"]))
                        YearID = long.Parse(StrCookie["YearID"]);

                    if (!String.IsNullOrEmpty(StrCookie["UserID"]))
                        UserID = long.Parse(StrCookie["UserID"]);
                }

                #endregion

                // The entry supplies the student and course for the header and for the price
                // table.
                var WaitingList = Edu_WaitingList.SelectEdu_WaitingList(long.Parse(WaitingList_ID));

                //عملیات فروش
                if (RegisterMode == "Document")
                {
                    // The given document ID is used unless a new header is created just below.
                    var _MasterID = long.Parse(Document_ID);

                    #region Document
                    // The default storage goes into both the new header and the line.
                    var DefaultStorage = Str_Storage.SelectBranch_DefaultStorage(BranchID);
                    // A header is created only when none is given. Its new ID replaces _MasterID
                    // so the line is linked to it.
                    if (Document_ID == "0")
                    {
                        var Document = new Str_Document();
                        Document.Document_Branch_Ref = BranchID;
                        Document.Document_Year_Ref = YearID;
                        Document.Document_Customer_Ref = WaitingList.WaitingList_Student_Ref;
                        Document.Document_User_Ref = UserID;
                        Document.Document_Storage_Ref = DefaultStorage.Storage_ID;
                        Document.Document_WaitingList_Ref = WaitingList.WaitingList_ID;
                        Document.Document_Archive = true;
                        Document.Document_DocumentKind_Ref = (long)DocumentKind.Sale;
                        Document.Document_Cancel = false;
                        Document.Document_Date = DateTime.Now;
                        Document.Document_Description = "";
                        Document.Document_Discount = 0;
                        Document.Document_Fare = 0;
                        Document.Document_Prepayment = 0;
                        Document.Document_PercDiscount = 0;
                        Document.Document_ReceiveType = (byte)Structures.ReceiveType.DirectAccount;
                        Document.Document_ReceiveStatus = (byte)Structures.ReceiveStatus.NoReceive;
                        Document.Document_TrackingCode = "";
                        Document.Document_Ok = true;
                        Document.Document_FromWeb = false;

                        Document.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(YearID, (long)DocumentKind.Sale, BranchID, null) + 1;
                        Str_Document.InsertStr_Document(ref Document);

                        // From here on the line refers to this new document.
                        _MasterID = Document.Document_ID;
                    }

                    // The item row is loaded for its sale amount, which is the fallback minimum
                    // price.
                    var SelectedStuff = Str_Stuff.SelectStr_Stuff(long.Parse(Detail_Stuff_Ref));

                    // Character 945 of the user's permission string decides whether the price
                    // check runs at all.
                    var Permission = Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID);
                    if (Permission.UserBranchRel_Permission[945] == '0')
                    {
                        // The line's item is looked up in the course's item list. A course price
                        // of 0 falls back to the item's sale amount, as in Register.
                        var csStuff = CourseStuff.SelectAllCourseStuffWithPublic(WaitingList.WaitingList_Course_Ref, CompanyID, BranchID)
                            .Where(x => x.CourseStuffRel_Stuff_Ref == long.Parse(Detail_Stuff_Ref));

                        if (csStuff.Count() > 0)
                        {
                            var CS = csStuff.First();
                            // Example: course price 0 and sale amount 80,000 make 80,000 the
                            // minimum, so a price of 70,000 is refused.
                            CS.CourseStuffRel_Price = CS.CourseStuffRel_Price == 0 ? CS.Stuff_SaleAmount : CS.CourseStuffRel_Price;
                            if (decimal.Parse(Detail_Price) < CS.CourseStuffRel_Price)
                            {
                                TempData["Error"] = "قیمت کمتر از حداقل قیمت تعریف شده است.";
                                return Redirect("/Branch/Waiting/Invoice/" + WaitingList_ID + "?ActiveTab=" + RegisterMode);
                            }
                        }
                        else
                        {
                            // Items not linked to the course are checked against their own sale
                            // amount. Register skips such items.
                            if (decimal.Parse(Detail_Price) < SelectedStuff.Stuff_SaleAmount)
                            {
                                TempData["Error"] = "قیمت کمتر از حداقل قیمت تعریف شده است.";
                                return Redirect("/Branch/Waiting/Invoice/" + WaitingList_ID + "?ActiveTab=" + RegisterMode);
                            }
                        }
                    }

                    // The line is loaded by Detail_ID and then overwritten field by field from the
                    // form.
                    var DocumentDetail = DocumentDetails.SelectDocumentDetails(long.Parse(Detail_ID));
                    DocumentDetail.DocumentDtl_AddedTax = int.Parse(Detail_Tax);
                    DocumentDetail.DocumentDtl_Count = int.Parse(Detail_Count);
                    DocumentDetail.DocumentDtl_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Detail_Description));
                    DocumentDetail.DocumentDtl_Discount = decimal.Parse(Detail_Discount);
                    DocumentDetail.DocumentDtl_Document_Ref = _MasterID;
                    DocumentDetail.DocumentDtl_Storage_Ref = DefaultStorage.Storage_ID;
                    DocumentDetail.DocumentDtl_Stuff_Ref = long.Parse(Detail_Stuff_Ref);
                    DocumentDetail.DocumentDtl_UnitPrice = decimal.Parse(Detail_Price);
                    // Detail_ID "0" inserts the line. Any other value updates it. Both calls pass
                    // null as their second argument.
                    if (Detail_ID == "0")
                        DocumentDetails.InsertStr_DocumentDtl(ref DocumentDetail, null);
                    else
                        DocumentDetails.UpdateStr_DocumentDtl(DocumentDetail, null);
                    #endregion
                }
                else
                {
                    // The order path mirrors the document path but has no storage.
                    var _MasterID = long.Parse(Order_ID);

                    #region Order
                    // A missing order header is created with the next order number for the year
                    // and branch.
                    if (Order_ID == "0")
                    {
                        var Order = new Str_Order();
                        Order.Order_Branch_Ref = BranchID;
                        Order.Order_Year_Ref = YearID;
                        Order.Order_Customer_Ref = WaitingList.WaitingList_Student_Ref;
                        Order.Order_User_Ref = UserID;
                        Order.Order_WaitingList_Ref = WaitingList.WaitingList_ID;
                        Order.Order_Archive = true;
                        Order.Order_Cancel = false;
                        Order.Order_Date = DateTime.Now;
                        Order.Order_Description = "";
                        Order.Order_Discount = 0;
                        Order.Order_Fare = 0;
                        Order.Order_Prepayment = 0;
                        Order.Order_PercDiscount = 0;

                        Order.Order_Number = Str_Order.SelectStr_OrderMaxNumber(YearID, BranchID) + 1;
                        Str_Order.InsertStr_Order(ref Order);

                        _MasterID = Order.Order_ID;
                    }
                    // Same price rule as the document path, against the course item list or the
                    // item's sale amount.
                    var Permission = Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID);
                    if (Permission.UserBranchRel_Permission[945] == '0')
                    {
                        var csStuff = CourseStuff.SelectAllCourseStuffWithPublic(WaitingList.WaitingList_Course_Ref, CompanyID, BranchID)
                            .Where(x => x.CourseStuffRel_Stuff_Ref == long.Parse(Detail_Stuff_Ref));

                        if (csStuff.Count() > 0)
                        {
                            var CS = csStuff.First();
                            CS.CourseStuffRel_Price = CS.CourseStuffRel_Price == 0 ? CS.Stuff_SaleAmount : CS.CourseStuffRel_Price;
                            if (decimal.Parse(Detail_Price) < CS.CourseStuffRel_Price)
                            {
                                TempData["Error"] = "قیمت کمتر از حداقل قیمت تعریف شده است.";
                                return Redirect("/Branch/Waiting/Invoice/" + WaitingList_ID + "?ActiveTab=" + RegisterMode);
                            }
                        }
                        else
                        {
                            // The item row is loaded here only when the item is not linked to the
                            // course.
                            var Stuff = Str_Stuff.SelectStr_Stuff(long.Parse(Detail_Stuff_Ref));
                            if (decimal.Parse(Detail_Price) < Stuff.Stuff_SaleAmount)
                            {
                                TempData["Error"] = "قیمت کمتر از حداقل قیمت تعریف شده است.";
                                return Redirect("/Branch/Waiting/Invoice/" + WaitingList_ID + "?ActiveTab=" + RegisterMode);
                            }
                        }
                    }

                    // The order line is loaded by Detail_ID and overwritten from the form.
                    var OrderDetail = OrderDetails.SelectOrderDetails(long.Parse(Detail_ID));
                    OrderDetail.OrderDtl_AddedTax = int.Parse(Detail_Tax);
                    OrderDetail.OrderDtl_Count = int.Parse(Detail_Count);
                    OrderDetail.OrderDtl_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Detail_Description));
                    OrderDetail.OrderDtl_Discount = decimal.Parse(Detail_Discount);
                    OrderDetail.OrderDtl_Order_Ref = _MasterID;
                    OrderDetail.OrderDtl_Stuff_Ref = long.Parse(Detail_Stuff_Ref);
                    OrderDetail.OrderDtl_UnitPrice = decimal.Parse(Detail_Price);
                    // "0" inserts the order line. Any other ID updates it.
                    if (Detail_ID == "0")
                        OrderDetails.InsertStr_OrderDtl(ref OrderDetail);
                    else
                        OrderDetails.UpdateStr_OrderDtl(OrderDetail);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Success, refusal and failure all return to the invoice tab named by RegisterMode.
            return Redirect("/Branch/Waiting/Invoice/" + WaitingList_ID + "?ActiveTab=" + RegisterMode);
        }

        /// <summary>
        /// Deletes one sale document line or one order line, chosen by DeleteMode.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffDelete(long ID = 0, string DeleteMode = "Document", string returnUrl = "")
        {
            returnUrl = LocalUrl(returnUrl);
            try
            {
                // Document lines are deleted only when CanDeleteStr_DocumentDtl allows it. Order
                // lines are deleted with no such check.
                if (DeleteMode == "Document")
                {
                    if (Str_DocumentDtl.CanDeleteStr_DocumentDtl(ID))
                        Str_DocumentDtl.DeleteStr_DocumentDtl(ID, null);
                    else
                        TempData["Error"] = "امکان حذف وجود ندارد";
                }
                else
                {
                    Str_OrderDtl.DeleteStr_OrderDtl(ID);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// JSON action for quickly finding or creating a customer while recording an entry. When
        /// the national code matches an existing branch customer, that customer is returned,
        /// preferring the student kind, then kind 3, then teacher. Otherwise a company customer is
        /// found or created, and it is linked to the branch with optional phone and mobile rows.
        /// The result is always JSON, even after a failure.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult StudentRegister(string Customer_NCode = "", string Customer_FName = "", string Customer_LName = "", string CustomerGroup_ID = "0", string Customer_Country_Ref = "0",
            string Customer_Phone = "", string Customer_Mobile = "", string CustomerBranchRel_MarketingType_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0")
        {
            // Stays blank when the code check fails or an exception happens. That blank customer
            // is what the caller then receives.
            Pub_Customer Customer = new Pub_Customer();
            try
            {
                // All text inputs get the same digit and letter normalisation, plus trimming,
                // before any lookup.
                Customer_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_NCode)).Trim();
                Customer_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName)).Trim();
                Customer_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName)).Trim();
                Customer_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Phone)).Trim();
                Customer_Mobile = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Mobile)).Trim();

                var Country = Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref));
                // For the main country, a non-empty national code must pass CheckMelliCode.
                // Otherwise the blank customer goes back and nothing is written.
                if (Country.Country_IsMain && !String.IsNullOrEmpty(Customer_NCode) && !GlobalFunctions.CheckMelliCode(Customer_NCode))
                    return Json(Customer, JsonRequestBehavior.AllowGet);

                #region Cookie
                var BranchID = (long)0;
                var CompanyID = (long)0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        CompanyID = long.Parse(StrCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);
                }
                #endregion

                // With no national code the lookups are skipped and a new customer is always
                // created.
                if (!String.IsNullOrEmpty(Customer_NCode))
                {
                    // Branch customers with this code are searched within the cookie's company and
                    // branch.
                    var StudentList = BranchCustomer.SelectBranchCustomerByNCode(Customer_NCode, CompanyID, BranchID);
                    var Student = new BranchCustomer();
                    if (StudentList.Count > 0)
                    {
                        // Priority is student kind, then kind 3, then teacher. If none of those
                        // kinds is present, an empty BranchCustomer is returned instead.
                        if (StudentList.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerType.Student).Count() > 0)
                            Student = StudentList.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerType.Student).First();
                        else if (StudentList.Where(x => x.CustomerBranchRel_Kind == 3).Count() > 0)
                            Student = StudentList.Where(x => x.CustomerBranchRel_Kind == 3).First();
                        else if (StudentList.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerBranchRelationKind.Teacher).Count() > 0)
                            Student = StudentList.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerBranchRelationKind.Teacher).First();

                        return Json(Student, JsonRequestBehavior.AllowGet);
                    }
                    else
                        Customer = Pub_Customer.SelectPub_Customer(Customer_NCode, CompanyID);
                }

                // A Customer_ID of 0 creates a new company customer. Otherwise the found customer
                // is linked to the branch only if not linked yet.
                if (Customer.Customer_ID == 0)
                {
                    // Only company, name and national code come from the form. The other fields
                    // start empty or null.
                    Customer.Customer_Company_Ref = CompanyID;
                    Customer.Customer_FName = Customer_FName;
                    Customer.Customer_LName = Customer_LName;
                    Customer.Customer_NCode = Customer_NCode;

                    Customer.Customer_LFName = "";
                    Customer.Customer_LLName = "";
                    Customer.Customer_Father = "";
                    Customer.Customer_Shsh = "";
                    Customer.Customer_SerialSh = "";
                    Customer.Customer_BirthDay = null;
                    Customer.Customer_BirthLocation = "";
                    Customer.Customer_ExportFrom = "";
                    Customer.Customer_Sex = 0;
                    Customer.Customer_MarriageType = 0;
                    Customer.Customer_MarriageDate = null;
                    Customer.Customer_Description = "";
                    Customer.Customer_Address = "";
                    Customer.Customer_PostalCode = "";
                    Customer.Customer_Email = "";
                    Customer.Customer_Diploma_Ref = null;
                    Customer.Customer_Education_Ref = null;
                    Customer.Customer_Education_Status = null;
                    Customer.Customer_University = "";
                    Customer.Customer_DiplomaYear = "";
                    Customer.Customer_Average = "";
                    Customer.Customer_Job_Ref = null;
                    Customer.Customer_JobPlaceName = "";
                    Customer.Customer_JobPlaceType = "";
                    Customer.Customer_JobUnit = "";
                    Customer.Customer_JobDeanery = "";
                    Customer.Customer_JobHistory = "";
                    Customer.Customer_JobPhone = "";
                    Customer.Customer_JobEmail = "";
                    Customer.Customer_JobAddress = "";
                    // Country ref "0" is stored as null.
                    if (Customer_Country_Ref == "0")
                        Customer.Customer_Country_Ref = null;
                    else
                        Customer.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                    Customer.Customer_Religion_Ref = null;
                    Customer.Customer_Province_Ref = null;
                    Customer.Customer_City_Ref = null;
                    Customer.Customer_RegDate = DateTime.Now;
                    Customer.Customer_Active = true;
                    Customer.Customer_IsCompany = false;
                    Customer.Customer_IsTeacher = false;
                    Customer.Customer_CompanyType = (byte)CompanyType.Noe_1;
                    Customer.Customer_RFID = "";
                    Customer.Customer_Barcode = "";
                    Customer.Customer_Picture = "";
                    Customer.Customer_Bank = "";
                    Customer.Customer_AccountNo = "";
                    Customer.Customer_CardNo = "";
                    Customer.Customer_Sheba = "";
                    Customer.Customer_InsuranceNo = "";
                    // The insert fills in Customer_ID through ref, which the branch relation and
                    // phone rows then use.
                    Pub_Customer.InsertPub_Customer(ref Customer);
                    // The branch relation is added right after the customer, with group, marketing
                    // type, referrer and visitor taken from the form.
                    InsertCustomerBranchRel(Customer.Customer_ID, long.Parse(CustomerGroup_ID), BranchID, long.Parse(CustomerBranchRel_MarketingType_Ref),
                        long.Parse(CustomerBranchRel_Reagent_Ref), long.Parse(CustomerBranchRel_Visitor_Ref));

                    // A phone number is stored with phone type ref 1. The mobile below uses type
                    // ref 2 and is the only one marked for SMS.
                    if (!String.IsNullOrEmpty(Customer_Phone))
                    {
                        var CustomerPhone = new CustomerPhone();
                        CustomerPhone.CustomerPhoneRel_Customer_Ref = Customer.Customer_ID;
                        CustomerPhone.CustomerPhoneRel_Phone = Customer_Phone;
                        CustomerPhone.CustomerPhoneRel_PhoneType_Ref = 1;
                        CustomerPhone.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref CustomerPhone);
                    }

                    if (!String.IsNullOrEmpty(Customer_Mobile))
                    {
                        var CustomerPhone = new CustomerPhone();
                        CustomerPhone.CustomerPhoneRel_Customer_Ref = Customer.Customer_ID;
                        CustomerPhone.CustomerPhoneRel_Phone = Customer_Mobile;
                        CustomerPhone.CustomerPhoneRel_PhoneType_Ref = 2;
                        // Only the mobile row sets the SMS flag, and the Sms action sends only to
                        // rows with that flag.
                        CustomerPhone.CustomerPhoneRel_Sms = true;
                        CustomerPhone.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref CustomerPhone);
                    }
                }
                else if (!BranchCustomer.ExistsBranchCustomer(BranchID, Customer.Customer_ID))
                {
                    // An existing company customer is linked to this branch only when no link
                    // exists, so repeat calls add no second link.
                    InsertCustomerBranchRel(Customer.Customer_ID, long.Parse(CustomerGroup_ID), BranchID, long.Parse(CustomerBranchRel_MarketingType_Ref),
                        long.Parse(CustomerBranchRel_Reagent_Ref), long.Parse(CustomerBranchRel_Visitor_Ref));
                }
            }
            catch (Exception)
            {

            }
            // Any exception is caught without a message, so the caller gets the customer as built
            // up to that point.
            return Json(Customer, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Keeps a redirect target only when Url.IsLocalUrl accepts it. Anything else becomes the
        /// application root.
        /// </summary>
        private string LocalUrl(string url)
        {
            return Url.IsLocalUrl(url) ? url : Url.Content("~/");
        }

        /// <summary>
        /// Links a customer to a branch as kind 3. The new code is the branch's largest kind-3 code
        /// with every digit run raised by one, and zero refs are stored as null.
        /// </summary>
        void InsertCustomerBranchRel(long Customer_ID, long CustomerGroup_ID, long Branch_ID, long CustomerBranchRel_MarketingType_Ref, long CustomerBranchRel_Reagent_Ref, long CustomerBranchRel_Visitor_Ref)
        {
            // The largest existing code for this branch and kind 3 is read first. When it is null
            // or empty it is stored unchanged.
            var CustomerCode = Pub_CustomerBranchRel.SelectCustomerMaxCode(Branch_ID, (byte)3);
            if (!String.IsNullOrEmpty(CustomerCode))
            {
                // Each digit run is raised by one. Example: "S-0099" becomes "S-100"; leading
                // zeros are not kept.
                CustomerCode = Regex.Replace(CustomerCode, @"\d+", m =>
                {
                    return (decimal.Parse(m.Value) + decimal.One).ToString("F0");
                });
            }

            var CustomerBranchRel = new Pub_CustomerBranchRel();
            CustomerBranchRel.CustomerBranchRel_CustomerGroup_Ref = CustomerGroup_ID;
            CustomerBranchRel.CustomerBranchRel_Customer_Ref = Customer_ID;
            CustomerBranchRel.CustomerBranchRel_Branch_Ref = Branch_ID;
            // The kind is always 3 here, whatever type the caller has in mind for the customer.
            CustomerBranchRel.CustomerBranchRel_Kind = (byte)3;
            CustomerBranchRel.CustomerBranchRel_Code = CustomerCode;
            CustomerBranchRel.CustomerBranchRel_AccCode = 0;
            // Zero marketing type, referrer or visitor refs become null.
            if (CustomerBranchRel_MarketingType_Ref == 0)
                CustomerBranchRel.CustomerBranchRel_MarketingType_Ref = null;
            else
                CustomerBranchRel.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;

            if (CustomerBranchRel_Reagent_Ref == 0)
                CustomerBranchRel.CustomerBranchRel_Reagent_Ref = null;
            else
                CustomerBranchRel.CustomerBranchRel_Reagent_Ref = CustomerBranchRel_Reagent_Ref;

            if (CustomerBranchRel_Visitor_Ref == 0)
                CustomerBranchRel.CustomerBranchRel_Visitor_Ref = null;
            else
                CustomerBranchRel.CustomerBranchRel_Visitor_Ref = CustomerBranchRel_Visitor_Ref;

            // New links start approved and marked as not from the web.
            CustomerBranchRel.CustomerBranchRel_Ok = true;
            CustomerBranchRel.CustomerBranchRel_FromWeb = false;
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref CustomerBranchRel);
        }

        /// <summary>
        /// Sends an SMS to the phones of every waiting entry matching department, term and course.
        /// Placeholders in Sms_Text are filled per entry, and only phones whose type is listed and
        /// whose SMS flag is set are used. The result is plain text.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string DepartmentID = "0", string TermID = "0", string CourseID = "0",
            string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // Stays empty unless PhoneTypeList is given. An empty array means no phone
                // matches.
                var PhoneTypeArray = new string[0];

                #region cookie
                var BranchID = (long)0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);
                }
                #endregion

                // The sender is created for the cookie's branch.
                var sms = new Sms(BranchID);

                // Phone type IDs are comma-separated. The default "[]" splits into the single
                // element "[]", which matches no type, so nothing is sent.
                if (!String.IsNullOrEmpty(PhoneTypeList))
                    PhoneTypeArray = PhoneTypeList.Split(new char[] { ',' });

                // Page 1 with int.MaxValue rows fetches every matching entry at once. The filter
                // IDs are parsed directly, so "0" is passed as 0, not null.
                foreach (var waitingList in WaitingList.SelectAllWaitingList(1, int.MaxValue, "", true,
                    long.Parse(CourseID), long.Parse(TermID), null, null, long.Parse(DepartmentID), BranchID, null))
                {
                    // Placeholders are filled from each entry using the waiting-list field set.
                    var Body = Sms_Field.ReplaceFields((long)SmsForm.WaitingList, Sms_Text, waitingList);
                    var customerPhoneList = CustomerPhone.SelectAllCustomerPhone(waitingList.WaitingList_Student_Ref);
                    foreach (var customerPhone in customerPhoneList)
                    {
                        // A phone gets the message only when its type ID is in the list and its
                        // SMS flag is set.
                        if (PhoneTypeArray.Contains(customerPhone.CustomerPhoneRel_PhoneType_Ref.ToString()) && customerPhone.CustomerPhoneRel_Sms)
                        {
                            sms.SendSMS(customerPhone.CustomerPhoneRel_Phone, Body);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop and its message becomes the response. Phones reached
                // before it have already been sent to.
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends an in-app message to every waiting entry's user under the same department, term
        /// and course filters as Sms. Uploaded files are stored once and attached to every message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string DepartmentID = "0", string TermID = "0", string CourseID = "0",
            string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                #region Cookie
                var CompanyID = (long)0;
                var BranchID = (long)0;
                var UserID = (long)0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var StrCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(StrCookie["CompanyID"]))
                        CompanyID = long.Parse(StrCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(StrCookie["BranchID"]))
                        BranchID = long.Parse(StrCookie["BranchID"]);

                    if (!String.IsNullOrEmpty(StrCookie["UserID"]))
                        UserID = long.Parse(StrCookie["UserID"]);
                }

                #endregion
                // The sender is the cookie user's User_UserID.
                var Sender = Pub_User.SelectPub_User(UserID).User_UserID;
                var Error = "";
                // Request.Files are saved once for the company. Their list is shared by every
                // message, and any error text they return is stored.
                var FileList = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref Error);
                // A file error is kept for the page but does not stop the sending.
                if (!String.IsNullOrEmpty(Error))
                    TempData["Error"] =  Error;

                // All matching entries are fetched in one page, with the filter strings parsed
                // directly, as in Sms.
                foreach (var waitingList in WaitingList.SelectAllWaitingList(1, int.MaxValue, "", true,
                    long.Parse(CourseID), long.Parse(TermID), null, null, long.Parse(DepartmentID), BranchID, null))
                {
                    // Entries whose customer has no user (Guid.Empty) are skipped. The others get
                    // the body with placeholders filled from their entry.
                    if (waitingList.Customer_UserID != Guid.Empty)
                        Messages.SendMessage(Sms_Field.ReplaceFields((long)SmsForm.WaitingList, Message_Body, waitingList),
                        CompanyID, BranchID, Message_Subject, Sender, waitingList.Customer_UserID, FileList);
                }
            }
            catch (Exception ex)
            {
                // An exception stops sending and returns its message as the response.
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }
    }
}
