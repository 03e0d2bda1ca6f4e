/*
 * Serves a company's final-score report as a paged HTML grid (Data) and as an Excel download
 * (Excel), with Index rendering the page that hosts them. Both actions read the company ID from
 * the decrypted "Solmedex" cookie and turn each filter string into a nullable value, with "0"
 * meaning no filter. Data pages through Registration.SelectAllFinalScoreReport and clamps the page
 * number. Excel fetches every matching row as a DataTable, adds a readable Condition column and
 * hands it to DataTableToExcel.Convert with a map of header texts.
 */
using ClosedXML.Excel;
using Newtonsoft.Json;
using ClosedXML.Excel;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyReportFinalScoreController : Controller
    {
        /// <summary>
        /// Rows per page for Data; Excel ignores it and asks for all rows at once.
        /// </summary>
        private int pageSize = 10;
        /// <summary>
        /// Returns one page of matching registrations plus the filters and paging state in ViewBag.
        /// Any parse or query failure is caught, so the partial view is always returned, with the
        /// message in TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, String Class_Branch_Ref = "0", String Class_Department_Ref = "0",
            String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0", String Class_Course_Ref = "0", String Registration_Class_Ref = "0",
            String Class_ClassType_Ref = "0", String Registration_Student_Ref = "0", String Class_Teacher_Ref = "0", String Registration_Exam_Ref = "0", String Registration_Condition = "0")
        {
            // Starts as an empty list, so the view gets a non-null model even if the first query
            // throws.
            List<Registration> Selection = new List<Registration>();

            // The raw filter strings go back to the view unchanged, including "0", so it can
            // restore the selected filters for the next request.
            ViewBag.Class_Branch_Ref = (Class_Branch_Ref);
            ViewBag.Class_Department_Ref = (Class_Department_Ref);
            ViewBag.Class_Term_Ref = (Class_Term_Ref);
            ViewBag.Course_CourseGroup_Ref = (Course_CourseGroup_Ref);
            ViewBag.Class_Course_Ref = (Class_Course_Ref);
            ViewBag.Registration_Class_Ref = (Registration_Class_Ref);
            ViewBag.Class_ClassType_Ref = (Class_ClassType_Ref);
            ViewBag.Registration_Student_Ref = (Registration_Student_Ref);
            ViewBag.Class_Teacher_Ref = (Class_Teacher_Ref);
            ViewBag.Registration_Exam_Ref = (Registration_Exam_Ref);
            ViewBag.Registration_Condition = (Registration_Condition);
            // These zero defaults are what the view sees if anything below throws; on success they
            // are overwritten after the query.
            ViewBag.PageCount = (0);
            ViewBag.PageIndex = (0);
            try
            {
                // Stays 0 when the cookie is absent or has no CompanyID entry, and that 0 is
                // passed to the query as is.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before its CompanyID value is read; a non-numeric
                    // value makes long.Parse throw, which lands in the catch below.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }
                // Each filter follows the same rule: "0" becomes null (no filter), and any other
                // text must parse as a long or the whole request falls into the catch.
                long? Class_Branch_RefInt = null;
                if (Class_Branch_Ref != "0")
                {
                    Class_Branch_RefInt = long.Parse(Class_Branch_Ref);
                }
                long? Class_Department_RefInt = null;
                if (Class_Department_Ref != "0")
                {
                    Class_Department_RefInt = long.Parse(Class_Department_Ref);
                }
                long? Class_Term_RefInt = null;
                if (Class_Term_Ref != "0")
                {
                    Class_Term_RefInt = long.Parse(Class_Term_Ref);
                }
                long? Course_CourseGroup_RefInt = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_RefInt = long.Parse(Course_CourseGroup_Ref);
                }
                long? Class_Course_RefInt = null;
                if (Class_Course_Ref != "0")
                {
                    Class_Course_RefInt = long.Parse(Class_Course_Ref);
                }
                long? Registration_Class_RefInt = null;
                if (Registration_Class_Ref != "0")
                {
                    Registration_Class_RefInt = long.Parse(Registration_Class_Ref);
                }
                long? Class_ClassType_RefInt = null;
                if (Class_ClassType_Ref != "0")
                {
                    Class_ClassType_RefInt = long.Parse(Class_ClassType_Ref);
                }
                long? Registration_Student_RefInt = null;
                if (Registration_Student_Ref != "0")
                {
                    Registration_Student_RefInt = long.Parse(Registration_Student_Ref);
                }
                long? Class_Teacher_RefInt = null;
                if (Class_Teacher_Ref != "0")
                {
                    Class_Teacher_RefInt = long.Parse(Class_Teacher_Ref);
                }
                long? Registration_Exam_RefInt = null;
                if (Registration_Exam_Ref != "0")
                {
                    Registration_Exam_RefInt = long.Parse(Registration_Exam_Ref);
                }
                // char.Parse accepts exactly one character, so a condition like "AB" or "" throws
                // instead of filtering.
                char? Registration_ConditionChar = null;
                if (Registration_Condition != "0")
                {
                    Registration_ConditionChar = char.Parse(Registration_Condition);
                }
                // A zero or negative page number is treated as page 1.
                int PageIND = PageIndex;
                if (PageIND <= 0)
                {
                    PageIND = 1;
                }
                int Count = 0;
                // The query fills Count by ref; that total is needed to work out the page count.
                Selection = Registration.SelectAllFinalScoreReport(PageIND, pageSize, ref Count, CompanyID, Class_Branch_RefInt, Class_Department_RefInt, Class_Term_RefInt,
                Course_CourseGroup_RefInt, Class_Course_RefInt,
                Registration_Class_RefInt, Class_ClassType_RefInt, Registration_Student_RefInt, Class_Teacher_RefInt, Registration_Exam_RefInt, Registration_ConditionChar);
                // Count is the total number of matching rows across all pages, returned through
                // the ref parameter.
                int PageCount = GlobalFunctions.GetPageCount(Count, pageSize);
                // If the requested page is past the end, the query runs again for the last page,
                // e.g. PageIndex 5 with PageCount 3 loads page 3. When PageCount is 0 there are no
                // rows and no second query runs.
                if (PageIND > PageCount && PageCount > 0)
                {
                    PageIND = PageCount;
                    Selection = Registration.SelectAllFinalScoreReport(PageIND, pageSize, ref Count, CompanyID, Class_Branch_RefInt, Class_Department_RefInt, Class_Term_RefInt,
                Course_CourseGroup_RefInt, Class_Course_RefInt,
                Registration_Class_RefInt, Class_ClassType_RefInt, Registration_Student_RefInt, Class_Teacher_RefInt, Registration_Exam_RefInt, Registration_ConditionChar);

                }
                // Set only after both queries succeed, so the view never shows a page index larger
                // than PageCount.
                ViewBag.PageCount = (PageCount);
                ViewBag.PageIndex = (PageIND);
            }
            catch (Exception ex)
            {
                // The error is shown through TempData rather than thrown, so the partial view
                // still renders with whatever Selection holds at that point.
                TempData["Error"] = ex.Message;
            }
            // An absolute view path is used because the views live under CompanyReport/FinalScore,
            // not under a folder named after this controller.
            return PartialView("~/Views/CompanyReport/FinalScore/Data.cshtml", Selection);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Renders only the page itself; the rows come from Data as a partial view.
            return View("~/Views/CompanyReport/FinalScore/Index.cshtml");
        }

        /// <summary>
        /// Builds an .xlsx of every row matching the same filters as Data, without paging. It
        /// returns a file on success, and on failure it redirects back to the report page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(String Class_Branch_Ref = "0", String Class_Department_Ref = "0",
            String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0", String Class_Course_Ref = "0", String Registration_Class_Ref = "0",
            String Class_ClassType_Ref = "0", String Registration_Student_Ref = "0", String Class_Teacher_Ref = "0", String Registration_Exam_Ref = "0", String Registration_Condition = "0")
        {
            // Created up front so File always gets a stream.
            MemoryStream ms = new MemoryStream();
            try
            {
                // Company ID and filters are derived exactly as in Data, so the export matches
                // what the grid shows for the same query string.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }
                long? Class_Branch_RefInt = null;
                if (Class_Branch_Ref != "0")
                {
                    Class_Branch_RefInt = long.Parse(Class_Branch_Ref);
                }
                long? Class_Department_RefInt = null;
                if (Class_Department_Ref != "0")
                {
                    Class_Department_RefInt = long.Parse(Class_Department_Ref);
                }
                long? Class_Term_RefInt = null;
                if (Class_Term_Ref != "0")
                {
                    Class_Term_RefInt = long.Parse(Class_Term_Ref);
                }
                long? Course_CourseGroup_RefInt = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_RefInt = long.Parse(Course_CourseGroup_Ref);
                }
                long? Class_Course_RefInt = null;
                if (Class_Course_Ref != "0")
                {
                    Class_Course_RefInt = long.Parse(Class_Course_Ref);
                }
                long? Registration_Class_RefInt = null;
                if (Registration_Class_Ref != "0")
                {
                    Registration_Class_RefInt = long.Parse(Registration_Class_Ref);
                }
                long? Class_ClassType_RefInt = null;
                if (Class_ClassType_Ref != "0")
                {
                    Class_ClassType_RefInt = long.Parse(Class_ClassType_Ref);
                }
                long? Registration_Student_RefInt = null;
                if (Registration_Student_Ref != "0")
                {
                    Registration_Student_RefInt = long.Parse(Registration_Student_Ref);
                }
                long? Class_Teacher_RefInt = null;
                if (Class_Teacher_Ref != "0")
                {
                    Class_Teacher_RefInt = long.Parse(Class_Teacher_Ref);
                }
                long? Registration_Exam_RefInt = null;
                if (Registration_Exam_Ref != "0")
                {
                    Registration_Exam_RefInt = long.Parse(Registration_Exam_Ref);
                }
                char? Registration_ConditionChar = null;
                if (Registration_Condition != "0")
                {
                    Registration_ConditionChar = char.Parse(Registration_Condition);
                }

                // Page 1 with a page size of Int32.MaxValue puts every matching row on one page.
                System.Data.DataTable dt = Registration.SelectAllFinalScoreReportDT(1, Int32.MaxValue, CompanyID,
                Class_Branch_RefInt, Class_Department_RefInt, Class_Term_RefInt,
                Course_CourseGroup_RefInt, Class_Course_RefInt,
                Registration_Class_RefInt, Class_ClassType_RefInt, Registration_Student_RefInt, Class_Teacher_RefInt, Registration_Exam_RefInt, Registration_ConditionChar);

                // The table name is set before conversion.
                dt.TableName = "Score";
                // A string column is added next to the raw Registration_Condition, which stays in
                // the table.
                dt.Columns.Add("Condition", System.Type.GetType("System.String"));
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    // Rows with a null condition keep Condition as DBNull, so those cells stay
                    // empty instead of being passed to GetRegistrationCondition.
                    if (row["Registration_Condition"] != DBNull.Value)
                    {
                        row["Condition"] = GlobalFunctions.GetRegistrationCondition(row["Registration_Condition"]);
                    }
                }
                // Maps DataTable column names to the header texts used in the sheet; the keys must
                // match the column names returned by SelectAllFinalScoreReportDT.
                NameValueCollection HeaderConvention = new NameValueCollection();
                HeaderConvention.Add("Branch_Name", "شعبه");
                HeaderConvention.Add("Student_Code", "کد پرونده");
                HeaderConvention.Add("Student_FName", "نام");
                HeaderConvention.Add("Student_LName", "نام خانوادگی");
                HeaderConvention.Add("Course_Name", "دوره");
                HeaderConvention.Add("Registration_Class_Ref", "کد کلاس");
                HeaderConvention.Add("Registration_Score", "نمره");
                HeaderConvention.Add("Condition", "وضعیت");
                // Replaces the empty stream created above with the workbook built from the table
                // and header map.
                ms = DataTableToExcel.Convert(dt, HeaderConvention);
            }
            catch (Exception ex)
            {
                // Show the message on the report page, so no empty file is sent.
                TempData["Error"] = ex.Message;
                // The original query string is appended, so the report page reloads with the same
                // filters.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream from Convert is sent as the download body named Score.xlsx.
            return File(ms, "application/ms-excel", "Score.xlsx");
        }
	}
}
