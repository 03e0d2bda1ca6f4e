/*
 * Serves the branch-role transcript screens: a shell view, a paged and filtered list of
 * registrations, and the scores of one registration for one exam. Both partial actions read the
 * company, branch and user IDs from the decrypted "Solmedex" cookie, each staying 0 when absent,
 * and pass them to the QuameTia queries with the other filters. Registration counts the matches,
 * clamps the requested page, then fetches that page. Data returns scores only after finding the
 * requested registration among those the same user and branch can list for that exam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchTranscriptController : Controller
    {
        /// <summary>
        /// Used both to compute the page count and to fetch a page, so the two queries always agree
        /// on rows per page.
        /// </summary>
        int pageSize = 10;
        // GET: /BranchTranscript/
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/Branch/Transcript/Index.cshtml");
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult Registration(string PageIndex = "1", string DepartmentID = "0", string TermID = "0", string ClassTypeID = "0"
            , string CourseGroupID = "0", string CourseID = "0", string ClassID = "0", string TeacherID = "0", string StudentID = "0", string ExamID = "0")
        {
            BranchTranscriptDataModel mod = new BranchTranscriptDataModel();
            // The filter values and zeroed page fields are set before the try block, so the view
            // still gets them if a later step throws.
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.ClassTypeID = ClassTypeID;
            ViewBag.CourseGroupID = CourseGroupID;
            ViewBag.CourseID = CourseID;
            ViewBag.ClassID = ClassID;
            ViewBag.TeacherID = TeacherID;
            ViewBag.StudentID = StudentID;
            ViewBag.ExamID = ExamID;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(decryptedCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(decryptedCookie["BranchID"]))
                    {
                        BranchID = long.Parse(decryptedCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(decryptedCookie["UserID"]))
                    {
                        UserID = long.Parse(decryptedCookie["UserID"]);
                    }
                }
                long? cID = null;
                long? YearID = null;
                long? CourseID_p = null;
                long? ClassTypeID_p = null;
                long? ClassID_p = null;
                long? CourseGroupID_p = null;
                long? TeacherID_p = null;
                long? StudentID_p = null;
                long? ExamID_p = null;
                // "0" means no filter and becomes null; any other value must parse as a long, or
                // long.Parse throws and the catch reports it.
                if (DepartmentID != "0")
                    cID = long.Parse(DepartmentID);
                if (TermID != "0")
                    YearID = long.Parse(TermID);
                if (CourseID != "0")
                    CourseID_p = long.Parse(CourseID);
                if (ClassTypeID != "0")
                    ClassTypeID_p = long.Parse(ClassTypeID);
                if (ClassID != "0")
                    ClassID_p = long.Parse(ClassID);
                if (CourseGroupID != "0")
                    CourseGroupID_p = long.Parse(CourseGroupID);
                if (TeacherID != "0")
                    TeacherID_p = long.Parse(TeacherID);
                if (StudentID != "0")
                    StudentID_p = long.Parse(StudentID);
                if (ExamID != "0")
                    ExamID_p = long.Parse(ExamID);
                // The count query takes the same filters in the same order as the page query
                // below, so the page count matches the rows that can be fetched.
                int PageCount = GlobalFunctions.GetPageCount(QuameTia.Registration.SelectAllRegistrationCount(UserID, ClassID_p, true, false, false
                    , StudentID_p, YearID, TeacherID_p, cID, ClassTypeID_p, CourseID_p, CourseGroupID_p, BranchID, ExamID_p), pageSize);
                // A non-numeric PageIndex throws a FormatException here, which ends up in
                // TempData["Error"].
                int CurrentPageIndex = int.Parse(PageIndex);
                // The cap to PageCount runs before the floor of 1, so an empty result (PageCount
                // 0) with PageIndex "3" becomes 0 and then 1. With 5 pages, "-2" becomes 1 and "9"
                // becomes 5.
                if (CurrentPageIndex > PageCount)
                {
                    CurrentPageIndex = PageCount;
                }
                if (CurrentPageIndex <= 0)
                {
                    CurrentPageIndex = 1;
                }
                mod.RegistrationList = QuameTia.Registration.SelectAllRegistration(CurrentPageIndex, pageSize, UserID, ClassID_p, true, false, false
                    , StudentID_p, YearID, TeacherID_p, cID, ClassTypeID_p, CourseID_p, CourseGroupID_p, BranchID, ExamID_p);
                ViewBag.PageCount = PageCount;
                // Gives the view the first row's registration ID, or 0 when the page is empty.
                ViewBag.RegistrationID = (mod.RegistrationList.Count > 0) ? mod.RegistrationList.First().Registration_ID : 0;
                ViewBag.PageIndex = CurrentPageIndex;
                mod.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the partial view is still rendered with whatever
                // the model holds by then, such as an unset RegistrationList.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Transcript/Registrations.cshtml", mod);
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string ExamID="0",string RegistrationID="0")
        {
            // Stays empty, so the view renders no scores when the registration check fails or an
            // exception occurs.
            List<Scores> mod = new List<Scores>();
            ViewBag.ExamID = ExamID;
            ViewBag.RegistrationID = RegistrationID;
            try
            {
                long BranchID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["BranchID"]))
                    {
                        BranchID = long.Parse(decryptedCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(decryptedCookie["UserID"]))
                    {
                        UserID = long.Parse(decryptedCookie["UserID"]);
                    }
                }
                long? ExamID_p = null;
                if (ExamID != "0")
                    ExamID_p = long.Parse(ExamID);
                // The default "0" parses to 0 and is then looked for among the listed
                // registrations.
                long RegID = long.Parse(RegistrationID);
                // Only user, branch and exam filter this count; the other filters are null, so it
                // covers every registration this branch user can see for the exam.
                var RegCount = QuameTia.Registration.SelectAllRegistrationCount(UserID, null, true, false, false
                    , null, null, null, null, null, null, null, BranchID, ExamID_p);
                // Fetches all matches as one page of size RegCount to test whether RegID is among
                // them. The RegCount > 0 check skips a query with a page size of zero.
                if (RegCount > 0 && QuameTia.Registration.SelectAllRegistration(1, RegCount, UserID, null, true, false, false
                    , null, null, null, null, null, null, null, BranchID, ExamID_p).Any(r => r.Registration_ID == RegID))
                {
                    // The exam ID is parsed again from the raw string rather than taken from
                    // ExamID_p, and the final true is passed as in the registration queries.
                    mod = Scores.SelectAllScores(long.Parse(ExamID), null, RegID, null, null, null, null, null, null, null, null, null, null
                        , null, null, true);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Transcript/Data.cshtml", mod);
        }
    }
}
