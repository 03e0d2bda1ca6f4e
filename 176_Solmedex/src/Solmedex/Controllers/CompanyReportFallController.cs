/*
 * Serves a paged report of registrations and an Excel export of the same report, both limited to
 * users in the Company role. Data and Excel take the same sixteen filter strings, eight ending in
 * Ref1 and eight in Ref2. Each treats "0" as no filter and parses any other value as a long. Each
 * also reads a company id from the encrypted Solmedex cookie before calling the
 * QuameTia.Registration report queries. Data returns one page as a partial view, while Excel
 * fetches every matching row and converts it into a workbook. Errors in either action are stored
 * in TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using QuameTia;
using System.Collections.Specialized;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyReportFallController : Controller
    {
        /// <summary>
        /// Number of rows per page, passed to SelectAllFallReport and GetPageCount by Data; Excel
        /// does not use it.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Filter parameters keep the string default "0" instead of a nullable long, so an omitted
        /// filter and an explicit "0" both become a null argument to the query. The Ref1 and Ref2
        /// sets are passed to the query in this same order.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(
            int PageIndex = 1,
            string Class_Branch_Ref1 = "0" , string Class_Department_Ref1 = "0" , string Class_Term_Ref1 = "0" , string Course_CourseGroup_Ref1 = "0" , string Class_Course_Ref1 = "0" , string Registration_Class_Ref1 = "0" , string Class_ClassType_Ref1 = "0" , string Class_Teacher_Ref1 = "0" ,
            string Class_Branch_Ref2 = "0" , string Class_Department_Ref2 = "0" , string Class_Term_Ref2 = "0" , string Course_CourseGroup_Ref2 = "0" , string Class_Course_Ref2 = "0" , string Registration_Class_Ref2 = "0" , string Class_ClassType_Ref2 = "0" , string Class_Teacher_Ref2 = "0")
        {
            // Starts as an empty list, so the partial view still receives a non-null model when
            // anything inside the try block throws.
            List<QuameTia.Registration> l = new List<QuameTia.Registration>();
            // The raw filter strings are copied to ViewBag before the try block, so the view can
            // echo the current selection even if parsing or the query fails.
            ViewBag.Class_Branch_Ref1 = Class_Branch_Ref1;
            ViewBag.Class_Department_Ref1 = Class_Department_Ref1;
            ViewBag.Class_Term_Ref1 = Class_Term_Ref1;
            ViewBag.Course_CourseGroup_Ref1 = Course_CourseGroup_Ref1;
            ViewBag.Class_Course_Ref1 = Class_Course_Ref1;
            ViewBag.Registration_Class_Ref1 = Registration_Class_Ref1;
            ViewBag.Class_ClassType_Ref1 = Class_ClassType_Ref1;
            ViewBag.Class_Teacher_Ref1 = Class_Teacher_Ref1;
            ViewBag.Class_Branch_Ref2 = Class_Branch_Ref2;
            ViewBag.Class_Department_Ref2 = Class_Department_Ref2;
            ViewBag.Class_Term_Ref2 = Class_Term_Ref2;
            ViewBag.Course_CourseGroup_Ref2 = Course_CourseGroup_Ref2;
            ViewBag.Class_Course_Ref2 = Class_Course_Ref2;
            ViewBag.Registration_Class_Ref2 = Registration_Class_Ref2;
            ViewBag.Class_ClassType_Ref2 = Class_ClassType_Ref2;
            ViewBag.Class_Teacher_Ref2 = Class_Teacher_Ref2;
            // These defaults of 0 reach the view only when the try block fails before the real
            // values are assigned at the end of it.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // Stays 0 when the cookie is absent or has an empty CompanyID value. That 0 is
                // then passed as the company argument to the query.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                }
                // Any non-"0" value that is not a valid long makes Int64.Parse throw a
                // FormatException. The catch block turns that into the TempData error, and the
                // empty list is returned.
                long? _Class_Branch_Ref1 = null;
                if (Class_Branch_Ref1 != "0")
                    _Class_Branch_Ref1 = Int64.Parse(Class_Branch_Ref1);

                long? _Class_Department_Ref1 = null;
                if (Class_Department_Ref1 != "0")
                    _Class_Department_Ref1 = Int64.Parse(Class_Department_Ref1);

                long? _Class_Term_Ref1 = null;
                if (Class_Term_Ref1 != "0")
                    _Class_Term_Ref1 = Int64.Parse(Class_Term_Ref1);

                long? _Course_CourseGroup_Ref1 = null;
                if (Course_CourseGroup_Ref1 != "0")
                    _Course_CourseGroup_Ref1 = Int64.Parse(Course_CourseGroup_Ref1);

                long? _Class_Course_Ref1 = null;
                if (Class_Course_Ref1 != "0")
                    _Class_Course_Ref1 = Int64.Parse(Class_Course_Ref1);

                long? _Registration_Class_Ref1 = null;
                if (Registration_Class_Ref1 != "0")
                    _Registration_Class_Ref1 = Int64.Parse(Registration_Class_Ref1);

                long? _Class_ClassType_Ref1 = null;
                if (Class_ClassType_Ref1 != "0")
                    _Class_ClassType_Ref1 = Int64.Parse(Class_ClassType_Ref1);

                long? _Class_Teacher_Ref1 = null;
                if (Class_Teacher_Ref1 != "0")
                    _Class_Teacher_Ref1 = Int64.Parse(Class_Teacher_Ref1);

                long? _Class_Branch_Ref2 = null;
                if (Class_Branch_Ref2 != "0")
                    _Class_Branch_Ref2 = Int64.Parse(Class_Branch_Ref2);

                long? _Class_Department_Ref2 = null;
                if (Class_Department_Ref2 != "0")
                    _Class_Department_Ref2 = Int64.Parse(Class_Department_Ref2);

                long? _Class_Term_Ref2 = null;
                if (Class_Term_Ref2 != "0")
                    _Class_Term_Ref2 = Int64.Parse(Class_Term_Ref2);

                long? _Course_CourseGroup_Ref2 = null;
                if (Course_CourseGroup_Ref2 != "0")
                    _Course_CourseGroup_Ref2 = Int64.Parse(Course_CourseGroup_Ref2);

                long? _Class_Course_Ref2 = null;
                if (Class_Course_Ref2 != "0")
                    _Class_Course_Ref2 = Int64.Parse(Class_Course_Ref2);

                long? _Registration_Class_Ref2 = null;
                if (Registration_Class_Ref2 != "0")
                    _Registration_Class_Ref2 = Int64.Parse(Registration_Class_Ref2);

                long? _Class_ClassType_Ref2 = null;
                if (Class_ClassType_Ref2 != "0")
                    _Class_ClassType_Ref2 = Int64.Parse(Class_ClassType_Ref2);

                long? _Class_Teacher_Ref2 = null;
                if (Class_Teacher_Ref2 != "0")
                    _Class_Teacher_Ref2 = Int64.Parse(Class_Teacher_Ref2);

                // Page numbers below 1 are raised to 1; for example, PageIndex 0 or -3 both query
                // page 1.
                int pageIndex = Math.Max(1, PageIndex);
                int pageCount = 0;

                // pageCount is filled through ref by this call and then turned into a number of
                // pages by GetPageCount together with pageSize.
                l = QuameTia.Registration.SelectAllFallReport(pageIndex, pageSize, ref pageCount, CompanyID,
                _Class_Branch_Ref1, _Class_Department_Ref1, _Class_Term_Ref1, _Course_CourseGroup_Ref1, _Class_Course_Ref1, _Registration_Class_Ref1, _Class_ClassType_Ref1, _Class_Teacher_Ref1,
                _Class_Branch_Ref2, _Class_Department_Ref2, _Class_Term_Ref2, _Course_CourseGroup_Ref2, _Class_Course_Ref2, _Registration_Class_Ref2, _Class_ClassType_Ref2, _Class_Teacher_Ref2);

                int _pageCount = GlobalFunctions.GetPageCount(pageCount, pageSize);
                // Requests past the last page are clamped and queried again. For example, if
                // _pageCount is 3 and PageIndex is 7, page 3 is fetched and shown. When _pageCount
                // is 0, no clamp happens and the first result is kept as is.
                if (pageIndex > _pageCount && _pageCount > 0)
                {
                    pageIndex = _pageCount;
                    l = QuameTia.Registration.SelectAllFallReport(pageIndex, pageSize, ref pageCount, CompanyID,
                    _Class_Branch_Ref1, _Class_Department_Ref1, _Class_Term_Ref1, _Course_CourseGroup_Ref1, _Class_Course_Ref1, _Registration_Class_Ref1, _Class_ClassType_Ref1, _Class_Teacher_Ref1,
                    _Class_Branch_Ref2, _Class_Department_Ref2, _Class_Term_Ref2, _Course_CourseGroup_Ref2, _Class_Course_Ref2, _Registration_Class_Ref2, _Class_ClassType_Ref2, _Class_Teacher_Ref2);
                }
                // These values are set only after both queries succeed, so the view receives the
                // page actually displayed, not the one requested.
                ViewBag.PageCount = _pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The same partial view is returned on success and on failure; only the model and
            // ViewBag contents differ.
            return PartialView("~/Views/CompanyReport/Fall/Data.cshtml", l);
        }
        
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // PageIndex is accepted but not used; the view is returned without a model.
            return View("~/Views/CompanyReport/Fall/Index.cshtml");
        }

        /// <summary>
        /// Uses the same sixteen filters and the same "0" means no filter rule as Data, but without
        /// paging.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Class_Branch_Ref1 = "0", string Class_Department_Ref1 = "0", string Class_Term_Ref1 = "0", string Course_CourseGroup_Ref1 = "0", string Class_Course_Ref1 = "0", string Registration_Class_Ref1 = "0", string Class_ClassType_Ref1 = "0", string Class_Teacher_Ref1 = "0",
            string Class_Branch_Ref2 = "0", string Class_Department_Ref2 = "0", string Class_Term_Ref2 = "0", string Course_CourseGroup_Ref2 = "0", string Class_Course_Ref2 = "0", string Registration_Class_Ref2 = "0", string Class_ClassType_Ref2 = "0", string Class_Teacher_Ref2 = "0")
        {
            // Starts as an empty MemoryStream, so the variable is assigned on every path before
            // the File result is built.
            MemoryStream stream = new MemoryStream();
            try
            {

                // Same cookie lookup as in Data: CompanyID stays 0 when the cookie or its value is
                // missing.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                }
                long? _Class_Branch_Ref1 = null;
                if (Class_Branch_Ref1 != "0")
                    _Class_Branch_Ref1 = Int64.Parse(Class_Branch_Ref1);

                long? _Class_Department_Ref1 = null;
                if (Class_Department_Ref1 != "0")
                    _Class_Department_Ref1 = Int64.Parse(Class_Department_Ref1);

                long? _Class_Term_Ref1 = null;
                if (Class_Term_Ref1 != "0")
                    _Class_Term_Ref1 = Int64.Parse(Class_Term_Ref1);

                long? _Course_CourseGroup_Ref1 = null;
                if (Course_CourseGroup_Ref1 != "0")
                    _Course_CourseGroup_Ref1 = Int64.Parse(Course_CourseGroup_Ref1);

                long? _Class_Course_Ref1 = null;
                if (Class_Course_Ref1 != "0")
                    _Class_Course_Ref1 = Int64.Parse(Class_Course_Ref1);

                long? _Registration_Class_Ref1 = null;
                if (Registration_Class_Ref1 != "0")
                    _Registration_Class_Ref1 = Int64.Parse(Registration_Class_Ref1);

                long? _Class_ClassType_Ref1 = null;
                if (Class_ClassType_Ref1 != "0")
                    _Class_ClassType_Ref1 = Int64.Parse(Class_ClassType_Ref1);

                long? _Class_Teacher_Ref1 = null;
                if (Class_Teacher_Ref1 != "0")
                    _Class_Teacher_Ref1 = Int64.Parse(Class_Teacher_Ref1);

                long? _Class_Branch_Ref2 = null;
                if (Class_Branch_Ref2 != "0")
                    _Class_Branch_Ref2 = Int64.Parse(Class_Branch_Ref2);

                long? _Class_Department_Ref2 = null;
                if (Class_Department_Ref2 != "0")
                    _Class_Department_Ref2 = Int64.Parse(Class_Department_Ref2);

                long? _Class_Term_Ref2 = null;
                if (Class_Term_Ref2 != "0")
                    _Class_Term_Ref2 = Int64.Parse(Class_Term_Ref2);

                long? _Course_CourseGroup_Ref2 = null;
                if (Course_CourseGroup_Ref2 != "0")
                    _Course_CourseGroup_Ref2 = Int64.Parse(Course_CourseGroup_Ref2);

                long? _Class_Course_Ref2 = null;
                if (Class_Course_Ref2 != "0")
                    _Class_Course_Ref2 = Int64.Parse(Class_Course_Ref2);

                long? _Registration_Class_Ref2 = null;
                if (Registration_Class_Ref2 != "0")
                    _Registration_Class_Ref2 = Int64.Parse(Registration_Class_Ref2);

                long? _Class_ClassType_Ref2 = null;
                if (Class_ClassType_Ref2 != "0")
                    _Class_ClassType_Ref2 = Int64.Parse(Class_ClassType_Ref2);

                long? _Class_Teacher_Ref2 = null;
                if (Class_Teacher_Ref2 != "0")
                    _Class_Teacher_Ref2 = Int64.Parse(Class_Teacher_Ref2);

                // Asks for page 1 with int.MaxValue as the page size, unlike the pageSize of 10
                // used by Data. No page count is requested here.
                DataTable dt = QuameTia.Registration.SelectAllFallReportDT(1, int.MaxValue, CompanyID,
                     _Class_Branch_Ref1, _Class_Department_Ref1, _Class_Term_Ref1, _Course_CourseGroup_Ref1, _Class_Course_Ref1, _Registration_Class_Ref1, _Class_ClassType_Ref1, _Class_Teacher_Ref1,
                     _Class_Branch_Ref2, _Class_Department_Ref2, _Class_Term_Ref2, _Course_CourseGroup_Ref2, _Class_Course_Ref2, _Registration_Class_Ref2, _Class_ClassType_Ref2, _Class_Teacher_Ref2);

                // The table is renamed and given an extra string column before conversion, because
                // the converter only sees what is in dt.
                dt.TableName = "Students";
                // RegDate is added as a string column to hold the date text from
                // GlobalFunctions.PersianDate. The original Registration_RegDate column is left in
                // the table.
                dt.Columns.Add("RegDate", Type.GetType("System.String"));
                foreach (DataRow item in dt.Rows)
                {
                    // Rows with a database null date are skipped, so their RegDate stays empty
                    // rather than making Convert.ToDateTime fail.
                    if (item["Registration_RegDate"] != DBNull.Value)
                        item["RegDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["Registration_RegDate"]));
                }

                // Maps DataTable column names to the header text passed to
                // DataTableToExcel.Convert. RegDate is listed instead of Registration_RegDate, so
                // the formatted text is the column mapped here.
                NameValueCollection h = new NameValueCollection();
                h.Add("Branch_Name", "شعبه");
                h.Add("Student_FName", "نام");
                h.Add("Student_LName", "نام خانوادگی");
                h.Add("Student_NCode", "کد ملی");
                h.Add("Term_Name", "ترم");
                h.Add("Course_Name", "دوره");
                h.Add("Registration_Class_Ref", "کد کلاس");
                h.Add("Class_Title", "عنوان");
                h.Add("Class_Property", "شناسه");
                h.Add("RegDate", "تاریخ");
                h.Add("Student_Phone", "تلفن");
                h.Add("Student_Mobile", "موبایل");

                // Replaces the empty stream created above. If anything before this throws, the report page
                // shows the error.
                stream = DataTableToExcel.Convert(dt, h);

            }
            catch (Exception ex)
            {
                // The exception message is kept in TempData so it survives the redirect to the
                // report page.
                TempData["Error"] = ex.Message;
                // Request.Url.Query is appended to the Index URL, so the user lands back on the
                // report with the same filter query string.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // A file named Fall.xlsx is returned when the export succeeds; on failure the report page
            // shows the error.
            return File(stream, "application/ms-excel", "Fall.xlsx");
        }
    }
}
