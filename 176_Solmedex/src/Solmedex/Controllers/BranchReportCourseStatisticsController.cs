/*
 * Builds a per-course registration statistics report for the signed-in branch, both as a paged
 * partial view and as an Excel download. Both actions read the company and branch IDs from the
 * encrypted "Solmedex" cookie. They turn the query-string filters into nullable values and pass
 * the same filter set to CourseStatistics. The Index view is a shell page. The partial grid comes
 * from Data, and Excel fetches every matching row at once. Failures in either action are reported
 * through TempData["Error"] rather than thrown to the user.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Text;
using System.Web.Mvc;
using System.Web.Mvc.Async;
using System.Collections.Generic;
using System.Collections.Specialized;

using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchReportCourseStatisticsController : Controller
    {
        /// <summary>
        /// Rows per page for Data; it is passed both to the page-count calculation and to the page
        /// query, so the two stay consistent.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Returns one page of the report as a partial view, echoing every filter back through
        /// ViewBag so the view can rebuild its filter controls and paging links.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1,
                                        string Class_Department_Ref = "0",
                                        string Class_Term_Ref = "0",
                                        string Course_CourseGroup_Ref = "0",
                                        string Class_Course_Ref = "0",
                                        string Class_ClassType_Ref = "0",
                                        string Registration_RegDateFrom = "",
                                        string Registration_RegDateTo = "")
        {
            // Starts empty so the view still gets a list when the query below throws.
            List<CourseStatistics> viewModel = new List<CourseStatistics>();
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_RegDateFrom = Registration_RegDateFrom;
            ViewBag.Registration_RegDateTo = Registration_RegDateTo;
            // Paging defaults are set outside the try; if anything fails, the view sees zero pages
            // instead of missing values.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // Both IDs stay 0 when the cookie or a value in it is absent; a non-numeric value
                // makes long.Parse throw, which ends up in the catch.
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cook["CompanyID"])) CompanyID = long.Parse(Cook["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cook["BranchID"])) BranchID = long.Parse(Cook["BranchID"]);
                }

                // The string "0" is the "no filter" value and becomes null; any other value must
                // parse as a long or the whole request falls into the catch.
                long? vClass_Department_Ref = null;
                if (Class_Department_Ref != "0") vClass_Department_Ref = long.Parse(Class_Department_Ref);

                long? vClass_Term_Ref = null;
                if (Class_Term_Ref != "0") vClass_Term_Ref = long.Parse(Class_Term_Ref);

                long? vCourse_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0") vCourse_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? vClass_Course_Ref = null;
                if (Class_Course_Ref != "0") vClass_Course_Ref = long.Parse(Class_Course_Ref);

                long? vClass_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0") vClass_ClassType_Ref = long.Parse(Class_ClassType_Ref);

                DateTime? vRegistration_Reg_Date_From = null;
                // An empty string means no lower bound on the registration date.
                if (Registration_RegDateFrom != "") vRegistration_Reg_Date_From = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? vRegistration_Reg_Date_To = null;
                // The end date is converted with end-of-day time parts (23, 59, 59, 996), so
                // registrations made during that day still fall inside the range.
                if (Registration_RegDateTo != "") vRegistration_Reg_Date_To = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                int CurrentPageIndex = PageIndex;
                // The total row count is computed with exactly the same filters as the page query
                // below; if one call gains a filter the other lacks, the page count and the rows
                // will disagree.
                int vPageCount = GlobalFunctions.GetPageCount(
                                                    CourseStatistics.SelectAllCourseStatisticsReportCount(
                                                                                                    CompanyID,
                                                                                                    BranchID,
                                                                                                    vClass_Department_Ref,
                                                                                                    vClass_Term_Ref,
                                                                                                    vCourse_CourseGroup_Ref,
                                                                                                    vClass_Course_Ref,
                                                                                                    vClass_ClassType_Ref,
                                                                                                    vRegistration_Reg_Date_From,
                                                                                                    vRegistration_Reg_Date_To), pageSize);
                // Clamps a requested page past the end, e.g. PageIndex 7 with vPageCount 3 becomes
                // page 3.
                if (CurrentPageIndex > vPageCount) CurrentPageIndex = vPageCount;
                // Runs after the upper clamp so that when vPageCount is 0 the index, first lowered
                // to 0, is raised back to 1.
                if (CurrentPageIndex <= 0) CurrentPageIndex = 1;

                viewModel = CourseStatistics.SelectAllCourseStatisticsReport(
                                                                    CurrentPageIndex,
                                                                    pageSize,
                                                                    CompanyID, 
                                                                    BranchID,
                                                                    vClass_Department_Ref,
                                                                    vClass_Term_Ref,
                                                                    vCourse_CourseGroup_Ref,
                                                                    vClass_Course_Ref,
                                                                    vClass_ClassType_Ref,
                                                                    vRegistration_Reg_Date_From,
                                                                    vRegistration_Reg_Date_To);
                // ViewBag paging values are only updated after both queries succeed.
                ViewBag.PageCount = vPageCount;
                ViewBag.PageIndex = CurrentPageIndex;
            }
            catch (Exception exp)
            {
                // Only the message is kept; the partial view is still returned with whatever
                // viewModel held, normally the empty list.
                TempData["Error"] = exp.Message;
            }

            return PartialView("~/Views/BranchReport/CourseStatistics/Data.cshtml", viewModel);
        }

        /// <summary>
        /// Returns the page that hosts the report; the rows themselves are loaded through Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchReport/CourseStatistics/Index.cshtml");
        }

        /// <summary>
        /// Builds the full report as an Excel file using the same filter parameters and the same
        /// "0"/empty conventions as Data, but without paging.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0",
                                        string Class_Term_Ref = "0",
                                        string Course_CourseGroup_Ref = "0",
                                        string Class_Course_Ref = "0",
                                        string Class_ClassType_Ref = "0",
                                        string Registration_RegDateFrom = "",
                                        string Registration_RegDateTo = "")
        {
            // Replaced by the workbook below; if building it fails, the report page shows the error.
            MemoryStream ms = new MemoryStream();
            try
            {
                // Same cookie handling as in Data: missing values leave the IDs at 0.
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cook = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cook["CompanyID"])) CompanyID = long.Parse(Cook["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cook["BranchID"])) BranchID = long.Parse(Cook["BranchID"]);
                }

                // Filter parsing mirrors Data; a value that is neither "0" nor a valid long sends
                // the user back to Index through the catch.
                long? vClass_Department_Ref = null;
                if (Class_Department_Ref != "0") vClass_Department_Ref = long.Parse(Class_Department_Ref);

                long? vClass_Term_Ref = null;
                if (Class_Term_Ref != "0") vClass_Term_Ref = long.Parse(Class_Term_Ref);

                long? vCourse_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0") vCourse_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? vClass_Course_Ref = null;
                if (Class_Course_Ref != "0") vClass_Course_Ref = long.Parse(Class_Course_Ref);

                long? vClass_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0") vClass_ClassType_Ref = long.Parse(Class_ClassType_Ref);

                DateTime? vRegistration_RegDateFrom = null;
                if (Registration_RegDateFrom != "") vRegistration_RegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? vRegistration_RegDateTo = null;
                if (Registration_RegDateTo != "") vRegistration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                // Page 1 with int.MaxValue as the page size asks for every matching row in one
                // page.
                DataTable dt = CourseStatistics.SelectAllCourseStatisticsReportDT(
                                                            1, int.MaxValue,
                                                            CompanyID, BranchID,
                                                            vClass_Department_Ref,
                                                            vClass_Term_Ref,
                                                            vCourse_CourseGroup_Ref,
                                                            vClass_Course_Ref,
                                                            vClass_ClassType_Ref,
                                                            vRegistration_RegDateFrom,
                                                            vRegistration_RegDateTo);

                dt.TableName = "Course";
                // Maps each DataTable column name to the header text shown in the spreadsheet. The
                // keys must match the column names that SelectAllCourseStatisticsReportDT returns.
                var columns = new NameValueCollection();
                columns.Add("Course_Name"       , "دوره");
                columns.Add("Student_Count"     , "ثبت نامی");
                columns.Add("Canceled_Count"    , "انصرافی");
                columns.Add("New_Count"         , "ثبت نام جدید");
                columns.Add("Old_Count"         , "تمدید ثبت نام");
                columns.Add("FromWeb_Count"     , "اینترنتی");
                // The converter's stream replaces the empty one created above and becomes the body
                // of the file response.
                ms = DataTableToExcel.Convert(dt, columns);
            }
            catch (Exception ex)
            {
                // TempData keeps the message across the redirect so the Index page can show it.
                TempData["Error"] = ex.Message;
                // Appends the current query string to the Index URL, so the report page reopens
                // with the same filter values the user had chosen.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // If anything above throws, the catch returns to the report page with the error instead of a
            // file.
            return File(ms, "application/ms-excel", "Course.xlsx");

        }
    }
}
