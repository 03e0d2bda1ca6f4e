/*
 * Serves a class financial report to users in the Company role. Index returns the page, Data
 * returns one page of filtered rows as a partial view, and Excel exports every row matching the
 * same filters as a spreadsheet. Data and Excel follow the same path: they read the company
 * reference from the encrypted "Solmedex" cookie, then turn each filter string into a nullable
 * value, where "0" or an empty date means no filter. They then query ClassFinancial with those
 * filters. Failures are reported through TempData["Error"] instead of reaching the client as an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Collections.Specialized;
using System.Data;
using System.IO;

namespace Solmedex.Controllers
{
    public class CompanyReportClassFinancialController : Controller
    {
        /// <summary>
        /// Rows per page. Data passes it both to the count-to-pages conversion and to the page
        /// query, so the two always agree. Excel does not use it.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Every filter defaults to "0", which means "no filter". The raw strings go into ViewBag
        /// before any parsing, so the view can show the submitted filters again even when parsing
        /// later throws.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Closed = "0", string Class_Suspend = "0", string Class_BeginDate = "", string Class_EndDate = "")
        {
            // Starts empty so the partial view still gets a non-null model when the try block
            // fails.
            List<ClassFinancial> lstClassFinancial = new List<ClassFinancial>();
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.Class_Closed = Class_Closed;
            ViewBag.Class_Suspend = Class_Suspend;
            ViewBag.Class_BeginDate = Class_BeginDate;
            ViewBag.Class_EndDate = Class_EndDate;
            // Zeroed first so a failed request renders with no pages. The real values are written
            // only after both queries succeed.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the "Solmedex" cookie or its CompanyID entry is absent, so the
                // query runs with a company reference of 0 rather than failing.
                long CompanyRef = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before CompanyID is read. A non-numeric CompanyID
                    // makes long.Parse throw, and that failure ends in the catch below.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyRef = long.Parse(cookie["CompanyID"]);
                    }
                }
                // Each reference filter has the same rule: "0" becomes null, and anything else
                // must parse as a long. A non-numeric value, including an empty string, throws a
                // FormatException, so the whole request returns an empty list with the error
                // message.
                long? Class_Branch_Reff = null;
                if (Class_Branch_Ref != "0")
                {
                    Class_Branch_Reff = long.Parse(Class_Branch_Ref);
                }
                long? Class_Department_Reff = null;
                if (Class_Department_Ref != "0")
                {
                    Class_Department_Reff = long.Parse(Class_Department_Ref);
                }
                long? Class_Term_Reff = null;
                if (Class_Term_Ref != "0")
                {
                    Class_Term_Reff = long.Parse(Class_Term_Ref);
                }
                long? Course_CourseGroup_Reff = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_Reff = long.Parse(Course_CourseGroup_Ref);
                }
                long? Class_Course_Reff = null;
                if (Class_Course_Ref != "0")
                {
                    Class_Course_Reff = long.Parse(Class_Course_Ref);
                }
                long? Class_ClassType_Reff = null;
                if (Class_ClassType_Ref != "0")
                {
                    Class_ClassType_Reff = long.Parse(Class_ClassType_Ref);
                }
                long? Registration_Class_Reff = null;
                if (Registration_Class_Ref != "0")
                {
                    Registration_Class_Reff = long.Parse(Registration_Class_Ref);
                }
                long? Registration_Student_Reff = null;
                if (Registration_Student_Ref != "0")
                {
                    Registration_Student_Reff = long.Parse(Registration_Student_Ref);
                }
                long? Class_Teacher_Reff = null;
                if (Class_Teacher_Ref != "0")
                {
                    Class_Teacher_Reff = long.Parse(Class_Teacher_Ref);
                }
                // Tri-state flag. "0" gives null (not filtered) and "true" gives true. Any other
                // string, such as "false" or "True", gives false.
                bool? Class_Closedd = null;
                if (Class_Closed != "0")
                {
                    Class_Closedd = Class_Closed == "true" ? true : false;
                }
                bool? Class_Suspendd = null;
                if (Class_Suspend != "0")
                {
                    Class_Suspendd = Class_Suspend == "true" ? true : false;
                }
                DateTime? Class_BeginDatee = null;
                // An empty begin date means no lower bound. Otherwise the Persian date text is
                // converted to a DateTime by GlobalFunctions.
                if (Class_BeginDate != "")
                {
                    Class_BeginDatee = GlobalFunctions.ConvertPersianDate(Class_BeginDate);
                }
                DateTime? Class_EndDatee = null;
                if (Class_EndDate != "")
                {
                    // The end date is built with the time 23:59:59.996, so rows later on that same
                    // day still fall inside the range instead of being cut off at the start of the
                    // day.
                    Class_EndDatee = GlobalFunctions.ConvertPersianDateTime(Class_EndDate, 23, 59, 59, 996);
                }

                int CurPageIndex = PageIndex;
                int PageCount = GlobalFunctions.GetPageCount(ClassFinancial.SelectAllClassFinancialReportCount(CompanyRef, Class_Branch_Reff, Class_Department_Reff, Class_Term_Reff, Course_CourseGroup_Reff, Class_Course_Reff, Class_ClassType_Reff, Registration_Class_Reff, Registration_Student_Reff, Class_Teacher_Reff, Class_Closedd, Class_Suspendd, Class_BeginDatee, Class_EndDatee), pageSize);
                // The upper clamp runs before the lower one. If PageIndex is 7 and PageCount is 3,
                // the index becomes 3. If there are no rows, PageCount is 0: the index first drops
                // to 0, then the next check raises it to 1, so the page query never receives 0.
                if (CurPageIndex > PageCount)
                {
                    CurPageIndex = PageCount;
                }
                if (CurPageIndex <= 0)
                {
                    CurPageIndex = 1;
                }
                // Fetches only the rows of the clamped page, using pageSize as the page length.
                lstClassFinancial = ClassFinancial.SelectAllClassFinancialReport(CurPageIndex, pageSize, CompanyRef, Class_Branch_Reff, Class_Department_Reff, Class_Term_Reff, Course_CourseGroup_Reff, Class_Course_Reff, Class_ClassType_Reff, Registration_Class_Reff, Registration_Student_Reff, Class_Teacher_Reff, Class_Closedd, Class_Suspendd, Class_BeginDatee, Class_EndDatee);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = CurPageIndex;

            }
            catch (Exception exp)
            {
                // Only the message is kept. The partial view is still returned below, with
                // whatever list and ViewBag values were set before the failure.
                TempData["Error"] = exp.Message;
            }
            // The view path is given in full because the view lives under
            // CompanyReport/ClassFinancial, not under a folder named after this controller.
            return PartialView("~/Views/CompanyReport/ClassFinancial/Data.cshtml", lstClassFinancial);
        }
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // The PageIndex parameter is ignored, and the view is rendered without a model.
            return View("~/Views/CompanyReport/ClassFinancial/Index.cshtml");
        }
        /// <summary>
        /// Repeats Data's cookie and filter parsing line for line. A change to how a filter is read
        /// has to be made in both methods, or the export will stop matching the on-screen report.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Closed = "0", string Class_Suspend = "0", string Class_BeginDate = "", string Class_EndDate = "")
        {
            // This stream is replaced by the converter's result; if anything below throws, the report
            // page shows the error instead of a file.
            MemoryStream Excel = new MemoryStream();
            try
            {
                long CompanyRef = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyRef = long.Parse(cookie["CompanyID"]);
                    }
                }
                long? Class_Branch_Reff = null;
                if (Class_Branch_Ref != "0")
                {
                    Class_Branch_Reff = long.Parse(Class_Branch_Ref);
                }
                long? Class_Department_Reff = null;
                if (Class_Department_Ref != "0")
                {
                    Class_Department_Reff = long.Parse(Class_Department_Ref);
                }
                long? Class_Term_Reff = null;
                if (Class_Term_Ref != "0")
                {
                    Class_Term_Reff = long.Parse(Class_Term_Ref);
                }
                long? Course_CourseGroup_Reff = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    Course_CourseGroup_Reff = long.Parse(Course_CourseGroup_Ref);
                }
                long? Class_Course_Reff = null;
                if (Class_Course_Ref != "0")
                {
                    Class_Course_Reff = long.Parse(Class_Course_Ref);
                }
                long? Class_ClassType_Reff = null;
                if (Class_ClassType_Ref != "0")
                {
                    Class_ClassType_Reff = long.Parse(Class_ClassType_Ref);
                }
                long? Registration_Class_Reff = null;
                if (Registration_Class_Ref != "0")
                {
                    Registration_Class_Reff = long.Parse(Registration_Class_Ref);
                }
                long? Registration_Student_Reff = null;
                if (Registration_Student_Ref != "0")
                {
                    Registration_Student_Reff = long.Parse(Registration_Student_Ref);
                }
                long? Class_Teacher_Reff = null;
                if (Class_Teacher_Ref != "0")
                {
                    Class_Teacher_Reff = long.Parse(Class_Teacher_Ref);
                }
                bool? Class_Closedd = null;
                if (Class_Closed != "0")
                {
                    Class_Closedd = Class_Closed == "true" ? true : false;
                }
                bool? Class_Suspendd = null;
                if (Class_Suspend != "0")
                {
                    Class_Suspendd = Class_Suspend == "true" ? true : false;
                }
                DateTime? Class_BeginDatee = null;
                if (Class_BeginDate != "")
                {
                    Class_BeginDatee = GlobalFunctions.ConvertPersianDate(Class_BeginDate);
                }
                DateTime? Class_EndDatee = null;
                if (Class_EndDate != "")
                {
                    Class_EndDatee = GlobalFunctions.ConvertPersianDateTime(Class_EndDate, 23, 59, 59, 996);
                }

                // Asks for page 1 with int.MaxValue as the page size, so every matching row comes
                // back in a single DataTable instead of one screen's worth.
                DataTable dt = ClassFinancial.SelectAllClassFinancialReportDT(1, int.MaxValue, CompanyRef, Class_Branch_Reff, Class_Department_Reff, Class_Term_Reff, Course_CourseGroup_Reff, Class_Course_Reff, Class_ClassType_Reff, Registration_Class_Reff, Registration_Student_Reff, Class_Teacher_Reff, Class_Closedd, Class_Suspendd, Class_BeginDatee, Class_EndDatee);
                // Names the table before it is handed to the converter.
                dt.TableName = "Classes";

                // The three added string columns hold display text: Persian date strings and a
                // payment-type label. The source columns stay as they are and are simply not
                // listed among the headers below.
                dt.Columns.Add("BeginDate", System.Type.GetType("System.String"));
                dt.Columns.Add("EndDate", System.Type.GetType("System.String"));
                dt.Columns.Add("TeacherPaymentType", System.Type.GetType("System.String"));
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows whose source value is DBNull are skipped here, so the added display
                    // columns stay empty for those rows instead of throwing in Convert.ToDateTime
                    // or Convert.ToInt32.
                    if (dr["Class_BeginDate"] != DBNull.Value)
                    {
                        dr["BeginDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Class_BeginDate"]));
                    }

                    if (dr["Class_EndDate"] != DBNull.Value)
                    {
                        dr["EndDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Class_EndDate"]));
                    }

                    if (dr["ClassTeacherRel_PaymentType"] != DBNull.Value)
                    {
                        // The stored payment type is an integer code.
                        // GlobalFunctions.GetTeacherPaymentType turns it into the text shown in
                        // the export.
                        dr["TeacherPaymentType"] = GlobalFunctions.GetTeacherPaymentType(Convert.ToInt32(dr["ClassTeacherRel_PaymentType"]));
                    }
                }
                // Maps DataTable column names to the Persian header text passed to the converter.
                // The keys must match column names in dt exactly, including BeginDate, EndDate and
                // TeacherPaymentType added above; Class_BeginDate, Class_EndDate and
                // ClassTeacherRel_PaymentType are not listed.
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("Branch_Name", "شعبه");
                nvc.Add("Class_ID", "کد");
                nvc.Add("Course_Name", "دوره");
                nvc.Add("Teacher_FName", "نام استاد");
                nvc.Add("Teacher_LName", "نام خانوادگی استاد");
                nvc.Add("Term_Name", "ترم");
                nvc.Add("BeginDate", "آغاز");
                nvc.Add("EndDate", "پایان");
                nvc.Add("ClassType_Name", "نوع کلاس");
                nvc.Add("Registration_Salary", "شهریه");
                nvc.Add("Registration_Discount", "تخفیفات");
                nvc.Add("Registration_FinalSalary", "قابل پرداخت");
                nvc.Add("Registration_Paid", "پرداختی");
                nvc.Add("Registration_Remain", "مانده");
                nvc.Add("Registration_Count_FullSession", "تعداد همه جلسات");
                nvc.Add("Registration_Count_EverySession", "تعداد هر جلسه ای");
                nvc.Add("Registration_Count_MultiSession", "تعداد چند جلسه ای");
                nvc.Add("Registration_Count", "کل ثبت نام");
                nvc.Add("Registration_FinalSalary_FullSession", "شهریه همه جلسات");
                nvc.Add("Registration_FinalSalary_EverySession", "شهریه هر جلسه ای");
                nvc.Add("Registration_FinalSalary_MultiSession", "شهریه چند جلسه ای");
                nvc.Add("TeacherPaymentType", "نوع پرداخت");
                nvc.Add("ClassTeacherRel_Payment", "حق التدریس");
                nvc.Add("Class_SessionsHeld", "برگزار شده");
                nvc.Add("Class_PaymentPrice", "آموزانه قابل پرداخت");

                // The converter builds the workbook from the table and the header map, and returns
                // the stream that is sent below.
                Excel = DataTableToExcel.Convert(dt, nvc);

            }
            catch (Exception ex)
            {
                // On any failure the message is stored for the next request, because a redirect
                // follows.
                TempData["Error"] = ex.Message;
                // Redirects to Index with the original query string appended, so the filters the
                // user chose survive the round trip along with the error.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Streams the workbook with the ms-excel content type, under the download name
            // ClassFinancial.xlsx.
            return File(Excel, "application/ms-excel", "ClassFinancial.xlsx");
        }
    }

}
