/*
 * Serves a company-scoped teacher report. Index renders the filter page with country, diploma and
 * religion lists. Data returns one page of matching teachers as a partial view, and Excel exports
 * every matching teacher as a spreadsheet. Data and Excel take the same filter strings, treat "0"
 * or "" as no filter, and convert the rest to nullable typed values before calling the
 * BranchCustomer query methods. Each action reads the company id from the decrypted "Solmedex"
 * cookie, defaulting to 0, and passes it to its queries. Failures are caught and their message is
 * put in TempData["Error"]; Data and Index still render, while Excel redirects back to Index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// All three actions require the Company role.
    /// </summary>
    public class CompanyReportTeacherController : Controller
    {
        /// <summary>
        /// Rows per page for Data. It is used both as the query page size and as the input to
        /// GetPageCount, so changing it changes both together.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Returns one page of the teacher report. Each filter arrives as a string, and the ViewBag
        /// copies hand the raw filter values back to the view unchanged.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string CustomerBranchRel_Branch_Ref = "0", string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "", string Customer_FName = "",
            string Customer_LName = "", string Customer_MarriageType = "0", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Diploma_Ref = "0", string Customer_BirthDay = "",
            string Customer_MarriageDate = "", string Customer_Active = "0", string Teacher_HasClass = "0", string Course_Department_Ref = "0", string CourseTeacherRel_Course_Ref = "0")
        {
            List<BranchCustomer> teacherList = new List<BranchCustomer>();
            ViewBag.CustomerBranchRel_Branch_Ref = CustomerBranchRel_Branch_Ref;
            ViewBag.CustomerGroup_ID = CustomerGroup_ID;
            ViewBag.CustomerBranchRel_Code = CustomerBranchRel_Code;
            ViewBag.Customer_FName = Customer_FName;
            ViewBag.Customer_LName = Customer_LName;
            ViewBag.Customer_MarriageType = Customer_MarriageType;
            ViewBag.Customer_Country_Ref = Customer_Country_Ref;
            ViewBag.Customer_Religion_Ref = Customer_Religion_Ref;
            ViewBag.Customer_Diploma_Ref = Customer_Diploma_Ref;
            ViewBag.Customer_BirthDay = Customer_BirthDay;
            ViewBag.Customer_MarriageDate = Customer_MarriageDate;
            ViewBag.Customer_Active = Customer_Active;
            ViewBag.Teacher_HasClass = Teacher_HasClass;
            ViewBag.Course_Department_Ref = Course_Department_Ref;
            ViewBag.CourseTeacherRel_Course_Ref = CourseTeacherRel_Course_Ref;

            // These defaults reach the view if anything below throws, so the pager sees zero pages
            // rather than unset values.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // CompanyID stays 0 when the cookie is absent or holds no CompanyID. A non-numeric
                // value makes long.Parse throw, which ends in the catch below.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                // The branch filter has no sentinel check: "0" is parsed and passed as 0, and a
                // non-numeric value throws FormatException and leaves teacherList empty.
                long Customer_BranchID = long.Parse(CustomerBranchRel_Branch_Ref);
                // Each block below turns the form's no-filter sentinel ("0" for selects, "" for
                // text) into null and otherwise parses or copies the value.
                long? GroupID = null;
                if (CustomerGroup_ID != "0")
                    GroupID = long.Parse(CustomerGroup_ID);
                string BranchCode = null;
                if (CustomerBranchRel_Code != "")
                    BranchCode = CustomerBranchRel_Code;
                string Customer_FullName = null;
                if (Customer_FName != "")
                    Customer_FullName = Customer_FName;
                // The Customer_LName value is passed in the Customer_Father argument position of
                // the query.
                string Customer_Father = null;
                if (Customer_LName != "")
                    Customer_Father = Customer_LName;
                byte? MarriageType = null;
                if (Customer_MarriageType != "0")
                    MarriageType = byte.Parse(Customer_MarriageType);
                long? Customer_Country_RefID = null;
                if (Customer_Country_Ref != "0")
                    Customer_Country_RefID = long.Parse(Customer_Country_Ref);
                long? Customer_Religion_RefID = null;
                if (Customer_Religion_Ref != "0")
                    Customer_Religion_RefID = long.Parse(Customer_Religion_Ref);
                long? Customer_Diploma_RefID = null;
                if (Customer_Diploma_Ref != "0")
                    Customer_Diploma_RefID = long.Parse(Customer_Diploma_Ref);
                string Customer_BirthDay1 = null;
                if (Customer_BirthDay != "")
                    Customer_BirthDay1 = Customer_BirthDay;
                string Customer_MarriageDate1 = null;
                if (Customer_MarriageDate != "")
                    Customer_MarriageDate1 = Customer_MarriageDate;
                // Any value other than "0" becomes a boolean filter: exactly "true" gives true,
                // and every other string, including "True", gives false.
                bool? Customer_Active1 = null;
                if (Customer_Active != "0")
                    Customer_Active1 = Customer_Active == "true";
                // Teacher_HasClass feeds the BranchCustomer_IsTeacher argument with the same
                // "0"/"true" rule.
                bool? BranchCustomer_IsTeacher = null;
                if (Teacher_HasClass != "0")
                    BranchCustomer_IsTeacher = Teacher_HasClass == "true";
                long? Course_Department_RefID = null;
                if (Course_Department_Ref != "0")
                    Course_Department_RefID = long.Parse(Course_Department_Ref);
                long? CourseTeacherRel_Course_RefID = null;
                if (CourseTeacherRel_Course_Ref != "0")
                    CourseTeacherRel_Course_RefID = long.Parse(CourseTeacherRel_Course_Ref);

                // Page numbers below 1 are raised to 1 before the first query.
                int CPageIndex = PageIndex;
                if (CPageIndex <= 0)
                    CPageIndex = 1;
                // Filled through ref by SelectAllTeacherReport, then passed with pageSize to
                // GetPageCount.
                int CPageCount = 0;
                teacherList = BranchCustomer.SelectAllTeacherReport(CPageIndex, pageSize, ref CPageCount, Customer_BranchID, (byte)Pub_UserDB.enumUserType.Teacher, GroupID, BranchCode, Customer_FullName, Customer_Father, MarriageType, Customer_Country_RefID, Customer_Religion_RefID, Customer_Diploma_RefID, Customer_BirthDay1, Customer_MarriageDate1, Customer_Active1, BranchCustomer_IsTeacher, Course_Department_RefID, CourseTeacherRel_Course_RefID, CompanyID);
                int PageCount = GlobalFunctions.GetPageCount(CPageCount, pageSize);
                // When the requested page is past the last one, the query runs again for the last
                // page; for example, PageIndex 7 with PageCount 3 refetches page 3. With PageCount
                // 0 the index is kept and the empty result stands.
                if (CPageIndex > PageCount && PageCount > 0)
                {
                    CPageIndex = PageCount;
                    teacherList = BranchCustomer.SelectAllTeacherReport(CPageIndex, pageSize, ref CPageCount, Customer_BranchID, (byte)Pub_UserDB.enumUserType.Teacher, GroupID, BranchCode, Customer_FullName, Customer_Father, MarriageType, Customer_Country_RefID, Customer_Religion_RefID, Customer_Diploma_RefID, Customer_BirthDay1, Customer_MarriageDate1, Customer_Active1, BranchCustomer_IsTeacher, Course_Department_RefID, CourseTeacherRel_Course_RefID, CompanyID);
                }
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = CPageIndex;
            }
            catch (Exception ex)
            {
                // The exception message goes to TempData and the partial view still renders, with
                // the empty list and the zero paging values set above.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyReport/Teacher/Data.cshtml", teacherList);
        }

        /// <summary>
        /// Renders the filter page. Countries are loaded without a company filter, while diplomas
        /// and religions are loaded for the cookie's CompanyID. If a load throws, the model keeps
        /// whatever lists were set before it.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            CustomerModel M = new CustomerModel();

            ViewBag.PageIndex = PageIndex;
            // GroupID starts at 0, the same value Data and Excel read as no group filter.
            ViewBag.GroupID = 0;

            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                M.CountryList = Pub_Country.SelectAllPub_Country();
                M.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(CompanyID);
                M.ReligionList = Pub_Religion.SelectAllPub_Religion(CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/CompanyReport/Teacher/Index.cshtml", M);
        }

        /// <summary>
        /// Exports every teacher matching the same filters as Data, without paging, as an Excel
        /// file. The filter parsing below repeats Data's, so the two must change together for the
        /// export to match the on-screen report.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string CustomerBranchRel_Branch_Ref = "0", string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "", string Customer_FName = "",
            string Customer_LName = "", string Customer_MarriageType = "0", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Diploma_Ref = "0", string Customer_BirthDay = "",
            string Customer_MarriageDate = "", string Customer_Active = "0", string Teacher_HasClass = "0", string Course_Department_Ref = "0", string CourseTeacherRel_Course_Ref = "0")
        {
            // Replaced by the converter's stream on success; it is returned only when no exception
            // occurred.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                long Customer_BranchID = long.Parse(CustomerBranchRel_Branch_Ref);
                long? GroupID = null;
                if (CustomerGroup_ID != "0")
                    GroupID = long.Parse(CustomerGroup_ID);
                string BranchCode = null;
                if (CustomerBranchRel_Code != "")
                    BranchCode = CustomerBranchRel_Code;
                string Customer_FullName = null;
                if (Customer_FName != "")
                    Customer_FullName = Customer_FName;
                string Customer_Father = null;
                if (Customer_LName != "")
                    Customer_Father = Customer_LName;
                byte? MarriageType = null;
                if (Customer_MarriageType != "0")
                    MarriageType = byte.Parse(Customer_MarriageType);
                long? Customer_Country_RefID = null;
                if (Customer_Country_Ref != "0")
                    Customer_Country_RefID = long.Parse(Customer_Country_Ref);
                long? Customer_Religion_RefID = null;
                if (Customer_Religion_Ref != "0")
                    Customer_Religion_RefID = long.Parse(Customer_Religion_Ref);
                long? Customer_Diploma_RefID = null;
                if (Customer_Diploma_Ref != "0")
                    Customer_Diploma_RefID = long.Parse(Customer_Diploma_Ref);
                string Customer_BirthDay1 = null;
                if (Customer_BirthDay != "")
                    Customer_BirthDay1 = Customer_BirthDay;
                string Customer_MarriageDate1 = null;
                if (Customer_MarriageDate != "")
                    Customer_MarriageDate1 = Customer_MarriageDate;
                bool? Customer_Active1 = null;
                if (Customer_Active != "0")
                    Customer_Active1 = Customer_Active == "true";
                bool? BranchCustomer_IsTeacher = null;
                if (Teacher_HasClass != "0")
                    BranchCustomer_IsTeacher = Teacher_HasClass == "true";
                long? Course_Department_RefID = null;
                if (Course_Department_Ref != "0")
                    Course_Department_RefID = long.Parse(Course_Department_Ref);
                long? CourseTeacherRel_Course_RefID = null;
                if (CourseTeacherRel_Course_Ref != "0")
                    CourseTeacherRel_Course_RefID = long.Parse(CourseTeacherRel_Course_Ref);

                // SelectAllTeacherReportDT takes the filters without page arguments, so the export
                // covers all matching rows.
                DataTable dt = BranchCustomer.SelectAllTeacherReportDT(Customer_BranchID, (byte)Pub_UserDB.enumUserType.Teacher, GroupID, BranchCode, Customer_FullName, Customer_Father, MarriageType, Customer_Country_RefID, Customer_Religion_RefID, Customer_Diploma_RefID, Customer_BirthDay1, Customer_MarriageDate1, Customer_Active1, BranchCustomer_IsTeacher, Course_Department_RefID, CourseTeacherRel_Course_RefID, CompanyID);
                dt.TableName = "Teachers";
                // Three display columns are added as strings and filled for each row from the raw
                // Customer_BirthDay, Customer_Sex and Customer_MarriageType columns.
                dt.Columns.Add("Birthday", Type.GetType("System.String"));
                dt.Columns.Add("Sex", Type.GetType("System.String"));
                dt.Columns.Add("MarriageType", Type.GetType("System.String"));
                foreach (DataRow dr in dt.Rows)
                {
                    // A null birth date leaves Birthday as DBNull instead of being converted.
                    if (dr["Customer_BirthDay"] != DBNull.Value)
                        dr["Birthday"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Customer_BirthDay"]));
                    dr["Sex"] = GlobalFunctions.GetSex(dr["Customer_Sex"]);
                    dr["MarriageType"] = GlobalFunctions.GetMarriageType(dr["Customer_MarriageType"]);
                }

                // Keys are dt column names, including the three columns added above; values are
                // the header labels passed with the table to DataTableToExcel.Convert. Raw columns
                // such as Customer_BirthDay and Customer_Sex are not named here.
                System.Collections.Specialized.NameValueCollection Columns = new System.Collections.Specialized.NameValueCollection();
                Columns.Add("Branch_Name", "شعبه");
                Columns.Add("CustomerBranchRel_Code", "کد پرسنلی");
                Columns.Add("Customer_FName", "نام");
                Columns.Add("Customer_LName", "نام خانوادگی");
                Columns.Add("Customer_Phone", "تلفن");
                Columns.Add("Customer_Mobile", "موبایل");
                Columns.Add("Customer_Father", "نام پدر");
                Columns.Add("Customer_NCode", "کد ملی");
                Columns.Add("Customer_Shsh", "شماره شناسنامه");
                Columns.Add("Birthday", "تاریخ تولد");
                Columns.Add("Customer_BirthLocation", "محل تولد");
                Columns.Add("Sex", "جنسیت");
                Columns.Add("MarriageType", "وضعیت تاهل");
                Columns.Add("Customer_Address", "آدرس");
                Columns.Add("Customer_Description", "شرح");
                ms = DataTableToExcel.Convert(dt, Columns);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The redirect appends the current query string to the Index URL, and the message
                // stays in TempData for the next request.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The stream is sent for download under the name Teachers.xlsx with the
            // application/ms-excel content type.
            return File(ms, "application/ms-excel", "Teachers.xlsx");
        }
    }
}
