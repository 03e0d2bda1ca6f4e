/*
 * Serves a branch-level discount report in three forms: Index loads discount types for the filter
 * page, Data returns one page of filtered report rows as a partial view, and Excel exports every
 * matching row as a spreadsheet. Each action reads the company and branch IDs from the decrypted
 * "Solmedex" cookie. Data and Excel turn the same nine string filters into nullable values in the
 * same way, so a change to one conversion should be mirrored in the other. Errors are caught and
 * reported through TempData["Error"] rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchReportDiscountController : Controller
    {
        /// <summary>
        /// Rows per page for Data; Excel does not use it and asks for all rows instead.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Each filter is copied into ViewBag before any parsing, so the view can show the chosen
        /// filters again even when parsing or the query fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string RegistrationDiscount_DiscountType_Ref = "0", string DiscountType_Type = "0")
        {
            List<DiscountReport> lstReport = new List<DiscountReport>();
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.RegistrationDiscount_DiscountType_Ref = RegistrationDiscount_DiscountType_Ref;
            ViewBag.DiscountType_Type = DiscountType_Type;

            // PageCount and PageIndex start at 0 and are replaced only after both queries succeed,
            // so a failed request renders with zero pages and an empty list.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long branchID = 0;
                long CompanyID = 0;
                // Without the cookie, or with an empty value, the ID stays 0 and is still passed
                // to the queries; a non-numeric value makes Int64.Parse throw, which falls into
                // the catch.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                        CompanyID = Int64.Parse(decryptedCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(decryptedCookie["BranchID"]))
                        branchID = Int64.Parse(decryptedCookie["BranchID"]);
                }

                // A filter of "0" means no filter and becomes null; any other value must parse as
                // a number, e.g. "15" gives 15, while "abc" throws FormatException and the whole
                // request ends in the catch.
                long? Class_Department_RefNull = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefNull = Int64.Parse(Class_Department_Ref);

                long? Class_Term_RefNull = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefNull = Int64.Parse(Class_Term_Ref);

                long? Course_CourseGroup_RefNull = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefNull = Int64.Parse(Course_CourseGroup_Ref);

                long? Class_Course_RefNull = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefNull = Int64.Parse(Class_Course_Ref);

                long? Registration_Class_RefNull = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefNull = Int64.Parse(Registration_Class_Ref);

                long? Class_ClassType_RefNull = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_RefNull = Int64.Parse(Class_ClassType_Ref);

                long? Registration_Student_RefNull = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_RefNull = Int64.Parse(Registration_Student_Ref);

                long? RegistrationDiscount_DiscountType_RefNull = null;
                if (RegistrationDiscount_DiscountType_Ref != "0")
                    RegistrationDiscount_DiscountType_RefNull = Int64.Parse(RegistrationDiscount_DiscountType_Ref);

                // Unlike the ID filters, only the literal "All" leaves this null; the default "0"
                // is parsed and passed on as type 0.
                int? DiscountType_TypeNull = null;
                if (DiscountType_Type != "All")
                    DiscountType_TypeNull = Int32.Parse(DiscountType_Type);


                int pageIN = PageIndex;
                // The count query takes the same filters as the page query, so the page total
                // matches the rows the page query can return.
                int pageTotal = GlobalFunctions.GetPageCount(DiscountReport.SelectAllDiscountReportCount(CompanyID, branchID, Class_Department_RefNull, Class_Term_RefNull, Course_CourseGroup_RefNull, Class_Course_RefNull, Registration_Class_RefNull, Class_ClassType_RefNull, Registration_Student_RefNull, RegistrationDiscount_DiscountType_RefNull, DiscountType_TypeNull), pageSize);
                // The upper clamp runs before the lower one, so a page total of 0 still ends at
                // page 1: PageIndex 7 with 3 pages becomes 3, and PageIndex 4 with 0 pages becomes
                // 0, then 1.
                if (pageIN > pageTotal) pageIN = pageTotal;
                if (pageIN <= 0) pageIN = 1;

                lstReport = DiscountReport.SelectAllDiscountReport(pageIN, pageSize, CompanyID, branchID, Class_Department_RefNull, Class_Term_RefNull, Course_CourseGroup_RefNull, Class_Course_RefNull, Registration_Class_RefNull, Class_ClassType_RefNull, Registration_Student_RefNull, RegistrationDiscount_DiscountType_RefNull, DiscountType_TypeNull);

                ViewBag.PageCount = pageTotal;
                ViewBag.PageIndex = pageIN;
            }
            catch (Exception ex)
            {
                // Only the message is kept; if either query throws, lstReport is still the empty
                // list created at the start, so the view gets no rows.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchReport/Discount/Data.cshtml", lstReport);
        }

        /// <summary>
        /// Loads the discount types for the filter form, using the cookie's company and branch; on
        /// failure the view gets an empty list and the error message in TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            List<Pub_DiscountType> lstRegistration = new List<Pub_DiscountType>();
            try
            {
                long branchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                        CompanyID = Int64.Parse(decryptedCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(decryptedCookie["BranchID"]))
                        branchID = Int64.Parse(decryptedCookie["BranchID"]);
                }


                lstRegistration = Pub_DiscountType.SelectAllPub_DiscountType(CompanyID, branchID, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/Discount/Index.cshtml", lstRegistration);
        }


        /// <summary>
        /// Takes the same filters as Data but no page index, and returns a file instead of a view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string RegistrationDiscount_DiscountType_Ref = "0", string DiscountType_Type = "0")
        {
            System.IO.MemoryStream fileMem = new System.IO.MemoryStream();
            try
            {
                long branchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                        CompanyID = Int64.Parse(decryptedCookie["CompanyID"]);

                    if (!String.IsNullOrEmpty(decryptedCookie["BranchID"]))
                        branchID = Int64.Parse(decryptedCookie["BranchID"]);
                }

                long? Class_Department_RefNull = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefNull = Int64.Parse(Class_Department_Ref);

                long? Class_Term_RefNull = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefNull = Int64.Parse(Class_Term_Ref);

                long? Course_CourseGroup_RefNull = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefNull = Int64.Parse(Course_CourseGroup_Ref);

                long? Class_Course_RefNull = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefNull = Int64.Parse(Class_Course_Ref);

                long? Registration_Class_RefNull = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefNull = Int64.Parse(Registration_Class_Ref);

                long? Class_ClassType_RefNull = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_RefNull = Int64.Parse(Class_ClassType_Ref);

                long? Registration_Student_RefNull = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_RefNull = Int64.Parse(Registration_Student_Ref);

                long? RegistrationDiscount_DiscountType_RefNull = null;
                if (RegistrationDiscount_DiscountType_Ref != "0")
                    RegistrationDiscount_DiscountType_RefNull = Int64.Parse(RegistrationDiscount_DiscountType_Ref);

                int? DiscountType_TypeNull = null;
                if (DiscountType_Type != "All")
                    DiscountType_TypeNull = Int32.Parse(DiscountType_Type);

                // Page 1 with a page size of Int32.MaxValue asks for every matching row at once,
                // so the export is not limited to the ten rows Data shows per page.
                System.Data.DataTable dt = DiscountReport.SelectAllDiscountReportDT(1, Int32.MaxValue, CompanyID, branchID, Class_Department_RefNull, Class_Term_RefNull, Course_CourseGroup_RefNull, Class_Course_RefNull, Registration_Class_RefNull, Class_ClassType_RefNull, Registration_Student_RefNull, RegistrationDiscount_DiscountType_RefNull, DiscountType_TypeNull);

                // The table is named, and a string Type column is added before conversion, so a
                // readable label for the discount kind can be exported next to the numeric
                // DiscountType_Type.
                dt.TableName = "Discount";
                dt.Columns.Add("Type", Type.GetType("System.String"));

                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // A type of 1 gets the first label and any other non-null value gets the
                    // second; rows whose type is DBNull keep an empty Type.
                    if (dr["DiscountType_Type"] != DBNull.Value)
                        dr["Type"] = Convert.ToInt32(dr["DiscountType_Type"]) == 1 ? "مبلغی" : "درصدی";
                }

                // Each entry pairs a column name of dt with the header text handed to
                // DataTableToExcel.Convert; the list includes the Type column added above.
                System.Collections.Specialized.NameValueCollection nameValueCol = new System.Collections.Specialized.NameValueCollection();

                nameValueCol.Add("Student_Code", "شماره پرونده");
                nameValueCol.Add("Student_FName", "نام");
                nameValueCol.Add("Student_LName", "نام خانوادگی");
                nameValueCol.Add("Registration_Salary", "شهریه");
                nameValueCol.Add("Registration_Class_Ref", "کد کلاس");
                nameValueCol.Add("Course_Name", "دوره");
                nameValueCol.Add("DiscountType_Name", "عنوان تخفیف");
                nameValueCol.Add("RegistrationDiscount_Value", "تخفیف");
                nameValueCol.Add("Type", "نوع تخفیف");
                nameValueCol.Add("Student_Phone", "تلفن");
                nameValueCol.Add("Student_Mobile", "همراه");

                // fileMem is replaced only when conversion succeeds; the empty stream from the
                // start is never sent, because the catch returns a redirect.
                fileMem = DataTableToExcel.Convert(dt, nameValueCol);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The request's query string is appended to the Index URL, and the message in
                // TempData carries over to that next request.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // If anything above threw, the error is shown on the report page and no file is
            // sent.
            return File(fileMem, "application/ms-excel", "Discount.xlsx");

        }
    }
}
