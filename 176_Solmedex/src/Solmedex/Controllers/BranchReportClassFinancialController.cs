/*
 * Serves a paged class-financial report for users in the Branch role, plus a spreadsheet export of
 * the same report. Data and Excel accept the same filter strings, where "0" (or an empty date)
 * means no filter, and turn them into nullable values before querying ClassFinancial. The company
 * and branch scope come from the site's encrypted cookie; if the cookie is absent, both stay 0.
 * Data asks for a row count first so it can clamp the requested page, then fetches that page.
 * Excel fetches every row at once, adds display columns, and converts the table to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchReportClassFinancialController : Controller
    {
        /// <summary>
        /// Rows per page, used for both the count-based page total and the page fetch in Data so
        /// that the two agree.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Closed = "0", string Class_Suspend = "0", string Class_BeginDate = "", string Class_EndDate = "")
        {
            // Starts as an empty list so the partial view still gets a model if anything in the
            // try block throws.
            List<ClassFinancial> ClassFinancialViewModel = new List<ClassFinancial>();
            // Echoes every raw filter string back to the view, presumably so paging links can
            // resend the same filters.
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

            // Zeros set here are what the view sees when the try block fails before the real
            // values are assigned at the end.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // uid holds the BranchID value and cid the CompanyID value; each stays 0 when the
                // cookie or that key is missing or empty.
                long uid = 0;
                long cid = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                    {
                        // long.Parse throws on a non-numeric value; the catch below turns that
                        // into an error message and an empty report.
                        cid = long.Parse(decryptedCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(decryptedCookie["BranchID"]))
                    {
                        uid = long.Parse(decryptedCookie["BranchID"]);
                    }
                }

                // Each "0" sentinel becomes null, which the report query receives as "no filter".
                // Any other text must parse as a long, or the whole request falls into the catch.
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

                // Tri-state flag: "0" gives null (any status), "true" gives true, and any other
                // text, including "True" or "false", gives false.
                bool? Class_Closedd = null;
                if (Class_Closed != "0")
                {
                    Class_Closedd = Class_Closed == "true";
                }

                bool? Class_Suspendd = null;
                if (Class_Suspend != "0")
                {
                    Class_Suspendd = Class_Suspend == "true";
                }

                DateTime? Class_BeginDatee = null;
                if (Class_BeginDate != "")
                {
                    // The begin date is converted from a Persian date string to a DateTime.
                    Class_BeginDatee = GlobalFunctions.ConvertPersianDate(Class_BeginDate);
                }

                DateTime? Class_EndDatee = null;
                if (Class_EndDate != "")
                {
                    // The end date is converted with an explicit time of 23:59:59.996, so the
                    // bound covers the whole last day rather than only its midnight.
                    Class_EndDatee = GlobalFunctions.ConvertPersianDateTime(Class_EndDate, 23, 59, 59, 996);
                }

                // The count query takes exactly the same filters as the page query below, so the
                // page total matches the rows that can actually be fetched.
                int allPageCount = GlobalFunctions.GetPageCount(ClassFinancial.SelectAllClassFinancialReportCount(cid, uid, Class_Department_Reff, Class_Term_Reff, Course_CourseGroup_Reff, Class_Course_Reff, Class_ClassType_Reff, Registration_Class_Reff, Registration_Student_Reff, Class_Teacher_Reff, Class_Closedd, Class_Suspendd, Class_BeginDatee, Class_EndDatee), pageSize);
                int pageIndex = PageIndex;
                // The upper clamp must run before the lower one. With no matching rows,
                // allPageCount is 0, so a request for page 3 drops to 0 and is then raised to 1.
                // In the reverse order, pageIndex would stay at 0. With 4 pages, a request for
                // page 7 becomes 4.
                if (pageIndex > allPageCount)
                {
                    pageIndex = allPageCount;
                }
                if (pageIndex <= 0)
                {
                    pageIndex = 1;
                }
                // Uses the clamped pageIndex, not the raw PageIndex, so an out-of-range request
                // gets the last existing page.
                ClassFinancialViewModel = ClassFinancial.SelectAllClassFinancialReport(pageIndex, pageSize, cid, uid, Class_Department_Reff, Class_Term_Reff, Course_CourseGroup_Reff, Class_Course_Reff, Class_ClassType_Reff, Registration_Class_Reff, Registration_Student_Reff, Class_Teacher_Reff, Class_Closedd, Class_Suspendd, Class_BeginDatee, Class_EndDatee);

                ViewBag.PageCount = allPageCount;
                // Reports the clamped index, so the view highlights the page that was actually
                // returned.
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception except)
            {
                // The exception message is passed to the view through TempData. The partial view
                // is still returned, with whatever the model held when the exception was thrown.
                TempData["Error"] = except.Message;
            }
            return PartialView("~/Views/BranchReport/ClassFinancial/Data.cshtml", ClassFinancialViewModel);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // The page shell only; rows are loaded separately through Data. The PageIndex argument
            // is not used here.
            return View("~/Views/BranchReport/ClassFinancial/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Closed = "0", string Class_Suspend = "0", string Class_BeginDate = "", string Class_EndDate = "")
        {
            // If anything below fails, the report page shows the error instead of a file.
            MemoryStream stream = new MemoryStream();
            // Cookie reading and filter parsing repeat Data's steps exactly, so both actions scope
            // and filter rows the same way.
            try
            {
                long uid = 0;
                long cid = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                    {
                        cid = long.Parse(decryptedCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(decryptedCookie["BranchID"]))
                    {
                        uid = long.Parse(decryptedCookie["BranchID"]);
                    }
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
                    Class_Closedd = Class_Closed == "true";
                }

                bool? Class_Suspendd = null;
                if (Class_Suspend != "0")
                {
                    Class_Suspendd = Class_Suspend == "true";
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

                // Page 1 with int.MaxValue as the page size pulls the entire filtered result in
                // one call, returned as a DataTable instead of a list.
                System.Data.DataTable dt = ClassFinancial.SelectAllClassFinancialReportDT(1, int.MaxValue, cid, uid, Class_Department_Reff, Class_Term_Reff, Course_CourseGroup_Reff, Class_Course_Reff, Class_ClassType_Reff, Registration_Class_Reff, Registration_Student_Reff, Class_Teacher_Reff, Class_Closedd, Class_Suspendd, Class_BeginDatee, Class_EndDatee);
                // The table is named before it is converted.
                dt.TableName = "Classes";
                // Three string columns are appended to hold display text. The raw date and
                // payment-type columns stay in the table, and these new columns carry the
                // formatted versions.
                dt.Columns.Add("BeginDate", Type.GetType("System.String"));
                dt.Columns.Add("EndDate", Type.GetType("System.String"));
                dt.Columns.Add("TeacherPaymentType", Type.GetType("System.String"));
                foreach (System.Data.DataRow dataRow in dt.Rows)
                {
                    // DBNull checks leave the added cell empty rather than letting
                    // Convert.ToDateTime or Convert.ToInt32 fail on a null value.
                    if (dataRow["Class_BeginDate"] != DBNull.Value)
                    {
                        // Each stored date is rendered as a Persian date string for the sheet.
                        dataRow["BeginDate"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(dataRow["Class_BeginDate"]));
                    }
                    if (dataRow["Class_EndDate"] != DBNull.Value)
                    {
                        dataRow["EndDate"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(dataRow["Class_EndDate"]));
                    }

                    if (dataRow["ClassTeacherRel_PaymentType"] != DBNull.Value)
                    {
                        // The numeric payment-type code is mapped to its display label through
                        // GetTeacherPaymentType.
                        dataRow["TeacherPaymentType"] = QuameTia.GlobalFunctions.GetTeacherPaymentType(Convert.ToInt32(dataRow["ClassTeacherRel_PaymentType"]));
                    }
                }

                // Maps DataTable column names to the header text for the sheet. Keys must match
                // column names in dt, including the three added above (BeginDate, EndDate,
                // TeacherPaymentType), not the raw Class_BeginDate and Class_EndDate.
                System.Collections.Specialized.NameValueCollection collection = new System.Collections.Specialized.NameValueCollection();
                collection.Add("Class_ID", "کد");
                collection.Add("Course_Name", "دوره");
                collection.Add("Teacher_FName", "نام استاد");
                collection.Add("Teacher_LName", "نام خانوادگی استاد");
                collection.Add("Term_Name", "ترم");
                collection.Add("BeginDate", "آغاز");
                collection.Add("EndDate", "پایان");
                collection.Add("ClassType_Name", "نوع کلاس");
                collection.Add("Registration_Salary", "شهریه");
                collection.Add("Registration_Discount", "تخفیفات");
                collection.Add("Registration_FinalSalary", "قابل پرداخت");
                collection.Add("Registration_Paid", "پرداختی");
                collection.Add("Registration_Remain", "مانده");
                collection.Add("Registration_Count_FullSession", "تعداد همه جلسات");
                collection.Add("Registration_Count_EverySession", "تعداد هر جلسه ای");
                collection.Add("Registration_Count_MultiSession", "تعداد چند جلسه ای");
                collection.Add("Registration_Count", "کل ثبت نام");
                collection.Add("Registration_FinalSalary_FullSession", "شهریه همه جلسات");
                collection.Add("Registration_FinalSalary_EverySession", "شهریه هر جلسه ای");
                collection.Add("Registration_FinalSalary_MultiSession", "شهریه چند جلسه ای");
                collection.Add("TeacherPaymentType", "نوع پرداخت");
                collection.Add("ClassTeacherRel_Payment", "حق التدریس");
                collection.Add("Class_SessionsHeld", "برگزار شده");
                collection.Add("Class_PaymentPrice", "آموزانه قابل پرداخت");
                // The converter receives both the table and the header map. Its result replaces
                // the empty stream created before the try block.
                stream = DataTableToExcel.Convert(dt, collection);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirects to Index with the original query string appended, so the report page
                // can show the stored error with the same filters still in place.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The file is sent with an "application/ms-excel" content type and a fixed download
            // name ending in .xlsx.
            return File(stream, "application/ms-excel", "ClassFinancial.xlsx");
        }
    }
}
