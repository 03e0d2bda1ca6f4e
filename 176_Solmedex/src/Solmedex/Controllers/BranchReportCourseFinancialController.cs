/*
 * Serves a branch user's financial report on courses in three ways: a filter page, a paged table
 * fragment, and a spreadsheet download. Data and Excel read the same filter parameters and turn
 * them into nullable values the same way. Both take the company and branch from the encrypted app
 * cookie and pass them with the filters to CourseFinancial queries. Data first asks for a row
 * count so it can clamp the requested page, then fetches just that page. Excel fetches every row
 * as a DataTable and hands it to the spreadsheet converter.
 */
using System;
using System.Web.Mvc;
using System.Text;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Web;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Controller whose actions all require the Branch role; the views it returns live under the
    /// BranchReport/CourseFinancial view folder.
    /// </summary>
    public class BranchReportCourseFinancialController : Controller
    {
        #region Config
        /// <summary>
        /// Rows per page in Data; it is used both to compute the page count and to fetch the page,
        /// so the two agree.
        /// </summary>
        int pageSize = 10;
        #endregion

        #region Data
        /// <summary>
        /// Returns the table fragment for one page of results; a filter value of "0" or "" means
        /// that filter is not applied.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "")
        {
            List<CourseFinancial> list = new List<CourseFinancial>();

            // The raw filter values are echoed back so the fragment can keep them in its paging
            // links; the ViewBag values are set before the try so the view still has them when the
            // query throws.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_RegDateFrom = Registration_RegDateFrom;
            ViewBag.Registration_RegDateTo = Registration_RegDateTo;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            // Any failure, such as a non-numeric filter or cookie value that long.Parse rejects,
            // is caught and stored in TempData, and an empty list is rendered with PageCount and
            // PageIndex left at 0.
            try
            {
                long UserBranch_Company_Ref = 0;
                long UserBranch_Ref = 0;
                // Without the cookie both identifiers stay 0 and are still passed to the queries.
                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie hc = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(hc["CompanyID"]))
                        UserBranch_Company_Ref = long.Parse(hc["CompanyID"]);
                    if (!String.IsNullOrEmpty(hc["BranchID"]))
                        UserBranch_Ref = long.Parse(hc["BranchID"]);
                }

                // Each id filter becomes null for "0", which is the value the parameter takes when
                // it is omitted.
                long? Class_Department_Ref_ = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_ = long.Parse(Class_Department_Ref);

                long? Class_Term_Ref_ = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_ = long.Parse(Class_Term_Ref);

                long? Course_CourseGroup_Ref_ = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_ = long.Parse(Course_CourseGroup_Ref);

                long? Class_Course_Ref_ = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_ = long.Parse(Class_Course_Ref);

                long? Class_ClassType_Ref_ = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_ = long.Parse(Class_ClassType_Ref);

                // The start date goes through the plain date conversion.
                DateTime? Registration_RegDateFrom_ = null;
                if (Registration_RegDateFrom != "")
                    Registration_RegDateFrom_ = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                // The end date is converted together with 23, 59, 59 and 996, unlike the start
                // date.
                DateTime? Registration_RegDateTo_ = null;
                if (Registration_RegDateTo != "")
                    Registration_RegDateTo_ = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                int PageIndex_ = PageIndex;
                // The count query gets the same filters as the page query, so the page count
                // matches the rows that can be fetched.
                int CourseCount = GlobalFunctions.GetPageCount(CourseFinancial.SelectAllCourseFinancialReportCount(UserBranch_Company_Ref, UserBranch_Ref, Class_Department_Ref_, Class_Term_Ref_, Course_CourseGroup_Ref_, Class_Course_Ref_, Class_ClassType_Ref_, Registration_RegDateFrom_, Registration_RegDateTo_), pageSize);
                // Clamps the index: with 3 pages, a request for page 7 uses page 3; with 0 pages
                // it first drops to 0 and the next check raises it to 1.
                if (PageIndex_ > CourseCount)
                    PageIndex_ = CourseCount;
                if (PageIndex_ <= 0)
                    PageIndex_ = 1;

                // Fetches only the clamped page, and the clamped index is what the view gets back.
                list = CourseFinancial.SelectAllCourseFinancialReport(PageIndex_, pageSize, UserBranch_Company_Ref, UserBranch_Ref, Class_Department_Ref_, Class_Term_Ref_, Course_CourseGroup_Ref_, Class_Course_Ref_, Class_ClassType_Ref_, Registration_RegDateFrom_, Registration_RegDateTo_);
                ViewBag.PageCount = CourseCount;
                ViewBag.PageIndex = PageIndex_;
            }
            catch (Exception e) { TempData["Error"] = e.Message; }

            return PartialView("~/Views/BranchReport/CourseFinancial/Data.cshtml", list);
        }
        #endregion

        #region Index
        /// <summary>
        /// Renders the filter page; the table itself comes from Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchReport/CourseFinancial/Index.cshtml");
        }
        #endregion

        #region Excel
        /// <summary>
        /// Builds a spreadsheet of the whole filtered report, using the same filter and cookie
        /// handling as Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "")
        {
            // The stream starts empty; if any step below throws, the report page shows the error.
            MemoryStream ms = new MemoryStream();
            try
            {
                long UserBranch_Company_Ref = 0;
                long UserBranch_Ref = 0;
                if (this.Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie hc = CookieSecurityProvider.Decrypt(this.Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(hc["CompanyID"]))
                        UserBranch_Company_Ref = long.Parse(hc["CompanyID"]);
                    if (!String.IsNullOrEmpty(hc["BranchID"]))
                        UserBranch_Ref = long.Parse(hc["BranchID"]);
                }

                long? Class_Department_Ref_ = null;
                if (Class_Department_Ref != "0")
                    Class_Department_Ref_ = long.Parse(Class_Department_Ref);

                long? Class_Term_Ref_ = null;
                if (Class_Term_Ref != "0")
                    Class_Term_Ref_ = long.Parse(Class_Term_Ref);

                long? Course_CourseGroup_Ref_ = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_Ref_ = long.Parse(Course_CourseGroup_Ref);

                long? Class_Course_Ref_ = null;
                if (Class_Course_Ref != "0")
                    Class_Course_Ref_ = long.Parse(Class_Course_Ref);

                long? Class_ClassType_Ref_ = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_Ref_ = long.Parse(Class_ClassType_Ref);

                DateTime? Registration_RegDateFrom_ = null;
                if (Registration_RegDateFrom != "")
                    Registration_RegDateFrom_ = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? Registration_RegDateTo_ = null;
                if (Registration_RegDateTo != "")
                    Registration_RegDateTo_ = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                // Page 1 with a size of int.MaxValue asks for every matching row in one table.
                System.Data.DataTable dt = CourseFinancial.SelectAllCourseFinancialReportDT(1, int.MaxValue, UserBranch_Company_Ref, UserBranch_Ref, Class_Department_Ref_, Class_Term_Ref_, Course_CourseGroup_Ref_, Class_Course_Ref_, Class_ClassType_Ref_, Registration_RegDateFrom_, Registration_RegDateTo_);
                dt.TableName = "Course";

                // Keys name the table's columns and the values are the header labels for them.
                NameValueCollection col = new NameValueCollection();
                col.Add("Course_Name", "دوره");
                col.Add("Student_Count", "ثبت نامی");
                col.Add("Registration_Salary", "شهریه");
                col.Add("Tax", "مالیات ارزش افزوده");
                col.Add("ForceTax", "مالیات تکلیفی");
                col.Add("Registration_Stuff", "اقلام آموزشی");
                col.Add("Registration_Discount", "تخفیف");
                col.Add("Registration_FinalSalary", "قابل پرداخت");
                col.Add("Registration_Paid", "دریافتی");
                col.Add("Registration_Remain", "مانده");
                col.Add("Registration_Return", "پرداختی");
                col.Add("Canceled_Count", "انصرافی");
                col.Add("Debtor_Count", "بدهکاران");

                // Replaces the empty stream with the converter's output.
                ms = DataTableToExcel.Convert(dt, col);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirects back to the report page with the request's query string, so the user's
                // filters stay filled in.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Sends the stream as a download named Course.xlsx.
            return File(ms, "application/ms-excel", "Course.xlsx");
        }
        #endregion
    }
}
