/*
 * Serves the branch-role final score report: Index returns the page shell, Data returns one page
 * of filtered registrations as a partial view, and Excel exports every matching row as a
 * spreadsheet download. Data and Excel take the same ten filter strings, where "0" becomes null
 * and any other value is parsed into a number or a single character. Both read company and branch
 * ids from the decrypted Solmedex cookie. Data calls Registration.SelectAllFinalScoreReport with
 * pageSize and a record count passed by ref, while Excel calls the DataTable variant with one page
 * of int.MaxValue rows. Failures in either action are caught and their message is put in
 * TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Data;
using System.IO;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    public class BranchReportFinalScoreController : Controller
    {
        /// <summary>
        /// Rows per page for Data; it is passed both to the query and to GetPageCount, so the two
        /// agree on how records split into pages.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Each filter defaults to "0", the value used when a filter is left unset; a PageIndex
        /// below 1 is treated as 1.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Registration_Exam_Ref = "0", string Registration_Condition = "0")
        {
            List<Registration> List = new List<Registration>();

            // Filter strings go back to the view unchanged and before any parsing, so they reach
            // it even when parsing later throws.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.Registration_Exam_Ref = Registration_Exam_Ref;
            ViewBag.Registration_Condition = Registration_Condition;
            // These zero defaults are what the view gets if the try block fails before the final
            // assignments below.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                int companyId = 0;
                int branchId = 0;
                // Without the cookie, or with an empty BranchID or CompanyID value, the matching
                // id stays 0 and is passed to the query as 0.
                if (Request.Cookies[CookiesName.Solmedex()] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies[CookiesName.Solmedex()]);
                    if (!string.IsNullOrEmpty(cookie.Values["BranchID"]))
                    {
                        // int.Parse throws on non-numeric cookie content, and that exception lands
                        // in the catch below.
                        branchId = int.Parse(cookie.Values["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie.Values["CompanyID"]))
                    {
                        companyId = int.Parse(cookie.Values["CompanyID"]);
                    }
                }
                // Every filter follows this pattern: "0" becomes null, and anything else must
                // parse as an int, so input like "abc" throws and the request falls to the catch.
                int? class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    class_Department_Ref = int.Parse(Class_Department_Ref);
                }

                int? class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    class_Term_Ref = int.Parse(Class_Term_Ref);
                }

                int? course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    course_CourseGroup_Ref = int.Parse(Course_CourseGroup_Ref);
                }

                int? class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    class_Course_Ref = int.Parse(Class_Course_Ref);
                }

                int? registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    registration_Class_Ref = int.Parse(Registration_Class_Ref);
                }

                int? class_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    class_ClassType_Ref = int.Parse(Class_ClassType_Ref);
                }

                int? registration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    registration_Student_Ref = int.Parse(Registration_Student_Ref);
                }

                int? class_Teacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    class_Teacher_Ref = int.Parse(Class_Teacher_Ref);
                }

                int? registration_Exam_Ref = null;
                if (Registration_Exam_Ref != "0")
                {
                    registration_Exam_Ref = int.Parse(Registration_Exam_Ref);
                }

                // char.Parse accepts exactly one character, so "A" becomes 'A' while "AB" throws.
                char? registration_Condition = null;
                if (Registration_Condition != "0")
                {
                    registration_Condition = char.Parse(Registration_Condition);
                }

                int PageIndex_ = PageIndex;
                if (PageIndex_ <= 0) PageIndex_ = 1;
                // Set by the query through ref and then used to work out PageCount.
                int RecordCount = 0;
                List = Registration.SelectAllFinalScoreReport(PageIndex_, pageSize, ref RecordCount, companyId, branchId, class_Department_Ref, class_Term_Ref, course_CourseGroup_Ref, class_Course_Ref, registration_Class_Ref, class_ClassType_Ref, registration_Student_Ref,
                    class_Teacher_Ref, registration_Exam_Ref, registration_Condition);
                int PageCount = GlobalFunctions.GetPageCount(RecordCount, pageSize);
                // if user use cookie to change PageNo with big number
                if ((PageIndex_ > PageCount) && (PageCount > 0))
                {
                    // Example: with PageCount 3 and a requested page of 7, PageIndex_ becomes 3
                    // and the query runs again for that last page; when PageCount is 0 the clamp
                    // is skipped, so the index never drops to 0.
                    PageIndex_ = PageCount;
                    List = Registration.SelectAllFinalScoreReport(PageIndex_, pageSize, ref RecordCount, companyId, branchId, class_Department_Ref, class_Term_Ref, course_CourseGroup_Ref, class_Course_Ref, registration_Class_Ref, class_ClassType_Ref, registration_Student_Ref,
                    class_Teacher_Ref, registration_Exam_Ref, registration_Condition);
                }

                ViewBag.PageCount = PageCount;
                // The possibly clamped index is reported here, not the one the caller asked for.
                ViewBag.PageIndex = PageIndex_;
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the view still renders with whatever list was
                // assigned before the failure, which is empty if the first query never returned.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchReport/FinalScore/Data.cshtml", List);
        }

        /// <summary>
        /// PageIndex is accepted, but the action returns only the page view, with no model.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchReport/FinalScore/Index.cshtml");
        }

        /// <summary>
        /// Takes the same filters as Data but no page index, and returns an xlsx download or, on
        /// failure, a redirect.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Registration_Exam_Ref = "0", string Registration_Condition = "0")
        {
            // Any exception in the try block is shown on the report page instead of a download.
            MemoryStream fs = new MemoryStream();
            try
            {
                // Ids are long here, and the cookie is looked up by the literal name "Solmedex"
                // rather than through CookiesName.
                long companyId = 0;
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie.Values["CompanyID"]))
                    {
                        companyId = long.Parse(cookie.Values["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie.Values["BranchID"]))
                    {
                        branchId = long.Parse(cookie.Values["BranchID"]);
                    }
                }
                // Same rule as Data, "0" means null, but values are parsed with long.Parse.
                long? class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    class_Department_Ref = long.Parse(Class_Department_Ref);
                }

                long? class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    class_Term_Ref = long.Parse(Class_Term_Ref);
                }

                long? course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }

                long? class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    class_Course_Ref = long.Parse(Class_Course_Ref);
                }

                long? registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    registration_Class_Ref = long.Parse(Registration_Class_Ref);
                }

                long? class_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    class_ClassType_Ref = long.Parse(Class_ClassType_Ref);
                }

                long? registration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    registration_Student_Ref = long.Parse(Registration_Student_Ref);
                }

                long? class_Teacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    class_Teacher_Ref = long.Parse(Class_Teacher_Ref);
                }

                long? registration_Exam_Ref = null;
                if (Registration_Exam_Ref != "0")
                {
                    registration_Exam_Ref = long.Parse(Registration_Exam_Ref);
                }

                char? registration_Condition = null;
                if (Registration_Condition != "0")
                {
                    registration_Condition = char.Parse(Registration_Condition);
                }

                // Page 1 with a page size of int.MaxValue asks for all matching rows in one call;
                // no record count is returned here.
                DataTable dt = Registration.SelectAllFinalScoreReportDT(1, int.MaxValue, companyId, branchId, class_Department_Ref, class_Term_Ref, course_CourseGroup_Ref, class_Course_Ref, registration_Class_Ref, class_ClassType_Ref, registration_Student_Ref,
                    class_Teacher_Ref, registration_Exam_Ref, registration_Condition);

                // The table is named Score before it goes to the converter.
                dt.TableName = "Score";
                // The new string column starts as DBNull in every existing row, and rows whose
                // Registration_Condition is DBNull keep it that way.
                dt.Columns.Add("Condition", Type.GetType("System.String"));
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["Registration_Condition"] != DBNull.Value)
                    {
                        dr["Condition"] = GlobalFunctions.GetRegistrationCondition(dr["Registration_Condition"]);
                    }
                }
                // Maps source column names to the Persian headings handed to the converter,
                // including the computed Condition column.
                NameValueCollection _genes = new NameValueCollection();
                _genes.Add("Student_Code", "کد پرونده");
                _genes.Add("Student_FName", "نام");
                _genes.Add("Student_LName", "نام خانوادگی");
                _genes.Add("Course_Name", "دوره");
                _genes.Add("Registration_Class_Ref", "کد کلاس");
                _genes.Add("Registration_Score", "نمره");
                _genes.Add("Condition", "وضعیت");

                // Replaces the empty stream created before the try block.
                fs = DataTableToExcel.Convert(dt, _genes);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Appending the current query string sends the user back to Index with the same
                // filter values in the URL.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream from the converter becomes the body of a download named Score.xlsx.
            return File(fs, "application/ms-excel", "Score.xlsx");
        }
    }
}
