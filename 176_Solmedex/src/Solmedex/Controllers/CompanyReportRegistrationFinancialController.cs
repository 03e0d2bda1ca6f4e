/*
 * Serves a company's registration financial report in two forms: a paged partial view and a
 * downloadable spreadsheet. Both report actions read the company ID from the encrypted "Solmedex"
 * cookie. They turn the string filters into nullable values, where "0" (and for some filters "")
 * means no filter, and pass them in the same order to
 * RegistrationFinancial.SelectAllRegistrationFinancialReport. Data asks for one page of pageSize
 * rows and clamps the page index to the page count. Excel asks for every row and spreads payment
 * amounts into one column per payment type. Errors in either action go into TempData["Error"]
 * instead of being thrown.
 */
using QuameTia;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Company role, and the company whose data is read comes from the
    /// cookie, not from the request parameters.
    /// </summary>
    public class CompanyReportRegistrationFinancialController : Controller
    {
        /// <summary>
        /// Rows per page for Data. It is also passed to GlobalFunctions.GetPageCount so the page
        /// count matches the page size; Excel does not use it.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// Returns the report grid for one page. Every filter is first echoed into ViewBag as the
        /// raw string and only then parsed inside the try. A bad value makes a Parse call throw;
        /// the message goes to TempData, and the partial view is still returned with the model as
        /// far as it was filled.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1,
            string Class_Branch_Ref = "0",
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Registration_Student_Ref = "0",
            string Class_Teacher_Ref = "0",
            string Class_Sex = "0",
            string Customer_Sex = "0",
            string Registration_RegDateFrom = "",
            string Registration_RegDateTo = "",
            string CustomerBranchRel_MarketingType_Ref = "0",
            string Status = "0",
            string Registration_FromWeb = "0"
            )
        {
            RegistrationFinancialReportDataModel model = new RegistrationFinancialReportDataModel();
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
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
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.Status = Status;
            ViewBag.Registration_FromWeb = Registration_FromWeb;
            // Set before the try so the view has paging values even when the query fails.
            ViewBag.PageCount = 0; ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0;
                // CompanyID stays 0 when the cookie is absent or holds no CompanyID, and the query
                // still runs with 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCK = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCK["CompanyID"]))
                        CompanyID = long.Parse(authCK["CompanyID"]);
                }
                // Each long filter follows the same rule: "0" leaves it null (no filter), and any
                // other value must parse as a long. An empty string is not treated like "0" here,
                // so it throws.
                long? Class_Branch_RefL = null;
                if (Class_Branch_Ref != "0")
                    Class_Branch_RefL = long.Parse(Class_Branch_Ref);
                long? Class_Department_RefL = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefL = long.Parse(Class_Department_Ref);
                // The term filter stays a string, and both "0" and "" mean no filter. Unlike the
                // long filters, an empty value does not throw.
                string Class_Term_RefL = null;
                if (Class_Term_Ref != "0" && Class_Term_Ref != "")
                    Class_Term_RefL = Class_Term_Ref;
                long? Course_CourseGroup_RefL = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefL = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course_RefL = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefL = long.Parse(Class_Course_Ref);
                long? Registration_Class_RefL = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefL = long.Parse(Registration_Class_Ref);
                long? Class_ClassType_RefL = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_RefL = long.Parse(Class_ClassType_Ref);
                long? Registration_Student_RefL = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_RefL = long.Parse(Registration_Student_Ref);
                long? Class_Teacher_RefL = null;
                if (Class_Teacher_Ref != "0")
                    Class_Teacher_RefL = long.Parse(Class_Teacher_Ref);
                int? Class_SexL = null;
                // The sex filters default to "", which, like "0", is treated as no filter.
                if (Class_Sex != "0" && Class_Sex != "")
                    Class_SexL = int.Parse(Class_Sex);
                byte? Customer_SexL = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                    Customer_SexL = byte.Parse(Customer_Sex);
                DateTime? Registration_RegDateFromL = null;
                if (Registration_RegDateFrom != "")
                    Registration_RegDateFromL = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                DateTime? Registration_RegDateToL = null;
                // The end date gets the time 23:59:59.996 so registrations at any time on that
                // last day fall inside the range. The start date is used as returned by
                // ConvertPersianDate.
                if (Registration_RegDateTo != "")
                    Registration_RegDateToL = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                long? CustomerBranchRel_MarketingType_RefL = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_RefL = long.Parse(CustomerBranchRel_MarketingType_Ref);
                bool? Registration_FromWebL = null;
                // Any value other than "0" becomes a filter. Exactly "true" gives true, and
                // anything else, including "True" or "1", gives false, since == is case-sensitive.
                if (Registration_FromWeb != "0")
                    Registration_FromWebL = Registration_FromWeb == "true" ? true : false;
                // Page indexes of zero or less are treated as page 1.
                var pageIndex = PageIndex; if (pageIndex <= 0) pageIndex = 1;
                int TotalRows = 0;
                // TotalRows is passed by ref and read afterwards as the total row count. Status
                // has no "0" check and goes through byte.Parse, so "0" is sent as 0 and a
                // non-numeric value throws.
                model.RegistrationList = RegistrationFinancial.SelectAllRegistrationFinancialReport(pageIndex, pageSize, ref TotalRows, CompanyID, Class_Branch_RefL, Class_Department_RefL, Class_Term_RefL, Course_CourseGroup_RefL, Class_Course_RefL, Registration_Class_RefL, Class_ClassType_RefL, Registration_Student_RefL, Class_Teacher_RefL, Class_SexL,
                    Customer_SexL, Registration_RegDateFromL, Registration_RegDateToL, CustomerBranchRel_MarketingType_RefL, byte.Parse(Status), Registration_FromWebL);
                int pageCount = GlobalFunctions.GetPageCount(TotalRows, pageSize);
                // If the requested page lies past the last one, the query is repeated for the last
                // page. For example, with a page count of 3 and PageIndex 5, page 3 is fetched and
                // shown. A page count of 0 skips this and keeps the requested index.
                if ((pageIndex > pageCount) && pageCount > 0) { pageIndex = pageCount; model.RegistrationList = RegistrationFinancial.SelectAllRegistrationFinancialReport(pageIndex, pageSize, ref TotalRows, CompanyID, Class_Branch_RefL, Class_Department_RefL, Class_Term_RefL, Course_CourseGroup_RefL, Class_Course_RefL, Registration_Class_RefL, Class_ClassType_RefL, Registration_Student_RefL, Class_Teacher_RefL, Class_SexL, Customer_SexL, Registration_RegDateFromL, Registration_RegDateToL, CustomerBranchRel_MarketingType_RefL, byte.Parse(Status), Registration_FromWebL); }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // Payment types are loaded for the view with the same arguments that Excel uses.
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the partial view below is returned either way.
                TempData["Error"] = ex.Message;
            }


            return PartialView("~/Views/CompanyReport/RegistrationFinancial/Data.cshtml", model);
        }

        /// <summary>
        /// Returns the page that hosts the report; the view path is fixed and no model is passed.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyReport/RegistrationFinancial/Index.cshtml");
        }


        /// <summary>
        /// Builds the whole report as a spreadsheet, parsing filters the same way as Data but
        /// without paging. The try covers parsing, the query and the export, so any exception leads
        /// back to Index with the error in TempData.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(
            string Class_Branch_Ref = "0",
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Registration_Student_Ref = "0",
            string Class_Teacher_Ref = "0",
            string Class_Sex = "0",
            string Customer_Sex = "0",
            string Registration_RegDateFrom = "",
            string Registration_RegDateTo = "",
            string CustomerBranchRel_MarketingType_Ref = "0",
            string Status = "0",
            string Registration_FromWeb = "0"
            )
        {
            // If building the sheet fails, the report page shows the error and no file is sent.
            MemoryStream ms = new MemoryStream();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCK = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCK["CompanyID"]))
                        CompanyID = long.Parse(authCK["CompanyID"]);
                }
                long? Class_Branch_RefL = null;
                if (Class_Branch_Ref != "0")
                    Class_Branch_RefL = long.Parse(Class_Branch_Ref);
                long? Class_Department_RefL = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefL = long.Parse(Class_Department_Ref);
                string Class_Term_RefL = null;
                if (Class_Term_Ref != "0" && Class_Term_Ref != "")
                    Class_Term_RefL = Class_Term_Ref;
                long? Course_CourseGroup_RefL = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefL = long.Parse(Course_CourseGroup_Ref);
                long? Class_Course_RefL = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefL = long.Parse(Class_Course_Ref);
                long? Registration_Class_RefL = null;
                if (Registration_Class_Ref != "0")
                    Registration_Class_RefL = long.Parse(Registration_Class_Ref);
                long? Class_ClassType_RefL = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_RefL = long.Parse(Class_ClassType_Ref);
                long? Registration_Student_RefL = null;
                if (Registration_Student_Ref != "0")
                    Registration_Student_RefL = long.Parse(Registration_Student_Ref);
                long? Class_Teacher_RefL = null;
                if (Class_Teacher_Ref != "0")
                    Class_Teacher_RefL = long.Parse(Class_Teacher_Ref);
                int? Class_SexL = null;
                if (Class_Sex != "0" && Class_Sex != "")
                    Class_SexL = int.Parse(Class_Sex);
                byte? Customer_SexL = null;
                if (Customer_Sex != "0" && Customer_Sex != "")
                    Customer_SexL = byte.Parse(Customer_Sex);
                DateTime? Registration_RegDateFromL = null;
                if (Registration_RegDateFrom != "")
                    Registration_RegDateFromL = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                DateTime? Registration_RegDateToL = null;
                if (Registration_RegDateTo != "")
                    Registration_RegDateToL = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                long? CustomerBranchRel_MarketingType_RefL = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_RefL = long.Parse(CustomerBranchRel_MarketingType_Ref);
                bool? Registration_FromWebL = null;
                if (Registration_FromWeb != "0")
                    Registration_FromWebL = Registration_FromWeb == "true" ? true : false;

                int TotalRows = 0;
                // Page 1 with int.MaxValue rows fetches every matching row in one call. TotalRows
                // is not used afterwards.
                var resultList = RegistrationFinancial.SelectAllRegistrationFinancialReport(1, int.MaxValue, ref TotalRows, CompanyID, Class_Branch_RefL, Class_Department_RefL, Class_Term_RefL, Course_CourseGroup_RefL, Class_Course_RefL, Registration_Class_RefL, Class_ClassType_RefL, Registration_Student_RefL, Class_Teacher_RefL, Class_SexL, Customer_SexL, Registration_RegDateFromL, Registration_RegDateToL, CustomerBranchRel_MarketingType_RefL, byte.Parse(Status), Registration_FromWebL);

                // Only rows whose Cash_PaymentType_Ref is 0 become spreadsheet rows. Rows for
                // actual payment types only fill the per-type columns below, so a registration
                // with no such row gets no row in the sheet.
                var resultList2 = resultList.Where(x => x.Cash_PaymentType_Ref == 0).ToList();


                // Distinct registration IDs are taken from all rows, not just the rows kept in
                // resultList2.
                var resultListRegists = resultList.GroupBy(x => x.Registration_ID).Select(g => g.Key).ToList();
                System.Data.DataTable dtDataTable = resultList2.ConvertToDataTable("RegistrationFinancial");

                var paymentTypes = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);

                var columnMappings = new System.Collections.Specialized.NameValueCollection();
                columnMappings.Add("Branch_Name", "شعبه");
                columnMappings.Add("Student_FName", "نام");
                columnMappings.Add("Student_LName", "نام خانوادگی");
                columnMappings.Add("Registration_Class_Ref", "کد");
                columnMappings.Add("Course_Name", "دوره");
                columnMappings.Add("Class_Property", "شناسه");
                columnMappings.Add("Class_Title", "عنوان");
                columnMappings.Add("Registration_Salary", "شهریه");
                columnMappings.Add("Registration_Stuff", "اقلام");
                columnMappings.Add("Registration_Discount", "تخفیف");
                columnMappings.Add("ForceTax", "تکلیفی");
                columnMappings.Add("Tax", "مالیات");
                columnMappings.Add("Registration_FinalSalary", "قابل پرداخت");
                columnMappings.Add("Registration_Remain", "مانده");
                columnMappings.Add("Registration_Return", "عودتی");
                columnMappings.Add("DetailedPrice", "اعتباری");
                foreach (var paymentType in paymentTypes)
                {
                    // Each payment type's name is used both as the column name and as its header.
                    // Two types with the same name, or one matching an existing column such as
                    // "DetailedPrice", make Columns.Add or columnMappings.Add collide and the export falls
                    // into the catch.
                    dtDataTable.Columns.Add(paymentType.PaymentType_Name, typeof(decimal));
                    columnMappings.Add(paymentType.PaymentType_Name, paymentType.PaymentType_Name);
                    // For each payment type, each registration's amount is written into every
                    // table row with that Registration_ID. The work grows with payment types times
                    // registrations times table rows.
                    foreach (var regId in resultListRegists)
                    {
                        // Only the first matching row's DetailedPrice is used, so later rows of
                        // the same type for the same registration add nothing. With no match the
                        // cell gets 0. For example, if registration 7 has one row of type 2 for
                        // 100, its sheet row shows 100 in that type's column and 0 in the others.
                        var tempList = resultList.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == paymentType.PaymentType_ID);
                        decimal temprammount = 0;
                        if (tempList.Count() > 0)
                            temprammount = tempList.First().DetailedPrice;
                        foreach (System.Data.DataRow item in dtDataTable.Rows)
                        {
                            // The cell is converted to long before comparing it with the
                            // registration key.
                            if (Convert.ToInt64(item["Registration_ID"]) == regId)
                            {
                                item[paymentType.PaymentType_Name] = temprammount;
                            }
                        }
                    }
                }

                // Only columns listed in columnMappings are given the Persian headers; the mapping order
                // follows the Add calls above.
                ms = DataTableToExcel.Convert(dtDataTable, columnMappings);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Request.Url.Query includes its leading "?", so appending it to the Index URL
                // carries the same filters back to the page.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The stream from DataTableToExcel.Convert is sent under the fixed name
            // RegistrationFinancial.xlsx. The empty MemoryStream created before the try is never
            // sent, since any failure returns from the catch.
            return File(ms, "application/ms-excel", "RegistrationFinancial.xlsx");
        }



    }
}
