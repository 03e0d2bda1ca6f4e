/*
 * Serves a company user's score report, both as a paged partial view and as a full Excel download.
 * Both actions take the company ID from the decrypted "Solmedex" cookie and turn each string
 * filter into a nullable long, where "0" means the filter is unset. They pass the company ID and
 * filters to the Scores query methods. Data counts the matching rows first, derives a page count
 * from pageSize, clamps the requested page and then fetches that page. Excel fetches every
 * matching row as a DataTable, gives each column a display title and returns the converted stream.
 * Errors are caught and stored in TempData["Error"].
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyReportScoreController : Controller
    {
        /// <summary>
        /// Fixed number of rows per page; Data uses it for both the page count and the page query,
        /// so the two stay consistent.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Returns one page of the filtered report. Every filter value goes into ViewBag before the
        /// try block so the view can rebuild its filter controls even if parsing or the query
        /// fails. In that case PageCount and PageIndex stay 0 and the model is an empty list.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Score_Exam_Ref = "0", string Score_ExamScore_Ref = "0")
        {
            var data = new List<Scores>();
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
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
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the cookie is missing or has no CompanyID; the queries still run
                // with 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                // Each filter follows the same rule: "0" becomes null, and any other value must
                // parse as a long. An empty or non-numeric value throws inside the try block, so
                // the partial view renders empty and the message goes to TempData.
                long? Class_Branch_Ref_Int = null;
                if (Class_Branch_Ref != "0")
                    Class_Branch_Ref_Int = long.Parse(Class_Branch_Ref);
                long? Class_Department_Ref_Int = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_Int = long.Parse(Class_Department_Ref);
                long? Class_Term_Ref_Int = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_Int = long.Parse(Class_Term_Ref);
                long? Course_CourseGroup_Ref_Int = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_Int = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course_Ref_Int = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_Int = long.Parse(Class_Course_Ref);
                long? Registration_Class_Ref_Int = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_Ref_Int = long.Parse(Registration_Class_Ref);
                long? Class_ClassType_Ref_Int = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_Int = long.Parse(Class_ClassType_Ref);
                long? Registration_Student_Ref_Int = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_Ref_Int = long.Parse(Registration_Student_Ref);
                long? Class_Teacher_Ref_Int = null;
                if (Class_Teacher_Ref != "0")
                    Class_Teacher_Ref_Int = long.Parse(Class_Teacher_Ref);
                long? Score_Exam_Ref_Int = null;
                if (Score_Exam_Ref != "0")
                    Score_Exam_Ref_Int = long.Parse(Score_Exam_Ref);
                long? Score_ExamScore_Ref_Int = null;
                if (Score_ExamScore_Ref != "0")
                    Score_ExamScore_Ref_Int = long.Parse(Score_ExamScore_Ref);

                var pageIndex = PageIndex;
                // The count query takes exactly the same filters as the page query below, so the
                // page count describes the rows that can actually be paged.
                var pageCount = GlobalFunctions.GetPageCount(Scores.SelectAllScoresReportCount(CompanyID, Class_Branch_Ref_Int, Class_Department_Ref_Int, Class_Term_Ref_Int, Course_CourseGroup_Ref_Int, Class_Course_Ref_Int, Registration_Class_Ref_Int, Class_ClassType_Ref_Int, Registration_Student_Ref_Int, Class_Teacher_Ref_Int, Score_Exam_Ref_Int, Score_ExamScore_Ref_Int), pageSize);
                // The order of these two clamps matters. With no matching rows the page count is
                // 0, so a request for page 5 first drops to 0 and then rises to 1. Swapping the
                // two lines would leave pageIndex at 0.
                if (pageIndex > pageCount) pageIndex = pageCount;
                if (pageIndex <= 0) pageIndex = 1;
                // Runs with the clamped pageIndex, so a page number past the end shows the last
                // page instead of an empty one.
                data = Scores.SelectAllScoresReport(pageIndex, pageSize, CompanyID, Class_Branch_Ref_Int, Class_Department_Ref_Int, Class_Term_Ref_Int, Course_CourseGroup_Ref_Int, Class_Course_Ref_Int, Registration_Class_Ref_Int, Class_ClassType_Ref_Int, Registration_Student_Ref_Int, Class_Teacher_Ref_Int, Score_Exam_Ref_Int, Score_ExamScore_Ref_Int);
                // The clamped values are written only after both queries succeed, so the view's
                // paging reflects the page that was actually returned.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            // Reached both on success and after a caught error, so the caller always receives this
            // partial view.
            return PartialView("~/Views/CompanyReport/Score/Data.cshtml", data);
        }

        /// <summary>
        /// Renders the report page without querying any data; the rows come from the Data and Excel
        /// actions.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyReport/Score/Index.cshtml");
        }
        /// <summary>
        /// Takes the same filters as Data but exports every matching row rather than one page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Score_Exam_Ref = "0", string Score_ExamScore_Ref = "0")
        {
            // The stream starts empty; a failure in the try block shows its error on the report page
            // instead of Score.xlsx.
            MemoryStream stream = new MemoryStream();
            try
            {
                // The same cookie rule as in Data: CompanyID stays 0 unless the cookie carries a
                // non-empty CompanyID.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                // Same conversion as in Data: "0" becomes null, and any other value is parsed as a
                // long. A parse failure goes to the catch below.
                long? Class_Branch_Ref_Int = null;
                if (Class_Branch_Ref != "0")
                    Class_Branch_Ref_Int = long.Parse(Class_Branch_Ref);
                long? Class_Department_Ref_Int = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_Int = long.Parse(Class_Department_Ref);
                long? Class_Term_Ref_Int = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_Int = long.Parse(Class_Term_Ref);
                long? Course_CourseGroup_Ref_Int = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_Int = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course_Ref_Int = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_Int = long.Parse(Class_Course_Ref);
                long? Registration_Class_Ref_Int = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_Ref_Int = long.Parse(Registration_Class_Ref);
                long? Class_ClassType_Ref_Int = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_Int = long.Parse(Class_ClassType_Ref);
                long? Registration_Student_Ref_Int = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_Ref_Int = long.Parse(Registration_Student_Ref);
                long? Class_Teacher_Ref_Int = null;
                if (Class_Teacher_Ref != "0")
                    Class_Teacher_Ref_Int = long.Parse(Class_Teacher_Ref);
                long? Score_Exam_Ref_Int = null;
                if (Score_Exam_Ref != "0")
                    Score_Exam_Ref_Int = long.Parse(Score_Exam_Ref);
                long? Score_ExamScore_Ref_Int = null;
                if (Score_ExamScore_Ref != "0")
                    Score_ExamScore_Ref_Int = long.Parse(Score_ExamScore_Ref);

                // Page 1 with a page size of Int32.MaxValue asks for all matching rows at once,
                // returned as a DataTable for the converter instead of a list.
                DataTable dt = Scores.SelectAllScoresReportDT(1, Int32.MaxValue, CompanyID, Class_Branch_Ref_Int, Class_Department_Ref_Int, Class_Term_Ref_Int, Course_CourseGroup_Ref_Int, Class_Course_Ref_Int, Registration_Class_Ref_Int, Class_ClassType_Ref_Int, Registration_Student_Ref_Int, Class_Teacher_Ref_Int, Score_Exam_Ref_Int, Score_ExamScore_Ref_Int);
                dt.TableName = "Score";

                // The keys must match the DataTable's column names. The converter receives this
                // collection together with the table to title the exported columns.
                var ColumnTitles = new NameValueCollection();
                ColumnTitles.Add("Branch_Name", "شعبه");
                ColumnTitles.Add("Student_Code", "کد پرونده");
                ColumnTitles.Add("Student_FName", "نام");
                ColumnTitles.Add("Student_LName", "نام خانوادگی");
                ColumnTitles.Add("Course_Name", "دوره");
                ColumnTitles.Add("Registration_Class_Ref", "کد کلاس");
                ColumnTitles.Add("ExamScore_Name", "عنوان");
                ColumnTitles.Add("Score_Score", "نمره");
                ColumnTitles.Add("ExamScore_TopOfScore", "سقف");
                stream = DataTableToExcel.Convert(dt, ColumnTitles);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Goes back to Index with the original query string, so the filters stay in the
                // URL. TempData carries the error message across this redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Reached only when the conversion succeeded; the stream returned by the converter
            // becomes the body of the Score.xlsx download.
            return File(stream, "application/ms-excel", "Score.xlsx");
        }
    }
}
