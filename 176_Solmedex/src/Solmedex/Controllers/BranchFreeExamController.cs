/*
 * Runs the branch-side workflow for free exams. It defines exams, splits them into timed sessions,
 * registers candidates, records their cash or credit payments, scores and attendance, and notifies
 * registrants by SMS or internal message. Almost every action first decrypts the site cookie to
 * get the company, branch, year and user IDs, each left at 0 when the cookie or key is missing,
 * and passes them to static data-layer methods. Read actions fill a model and return a view or
 * partial view. Write actions report through TempData "Message" or "Error" and redirect to the
 * caller's returnUrl. Exceptions are caught inside each action and their message is shown instead
 * of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Linq.Expressions;
using BotDetect;
using QuameTia;
using System.IO;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.UI;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Branch role. No state is shared between requests apart from the
    /// pageSize field, so each call rebuilds its IDs from the cookie.
    /// </summary>
    public class BranchFreeExamController : Controller
    {
        /// <summary>
        /// Rows per page for the registration list in Details. The same value is passed to both the
        /// count-based page calculation and the page fetch, so the two agree.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Builds the main free exam page with its lookup lists. Field set 16 is the same one that
        /// Sms and Message pass to Sms_Field.ReplaceFields, so the view offers the placeholders
        /// those actions fill.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            BranchFreeExamModel model = new BranchFreeExamModel();
            // Set before the try block so the view always gets a value, even when loading the
            // lists fails.
            ViewBag.CustomerGroupID = 0;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                // Without the cookie both IDs stay 0 and the queries run with 0. A non-numeric
                // value in the cookie makes long.Parse throw, and the catch block shows that
                // message.
                if (Request.Cookies["Solmedex"] != null)
                {
                    // Keys are read from the decrypted copy returned here, never from the raw
                    // request cookie.
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                model.CountryList = Pub_Country.SelectAllPub_Country();
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);
                // Accounts are narrowed to the logged-in user name, so different users of one
                // branch can see different account lists.
                model.AccountList = Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name);
                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true); ;
                model.FieldList = Sms_Field.SelectAllSms_Field(16);
            }
            catch (Exception ex)
            {
                // On failure the view still renders with whatever lists were filled before the
                // exception; the rest keep the model's defaults.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/FreeExam/Index.cshtml", model);
        }

        /// <summary>
        /// ID is the department ID. It is echoed to the view and used to limit the exams and terms
        /// offered as filters.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Filters(long ID = 0)
        {
            BranchFreeExamFiltersModel model = new BranchFreeExamFiltersModel();
            ViewBag.DepartmentID = ID;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // Only needed as the ref target for the total row count that
                // SelectAllBranchCustomer returns alongside the list.
                int SelectSupervisorCount = 0;
          

                model.ExamList = Edu_Exam.SelectAllDepartmentExams(CompanyID, ID, BranchID);
                model.TermList = Edu_Term.SelectAllDepartmentTerms(CompanyID, ID, BranchID, null);
                // Page 1 with a page size of int.MaxValue returns every matching row as one page.
                // Details and Sessions fill their SupervisorList with the same arguments, so all
                // three dropdowns list the same people.
                model.SupervisorList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref SelectSupervisorCount, CompanyID, BranchID, "", true, "2", 5);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/FreeExam/Filters.cshtml", model);
        }

        /// <summary>
        /// Returns the filtered exam grid. Each filter arrives as a string where "0" means no
        /// filter, and it is converted to a nullable long before the query.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string ExamID = "0", string DepartmentID = "0", string TermID = "0")
        {
            List<FreeExams> model = new List<FreeExams>();
            ViewBag.FreeExamID = 0;
            ViewBag.ExamID = ExamID;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                long? SelectExamID = null;
                long? SelectDepartmentID = null;
                long? SelectTermID = null;
                // Example: ExamID "12", DepartmentID "0" and TermID "3" give 12, null and 3, so
                // only exam and term restrict the result. Any other non-numeric text throws
                // FormatException, which is reported through TempData.
                if (ExamID != "0")
                    SelectExamID = long.Parse(ExamID);
                if (DepartmentID != "0")
                    SelectDepartmentID = long.Parse(DepartmentID);
                if (TermID != "0")
                    SelectTermID = long.Parse(TermID);


                model = FreeExams.SelectAllFreeExams(BranchID, SelectTermID, SelectDepartmentID, SelectExamID);
                // The first exam's ID lets the view preselect a row; it is 0 when nothing matched.
                ViewBag.FreeExamID = model.Count > 0 ? model.First().FreeExam_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Data.cshtml", model);
        }

        /// <summary>
        /// Inserts or updates one free exam from form fields that all arrive as strings. Every
        /// parse runs before the save, so one bad number aborts the whole save and only an error
        /// message is shown.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string FreeExam_ID = "0", string FreeExam_Term_Ref = "0", string FreeExam_Department_Ref = "0", string FreeExam_Exam_Ref = "0", string FreeExam_Name = "", string FreeExam_Price = "0", string FreeExam_Date = "", string FreeExam_Time = "00:00", string FreeExam_ResultDate = "", string FreeExam_ResultTime = "00:00", string FreeExam_Capacity = "0", string FreeExam_SessionCount = "0", string FreeExam_SessionDuration = "0", string FreeExam_Address = "", string returnUrl = "")
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                Edu_FreeExam model = new Edu_FreeExam();
                model.FreeExam_ID = long.Parse(FreeExam_ID);
                // The branch always comes from the cookie rather than the form, so an exam is
                // stored under the logged-in branch.
                model.FreeExam_Branch_Ref = BranchID;
                model.FreeExam_Term_Ref = long.Parse(FreeExam_Term_Ref);
                model.FreeExam_Department_Ref = long.Parse(FreeExam_Department_Ref);
                model.FreeExam_Exam_Ref = long.Parse(FreeExam_Exam_Ref);
                // Free text in this controller always goes through
                // ArabicToPersian(PersianArabicNumberToEnglish(...)). Stored names, addresses and
                // search keywords therefore get the same conversion and stay comparable.
                model.FreeExam_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(FreeExam_Name));
                model.FreeExam_Price = decimal.Parse(FreeExam_Price);
                // The exam date is converted unconditionally, while the result date is optional
                // and stored as null when left blank.
                model.FreeExam_Date = GlobalFunctions.ConvertPersianDate(FreeExam_Date);
                // The time is stored as typed. SessionsCreate later reads characters 0–1 as hours
                // and 3–4 as minutes, so only the "HH:mm" form can be expanded into sessions.
                model.FreeExam_Time = FreeExam_Time;
                if (String.IsNullOrEmpty(FreeExam_ResultDate))
                    model.FreeExam_ResultDate = null;
                else
                    model.FreeExam_ResultDate = GlobalFunctions.ConvertPersianDate(FreeExam_ResultDate);
                model.FreeExam_ResultTime = FreeExam_ResultTime;
                // A capacity of 0 disables the capacity checks in DetailsCancel and
                // DetailsRegister, because each of them requires capacity != 0 before refusing.
                model.FreeExam_Capacity = int.Parse(FreeExam_Capacity);
                model.FreeExam_SessionCount = int.Parse(FreeExam_SessionCount);
                model.FreeExam_SessionDuration = int.Parse(FreeExam_SessionDuration);
                model.FreeExam_Address = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(FreeExam_Address));

                // The string "0" marks a new exam. Insert takes the model by ref so the data layer
                // can hand back the stored row; any other ID updates the existing record.
                if (FreeExam_ID == "0")
                    Edu_FreeExam.InsertEdu_FreeExam(ref model);
                else
                    Edu_FreeExam.UpdateEdu_FreeExam(model);

                TempData["Message"] = "آزمون آزاد ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect happens on success and failure alike. The target page learns the
            // outcome only from TempData.
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes a free exam unless CanDeleteFreeExam reports dependent data. A non-empty cause
        /// string blocks the delete and is shown to the user.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                string Cause = Edu_FreeExam.CanDeleteFreeExam(ID);
                if (!string.IsNullOrEmpty(Cause))
                {
                    // Trim with '-' and ' ' strips any run of those characters from both ends. For
                    // example, "- Sessions - " becomes "Sessions" before it is appended to the
                    // fixed message.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Cause.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }

                Edu_FreeExam.DeleteEdu_FreeExam(ID);
                TempData["Message"] = "آزمون آزاد حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Builds the registration panel for one exam: a searched, paged list of registrations plus
        /// the session, customer, supervisor and course lists its forms need.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Details(long ID = 0, string PageIndex = "1", string Keyword = "")
        {
            BranchFreeExamDetailsModel model = new BranchFreeExamDetailsModel();
            // These ViewBag defaults stay in place if the try block fails early, so the partial
            // view can still read every key.
            ViewBag.FreeExamDtlID = 0;
            ViewBag.FreeExamID = ID;
            ViewBag.Keyword = Keyword;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                // The keyword is normalised the same way stored text was when saved, so a search
                // typed with other digit or letter forms can still match.
                string SearchFor = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                int CurrentPage = int.Parse(PageIndex);
                // The count and the page fetch use identical filter arguments, so the page count
                // describes the rows that can actually be paged.
                int PageCount = GlobalFunctions.GetPageCount(FreeExamDetails.SelectAllFreeExamDetailsCount(SearchFor, true, ID), pageSize);
                // The clamps run in this order on purpose. With no rows GetPageCount may return 0;
                // the first clamp then drops the page to 0 and the second lifts it to 1. If there
                // are 3 pages, a request for page 5 is served page 3.
                if (CurrentPage > PageCount)
                    CurrentPage = PageCount;
                if (CurrentPage <= 0)
                    CurrentPage = 1;
                model.DetailsList = FreeExamDetails.SelectAllFreeExamDetails(CurrentPage, pageSize, SearchFor, true, ID);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = CurrentPage;
                model.SessionList = Edu_FreeExamSession.SelectAllEdu_FreeExamSession(ID);
                int CustomerCount = 0;
                // CustomerCount is shared by both calls and simply overwritten; only the lists are
                // used. Customers are drawn from the kinds "1,3", and supervisors use the same
                // arguments as Filters and Sessions.
                model.CustomerList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref CustomerCount, CompanyID, BranchID, "", true, "1,3");
                model.SupervisorList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref CustomerCount, CompanyID, BranchID, "", true, "2", 5);
                // The exam is loaded again only to get its department, so the course list offers
                // courses of that department alone.
                model.CourseList = Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, Edu_FreeExam.SelectEdu_FreeExam(ID).FreeExam_Department_Ref, null, false, true);
                // Preselects the first registration on the page, or 0 when the page is empty.
                ViewBag.FreeExamDtlID = model.DetailsList.Count > 0 ? model.DetailsList.First().FreeExamDtl_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Details.cshtml", model);
        }

        /// <summary>
        /// Deletes one registration using the same guard as Delete: a non-empty cause from
        /// CanDeleteFreeExamDtl blocks the removal and is shown trimmed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailsDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                string Cause = Edu_FreeExamDtl.CanDeleteFreeExamDtl(ID);
                if (!string.IsNullOrEmpty(Cause))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Cause.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }

                Edu_FreeExamDtl.DeleteEdu_FreeExamDtl(ID);
                TempData["Message"] = "ثبت نام حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Sets or clears the canceled flag of a registration. Only the direction that makes it
        /// active again (false) is checked against the exam's capacity; cancelling is never
        /// refused.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailsCancel(long ID = 0, bool FreeExamDtl_Canceled = false, string returnUrl = "")
        {
            try
            {
                if (!FreeExamDtl_Canceled)
                {
                    // The registration is loaded only to find its exam. The exam's RegisteredCount
                    // and FreeExam_Capacity drive the check below.
                    FreeExams FreeExam = FreeExams.SelectFreeExams(Edu_FreeExamDtl.SelectEdu_FreeExamDtl(ID).FreeExamDtl_FreeExam_Ref);
                    // Example: capacity 20 with 20 registered refuses the change. Capacity 0 never
                    // refuses, whatever the count.
                    if (FreeExam.RegisteredCount >= FreeExam.FreeExam_Capacity && FreeExam.FreeExam_Capacity != 0)
                    {
                        TempData["Error"] = "ظرفیت تکمیل شده است";
                        return Redirect(returnUrl);
                    }
                }

                // Only the ID and the flag are filled in; Cancel_FreeExamDtl receives a model with
                // no other fields set.
                Edu_FreeExamDtl Target = new Edu_FreeExamDtl();
                Target.FreeExamDtl_ID = ID;
                Target.FreeExamDtl_Canceled = FreeExamDtl_Canceled;
                Edu_FreeExamDtl.Cancel_FreeExamDtl(Target);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Registers a customer for an exam or edits an existing registration. A session reference
        /// of "0" means a registration without a session. For a new registration it may instead
        /// hold comma-separated session IDs, which create one registration per session.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailsRegister(string FreeExamDtl_ID = "0", string FreeExamDtl_Customer_Ref = "0", string FreeExamDtl_FreeExamSession_Ref = "0", string FreeExamDtl_FreeExam_Ref = "0", string FreeExamDtl_Salary = "0", string FreeExamDtl_Date = "", string FreeExamDtl_Referral = "0", string FreeExamDtl_Description = "", string returnUrl = "")
        {
            try
            {
                // The cookie's user becomes FreeExamDtl_User_Ref on every new registration.
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    long CompanyID = 0;
                    long BranchID = 0;
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }
                // Both keys start as empty strings for two reasons. The session loop appends with
                // +=, and the checks at the end call ToString(), which needs a non-null value.
                TempData["Error"] = "";
                TempData["Message"] = "";
                Edu_FreeExamDtl FreeExamDtl = new Edu_FreeExamDtl();
                // When editing, the stored row is loaded first, so fields this form doesn't send
                // keep their saved values.
                if (FreeExamDtl_ID != "0")
                    FreeExamDtl = Edu_FreeExamDtl.SelectEdu_FreeExamDtl(long.Parse(FreeExamDtl_ID));
                // These four fields are set the same way on both paths. The date is always
                // converted, and a referral value outside 0–255 makes byte.Parse throw.
                FreeExamDtl.FreeExamDtl_Date = GlobalFunctions.ConvertPersianDate(FreeExamDtl_Date);
                FreeExamDtl.FreeExamDtl_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(FreeExamDtl_Description));
                FreeExamDtl.FreeExamDtl_Salary = decimal.Parse(FreeExamDtl_Salary);
                FreeExamDtl.FreeExamDtl_Referral = byte.Parse(FreeExamDtl_Referral);
                if (FreeExamDtl_ID == "0")
                {
                    if (FreeExamDtl_FreeExamSession_Ref == "0")
                    {
                        FreeExamDtl.FreeExamDtl_FreeExamSession_Ref = null;
                        bool result = true;
                        FreeExams FreeExam = FreeExams.SelectFreeExams(long.Parse(FreeExamDtl_FreeExam_Ref));
                        // Exam-level capacity rule, with 0 meaning no limit. The session path
                        // below applies the same rule per session.
                        if (FreeExam.RegisteredCount >= FreeExam.FreeExam_Capacity && FreeExam.FreeExam_Capacity != 0)
                        {
                            TempData["Error"] = "ظرفیت تکمیل شده است.";
                            result = false;
                        }
                        // A new registration has ID 0, so any existing registration of this
                        // customer for the exam counts as a duplicate. Both checks always run.
                        // This one assigns rather than appends, so when both fail only the
                        // duplicate message is shown.
                        if (Edu_FreeExamDtl.ExistsFreeExamDtl(long.Parse(FreeExamDtl_FreeExam_Ref), long.Parse(FreeExamDtl_Customer_Ref), long.Parse(FreeExamDtl_ID)))
                        {
                            TempData["Error"] = "ثبت نام قبلاً انجام شده است.";
                            result = false;
                        }

                        // The registration is written only if both checks passed. Attend starts
                        // false and Ok starts true for every new registration.
                        if (result)
                        {
                            FreeExamDtl.FreeExamDtl_Customer_Ref = long.Parse(FreeExamDtl_Customer_Ref);
                            FreeExamDtl.FreeExamDtl_FreeExam_Ref = long.Parse(FreeExamDtl_FreeExam_Ref);
                            FreeExamDtl.FreeExamDtl_Attend = false;
                            FreeExamDtl.FreeExamDtl_Ok = true;
                            FreeExamDtl.FreeExamDtl_User_Ref = UserID;
                            Edu_FreeExamDtl.InsertEdu_FreeExamDtl(ref FreeExamDtl);
                            TempData["Message"] = "ثبت نام انجام شد.";
                        }
                    }
                    else
                    {
                        // Each session ID is handled on its own, and a failure for one does not
                        // stop the others. Example: "5,7" with session 5 full adds a capacity
                        // error for 5 and a success line for 7, and both messages reach the page.
                        string[] SelectedSessions = FreeExamDtl_FreeExamSession_Ref.Split(',');
                        foreach (string SelectedSession in SelectedSessions)
                        {
                            bool result = true;
                            // The per-session check uses the session's own RegisteredCount and
                            // capacity instead of the exam's figures.
                            Edu_FreeExamSession FreeExamSession = Edu_FreeExamSession.SelectEdu_FreeExamSession(long.Parse(SelectedSession));
                            if (FreeExamSession.RegisteredCount >= FreeExamSession.FreeExamSession_Capacity && FreeExamSession.FreeExamSession_Capacity != 0)
                            {
                                // Each problem adds one line, naming the session by its
                                // Persian-formatted date and begin–end time and ending with "\n".
                                TempData["Error"] += "ظرفیت در جلسه " + GlobalFunctions.PersianDate(FreeExamSession.FreeExamSession_Date) + "(" + FreeExamSession.FreeExamSession_BeginTime + " - " + FreeExamSession.FreeExamSession_EndTime + ") تکمیل شده است.\n";
                                result = false;
                            }
                            if (Edu_FreeExamDtl.ExistsFreeExamDtlSession(long.Parse(SelectedSession), long.Parse(FreeExamDtl_Customer_Ref), long.Parse(FreeExamDtl_ID)))
                            {
                                TempData["Error"] += "ثبت نام در جلسه " + GlobalFunctions.PersianDate(FreeExamSession.FreeExamSession_Date) + "(" + FreeExamSession.FreeExamSession_BeginTime + " - " + FreeExamSession.FreeExamSession_EndTime + ") قبلاً انجام شده است.\n";
                                result = false;
                            }

                            if (result)
                            {
                                // The same FreeExamDtl object is reused for every session. Only
                                // its session reference changes before each insert, so all
                                // inserted rows share the common fields set above.
                                FreeExamDtl.FreeExamDtl_FreeExamSession_Ref = (long.Parse(SelectedSession));
                                FreeExamDtl.FreeExamDtl_Customer_Ref = long.Parse(FreeExamDtl_Customer_Ref);
                                FreeExamDtl.FreeExamDtl_FreeExam_Ref = long.Parse(FreeExamDtl_FreeExam_Ref);
                                FreeExamDtl.FreeExamDtl_Attend = false;
                                FreeExamDtl.FreeExamDtl_Ok = true;
                                FreeExamDtl.FreeExamDtl_User_Ref = UserID;
                                Edu_FreeExamDtl.InsertEdu_FreeExamDtl(ref FreeExamDtl);
                                TempData["Message"] += "ثبت نام در جلسه " + GlobalFunctions.PersianDate(FreeExamSession.FreeExamSession_Date) + "(" + FreeExamSession.FreeExamSession_BeginTime + " - " + FreeExamSession.FreeExamSession_EndTime + ") انجام شد.\n";
                            }
                        }
                    }
                }
                else
                {
                    // Editing never checks capacity. It only checks duplicates, passing the
                    // record's own ID so the row being edited is not counted against itself.
                    bool result = true;
                    if (FreeExamDtl_FreeExamSession_Ref == "0")
                    {
                        if (Edu_FreeExamDtl.ExistsFreeExamDtl(long.Parse(FreeExamDtl_FreeExam_Ref), long.Parse(FreeExamDtl_Customer_Ref), long.Parse(FreeExamDtl_ID)))
                        {
                            TempData["Error"] = "ثبت نام قبلاً انجام شده است.";
                            result = false;
                        }
                        FreeExamDtl.FreeExamDtl_FreeExamSession_Ref = null;
                    }
                    else
                    {
                        // The edit path parses the session reference as a single ID. A
                        // comma-separated value fails here and is reported as an error.
                        Edu_FreeExamSession FreeExamSession = Edu_FreeExamSession.SelectEdu_FreeExamSession(long.Parse(FreeExamDtl_FreeExamSession_Ref));
                        if (Edu_FreeExamDtl.ExistsFreeExamDtlSession(long.Parse(FreeExamDtl_FreeExamSession_Ref), long.Parse(FreeExamDtl_Customer_Ref), long.Parse(FreeExamDtl_ID)))
                        {
                            TempData["Error"] = "ثبت نام در جلسه " + GlobalFunctions.PersianDate(FreeExamSession.FreeExamSession_Date) + "(" + FreeExamSession.FreeExamSession_BeginTime+" - "+ FreeExamSession.FreeExamSession_EndTime + ") قبلاً انجام شده است.";
                            result = false;
                        }
                        // The new session reference is assigned even after a failed check. It is
                        // only saved when result is still true.
                        FreeExamDtl.FreeExamDtl_FreeExamSession_Ref = long.Parse(FreeExamDtl_FreeExamSession_Ref);
                    }

                    if (result)
                    {
                        // The update keeps the loaded customer and exam references. Only the date,
                        // description, salary, referral and session fields change here.
                        Edu_FreeExamDtl.UpdateEdu_FreeExamDtl(FreeExamDtl);
                        TempData["Message"] = "اطلاعات ثبت شد.";
                    }
                }
                // Empty strings go back to null so the page does not show an empty error or
                // message box.
                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                    TempData["Error"] = null;
                if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                    TempData["Message"] = null;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Records the assessment date, course and supervisor on a registration. It then keeps the
        /// customer's course link for the exam's department in line with the chosen course.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailsAssessment(string FreeExamDtl_ID = "0", string FreeExamDtl_Course_Ref = "0",string FreeExamDtl_Supervisor_Ref = "0", string FreeExamDtl_AssessmentDate = "", string returnUrl = "")
        {
            try
            {
                long BranchID =0;
                long CompanyID = 0;
               
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                   
                }
              
                // The existing registration is loaded, so updating it leaves every field not
                // touched below unchanged.
                Edu_FreeExamDtl FreeExamDtl = Edu_FreeExamDtl.SelectEdu_FreeExamDtl(long.Parse(FreeExamDtl_ID));
                if (string.IsNullOrEmpty(FreeExamDtl_AssessmentDate))
                    FreeExamDtl.FreeExamDtl_AssessmentDate = null;
                else
                    FreeExamDtl.FreeExamDtl_AssessmentDate = GlobalFunctions.ConvertPersianDate(FreeExamDtl_AssessmentDate);
                // "0" for course or supervisor stores null, which clears any earlier choice.
                if (FreeExamDtl_Course_Ref == "0")
                    FreeExamDtl.FreeExamDtl_Course_Ref = null;
                else
                    FreeExamDtl.FreeExamDtl_Course_Ref = long.Parse(FreeExamDtl_Course_Ref);
                if (FreeExamDtl_Supervisor_Ref == "0")
                    FreeExamDtl.FreeExamDtl_Supervisor_Ref = null;
                else
                    FreeExamDtl.FreeExamDtl_Supervisor_Ref = long.Parse(FreeExamDtl_Supervisor_Ref);

                Edu_FreeExamDtl.UpdateEdu_FreeExamDtl(FreeExamDtl);

                Edu_FreeExam FreeExam = Edu_FreeExam.SelectEdu_FreeExam(FreeExamDtl.FreeExamDtl_FreeExam_Ref);
               
                // Looks up the customer's existing course links in the exam's department. This
                // decides below whether a new link is inserted or the first one is updated.
                List<CourseStudent> SelectCourseStudentrel = CourseStudent.SelectAllCourseStudent(CompanyID, BranchID, FreeExamDtl.FreeExamDtl_Customer_Ref, FreeExam.FreeExam_Department_Ref);
                // There are three cases. A course chosen with no link inserts one; a course chosen
                // with links updates the first of them. A course of "0" leaves existing links as
                // they are, even though the registration's course was just cleared.
                if (FreeExamDtl_Course_Ref != "0" && SelectCourseStudentrel.Count == 0)
                {
                    CourseStudent itemCourseStudentrel = new CourseStudent();
                    itemCourseStudentrel.CourseStudentRel_Course_Ref = long.Parse(FreeExamDtl_Course_Ref);
                    itemCourseStudentrel.CourseStudentRel_Department_Ref = FreeExam.FreeExam_Department_Ref;
                    itemCourseStudentrel.CourseStudentRel_Customer_Ref = FreeExamDtl.FreeExamDtl_Customer_Ref;
                    CourseStudent.InsertEdu_CourseStudentRel(ref itemCourseStudentrel);
                }
                else if (FreeExamDtl_Course_Ref != "0")
                {
                    // When several links exist, only the first one returned is changed.
                    CourseStudent itemCourseStudentrel = SelectCourseStudentrel.First();
                    itemCourseStudentrel.CourseStudentRel_Course_Ref = long.Parse(FreeExamDtl_Course_Ref);
                    itemCourseStudentrel.CourseStudentRel_Department_Ref = FreeExam.FreeExam_Department_Ref;
                    CourseStudent.UpdateEdu_CourseStudentRel(itemCourseStudentrel);
                }


                // The message is set only when every step above succeeded, because any exception
                // skips straight to the catch block.
                TempData["Message"] = "ارزیابی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Shows the payments recorded against one registration, together with the customer's
        /// available credit and the amount still owed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Payment(long ID = 0)
        {
            List<CashPaymentCredit> model = new List<CashPaymentCredit>();
            ViewBag.StudentCredit = 0;
            ViewBag.Remain = "0";
            ViewBag.FreeExamDtlID = ID;
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }
                FreeExamDetails ExamReg = FreeExamDetails.SelectFreeExamDetails(ID);
                // Every null leaves that filter off. The registration ID goes in its dedicated
                // slot, and the cookie user is passed last.
                model = CashPaymentCredit.SelectAllCashPaymentCredit(null, null, null, null, null, null, null, null, ID, null, null, null, null, null, UserID);
                // Credit is measured for the registration's own customer and branch, both taken
                // from the loaded details rather than the cookie.
                ViewBag.StudentCredit = Csh_Credit.fncGetCustomerCredit(ExamReg.FreeExamDtl_Customer_Ref, ExamReg.FreeExam_Branch_Ref);
                // The remaining amount is already formatted as a money string, which is why the
                // ViewBag default above is the string "0".
                ViewBag.Remain = GlobalFunctions.GetStringMoney(Edu_FreeExamDtl.fncGetRemainFreeExamDtl(ID));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Payment.cshtml", model);
        }

        /// <summary>
        /// Saves a cash document or a credit movement for a registration. A non-zero
        /// Cash_PaymentType_Ref selects the cash path and "0" selects the credit path. Payment_ID
        /// "0" inserts and any other ID edits the existing payment.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentRegister(string Payment_ID = "0", string Payment_ExamRegistration_Ref = "0", string Payment_Price = "0", string Payment_Date = "", string Payment_Kind = "0", string Cash_Number = "", string Cash_PaymentType_Ref = "0", string Cash_ChequeDate = "", string Cash_Account_Ref = "0", string Cash_BankName = "", string Cash_BranchName = "", string Cash_ChequeNumber = "", string Cash_RefferenceNumber = "", string Cash_Description = "", string Cash_Term_Ref = "0", string Cash_Department_Ref = "0", string OldPicture = "", System.Web.HttpPostedFileBase Cash_Picture = null, string returnUrl = "")
        {
            // Sign multiplier for credit entries. With Payment_Kind "1" and Payment_Price
            // "500000", Credit_Price becomes -500000; with kind "0" it stays positive.
            int Number = -1;
            try
            {
               
                    long BranchID = 0;
                    long CompanyID = 0;
                    long YearID = 0;
                    long UserID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                            CompanyID = long.Parse(cookie["CompanyID"]);

                        if (!string.IsNullOrEmpty(cookie["BranchID"]))
                            BranchID = long.Parse(cookie["BranchID"]);

                        if (!string.IsNullOrEmpty(cookie["YearID"]))
                            YearID = long.Parse(cookie["YearID"]);

                        if (!string.IsNullOrEmpty(cookie["UserID"]))
                            UserID = long.Parse(cookie["UserID"]);
                    }

                    // The registration supplies the customer for both the cash and the credit
                    // record.
                    FreeExamDetails ExamReg = FreeExamDetails.SelectFreeExamDetails(long.Parse(Payment_ExamRegistration_Ref));

                    CashPaymentCredit model = new CashPaymentCredit();
                    // When editing, the stored payment is loaded so its Cash_ID, Credit_ID,
                    // picture and previous amounts are available to the checks below.
                    if (Payment_ID != "0")
                        model = CashPaymentCredit.SelectCashPaymentCredit(long.Parse(Payment_ID), null, null);

                    // Kind "0" selects the return key and any other kind the free-exam key. The
                    // charge place looked up with that key is stored on new cash documents and on
                    // every credit entry.
                    string ACC_Type = "ACCTYPE_FREEEXAM";
                    if (Payment_Kind == "0")
                        ACC_Type = "ACCTYPE_RETFREEEXAM";

                    ChargePlaces ChargePlaces = ChargePlaces.SelectChargePlaces(CompanyID, BranchID, ACC_Type);

                    if (Cash_PaymentType_Ref != "0")
                    {
                        // A blank number takes the highest number for this branch and year plus
                        // one, so a maximum of 41 gives 42. A typed number is checked for reuse
                        // within that branch and year, excluding the record's own Cash_ID (0 when
                        // new).
                        if (string.IsNullOrEmpty(Cash_Number))
                            model.Cash_Number = (Csh_Cash.SelectCsh_CashMaxNumber(BranchID, YearID) + 1);
                        else
                        {
                            if (Csh_Cash.ExistsCashNumber(model.Cash_ID ?? 0, long.Parse(Cash_Number), BranchID, YearID))
                            {
                                TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                                return Redirect(returnUrl);
                            }
                            else
                                model.Cash_Number = long.Parse(Cash_Number);
                        }

                        // The payment type is loaded so its PaymentType_Type can be copied onto
                        // Cash_Type.
                        Pub_PaymentType Payment = Pub_PaymentType.SelectPub_PaymentType(long.Parse(Cash_PaymentType_Ref));
                        model.Cash_Branch_Ref = BranchID;
                        model.Cash_Account_Ref = long.Parse(Cash_Account_Ref);
                        model.Cash_Archive = true;
                        model.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                        model.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                        model.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                        model.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                        Csh_Cash.CheckCashChequeNumber(model.Cash_ID ?? 0, BranchID, model.Cash_ChequeNumber);
                        model.Cash_Cancel = false;
                        if (!string.IsNullOrEmpty(Cash_ChequeDate))
                            model.Cash_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                        model.Cash_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                        model.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                        model.Cash_Barat = "";
                        model.Cash_For = "";
                        // Convert.ToByte throws for a kind outside 0–255, and the catch block
                        // reports it.
                        model.Cash_Kind = Convert.ToByte(Payment_Kind);
                        model.Cash_PaymentType_Ref = long.Parse(Cash_PaymentType_Ref);
                        model.Cash_PayTo = "";
                        model.Cash_Price = decimal.Parse(Payment_Price);
                        model.Cash_Type = Payment.PaymentType_Type;
                        model.Cash_User_Ref = UserID;
                        model.Cash_Wage = 0;
                        model.Payment_ExamRegistration_Ref = long.Parse(Payment_ExamRegistration_Ref);
                        model.Payment_IsReturn = false;
                        model.Payment_IsDue = false;
                        if (Cash_Department_Ref == "0")
                            model.Cash_Department_Ref = null;
                        else
                            model.Cash_Department_Ref = long.Parse(Cash_Department_Ref);
                        if (Cash_Term_Ref == "0")
                            model.Cash_Term_Ref = null;
                        else
                            model.Cash_Term_Ref = long.Parse(Cash_Term_Ref);

                        // An empty OldPicture while the record still has a picture means the form
                        // dropped the image, so the stored file is removed. OldPicture then
                        // becomes the stored value, empty or not, unless a new file replaces it
                        // below.
                        if (String.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(model.Cash_Picture))
                        {
                            // GetFilesPath returns null for a path outside /Files, and
                            // File.Exists(null) is false, so such a path is never deleted.
                            string CurrentPicturePath = GetFilesPath(model.Cash_Picture);
                            if (System.IO.File.Exists(CurrentPicturePath))
                                System.IO.File.Delete(CurrentPicturePath);
                        }
                        model.Cash_Picture = OldPicture;
                        if (Cash_Picture != null)
                        {
                            Pub_Branch Branch = Pub_Branch.SelectPub_Branch(BranchID);
                            // Branch_MaxUploadSize is in megabytes. A limit of 2 allows 2 × 1024 ×
                            // 1024 = 2,097,152 bytes, and one byte more rejects the upload before
                            // anything is saved.
                            if (Cash_Picture.ContentLength > Branch.Branch_MaxUploadSize * 1024 * 1024)
                            {
                                TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + Branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                                return Redirect(returnUrl);
                            }
                            // The extension is lower-cased before the allow-list check, so ".JPG"
                            // passes. A name with no extension becomes "" and is rejected.
                            string Extension = (System.IO.Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant();
                            if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(Extension))
                            {
                                TempData["Error"] = "فرمت فایل " + Cash_Picture.FileName + " مجاز نیست";
                                return Redirect(returnUrl);
                            }
                            // Files are grouped by upload day with a two-digit month and day, so
                            // the fifth day of month three gives the folder year/03/05.
                            string Path = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                            string FullPath = "/Files/" + Path;
                            if (!System.IO.Directory.Exists(Server.MapPath(FullPath)))
                            {
                                System.IO.Directory.CreateDirectory(Server.MapPath(FullPath));
                            }
                            // The name uses the hour, minute, second and millisecond of the
                            // upload. For example, 14:03:07.045 with ".png" gives
                            // "Cash140307045.png".
                            string FileName = "Cash" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Extension;
                            Cash_Picture.SaveAs(Server.MapPath(FullPath + "/" + FileName));
                            // The path is stored relative to /Files; GetFilesPath adds that prefix
                            // back when the file is deleted later.
                            model.Cash_Picture = Path + "/" + FileName;

                            // The previous image is deleted only after the new one has been saved.
                            string OldPicturePath = GetFilesPath(OldPicture);
                            if (System.IO.File.Exists(OldPicturePath))
                                System.IO.File.Delete(OldPicturePath);
                        }

                        if (Payment_ID == "0")
                        {
                            // The last document number for this kind, year and account is
                            // increased by one in every digit run. "A-41" becomes "A-42" and
                            // "12/7" becomes "13/8", while no previous number starts the series at
                            // "1".
                            string docNumber = Csh_Cash.SelectCsh_CashMaxDocNumber(Convert.ToByte(Payment_Kind), YearID, long.Parse(Cash_Account_Ref));
                            if (!string.IsNullOrEmpty(docNumber))
                            {
                                docNumber = System.Text.RegularExpressions.Regex.Replace(docNumber, @"\d+", m => (decimal.Parse(m.Value) + decimal.One).ToString("F0"));
                            }
                            else
                                docNumber = "1";
                            model.Cash_DocNumber = docNumber;
                            model.Cash_RegDate = DateTime.Now;
                            // These fields are set only on insert: the customer from the
                            // registration, the charge place, the year and zeroed account codes.
                            // An edit keeps their stored values.
                            model.Cash_Customer_Ref = ExamReg.FreeExamDtl_Customer_Ref;
                            model.Cash_ChargePlace_Ref = ChargePlaces.ChargePlace_ID;
                            model.Cash_Year_Ref = YearID;
                            model.Cash_Coll = 0;
                            model.Cash_Moin = 0;
                            model.Cash_Joz1 = 0;
                            model.Cash_Joz2 = 0;
                            model.Cash_Joz3 = 0;
                            model.Cash_Joz4 = 0;
                            model.Cash_Joz5 = 0;
                            model.Cash_PayTo_Coll = 0;
                            model.Cash_PayTo_Moin = 0;
                            model.Cash_PayTo_Joz1 = 0;
                            model.Cash_PayTo_Joz2 = 0;
                            model.Cash_PayTo_Joz3 = 0;
                            model.Cash_PayTo_Joz4 = 0;
                            model.Cash_PayTo_Joz5 = 0;
                            CashPaymentCredit.InsertCashPaymentExamRegistration(ref model);
                        }
                        else
                        {
                            // A cash document that already has an accounting link can no longer be
                            // edited.
                            if (Acc_CashRel.ExistsAcc_CashRel(null, model.Cash_ID))
                            {
                                TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                                return Redirect(returnUrl);
                            }
                            CashPaymentCredit.UpdateCashPayment(model);
                        }
                    }
                    else
                    {
                        // For kind "1" the customer's credit must cover the increase over the
                        // amount already recorded. Example: credit 300, previous Payment_Price 200
                        // and a new price of 450 need 250, so the payment passes.
                        if (Payment_Kind == "1")
                            if (Csh_Credit.fncGetCustomerCredit(ExamReg.FreeExamDtl_Customer_Ref, BranchID) < (decimal.Parse(Payment_Price) - model.Payment_Price))
                            {
                                TempData["Error"] = "اعتبار کافی نیست";
                                return Redirect(returnUrl);
                            }

                        model.Credit_Branch_Ref = BranchID;
                        model.Credit_Customer_Ref = ExamReg.FreeExamDtl_Customer_Ref;
                        // The price is parsed again here and then negated for kind "1" by the
                        // multiplier declared at the top.
                        model.Credit_Price = decimal.Parse(Payment_Price);
                        if (Payment_Kind == "1")
                            model.Credit_Price *= Number;
                        model.Credit_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                        if (Cash_Department_Ref == "0")
                            model.Credit_Department_Ref = null;
                        else
                            model.Credit_Department_Ref = long.Parse(Cash_Department_Ref);
                        if (Cash_Term_Ref == "0")
                            model.Credit_Term_Ref = null;
                        else
                            model.Credit_Term_Ref = long.Parse(Cash_Term_Ref);
                        model.Credit_Year_Ref = YearID;
                        model.Credit_ChargePlace_Ref = ChargePlaces.ChargePlace_ID;
                        model.Credit_User_Ref = UserID;
                        model.Credit_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                        model.Payment_ExamRegistration_Ref = long.Parse(Payment_ExamRegistration_Ref);
                        model.Payment_IsReturn = false;
                        model.Payment_IsDue = false;
                        if (Payment_ID == "0")
                        {
                            CashPaymentCredit.InsertCreditPaymentExamRegistration(ref model);
                        }
                        else
                        {
                            // An edit on the credit path reads Credit_ID.Value, so the loaded
                            // payment must be a credit entry.
                            if (Acc_CreditRel.ExistsAcc_CreditRel(model.Credit_ID.Value))
                            {
                                TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                                return Redirect(returnUrl);
                            }
                            CashPaymentCredit.UpdateCreditPayment(model);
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
        /// Deletes a payment unless it already has an accounting link. A non-null Credit_ID selects
        /// the credit link check; otherwise the cash link check is used.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                CashPaymentCredit model = CashPaymentCredit.SelectCashPaymentCredit(ID, null, null);
                if (model.Credit_ID != null)
                {
                    if (Acc_CreditRel.ExistsAcc_CreditRel(model.Credit_ID ?? 0))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                else
                {
                    if (Acc_CashRel.ExistsAcc_CashRel(null, model.Cash_ID))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }

                // The attached image is removed before the payment row, through the same /Files
                // containment check as elsewhere.
                string PicturePath = GetFilesPath(model.Cash_Picture);
                if (System.IO.File.Exists(PicturePath))
                {
                    System.IO.File.Delete(PicturePath);
                }

                // The success message appears only if at least one row was reported deleted.
                int Result = Csh_Payment.DeleteCsh_Payment(ID);
                if(Result>0)
                    TempData["Message"] = "سند مالی حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }


        /// <summary>
        /// Score page shell. Field set 18 matches the one ScoreSms and ScoreMessage pass to
        /// ReplaceFields.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Score()
        {
            SmsModel model = new SmsModel();
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                model.FieldList = Sms_Field.SelectAllSms_Field(18);
                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/FreeExam/Score/Index.cshtml", model);
        }

        /// <summary>
        /// Uses the same filtering as Data, with "0" meaning no filter, but renders the
        /// score-specific exam list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ScoreExamList(string ExamID = "0", string DepartmentID = "0", string TermID = "0")
        {
            List<FreeExams> model = new List<FreeExams>();
            ViewBag.FreeExamID = 0;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                long? SelectExamID = null;
                long? SelectDepartmentID = null;
                long? SelectTermID = null;
                if (ExamID != "0")
                    SelectExamID = long.Parse(ExamID);
                if (DepartmentID != "0")
                    SelectDepartmentID = long.Parse(DepartmentID);
                if (TermID != "0")
                    SelectTermID = long.Parse(TermID);


                model = FreeExams.SelectAllFreeExams(BranchID, SelectTermID, SelectDepartmentID, SelectExamID);
                ViewBag.FreeExamID = model.Count > 0 ? model.First().FreeExam_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Score/ExamList.cshtml", model);
        }

        /// <summary>
        /// Loads the score grid for one exam: its stored scores, the score components of the
        /// underlying exam and all of its registrations.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ScoreData(long ID = 0)
        {
            BranchFreeExamScoreDataModel model = new BranchFreeExamScoreDataModel();
            ViewBag.FreeExamID = ID;
            try
            {
                Edu_FreeExam FreeExam = Edu_FreeExam.SelectEdu_FreeExam(ID);
                // An ID of 0 here means no exam was found, and the lists then stay at the model's
                // defaults.
                if (FreeExam.FreeExam_ID != 0)
                {
                    long Exam_ID = FreeExam.FreeExam_Exam_Ref;
                    model.ScoreList = Edu_FreeExamScore.SelectAllEdu_FreeExamScore(ID, null, null);
                    model.ExamScoreList = Edu_ExamScore.SelectAllEdu_ExamScore(Exam_ID);
                    model.RegistrationList = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", true, ID);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Score/Data.cshtml", model);
        }

        /// <summary>
        /// Deletes one score row and always redirects to the score data route built from the same
        /// ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ScoreDelete(long ID = 0)
        {
            try
            {
                Edu_FreeExamScore.DeleteEdu_FreeExamScore(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/FreeExam/Score/Data/" + ID);
        }

        /// <summary>
        /// Takes a JSON array of score rows and inserts or updates each one in turn. Rows whose
        /// ExamScore_Type is non-zero are then recalculated.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ScoreRegister(string ScoreList = "", string returnUrl = "")
        {
            try
            {
                System.IO.MemoryStream mem = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(ScoreList));
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<Edu_FreeExamScore>));

                // The default ScoreList of "" is not valid JSON, so ReadObject throws and the
                // error message is shown.
                List<Edu_FreeExamScore> LicenseSerialList = serializer.ReadObject(mem) as List<Edu_FreeExamScore>;
                foreach (Edu_FreeExamScore Item in LicenseSerialList)
                {
                    Edu_FreeExamScore ScoreItem = Item;
                    // An ID of 0 marks a new score. Passing it by ref lets the insert hand back
                    // the stored row, whose ID the calculation below then uses.
                    if (ScoreItem.FreeExamScore_ID == 0)
                    {
                        Edu_FreeExamScore.InsertEdu_FreeExamScore(ref ScoreItem);
                    }
                    else
                    {
                        Edu_FreeExamScore.UpdateEdu_FreeExamScore(ScoreItem);
                    }
                    if (Item.ExamScore_Type != 0)
                    {
                        Edu_FreeExamScore.Calculate_FreeExamScore(ScoreItem.FreeExamScore_ID);
                    }
                }
                TempData["Message"] = "نمره ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Sends one SMS per selected phone of every registrant of the exam. The text has its
        /// fields filled and a per-component score breakdown in place of the breakdown placeholder.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult ScoreSms(string FreeExamID = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                string[] SelectedPhoneTypeList = new string[0];

                long BranchID= 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                Sms Sms = new Sms(BranchID);
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {

                    // The list is split on commas and compared as strings with each phone's type
                    // ID. "1,2" selects types 1 and 2, while the default "[]" matches no type, so
                    // nothing is sent.
                    SelectedPhoneTypeList = PhoneTypeList.Split(',');
                }

                List<FreeExamDetails> FreeExamDetailsList = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", true, long.Parse(FreeExamID));
                long FreeExam_Exam_Ref = Edu_FreeExam.SelectEdu_FreeExam(long.Parse(FreeExamID)).FreeExam_Exam_Ref;
                // Scores and components are loaded once before the loop and then filtered in
                // memory for each registrant.
                List<Edu_FreeExamScore> Score = Edu_FreeExamScore.SelectAllEdu_FreeExamScore(long.Parse(FreeExamID), null, null);
                List<Edu_ExamScore> ExamScore = Edu_ExamScore.SelectAllEdu_ExamScore(FreeExam_Exam_Ref);
                foreach (FreeExamDetails Item in FreeExamDetailsList)
                {
                    string Text = Sms_Field.ReplaceFields(18, Sms_Text, Item);
                    string s = "";
                    foreach (Edu_ExamScore Exam in ExamScore)
                    {
                        // Each component adds a new line of the form "name: score". With
                        // components "Reading" scored 15.5 and "Writing" the result is "\nReading:
                        // 15.5\nWriting: " followed by the second score.
                        s += Environment.NewLine + Exam.ExamScore_Name + ": ";
                        Edu_FreeExamScore f = Score.Where(x => x.FreeExamScore_FreeExamDtl_Ref == Item.FreeExamDtl_ID && x.FreeExamScore_ExamScore_Ref == Exam.ExamScore_ID).FirstOrDefault();

                        // With no stored score for a registration and component, a new
                        // Edu_FreeExamScore is used, so its default score is printed.
                        if (f == null)
                            f = new Edu_FreeExamScore();
                        s += Convert.ToSingle(f.FreeExamScore_Score).ToString();
                    }
                    Text = Text.Replace("[ریز نمرات]", s);
                    List<CustomerPhone> CustomerPhoneRel = CustomerPhone.SelectAllCustomerPhone(Item.FreeExamDtl_Customer_Ref);
                    foreach (CustomerPhone Phone in CustomerPhoneRel)
                    {
                        // A phone receives the text only if its type was selected and its SMS flag
                        // is set.
                        if (SelectedPhoneTypeList.Contains(Phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && Phone.CustomerPhoneRel_Sms)
                            Sms.SendSMS(Phone.CustomerPhoneRel_Phone, Text);
                    }

                }


            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends the score text as an internal message to every registrant who has a user account.
        /// Registrants with Guid.Empty are skipped.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult ScoreMessage(string FreeExamID = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }
                // The sender's user GUID is looked up from the cookie user ID and is used as the
                // sender of every message.
                Guid SenderUserID = Pub_User.SelectPub_User(UserID, null).User_UserID;

                string err = "";
                // Uploaded attachments are stored once, and the same file IDs go on every message.
                // A storage error is shown, but the messages are still sent.
                long[] Files = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref err);
                if (!string.IsNullOrEmpty(err))
                    TempData["Error"] = err;

                List<FreeExamDetails> FreeExamDetailsList = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", true, long.Parse(FreeExamID));
                long FreeExam_Exam_Ref = Edu_FreeExam.SelectEdu_FreeExam(long.Parse(FreeExamID)).FreeExam_Exam_Ref;
                List<Edu_FreeExamScore> Score = Edu_FreeExamScore.SelectAllEdu_FreeExamScore(long.Parse(FreeExamID), null, null);
                List<Edu_ExamScore> ExamScore = Edu_ExamScore.SelectAllEdu_ExamScore(FreeExam_Exam_Ref);

                foreach (FreeExamDetails Item in FreeExamDetailsList)
                {
                    if (Item.Customer_UserID != Guid.Empty)
                    {

                        string Text = Sms_Field.ReplaceFields(18, Message_Body, Item);
                        string s = "";
                        foreach (Edu_ExamScore Exam in ExamScore)
                        {
                            s += Environment.NewLine + Exam.ExamScore_Name + ": ";
                            Edu_FreeExamScore f = Score.Where(x => x.FreeExamScore_FreeExamDtl_Ref == Item.FreeExamDtl_ID && x.FreeExamScore_ExamScore_Ref == Exam.ExamScore_ID).FirstOrDefault();

                            if (f == null)
                                f = new Edu_FreeExamScore();
                            s += Convert.ToSingle(f.FreeExamScore_Score).ToString();
                        }
                        Text = Text.Replace("[ریز نمرات]", s);
                        Messages.SendMessage(Text, CompanyID, BranchID, Message_Subject, SenderUserID, Item.Customer_UserID, Files);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }


        /// <summary>
        /// Attendance page shell. Field set 19 matches the one AttendanceSms and AttendanceMessage
        /// use.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Attendance()
        {
            SmsModel model = new SmsModel();
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                model.FieldList = Sms_Field.SelectAllSms_Field(19);
                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/FreeExam/Attendance/Index.cshtml", model);
        }

        /// <summary>
        /// Same filtering as Data and ScoreExamList, rendered with the attendance exam list view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult AttendanceExamList(string ExamID = "0", string DepartmentID = "0", string TermID = "0")
        {
            List<FreeExams> model = new List<FreeExams>();
            ViewBag.FreeExamID = 0;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                long? SelectExamID = null;
                long? SelectDepartmentID = null;
                long? SelectTermID = null;
                if (ExamID != "0")
                    SelectExamID = long.Parse(ExamID);
                if (DepartmentID != "0")
                    SelectDepartmentID = long.Parse(DepartmentID);
                if (TermID != "0")
                    SelectTermID = long.Parse(TermID);


                model = FreeExams.SelectAllFreeExams(BranchID, SelectTermID, SelectDepartmentID, SelectExamID);
                ViewBag.FreeExamID = model.Count > 0 ? model.First().FreeExam_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Attendance/ExamList.cshtml", model);
        }

        /// <summary>
        /// All registrations of the exam as one page, for marking attendance.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult AttendanceData(long ID = 0)
        {
            List<FreeExamDetails> model = new List<FreeExamDetails>();
            ViewBag.FreeExamID = ID;
            try
            {

                model = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", true, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Attendance/Data.cshtml", model);
        }

        /// <summary>
        /// Takes a JSON array of registrations and writes each one's attendance through
        /// UpdateEdu_FreeExamDtl_Attend. An empty or invalid string throws and is reported.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult AttendanceRegister(string ExamDetailList = "", string returnUrl = "")
        {
            try
            {
                System.IO.MemoryStream mem = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(ExamDetailList));
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<Edu_FreeExamDtl>));

                List<Edu_FreeExamDtl> ExamDetailSerialList = serializer.ReadObject(mem) as List<Edu_FreeExamDtl>;
                foreach (Edu_FreeExamDtl Item in ExamDetailSerialList)
                {
                    Edu_FreeExamDtl.UpdateEdu_FreeExamDtl_Attend(Item);

                }
                TempData["Message"] = "حضور و غیاب ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Sends each registrant's attendance by SMS. The status placeholder is replaced by one of
        /// two words chosen by FreeExamDtl_Attend, and phones are filtered as in ScoreSms.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult AttendanceSms(string FreeExamID = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                string[] SelectedPhoneTypeList = new string[0];

                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                Sms Sms = new Sms(BranchID);
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {

                    SelectedPhoneTypeList = PhoneTypeList.Split(',');
                }

                List<FreeExamDetails> FreeExamDetailsList = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", true, long.Parse(FreeExamID));
                foreach (FreeExamDetails Item in FreeExamDetailsList)
                {
                    string Text = Sms_Field.ReplaceFields(19, Sms_Text, Item);
                    Text = Text.Replace("[وضعیت]", Item.FreeExamDtl_Attend ? "حاضر" : "غائب");
                    List<CustomerPhone> CustomerPhoneRel = CustomerPhone.SelectAllCustomerPhone(Item.FreeExamDtl_Customer_Ref);
                    foreach (CustomerPhone Phone in CustomerPhoneRel)
                    {
                        if (SelectedPhoneTypeList.Contains(Phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && Phone.CustomerPhoneRel_Sms)
                            Sms.SendSMS(Phone.CustomerPhoneRel_Phone, Text);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends the attendance text as an internal message to registrants with a user account,
        /// sharing one set of attachments as ScoreMessage does.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult AttendanceMessage(string FreeExamID = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }
                Guid SenderUserID = Pub_User.SelectPub_User(UserID, null).User_UserID;

                string err = "";
                long[] Files = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref err);
                if (!string.IsNullOrEmpty(err))
                    TempData["Error"] = err;

                List<FreeExamDetails> FreeExamDetailsList = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", true, long.Parse(FreeExamID));
                foreach (FreeExamDetails Item in FreeExamDetailsList)
                {
                    if (Item.Customer_UserID != Guid.Empty)
                    {
                        string Text = Sms_Field.ReplaceFields(19, Message_Body, Item);
                        Text = Text.Replace("[وضعیت]", Item.FreeExamDtl_Attend ? "حاضر" : "غائب");
                        Messages.SendMessage(Text, CompanyID, BranchID, Message_Subject, SenderUserID, Item.Customer_UserID, Files);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }

        /// <summary>
        /// Takes a JSON array of sessions and updates only each one's status. The stream is closed
        /// after the loop, so it stays open when an exception skips to the catch block.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsStatus(string SessionList = "[]", string returnUrl = "")
        {
            try
            {
                System.IO.MemoryStream mem = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(SessionList));
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<Edu_FreeExamSession>));

                List<Edu_FreeExamSession> LicenseSerialList = serializer.ReadObject(mem) as List<Edu_FreeExamSession>;
                foreach (Edu_FreeExamSession Item in LicenseSerialList)
                {
                    Edu_FreeExamSession.UpdateEdu_FreeExamSession_Status(Item);

                }
                mem.Close();
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// A session can be deleted only while its status is 0 and CanDeleteFreeExamSession reports
        /// nothing. Here the cause is shown trimmed, without a prefix.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                if (Edu_FreeExamSession.SelectEdu_FreeExamSession(ID).FreeExamSession_Status != 0)
                {
                    TempData["Error"] = "جلسه باید در وضعیت 'منتظر برگزاری' باشد";
                    return Redirect(returnUrl);
                }

                string Cause = Edu_FreeExamSession.CanDeleteFreeExamSession(ID);
                if (!string.IsNullOrEmpty(Cause))
                {
                    TempData["Error"] = Cause.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }

                Edu_FreeExamSession.DeleteEdu_FreeExamSession(ID);
                TempData["Message"] = "جلسه حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// A single session of the exam with a status other than 0 blocks deleting all of them. No
        /// success message is set when the delete goes through.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsDeleteAll(long ID = 0, string returnUrl = "")
        {
            try
            {
                if (Edu_FreeExamSession.SelectAllEdu_FreeExamSession(ID).Where(x => x.FreeExamSession_Status != 0).Count() > 0)
                {
                    TempData["Error"] = "همه جلسات باید در وضعیت 'منتظر برگزاری' باشند";
                    return Redirect(returnUrl);
                }

                string Cause = Edu_FreeExamSession.CanDeleteFreeExamSessionAll(ID);
                if (!string.IsNullOrEmpty(Cause))
                {
                    TempData["Error"] = Cause.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }
                Edu_FreeExamSession.DeleteEdu_FreeExamSessionAll(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Inserts or updates one exam session. Before anything is built, a chosen room must hold
        /// at least the session capacity.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsRegister(string FreeExamSession_ID = "0", string FreeExamSession_Teacher_Ref = "0", string FreeExamSession_Room_Ref = "0", string FreeExamSession_Status = "0", string FreeExamSession_FreeExam_Ref = "0", string FreeExamSession_Capacity = "0", string FreeExamSession_Description = "", string FreeExamSession_Date = "", string FreeExamSession_BeginTime = "00:00", string FreeExamSession_EndTime = "00:00", string returnUrl = "")
        {
            try
            {
                // The check runs only when both room and capacity are given. A room for 30 with a
                // capacity of 40 is refused, and a capacity of "0" skips the check.
                if (FreeExamSession_Room_Ref != "0" && FreeExamSession_Capacity != "0" && Pub_Room.SelectPub_Room(long.Parse(FreeExamSession_Room_Ref)).Room_Capacity < int.Parse(FreeExamSession_Capacity))
                {
                    TempData["Error"] = "ظرفیت محل برگزاری از ظرفیت جلسه کمتر است";
                    return Redirect(returnUrl);
                }

                Edu_FreeExamSession FreeExamSession = new Edu_FreeExamSession();
                // The ID decides insert or update below, while teacher and room store null for
                // "0".
                FreeExamSession.FreeExamSession_ID = long.Parse(FreeExamSession_ID);
                if (FreeExamSession_Teacher_Ref == "0")
                    FreeExamSession.FreeExamSession_Teacher_Ref = null;
                else
                    FreeExamSession.FreeExamSession_Teacher_Ref = long.Parse(FreeExamSession_Teacher_Ref);
                if (FreeExamSession_Room_Ref == "0")
                    FreeExamSession_Room_Ref = null;
                else
                    FreeExamSession.FreeExamSession_Room_Ref = long.Parse(FreeExamSession_Room_Ref);
                // byte.Parse limits the status to 0–255. SessionsDelete and SessionsDeleteAll
                // treat status 0 as the only deletable state.
                FreeExamSession.FreeExamSession_Status = byte.Parse( FreeExamSession_Status);
                FreeExamSession.FreeExamSession_Capacity = int.Parse(FreeExamSession_Capacity);
                FreeExamSession.FreeExamSession_Description = FreeExamSession_Description;
                FreeExamSession.FreeExamSession_Date = GlobalFunctions.ConvertPersianDate(FreeExamSession_Date);
                FreeExamSession.FreeExamSession_BeginTime = FreeExamSession_BeginTime;
                FreeExamSession.FreeExamSession_EndTime = FreeExamSession_EndTime;
                // The exam reference is assigned only on insert; an update sends the model without
                // it.
                if (FreeExamSession_ID == "0")
                {
                    FreeExamSession.FreeExamSession_FreeExam_Ref = long.Parse( FreeExamSession_FreeExam_Ref);
                    Edu_FreeExamSession.InsertEdu_FreeExamSession(ref FreeExamSession);
                }
                else
                    Edu_FreeExamSession.UpdateEdu_FreeExamSession(FreeExamSession);
              
                TempData["Message"] = "جلسه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Builds the session panel for an exam, with the exam name, date and term as header values
        /// and the room, session and supervisor lists.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Sessions(long ID = 0)
        {
            BranchFreeExamSessionModel model = new BranchFreeExamSessionModel();
            ViewBag.FreeExamID = ID;
            ViewBag.FreeExam_Name = "";
            ViewBag.FreeExam_Date = "";
            ViewBag.Term_Name = "";
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                int SelectSupervisorCount = 0;
                FreeExams SelectFreeExams = FreeExams.SelectFreeExams(ID);
                ViewBag.FreeExam_Name = SelectFreeExams.FreeExam_Name;
                // The date is formatted only when present, so the ViewBag keeps its empty-string
                // default for an exam without a date.
                if(SelectFreeExams.FreeExam_Date != null)
                     ViewBag.FreeExam_Date = GlobalFunctions.PersianDate(SelectFreeExams.FreeExam_Date.Value);
                ViewBag.Term_Name = SelectFreeExams.Term_Name;
                model.RoomList = Pub_Room.SelectAllPub_Room(BranchID);
                model.SessionList = Edu_FreeExamSession.SelectAllEdu_FreeExamSession(ID);
                model.SupervisorList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref SelectSupervisorCount, CompanyID, BranchID, "", true, "2", 5);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Session/Index.cshtml", model);
        }

        /// <summary>
        /// Generates FreeExam_SessionCount back-to-back sessions starting at the exam's date and
        /// time. Each lasts FreeExam_SessionDuration minutes and copies the exam's capacity.
        /// Existing sessions are left in place, so each call adds a new set.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsCreate(long ID = 0)
        {
            try
            {
              
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        long.Parse(cookie["BranchID"]);
                }
                FreeExams FreeExam = FreeExams.SelectFreeExams(ID);
                // Both the count and the duration must be positive, and the date must be present;
                // otherwise the same error text is set.
                if(FreeExam.FreeExam_SessionCount >0 && FreeExam.FreeExam_SessionDuration > 0)
                {
                    if (FreeExam.FreeExam_Date != null)
                    {
                        DateTime dt = FreeExam.FreeExam_Date.Value.Date;
                        // The time must be in "HH:mm" form. "08:30" adds 8 hours and 30 minutes,
                        // while "8:30" makes Substring(0, 2) "8:", which fails to parse and is
                        // reported.
                        dt = dt.AddHours(int.Parse(FreeExam.FreeExam_Time.Substring(0, 2)));
                        dt = dt.AddMinutes(int.Parse(FreeExam.FreeExam_Time.Substring(3, 2)));
                        // Example: count 3, duration 45 and a start of 08:30 give 08:30–09:15,
                        // 09:15–10:00 and 10:00–10:45.
                        for (int i = 0; i < FreeExam.FreeExam_SessionCount; i++)
                        {
                            Edu_FreeExamSession FreeExamSessions = new Edu_FreeExamSession();
                            FreeExamSessions.FreeExamSession_FreeExam_Ref = FreeExam.FreeExam_ID;
                            FreeExamSessions.FreeExamSession_Capacity = FreeExam.FreeExam_Capacity;
                            // The date is taken before the duration is added. A session from 23:30
                            // lasting 60 minutes is dated on its start day with the end time
                            // "00:30".
                            FreeExamSessions.FreeExamSession_Date = dt.Date;
                            FreeExamSessions.FreeExamSession_BeginTime = dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00") ;
                            dt = dt.AddMinutes(FreeExam.FreeExam_SessionDuration);
                            FreeExamSessions.FreeExamSession_EndTime = dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00");
                            FreeExamSessions.FreeExamSession_Description = "";
                            Edu_FreeExamSession.InsertEdu_FreeExamSession(ref FreeExamSessions);
                        }
                    }
                    else
                        TempData["Error"] = "تعداد جلسات، مدت جلسات یا تاریخ آزمون مشخص نشده است";
                }
                else
                    TempData["Error"] = "تعداد جلسات، مدت جلسات یا تاریخ آزمون مشخص نشده است";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Always returns to the session list of this exam, whatever the outcome.
            return Redirect("/Branch/FreeExam/Sessions/" + ID);
        }

        /// <summary>
        /// Session dropdown for an exam. All is only passed through to the view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult SessionsComboBox(long ID = 0, string All = "No")
        {
            List<Edu_FreeExamSession> model = new List<Edu_FreeExamSession>();
            ViewBag.All = All;
            try
            {
                model = Edu_FreeExamSession.SelectAllEdu_FreeExamSession(ID);
                
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/FreeExam/Session/ComboBox.cshtml", model);
        }

        /// <summary>
        /// Finds or creates a customer by national code and links them to the current branch. It
        /// returns the resulting customer as JSON for the registration form.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult StudentRegister( string Customer_NCode = "", string Customer_FName = "", string Customer_LName = "",  string CustomerGroup_ID = "0", string Customer_Country_Ref = "0", string Customer_Phone = "", string Customer_Mobile = "", string CustomerBranchRel_MarketingType_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0")
        {
            Pub_Customer Model = new Pub_Customer();
            try
            {
                // Every input is normalised and trimmed before any lookup, so codes typed with
                // other digit forms still match.
                Customer_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_NCode)).Trim();
                Customer_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName)).Trim();
                Customer_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName)).Trim();
                Customer_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Phone)).Trim();
                Customer_Mobile = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Mobile)).Trim();

                // For a country flagged as main, a non-empty code that fails CheckMelliCode stops
                // the request. The caller then receives a new, unsaved Pub_Customer with
                // Customer_ID 0.
                if (Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain && !string.IsNullOrEmpty(Customer_NCode) && !GlobalFunctions.CheckMelliCode(Customer_NCode))
                {
                    return Json(Model, JsonRequestBehavior.DenyGet);
                }

                long BranchID = 0;
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                if (!string.IsNullOrEmpty(Customer_NCode))
                {
                    // An existing branch relation wins and is returned at once, with nothing
                    // created. The Student kind is preferred, then kind 3, then Teacher; if none
                    // of these kinds is present, an empty BranchCustomer is returned.
                    List<BranchCustomer> Customer = QuameTia.BranchCustomer.SelectBranchCustomerByNCode(Customer_NCode, CompanyID, BranchID);
                    BranchCustomer BranchCustomer = new BranchCustomer();
                    if (Customer.Count > 0)
                    {
                        if (Customer.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerType.Student).Count() > 0)
                        {
                            BranchCustomer = Customer.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerType.Student).First();
                        }
                        else if (Customer.Where(x => x.CustomerBranchRel_Kind == 3).Count() > 0)
                        {
                            BranchCustomer = Customer.Where(x => x.CustomerBranchRel_Kind == 3).First();
                        }
                        else if (Customer.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerBranchRelationKind.Teacher).Count() > 0)
                        {
                            BranchCustomer = Customer.Where(x => x.CustomerBranchRel_Kind == (byte)CustomerBranchRelationKind.Teacher).First();
                        }
                        return Json(BranchCustomer, JsonRequestBehavior.DenyGet);
                    }
                    else
                        Model = Pub_Customer.SelectPub_Customer(Customer_NCode, CompanyID);
                }

                // Customer_ID 0 means no existing customer was found. A new one is created with
                // empty or null values for every field the form doesn't supply.
                if (Model.Customer_ID == 0)
                {
                    Model.Customer_Company_Ref = CompanyID;
                    Model.Customer_FName = Customer_FName;
                    Model.Customer_LName = Customer_LName;
                    Model.Customer_NCode = Customer_NCode;
                    Model.Customer_LFName = "";
                    Model.Customer_LLName = "";
                    Model.Customer_Father = "";

                    Model.Customer_Shsh = "";
                    Model.Customer_SerialSh = "";
                    Model.Customer_BirthDay = null;
                    Model.Customer_BirthLocation = "";
                    Model.Customer_ExportFrom = "";
                    Model.Customer_Sex = 0;
                    Model.Customer_MarriageType = 0;
                    Model.Customer_MarriageDate = null;
                    Model.Customer_Description = "";
                    Model.Customer_Address = "";
                    Model.Customer_PostalCode = "";
                    Model.Customer_Email = "";
                    Model.Customer_Diploma_Ref = null;
                    Model.Customer_Education_Ref = null;
                    Model.Customer_Education_Status = null;
                    Model.Customer_University = "";
                    Model.Customer_DiplomaYear = "";
                    Model.Customer_Average = "";
                    Model.Customer_Job_Ref = null;
                    Model.Customer_JobPlaceName = "";
                    Model.Customer_JobPlaceType = "";
                    Model.Customer_JobUnit = "";
                    Model.Customer_JobDeanery = "";
                    Model.Customer_JobHistory = "";
                    Model.Customer_JobPhone = "";
                    Model.Customer_JobEmail = "";
                    Model.Customer_JobAddress = "";
                    if (Customer_Country_Ref == "0")
                        Model.Customer_Country_Ref = null;
                    else
                        Model.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                    Model.Customer_Religion_Ref = null;
                    Model.Customer_Province_Ref = null;
                    Model.Customer_City_Ref = null;
                    Model.Customer_RegDate = DateTime.Now;
                    Model.Customer_Active = true;
                    Model.Customer_IsCompany = false;
                    Model.Customer_IsTeacher = false;
                    Model.Customer_CompanyType = (byte)CompanyType.Noe_1;
                    Model.Customer_RFID = "";
                    Model.Customer_Barcode = "";
                    Model.Customer_Picture = "";
                    Model.Customer_Bank = "";
                    Model.Customer_AccountNo = "";
                    Model.Customer_CardNo = "";
                    Model.Customer_Sheba = "";
                    Model.Customer_InsuranceNo = "";

                    Pub_Customer.InsertPub_Customer(ref Model);
                    // The branch relation is created right after the insert, so it uses the new
                    // Customer_ID.
                    InsertCustomerBranchRel(Model.Customer_ID, long.Parse(CustomerGroup_ID), BranchID, long.Parse(CustomerBranchRel_MarketingType_Ref), long.Parse(CustomerBranchRel_Reagent_Ref), long.Parse(CustomerBranchRel_Visitor_Ref));
                    if (!string.IsNullOrEmpty(Customer_Phone))
                    {
                        CustomerPhone CustomerPhoneRel = new CustomerPhone();
                        CustomerPhoneRel.CustomerPhoneRel_Customer_Ref = Model.Customer_ID;
                        CustomerPhoneRel.CustomerPhoneRel_Phone = Customer_Phone;
                        // The landline is stored as phone type 1 without the SMS flag. Only the
                        // mobile below, type 2 with CustomerPhoneRel_Sms set, can be picked up by
                        // the SMS actions.
                        CustomerPhoneRel.CustomerPhoneRel_PhoneType_Ref = 1;
                        CustomerPhoneRel.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref CustomerPhoneRel);
                    }
                    if (!string.IsNullOrEmpty(Customer_Mobile))
                    {
                        CustomerPhone CustomerPhoneRel = new CustomerPhone();
                        CustomerPhoneRel.CustomerPhoneRel_Customer_Ref = Model.Customer_ID;
                        CustomerPhoneRel.CustomerPhoneRel_Phone = Customer_Mobile;
                        CustomerPhoneRel.CustomerPhoneRel_PhoneType_Ref = 2;
                        CustomerPhoneRel.CustomerPhoneRel_Sms = true;
                        CustomerPhoneRel.CustomerPhoneRel_PhoneCaption = "";
                        CustomerPhone.InsertPub_CustomerPhoneRel(ref CustomerPhoneRel);
                    }
                }
                else
                {
                    // An existing company customer gets a relation to this branch only if they
                    // lack one; otherwise nothing is written.
                    if (!BranchCustomer.ExistsBranchCustomer(BranchID, Model.Customer_ID))
                        InsertCustomerBranchRel(Model.Customer_ID, long.Parse(CustomerGroup_ID), BranchID, long.Parse(CustomerBranchRel_MarketingType_Ref), long.Parse(CustomerBranchRel_Reagent_Ref), long.Parse(CustomerBranchRel_Visitor_Ref));
                }


            }
            catch (Exception)
            {

            }
            // Errors are not reported. The caller receives Model in whatever state it reached, so
            // Customer_ID stays 0 when nothing was inserted.
            return Json(Model, JsonRequestBehavior.DenyGet);
        }

        /// <summary>
        /// Turns a path stored relative to /Files into a full path, returning null for anything
        /// that resolves outside that folder. "../web.config" resolves above it and gives null.
        /// </summary>
        private string GetFilesPath(string relativePath)
        {
            // The root always ends with one separator. A sibling folder such as "Files2" therefore
            // does not pass the prefix test just because it starts with "...\Files".
            string root = System.IO.Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
        }

        /// <summary>
        /// Creates the branch relation for a customer as an exam applicant (kind 3), with the next
        /// customer code for that kind in this branch.
        /// </summary>
        private void InsertCustomerBranchRel(long Customer_ID, long CustomerGroup_ID, long Branch_ID, long CustomerBranchRel_MarketingType_Ref, long CustomerBranchRel_Reagent_Ref, long CustomerBranchRel_Visitor_Ref)
        {
            // محاسبه کد مشتری
            string Code = Pub_CustomerBranchRel.SelectCustomerMaxCode(Branch_ID, 3);
            if (!string.IsNullOrEmpty(Code))
            {
                // Every digit run in the highest existing code is increased by one, so "E41"
                // becomes "E42". An empty result is kept as it is.
                Code = System.Text.RegularExpressions.Regex.Replace(Code, @"\d+", m => (decimal.Parse(m.Value) + decimal.One).ToString("F0"));
            }


            Pub_CustomerBranchRel CustomerBranch = new Pub_CustomerBranchRel();
            CustomerBranch.CustomerBranchRel_CustomerGroup_Ref = CustomerGroup_ID;
            CustomerBranch.CustomerBranchRel_Customer_Ref = Customer_ID;
            CustomerBranch.CustomerBranchRel_Branch_Ref = Branch_ID;
            CustomerBranch.CustomerBranchRel_Kind = 3; // 3 یعنی متقاضی آزمون
            CustomerBranch.CustomerBranchRel_Code = Code;
            CustomerBranch.CustomerBranchRel_AccCode = 0;

            // The optional references use 0 to mean none and store null. The caller passes the
            // parsed form values, so "0" in the form ends up as null here.
            if (CustomerBranchRel_MarketingType_Ref == 0)
                CustomerBranch.CustomerBranchRel_MarketingType_Ref = null;
            else
                CustomerBranch.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            if (CustomerBranchRel_Reagent_Ref == 0)
                CustomerBranch.CustomerBranchRel_Reagent_Ref = null;
            else
                CustomerBranch.CustomerBranchRel_Reagent_Ref = CustomerBranchRel_Reagent_Ref;
            if (CustomerBranchRel_Visitor_Ref == 0)
                CustomerBranch.CustomerBranchRel_Visitor_Ref = null;
            else
                CustomerBranch.CustomerBranchRel_Visitor_Ref = CustomerBranchRel_Visitor_Ref;

            // The relation is created approved and marked as not coming from the web.
            CustomerBranch.CustomerBranchRel_Ok = true;
            CustomerBranch.CustomerBranchRel_FromWeb = false;
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref CustomerBranch);
        }

        /// <summary>
        /// Sends the general exam SMS to every registrant's selected, SMS-enabled phones. It fills
        /// field set 16 and has no extra placeholder.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string FreeExamID = "0", string Sms_Text = "", string PhoneTypeList = "[]" )
        {
            try
            {
                string[] SelectedPhoneTypeList = new string[0];

                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                Sms Sms = new Sms(BranchID);
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {

                    SelectedPhoneTypeList = PhoneTypeList.Split(',');
                }

                List<FreeExamDetails> FreeExamDetailsList = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", true, long.Parse(FreeExamID));
                foreach (FreeExamDetails Item in FreeExamDetailsList)
                {
                    string Text = Sms_Field.ReplaceFields(16, Sms_Text, Item);
                    List<CustomerPhone> CustomerPhoneRel = CustomerPhone.SelectAllCustomerPhone(Item.FreeExamDtl_Customer_Ref);
                    foreach (CustomerPhone Phone in CustomerPhoneRel)
                    {
                        if (SelectedPhoneTypeList.Contains(Phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && Phone.CustomerPhoneRel_Sms)
                            Sms.SendSMS(Phone.CustomerPhoneRel_Phone, Text);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends the general exam message to registrants with a user account, with one shared set
        /// of attachments and the cookie user as sender.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string FreeExamID = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt((System.Web.HttpCookie)Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }
                Guid SenderUserID = Pub_User.SelectPub_User(UserID, null).User_UserID;

                string err = "";
                long[] Files = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref err);
                if (!string.IsNullOrEmpty(err))
                    TempData["Error"] = err;

                List<FreeExamDetails> FreeExamDetailsList = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", true, long.Parse(FreeExamID));
                foreach (FreeExamDetails Item in FreeExamDetailsList)
                {
                    if (Item.Customer_UserID != Guid.Empty)
                    {
                        string Text = Sms_Field.ReplaceFields(16, Message_Body, Item);
                        Messages.SendMessage(Text, CompanyID, BranchID, Message_Subject, SenderUserID, Item.Customer_UserID, Files);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }
    }
}
