/*
 * Serves a registration report for company users. Index renders the report page, Data returns one
 * page of filtered registrations as a partial view, and Excel exports every matching row as a
 * spreadsheet. Data and Excel accept the same filter strings, where "0" (and for some fields an
 * empty string) means no filter. Each converts them to nullable values and passes them, together
 * with the company id read from the cookie, to the Registration queries. Data runs a count query
 * first so it can clamp the requested page, then fetches that page. Excel fetches all rows as a
 * DataTable, adds display columns and maps columns to Persian headers.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.IO;
using QuameTia;
using BotDetect.Web.Mvc;
using System.Collections.Specialized;
using System.Drawing.Drawing2D;

namespace Solmedex.Controllers
{
    public class CompanyReportRegistrationController : Controller
    {
        /// <summary>
        /// Rows per page in Data. It is passed to both the page-count calculation and the page
        /// query, so the two always agree on page size.
        /// </summary>
        int pageSize = 10;



        /// <summary>
        /// Returns one page of the report. Every filter is copied into ViewBag before anything is
        /// parsed, so the partial view can show the chosen filters even when parsing or querying
        /// throws. Any exception is caught, its message goes to TempData["Error"], and an empty
        /// list is rendered.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1,
                string Class_Branch_Ref = "0", string Class_Department_Ref = "0",
                string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
                string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0",
                string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0",
                string Registration_RegDateFrom = "", string Registration_RegDateTo = "",
                string Registration_Canceled = "0", string Registration_Suspended = "0", string Customer_Active = "0",
                string CustomerTagRel_Tag_Ref = "0",
                string CustomerBranchRel_MarketingType_Ref = "0",
                string Registration_FromWeb = "0", string Registration_Status = "0",
                string Registration_User_Ref = "0"

            )
        {
            // Starts empty, so a failed query still hands the view an empty model rather than
            // null.
            List<Registration> Registrations = new List<Registration>();
            ViewBag.Class_Branch_Ref = Class_Branch_Ref; ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.Class_Sex = Class_Sex;
            ViewBag.Customer_Sex = Customer_Sex;
            ViewBag.Registration_RegDateFrom = Registration_RegDateFrom;
            ViewBag.Registration_RegDateTo = Registration_RegDateTo;
            ViewBag.Registration_Canceled = Registration_Canceled;
            ViewBag.Registration_Suspended = Registration_Suspended;
            ViewBag.Customer_Active = Customer_Active;
            ViewBag.CustomerTagRel_Tag_Ref = CustomerTagRel_Tag_Ref;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.Registration_FromWeb = Registration_FromWeb;
            ViewBag.Registration_Status = Registration_Status;
            ViewBag.Registration_User_Ref = Registration_User_Ref;
            // These defaults remain if the try block throws, so the view then sees zero pages.
            ViewBag.PageCount = 0; ViewBag.PageIndex = 0;
            try
            {
                // The company comes from the encrypted "Solmedex" cookie, not from the request
                // parameters, so every query is scoped to the signed-in company. If the cookie or
                // its CompanyID is missing, CompanyRef stays 0.
                long CompanyRef = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // A CompanyID that is not a number makes long.Parse throw. The catch below
                    // then reports the message and renders an empty list.
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyRef = long.Parse(cookie["CompanyID"]);
                }

                long? Class_Branch = null;
                // For the id filters only the exact string "0" means no filter. Any other text,
                // including an empty string, goes to long.Parse and must be a valid number, or the
                // catch block takes over.
                if (Class_Branch_Ref != "0") Class_Branch = long.Parse(Class_Branch_Ref);
                long? Class_Department = null;
                if (Class_Department_Ref != "0") Class_Department = long.Parse(Class_Department_Ref);
                string Class_Term = null;
                // The term filter stays a string and is never parsed; both "" and "0" leave it
                // null.
                if (Class_Term_Ref != "" && Class_Term_Ref != "0") Class_Term = Class_Term_Ref;
                long? Course_CourseGroup = null;
                if (Course_CourseGroup_Ref != "0") Course_CourseGroup = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course = null;
                if (Class_Course_Ref != "0") Class_Course = long.Parse(Class_Course_Ref);
                long? Registration_Class = null;
                if (Registration_Class_Ref != "0") Registration_Class = long.Parse(Registration_Class_Ref);
                long? Class_ClassType = null;
                if (Class_ClassType_Ref != "0") Class_ClassType = long.Parse(Class_ClassType_Ref);
                long? Registration_Student = null;
                if (Registration_Student_Ref != "0") Registration_Student = long.Parse(Registration_Student_Ref);
                long? Class_Teacher = null;
                if (Class_Teacher_Ref != "0") Class_Teacher = long.Parse(Class_Teacher_Ref);
                int? Class_Sex1 = null;
                // Class sex is parsed as int and customer sex as byte. Both treat "" or "0" as no
                // filter, and a customer sex value above 255 throws OverflowException.
                if (Class_Sex != "" && Class_Sex != "0") Class_Sex1 = int.Parse(Class_Sex);
                byte? Customer_Sex1 = null;
                if (Customer_Sex != "" && Customer_Sex != "0") Customer_Sex1 = byte.Parse(Customer_Sex);
                bool? Registration_Canceled1 = null;
                // Three-state flag: "0" leaves it null (no filter), "true" gives true, and any
                // other text, such as "false", gives false. The same rule applies to the flags
                // below.
                if (Registration_Canceled != "0") Registration_Canceled1 = Registration_Canceled == "true";
                bool? Registration_Suspended1 = null;
                if (Registration_Suspended != "0") Registration_Suspended1 = Registration_Suspended == "true";
                bool? Customer_Active1 = null;
                if (Customer_Active != "0") Customer_Active1 = Customer_Active == "true";

                DateTime? Registration_RegDateFrom1 = null; DateTime? Registration_RegDateTo1 = null;
                // The start date is converted from the Persian calendar as a date with no time
                // part.
                if (Registration_RegDateFrom != "") Registration_RegDateFrom1 = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                // The end date gets 23:59:59.996 as its time, so registrations made during that
                // last day still match. For example, the same date in both fields covers that
                // whole day.
                if (Registration_RegDateTo != "") Registration_RegDateTo1 = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);

                long? CustomerTagRel_Tag = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    CustomerTagRel_Tag = long.Parse(CustomerTagRel_Tag_Ref);
                long? CustomerBranchRel_MarketingType = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType = long.Parse(CustomerBranchRel_MarketingType_Ref);
                bool? Registration_FromWeb1 = null;
                if (Registration_FromWeb != "0")
                    Registration_FromWeb1 = Registration_FromWeb == "true";
                long? Registration_User_Ref1 = null;
                if (Registration_User_Ref != "0")
                    Registration_User_Ref1 = long.Parse(Registration_User_Ref);
                int PgIndex = PageIndex;
                // The count query receives the same filters in the same order as the page query
                // below, and GetPageCount turns the count and pageSize into a number of pages. The
                // null argument sits where Excel passes its top-score filter, so Data never
                // filters on it. Registration_Status has no "0" sentinel: it is always
                // byte-parsed, so "0" is sent as status 0 and empty text throws.
                int PgCount = GlobalFunctions.GetPageCount(
                    Registration.SelectAllRegistrationReportCount(
                    CompanyRef, Class_Branch, Class_Department,
                    Class_Term,
                    Course_CourseGroup, Class_Course,
                    Registration_Class, Class_ClassType, Registration_Student,
                    Class_Teacher, Class_Sex1, Registration_RegDateFrom1, Registration_RegDateTo1,
                    Registration_Canceled1, Registration_Suspended1, Customer_Active1,
                    null,
                    CustomerTagRel_Tag, CustomerBranchRel_MarketingType,
                    Registration_FromWeb1,
                    byte.Parse(Registration_Status), Customer_Sex1,Registration_User_Ref1), pageSize);
                // These clamps must run in this order. With PageIndex 7 and 3 pages the index
                // becomes 3. With no rows, PgCount is 0, so the first clamp sets it to 0 and the
                // second raises it to 1.
                if (PgIndex > PgCount) PgIndex = PgCount;
                if (PgIndex <= 0) PgIndex = 1;
                // The arguments must mirror the count call exactly; otherwise the page count and
                // the rows on each page would describe different result sets.
                Registrations = Registration.SelectAllRegistrationReport(PgIndex, pageSize, CompanyRef,
                        Class_Branch, Class_Department,
                        Class_Term,
                        Course_CourseGroup, Class_Course,
                        Registration_Class, Class_ClassType, Registration_Student,
                        Class_Teacher, Class_Sex1, Registration_RegDateFrom1, Registration_RegDateTo1,
                        Registration_Canceled1, Registration_Suspended1, Customer_Active1,
                        null,
                        CustomerTagRel_Tag, CustomerBranchRel_MarketingType,
                        Registration_FromWeb1,
                        byte.Parse(Registration_Status), Customer_Sex1, Registration_User_Ref1);
                // Page values are published only after both queries succeed.
                ViewBag.PageCount = PgCount; ViewBag.PageIndex = PgIndex;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            // The view is given by full path because it lives under CompanyReport/Registration,
            // not under a folder named after this controller.
            return PartialView("~/Views/CompanyReport/Registration/Data.cshtml", Registrations);
        }

        /// <summary>
        /// Runs no query itself; it only passes the requested page index to the report page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/CompanyReport/Registration/Index.cshtml");
        }

        /// <summary>
        /// Takes the same filters as Data plus Registration_TopScore. That filter uses an empty
        /// string, not "0", as its no-filter value.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(
             string Class_Branch_Ref = "0", string Class_Department_Ref = "0",
                string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
                string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0",
                string Class_Teacher_Ref = "0", string Class_Sex = "0", string Customer_Sex = "0",
                string Registration_RegDateFrom = "", string Registration_RegDateTo = "",
                string Registration_Canceled = "0", string Registration_Suspended = "0", string Customer_Active = "0",
                string Registration_TopScore="",
                string CustomerTagRel_Tag_Ref = "0",
                string CustomerBranchRel_MarketingType_Ref = "0",
                string Registration_FromWeb = "0", string Registration_Status = "0",
                string Registration_User_Ref = "0")
        {
            // If the export fails, the report page shows the error and no file is sent.
            MemoryStream ReportStream = new MemoryStream();
            try
            {
                // The company scoping is the same as in Data, so an export covers only the
                // signed-in company's registrations.
                long CompanyRef = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyRef = long.Parse(cookie["CompanyID"]);
                }

                long? Class_Branch = null;
                if (Class_Branch_Ref != "0") Class_Branch = long.Parse(Class_Branch_Ref);
                long? Class_Department = null;
                if (Class_Department_Ref != "0") Class_Department = long.Parse(Class_Department_Ref);
                string Class_Term = null;
                // As in Data, both an empty value and "0" mean "all terms" here.
                if (Class_Term_Ref != "" && Class_Term_Ref != "0") Class_Term = Class_Term_Ref;
                long? Course_CourseGroup = null;
                if (Course_CourseGroup_Ref != "0") Course_CourseGroup = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course = null;
                if (Class_Course_Ref != "0") Class_Course = long.Parse(Class_Course_Ref);
                long? Registration_Class = null;
                if (Registration_Class_Ref != "0") Registration_Class = long.Parse(Registration_Class_Ref);
                long? Class_ClassType = null;
                if (Class_ClassType_Ref != "0") Class_ClassType = long.Parse(Class_ClassType_Ref);
                long? Registration_Student = null;
                if (Registration_Student_Ref != "0") Registration_Student = long.Parse(Registration_Student_Ref);
                long? Class_Teacher = null;
                if (Class_Teacher_Ref != "0") Class_Teacher = long.Parse(Class_Teacher_Ref);
                int? Class_Sex1 = null;
                if (Class_Sex != "" && Class_Sex != "0") Class_Sex1 = int.Parse(Class_Sex);
                byte? Customer_Sex1 = null;
                if (Customer_Sex != "" && Customer_Sex != "0") Customer_Sex1 = byte.Parse(Customer_Sex);
                bool? Registration_Canceled1 = null;
                if (Registration_Canceled != "0") Registration_Canceled1 = Registration_Canceled == "true";
                bool? Registration_Suspended1 = null;
                if (Registration_Suspended != "0") Registration_Suspended1 = Registration_Suspended == "true";
                bool? Customer_Active1 = null;
                if (Customer_Active != "0") Customer_Active1 = Customer_Active == "true";
                bool? Registration_TopScore1 = null;
                // Here only "" means no filter, so "0" becomes false rather than null, unlike the
                // other flags.
                if (Registration_TopScore != "") Registration_TopScore1 = Registration_TopScore == "true";


                DateTime? Registration_RegDateFrom1 = null; DateTime? Registration_RegDateTo1 = null;
                if (Registration_RegDateFrom != "") Registration_RegDateFrom1 = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                if (Registration_RegDateTo != "") Registration_RegDateTo1 = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
               
                
                long? CustomerTagRel_Tag = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    CustomerTagRel_Tag = long.Parse(CustomerTagRel_Tag_Ref);
                long? CustomerBranchRel_MarketingType = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType = long.Parse(CustomerBranchRel_MarketingType_Ref);
                bool? Registration_FromWeb1 = null;
                if (Registration_FromWeb != "0")
                    Registration_FromWeb1 = Registration_FromWeb == "true";
                long? Registration_User_Ref1 = null;
                if (Registration_User_Ref != "0")
                    Registration_User_Ref1 = long.Parse(Registration_User_Ref);
                // Asking for page 1 with int.MaxValue rows returns every matching row in one page,
                // so no count query is needed.
                DataTable dt = Registration.SelectAllRegistrationReportDT(1, int.MaxValue, CompanyRef,
                        Class_Branch, Class_Department,
                        Class_Term,
                        Course_CourseGroup, Class_Course,
                        Registration_Class, Class_ClassType, Registration_Student,
                        Class_Teacher, Class_Sex1, Registration_RegDateFrom1, Registration_RegDateTo1,
                        Registration_Canceled1, Registration_Suspended1, Customer_Active1,
                        Registration_TopScore1, 
                        CustomerTagRel_Tag, CustomerBranchRel_MarketingType,
                        Registration_FromWeb1,
                        byte.Parse(Registration_Status), Customer_Sex1,Registration_User_Ref1);
                dt.TableName = "Registration";
                // Two extra text columns are added for display: RegDate holds the Persian-calendar
                // registration date and User_Name the combined user name. Both are filled row by
                // row below.
                dt.Columns.Add("RegDate"); dt.Columns.Add("User_Name");
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows with no registration date keep RegDate empty instead of failing in
                    // Convert.ToDateTime.
                    if (dr["Registration_RegDate"] != DBNull.Value) dr["RegDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Registration_RegDate"]));
                    // The name is set only when both parts are present; a row with a first name
                    // but no last name gets no User_Name.
                    if (dr["User_FName"] != DBNull.Value && dr["User_LName"] != DBNull.Value)
                        dr["User_Name"] = dr["User_FName"].ToString() + " " + dr["User_LName"].ToString();
                }
                // Keys are DataTable column names and values are the Persian header texts for the
                // spreadsheet. RegDate and User_Name refer to the columns added above, so renaming
                // those columns requires changing these keys too.
                NameValueCollection fieldList = new NameValueCollection();
                fieldList.Add("Branch_Name", "شعبه");
                fieldList.Add("Student_FName", "نام");
                fieldList.Add("Student_LName", "نام خانوادگی");
                fieldList.Add("Student_NCode", "کد ملی");
                fieldList.Add("Registration_Class_Ref", "کد کلاس");
                fieldList.Add("Term_Name", "ترم");
                fieldList.Add("Course_Name", "دوره");
                fieldList.Add("Class_Property", "شناسه");
                fieldList.Add("Class_Title", "عنوان");
                fieldList.Add("Class_SessionCount", "تعداد جلسات کلاس");
                fieldList.Add("Registration_Salary", "شهریه ثبت نام");
                fieldList.Add("Registration_SessionSalary", "شهریه جلسات");
                fieldList.Add("Registration_SessionCount", "تعداد جلسه");
                fieldList.Add("RegDate", "تاریخ ثبت نام");
                fieldList.Add("Student_Phone", "تلفن");
                fieldList.Add("Student_Mobile", "موبایل");
                fieldList.Add("Student_FatherPhone","تلفن پدر");
                fieldList.Add("Student_MotherMobile","تلفن مادر");
                fieldList.Add("User_Name","کاربر");
                // The converter's stream replaces the empty MemoryStream created at the top of the
                // method.
                ReportStream = DataTableToExcel.Convert(dt, fieldList);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The redirect appends the original query string so the report page reopens with
                // the same filters, and TempData keeps the error message across the redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Sent as a download named Registration.xlsx with the content type given here.
            return File(ReportStream, "application/ms-excel", "Registration.xlsx");
        }
    }
}
