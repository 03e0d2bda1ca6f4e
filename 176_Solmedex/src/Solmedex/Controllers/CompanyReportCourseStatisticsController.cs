/*
 * Serves a company's course statistics report. Index returns the page, Data returns one page of
 * filtered rows as a partial view, and Excel exports every matching row as a spreadsheet file.
 * Data and Excel read the company id from the encrypted "Solmedex" cookie, turn each "0" filter
 * into null and each blank date into null, and pass the same filters to the CourseStatistics query
 * methods. Data first counts the matching rows to derive a page count and clamp the requested
 * page, then fetches that page. Failures are not thrown to the caller; their message goes to
 * TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using System.IO;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Requires the "Company" role on every action, and the company id always comes from the cookie
    /// rather than the request parameters.
    /// </summary>
    public class CompanyReportCourseStatisticsController : Controller
    {

        #region Properties
        /// <summary>
        /// Rows per page for Data; both the count-based page total and the page fetch use it, so
        /// they stay consistent.
        /// </summary>
        int pageSize = 10;
        #endregion

        #region CompanyReportCourseStatistics
        /// <summary>
        /// A "0" reference filter or a blank date means that filter is not applied; every filter
        /// value is echoed into ViewBag so the partial view can rebuild its filter and pager state.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1
                        , string Class_Branch_Ref = "0"
                        , string Class_Department_Ref = "0"
                        , string Class_Term_Ref = "0"
                        , string Course_CourseGroup_Ref = "0"
                        , string Class_Course_Ref = "0"
                        , string Class_ClassType_Ref = "0"
                        , string Registration_RegDateFrom = ""
                        , string Registration_RegDateTo = ""
            )
        {
            // Assigned only after the page query succeeds, so on any failure the view gets an
            // empty list.
            List<CourseStatistics> CourseStatistics_list = new List<CourseStatistics>();

            // بازگشت مقادیر پارامترها
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_RegDateFrom = Registration_RegDateFrom;
            ViewBag.Registration_RegDateTo = Registration_RegDateTo;

            // مقدار اولیه تعداد صفحه و جاری
            ViewBag.PageCount = 0;
            // Zero page count and index stay in place if the try block fails, telling the view
            // there is nothing to page through.
            ViewBag.PageIndex = 0;

            try
            {
                // شماره شرکت
                long CompanyID = 0;
                // Without the cookie, or with an empty CompanyID item, CompanyID stays 0 and is
                // still passed to the queries.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie lCookie;
                    // Get our Authentication cookie.
                    lCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // If the company item is set
                    if (!string.IsNullOrEmpty(lCookie["CompanyID"]))
                    {
                        // A non-numeric CompanyID makes long.Parse throw; the catch below turns
                        // that into an error message.
                        CompanyID = long.Parse(lCookie["CompanyID"]);
                    }
                }

                long? lnClass_Branch_Ref = null;
                // Only the exact string "0" means no filter; any other value must parse as a long
                // or the whole request ends in the catch block.
                if (Class_Branch_Ref != "0")
                {
                    lnClass_Branch_Ref = long.Parse(Class_Branch_Ref);
                }
                long? lnClass_Department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    lnClass_Department_Ref = long.Parse(Class_Department_Ref);
                }
                long? lnClass_Term_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    lnClass_Term_Ref = long.Parse(Class_Term_Ref);
                }
                long? lnCourse_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    lnCourse_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }
                long? lnClass_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    lnClass_Course_Ref = long.Parse(Class_Course_Ref);
                }
                long? lnClass_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    lnClass_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                }
                DateTime? ldtRegDateFrom = null;
                if (Registration_RegDateFrom != "")
                {
                    // The start date is converted from a Persian date string to a DateTime as
                    // given.
                    ldtRegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                }
                DateTime? ldtRegDateTo = null;
                if (Registration_RegDateTo != "")
                {
                    // The end date is pushed to 23:59:59.996 of its day, so when From and To name
                    // the same day, registrations made on that day still match.
                    ldtRegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                }


                int lnPageIndex = PageIndex;
                // The count query takes exactly the same filters as the page query below; if one
                // changes without the other, the page count no longer matches the rows.
                int lnPageCount = GlobalFunctions.GetPageCount(CourseStatistics.SelectAllCourseStatisticsReportCount(CompanyID
                                                                                                                , lnClass_Branch_Ref
                                                                                                                , lnClass_Department_Ref, lnClass_Term_Ref
                                                                                                                , lnCourse_CourseGroup_Ref, lnClass_Course_Ref, lnClass_ClassType_Ref, ldtRegDateFrom, ldtRegDateTo
                                                                                                            )
                                                                                , pageSize);

                // اگر آخرین صفحه ثبت شده قبلی حذف شده بود
                if (lnPageIndex > lnPageCount)
                {
                    // Example: a request for page 5 when the filters now give 3 pages shows page
                    // 3.
                    lnPageIndex = lnPageCount;
                }
                // اگر صفحه نمایشی صفر شد
                if (lnPageIndex <= 0)
                {
                    // When nothing matches the page count is 0, so the clamp above sets the index
                    // to 0 and this raises it to 1; a zero or negative PageIndex from the request
                    // also ends up as 1.
                    lnPageIndex = 1;
                }

                // صفحه فعلی
                CourseStatistics_list = CourseStatistics.SelectAllCourseStatisticsReport(lnPageIndex, pageSize
                                                                                        , CompanyID
                                                                                        , lnClass_Branch_Ref
                                                                                        , lnClass_Department_Ref, lnClass_Term_Ref
                                                                                        , lnCourse_CourseGroup_Ref
                                                                                        , lnClass_Course_Ref, lnClass_ClassType_Ref, ldtRegDateFrom, ldtRegDateTo
                                                                                        );

                // ست کردن تعداد صفحه و صفحه جاری
                ViewBag.PageCount = lnPageCount;
                // Set only after both queries succeed, so the view never shows a page index for
                // data it did not receive.
                ViewBag.PageIndex = lnPageIndex;
            }
            catch (System.Exception x)
            {
                // Only the exception message is kept; the partial view is still returned, with
                // whatever ViewBag values were set before the failure.
                TempData["Error"] = x.Message;
            }

            // Uses a fixed view path under CompanyReport/CourseStatistics instead of the
            // controller's own view folder.
            return PartialView("~/Views/CompanyReport/CourseStatistics/Data.cshtml", CourseStatistics_list);
        }
        #endregion

        #region Index
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Returns the report page without a model.
            return View("~/Views/CompanyReport/CourseStatistics/Index.cshtml");
        }
        #endregion

        #region Excel
        /// <summary>
        /// Parses its filters exactly as Data does; keep both in step so the exported file matches
        /// what the on-screen report shows.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Class_Branch_Ref = "0"
                        , string Class_Department_Ref = "0"
                        , string Class_Term_Ref = "0"
                        , string Course_CourseGroup_Ref = "0"
                        , string Class_Course_Ref = "0"
                        , string Class_ClassType_Ref = "0"
                        , string Registration_RegDateFrom = ""
                        , string Registration_RegDateTo = ""
            )
        {

            // The stream is replaced by the converter's result; when building the data fails, the report
            // page shows the error.
            MemoryStream ms = new MemoryStream(); 
            try
            {
                // شماره شرکت
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie lCookie;
                    // Get our Authentication cookie.
                    lCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // If the company item is set
                    if (!string.IsNullOrEmpty(lCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(lCookie["CompanyID"]);
                    }
                }

                long? lnClass_Branch_Ref = null;
                if (Class_Branch_Ref != "0")
                {
                    lnClass_Branch_Ref = long.Parse(Class_Branch_Ref);
                }
                long? lnClass_Department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    lnClass_Department_Ref = long.Parse(Class_Department_Ref);
                }
                long? lnClass_Term_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    lnClass_Term_Ref = long.Parse(Class_Term_Ref);
                }
                long? lnCourse_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    lnCourse_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }
                long? lnClass_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    lnClass_Course_Ref = long.Parse(Class_Course_Ref);
                }
                long? lnClass_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    lnClass_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                }
                DateTime? ldtRegDateFrom = null;
                if (Registration_RegDateFrom != "")
                {
                    ldtRegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                }
                DateTime? ldtRegDateTo = null;
                if (Registration_RegDateTo != "")
                {
                    ldtRegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                }


                // Page 1 with a page size of int.MaxValue asks for every matching row in one page,
                // and this variant returns a DataTable for the converter.
                var data = CourseStatistics.SelectAllCourseStatisticsReportDT(1, int.MaxValue
                                                                            , CompanyID
                                                                            , lnClass_Branch_Ref
                                                                            , lnClass_Department_Ref, lnClass_Term_Ref
                                                                            , lnCourse_CourseGroup_Ref
                                                                            , lnClass_Course_Ref, lnClass_ClassType_Ref, ldtRegDateFrom, ldtRegDateTo
                                                                            );
                // The table is named before it is passed to the converter.
                data.TableName = "Course";

                // Keys are the DataTable column names and values are the Persian header texts,
                // passed to the converter with the table.
                var columnMappings = new System.Collections.Specialized.NameValueCollection();
                columnMappings.Add("Course_Name", "دوره");
                columnMappings.Add("Student_Count", "ثبت نامی");
                columnMappings.Add("Canceled_Count", "انصرافی");
                columnMappings.Add("New_Count", "ثبت نام جدید");
                columnMappings.Add("Old_Count", "تمدید ثبت نام");
                columnMappings.Add("FromWeb_Count", "اینترنتی");

                ms = DataTableToExcel.Convert(data, columnMappings);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The error stays in TempData for the next request, and appending the original
                // query string sends the user back to Index with the same filters.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream is returned under the fixed download name Course.xlsx with the
            // application/ms-excel content type.
            return File(ms, "application/ms-excel", "Course.xlsx");
        }
        #endregion
    }
}
