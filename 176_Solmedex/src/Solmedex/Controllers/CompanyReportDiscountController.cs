/*
 * Builds a company-scoped discount report, either as a paged HTML partial or as a full Excel
 * download. Both Data and Excel read the company id from the encrypted "Solmedex" cookie and turn
 * each string filter into a nullable id, where "0" means no filter. They pass the same eleven
 * arguments to the DiscountReport queries. Data counts the matching rows, clamps the requested
 * page and fetches one page. Excel fetches every row, adds a readable type column and converts the
 * table to a spreadsheet.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Data;
namespace Solmedex.Controllers
{
    public class CompanyReportDiscountController : Controller
    {
        /// <summary>
        /// Rows per page in Data; used for both the page-count calculation and the page query, so
        /// the two stay consistent.
        /// </summary>
        readonly int pageSize = 10;

        /// <summary>
        /// Filter values arrive as strings and are echoed into ViewBag unchanged. Any parse or
        /// query failure leaves an empty list, PageCount 0 and PageIndex 0, with the message in
        /// TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Branch_Ref = "0",
            string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", 
            string Registration_Student_Ref = "0", string RegistrationDiscount_DiscountType_Ref = "0",
            string DiscountType_Type = "0")
        {
            List<DiscountReport> ltsDiscountReport = new List<DiscountReport>();
            // The raw filter strings are stored before any parsing, so the view still receives
            // them when a later step throws.
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.RegistrationDiscount_DiscountType_Ref = RegistrationDiscount_DiscountType_Ref;
            ViewBag.DiscountType_Type = DiscountType_Type;
            // Placeholder paging values that stay in place if the try block fails before the real
            // values are assigned.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the cookie is absent or has no CompanyID entry, and the queries
                // then run with company id 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                }
                // Each id filter follows one rule: "0" becomes null, meaning no filter, and any
                // other text goes through long.Parse. Non-numeric text throws FormatException and
                // lands in the catch block.
                long? Branch_Ref = null;
                if (Class_Branch_Ref != "0")
                    Branch_Ref = long.Parse(Class_Branch_Ref);
                long? Department_Ref = null;
                if (Class_Department_Ref != "0")
                    Department_Ref = long.Parse(Class_Department_Ref);
                long? Term_Ref = null;
                if (Class_Term_Ref != "0")
                    Term_Ref = long.Parse(Class_Term_Ref);
                long? CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                long? Course_Ref = null;
                if (Class_Course_Ref != "0")
                    Course_Ref = long.Parse(Class_Course_Ref);
                long? Class_Ref = null;
                if (Registration_Class_Ref != "0")
                    Class_Ref = long.Parse(Registration_Class_Ref);
                long? ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                    ClassType_Ref = long.Parse(Class_ClassType_Ref);
                long? Student_Ref = null;
                if (Registration_Student_Ref != "0")
                    Student_Ref = long.Parse(Registration_Student_Ref);
                long? DiscountType_Ref = null;
                if (RegistrationDiscount_DiscountType_Ref != "0")
                    DiscountType_Ref = long.Parse(RegistrationDiscount_DiscountType_Ref);
                // Unlike the id filters, only "All" maps to null here. The default "0" is parsed,
                // so it filters on type 0.
                int? Type = null;
                if (DiscountType_Type != "All")
                    Type = int.Parse(DiscountType_Type);
                int PageCount = 0;
                int pageIndex = PageIndex;
                // The count query takes exactly the same filters as the page query below; if
                // either argument list changes, the other must change with it, or the page count
                // and the rows will disagree.
                PageCount = GlobalFunctions.GetPageCount(DiscountReport.SelectAllDiscountReportCount(CompanyID, Branch_Ref,
                    Department_Ref, Term_Ref, CourseGroup_Ref, Course_Ref, Class_Ref, ClassType_Ref, Student_Ref, 
                    DiscountType_Ref, Type), pageSize);
                // Clamp order matters. Requesting page 7 of 3 gives 3, and a PageCount of 0 first
                // pulls the index down to 0, which the next check raises to 1, so the query never
                // gets a page below 1.
                if (pageIndex > PageCount)
                    pageIndex = PageCount;
                if (pageIndex <= 0)
                    pageIndex = 1;
                // Fetches only the clamped page, pageSize rows at most, using the same filters as
                // the count.
                ltsDiscountReport = DiscountReport.SelectAllDiscountReport(pageIndex, pageSize, CompanyID, Branch_Ref,
                    Department_Ref, Term_Ref, CourseGroup_Ref, Course_Ref, Class_Ref, ClassType_Ref, Student_Ref,
                    DiscountType_Ref, Type);
                // ViewBag gets the clamped index, not the requested one, so the view shows the
                // page that was actually loaded.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Returns the partial even after an error, with whatever list and ViewBag values were
            // set by then.
            return PartialView("~/Views/CompanyReport/Discount/Data.cshtml", ltsDiscountReport);
        }

        /// <summary>
        /// Only returns the page view; the PageIndex parameter is not used.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyReport/Discount/Index.cshtml");
        }

        /// <summary>
        /// Takes the same filters as Data, minus paging. On failure it redirects back to Index
        /// instead of returning a file.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Class_Branch_Ref = "0",
            string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0",
            string Registration_Student_Ref = "0", string RegistrationDiscount_DiscountType_Ref = "0",
            string DiscountType_Type = "0")
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                }
                long? Branch_Ref = null;
                if (Class_Branch_Ref != "0")
                    Branch_Ref = long.Parse(Class_Branch_Ref);
                long? Department_Ref = null;
                if (Class_Department_Ref != "0")
                    Department_Ref = long.Parse(Class_Department_Ref);
                long? Term_Ref = null;
                if (Class_Term_Ref != "0")
                    Term_Ref = long.Parse(Class_Term_Ref);
                long? CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                long? Course_Ref = null;
                if (Class_Course_Ref != "0")
                    Course_Ref = long.Parse(Class_Course_Ref);
                long? Class_Ref = null;
                if (Registration_Class_Ref != "0")
                    Class_Ref = long.Parse(Registration_Class_Ref);
                long? ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                    ClassType_Ref = long.Parse(Class_ClassType_Ref);
                long? Student_Ref = null;
                if (Registration_Student_Ref != "0")
                    Student_Ref = long.Parse(Registration_Student_Ref);
                long? DiscountType_Ref = null;
                if (RegistrationDiscount_DiscountType_Ref != "0")
                    DiscountType_Ref = long.Parse(RegistrationDiscount_DiscountType_Ref);
                int? Type = null;
                if (DiscountType_Type != "All")
                    Type = int.Parse(DiscountType_Type);
                // Page 1 with a page size of int.MaxValue requests every matching row in one call.
                DataTable dt = DiscountReport.SelectAllDiscountReportDT(1, int.MaxValue, CompanyID, Branch_Ref,
                    Department_Ref, Term_Ref, CourseGroup_Ref, Course_Ref, Class_Ref, ClassType_Ref, Student_Ref,
                    DiscountType_Ref, Type);
                dt.TableName = "Discount";
                // Adds a string column for the readable discount type. Rows whose
                // DiscountType_Type is DBNull keep this column empty.
                dt.Columns.Add("Type", System.Type.GetType("System.String"));
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["DiscountType_Type"] != DBNull.Value)
                    {
                        // A stored value of 1 gets the first label, and any other non-null value
                        // gets the second.
                        dr["Type"] = (Convert.ToInt32(dr["DiscountType_Type"]) == 1) ? "مبلغی" : "درصدی";
                    }
                }
                // Maps source column names to fixed header captions for the spreadsheet, which is
                // built from these entries.
                System.Collections.Specialized.NameValueCollection fields = new System.Collections.Specialized.NameValueCollection();
                fields.Add("Branch_Name", "شعبه");
                fields.Add("Student_Code", "شماره پرونده");
                fields.Add("Student_FName", "نام");
                fields.Add("Student_LName", "نام خانوادگی");
                fields.Add("Registration_Salary", "شهریه");
                fields.Add("Registration_Class_Ref", "کد کلاس");
                fields.Add("Course_Name", "دوره");
                fields.Add("DiscountType_Name", "عنوان تخفیف");
                fields.Add("RegistrationDiscount_Value", "تخفیف");
                fields.Add("Type", "نوع تخفیف");
                fields.Add("Student_Phone", "تلفن");
                fields.Add("Student_Mobile", "همراه");
                // Replaces the empty stream created above with the converted workbook.
                stream = DataTableToExcel.Convert(dt, fields);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Appends the original query string, so the Index page reloads with the same
                // filters and the error in TempData.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Sends the workbook as Discount.xlsx with the "application/ms-excel" content type.
            return File(stream, "application/ms-excel", "Discount.xlsx");
        }
    }
}
