/*
 * Serves a branch score report in three forms: a shell page, a paged partial table and a full
 * Excel download. Data and Excel run the same steps. They read the company and branch ids from the
 * encrypted "Solmedex" cookie, turn each filter string into a nullable id, and then query Scores
 * with those values. Data asks first for a row count so it can bound the page index, and only then
 * fetches one page. Excel fetches every row as a DataTable and hands it to DataTableToExcel
 * together with column captions.
 */
using QuameTia;
using RaltaNia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using BotDetect.Web.Mvc;
using System.Collections.Specialized;
using System.Data;
using ClosedXML.Excel;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Branch role, and each request rebuilds its filters from scratch,
    /// so the controller keeps no state between requests.
    /// </summary>
    public class BranchReportScoreController : Controller
    {
        /// <summary>
        /// Rows per page. The count call and the page fetch in Data both use it, so the page count
        /// and the slice always agree.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Returns the paged table partial. A filter value of "0" means no filter. Any other value
        /// must parse as a long, or the whole query is skipped.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Score_Exam_Ref = "0", string Score_ExamScore_Ref = "0")
        {
            // Starts empty so that a failure inside the try still renders the partial, with no
            // rows.
            List<Scores> ScoresList = new List<Scores>();
            // The raw filter strings are echoed back so the partial can build paging links that
            // keep the current filters.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.Score_Exam_Ref = Score_Exam_Ref;
            ViewBag.Score_ExamScore_Ref = Score_ExamScore_Ref;
            // Zero defaults are what the view sees if the try throws before the real values are
            // set.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // Both ids stay 0 when the cookie is absent or lacks the key. The query then runs
                // with 0 for that id.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieReq = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // A value that is present but not numeric makes long.Parse throw. The catch
                    // block then reports it as an error.
                    if (!String.IsNullOrEmpty(cookieReq["BranchID"]))
                    {
                        BranchID = long.Parse(cookieReq["BranchID"]);
                    }
                    if (!String.IsNullOrEmpty(cookieReq["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookieReq["CompanyID"]);
                    }
                }

                // Each filter follows the same pattern: "0" becomes null so the query ignores that
                // filter. For example, "15" becomes 15, while "abc" throws a FormatException and
                // ends the request in the catch.
                long? Class_Department_Ref_Value = null;
                if (Class_Department_Ref != "0")
                {
                    Class_Department_Ref_Value = long.Parse(Class_Department_Ref);
                }

                long? Class_Term_Ref_Value = null;
                if (Class_Term_Ref != "0")
                {
                    Class_Term_Ref_Value = long.Parse(Class_Term_Ref);
                }

                long? Course_CourseGroup_Ref_Value = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_Ref_Value = long.Parse(Course_CourseGroup_Ref);
                }

                long? Class_Course_Ref_Value = null;
                if (Class_Course_Ref != "0")
                {
                    Class_Course_Ref_Value = long.Parse(Class_Course_Ref);
                }

                long? Registration_Class_Ref_Value = null;
                if (Registration_Class_Ref != "0")
                {
                    Registration_Class_Ref_Value = long.Parse(Registration_Class_Ref);
                }

                long? Class_ClassType_Ref_Value = null;
                if (Class_ClassType_Ref != "0")
                {
                    Class_ClassType_Ref_Value = long.Parse(Class_ClassType_Ref);
                }

                long? Registration_Student_Ref_Value = null;
                if (Registration_Student_Ref != "0")
                {
                    Registration_Student_Ref_Value = long.Parse(Registration_Student_Ref);
                }

                long? Class_Teacher_Ref_Value = null;
                if (Class_Teacher_Ref != "0")
                {
                    Class_Teacher_Ref_Value = long.Parse(Class_Teacher_Ref);
                }

                long? Score_Exam_Ref_Value = null;
                if (Score_Exam_Ref != "0")
                {
                    Score_Exam_Ref_Value = long.Parse(Score_Exam_Ref);
                }

                long? Score_ExamScore_Ref_Value = null;
                if (Score_ExamScore_Ref != "0")
                {
                    Score_ExamScore_Ref_Value = long.Parse(Score_ExamScore_Ref);
                }

                var PageIndex_Value = PageIndex;
                // The count query takes exactly the same filters as the fetch below, so the page
                // count matches the rows that can actually be fetched.
                var PageCount_Value = GlobalFunctions.GetPageCount(Scores.SelectAllScoresReportCount(CompanyID, BranchID, Class_Department_Ref_Value, Class_Term_Ref_Value, Course_CourseGroup_Ref_Value, Class_Course_Ref_Value, Registration_Class_Ref_Value, Class_ClassType_Ref_Value, Registration_Student_Ref_Value, Class_Teacher_Ref_Value, Score_Exam_Ref_Value, Score_ExamScore_Ref_Value), pageSize);

                // Bounds the requested page. The upper bound is applied before the lower one, so a
                // count of 0 pages gives index 1 instead of 0. For example, PageIndex 7 with 3
                // pages gives 3, and PageIndex -2 gives 1.
                if (PageIndex_Value > PageCount_Value)
                {
                    PageIndex_Value = PageCount_Value;
                }
                if (PageIndex_Value <= 0)
                {
                    PageIndex_Value = 1;
                }

                // Fetches only the bounded page, using the same filters as the count.
                ScoresList = Scores.SelectAllScoresReport(PageIndex_Value, pageSize, CompanyID, BranchID, Class_Department_Ref_Value, Class_Term_Ref_Value, Course_CourseGroup_Ref_Value, Class_Course_Ref_Value, Registration_Class_Ref_Value, Class_ClassType_Ref_Value, Registration_Student_Ref_Value, Class_Teacher_Ref_Value, Score_Exam_Ref_Value, Score_ExamScore_Ref_Value);

                ViewBag.PageCount = PageCount_Value;
                ViewBag.PageIndex = PageIndex_Value;
            }
            catch (Exception ex)
            {
                // The message goes to TempData, and the partial still renders with the empty list
                // and zeroed paging.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchReport/Score/Data.cshtml", ScoresList);
        }

        /// <summary>
        /// Renders only the shell view. PageIndex is accepted but not used here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchReport/Score/Index.cshtml");
        }

        /// <summary>
        /// Builds an .xlsx file of every matching score. It takes the same filter parameters as
        /// Data, but has no paging.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Score_Exam_Ref = "0", string Score_ExamScore_Ref = "0")
        {
            // If anything in the try fails, the report page shows the error and no Score.xlsx is sent.
            MemoryStream buff = new MemoryStream();
            try
            {
                // Reads CompanyID before BranchID. The order makes no difference, and the defaults
                // match Data.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieReq = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieReq["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookieReq["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookieReq["BranchID"]))
                    {
                        BranchID = long.Parse(cookieReq["BranchID"]);
                    }
                }

                // These filter conversions repeat the rules used in Data, so the export matches
                // the on-screen filters.
                long? Class_Department_Ref_Value = null;
                if (Class_Department_Ref != "0")
                {
                    Class_Department_Ref_Value = long.Parse(Class_Department_Ref);
                }

                long? Class_Term_Ref_Value = null;
                if (Class_Term_Ref != "0")
                {
                    Class_Term_Ref_Value = long.Parse(Class_Term_Ref);
                }

                long? Course_CourseGroup_Ref_Value = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_Ref_Value = long.Parse(Course_CourseGroup_Ref);
                }

                long? Class_Course_Ref_Value = null;
                if (Class_Course_Ref != "0")
                {
                    Class_Course_Ref_Value = long.Parse(Class_Course_Ref);
                }

                long? Registration_Class_Ref_Value = null;
                if (Registration_Class_Ref != "0")
                {
                    Registration_Class_Ref_Value = long.Parse(Registration_Class_Ref);
                }

                long? Class_ClassType_Ref_Value = null;
                if (Class_ClassType_Ref != "0")
                {
                    Class_ClassType_Ref_Value = long.Parse(Class_ClassType_Ref);
                }

                long? Registration_Student_Ref_Value = null;
                if (Registration_Student_Ref != "0")
                {
                    Registration_Student_Ref_Value = long.Parse(Registration_Student_Ref);
                }

                long? Class_Teacher_Ref_Value = null;
                if (Class_Teacher_Ref != "0")
                {
                    Class_Teacher_Ref_Value = long.Parse(Class_Teacher_Ref);
                }

                long? Score_Exam_Ref_Value = null;
                if (Score_Exam_Ref != "0")
                {
                    Score_Exam_Ref_Value = long.Parse(Score_Exam_Ref);
                }

                long? Score_ExamScore_Ref_Value = null;
                if (Score_ExamScore_Ref != "0")
                {
                    Score_ExamScore_Ref_Value = long.Parse(Score_ExamScore_Ref);
                }

                // Asking for page 1 with int.MaxValue as the page size returns all matching rows
                // in one table.
                DataTable ScoresTable = Scores.SelectAllScoresReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_Ref_Value, Class_Term_Ref_Value, Course_CourseGroup_Ref_Value, Class_Course_Ref_Value, Registration_Class_Ref_Value, Class_ClassType_Ref_Value, Registration_Student_Ref_Value, Class_Teacher_Ref_Value, Score_Exam_Ref_Value, Score_ExamScore_Ref_Value);
                // Sets the table name before the table is passed to the converter.
                ScoresTable.TableName = "Score";

                // Maps result column names to the Persian header captions given to the converter.
                // Adding a column to the export needs a matching entry here.
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("Student_Code", "کد پرونده");
                nvc.Add("Student_FName", "نام");
                nvc.Add("Student_LName", "نام خانوادگی");
                nvc.Add("Course_Name", "دوره");
                nvc.Add("Registration_Class_Ref", "کد کلاس");
                nvc.Add("ExamScore_Name", "عنوان");
                nvc.Add("Score_Score", "نمره");
                nvc.Add("ExamScore_TopOfScore", "سقف");

                // Replaces the empty stream created before the try with the converted workbook.
                buff = DataTableToExcel.Convert(ScoresTable, nvc);
            }
            catch (Exception ex)
            {
                // TempData survives one redirect, so the message reaches the page the user is sent
                // back to.
                TempData["Error"] = ex.Message;
                // Appending the original query string returns the user to Index with the same
                // filter values they exported with.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream is returned as a download named Score.xlsx.
            return File(buff, "application/ms-excel", "Score.xlsx");
        }
    }
}
